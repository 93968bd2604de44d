/*
 * Shows a face icon by position and frame: setPositionOnFace moves it and freezes the facepic clip
 * at ids tenths of its length, so ids 3 holds at 0.3, while setShowNoFace and Awake park it at
 * 900,900 on frame 0.
 */
using UnityEngine;

public class obj_menuFace : MonoBehaviour {
    private Animator animator;
    Transform transformon;
    void Awake () {
        transformon = transform;
        transformon.localPosition = new Vector2 (900f, 900f);
        animator = GetComponent<Animator> ();
        animator.speed = 0;
        animator.Play ("facepic", 0, 0f);
    }
    public void setPositionOnFace (float x, float y, int ids) {
        transformon.localPosition = new Vector2 (x, y);
        float pass = ids * 0.1f;
        animator.speed = 0;
        animator.Play ("facepic", 0, pass);
    }
    public void setShowNoFace () {
        transformon.localPosition = new Vector2 (900f, 900f);
        animator.speed = 0;
        animator.Play ("facepic", 0, 0f);
    }
}
