/*
 * Shows the player's health as heart and shield icons, flashes a tint on damage, healing or
 * shields, and handles death. The static entry points work through the single Instance set in
 * Awake, so exactly one PlayerHealth must exist and have run Start. GameManager.Hp and MaxHp count
 * half-hearts. Each redraw clears every icon under list, then adds hearts followed by shields.
 */
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

public class PlayerHealth : MonoBehaviour
{
    public GameObject playerVisual;
    [SerializeField] private UnityEvent DeathEvent;
    public GameObject playerParent;
    private Material _material;
    private Color materialColor;
    private AudioSource _audioSource;
    public AudioClip hitSound;
    public AudioClip deathSound;
    public static PlayerHealth Instance;

    public GameObject bloodSplatter;

    public GameObject gameOverScreenPrefab;
    //hearts

    public int baseHp;
    
    [SerializeField] private GameObject fullHeartPrefab;
    [SerializeField] private GameObject halfHeartPrefab;
    [SerializeField] private GameObject emptyHeartPrefab;
    [SerializeField] private GameObject shieldPrefab;

    [SerializeField] private Transform list;
    
    /// <summary>
    /// Raised on death, before the game-over screen is spawned.
    /// </summary>
    public static Action OnDie;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _material = playerVisual.GetComponent<Renderer>().material;
        // Health resets to baseHp, and shields to 3, each time this component starts.
        GameManager.Hp = baseHp;
        GameManager.MaxHp = baseHp;
        GameManager.Shields = 3;
        RenderHearts();
        RenderShields();
    }

    private void Update()
    {
        // Each frame moves alpha 40% of the way to zero, so a flash of alpha 40 drops to 24, then
        // 14.4, and keeps shrinking.
        if (materialColor.a > 0)
        {
            materialColor = Color.Lerp(materialColor, new Color(materialColor.r, materialColor.g, materialColor.b, 0), .4f);
            _material.SetColor("_Tint", materialColor);
        }
    }

    public void RenderHearts()
    {
        // Destroy is deferred to the end of the frame, so removing children while iterating is
        // fine, and the new icons are left untouched.
        foreach (Transform child in list)
        {
            Destroy(child.gameObject);
        }

        int filledHearts = 0;

        // With Hp 5 and MaxHp 8, this adds 2 full hearts, then 1 half heart, then 1 empty heart,
        // for 4 icons, which is MaxHp / 2.
        for (int i = 0; i < GameManager.Hp / 2; i++)
        {
            Instantiate(fullHeartPrefab, list);
            filledHearts++;
        }

        for (int i = 0; i < GameManager.Hp % 2; i++)
        {
            Instantiate(halfHeartPrefab, list);
            filledHearts++;
        }
        
        for (int i = filledHearts; i < GameManager.MaxHp / 2; i++)
        {
            Instantiate(emptyHeartPrefab, list);
        }
    }

    /// <summary>
    /// Runs right after RenderHearts, whose clearing also removes the old shield icons, so the
    /// shields are added after the hearts.
    /// </summary>
    private void RenderShields()
    {
        for (int i = 0; i < GameManager.Shields; i++)
        {
            Instantiate(shieldPrefab, list);
        }
    }

    public static void OnTakenDamage()
    {
        Instance.materialColor = new Color(100, 0, 0, 40);
        Instance.RenderHearts();
        Instance.RenderShields();
        // Die runs first, so the hit sound plays only if the player survived.
        Instance.Die();
        if (GameManager.Hp > 0)
        {
            Instance._audioSource.PlayOneShot(Instance.hitSound);
        }
    }
    
    public static void OnHealed()
    {
        Instance.materialColor = new Color(0, 100, 0, 40);
        Instance.RenderHearts();
        Instance.RenderShields();
    }
    
    public static void OnShields()
    {
        Instance.materialColor = new Color(0, 0, 1100, 40);
        Instance.RenderHearts();
        Instance.RenderShields();
    }

    private void Die()
    {
        if (GameManager.Hp <= 0)
        {
            Instance._audioSource.PlayOneShot(Instance.deathSound);
            OnDie?.Invoke();
            Instantiate(gameOverScreenPrefab);
            
            // The blood splatter is removed after half a second.
            Destroy(Instantiate(bloodSplatter, transform.position, Quaternion.identity), .5f);
            DeathEvent?.Invoke();
            // Destroying the parent removes the player and this component with it.
            Destroy(playerParent);
        }
    }
}
