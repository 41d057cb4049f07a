/*
 * Escape resumes the game, or closes settings if they are open. Resume restores timeScale 1 and
 * fixed step 0.02, returns control through GameManager's override, and enables DestroyAfterTime
 * while the hide animation plays. Quit spawns the fade prefab, then after a real-time delay clears
 * persistent objects, restores time and loads scene 0.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public Animator animator;
    public GameObject blackInPrefab;
    public GameObject settings; 
    public UnityEvent pausedEvent;
    public DestroyAfterTime destroyAfterTime;
    private bool once;
    private bool b_settings;

    private void Update()
    {
        // One Escape press never does both: this branch needs b_settings false, the next needs it
        // true, and Resume leaves it unchanged.
        if(Input.GetKeyDown(KeyCode.Escape) && !once && !b_settings)
        {
            Resume();
            once = false;
        }

        if (b_settings && Input.GetKeyDown(KeyCode.Escape))
        {
            animator.SetTrigger("HideSettings");
            b_settings = false;
        }
    }

    public void Resume()
    {
        GameManager.Instance.overrideCanControl = true;
        GameManager.Instance.overrideCanControlValue = true;
        
        // Undoes the slowdown PauseMenuInput applies (timeScale 0.05, fixed step 0.001).
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;

        settings.SetActive(false);
        destroyAfterTime.enabled = true;
        animator.SetTrigger("HideMenu");
    }

    public void Settings()
    {
        b_settings = true;
        settings.SetActive(true);
        animator.SetTrigger("ShowSettings");
    }

    public void Quit()
    {
        Instantiate(blackInPrefab);
        StartCoroutine(WaitForQuit());
    }
    
    public void Back()
    {
        b_settings = false;
        animator.SetTrigger("HideSettings");
    }
    
    private System.Collections.IEnumerator WaitForQuit()
    {
        // A real-time wait, since the game may still run at timeScale 0.05, where a scaled 0.25 s
        // would last 5 real seconds.
        yield return new WaitForSecondsRealtime(0.25f);
        GameManager.ClearDontDestroyOnLoadThings();
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
        SceneManager.LoadScene(0);
    }
}
