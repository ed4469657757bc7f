/*
 * Runs the start-up scene. Start caps the frame rate and checks reachability, then CheckSetting
 * reads a JSON settings file into UserInfo, opens the serial port and asks the server for its
 * version. A newer version starts Downloader, which saves the new package, writes a marker file
 * and quits. Otherwise the fish list is fetched into FishData and BundleDown.PatchCheck is called.
 * CheckTime and the user-info callbacks choose between the intro and in-game scenes and load them
 * through LoadingAsync.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartSenceManager : MonoBehaviour
{
    /// <summary>
    /// Shared by every LoadingAsync run and never reset, so a load started after the first already
    /// sees more than three seconds.
    /// </summary>
    float time;

    [SerializeField] Text CountT;
    [SerializeField] GameObject newDownload;
    [SerializeField] BundleDown BundleDown;

    bool hasNewVersion = false;

    string DecryptionNowTime;
    string DecryptionTotalTime;

    string filePath;

    [SerializeField] Text versionStr;

    [SerializeField] Text IPStr;

    // Read on use, because the engine does not allow the data path while it constructs the component.
    public static string Settingfile { get { return Application.dataPath + @"/../Setting.conf"; } }

    /// <summary>
    /// Status texts written to CountT: the first when the network is unreachable, the version check
    /// fails or the download fails; the others on fish-list failure, user-info failure and a
    /// missing settings file.
    /// </summary>
    private const string InternetNotConnectText = "인터넷 연결이 필요합니다.";
    private const string FishNotDataText = "물고기 데이터를 가져오는데 실패하였습니다.";
    private const string UserNotDataText = "해당머신의 유저 데이터를 가져오는데 실패하였습니다.";
    private const string MachineNotDataText = "해당머신의 데이터를 가져오는데 실패하였습니다.";


    // Start is called before the first frame update
    void Start()
    {
        // vSyncCount must be 0 for targetFrameRate to take effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            CountT.text = InternetNotConnectText;
        }
        else
        {
            CheckSetting();
        }

        // This runs even when the network check failed; the label and MachineIP are set for each
        // IPv4 address, so the last one listed wins.
        IPHostEntry host;

        host = Dns.GetHostEntry(Dns.GetHostName());

        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                IPStr.text = ip.ToString();
                SingletonMono<HttpNetworkManager>.instance.MachineIP = ip.ToString();
            }
        }
    }

    public void HttpVersionCheck()
    {
        SingletonMono<HttpNetworkManager>.instance.SendFunctionValue("https://" + SingletonSc<UserInfo>.instance.StoreHttp + "/wPad/files/version.php", "notthing",
        null,
        null,
        onCallbackSucessedSerial, onCallbackFailedSerial);
    }

    public void HttpGetFishData()
    {
        SingletonMono<HttpNetworkManager>.instance.SendFunctionValue("https://" + SingletonSc<UserInfo>.instance.StoreHttp + "/APi/iocpc.php", "get_fish_list",
        null,
        null,
        onCallbackSucessedFish, onCallbackFailedFish);
    }

    /// <summary>
    /// Writes the "0" marker and prunes old log files first. Both versions go through Util.atof;
    /// only a strictly greater server value starts the download, and an equal or lower one goes on
    /// to the fish list.
    /// </summary>
    void onCallbackSucessedSerial(string InValue)
    {
        DevModeReset();
        DelFile();

        float value1 = Util.atof(InValue);
        float value2 = Util.atof(Util.game_ver);
        if (value1 > value2)
        {
            hasNewVersion = true;
            StartCoroutine(Downloader());
            versionStr.text = SingletonSc<UserInfo>.instance.ShopName + "점 "+value2;
        }
        else
        {
            versionStr.text = SingletonSc<UserInfo>.instance.ShopName + "점 " + value2;
            HttpGetFishData();
        }
    }

    void onCallbackFailedSerial(string InValue)
    {
        CountT.text = InternetNotConnectText;
    }

    /// <summary>
    /// Expects a JSON array whose first element holds ResponseStatusCode.Data as an array of
    /// objects with string cpId, name and weight. Each object becomes one FishData entry before the
    /// patch check.
    /// </summary>
    void onCallbackSucessedFish(string InValue)
    {
        JsonData json;

        json = JsonMapper.ToObject(InValue)[0]["ResponseStatusCode"];
        json = json["Data"];
        int count = json.Count;

        for (int i = 0; i < count; ++i)
            SingletonSc<FishData>.instance.AddFish(Misc.StringToInt((string)json[i]["cpId"]), (string)json[i]["name"], Misc.StringToInt((string)json[i]["weight"]));

        BundleDown.PatchCheck();
    }

    public void CheckTime()
    {
        SingletonMono<HttpNetworkManager>.instance.SendFunctionValue("https://" + SingletonSc<UserInfo>.instance.StoreHttp + "/APi/iocpc.php", "boot",
            null,
            null,
            onCallbackSucessedCheckTime, onCallbackFailedCheckTime);
    }
    void onCallbackSucessedCheckTime(string InValue)
    {
        // Stripping every square bracket lets a one-element array parse as a single object;
        // brackets inside string values are removed too.
        string dValue = InValue.Replace("[", "").Replace("]", "");

        JsonData result = JsonMapper.ToObject(dValue)["ResponseStatusCode"]["Data"];
        // Missing or null fields fall back to "0", or to an empty phone.
        string savetime = (result.ContainsKey("timer") && result["timer"] != null) ? (string)result["timer"] : "0";
        string phone = (result.ContainsKey("player") && result["player"] != null) ? (string)result["player"] : "";
        string itemtime01 = (result.ContainsKey("item01t") && result["item01t"] != null) ? (string)result["item01t"] : "0";
        string itemtime02 = (result.ContainsKey("item02t") && result["item02t"] != null) ? (string)result["item02t"] : "0";
        string itemtime03 = (result.ContainsKey("item03t") && result["item03t"] != null) ? (string)result["item03t"] : "0";
        string itemtime04 = (result.ContainsKey("item04t") && result["item04t"] != null) ? (string)result["item04t"] : "0";

        // The four checks run in order and each overwrites the one before, so if item01t and
        // item03t are both non-zero, the time and type come from item 3.
        if (Misc.StringToInt(itemtime01) != 0)
        {
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(itemtime01);
            SingletonSc<UserInfo>.instance.SetItemType = 1;
        }
        if (Misc.StringToInt(itemtime02) != 0)
        {
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(itemtime02);
            SingletonSc<UserInfo>.instance.SetItemType = 2;
        }
        if (Misc.StringToInt(itemtime03) != 0)
        {
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(itemtime03);
            SingletonSc<UserInfo>.instance.SetItemType = 3;
        }
        if (Misc.StringToInt(itemtime04) != 0)
        {
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(itemtime04);
            SingletonSc<UserInfo>.instance.SetItemType = 4;
        }

        // A non-zero saved timer resumes in the in-game scene with the stored phone and time;
        // otherwise the intro scene loads.
        if (Misc.StringToInt(savetime) != 0)
        {
            SingletonSc<UserInfo>.instance.SetUserPhone = phone;
            SingletonMono<HttpNetworkManager>.instance.LoginOn = false;
            SingletonSc<UserInfo>.instance.SetSaveTime = Misc.StringToInt(savetime);
            StartCoroutine(LoadingAsync("02 ingame"));
        }
        else
        {
            StartCoroutine(LoadingAsync("01 intro"));
        }
    }

    /// <summary>
    /// A failed boot request still moves on to the intro scene.
    /// </summary>
    void onCallbackFailedCheckTime(string InValue)
    {
        Debug.Log("Error");

        StartCoroutine(LoadingAsync("01 intro"));
    }

    void onCallbackFailedFish(string InValue)
    {
        CountT.text = FishNotDataText;
    }

    void onCallbackSucessedUserInfo(string InValue)
    {
        string result = (string)JsonMapper.ToObject(InValue)[0]["ResponseStatusCode"]["Data"];
        // "none" means no user for this machine, which sends the player to the intro scene.
        if(result.Equals("none") == false)
        {
            SingletonSc<UserInfo>.instance.SetUserPhone = result;
            SingletonMono<HttpNetworkManager>.instance.LoginOn = false;
            SingletonSc<UserInfo>.instance.SetSaveTime = Misc.StringToFloat(DecryptionNowTime);
            SingletonSc<UserInfo>.instance.SetSaveTotalTime = Misc.StringToFloat(DecryptionTotalTime);
            StartCoroutine(LoadingAsync("02 ingame"));
        }
        else
        {
            CountT.text = UserNotDataText;
            StartCoroutine(LoadingAsync("01 intro"));
        }
    }

    void onCallbackFailedUserInfo(string InValue)
    {
        CountT.text = UserNotDataText;
        StartCoroutine(LoadingAsync("01 intro"));
    }


    /// <summary>
    /// Activation is held until the shared time passes 3 seconds. Until activation is allowed,
    /// isDone stays false, so the loop keeps running, and StartItemTime is called every frame from
    /// the threshold until the load completes.
    /// </summary>
    IEnumerator LoadingAsync(string name)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(name);
        operation.allowSceneActivation = false;

        while (!operation.isDone)
        {
            time += Time.deltaTime;

            if (time > 3f)
            {
                SingletonMono<InventoryRenewal>.instance.StartItemTime();
                operation.allowSceneActivation = true;
            }

            yield return null;
        }
    }


    /// <summary>
    /// Does nothing when newDownload is unset; progress is polled into the slider every 0.1
    /// seconds.
    /// </summary>
    IEnumerator Downloader()
    {
        if (hasNewVersion)
        {
            CountT.text = "새로운 버전의 어플리케이션을 다운로드 합니다.";
            CountT.fontSize = 50;

            if (newDownload != null)
            {
                newDownload.SetActive(true);
                WWW www = new WWW(Util.download_file);
                Slider down = newDownload.GetComponent<Slider>();
                down.value = 0;
                while (!www.isDone)
                {
                    down.value = www.progress;
                    yield return new WaitForSeconds(0.1f);
                }
                // A failed or cut-off download leaves the old package in place.
                if (!string.IsNullOrEmpty(www.error))
                {
                    CountT.text = InternetNotConnectText;
                    yield break;
                }
                // Climbs four folders up from the persistent data path into a Download folder, and
                // an existing file with that name is replaced.
                string path = string.Format("{0}/../../../../Download/{1}", Application.persistentDataPath, Util.download_filename);
                File.Delete(path);
                File.WriteAllBytes(path, www.bytes);

                CountT.text = "새 버전의 다운로드가 완료되었습니다.";

                yield return new WaitForSeconds(5.0f);

                CountT.text = string.Format("기존 앱 삭제 후 'Download' 폴더에 다운로드된 '{0}' 파일을 수동설치 하십시요.", Util.download_filename);

                yield return new WaitForSeconds(5.0f);

                // The "2" marker overwrites the "0" written by DevModeReset before the app quits.
                NewVersionInstall();
                Application.Quit();

                yield break;
            }
        }
    }

    /// <summary>
    /// Deletes .txt files in the Log folder created more than seven days before today, so a file
    /// from eight days ago goes and one from exactly seven days ago stays. The fixed-width yyyyMMdd
    /// strings compare in date order, and any exception is caught and only logged.
    /// </summary>
    private void DelFile()
    {
        try
        {
            FileInfo[] fileInfo;
            string LoadDay;

            // Building the DirectoryInfo before the folder exists is fine, because GetFiles runs
            // only after the folder is created.
            DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/Log");

            LoadDay = DateTime.Today.AddDays(-7).ToString("yyyyMMdd");


            if (Directory.Exists(Application.persistentDataPath + "/Log") == false) { Directory.CreateDirectory(Application.persistentDataPath + "/Log"); }

            fileInfo = directoryInfo.GetFiles();

            foreach (FileInfo file in fileInfo)
            {
                if (file.Extension == ".txt")
                {
                    if (LoadDay.CompareTo(file.CreationTime.ToString("yyyyMMdd")) > 0)
                    {
                        file.Delete();
                        Debug.Log("[제거된 파일] " + file.Name);
                    }
                }
            }
        }
        catch
        {
            Debug.Log("Directory Clear Faild");
        }
    }

    /// <summary>
    /// Recreates cache/UnityDummy.bin holding "0" in UTF-16; NewVersionInstall writes "2" to the
    /// same file the same way.
    /// </summary>
    private void DevModeReset()
    {
        if (Directory.Exists(Application.persistentDataPath + "/cache/") == false) { Directory.CreateDirectory(Application.persistentDataPath + "/cache/"); }
        filePath = Application.persistentDataPath + "/cache/UnityDummy.bin";

        FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        StreamWriter writer = new StreamWriter(fs, Encoding.Unicode);
        writer.WriteLine("0");
        writer.Close();
    }

    private void NewVersionInstall()
    {
        if (Directory.Exists(Application.persistentDataPath + "/cache/") == false) { Directory.CreateDirectory(Application.persistentDataPath + "/cache/"); }
        filePath = Application.persistentDataPath + "/cache/UnityDummy.bin";

        FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        StreamWriter writer = new StreamWriter(fs, Encoding.Unicode);
        writer.WriteLine("2");
        writer.Close();
    }

    /// <summary>
    /// Expects a JSON array whose first element has string fields Isei, Imei, Host, Port,
    /// Local_port and Host_port. The version check starts only after the serial port is opened with
    /// Port, and without the file nothing further happens.
    /// </summary>
    public void CheckSetting()
    {
        if (File.Exists(Settingfile))
        {
            StreamReader reader = new StreamReader(Settingfile);

            string jsonStr = reader.ReadToEnd();

            reader.Close();

            JsonData itemData = JsonMapper.ToObject(jsonStr);

            SingletonSc<UserInfo>.instance.SetStore((string)itemData[0]["Isei"]);
            SingletonSc<UserInfo>.instance.SetImei = Misc.StringToInt((string)itemData[0]["Imei"]);
            SingletonSc<UserInfo>.instance.SetHostip = (string)itemData[0]["Host"];
            SingletonSc<UserInfo>.instance.SetPort = (string)itemData[0]["Port"];
            SingletonSc<UserInfo>.instance.SetLocalport = Misc.StringToInt((string)itemData[0]["Local_port"]);
            SingletonSc<UserInfo>.instance.SetHostport = Misc.StringToInt((string)itemData[0]["Host_port"]);

            MainSerialPort.Instance.StartPort((string)itemData[0]["Port"]);

            HttpVersionCheck();
        }
        else
        {
            CountT.text = MachineNotDataText;
        }
    }
}
