/*
 * Drives the main in-game screen. It shows the machine number and phone tail, starts a keep-alive
 * poll to the store server and applies each reply. A successful reply updates the user's money,
 * adds play time through TimerManager, confirms any used payment, fills four inventory slots and
 * passes caught fish to FishingManager. A failed reply shows the error panel until the next
 * success hides it. Buttons open or close the inventory window, leave the scene or restart the
 * serial link. UserTime is a plain holder of four time strings.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainSenceManager : MonoBehaviour
{
    [SerializeField] private GameObject Win_base;
    [SerializeField] private GameObject Win_item;
    [SerializeField] private GameObject TimerManager;

    [SerializeField] private Text NickName;
    [SerializeField] private Text MachinNum;
    [SerializeField] private GameObject ErrorObj;

    [SerializeField] private GameObject FishManager;
    [SerializeField] private SerialScenario SerialScenarioManager;

    private const string ServerNotConnectText = "서버상태가 올바르지 않습니다.\n\n관리자에게 문의해주세요.";
    private int UserIntMoney;
    private int UserIntFish;
    private bool IsInternetError;
    private bool IsInventoryOn;

    private void Awake()
    {
        MachinNum.text = Misc.ToConvert<string>(SingletonSc<UserInfo>.instance.Imei, "");
        // Substring(7) needs a phone string of at least seven characters; an 11-character number
        // leaves its last 4.
        string phoneTail = SingletonSc<UserInfo>.instance.UserPhone.Substring(7);
        NickName.text = phoneTail;
        IsInternetError = false;
        IsInventoryOn = false;
    }

    void Start()
    {
        string Url = $"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php";

        // The same two callbacks serve every later request on this screen, so all replies go
        // through one parsing path.
        SingletonMono<HttpNetworkManager>.instance.SendKeepAlive(Url, onCallbackSucessedSerial, onCallbackFailedSerial);
        SingletonMono<InventoryRenewal>.instance.InventoryUpdate();

        System.Net.IPAddress[] localIps = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList;

        MainSerialPort.Instance.OffBTn();
    }

    private void onCallbackSucessedSerial(string InValue)
    {
        if (IsInternetError)
        {
            ErrorObj.SetActive(false);
        }

        // Every bracket is stripped, so a reply wrapped as a one-element array parses as a single
        // object; brackets inside the data are removed as well.
        JsonData RCV_Data = JsonMapper.ToObject(InValue.Replace("[", "").Replace("]", ""));
        JsonData ResponseStatusCode = RCV_Data["ResponseStatusCode"];
        string Code = (string)ResponseStatusCode["Code"];
        if (Code.Equals("200"))
        {
            JsonData Data = ResponseStatusCode["Data"];
            string Protocol = (string)Data["Protocol"];
            string usedMoney = (string)Data["usedMoney"];
            string usedMhid = (string)Data["usedMhid"];
            string gameMoney = (string)Data["gameMoney"];
            string overfish = (string)Data["overfish"];

            UserIntMoney = Misc.StringToInt(gameMoney);
            UserIntFish = Misc.StringToInt(overfish);

            if (SingletonSc<UserInfo>.instance.UserMoney != UserIntMoney)
            {
                SingletonSc<UserInfo>.instance.SetUserMoney = UserIntMoney;
            }

            // The server sends the text "null" when no payment was used. Otherwise the amount
            // becomes play time and the entry is confirmed with insert_success, whose reply comes
            // back through this same method.
            if (!usedMoney.Equals("null"))
            {
                TimePlusSet(int.Parse(usedMoney));

                string Url = $"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php";
                SingletonMono<HttpNetworkManager>.instance.SendOnceValue(Url, "insert_success", usedMhid, onCallbackSucessedSerial, onCallbackFailedSerial);
            }

            // Slots 1 to 4 read the fields item01 to item04. GameObject.Find only sees active
            // objects, so if Panel is absent the method returns here and also skips the fish step
            // below.
            for (int i = 1; i < 5; i++)
            {
                GameObject childObject = GameObject.Find("Panel");
                if (childObject == null)
                {
                    return;
                }

                GameObject ChildObj = GameObject.Find("Panel").transform.Find("Win_item").Find("Item_Space" + i.ToString()).gameObject;

                string TextValue = (string)Data["item0" + i.ToString()];
                ChildObj.GetComponent<InventoryData>().ItemSetNum(int.Parse(TextValue));
            }

            if (UserIntFish != 0)
            {
                Debug.Log(UserIntFish);
                FishManager.GetComponent<FishingManager>().FishCall(UserIntFish);
            }
        }
    }

    private void onCallbackFailedSerial(string InValue)
    {
        ErrorObj.SetActive(true);

        // The text is replaced only while the device still has network; with no network the panel
        // keeps its own message.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ErrorObj.transform.Find("ErrorMessage").GetComponent<Text>().text = ServerNotConnectText;
        }

        // Makes the next successful reply hide the panel again.
        IsInternetError = true;
    }

    void Update()
    {
    }

    public void onOpenItem()
    {
        SingletonMono<InventoryRenewal>.instance.InventoryUpdate();

        // While itemuse is set, every use button is disabled and shows a waiting label; otherwise
        // all four are enabled with the use label.
        if (SingletonMono<InventoryRenewal>.instance.itemuse)
        {
            for (int i = 1; i < 5; i++)
            {
                GameObject childObject = GameObject.Find("Panel").transform.Find("Win_item").Find("Item_Space" + i.ToString()).Find("Item_Use").gameObject;
                GameObject ChildObj = GameObject.Find("Panel").transform.Find("Win_item").Find("Item_Space" + i.ToString()).Find("Item_Use").Find("Item_Text").gameObject;

                childObject.GetComponent<Button>().interactable = false;
                ChildObj.GetComponent<Text>().text = "<color=red>대기중</color>";
            }
        }
        else
        {
            for (int i = 1; i < 5; i++)
            {
                GameObject childObject = GameObject.Find("Panel").transform.Find("Win_item").Find("Item_Space" + i.ToString()).Find("Item_Use").gameObject;
                GameObject ChildObj = GameObject.Find("Panel").transform.Find("Win_item").Find("Item_Space" + i.ToString()).Find("Item_Use").Find("Item_Text").gameObject;

                childObject.GetComponent<Button>().interactable = true;
                ChildObj.GetComponent<Text>().text = "<color=white>사용하기</color>";
            }
        }

        string Url = $"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php";
        // The "null"/"0" request confirms nothing and only asks for fresh status, which refills
        // the slots through onCallbackSucessedSerial.
        SingletonMono<HttpNetworkManager>.instance.SendOnceValue(Url, "null", "0", onCallbackSucessedSerial, onCallbackFailedSerial);

        IsInventoryOn = true;
        Win_base.SetActive(false);
        Win_item.SetActive(true);
    }

    public void onBackMain()
    {
        Win_base.SetActive(true);
        Win_item.SetActive(false);
    }

    private void TimePlusSet(float Money)
    {
        // Each 10000 of money buys 1200 seconds: 10000 gives 20 minutes and 5000 gives 600
        // seconds. If the serialized reference is empty, TimerManager is looked up by name.
        float PlusTimeValue = (Money / 10000) * 1200;

        if (TimerManager == null)
        {
            TimerManager = GameObject.Find("TimerObject");
        }

        TimerManager.GetComponent<TimerManager>().PlusTime(PlusTimeValue, false);
    }

    public void CancleProtocal()
    {
        SceneManager.LoadScene("03 remindsecne");
    }

    public void ReSerial()
    {
        Debug.Log(SingletonMono<UnitySerialPort>.instance.dataqueue.Count);
        StartCoroutine(RebootSerial());
    }

    /// <summary>
    /// Disconnects, waits one second, then reconnects on the port stored in UserInfo.
    /// </summary>
    IEnumerator RebootSerial()
    {
        MainSerialPort.Instance.onDisConnectCallback();
        yield return Misc.YieldInstructionCache.WaitForSeconds(1);
        MainSerialPort.Instance.onConnectCallback(SingletonSc<UserInfo>.instance.Port);
    }
}

/// <summary>
/// Plain container for four time-related strings, each set once by the constructor.
/// </summary>
public class UserTime
{
    public string NowTime;
    public string TotalTime;
    public string ItemTime;
    public string ItemType;

    public UserTime(string nowtime, string totaltime, string itemtime, string itemtype)
    {
        NowTime = nowtime;
        TotalTime = totaltime;
        ItemTime = itemtime;
        ItemType = itemtype;
    }
}
