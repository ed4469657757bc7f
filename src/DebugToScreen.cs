/*
 * Mirrors Unity log messages to a daily text file and, optionally, onto the screen, and can also
 * draw a smoothed frame rate. OnEnable subscribes LogToTxt to Application.logMessageReceived, and
 * also HandleLog when DisplayLog is set. OnDisable removes the same handlers. HandleLog keeps
 * every message in a queue and rebuilds one string, newest first, which OnGUI draws each frame.
 * LogToTxt appends to a file named after the date taken in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugToScreen : MonoBehaviour
{
    Queue myLogQueue = new Queue();
    string myLog;

    [SerializeField] private bool isLog = true;
    [SerializeField] private bool isWarning = true;
    [SerializeField] private bool isError = true;

    [SerializeField] private bool DisplayLog = true; // 하단 로그 출력 여부

    [SerializeField] private int size = 25;
    [SerializeField] private Color color = Color.red;

    [SerializeField] private bool FPS; // FPS 출력 여부
    string fileName;
    string filePath;

    float deltaTime = 0;

    public void Awake()
    {
        // Keeps the object, and with it the log subscriptions, alive across scene loads.
        DontDestroyOnLoad(this);
        // The date is read only once, so a session that runs past midnight keeps writing to the
        // file of the day it started.
        fileName = System.DateTime.Now.ToString("yyyy-MM-dd");
        filePath = Application.persistentDataPath;

    }

    void Start()
    {
    }

    void Update()
    {
        if (FPS)
        {
            // Exponential smoothing moves the stored frame time 10% toward the latest one. For
            // example, a stored 0.020 and a frame of 0.010 give 0.019.
            this.deltaTime += (Time.unscaledDeltaTime - this.deltaTime) * 0.1f;

        }
    }

    void OnEnable()
    {
        Application.logMessageReceived += LogToTxt;
        // Subscribe and unsubscribe use the same DisplayLog check, so HandleLog is removed exactly
        // when it was added.
        if (DisplayLog)
            Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= LogToTxt;
        if (DisplayLog)
            Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (DisplayLog)
        {
            myLog = logString;
            string newString = "\n [" + System.DateTime.Now.ToString("HH:m:ss:ff") + ", Type : " + type.ToString() + "] : " + myLog;
            myLogQueue.Enqueue(newString);
            // An exception adds its stack trace as a separate queue entry after the message.
            if (type == LogType.Exception)
            {
                newString = "\n" + stackTrace;
                myLogQueue.Enqueue(newString);
            }
            myLog = string.Empty;
            // Prepending each entry puts the newest message at the top. The queue is never
            // dequeued, so the text grows with every log.
            foreach (string mylog in myLogQueue)
            {
                myLog = mylog + myLog;
            }
        }
    }

    void OnGUI()
    {
        if (DisplayLog)
        {
            GUIStyle guiStyle = new GUIStyle();
            Rect rect = new Rect(30, 30, Screen.width, Screen.height);
            guiStyle.alignment = TextAnchor.UpperLeft;
            guiStyle.fontSize = size;
            guiStyle.normal.textColor = color;

            GUI.Label(rect, myLog, guiStyle);
        }
        if (FPS)
        {
            GUIStyle guiStyle = new GUIStyle();
            // Uses the same rect as the log text, so when both are enabled they start at the same
            // top-left corner.
            Rect rect = new Rect(30, 30, Screen.width, Screen.height);
            guiStyle.alignment = TextAnchor.UpperLeft;
            guiStyle.fontSize = size;
            guiStyle.normal.textColor = color;

            float msec = this.deltaTime * 1000.0f;           //진행시간         
            // For example, a smoothed 0.020 seconds shows 50 FPS (20.0 ms).
            float fps = 1.0f / this.deltaTime;              //fps

            string text = string.Format("{0:0.} FPS ({1:0.0} ms)", fps, msec);

            GUI.Label(rect, text, guiStyle);


        }
    }

    public void LogToTxt(string logString, string stackTrace, LogType type)
    {
        // Only Log, Warning and Error are filtered by their flags. Assert and Exception messages
        // are always written.
        if (type == LogType.Log)
        {
            if (!isLog)
            {
                return;
            }
        }
        else if (type == LogType.Warning)
        {
            if (!isWarning)
            {
                return;
            }
        }
        else if (type == LogType.Error)
        {
            if (!isError)
            {
                return;
            }
        }

        // The Log folder is created on first use so that the FileStream below can open a path
        // inside it.
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Log/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Log/");
        }

        filePath = Application.persistentDataPath + "/Log/" + fileName + ".txt";

        // Append creates the file when it is missing and writes at its end, so one day's messages
        // collect in one file.
        System.IO.FileStream file = new System.IO.FileStream(
            filePath,
            System.IO.FileMode.Append,
            System.IO.FileAccess.Write);

        // Encoding.Unicode writes UTF-16, and closing the writer also closes the FileStream.
        System.IO.StreamWriter writer = new System.IO.StreamWriter(file, System.Text.Encoding.Unicode);

        writer.WriteLine(string.Format("[{0}] {1} \n", System.DateTime.Now, logString));

        writer.Close();

    }
}
