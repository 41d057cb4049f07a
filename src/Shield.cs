/*
 * Runs the right-click shield. While the button is held, the shield shows and the crossbow is
 * hidden; on release, the crossbow returns. Cooldown fills the UI image up to
 * GameManager.ShieldCooldown. When it is full, the shield resets once per charge, guarded by once,
 * to 2 hits, uncracked, with its collider on. GotHit, called by ShieldCollision, spends a hit.
 * With a 4 s cooldown, the first hit means a 2 s refill; the second breaks the shield until a full
 * 4 s recharge. Nothing here runs while the player lacks control.
 */
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class Shield : MonoBehaviour
{
    public float cooldown;
    private float currentCooldown;

    public Image coloredShieldImage;
    
    public GameObject shield;
    public GameObject shieldVisual;
    public Material shieldMaterial;
    public SpriteRenderer spriteRenderer;

    public Sprite uncrackedSprite;
    public Sprite crackedSprite;

    public Collider2D shieldCollider;

    public GameObject crossbow;
    public Crossbow crossbowScript;

    [Space]
    [Header("SFX")]
    private AudioSource _audioSource;
    public AudioClip chargedClip;
    public AudioClip hitClip;
    public AudioClip destroyedClip;

    /// <summary>
    /// Only GotHit clears this, when the shield breaks; Cooldown sets it again.
    /// </summary>
    private bool isShieldReady = true;
    private int shieldHp = 2;
    [Space]
    [SerializeField] private Camera mainCamera;
    public Animator animator;

    private bool once = false;

    private Color materialColor;

    void Start()
    {
        GameManager.ShieldCooldown = cooldown;
        currentCooldown = 0;
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        shieldMaterial = shieldVisual.GetComponent<Renderer>().material;
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        spriteRenderer.gameObject.SetActive(GameManager.CanControl);
        // This also pauses the cooldown, since Cooldown runs only below this line.
        if (!GameManager.CanControl) return;
        RotateShieldTowardsMouse();
        Cooldown();
        
        ShieldTint();

        if (Input.GetMouseButton(1))
        {
            ShowShield();
            TurnOffCrossbow();
        }

        // Pressing while the shield is broken only adds the NotReady animation; ShowShield above
        // still runs.
        if (Input.GetMouseButtonDown(1) && !isShieldReady)
        {
            animator.SetTrigger("NotReady");
        }
        
        if (Input.GetMouseButtonUp(1))
        {
            HideShield();
            TurnOnCrossbow();
        }
    }

    void RotateShieldTowardsMouse()
    {
        Vector3 mousePosition = Input.mousePosition;
        // Z is zeroed so the aim stays in the 2D plane.
        Vector3 lookPos = mainCamera.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, mainCamera.nearClipPlane)) - shield.transform.position;
        lookPos.z = 0f;

        // LookRotation points local up at the mouse; the extra 90° about z turns local right
        // toward it instead.
        Quaternion lookRotation = Quaternion.LookRotation(Vector3.forward, lookPos); 
        Quaternion rotationOffset = Quaternion.Euler(0f, 0f, 90f); 
        lookRotation *= rotationOffset;
        
        shield.transform.rotation = lookRotation;

        // When the mouse is left of the shield, the visual flips 180° about x so the sprite isn't
        // drawn upside down.
        shieldVisual.transform.localEulerAngles = new Vector3(lookPos.x < 0 ? 180 : 0, 0, 0);
    }

    void Cooldown()
    {
        if (currentCooldown < GameManager.ShieldCooldown)
        {
            currentCooldown += Time.deltaTime;
            // With a 4 s cooldown, 1 s elapsed gives a fill of 0.25.
            coloredShieldImage.fillAmount = Remap(currentCooldown, 0, GameManager.ShieldCooldown, 0, 1);
        }
        else
        {
            if (!once)
            {
                once = true;
                animator.SetTrigger("Ready");
                _audioSource.PlayOneShot(chargedClip);
                spriteRenderer.sprite = uncrackedSprite;
                isShieldReady = true;
                shieldHp = 2;
                shieldCollider.enabled = true;
            }
        }
    }

    public void GotHit()
    {
        // The guard keeps shieldHp at 0 or above when a broken shield is hit.
        if (shieldHp >= 1)
        {
            shieldHp--;
        }

        if (shieldHp == 1)
        {
            _audioSource.PlayOneShot(hitClip, 1.5f);
            materialColor = new Color(100, 100, 100, .1f);
            coloredShieldImage.fillAmount = 0.5f;
            // Setting progress to half, together with resetting once below, makes Cooldown refill
            // from the midpoint and then restore both hits.
            currentCooldown = GameManager.ShieldCooldown/2;
        }
        
        if(shieldHp == 0)
        {
            _audioSource.PlayOneShot(destroyedClip, 1.5f);
            materialColor = new Color(100, 0, 0, .1f);
            isShieldReady = false;
            currentCooldown = 0;
            coloredShieldImage.fillAmount = 0.0f;
            spriteRenderer.sprite = crackedSprite;
            shieldCollider.enabled = false;
        }

        // Cleared on every hit so the next full charge runs the reset in Cooldown again.
        once = false;
    }

    void ShieldTint()
    {
        if (materialColor.a > 0)
        {
            // The flash alpha shrinks by 15% of itself each frame.
            materialColor = Color.Lerp(materialColor, new Color(materialColor.r, materialColor.g, materialColor.b, 0), .15f);
            shieldMaterial.SetColor("_Tint", materialColor);
        }
    }
    
    void ShowShield()
    {
        shield.SetActive(true);
    }
    
    void HideShield()
    {
        shield.SetActive(false);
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
    
    
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        // Maps linearly, so 1 in the range 0..4 becomes 0.25 in the range 0..1.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
