/*
 * Unlocks all levels when its object is clicked in a set rhythm. The states array holds a 1 for
 * each expected click and a 0 for each expected pause. Each click moves the index on and starts a
 * coroutine that waits pauseLength to see whether a pause came where one was expected. A wrong
 * click or a missing click resets the pattern to the start. After the final pause, it unlocks
 * everything through GameController, refreshes the world-select visuals and plays a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockAll : MonoBehaviour
{
    public SaveDataVisualsUpdater WorldSelectObject;
    public float pauseLength = 1f;
    public float timeToReset = 5f;

    int[] states;
    int stateIndex;

    GameController gameController;

    // Start is called before the first frame update
    void Start()
    {
        // The pattern is two clicks, a pause, three clicks, a pause, two clicks and a final pause.
        this.states = new int[] { 1, 1, 0, 1, 1, 1, 0, 1, 1, 0 };
        this.stateIndex = 0;
        this.gameController = GameObject.Find("GameManager").GetComponent<GameController>();
    }

    private void OnMouseDown()
    {
        // A click where a pause was expected restarts the pattern, and that click does not count
        // as the first click.
        if (states[stateIndex] == 0)
        {
            stateIndex = 0;
            return;
        }

        stateIndex++;
        StartCoroutine(detectPause());
    }

    private IEnumerator detectPause()
    {
        // Stores the index so that a click during the wait shows up as a changed index.
        int curState = stateIndex;
        yield return new WaitForSeconds(pauseLength);

        if (curState == stateIndex)
        {
            if (states[stateIndex] == 0)
            {
                // that was a pause
                stateIndex++;
                curState++;

                if (stateIndex >= states.Length)
                {
                    this.gameController.UnlockAll();
                    WorldSelectObject.UpdateVisuals();
                    AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.WaterDepleting);
                    stateIndex = 0;
                    yield break;
                }

                // After a correct pause, no click for timeToReset in total starts detectPause
                // again, which then finds a click expected and resets the index.
                yield return new WaitForSeconds(timeToReset - pauseLength);
                if (curState == stateIndex)
                {
                    // nothing's changed, so reset all
                    StartCoroutine(detectPause());
                }
                yield break;
            }

            // we didn't expect a pause...
            stateIndex = 0;
            yield break;
        }
    }
}
