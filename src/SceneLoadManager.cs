/*
 * Moves the player between levels through an intermediate transition scene. LoadScene works
 * through the single Instance. It marks the player's PlayerFall as transitioning, hides taken
 * buildings and starts LoadRoutine. LoadRoutine clears the enemy pool, loads the transition scene,
 * parks the player at the origin and waits four seconds. It then spawns a fade, loads the target
 * scene additively and raises OnLoaded. UnloadTransitionScene then removes the active scene and
 * starts the player's real fall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadManager : MonoBehaviour
{
    public static Action OnLoaded;
    public static Action OnComplete;

    public static SceneLoadManager Instance;

    public int transitionScene;
    public GameObject blackFadeIn;
    public PlayerFall playerFall;

    private void Awake()
    {
        Instance = this;
    }

    public static void LoadScene(int sceneID)
    {
        Instance.playerFall = Player.PlayerTrans.gameObject.GetComponent<PlayerFall>();
        Instance.playerFall.transitioning = true;
        foreach (var b in GameManager.Instance.takenBuildings)
        {
            b.gameObject.SetActive(false);
        }
        Instance.StartCoroutine(Instance.LoadRoutine(sceneID));
    }

    IEnumerator LoadRoutine(int sceneID)
    {
        GameManager.Instance.enemyPool.Clear();
        // This single-mode load replaces the open scenes, and the player is used after it, so the
        // player object must survive the load.
        var transOperation = SceneManager.LoadSceneAsync(transitionScene);
        yield return new WaitUntil(() => transOperation.isDone);
        Player.Instance.agent.enabled = false;
        playerFall.transitioning = true;

        Player.PlayerTrans.position = Vector3.zero;
        
        yield return new WaitForSeconds(4);


        Instantiate(blackFadeIn);
        
        yield return new WaitForSeconds(0.25f);
        
        var asyncLoad = SceneManager.LoadSceneAsync(sceneID, LoadSceneMode.Additive);
        yield return new WaitUntil(() => asyncLoad.isDone);
        
        OnLoaded?.Invoke();
    }

    public void UnloadTransitionScene()
    {
        // Additive loading leaves the transition scene active, so unloading the active scene
        // removes it.
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        playerFall.transitioning = false;
        GameManager.Instance.overrideCanControl = false;
        playerFall.FallVisuals();
    }
}
