/*
 * A component with empty Start and Update; it does nothing at runtime.
 */
using UnityEngine;

public class RemainingTimeCheck : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
