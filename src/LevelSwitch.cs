/*
 * Trigger that, on the player's first touch, disables its collider, fades to black and locks
 * player control. After 0.5 s it advances to the next level, or after level 7 it clears persistent
 * state and loads the next build scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSwitch : MonoBehaviour
{
    public GameObject blackInPrefab;
    private Coroutine _runningRoutine;

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log($"Collision with {other.gameObject.name} at {Time.time}");
        if (other.CompareTag("Player"))
        {
            Debug.Log("Player detected");
            Collider2D holeCollider = GetComponent<Collider2D>();
            if (holeCollider != null)
            {
                holeCollider.enabled = false;
            }

            // A second entry while the switch coroutine runs is ignored, so one touch starts one
            // level change.
            if (_runningRoutine != null)
            {
                Debug.Log("Routine already running, exiting");
                return;
            }
            Debug.Log("Instantiating blackInPrefab");
            Instantiate(blackInPrefab);
            _runningRoutine = StartCoroutine(SwitchLevel());
            Debug.Log("level switch called");
        }
    }

    IEnumerator SwitchLevel()
    {
        GameManager.Instance.overrideCanControl = true;
        GameManager.Instance.overrideCanControlValue = false;
        yield return new WaitForSeconds(0.5f);
        // For example, from Level 2 ChangeLevel(3) runs and then scene 4 loads, one past the new
        // level number.
        if (GameManager.Level != 7)
        {
            GameManager.ChangeLevel(GameManager.Level + 1);
            SceneLoadManager.LoadScene(GameManager.Level + 1);
        }
        else
        {
            GameManager.ClearDontDestroyOnLoadThings();
            Time.timeScale = 1;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        _runningRoutine = null;
    }
}
