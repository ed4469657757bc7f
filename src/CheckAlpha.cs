/*
 * Fades a TextMeshPro label's face and outline in together after a delay, and lets callers restart
 * the fade. Start makes both colours transparent. Update counts down m_fDelay, then raises the
 * face alpha each frame and copies it to the outline. ResetAlpha restores the delay and both
 * alphas.
 */
using UnityEngine;
using TMPro;

public class CheckAlpha : MonoBehaviour
{
    private TextMeshPro m_TextMeshPro;
    //텍스트 알파 페이드인 재생 시간
    public float m_AlphaTime = 0.35f;

    //Time.deltaTime은 생성자에서 레퍼런스 넘어오기전에 등록 불가하여 f초 대기하는 딜레이 코드를 강제 작성
    //등록 불가의 이유는 Time.deltaTime의 갱신속도가 늦음.
    public float m_fDelay = 1.5f;


    void Start()
    {
        m_TextMeshPro = gameObject.GetComponent<TextMeshPro>();

        //텍스트 대입하기 전 투명하게 만들어야 자연스러움
        Color OldColor = m_TextMeshPro.faceColor;
        OldColor.a = 0;
        m_TextMeshPro.faceColor = OldColor;

        OldColor = m_TextMeshPro.outlineColor;
        OldColor.a = 0;
        m_TextMeshPro.outlineColor = OldColor;
    }

    void Update()
    {
        //강제 딜레이 코드
        m_fDelay -= Time.deltaTime;
        if (0 < m_fDelay)
            return;


        //페이스 컬러 변경
        Color tempColor = m_TextMeshPro.faceColor;
        // Alpha rises by deltaTime divided by m_AlphaTime each frame. With the default 0.35, it
        // reaches full opacity about 0.35 seconds after the delay runs out.
        tempColor.a += (Time.deltaTime / m_AlphaTime);
        m_TextMeshPro.faceColor = tempColor;

        //페이스 컬러의 알파 수치를 외각서 컬러에 적용
        Color tempOutColor = m_TextMeshPro.outlineColor;
        tempOutColor.a = tempColor.a;
        m_TextMeshPro.outlineColor = tempOutColor;
    }

    public void ResetAlpha()
    {
        //변수 초기화
        m_fDelay = 1.5f;

        //텍스트 페이스 컬러 초기화
        Color tempColor = m_TextMeshPro.faceColor;
        tempColor.a = 0;
        m_TextMeshPro.faceColor = tempColor;

        //텍스트 외각선 컬러 초기화
        Color tempOutColor = m_TextMeshPro.outlineColor;
        tempOutColor.a = tempColor.a;
        m_TextMeshPro.outlineColor = tempOutColor;
    }
}
