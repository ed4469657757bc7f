/*
 * Raises the whale from its start height while a coroutine shows the water and fires effect 3. It
 * halts the rise at 3.65 seconds and calls the fishing manager's whale loop half a second later.
 * The manager's WhaleLevel, read every frame, sets how high the whale climbs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Whale : MonoBehaviour
{
    public float FirstFishPosY;
    bool Move = true;

    private GameObject Water;
    private FishingManager FishingManager;

    void Start()
    {
        Water = GameObject.FindWithTag("3DCamera").transform.GetChild(0).gameObject;
        FishingManager = GameObject.FindWithTag("FishingManager").GetComponent<FishingManager>(); 

        StartCoroutine(Scenario());
        SetPos();  
    }

    void Update()  
     {  
        if (Move == true) 
        { 
            // WhaleLevel 4 sends the whale toward y = 28, and any other level sends it toward y =
            // 24, both at rate 0.5.
            if(FishingManager.WhaleLevel != 4)
            {
                gameObject.GetComponent<Transform>().position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 24f, transform.position.z), Time.deltaTime * 0.5f); 
            }
            else
            {
                gameObject.GetComponent<Transform>().position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 28f, transform.position.z), Time.deltaTime * 0.5f);
            }
                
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
        Water.GetComponent<WaterEffect>().WaterEffecter(3); 
        yield return Misc.YieldInstructionCache.WaitForSeconds(3.5f); 
        // From here on the level check no longer matters, since Update skips the whole branch.
        Move = false; 

        yield return Misc.YieldInstructionCache.WaitForSeconds(0.5f);
        FishingManager.LoopWhale(); 
    }
}
