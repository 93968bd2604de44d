/*
 * Plays the "outWater" animation when StartOut is called, first switching the camera to target 12.
 * Private hooks play a sound, freeze the animator and switch the camera back to target 0.
 */
using UnityEngine;

public class obj_outWater : MonoBehaviour
{
    private Animator anime;

    private Total_gameControl total_Game;

    private void Start()
    {
        total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        anime = GetComponent<Animator>();
        anime.speed = 0f;
    }

    public void StartOut()
    {
        total_Game.changeCameraTargets(12);
        anime.Play("outWater", 0, 0f);
        anime.speed = 1;
    }

    private void playOutSound()
    {
        audioManager.playEffect(0, 15, false);
    }

    private void animStop()
    {
        anime.speed = 0;
    }

    private void lookback()
    {
        total_Game.changeCameraTargets(0);
    }
}
