using UnityEngine;

/// <summary>
/// One cell; its captive is shown as a frame of the "incell" clip chosen by her id, and its menu
/// object is usable only while a live captive is inside.
/// </summary>
public class obj_cells : MonoBehaviour
{
    [Header("关联物体")]
    public Girl girlInCell;
    public obj_activeMenu girlMenu;
    Animator animator;
    Total_gameControl total_Game;
    void Awake()
    {
        animator = GetComponent<Animator>();
        total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        setGirlInCell(new Girl());
    }
    /// <summary>
    /// An empty Girl (id 0) shows the empty cell.
    /// </summary>
    public void setGirlInCell(Girl g)
    {
        girlInCell = g;
        animator.Play("incell", 0, g.id * 0.1f);
        if (g.id > 0 && g.live)
        {
            animator.speed = 1;
            girlMenu.gameObject.tag = "menu_obj";
        }
        else
        {
            animator.speed = 0;
            girlMenu.gameObject.tag = "none";
        }
    }
    public void takeOutCell()
    {
        animator.Play("takeout", 0, 0f);
        animator.speed = 1;
    }
    /// <summary>
    /// Animation event at the end of "takeout": the cell is empty and the captive goes on to her
    /// tool.
    /// </summary>
    void takeOutEnd()
    {
        setGirlInCell(new Girl());
        total_Game.uploadToTools();
    }
    public void ifOnBecameInvisible()
    {
        animator.speed = 0;
    }
}
