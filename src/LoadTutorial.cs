using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sends players who have not finished the tutorial (PlayerPrefs "Tutorial" not 1) straight to
/// build index 9.
/// </summary>
public class LoadTutorial : MonoBehaviour
{
    [SerializeField]
    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Tutorial") != 1)
        {
            player.SetActive(true);
            SceneManager.LoadScene(9);
        }
    }
}
