/*
 * Handles scene changes, pausing, restarting and save resets. Each load shows a randomly chosen
 * loading-screen child and stops the background music. It then waits loadWaitSeconds in a
 * coroutine before starting an asynchronous load. Pause and resume work only by setting the global
 * time scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

[ExecuteInEditMode]
public class GameController : MonoBehaviour
{
    public int loadWaitSeconds;
    [Range(0, 3)]
    public int UnlockTo;
    // Update is called once per frame
    void Update()
    {

    }

    public void LoadScreen()
    {
        // The upper bound of Random.Next is exclusive, so any child index from 0 to childCount - 1
        // can be picked.
        transform.GetChild(new System.Random().Next(0, transform.childCount)).gameObject.SetActive(true);

        // stop playing music in game
        AudioPlayer.instance.StopBackgroundMusic();

    }

    public void LoadScene(string sceneName)
    {

        // Only a controller whose parent object is named WorldPrefab asks the world manager to
        // prepare before leaving.
        if (this.transform.parent.name == "WorldPrefab")
        {
            GameObject.Find("WorldManager").GetComponent<WorldManager>().PrepareSceneForTransition();
        }

        LoadScreen();
        StartCoroutine(loadScene(sceneName, loadWaitSeconds));
    }

    public void LoadScene(int sceneInt)
    {
        int world = 1;
        // Splits a flat scene number into a world and a level of 1 to 3: 7 gives world 3, level 1;
        // 3 gives world 1, level 3.
        while (sceneInt > 3)
        {
            world++;
            sceneInt -= 3;
        }

        // Stores the split world and level in the save data before the scene starts loading.
        SaveScript.AMD.SetLevel(world, sceneInt);


        LoadScreen();
        // Loads the scene whose build index equals the world, not the flat number.
        StartCoroutine(loadScene(world));
    }

    IEnumerator loadScene(string sceneName, int waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        SceneManager.LoadSceneAsync(sceneName);
    }

    IEnumerator loadScene(int sceneNum)
    {
        // WaitForSeconds runs on scaled time, so while PauseGame holds timeScale at 0 the load
        // does not begin.
        yield return new WaitForSeconds(loadWaitSeconds);
        SceneManager.LoadSceneAsync(sceneNum);
    }

    public void PauseGame()
    {
        // A zero time scale freezes Time.deltaTime-driven motion and scaled waits until ResumeGame
        // sets it back to 1.
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
    }

    public void RestartLevel()
    {
        GameObject.Find("WorldManager").GetComponent<WorldManager>().PrepareSceneForTransition();
        string activeSceneName = SceneManager.GetActiveScene().name;
        // Reloads the current scene by name with no delay and, unlike LoadScene, shows no loading
        // screen.
        StartCoroutine(loadScene(activeSceneName, 0));
    }

    public void RestartSave()
    {
        SaveScript.AMD.NewGame();
        SaveScript.Save();
    }

    public void UnlockAll()
    {
        // Marks level 9 as the highest completed level, sets every entry in Levels to UnlockTo
        // (which the Range attribute limits to 0 to 3 in the inspector), and then saves.
        SaveScript.AMD.HighestCompletedLevel = 9;
        for (int i = 0; i < SaveScript.AMD.Levels.Length; i++)
            SaveScript.AMD.Levels[i] = UnlockTo;

        SaveScript.Save();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
