/*
 * Chooses the player's spawn point from a saved "Tutorial" flag, which reads 0 until set. Awake
 * runs before Start, so the first load uses the tutorial spawn and later loads skip it.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    public Transform tutorialPlayerSpawn;
    public Transform normalPlayerSpawn;
    public GameObject tutorial;

    public Transform player;
    
    void Awake()
    {
        // Once the flag is 1, the tutorial object is turned off and the player starts at the
        // normal spawn.
        if (PlayerPrefs.GetInt("Tutorial") == 1)
        {
            tutorial.SetActive(false);
            player.position = normalPlayerSpawn.position;
        }
        else
        {
            player.position = tutorialPlayerSpawn.position;
        }
    }

    private void Start()
    {
        PlayerPrefs.SetInt("Tutorial", 1);
    }
}
