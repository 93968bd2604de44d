/*
 * Drives a single "operator" animator state by jumping to fixed normalized times. closeIt freezes
 * it at the start, openIt plays a sound and runs from 0.01, endIt runs from 0.15, and openLoop
 * jumps back to 0.04 while running.
 */
using UnityEngine;

public class obj_operator : MonoBehaviour
{
    private Animator animator;

    // Start is called before the first frame update
    private void Start()
    {
        animator = GetComponent<Animator>();
        closeIt();
    }

    public void closeIt()
    {
        animator.speed = 0f;
        animator.Play("operator", 0, 0f);
    }

    public void openIt()
    {
        audioManager.playEffect(0, 15, false);
        animator.Play("operator", 0, 0.01f);
        animator.speed = 1f;
    }

    public void endIt()
    {
        animator.Play("operator", 0, 0.15f);
        animator.speed = 1f;
    }

    private void openLoop()
    {
        animator.Play("operator", 0, 0.04f);
        animator.speed = 1f;
    }
}
