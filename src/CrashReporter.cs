/*
 * Listens to the engine's log-message event and, on the first error, assert or exception, builds a
 * report with hardware details, the message, its stack trace and the ten newest CrashLog messages.
 * It then shows that report in a modal IMGUI window over an optional background image. UserCrash
 * builds the same report on demand from the current managed stack. Both window buttons end in
 * Application.Quit. The bInitCrashReport flag keeps register from attaching the handler twice
 * across OnAwake and OnEnable.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CrashReporter : SingletonMono< CrashReporter >
{
    enum eReport
    {
        CPU,
        RAM,
        VGA,
        VRAM,
        OS,
        CLIENTVERSION,
        Message,
        Max
    };

    public static bool bSendTypePost = true;
    /// <summary>
    /// Once set, it keeps the window drawn in OnGUI and makes callback ignore later messages.
    /// </summary>
    bool show = false;
    
    /// <summary>
    /// Centred using the screen size when the component is constructed; GUI.ModalWindow returns the
    /// rectangle, so dragging the window updates it.
    /// </summary>
    Rect windowRect = new Rect( (Screen.width - 700)/2, (Screen.height - 400)/2, 700, 400);

    StringBuilder CrashMessage = new StringBuilder();

    string JsonErrorMessage;

    bool bInitCrashReport = false;

    [SerializeField] Image _ScreenBG;

    /// <summary>
    /// The image starts hidden and is shown only when a report opens the dialog.
    /// </summary>
    public void SetScreenBG( Image InScreenBG )
    {
        _ScreenBG = InScreenBG;
        if (_ScreenBG != null) { _ScreenBG.gameObject.SetActive(false); }
    }

    protected override void OnAwake()
    {
        register();

        if(_ScreenBG != null) { _ScreenBG.gameObject.SetActive(false); }
    }

    private void OnEnable()
    {
        register();
    }

    private void OnDisable()
    {
        unregister();
    }

    private void OnApplicationQuit()
    {
        unregister();
    }

    public void register()
    {
        if (bInitCrashReport)
        {
            return;
        }

        bInitCrashReport = true;
        Application.logMessageReceived += callback;
    }

    /// <summary>
    /// Clears the flag so a later OnEnable can register again.
    /// </summary>
    public void unregister()
    {
        Application.logMessageReceived -= callback;
        bInitCrashReport = false;
    }

    /// <summary>
    /// Unlike callback it does not check show, so calling it while the dialog is open appends a
    /// second report to CrashMessage.
    /// </summary>
    public void UserCrash(string message)
    {
        string logs = CrashLog.GetLastLogs( 10, " -> " );

        string msg = message + " <- " + Environment.StackTrace.Replace("\n", " <- ") + " [Log]: " + logs;

        string val = "CPU: {0}\nRAM: {1}MB\nVGA: {2}\nVRAM: {3}MB\nOS: {4}\n\n\nMessage: User Crash\r\n {5} \n {6} \n '{7}' {8}";
        CrashMessage.AppendFormat(val, SystemInfo.processorType, SystemInfo.systemMemorySize, SystemInfo.graphicsDeviceName, SystemInfo.graphicsMemorySize, SystemInfo.operatingSystem, msg, "A critical error has occurred.", "Capture Bug Report", "button to Capture an error report.");
        JsonErrorMessage = msg;



        if (_ScreenBG != null) { _ScreenBG.gameObject.SetActive(true); }

        OpenCrashDialog();
    }

    private void callback(string message, string stackTrace, LogType logType)
    {
        // Only Error, Assert and Exception get through; plain logs and warnings never open the
        // dialog.
        if (LogType.Warning == logType || LogType.Log == logType)
        {
            return;
        }

        if (show)
        {
            return;
        }

        string logs = CrashLog.GetLastLogs(10, " -> ");

        string msg = message + " <- " + stackTrace.Replace("\n", " <- ") + " [Log]: " + logs;

        string val = "CPU: {0}\nRAM: {1}MB\nVGA: {2}\nVRAM: {3}MB\nOS: {4}\n\n\nMessage: {5} \n {6} \n '{7}' {8}";
        CrashMessage.AppendFormat(val, SystemInfo.processorType, SystemInfo.systemMemorySize, SystemInfo.graphicsDeviceName, SystemInfo.graphicsMemorySize, SystemInfo.operatingSystem, msg, "A critical error has occurred.", "Capture Bug Report", "button to Capture an error report.");


        if (_ScreenBG != null) { _ScreenBG.gameObject.SetActive(true); }
        
        JsonErrorMessage = msg;

        OpenCrashDialog();
    }
    
    void OnGUI()
    {
        if(show)
        {
            windowRect = GUI.ModalWindow(0, windowRect, DialogWindow, "Star Born Client Crash Report");
        }
    }

    void DialogWindow(int windowID)
    {
        // The text area fills the window apart from a 20-pixel top for the title and a 25-pixel
        // strip for the buttons.
        GUI.TextArea(new Rect(5, 20, windowRect.width - 10, windowRect.height - 45), CrashMessage.ToString());

        if (GUI.Button(new Rect(350, windowRect.height - 24, 200, 20), "Capture Bug Report"))
        {
            SummitBugReport();
        }

        if (GUI.Button(new Rect(580, windowRect.height - 24, 100, 20), "Close"))
        {
            ApplicationQuit();
        }
    }

    void OpenCrashDialog()
    {
        show = true;
    }

    /// <summary>
    /// Quits at once; nothing is captured or sent here.
    /// </summary>
    void SummitBugReport()
    {
        Application.Quit();
        return;
    }

    IEnumerator ScreenCaptureReportWait()
    {
        yield return new WaitForSeconds(1.5f);
        ApplicationQuit();
        yield break;
    }

    void ApplicationQuit()
    {
        Application.Quit();
        show = false;
    }
    
}
