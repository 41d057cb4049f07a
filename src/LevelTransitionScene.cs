/*
 * Drives the transition scene. After 1 s it fades in, stops forcing CanControl and clears the
 * player's transitioning flag. It then loads the next build index additively, raises SceneLoaded
 * once loading finishes and unloads the active scene, which an additive load leaves unchanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System;

public class LevelTransitionScene : MonoBehaviour
{
    public GameObject blackFadeIn;
    public PlayerFall playerFall;
    public static Action SceneLoaded;

    void Start()
    {
        playerFall = FindObjectOfType<PlayerFall>();
        StartCoroutine(LoadScene());
    }

    public IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(1);
        Instantiate(blackFadeIn);
        GameManager.Instance.overrideCanControl = false;
        yield return new WaitForSeconds(0.25f);
        playerFall.transitioning = false;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex+1, LoadSceneMode.Additive);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        SceneLoaded?.Invoke();
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        
    }


}
