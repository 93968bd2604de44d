using UnityEngine;

/// <summary>
/// Lift call light at a floor; the "clickit" clip is a frame table: 0 small, 1 big.
/// </summary>
public class obj_clickit : MonoBehaviour
{
    Animator animator;
    void Awake()
    {
        animator = GetComponent<Animator>();
        toSmallLight();
    }
    public void toBigLight()
    {
        animator.speed = 0;
        animator.Play("clickit", 0, 1f);
    }
    public void toSmallLight()
    {
        animator.speed = 0;
        animator.Play("clickit", 0, 0f);
    }
}
