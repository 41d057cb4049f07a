/*
 * Applies saved settings every frame. A stored 1 for Scan turns scanlines off, and a stored 1 for
 * Lens hides the post object. Missing keys read as 0, which leaves both on.
 */
using UnityEngine;

public class PostSettings : MonoBehaviour
{
    public ScanlinesEffect scanlines;
    public GameObject post;
    private void Start()
    {
        // A missing Volume key reads as the first run's 0.5.
        AudioListener.volume = PlayerPrefs.GetFloat("Volume", 0.5f);
        // This replaces any inspector-assigned reference with this object's own ScanlinesEffect.
        scanlines = GetComponent<ScanlinesEffect>();
    }

    private void Update()
    {
        if (PlayerPrefs.GetInt("Scan") == 1)
        {
            scanlines.enabled = false;
        }
        else
        {
            scanlines.enabled = true;
        }

        if (PlayerPrefs.GetInt("Lens") == 1)
        {
            post.SetActive(false);
        }
        else
        {
            post.SetActive(true);
        }
    }
}
