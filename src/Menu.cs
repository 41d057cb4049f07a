/*
 * Main menu controls: Play shows the player falling, hides settings and the menu, enables a timed
 * destroy and fires menuEvent. Settings and Back show and hide the settings panel through animator
 * triggers, and Quit fades and exits after 0.25 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public GameObject BlackFadeInPrefab;
    public GameObject settings;
    public GameObject player;
    public GameObject[] elementsToDisable;
    public UnityEvent menuEvent;
    public Animator animator;
    public DestroyAfterTime destroyAfterTime;
    bool b_settings = false;

    public Animator playerAnimator;
    void Start()
    {
        if (animator == null)
            animator = GetComponent<Animator>();
        // Stores a default volume of 0.5 only when none is saved, so an existing setting is kept.
        if (!PlayerPrefs.HasKey("Volume"))
        {
            PlayerPrefs.SetFloat("Volume", 0.5f);
        }
    }

    void Update()
    {
        // Escape only closes settings while they are open.
        if (b_settings && Input.GetKeyDown(KeyCode.Escape))
        {
            animator.SetTrigger("HideSettings");
            b_settings = false;
        }
    }

    public void Play()
    {
        player.SetActive(true);
        playerAnimator.SetBool("fall", true);
        settings.SetActive(false);
        destroyAfterTime.enabled = true;
        animator.SetTrigger("HideMenu");
        menuEvent?.Invoke();
    }

    public void Settings()
    {
        b_settings = true;
        settings.SetActive(true);
        animator.SetTrigger("ShowSettings");
    }

    public void Quit()
    {
        Instantiate(BlackFadeInPrefab);
        StartCoroutine(WaitForQuit());

    }

    public void Back()
    {
        // Clearing the flag stops a later Escape press from firing HideSettings again.
        b_settings = false;
        animator.SetTrigger("HideSettings");
    }
    private IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(0.25f);
        SceneManager.LoadScene(1);
    }

    private IEnumerator WaitForQuit()
    {
        yield return new WaitForSeconds(0.25f);
        Application.Quit();
    }
}
