/*
 * Raises the pufferfish toward y = 17 while a coroutine shows the water and fires effect 2. After
 * 3.65 seconds it stops the rise and calls the fishing manager's pufferfish loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Puferfish : MonoBehaviour
{
    public float FirstFishPosY;
    bool Move = true;

    private GameObject Water;
    private FishingManager FishingManager;

    void Start()
    {
        Water = GameObject.FindWithTag("3DCamera").transform.GetChild(0).gameObject;
        // The manager component is fetched once here, and Scenario calls it directly.
        FishingManager = GameObject.FindWithTag("FishingManager").GetComponent<FishingManager>(); 

        StartCoroutine(Scenario());
        SetPos();  
    }

    void Update()  
    {  
        if (Move == true) 
        { 
            gameObject.GetComponent<Transform>().position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 17f, transform.position.z), Time.deltaTime * 0.8f); 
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
            yield return Misc.YieldInstructionCache.WaitForSeconds(3.5f); 
            // Clearing Move before the loop call leaves the fish at the height it has reached so
            // far, which need not be 17.
            Move = false; 
            FishingManager.LoopPufferfish(); 
        }
}
