/*
 * Plays a stepped animation sequence on one Animator. setMoviesIs loads a state name and a list of
 * normalized start times, and each goNext call jumps to the next time. Private methods handle
 * looping, stopping and sounds. The object starts hidden and frozen; an_bgShowOpen moves it into
 * view and plays "standard". After the last step, one goNext plays the close and restores the main
 * music, and the next call pauses audio, hides the object and tells uperObj the show is over.
 */
using System.Collections.Generic;
using UnityEngine;

public class obj_moviePlay : MonoBehaviour
{
    private Transform transformon;

    public obj_frontBG uperObj;

    public int currentStep;

    public string currentMovieName = "standard";

    public List<float> allSteps = new List<float>
    {
        0f
    };

    private int totalMovieSteps;

    private Animator anime;

    private int looptime;

    private void Start()
    {
        transformon = transform;
        transformon.localPosition = new Vector3(1000f, 1000f, 20f);
        anime = GetComponent<Animator>();
        anime.speed = 0f;
    }

    public void setMoviesIs(string name, List<float> steps)
    {
        currentMovieName = name;
        allSteps = steps;
        totalMovieSteps = allSteps.Count;
        currentStep = 0;
        looptime = 0;
    }

    public void an_bgShowOpen()
    {
        transformon.localPosition = new Vector3(28, 6, 20f);
        anime.Play("standard", 0, 0f);
        anime.speed = 1;
        uperObj.readyScreen();
        looptime = 0;
    }

    public void an_bgShowClose()
    {
        anime.Play("standard", 0, 0.2f);
        anime.speed = 1;
        looptime = 0;
    }

    /// <summary>
    /// Every call increments currentStep. With two steps, calls 1 and 2 play from steps 0 and 1,
    /// call 3 (step equals count) plays the close, and call 4 ends the show. Before setMoviesIs the
    /// count is 0, so the first call goes straight to the close.
    /// </summary>
    public void goNext()
    {
        if (currentStep == totalMovieSteps)
        {
            an_bgShowClose();
            onResetMain();
        }
        else if (currentStep < totalMovieSteps)
        {
            anime.Play(currentMovieName, 0, allSteps[currentStep]);
            anime.speed = 1f;
        }
        else
        {
            audioManager.audioPause();
            onResetMain();
            completedShow();
        }
        currentStep++;
        looptime = 0;
    }

    private void an_loopTo(float p)
    {
        // The replay is issued before the check, so on the advancing call goNext's Play replaces
        // it.
        anime.Play(currentMovieName, 0, p);
        anime.speed = 1f;
        // An animation event replays from p; the seventh consecutive loop advances the step.
        // goNext resets the counter for the next step.
        if (looptime > 5)
        {
            goNext();
            return;
        }
        looptime++;
    }

    private void stopAnim()
    {
        anime.speed = 0;
    }

    private void completedShow()
    {
        anime.speed = 0f;
        transformon.localPosition = new Vector3(1000f, 1000f, 20f);
        uperObj.closedShow();
    }

    private void onStartShow()
    {
        audioManager.playMainBGM(false);
        audioManager.playStartShow(0, false);
    }

    private void onResetMain()
    {
        audioManager.playStartShow(0, true);
        audioManager.playMainBGM(true);
    }

    private void au_startCatch()
    {
        audioManager.playEffect(0, 22, false);
    }

    private void au_scream1()
    {
        audioManager.playGirlScream(3);
    }

    private void au_scream2()
    {
        audioManager.playGirlScream(5);
    }

    private void au_afterCatch()
    {
        audioManager.playStartShow(1, false);
    }
}
