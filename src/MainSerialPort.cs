/*
 * Bridges the station's I/O board and the web service. Awake fetches the serial port list,
 * StartPort opens the requested port and subscribes to incoming data, and each message received
 * during a running session is decoded, stored on UserInfo and posted to the service. Other methods
 * send fixed command strings back to the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainSerialPort : MonoBehaviour
{
    private List<string> portList = new List<string>();


    private static MainSerialPort instance;
    private void Awake() {
        if( null == instance ) {
            instance = this;
            // DontDestroyOnLoad keeps this object, and with it the serial subscription, across
            // scene loads.
            DontDestroyOnLoad( this );
        }
        else {
            Destroy( gameObject );
        }

        portList = SingletonMono<UnitySerialPort>.instance.ComPorts;
        SingletonMono<UnitySerialPort>.instance.PopulateComPorts();

    }

    public static MainSerialPort Instance {
        get {
            if( null == instance ) {
                return null;
            }

            return instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
       
    
    }

    /// <summary>
    /// The port opens only if the name is in the list read at Awake. The handler is subscribed on
    /// every call, after any earlier subscription is removed, so each message is forwarded once.
    /// </summary>
    public void StartPort(string Port)
    {
        if (true == portList.Contains(Port))
        {
            onConnectCallback(Port);
        }
        UnitySerialPort.SerialDataEvent -= UnitySerialPort_SerialDataParseEvent;
        UnitySerialPort.SerialDataEvent += UnitySerialPort_SerialDataParseEvent;

    }
    //통신이여
    void onSendSerialValue(string InValue)
    {
        // The message text goes out as one request to the same endpoint the boot check uses;
        // failures are only logged.
        SingletonMono<HttpNetworkManager>.instance.SendOnceValue($"https://{ SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php",
        InValue, "0", onCallbackSucessedSerial, onCallbackFailedSerial);
    }

    void onCallbackSucessedSerial(string InValue)
    {
       
    }

    void onCallbackFailedSerial(string InValue)
    {
        Debug.Log("onCallbackFailedSerial : " + InValue);
    }

    private void UnitySerialPort_SerialDataParseEvent(List<byte> data)
    {
        
        // Forwards only when LoginOn is false, as set when a running session is restored, and
        // UserSec is positive; otherwise the message is dropped.
        if (false == SingletonMono<HttpNetworkManager>.instance.LoginOn
        && 0 < SingletonSc<UserInfo>.instance.UserSec)
        {
            var val = Misc.ByteToString(data);

            Debug.Log("IO => PC :" + val);
                SingletonSc<UserInfo>.instance.SetReceiveSerial = val;
            onSendSerialValue(val);
        }
    }
    #region CALLBACK

    /// <summary>
    /// UI에서 연결 버튼 눌렀을때 Call 받음
    /// </summary>
    public void onConnectCallback(string comport)
    {
        SingletonMono<UnitySerialPort>.instance.SetComPort = comport;
        SingletonMono<UnitySerialPort>.instance.OpenSerialPort();
    }

    /// <summary>
    /// UI에서 연결 종료 버튼 눌렀을때 Call 받음
    /// </summary>
    public void onDisConnectCallback()
    {
        SingletonMono<UnitySerialPort>.instance.CloseSerialPort();
    }

    public void OffBTn()
    {
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");
    }

    IEnumerator Scenario()
    {
        // Sends five commands in a fixed order, with a cached 0.1 second wait between each.
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT2F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP2F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3F)");
    }

    #endregion
}
