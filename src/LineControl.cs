/*
 * Moves this object each frame by easing its position toward fixed targets near x 600 with
 * Vector3.Lerp, using Time.deltaTime as the fraction. While Ispostion is false it eases toward a
 * point raised 20 above LowPostion. When Ispostion becomes true again, it snaps once to the low
 * position. After that, while CanMove is set, it swings between x 599.5 and 600.5 and flips
 * direction at thresholds just short of each end.
 */
using UnityEngine;

public class LineControl : MonoBehaviour
{
    private bool VectorMove;

    [HideInInspector]
    public bool Ispostion;
    /// <summary>
    /// Used as the z of the Lerp targets, not as a speed.
    /// </summary>
    public float LineTargetSpeed = 10;
    public float LowPostion = 14.25f;
    public bool FirstSet;
    public bool CanMove;
    // Start is called before the first frame update
    void Start()
    {
        Ispostion = true;
        FirstSet = false;
        VectorMove = false;
        CanMove = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Ispostion == false)
        {
            GetComponent<Transform>().position = Vector3.Lerp(transform.position, new Vector3(600, LowPostion + 20, LineTargetSpeed), Time.deltaTime);
            FirstSet = true;
            return;
        }
        else
        {
            if (FirstSet)
            {
                GetComponent<Transform>().position = new Vector3(600, LowPostion, 12f);
                FirstSet = false;
                return;
            }

            if (CanMove)
            {
                if (VectorMove)
                {
                    GetComponent<Transform>().position = Vector3.Lerp(transform.position, new Vector3(600.5f, LowPostion, LineTargetSpeed), Time.deltaTime);
                    // Lerp only closes part of the gap each frame, so the 600.4 and 599.6
                    // thresholds sit short of the targets to make sure the direction flips.
                    if (GetComponent<Transform>().position.x > 600.4f)
                    {
                        VectorMove = false;
                    }
                    return;
                }
                else
                {
                    GetComponent<Transform>().position = Vector3.Lerp(transform.position, new Vector3(599.5f, LowPostion, LineTargetSpeed), Time.deltaTime);

                    if (GetComponent<Transform>().position.x < 599.6f)
                    {
                        VectorMove = true;
                    }
                }

            }
        }
    }
}
