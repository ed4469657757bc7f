/*
 * At startup, asks the service for the boot status and copies any running item timer and paid
 * session into the shared UserInfo. Then it loads the in-game scene when session time remains, or
 * the intro scene otherwise, including when the request fails.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReSence : MonoBehaviour {

    private void Start()
    {
        CheckTime();
    }

    public void CheckTime()
    {

        SingletonMono<HttpNetworkManager>.instance.SendFunctionValue($"https://{ SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php",
            "boot", null, null, onCallbackSucessedCheckTime, onCallbackFailedCheckTime);
    }

    void onCallbackSucessedCheckTime(string InValue)
    {
        // All square brackets are removed before parsing, so a reply wrapped as [{...}] parses as
        // a single object; brackets inside string values are removed too.
        string m_JsonCopy = InValue.Replace("[", "").Replace("]", "");
        JsonData DataResult = LitJson.JsonMapper.ToObject(m_JsonCopy)["ResponseStatusCode"]["Data"];

        string SaveTime;
        // A missing key or a JSON null falls back to "0", or to an empty phone number, which the
        // checks below treat as nothing running.
        if (DataResult.ContainsKey("timer") && DataResult["timer"] != null)
            SaveTime = (string)DataResult["timer"];
        else
            SaveTime = "0";

        string PlayUserphone;
        if (DataResult.ContainsKey("player") && DataResult["player"] != null)
            PlayUserphone = (string)DataResult["player"];
        else
            PlayUserphone = "";

        string ItemType;
        if (DataResult.ContainsKey("item01t") && DataResult["item01t"] != null)
            ItemType = (string)DataResult["item01t"];
        else
            ItemType = "0";

        string ItemType2;
        if (DataResult.ContainsKey("item02t") && DataResult["item02t"] != null)
            ItemType2 = (string)DataResult["item02t"];
        else
            ItemType2 = "0";

        string ItemType3;
        if (DataResult.ContainsKey("item03t") && DataResult["item03t"] != null)
            ItemType3 = (string)DataResult["item03t"];
        else
            ItemType3 = "0";

        string ItemType4;
        if (DataResult.ContainsKey("item04t") && DataResult["item04t"] != null)
            ItemType4 = (string)DataResult["item04t"];
        else
            ItemType4 = "0";
        //여기서 아이템을 있는지 조사한다.


        if (Misc.StringToInt(ItemType) != 0)
        {
            // The four slots are checked in order, and each nonzero one overwrites time and type,
            // so the last one wins. For example, item01t "30" and item03t "10" leave time 10 and
            // type 3.
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(ItemType);
            SingletonSc<UserInfo>.instance.SetItemType = 1;
        }    
        if (Misc.StringToInt(ItemType2) != 0)
        {
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(ItemType2);
            SingletonSc<UserInfo>.instance.SetItemType = 2;
        }

        if (Misc.StringToInt(ItemType3) != 0)
        {
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(ItemType3);
            SingletonSc<UserInfo>.instance.SetItemType = 3;
        }
        if (Misc.StringToInt(ItemType4) != 0)
        {
            SingletonSc<UserInfo>.instance.SetItemTime = Misc.StringToInt(ItemType4);
            SingletonSc<UserInfo>.instance.SetItemType = 4;
        }
            

        // A nonzero timer means a paid session is still running. LoginOn false lets MainSerialPort
        // start forwarding board messages once UserSec is above zero.
        if (Misc.StringToInt(SaveTime) != 0)
        {
            SingletonSc<UserInfo>.instance.SetUserPhone = PlayUserphone;
            SingletonMono<HttpNetworkManager>.instance.LoginOn = false;
            SingletonSc<UserInfo>.instance.SetSaveTime = Misc.StringToInt(SaveTime);

           
            StartCoroutine(LoadingAsync("02 ingame"));
        }
        else
            StartCoroutine(LoadingAsync("01 intro"));
    }

    void onCallbackFailedCheckTime(string InValue)
    {
        Debug.Log("Error");
        StartCoroutine(LoadingAsync("01 intro"));
    }

    private IEnumerator LoadingAsync(string name)
    {
        // Activation is switched on in the first pass of the loop, and StartItemTime is called
        // once per frame until the load is done.
        AsyncOperation async = SceneManager.LoadSceneAsync(name);
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            SingletonMono<InventoryRenewal>.instance.StartItemTime();
            async.allowSceneActivation = true;
            yield return null;

        }
    }
}
