/*
 * The F key spawns the meleePrefab at the melee visual's pose and hands it damage and switchTime.
 * The crossbow and shield are hidden until SlashCoroutine has waited one switchTime per sprite.
 * Cooldown fills meleeIcon over GameManager.MeleeCooldown, then once per cycle plays the ready cue
 * and allows another slash. The melee root follows the cursor each frame, and a new meleeType
 * reference is polled and copied in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Melee : MonoBehaviour
{
    public MeleeType meleeType;
    private MeleeType lastMeleeType;
    private bool lvl3;
    
    [Space]
    public int damage;
    public float cooldown;
    private float currentCooldown;
    public float switchTime;
    private bool canSlash = true;
    
    [Space]
    public GameObject meleePrefab;
    public GameObject meleeRoot;
    public GameObject meleeVisual;
    public Sprite[] sprites;
    
    [Space]
    public Image meleeIcon;
    public Animator animator;
    
    [Space]
    public GameObject shield;
    public Shield shieldScript;
    
    public GameObject crossbow;
    public Crossbow crossbowScript;
    
    [Space]
    [SerializeField] private Camera mainCamera;
    
    private bool once;

    private AudioSource _audioSource;
    public AudioClip chargedClip;
    public AudioClip slashClip;

    void Start()
    {
        UpdateWeaponTypeValues();
        lastMeleeType = meleeType;
        
        // Cooldown reads this shared value, so other code can change it after Start.
        GameManager.MeleeCooldown = cooldown;
        once = false;
        currentCooldown = 0;
        
        if(mainCamera == null)
            mainCamera = Camera.main;
        
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Polled before the CanControl check, so a type swap applies even without control.
        OnWeaponTypeChange();
        
        if(!GameManager.CanControl)
            return;
        
        Cooldown();
        RotateMeleeTowardsMouse();
        
        // Slashing hides the crossbow and shield until SlashCoroutine brings them back.
        if (Input.GetKeyDown(KeyCode.F) && canSlash)
        {
            Slash();
            TurnOffCrossbow();
            TurnOffShield();
        }
        else if (Input.GetKeyDown(KeyCode.F) && !canSlash)
        {
            animator.SetTrigger("NotReady");
        }
    }

    void Slash()
    {
        _audioSource.PlayOneShot(slashClip, 0.5f);
        
        once = false;
        currentCooldown = 0;
        // The slash is a separate spawned object that takes this visual's position and rotation
        // and receives switchTime and damage.
        var obj = Instantiate(meleePrefab, meleeVisual.transform.position, meleeVisual.transform.rotation);
        obj.GetComponent<SpawnedMelee>().switchTime = switchTime;
        obj.GetComponent<SpawnedMelee>().dmg = damage;
        canSlash = false;
        StartCoroutine(SlashCoroutine());
    }

    /// <summary>
    /// Waits one switchTime per sprite without drawing them; four sprites at switchTime 0.1 bring
    /// the crossbow and shield back after 0.4 s of scaled time.
    /// </summary>
    IEnumerator SlashCoroutine()
    {
        foreach (var sprite in sprites)
        {
            yield return new WaitForSeconds(switchTime);
        }

        // Re-enabling crossbowScript lets Crossbow.OnEnable reset its charge state.
        TurnOnCrossbow();
        TurnOnShield();
    }

    void Cooldown()
    {
        // With cooldown 1, the icon is a quarter full after 0.25 s; once full, the ready cue fires
        // once and canSlash is set.
        if (currentCooldown < GameManager.MeleeCooldown)
        {
            currentCooldown += Time.deltaTime;
            meleeIcon.fillAmount = Remap(currentCooldown, 0, GameManager.MeleeCooldown, 0, 1);
        }
        else
        {
            if (!once)
            {
                canSlash = true;
                animator.SetTrigger("Ready");
                _audioSource.PlayOneShot(chargedClip);
                once = true;
            }
        }
    }

    void TurnOffCrossbow()
    {
        crossbow.SetActive(false);
        crossbowScript.enabled = false;
    }
    void TurnOnCrossbow()
    {
        crossbow.SetActive(true);
        crossbowScript.enabled = true;
    }

    void TurnOffShield()
    {
        shield.SetActive(false);
        shieldScript.enabled = false;
    }
    void TurnOnShield()
    {
        shieldScript.enabled = true;
    }
    void RotateMeleeTowardsMouse()
    {
        Vector3 mousePos = Input.mousePosition;
        Vector3 direction = mainCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, mainCamera.nearClipPlane)) - meleeRoot.transform.position;

        // Get the direction from the object to the mouse position
        direction.z = 0f;  // Keep the rotation 2D, so no vertical component is needed.

        // Get the angle in degrees
        Quaternion newRotation = Quaternion.LookRotation(Vector3.forward, direction);
        Quaternion spriteOffsetRotation = Quaternion.Euler(0, 0, 90);  // Adjust this based on your sprite's default orientation
        newRotation *= spriteOffsetRotation;

        // Apply the rotation to the object
        meleeRoot.transform.rotation = newRotation;
        
        // Flips the visual 180° about x when the cursor is to the left, so the sprite is not
        // upside down.
        meleeVisual.transform.localEulerAngles = new Vector3(direction.x < 0 ? 180 : 0, 0f, 0f);
    }

    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
    
    void OnWeaponTypeChange()
    {
        if (lastMeleeType != meleeType)
        {
            UpdateWeaponTypeValues();
            
            lastMeleeType = meleeType;
        }
    }

    /// <summary>
    /// Copies only level, damage, sprites and prefab; cooldown and switchTime keep their serialized
    /// values across type changes.
    /// </summary>
    void UpdateWeaponTypeValues()
    {
        GameManager.currentMeleeLevel = meleeType.weaponLevel;
        damage = meleeType.dmg;
        sprites = meleeType.sprites;
        meleePrefab = meleeType.spawnedMeleePrefab;
    }
}
