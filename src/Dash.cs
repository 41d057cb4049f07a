/*
 * Space starts a dash: the body turns dynamic, takes one impulse along the input direction or the
 * facing direction, and its collider is off while a trail emits. After dashTime, ResetRigidbody
 * stops the body and restores the kinematic body and collider. Cooldown fills coloredShieldImage
 * over the dash cooldown plus dashTime, then once per cycle plays the ready cue and allows the
 * next dash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dash : MonoBehaviour
{
    private Rigidbody2D _rb;
    
    private Camera mainCamera;
    
    public float dashTime;
    public float dashCooldown;
    private float currentCooldown;
    public float dashForce;
    /// <summary>
    /// Starts true, so a dash is available before the first cooldown fill finishes.
    /// </summary>
    private bool canDash = true;

    public Player playerScript;
    public Image coloredShieldImage;

    public Animator animator;
    
    [Space]
    [Header("SFX")]
    private AudioSource _audioSource;
    public AudioClip chargedClip;
    public AudioClip dashClip;
    
    [Space]
    public Collider2D collider;
    public TrailRenderer trailRenderer;

    /// <summary>
    /// Makes the ready cue in Cooldown fire once per cycle; DoDash clears it.
    /// </summary>
    private bool once;
    
    void Start()
    {
        // Cooldown reads the shared GameManager.DashCooldown, so other code can change the length
        // after Start.
        GameManager.DashCooldown = dashCooldown;
        
        _rb = GetComponent<Rigidbody2D>();
        // The body stays kinematic except during a dash, so only the dash impulse moves it through
        // physics.
        _rb.bodyType = RigidbodyType2D.Kinematic;

        _audioSource = GetComponent<AudioSource>();
        
        if(mainCamera == null)
            mainCamera = Camera.main;
        if(collider == null)
            collider = GetComponent<Collider2D>();
        if(trailRenderer == null)
            trailRenderer = GetComponent<TrailRenderer>();

        if (playerScript == null)
            playerScript = GetComponent<Player>();
        
        trailRenderer.enabled = true;
        trailRenderer.emitting = false;

    }
    
    void Update()
    {
        if(!GameManager.CanControl)
            return;

        Cooldown();
        if (Input.GetKeyDown(KeyCode.Space) && canDash)
        {
            DoDash();
        }
        else if (Input.GetKeyDown(KeyCode.Space) && !canDash)
        {
            animator.SetTrigger("NotReady");
        }
    }

    void DoDash()
    {
        _audioSource.PlayOneShot(dashClip, 0.65f);
        
        once = false;
        currentCooldown = 0;
        
        // The collider stays off for the whole dash and comes back in ResetRigidbody.
        collider.enabled = false;
        trailRenderer.emitting = true;
        
        canDash = false;
        _rb.bodyType = RigidbodyType2D.Dynamic;
        
        // Get the player's input for movement
        float horizontalInput = Input.GetAxisRaw("Horizontal");
        float verticalInput = Input.GetAxisRaw("Vertical");
        Vector3 movement = new Vector3(horizontalInput, verticalInput, 0); // Create a movement vector based on input

        // If there is movement input, apply the dash force in the moving direction
        if (movement != Vector3.zero)
        {
            // Raw axes are not normalized, so a diagonal (1, 1) gives about 1.41 × dashForce, more
            // than a straight dash.
            _rb.AddForce(movement * dashForce, ForceMode2D.Impulse);
        }
        else
        {
            // If no movement input, dash in the direction the player is facing
            _rb.AddForce((playerScript.flip ? Vector2.left : Vector2.right) * dashForce, ForceMode2D.Impulse);
        }
        // Start a coroutine to reset the player's velocity and body type after the dash
        StartCoroutine(ResetRigidbody());
    }
    
    IEnumerator ResetRigidbody()
    {
        yield return new WaitForSeconds(dashTime);
        // Velocity is zeroed before the switch to kinematic, because a kinematic body would keep
        // moving at its current velocity.
        _rb.velocity = Vector2.zero;
        _rb.bodyType = RigidbodyType2D.Kinematic;
        
        trailRenderer.emitting = false;
        collider.enabled = true;

    }

    void Cooldown()
    {
        // The period includes dashTime, so the fill counts from the dash start; DashCooldown 2 and
        // dashTime 0.2 give 2.2 s, with the icon half full at 1.1 s. It only advances while
        // CanControl is true.
        if (currentCooldown < GameManager.DashCooldown + dashTime)
        {
            currentCooldown += Time.deltaTime;
            coloredShieldImage.fillAmount = Remap(currentCooldown, 0, GameManager.DashCooldown+dashTime, 0, 1);
        }
        else
        {
            if (!once)
            {
                Debug.Log("1");
                once = true;
                animator.SetTrigger("Ready");
                _audioSource.PlayOneShot(chargedClip);
                canDash = true;
                Debug.Log("2");
            }
        }
    }
    
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
