/*
 * Holds the single "screen" clip paused on chosen normalized times to show a closed, empty or
 * per-girl frame, while endIt plays the clip on from 0.15.
 */
using UnityEngine;

public class obj_screen : MonoBehaviour
{
    Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        animator.speed = 0;
        closeIt();
    }

    public void closeIt()
    {
        animator.speed = 0;
        animator.Play("screen", 0, 0f);
    }
    public void emptyIt()
    {
        animator.speed = 0;
        animator.Play("screen", 0, 0.01f);
    }

    public void endIt()
    {
        animator.Play("screen", 0, 0.15f);
        animator.speed = 1;
    }
    /// <summary>
    /// Ids 1 to 4 map to 0.02 through 0.05 and any other id to 0; a girl in the UFO or not alive
    /// adds 0.04, so id 3 in the UFO shows 0.08.
    /// </summary>
    public void showIt(Girl g)
    {
        animator.speed = 0;
        float eid = 0;
        switch (g.id)
        {
            case 1:
                eid = 0.02f;
                break;
            case 2:
                eid = 0.03f;
                break;
            case 3:
                eid = 0.04f;
                break;
            case 4:
                eid = 0.05f;
                break;
            default:
                break;
        }
        if (g.inUFO || !g.live)
        {
            eid += 0.04f;
        }
        animator.Play("screen", 0, eid);
    }
}
