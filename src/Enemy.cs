/*
 * Abstract base for every foe. It holds shared references, health, tint, loot and audio.
 * Subclasses call OnStart once, call onUpdate every frame and implement ChangeState. onUpdate also
 * fades the hit or flash tint back toward transparent. Hit and Flash set the tint colour. Damage
 * never kills directly: Kill runs on the next onUpdate after HP drops to zero or below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public abstract class Enemy : MonoBehaviour
{
    public bool blockKnockback;

    [HideInInspector] public NavMeshAgent nav;
    [HideInInspector] public Transform player;
    [HideInInspector] public Rigidbody2D rb;
    public float currentHP;
    public float maxHP;
    public EnemyState currentState;
    public ParticleSystem killParticles;
    public Animator weaponAnim;
    public GameObject weapon;
    public GameObject sprite;
    public float tintFadeSpeed;
    public Material spriteMat;
    public Material weaponMat;
    public Color materialColor;
    public int minCoins;
    public int maxCoins;
    public GameObject coin;
    /// <summary>
    /// Raised by subclasses as a generic trigger; states may subscribe to it and must unsubscribe
    /// when they leave.
    /// </summary>
    public System.Action Roll;

    public AudioSource _audioSource;
    public AudioClip hitClip;
    public GameObject deathAudioPrefab;

    [Header("Ranged Only")]
    public Transform spawnPos;
    public GameObject projectile;
    public AudioClip chargedClip;
    public AudioClip dashClip;

    public abstract void ChangeState(EnemyState state);

    public virtual void OnHit() { }

    public virtual void OnStart()
    {
        // Registers with the game manager's pool; Kill removes it again.
        GameManager.Instance.AddEnemyToPool(this);
        player = Player.PlayerTrans;
        _audioSource = GetComponent<AudioSource>();
        currentHP = maxHP;
        rb = GetComponent<Rigidbody2D>();
        // Renderer.material gives this renderer its own material instance, so tinting one enemy
        // does not tint others sharing the asset.
        spriteMat = sprite.GetComponent<Renderer>().material;
        weaponMat = weapon.GetComponent<Renderer>().material;
        materialColor = new Color(0, 0, 0, 0);
    }

    public virtual void onUpdate()
    {
        // This is the only place death is triggered for HP at or below zero. Hit only subtracts.
        if (currentHP <= 0f)
        {
            Kill();
        }
        if (materialColor.a > 0f)
        {
            // Lerp with tintFadeSpeed as the fraction moves alpha part of the way to zero each
            // frame. For example, with 0.1 alpha goes 100 to 90 to 81. The step is tied to frame
            // rate, not to time.
            materialColor = Color.Lerp(materialColor, new Color(materialColor.r,materialColor.g,materialColor.b, 0f), tintFadeSpeed);
            weaponMat.SetColor("_Tint", materialColor);
            spriteMat.SetColor("_Tint", materialColor);
        }
    }

    public virtual void Kill()
    {
        GameManager.Instance.RemoveEnemyFromPool(this);
        // One uniform draw between minCoins and maxCoins, both included.
        int coins = UnityEngine.Random.Range(minCoins,maxCoins+1);
        for (int i = 0; i < coins; i++)
            {
                Instantiate(coin, transform.position, Unity.Mathematics.quaternion.identity);
            }
        GameObject g = Instantiate(deathAudioPrefab, gameObject.transform.position, Unity.Mathematics.quaternion.identity);
        Destroy(g,0.5f);
        // Destroy is deferred to the end of the frame, so the particle spawn below still reads
        // this object's position.
        Destroy(gameObject);
        ParticleSystem part = Instantiate(killParticles, gameObject.transform.position, Unity.Mathematics.quaternion.identity);
        Destroy(part.gameObject,0.5f);
    }

    public virtual void ApplyKnockback(float force, Vector2 direction, float rbResetTime)
    {
        Debug.Log("knockback");
        // The body becomes dynamic so the impulse moves it, and gravity is zeroed for the top-down
        // plane.
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.gravityScale = 0;
        // The agent is disabled so it does not overwrite the physics movement during the
        // knockback.
        nav.enabled = false;
        rb.AddForce(direction * force, ForceMode2D.Impulse);
        StartCoroutine(ResetRigidbody(rbResetTime));
    }

    IEnumerator ResetRigidbody(float rbResetTime)
    {
        yield return new WaitForSeconds(rbResetTime);
        // Restores kinematic, agent-driven movement and drops any leftover velocity.
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.velocity = Vector2.zero;
        nav.enabled = true;
    }

    public void InstatiateProjectile(){
        Instantiate(projectile, spawnPos.position, Quaternion.identity);
    }

    public void DisableScript(){
        enabled = false;
    }

    public virtual void Hit(float dmg, Vector3 knockBack)
    {
        _audioSource.PlayOneShot(hitClip);
        materialColor = new Color(100f,0,0,100f);
        spriteMat.SetColor("_Tint", new Color(100f,0,0,100f));
        weaponMat.SetColor("_Tint", new Color(100f,0,0,100f));
        currentHP -= dmg;
        if(!blockKnockback){
            // Knockback here is an instant position offset, unlike the physics impulse in
            // ApplyKnockback.
            transform.position += knockBack;
        }
    }

    public virtual void Flash(int r, int g, int b, int a)
    {
        // Int channels are converted to float colour components, and the same value goes into
        // materialColor so onUpdate fades it.
        materialColor = new Color(r,g,b,a);
        spriteMat.SetColor("_Tint", new Color(r,g,b,a));
        weaponMat.SetColor("_Tint", new Color(r,g,b,a));
    }
}
