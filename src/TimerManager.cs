/*
 * Counts down the paid play time and shows it as a text label and a slider. Update subtracts frame
 * time from timeset, formats it as minutes or hours, blinks the backgrounds during the last minute
 * and publishes the whole seconds to UserInfo every frame. Other code adds time through PlusTime.
 * Once time has been positive and runs out, Scenario sends serial off commands, clears the user
 * and returns to the intro scene. If no time ever arrives, the scene also returns to the intro
 * after 180 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class TimerManager : MonoBehaviour
{
    List<UserTime> timelist = new List<UserTime>();

    float totaltime;
    public float timeset;
    public int sec;
    int min;
    int H_min;
    int hours;

    [SerializeField] private RectTransform TimeTextObj;
    private int posx;

    [SerializeField] private Text TimeBar;
    [SerializeField] private Slider timerSlider;

    public bool FirstTime;
    float FirstTimeCount;

    string GetKey;
    string filePath;

    private bool Is60s;
    [SerializeField] private Image TimeBackground;
    private Sprite Blackbar;
    private Sprite Whitebar;

    [SerializeField] private Image MainBackground;
    private Sprite IntroBG;
    private Sprite NoneBG;

    void Awake()
    {
        FirstTime = false;

        timeset = 0;
        totaltime = 0;
        // min is still 0 here, so the label starts at zero minutes.
        TimeBar.text = min.ToString() + "분";

        posx = 104;

        timerSlider.value = timeset;
        timerSlider.maxValue = timeset;

        FirstTimeCount = 180;

        Is60s = false;
    }
    void Start()
    {
        Blackbar = Resources.Load<Sprite>("img/3");
        Whitebar = Resources.Load<Sprite>("img/27");

        IntroBG = Resources.Load<Sprite>("intro/intro_image");
        NoneBG = Resources.Load<Sprite>("intro/none_image");

        GetKey = PlayerPrefs.GetString("0");

        // A saved remainder is restored once and then cleared. The slider maximum is set first
        // because PlusTime called with true leaves it unchanged.
        if (SingletonSc<UserInfo>.instance.SaveTime != 0)
        {
            totaltime = SingletonSc<UserInfo>.instance.SaveTime;
            timerSlider.maxValue = SingletonSc<UserInfo>.instance.SaveTime;

            PlusTime(SingletonSc<UserInfo>.instance.SaveTime, true);
            SingletonSc<UserInfo>.instance.SetSaveTime = 0;
        }
    }

    void Update()
    {
        if (timeset > 0)
        {
            TimeUpdate();
            min = (int)timeset / 60;

            // Hours appear only above 60 minutes. For example, 4500 s gives min 75, shown as 1
            // hour 15 with the label moved to x 74. Exactly 60 minutes still shows as minutes.
            if (min > 60)
            {
                hours = min / 60;
                H_min = min - (hours * 60);
                TimeBar.text = hours.ToString() + "시간" + H_min.ToString("00") + "분";

                if (posx != 74)
                {
                    posx = 74;
                    TimeTextObj.anchoredPosition = new Vector2(posx, TimeTextObj.anchoredPosition.y);
                }
            }
            else
            {
                TimeBar.text = min.ToString() + "분";

                if (posx != 104)
                {
                    posx = 104;
                    TimeTextObj.anchoredPosition = new Vector2(posx, TimeTextObj.anchoredPosition.y);
                }
            }

            // LastTime starts once when the time drops below a minute. Adding time back to 60 or
            // more clears Is60s, which ends its loop.
            if (timeset < 60)
            {
                if (!Is60s)
                {
                    Is60s = true;
                    StartCoroutine(LastTime());
                }
            }
            else
            {
                if (Is60s)
                {
                    Is60s = false;
                }
            }

            sec = ((int)timeset - min * 60) % 60;
            timerSlider.value = timeset;

            FirstTime = true;
        }

        // FirstTime becomes true only after the timer has been positive, so this runs once per
        // session. FirstSence clears it so the step does not repeat every frame.
        if (timeset <= 0 && FirstTime)
        {
            FirstSence();
        }

        if (timeset < 0)
        {
            timeset = 0;
        }

        SingletonSc<UserInfo>.instance.SetUserSec = (int)timeset;

        // Idle countdown: if no time was ever added, the intro scene reloads after 180 seconds.
        if (!FirstTime)
        {
            FirstTimeCount -= Time.deltaTime;
            if (FirstTimeCount <= 0)
            {
                FirstTimeCount = 180f;
                SingletonMono<HttpNetworkManager>.instance.LoginOn = true;
                SceneManager.LoadScene("01 intro");
            }
        }
    }

    private void TimeUpdate()
    {
        timeset -= Time.deltaTime;
    }
    
    public void PlusTime(float time, bool first_time)
    {
        timeset += time;

        // A normal top-up makes the new total the slider maximum, so the bar shows what is left of
        // the latest total. Restored time keeps the maximum set in Start.
        if (first_time == false)
        {
            totaltime = timeset;
            timerSlider.maxValue = timeset;
        }
    }

    public void FirstSence()
    {
        FirstTime = false;
        FirstTimeCount = 180f;
        StartCoroutine(Scenario());
    }

    /// <summary>
    /// Sends five serial commands 0.1 s apart, then clears the user phone, waits one second, stops
    /// the keep-alive poll and loads the intro.
    /// </summary>
    IEnumerator Scenario()
    {
        //플라스틱 모터 OFF
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);

        //캔 모터 OFF
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT2F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);

        //캔 NPN OFF
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);

        //캔 PNP OFF
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP2F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);

        //캔 적외선 OFF
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3F)");

        SingletonMono<HttpNetworkManager>.instance.LoginOn = true;
        SingletonSc<UserInfo>.instance.SetUserPhone = null;

        yield return Misc.YieldInstructionCache.WaitForSeconds(1f);

        SingletonMono<HttpNetworkManager>.instance.StopKeepAlive();
        SceneManager.LoadScene("01 intro");
    }

    IEnumerator LastTime()
    {
        // Swaps both sprites every second for as long as Is60s stays true.
        while (Is60s)
        {
            TimeBackground.sprite = Whitebar;
            MainBackground.sprite = NoneBG;

            yield return Misc.YieldInstructionCache.WaitForSeconds(1f);

            TimeBackground.sprite = Blackbar;
            MainBackground.sprite = IntroBG;

            yield return Misc.YieldInstructionCache.WaitForSeconds(1f);
        }
    }

    public void TestPlus()
    {
        // Adds 10 seconds without changing the slider maximum.
        PlusTime(10, true);
    }
}
