/*
 * Drives lamps and a motor by sending bracketed text commands through the UnitySerialPort
 * singleton, with coroutines spacing each command. Commands ending in N are sent to switch outputs
 * on and those ending in F to switch them off. A bite switches both outputs on and switches them
 * off again after 15 s. A catch cancels that pending bite sequence and switches the outputs off
 * after a given delay. A loss switches them off after 0.1 s, and AllStart sets both outputs on or
 * off at once. TestVer picks which second output is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SerialScenario : MonoBehaviour
{
    IEnumerator BiteCoroutine;
    /// <summary>
    /// When true, every sequence sends LP3 commands where the other path sends MT1. LP1 is sent on
    /// both paths.
    /// </summary>
    public bool TestVer;

    public bool FishScenario;
    public bool VBScenario;
    // Start is called before the first frame update
    void Start()
    {
        FishScenario = false;
        VBScenario = false;
    }

    public void biteStart()
    {
        // The coroutine is started by name so that GetFish can stop it with the same string.
        StartCoroutine("BiteScenario");
    }

    public void GetStart(float time)
    {
        StartCoroutine(GetFish(time));
    }

    public void LoseStart()
    {
        StartCoroutine(LoseCall());
    }

    public void AllStart(bool on)
    {
        StartCoroutine(AllCall(on));
    }

    IEnumerator GetFish(float time)
    {
        // This cancels a running bite sequence, so its off commands at 15 s can't fire after the
        // catch.
        StopCoroutine("BiteScenario");
        if (TestVer)
        {
            // With a time of 2.0, LP1F is sent at 2.0 s and the second off command at 2.1 s.
            yield return new WaitForSeconds(time);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3F)");
        }
        else
        {
            Debug.Log("GetFish Call 2");
            yield return new WaitForSeconds(time);
            Debug.Log("GetFish Call 3");
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");
        }

    }

    /// <summary>
    /// This sends the same off pair as GetFish, but after a fixed 0.1 s and without stopping the
    /// bite sequence.
    /// </summary>
    IEnumerator LoseCall()
    {
        if (TestVer)
        {
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3F)");
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");
        }

    }

    /// <summary>
    /// True sends the N pair and false sends the F pair, 0.1 s apart, so the whole call takes 0.2
    /// s.
    /// </summary>
    IEnumerator AllCall(bool on)
    {
        if (TestVer)
        {
            if (on)
            {
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1N)");
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3N)");
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3F)");
            }
        }
        else
        {
            if (on)
            {
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1N)");
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1N)");
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
                yield return new WaitForSeconds(0.1f);
                SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");
            }
        }

    }

    IEnumerator BiteScenario()
    {
        if (TestVer)
        {
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3N)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1N)");
            // The outputs stay on for 15 s. On this path, LP3N goes out at 0.1 s, LP1N at 0.2 s,
            // LP3F at 15.2 s and LP1F at 15.3 s.
            yield return new WaitForSeconds(15.0f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP3F)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
        }
        else
        {
            // On this path the motor switches on before the lamp and also switches off before it.
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1N)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1N)");
            yield return new WaitForSeconds(15.0f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");
            yield return new WaitForSeconds(0.1f);
            SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
        }
    }
}
