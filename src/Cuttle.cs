/*
 * Plays a catch sequence for one fish. Start snaps the fish to FirstFishPosY, activates the water
 * child and calls WaterEffecter(2), while Update eases the fish up toward y = 18. After about 2.65
 * seconds, Scenario clears Move and calls FishingManager.LoopCuttle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cuttle : MonoBehaviour
{
    public float FirstFishPosY;

    GameObject Water;
    GameObject FishingManager;

    void Start()
    {
        Water = GameObject.FindWithTag("3DCamera").transform.GetChild(0).gameObject;
        FishingManager = GameObject.FindWithTag("FishingManager");
        StartCoroutine(Scenario());
        SetPos();
    }

    bool Move = true;
    void Update()
    {
        if (Move == true)
        {
            // Each frame covers Time.deltaTime * 0.7 of the gap to 18, about 1.2% at 60 fps.
            GetComponent<Transform>().position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 18, transform.position.z), Time.deltaTime * 0.7f);
        }
    }

    public void SetPos()
    {
        transform.position = new Vector3(transform.position.x, FirstFishPosY, transform.position.z);
    }

    IEnumerator Scenario()
    {
        Water.SetActive(true);
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.15f);
        Water.GetComponent<WaterEffect>().WaterEffecter(2);
        yield return Misc.YieldInstructionCache.WaitForSeconds(2.5f);
        Move = false;
        FishingManager.GetComponent<FishingManager>().LoopCuttle();
    }
}
