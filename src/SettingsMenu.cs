/*
 * Runs the settings menu. It loads the stored volume into the slider, colours the lens and
 * scanline toggles from PlayerPrefs, and flips Lens, Scan or fullscreen when their buttons are
 * pressed. A stored 0 means the effect is on and shows the highlight colour. PostSettings reads
 * the same keys. Update pushes the slider into AudioListener.volume and PlayerPrefs every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    public Slider volumeSlider;
    public RawImage lensToggleImage;
    public RawImage scanToggleImage;
    public RawImage fullscreenToggleImage;
    private void Start()
    {
        // A saved value is applied at once; otherwise the 0.5 default is stored, and Update
        // applies it through the slider.
        if(PlayerPrefs.HasKey("Volume"))
        {
            AdjustVolume(PlayerPrefs.GetFloat("Volume"));
        }
        else
        {
            PlayerPrefs.SetFloat("Volume", 0.5f);
        }
        volumeSlider.value = PlayerPrefs.GetFloat("Volume");

        //scanline
        scanToggleImage.color = PlayerPrefs.GetInt("Scan") == 0 ? new Color(1f, 0.6841278f, 0, 100f) : Color.white;
        
        lensToggleImage.color = PlayerPrefs.GetInt("Lens") == 0 ? new Color(1f, 0.6841278f, 0, 100f) : Color.white;
    }

    private void OnEnable()
    {
        // This repeats Start so that reopening the menu refreshes every control from the saved
        // values.
        if(PlayerPrefs.HasKey("Volume"))
        {
            AdjustVolume(PlayerPrefs.GetFloat("Volume"));
        }
        else
        {
            PlayerPrefs.SetFloat("Volume", 0.5f);
        }
        volumeSlider.value = PlayerPrefs.GetFloat("Volume");

        //scanline
        scanToggleImage.color = PlayerPrefs.GetInt("Scan") == 0 ? new Color(1f, 0.6841278f, 0, 100f) : Color.white;
        
        lensToggleImage.color = PlayerPrefs.GetInt("Lens") == 0 ? new Color(1f, 0.6841278f, 0, 100f) : Color.white;
    }

    private void Update()
    {
        AdjustVolume(volumeSlider.value);
    }

    public void FullscreenToggle()
    {
        // The colour flips from its own current value, not from Screen.fullScreen.
        fullscreenToggleImage.color = fullscreenToggleImage.color == Color.white ? new Color(1f, 0.6841278f, 0, 100f) : Color.white;
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void LensDistortionToggle()
    {
        // The colour is chosen from the value before the flip, so a stored 1, which becomes 0 and
        // turns the effect on, shows the highlight.
        lensToggleImage.color = PlayerPrefs.GetInt("Lens") == 1 ? new Color(1f, 0.6841278f, 0, 100f) : Color.white;
        if (PlayerPrefs.GetInt("Lens") == 0)
        {
            PlayerPrefs.SetInt("Lens", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Lens", 0);
        }
    }

    public void ScanlinesToggle()
    {
        scanToggleImage.color = PlayerPrefs.GetInt("Scan") == 1 ? new Color(1f, 0.6841278f, 0, 100f) : Color.white;
        if (PlayerPrefs.GetInt("Scan") == 0)
        {
            PlayerPrefs.SetInt("Scan", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Scan", 0);
        }
    }

    private void AdjustVolume(float newVolume)
    {
        AudioListener.volume = newVolume;
        // Called from Update, so the volume is saved every frame.
        PlayerPrefs.SetFloat("Volume", newVolume);
    }
}
