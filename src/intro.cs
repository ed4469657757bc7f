/*
 * Runs the idle intro screen. It shows the machine number, keeps the screen awake, polls the
 * server for a login and shows a QR code from IntroQRManager. After 3.5 seconds, or at once on a
 * touch, the intro image fades in and the button window appears for 30 seconds. ReStartVideo then
 * resets the fade and redraws the QR code. When a poll reply carries something other than idle,
 * that value is stored as the user phone and the in-game scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using LitJson;

public class intro : MonoBehaviour
{

    public Text machineInfo;
    public Image img_intro;
    float fades = 0;//alpha값 처리할 변수
    float fadetime = 0;//메인비쥬얼 시간 조절

    bool FadeOF;

    List<UserTime> timelist = new List<UserTime>();

    bool IsTouch;
    public GameObject Win_base;
    public GameObject Frame_image;

    public IntroQRManager IntroQRManager;

    public GameObject ErrorObj;
    bool IsInternetError;

    bool CanTouch = true;

    bool IsFirstIdle;

    string GetKey;

    string filePath;

    void Start()
    {
        GetKey = PlayerPrefs.GetString("0");

        machineInfo.text = Convert.ToString(SingletonSc<UserInfo>.instance.Imei);

        IsFirstIdle = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Started by name, as are show_button and the restart below, so renaming these methods
        // breaks the calls without a compile error.
        StartCoroutine("timer");

        SingletonMono<HttpNetworkManager>.instance.SendLoginAlive($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", onCallbackSucessedSerial, onCallbackFailedSerial);
        IntroQRManager.OnGenerateQRCode();
    }

    private void onCallbackSucessedSerial(string InValue)
    {
        if (IsInternetError)
        {
            ErrorObj.SetActive(false);
        }

        JsonData RCV_Data = JsonMapper.ToObject(InValue.Replace("[", "").Replace("]", ""));
        string TextValue = (string)RCV_Data["ResponseStatusCode"]["Data"];
        // A non-idle value is accepted only after at least one idle reply, so a value already
        // present in the first poll is ignored.
        if (TextValue.Equals("idle") == false)
        {
            if (IsFirstIdle)
            {
                SingletonSc<UserInfo>.instance.SetUserPhone = TextValue;
                SingletonMono<HttpNetworkManager>.instance.LoginOn = false;
                Debug.Log($"로그인 : {TextValue}");
                nextsence();
            }
        }
        else
        {
            if(IsFirstIdle == false)
            {
                IsFirstIdle = true;
            }
        }
    }

    private void onCallbackFailedSerial(string InValue)
    {
        ErrorObj.SetActive(true);
        IsInternetError = true;
    }
    IEnumerator timer()
    {
        StartVideo();
        yield return new WaitForSeconds(3.5f);
        if (IsTouch == false)
        {
            FadeOF = true;
        }
    }

    void Update()
    {
        if (FadeOF)
        {
            fadetime += Time.deltaTime;
            // Every 0.1 seconds, alpha and brightness rise by 0.1, so a full fade takes about one
            // second.
            if (fades < 1 && fadetime >= 0.1)
            {
                fades = fades + 0.1f;
                img_intro.color = new Color(fades, fades, fades, fades);
                fadetime = 0;

            }
            else if (fades >= 1)
            {
                StartCoroutine("show_button");
                Frame_image.SetActive(false);
                FadeOF = false;
                // Touches are ignored from here until ReStartVideo sets CanTouch again.
                CanTouch = false;
            }
        }
        if(Input.touchCount > 0)
        {
            // A touch pushes fades past 1, so the next frame takes the finished branch and shows
            // the buttons.
            if(CanTouch)
            {
                FadeOF = true;
                IsTouch = true;
                fades = fades + 1f;
                img_intro.color = new Color(fades, fades, fades, fades);
                fadetime = 0;
            }
        }
    }

    IEnumerator show_button()
    {
        if (IsTouch == false)
        {
            // The extra second applies only after the automatic fade.
            yield return new WaitForSeconds(1f);
        }
        Win_base.gameObject.SetActive(true);
        yield return new WaitForSeconds(30f);
        ReStartVideo();
    }

    public void nextsence()
    {
        SceneManager.LoadScene("02 ingame");
    }

    void StartVideo()
    {
        Frame_image.SetActive(true);
    }

    void ReStartVideo()
    {
        Win_base.gameObject.SetActive(false);
        fades = 0;//alpha값 처리할 변수
        fadetime = 0;//메인비쥬얼 시간 조절
        // Resets to transparent black and restarts the 3.5 s timer, so the intro cycle repeats
        // with a fresh QR code.
        img_intro.color = new Color(0,0,0,0);
        CanTouch = true;
        IsTouch = false;
        StartCoroutine("timer");
        IntroQRManager.OnGenerateQRCode();
    }
}
