/*
 * Game-over buttons: each spawns a fade prefab and restores normal time (scale 1, fixed step 0.02
 * s). After a 0.25 s wait, Menu tears down persistent game state and loads scene 0, and Quit exits
 * the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScreen : MonoBehaviour
{
    public GameObject BlackFadeInPrefab;
    public void Menu()
    {
        Instantiate(BlackFadeInPrefab);
        StartCoroutine(LoadMenu());
        // Resetting here, before the wait elapses, makes the scaled 0.25 s wait last 0.25 real
        // seconds even after slow motion.
        Time.timeScale = 1;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }

    public void Quit()
    {
        Instantiate(BlackFadeInPrefab);
        StartCoroutine(WaitForQuit());
        Time.timeScale = 1;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }

    private IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(0.25f);
        GameManager.ClearDontDestroyOnLoadThings();
        Time.timeScale = 1;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        SceneManager.LoadScene(0);
    }

    private IEnumerator WaitForQuit()
    {
        yield return new WaitForSeconds(0.25f);
        Application.Quit();
    }
}
