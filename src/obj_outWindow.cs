/*
 * Shows a girl in the space window and hands her back to her cell when done. setGirlIntoSpace
 * makes her the game's current girl, tags the talk menu as a menu object, clamps the endSpace
 * counter and starts the "space_3" animation. stopPlay writes her back only to cell id 3 and
 * empties the cell for any other id, then resets everything through emptyCell_close. Visibility
 * callbacks pause and resume a running animation.
 */
using UnityEngine;

public class obj_outWindow : MonoBehaviour
{
    public obj_activeMenu talkMenu;

    public Animator spaceBG;

    private string anName = "spacestandard";

    private Animator animator;

    private Total_gameControl total_Game;

    public Girl girlInSpace;

    private bool isplaying;

    private void Start()
    {
        total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        animator = GetComponent<Animator>();
        animator.speed = 0f;
        girlInSpace = new Girl();
        emptyCell_close();
    }

    private void emptyCell_close()
    {
        talkMenu.gameObject.tag = "none";
        animator.Play("spacestandard", 0, 0f);
        animator.speed = 0f;
        isplaying = false;
        girlInSpace = new Girl();
        total_Game.currentGirl = new Girl();
    }

    private void stopPlay()
    {
        if (girlInSpace.id == 3)
        {
            total_Game.endSpace++;
            total_Game.cells[girlInSpace.id].setGirlInCell(girlInSpace);
        }
        else
        {
            total_Game.cells[girlInSpace.id].setGirlInCell(new Girl());
        }

        talkMenu.showNoAlert();
        audioManager.playWinBGM(0);
        emptyCell_close();
    }

    public void setGirlIntoSpace(Girl g)
    {
        talkMenu.gameObject.tag = "menu_obj";
        total_Game.currentGirl = g;
        girlInSpace = g;
        girlInSpace.actProcess = 5;
        anName = "space_3";

        // endSpace above 20 sets actProcess to 6 and caps the counter at 20, and a value of 16 or
        // less is raised to 17. So 25 becomes 20 with stage 6, 10 becomes 17, and 18 stays 18,
        // both of the latter at stage 5.
        if (total_Game.endSpace > 20)
        {
            girlInSpace.actProcess = 6;
            total_Game.endSpace = 20;
        }

        if (total_Game.endSpace <= 16)
        {
            total_Game.endSpace = 17;
        }

        audioManager.playWinBGM(total_Game.endSpace);

        animator.Play(anName, 0, 0f);
        animator.speed = 1f;
        isplaying = true;
    }

    private void OnBecameVisible()
    {
        if (girlInSpace.id != 0)
        {
            if (isplaying)
            {
                animator.speed = 1f;
            }
        }
    }

    private void OnBecameInvisible()
    {
        if (girlInSpace.id != 0)
        {
            if (isplaying)
            {
                animator.speed = 0f;
            }
        }
    }
}
