/*
 * Drives a droplet strength value on this object's material through three phases: rise, hold and
 * fade. WaterEffecter restarts a run at 0.4 and sets the peak, and FixedUpdate advances the
 * current scenario until WaterOn turns off.
 */
using UnityEngine;

public class WaterEffect : MonoBehaviour
{
   private bool WaterOn;
   private float  Sence1time=60f;
   private float  Sence3time=0;
   const float  m_fDefaultTime = 6.0f;
   private int scenario =0;
   private float m_fDestoyTime = 0;
   private float waterfloat = 0.4f;
   private float WaterLevel;
   public void  WaterEffecter(int level)
   {
       WaterOn = true;
       scenario = 1;
       m_fDestoyTime = m_fDefaultTime;
       waterfloat = 0.4f;
        // Level 1 peaks at 0.7, level 2 at 0.9, and any other value at 1.1.
        if (level == 1)
       {
           WaterLevel = 0.7f;
           return;
       }

       if (level == 2)
       {
           WaterLevel = 0.9f;
           return;
       }

       WaterLevel = 1.1f;

   }
    void FixedUpdate()
    {
        if(WaterOn)
        {
           if(scenario == 1)
            {
                // Rises 0.04 per fixed step, so level 1 stops near 0.72 after 8 steps and
                // overshoots its peak slightly.
                waterfloat = waterfloat + 0.04f;
                GetComponent<Renderer>().material.SetFloat("_Droplets_Strength", waterfloat);
                if (waterfloat >= WaterLevel)
                {
                   
                        scenario = 2;

                }
                return;
            }
           else if(scenario == 2)
            {
                // Unscaled time makes the 6-second hold independent of Time.timeScale.
                m_fDestoyTime -= Time.fixedUnscaledDeltaTime;
                if (m_fDestoyTime <= 0)
                {
                    scenario = 3;

                }
                return;
            }
           else
            {
                // Fades 0.002 per step, about 310 steps from 0.72 down to 0.1.
                waterfloat = waterfloat - 0.002f;
                GetComponent<Renderer>().material.SetFloat("_Droplets_Strength", waterfloat);
                if (waterfloat <= 0.1)
                {
                    WaterOn = false;
                    scenario = 0;
                }
           } 
        }
    }


   
}
