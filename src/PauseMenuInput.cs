/*
 * On Escape, while the player has control, turns control off through GameManager's override, slows
 * time to 0.05 with a 0.001 fixed step, and spawns the pause menu.
 */
using UnityEngine;

public class PauseMenuInput : MonoBehaviour
{
    public GameObject pauseMenuPrefab;

    private void Update()
    {
        // The tag lookup stops a second menu from spawning while one exists.
        if(Input.GetKeyDown(KeyCode.Escape) && GameObject.FindGameObjectWithTag("PauseMenu") == null && GameManager.CanControl)
        {
            GameManager.Instance.overrideCanControl = true;
            GameManager.Instance.overrideCanControlValue = false;
            
            Time.timeScale = 0.05f;
            Time.fixedDeltaTime = 0.001f;
            
            Instantiate(pauseMenuPrefab); //spawn Pause Menu
        }
    }
}
