/*
 * Links this machine with others over UDP using one-element JSON arrays of objects with m, a
 * machine number, and p, a command text. A background receive callback queues incoming text under
 * a lock, and Update handles one queued message per frame through ChangeGroup. Messages addressed
 * to this machine trigger fishing scenario steps or are passed on as serial commands. Group
 * numbers pass commands only to machines whose number falls in their range. Incoming commands are
 * ignored while TimerManager has no time left. Update also sends any pending
 * UserInfo.ReceiveSerial value to the host and resets it to "0".
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Outbound message shape: its public fields m and p become the same JSON keys that ChangeGroup
/// reads from incoming messages.
/// </summary>
internal class SerialData
{
    public int m;
    public string p;

    public SerialData(int imei, string message)
    {
        m = imei;
        p = message;
    }
}

public class UDPReceiver : MonoBehaviour
{
    UdpClient udpClient;
    IPEndPoint remoteEP;
    /// <summary>
    /// Unbound client used only by send_btn_Click; udpClient only receives.
    /// </summary>
    UdpClient cli = new UdpClient();
    int port = 1470;
    Queue<string> messageQueue = new Queue<string>();
    public TimerManager timermanager;
    public SerialScenario SerialScenarioManager;
    public FishingManager FishManager;
    private bool CoolTimeBT4P;

    void Start()
    {
        // The default 1470 is replaced by the port from UserInfo before the socket binds.
        port = SingletonSc<UserInfo>.instance.Localport;
        udpClient = new UdpClient(port);
        BeginReceive();
    }

    void BeginReceive()
    {
        // Each completed receive schedules the next one, so only one receive is pending at a time.
        udpClient.BeginReceive(ReceiveCallback, null);
    }

    void ReceiveCallback(System.IAsyncResult ar)
    {
        IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, port);
        byte[] receiveBytes;
        try
        {
            receiveBytes = udpClient.EndReceive(ar, ref remoteEndPoint);
        }
        catch (System.Exception e) when (e is System.ObjectDisposedException || e is SocketException)
        {
            // OnDestroy closed the socket, which ends the pending receive.
            return;
        }
        // Runs off the main thread, so it only decodes and queues the text; every Unity call waits
        // for Update.
        string returnData = Encoding.UTF8.GetString(receiveBytes);

        lock (messageQueue)
            messageQueue.Enqueue(returnData);
        BeginReceive();
    }

    void Update()
    {
        // The receive callback runs on another thread, so both sides take the queue's lock.
        lock (messageQueue)
        if (messageQueue.Count > 0)
        {
            // Only one message is taken per frame, so a burst of N packets takes N frames to
            // drain.
            string message = messageQueue.Dequeue();
            Debug.Log("받은 메시지: " + message);
            Debug.Log("Server => Client : " + message);
            StartCoroutine(ChangeGroup(0, message));
        }

        // "0" means nothing is pending. Any other value is sent to the host once and the slot is
        // reset.
        if (SingletonSc<UserInfo>.instance.ReceiveSerial.Equals("0") == false)
        {
            send_btn_Click(SingletonSc<UserInfo>.instance.ReceiveSerial);
            SingletonSc<UserInfo>.instance.SetReceiveSerial = "0";
        }
    }

    /// <summary>
    /// All work happens before the single yield, so StartCoroutine runs it at once; the group
    /// argument is never read. Any parse or cast error, such as a missing key, is caught and
    /// logged, and that message is dropped.
    /// </summary>
    IEnumerator ChangeGroup(int group, string message)
    {
        int Pvalue = 0;

        try
        {
            JsonData result = JsonMapper.ToObject(message);
            string TextVal = (string)result[0]["p"];
            Debug.Log(TextVal);

            // Commands are acted on only while play time remains.
            if (timermanager.timeset > 0)
            {
                if (SingletonSc<UserInfo>.instance.Imei == Misc.StringToInt(result[0]["m"].ToString()))
                {
                    if (TextVal.StartsWith("VB"))
                    {
                        // VB carries a two-digit value after its prefix, so "VB05" gives 5. A p
                        // shorter than four characters throws and is caught below.
                        Pvalue = Misc.StringToInt(TextVal.Substring(2, 2));
                        SerialScenarioManager.GetStart(Pvalue);
                    }
                    else if (TextVal.Equals("BITE"))
                    {
                        SerialScenarioManager.biteStart();
                    }
                    else if (TextVal.Equals("SHOW"))
                    {
                        SerialScenarioManager.FishScenario = false;
                    }
                    else if (TextVal.Equals("LOSE"))
                    {
                        SerialScenarioManager.FishScenario = false;
                        SerialScenarioManager.LoseStart();
                    }
                    else
                    {
                        // Any other command addressed to this machine is wrapped in parentheses
                        // and sent to the serial port.
                        string NewStr = "(" + (string)result[0]["p"] + ")";
                        SingletonMono<UnitySerialPort>.instance.OnSendSerialData(NewStr);
                    }
                }
                else
                {
                    string NewStr = "(" + (string)result[0]["p"] + ")";

                    int imei = Misc.StringToInt(result[0]["m"].ToString());
                    // Group codes address ranges of machine numbers. Codes 800 to 811 cover blocks
                    // of ten (800 is up to 10, 801 is 11 to 20, and so on up to 120), and even
                    // codes 900 to 910 cover blocks of twenty. Machine 25 acts on 802 and 902
                    // only. Odd codes 901 to 909 are ignored, and unlisted numbers fall through
                    // the switch.
                    switch (imei)
                    {
                        case 901:
                        case 903:
                        case 905:
                        case 907:
                        case 909:
                            break;
                        
                        case 800:
                            if (SingletonSc<UserInfo>.instance.Imei <= 10)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 801:
                            if (SingletonSc<UserInfo>.instance.Imei > 10 && SingletonSc<UserInfo>.instance.Imei <= 20)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 802:
                            if (SingletonSc<UserInfo>.instance.Imei > 20 && SingletonSc<UserInfo>.instance.Imei <= 30)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 803:
                            if (SingletonSc<UserInfo>.instance.Imei > 30 && SingletonSc<UserInfo>.instance.Imei <= 40)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 804:
                            if (SingletonSc<UserInfo>.instance.Imei > 40 && SingletonSc<UserInfo>.instance.Imei <= 50)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 805:
                            if (SingletonSc<UserInfo>.instance.Imei > 50 && SingletonSc<UserInfo>.instance.Imei <= 60)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 806:
                            if (SingletonSc<UserInfo>.instance.Imei > 60 && SingletonSc<UserInfo>.instance.Imei <= 70)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 807:
                            if (SingletonSc<UserInfo>.instance.Imei > 70 && SingletonSc<UserInfo>.instance.Imei <= 80)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 808:
                            if (SingletonSc<UserInfo>.instance.Imei > 80 && SingletonSc<UserInfo>.instance.Imei <= 90)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 809:
                            if (SingletonSc<UserInfo>.instance.Imei > 90 && SingletonSc<UserInfo>.instance.Imei <= 100)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 810:
                            if (SingletonSc<UserInfo>.instance.Imei > 100 && SingletonSc<UserInfo>.instance.Imei <= 110)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 811:
                            if (SingletonSc<UserInfo>.instance.Imei > 110 && SingletonSc<UserInfo>.instance.Imei <= 120)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        
                        case 900:
                            if(SingletonSc<UserInfo>.instance.Imei <= 20)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 902:
                            if (SingletonSc<UserInfo>.instance.Imei > 20 && SingletonSc<UserInfo>.instance.Imei <= 40)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 904:
                            if (SingletonSc<UserInfo>.instance.Imei > 40 && SingletonSc<UserInfo>.instance.Imei <= 60)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 906:
                            if (SingletonSc<UserInfo>.instance.Imei > 60 && SingletonSc<UserInfo>.instance.Imei <= 80)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 908:
                            if (SingletonSc<UserInfo>.instance.Imei > 80 && SingletonSc<UserInfo>.instance.Imei <= 100)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        case 910:
                            if (SingletonSc<UserInfo>.instance.Imei > 100 && SingletonSc<UserInfo>.instance.Imei <= 120)
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                        // 999 addresses every machine: ALLN and ALLF switch all scenarios on or
                        // off, and anything else goes to the serial port.
                        case 999:
                            if (TextVal.Equals("ALLN"))
                            {
                                SerialScenarioManager.AllStart(true);
                            }
                            else if (TextVal.Equals("ALLF"))
                            {
                                SerialScenarioManager.AllStart(false);
                            }
                            else
                            {
                                send_special_Call(NewStr);
                            }
                            break;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        yield return null;
    }

    void send_special_Call(string NewStr)
    {
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData(NewStr);
    }

    public void send_btn_Click(string message)
    {
        // This local port shadows the listening port field; sends go to the host address and port
        // stored in UserInfo.
        int port = SingletonSc<UserInfo>.instance.Hostport;

        List<SerialData> SerialDataList = new List<SerialData>();

        SerialDataList.Add(new SerialData(SingletonSc<UserInfo>.instance.Imei, message));

        // Serializes a one-element array holding this machine number and the message, the same
        // shape that ChangeGroup parses.
        string JsonData = JsonMapper.ToJson(SerialDataList);
        byte[] sendBytes = Encoding.UTF8.GetBytes(JsonData);
        cli.Send(sendBytes, sendBytes.Length, SingletonSc<UserInfo>.instance.Hostip, port);

        Debug.Log("Client => Server : " + JsonData);
    }

    /// <summary>
    /// Holds CoolTimeBT4P true for half a second.
    /// </summary>
    IEnumerator CoolTimeBT()
    {
        CoolTimeBT4P = true;
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.5f);
        CoolTimeBT4P = false;
    }

    void OnDestroy()
    {
        // Closing udpClient ends the pending receive, and the callback's catch then ignores it.
        udpClient.Close();
        cli.Close();
    }
}
