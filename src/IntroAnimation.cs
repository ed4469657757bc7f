/*
 * Caches the Animator in Awake and switches its IsIntro flag on or off through two public methods.
 */
using UnityEngine;

public class IntroAnimation : MonoBehaviour
{
    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void AnimationOn()
    {
        animator.SetBool("IsIntro", true);
    }

    public void AnimationOff()
    {
        animator.SetBool("IsIntro", false);
    }
}
