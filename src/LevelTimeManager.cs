/*
 * Runs each level's countdown: a slider fills with elapsed time. When the level's levelTime is
 * reached, it disables every registered spawner, destroys pooled enemies, clears both lists,
 * spawns a death flash and raises LevelCompleted. Start sets things up for the starting scene, and
 * OnLevelChange, subscribed to SceneLoadManager.OnLoaded, resets them for later levels from the
 * settings at index Level - 1. Build indices 0 and 1 neither move the slider nor get a hole.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using TMPro;

public class LevelTimeManager : MonoBehaviour
{
    public GameObject hole;
    public GameObject deathFlash;
    float levelTime;
    float currentLevelTime;
    public Slider levelTimeSlider;
    Vector3 startingPos;
    Vector2 rectTransformPosition;
    public int currentLevel;
    int currentLevelIndex;
    int lastLevelIndex;
    public RawImage[] covers;
    public static Action LevelCompleted;
    public TMP_Text levelText;
    public bool once = false;

    Spawner[] spawners;
    // Start is called before the first frame update
    void Start()
    {
        currentLevelIndex = SceneManager.GetActiveScene().buildIndex;
        lastLevelIndex = SceneManager.GetActiveScene().buildIndex;
        levelTime = (float)GameManager.Instance.levels[0].levelTime;
        // The true argument includes inactive spawners, so they are also deactivated when time
        // runs out.
        spawners = FindObjectsOfType<Spawner>(true);
        foreach (var spawner in spawners)
        {
            GameManager.Instance.spawners.Add(spawner);
        }

        if (currentLevelIndex == 0)
        {
            levelText.text = "HUB";
        }
        else
        {
            UpdateText();
        }
        levelTimeSlider.value = 0f;
        levelTimeSlider.maxValue = levelTime;

        // Activates one cover per level before currentLevel; covers needs at least that many
        // entries.
        for (int i = 0; i < currentLevel; i++)
        {
            covers[i].gameObject.SetActive(true);
        }
        startingPos = levelTimeSlider.transform.localPosition;
        rectTransformPosition = levelTimeSlider.GetComponent<RectTransform>().anchoredPosition;
        // The slider moves down 363.45 units per level from y = 910, so currentLevel 2 gives
        // 183.1.
        levelTimeSlider.GetComponent<RectTransform>().anchoredPosition = new Vector3(rectTransformPosition.x, 910 - 363.45f*currentLevel);

        // The completion check in Update uses this value, read at index Level.
        levelTime = (float)GameManager.Instance.levels[GameManager.Level].levelTime;
        SceneLoadManager.OnLoaded += OnLevelChange;
    }

    public void OnLevelChange()
    {
        // Clearing once lets the completion block in Update run again for the new level.
        once = false;
        currentLevelTime = 0f;
        currentLevelIndex = SceneManager.GetActiveScene().buildIndex;
        lastLevelIndex = SceneManager.GetActiveScene().buildIndex;
        levelTime = (float)GameManager.Instance.levels[GameManager.Level-1].levelTime;

        if (currentLevelIndex == 0)
        {
            levelText.text = "HUB";
        }
        else
        {
            UpdateText();
        }
        levelTimeSlider.value = 0f;
        levelTimeSlider.maxValue = levelTime;

        for (int i = 0; i < GameManager.Level-1; i++)
        {
            covers[i].gameObject.SetActive(true);
        }
        startingPos = levelTimeSlider.transform.localPosition;
        rectTransformPosition = levelTimeSlider.GetComponent<RectTransform>().anchoredPosition;
        levelTimeSlider.GetComponent<RectTransform>().anchoredPosition = new Vector3(rectTransformPosition.x, 910 - 363.45f*(GameManager.Level-1));

        levelTime = (float)GameManager.Instance.levels[GameManager.Level-1].levelTime;
    }

    // Update is called once per frame
    void Update()
    {
        currentLevelIndex = SceneManager.GetActiveScene().buildIndex;
        // Refreshes the label only when the build index differs from the last one UpdateText saw.
        if (lastLevelIndex != currentLevelIndex)
        {
            UpdateText();
        }
        currentLevelTime += Time.deltaTime;
        if (currentLevelIndex != 0 && currentLevelIndex != 1)
        {
            levelTimeSlider.value = currentLevelTime;
        }

        // once keeps this block to a single run per level, since currentLevelTime keeps growing
        // past levelTime.
        if (currentLevelTime >= levelTime && !once)
        {
            once = true;
            if (currentLevelIndex != 0 && currentLevelIndex != 1)
            {
                Instantiate(hole, Vector3.zero, Quaternion.identity);
            }

            foreach (var spawner in GameManager.Instance.spawners)
            {
                spawner.gameObject.SetActive(false);
            }

            Instantiate(deathFlash);
            foreach (Enemy enemy in GameManager.Instance.enemyPool)
            {
                if (enemy != null)
                {
                    Destroy(enemy.gameObject);
                }
            }
            GameManager.Instance.spawners.Clear();

            GameManager.Instance.enemyPool.Clear();
            LevelCompleted?.Invoke();
        }
    }

    void UpdateText()
    {
        // Labels build index n as minus (n - 1), so index 3 shows -2.
        levelText.text = "-" + (SceneManager.GetActiveScene().buildIndex - 1).ToString();
        lastLevelIndex = SceneManager.GetActiveScene().buildIndex;
        Debug.Log("text updated");
    }
}
