/*
 * Counts down a timer on a fish display, then stops its particles and either hides it for reuse or
 * destroys it, while a kg number counts up to kgnum. SetDelete sets the timer. ResetTime restores
 * the timer from m_fDefaultTime and restarts both the count and the CheckAlpha fades on the two
 * child texts found in Start. Hiding after the timer runs out also calls EndEvent on FishManager's
 * FishingManager.
 */
using UnityEngine;

public class DeletePattern : MonoBehaviour
{

    //오브젝트가 파괴되는 시간을 결정
    public float m_fDefaultTime;
    public float m_fDestoyTime;
    public bool m_bHide;

    public float deltime;

    public GameObject FishManager;

    [HideInInspector] public float TextSpeed; // 숫자변화 속도
    public int kgnum = 100;

    private float delay; // 배율 딜레이
    private float kgplus; // 배율 값 더해짐

    public bool SmallMantaray;

    //임시
    GameObject Text_Val;
    GameObject Text_KG;
    private void Awake()
    {
        SmallMantaray = false;
    }
    // Start is called before the first frame update
    void Start()
    {
        //임시
        Text_Val = transform.Find("fishname_KG").Find("Text_Val").gameObject;
        Text_KG = transform.Find("fishname_KG").Find("Text_KG").gameObject;
    }

    // Update is called once per frame
    void Update()
    {

        if (m_fDestoyTime > 0)
        {
            // Unscaled time is used, so the display lasts the same real time whatever
            // Time.timeScale is.
            m_fDestoyTime -= Time.unscaledDeltaTime;
            if (m_fDestoyTime <= 0)
            {

                CheckParticle();

                if (m_bHide)
                {
                    FishManager.GetComponent<FishingManager>().EndEvent();
                    ResetTime();
                    this.gameObject.SetActive(false);
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
        }
        else
        {
            // A timer already at or below zero, including one never set, ends the display on the
            // first frame, and this path does not call EndEvent.
            CheckParticle();
            if (m_bHide)
            {
                ResetTime();
                this.gameObject.SetActive(false);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        // 배율 올라가는 연출
        if (delay < deltime)
        {
            // delay grows at ten times real time, so a deltime of 5 holds the count back for about
            // 0.5 seconds.
            delay += Time.deltaTime * 10f;
        }
        else
        {
            if (kgplus < kgnum)
            {
                // The count is shown truncated to a whole number; at a TextSpeed of 200, it
                // reaches 100 in about half a second.
                kgplus += Time.deltaTime * TextSpeed;
                transform.Find("fishname_KG").Find("Text_Val").GetComponent<TMPro.TextMeshPro>().text = System.Math.Truncate(kgplus).ToString();
                // 초과시 숫자 고정
            }
            else if (kgplus > kgnum && !SmallMantaray)
            {
                kgplus = kgnum;
                transform.Find("fishname_KG").Find("Text_Val").GetComponent<TMPro.TextMeshPro>().text = System.Math.Truncate(kgplus).ToString();
            }

            // With SmallMantaray set, once the count reaches 1000 the value shows 1 with the unit
            // Kg. Setting kgnum to 0 stops any further counting until ResetTime.
            if (SmallMantaray && kgplus >= 1000)
            {
                kgnum = 0;
                kgplus = 1;
                transform.Find("fishname_KG").Find("Text_Val").GetComponent<TMPro.TextMeshPro>().text = System.Math.Truncate(kgplus).ToString();
                transform.Find("fishname_KG").Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "Kg";
            }
        }

    }

    public void SetDelete(float fTime)
    {
        m_fDestoyTime = fTime;
    }

    void CheckParticle()
    {
        if (this.gameObject.GetComponent<ParticleSystem>() != null)
        {
            this.gameObject.GetComponent<ParticleSystem>().Stop();
            this.gameObject.GetComponent<ParticleSystem>().Clear();
        }
        // Passing true also reaches particle systems on inactive children. Clear removes particles
        // already emitted, so none are showing when the object is reactivated.
        ParticleSystem[] childrenParticles = this.gameObject.GetComponentsInChildren<ParticleSystem>(true);
        foreach (var particle in childrenParticles)
        {
            particle.Stop();
            particle.Clear();
        }
    }

    public void ResetTime()
    {
        m_fDestoyTime = m_fDefaultTime;
        //임시 - 물고기가 사라질 때 kg 수치가 다시 0으로 돌아가는 연출
        Text_Val.GetComponent<CheckAlpha>().ResetAlpha();
        Text_KG.GetComponent<CheckAlpha>().ResetAlpha();
        delay = 0;
        kgplus = 0;
        SmallMantaray = false;
    }
}
