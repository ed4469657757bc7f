/*
 * Sends form POST requests to the server as coroutines and hands the response text or the error
 * string to callbacks supplied by the caller. PostRequest is the only sender: its first string
 * picks which form fields are added, and every request carries the same four headers, read from
 * UserInfo and MachineIP at send time. Two polling loops build on it. One posts "eWallet" every
 * second while LoginOn is true, and the other posts "ping" every second while LoginOn is false, so
 * flipping LoginOn ends one loop and lets the other run. SendOnceValue and SendFunctionValue each
 * send a single request.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using static Misc;

public class HttpNetworkManager : SingletonMono<HttpNetworkManager>
{
    /// <summary>
    /// Form field names for the POST body; PostRequest adds only the ones its branch for the
    /// function name needs.
    /// </summary>
    private const string callFunctionPostParam = "function";
    private const string callProtocolPostParam = "protocol";
    private const string callmhidPostParam = "mhid";
    private const string callsecPostParam = "remain_sec";
    private const string calluserPostParam = "user";
    private const string callitemidxPostParam = "itemidx";
    private const string callquantityPostParam = "quantity";

    // 아이템 사용시간 증가(초)
    private const string callitem1Post = "item01sec";
    private const string callitem2Post = "item02sec";
    private const string callitem3Post = "item03sec";
    private const string callitem4Post = "item04sec";

    /// <summary>
    /// Header names set on every request in PostRequest.
    /// </summary>
    private const string Header_ISEI = "Isei";
    private const string Header_IMEI = "Imei";
    private const string Header_TimeStamp = "Time";
    private const string Header_IPAddress = "Ipaddr";

    /// <summary>
    /// Selects which polling loop keeps running: true keeps the eWallet loop, false keeps the ping
    /// loop. Each loop checks it once per iteration, so a change takes effect only after the
    /// current one-second wait.
    /// </summary>
    public bool LoginOn = true;
    public string MachineIP = "203.0.113.63";

    /// <summary>
    /// Holds the ping loop started by SendKeepAlive so StopKeepAlive can stop that exact
    /// enumerator; a second SendKeepAlive overwrites it, and StopKeepAlive then stops only the
    /// latest loop.
    /// </summary>
    IEnumerator IngameCoroutine;
    /// <summary>
    /// data names the server function and decides the form layout, and data2 to data6 are used only
    /// by some branches. For example, "item_buy" sends function, user=data2, itemidx=data3 and
    /// quantity=data4. "ping" and any unlisted name send function, protocol, mhid, remain_sec and
    /// user, plus one itemNNsec field when data6 is nonzero. data must not be null, since Equals is
    /// called on it.
    /// </summary>
    IEnumerator PostRequest(string uri, string data, string data2, string data3, string data4, string data5, float data6, Action<string> InSucessedCallback, Action<string> InFailedCallback)
    {
        WWWForm WebFormData = new WWWForm();

        // These four functions take no argument besides the function name itself.
        if (data.Equals("eWallet") || data.Equals("get_itemList") || data.Equals("get_fish_list")|| (data.Equals("loading")))
        {
            WebFormData.AddField(callFunctionPostParam, data);
        }
        else if (data.Equals("notthing"))
        {

        }
        else
        {
            if (data.Equals("item_buy"))
            {
                WebFormData.AddField(callFunctionPostParam, data);
                WebFormData.AddField(calluserPostParam, data2);
                WebFormData.AddField(callitemidxPostParam, data3);
                WebFormData.AddField(callquantityPostParam, data4);
            }
            else if (data.Equals("item_use"))
            {
                WebFormData.AddField(callFunctionPostParam, data);
                WebFormData.AddField(calluserPostParam, data2);
                WebFormData.AddField(callitemidxPostParam, data3);
            }
            else if (data.Equals("boot"))
            {
                WebFormData.AddField(callFunctionPostParam, data);
            }
            else
            {
                // Fallback layout, used by "ping" from the keep-alive loop and SendOnceValue, and
                // by any name without its own branch.
                WebFormData.AddField(callFunctionPostParam, data);
                WebFormData.AddField(callProtocolPostParam, data2);
                WebFormData.AddField(callmhidPostParam, data3);
                WebFormData.AddField(callsecPostParam, data4);
                WebFormData.AddField(calluserPostParam, data5);

                // data6 is the remaining item time in seconds, and zero adds no item field. The
                // key comes from UserInfo.SaveItemType 1 to 4, and any other type adds nothing;
                // for example, type 2 with data6 1800 adds item02sec="1800".
                if (data6 != 0)
                {
                    if (SingletonSc<UserInfo>.instance.SaveItemType == 1)
                    {
                        WebFormData.AddField(callitem1Post, data6.ToString());
                    }
                    if (SingletonSc<UserInfo>.instance.SaveItemType == 2)
                    {
                        WebFormData.AddField(callitem2Post, data6.ToString());
                    }
                    if (SingletonSc<UserInfo>.instance.SaveItemType == 3)
                    {
                        WebFormData.AddField(callitem3Post, data6.ToString());
                    }
                    if (SingletonSc<UserInfo>.instance.SaveItemType == 4)
                    {
                        WebFormData.AddField(callitem4Post, data6.ToString());
                    }
                }
            }
        }
        // The request is disposed after the callbacks return, so callbacks must rely only on the
        // string they are given.
        using (UnityWebRequest www = UnityWebRequest.Post(uri, WebFormData))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader(Header_ISEI, SingletonSc<UserInfo>.instance.StoreCode);
            www.SetRequestHeader(Header_IMEI, Convert.ToString(SingletonSc<UserInfo>.instance.Imei));
            // Unix seconds taken when the request is built, not when it completes.
            www.SetRequestHeader(Header_TimeStamp, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            www.SetRequestHeader(Header_IPAddress, MachineIP);

            yield return www.SendWebRequest();
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                if (InFailedCallback != null)
                {
                    InFailedCallback(www.error);
                }
            }
            else
            {
                if (InSucessedCallback != null)
                {
                    // The body is passed as raw text, and parsing is left to the callback.
                    InSucessedCallback(www.downloadHandler.text);
                }
            }
        }
    }

    //HTTP 로그인 유지
    public void SendLoginAlive(string InUri, Action<string> InSucessedCallback, Action<string> InFailedCallback)
    {
        // Each call starts a new, independent loop, so two calls run two eWallet loops side by
        // side.
        StartCoroutine(SendKeepLogin_Coroutine(InUri, InSucessedCallback, InFailedCallback));
    }
    //HTTP 수행유지
    public void SendKeepAlive(string InUri, Action<string> InSucessedCallback, Action<string> InFailedCallback)
    {
        IngameCoroutine = SendKeepAlive_Coroutine(InUri, InSucessedCallback, InFailedCallback);
        StartCoroutine(IngameCoroutine);
    }

    //HTTP 수행 정지
    public void StopKeepAlive()
    {
        // Does not change LoginOn; it only stops the stored enumerator.
        StopCoroutine(IngameCoroutine);
    }

    //메인화면 코인 정보 업데이트
    IEnumerator SendKeepLogin_Coroutine(string InUri, Action<string> InSucessedCallback, Action<string> InFailedCallback)
    {
        while (LoginOn)
        {
            // Fire-and-forget: the loop does not wait for the reply, so when a reply takes more
            // than a second, requests overlap and replies may arrive out of order.
            StartCoroutine(PostRequest(InUri, "eWallet", null, null, null, null, 0, InSucessedCallback, InFailedCallback));
            yield return YieldInstructionCache.WaitForSeconds(1.0f);
        }
    }
    //IOCP 수행중인 정보 유지
    IEnumerator SendKeepAlive_Coroutine(string InUri, Action<string> InSucessedCallback, Action<string> InFailedCallback)
    {
        while (!LoginOn)
        {
            // protocol is the literal string "null" and mhid is "0". remain_sec, user and the item
            // time are read again from UserInfo on every iteration.
            StartCoroutine(PostRequest(InUri, "ping", "null", "0", Convert.ToString(SingletonSc<UserInfo>.instance.UserSec), SingletonSc<UserInfo>.instance.UserPhone, SingletonSc<UserInfo>.instance.SaveItemTime, InSucessedCallback, InFailedCallback));
            yield return YieldInstructionCache.WaitForSeconds(1.0f);
        }
    }

    //단일 요청 HTTP
    public void SendOnceValue(string InUri, string InValue1, string InValue2, Action<string> InSucessedCallback, Action<string> InFailedCallback)
    {
        // Same layout as the ping loop, but the caller supplies protocol and mhid;
        // InventoryRenewal and ShopManager pass "null" and "0" to fetch updated item counts.
        StartCoroutine(PostRequest(InUri, "ping", InValue1, InValue2, Convert.ToString(SingletonSc<UserInfo>.instance.UserSec), SingletonSc<UserInfo>.instance.UserPhone, SingletonSc<UserInfo>.instance.SaveItemTime, InSucessedCallback, InFailedCallback));
    }

    //단일 요청 HTTP
    public void SendFunctionValue(string InUri, string InValue1, string InValue2, string InValue3, Action<string> InSucessedCallback, Action<string> InFailedCallback)
    {
        // "boot" falls into the branch that sends only the function field, so the other arguments
        // have no effect. Other names get user=UserPhone, and InValue2 and InValue3 become itemidx
        // and quantity for item_buy, itemidx alone for item_use, and nothing for list functions.
        if (InValue1.Equals("boot"))
        {
            StartCoroutine(PostRequest(InUri, InValue1, "null", InValue2, InValue3, null, 0, InSucessedCallback, InFailedCallback));
        }
        else
        {
            StartCoroutine(PostRequest(InUri, InValue1, SingletonSc<UserInfo>.instance.UserPhone, InValue2, InValue3, null, 0, InSucessedCallback, InFailedCallback));
        }
    }
}
