/*
 * Shows a paused frame of the slider clip at a given spot, or parks it at (2000, 2000) on frame 0.
 */
using UnityEngine;

public class obj_slider : MonoBehaviour
{
    Animator animator;
    Transform transformon;

    // Use this for initialization
    void Awake()
    {
        transformon = transform;
        animator = GetComponent<Animator>();

        animator.speed = 0;
        animator.Play("slider", 0, 0f);
        transformon.localPosition = new Vector2(2000, 2000);

    }

    /// <summary>
    /// pass is clamped to 0..9 and used as tenths of the clip, so pass 12 shows normalized time 0.9
    /// and pass -1 shows 0.
    /// </summary>
    public void setPositionOnFace(float x, float y, int pass)
    {
        if (pass > 9)
        {
            pass = 9;
        }
        if (pass < 0)
        {
            pass = 0;
        }

        transformon.localPosition = new Vector2(x, y);
        float ans = pass * 0.1f;
        animator.speed = 0;
        animator.Play("slider", 0, ans);
    }
    public void setShowNoFace()
    {
        transformon.localPosition = new Vector2(2000, 2000);
        animator.speed = 0;
        animator.Play("slider", 0, 0f);
    }

}
