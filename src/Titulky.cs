/*
 * Runs the end screen: its Menu and Quit buttons do nothing for the first 2 seconds. After that
 * they spawn the blackIn object and, after a quarter second of real time, either load scene 0 or
 * quit the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Titulky : MonoBehaviour
{
    private bool canExit;
    
    public GameObject blackIn;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(WaitForInput());
    }

    public void Menu()
    {
        if(canExit)
        {
            Instantiate(blackIn);
            StartCoroutine(StartMenu());
        }
    }
    public void Quit()
    {
        if(canExit)
        {
            Instantiate(blackIn);
            StartCoroutine(StartQuit());
        }
    }

    IEnumerator WaitForInput()
    {
        // WaitForSeconds counts scaled time, so a changed timeScale stretches or shortens this
        // delay.
        yield return new WaitForSeconds(2);
        canExit = true;
    }
    IEnumerator StartMenu()
    {
        // Realtime waits keep the delay independent of the current timeScale.
        yield return new WaitForSecondsRealtime(0.25f);
        
        GameManager.ClearDontDestroyOnLoadThings();
        // Time settings carry over between scenes, so they are reset to normal speed before the
        // menu loads.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        SceneManager.LoadScene(0);
    }

    IEnumerator StartQuit()
    {
        yield return new WaitForSecondsRealtime(0.25f);
        Application.Quit();
    }
}
