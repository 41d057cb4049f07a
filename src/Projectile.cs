/*
 * Flies a bolt forward at a fixed speed and lodges it when it stops. Once timer runs out, the bolt
 * spins and is pushed downward for 0.25 s, then lodges. Lodging zeroes its velocity, swaps in the
 * lodged sprite, spawns ground particles and adds the object to GameManager.decals. It then
 * removes the Rigidbody2D, the Collider2D and this script, leaving a static sprite. Touching an
 * enemy deals dmg; touching anything else lodges the bolt at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class Projectile : MonoBehaviour
{
    public float dmg;
    public float speed;
    public float chargedValue;
    public float timer;
    
    
    
    private Rigidbody2D rb;

    /// <summary>
    /// Set once timer runs out; it also enables spinning in Update.
    /// </summary>
    private bool timerZero;
    private bool stopRotating;
    private bool coroutineRunning;

    /// <summary>
    /// In degrees per second; the integer Random.Range excludes its upper bound, so this is 200 to
    /// 299.
    /// </summary>
    private int spinSpeed;
    
    public GameObject particlesGround;
    
    public bool piercing;
    public int hitAmount;
    public int maxHitAmount;

    private SpriteRenderer _spriteRenderer;
    [SerializeField] private Sprite lodged;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Gravity is off, so any drop comes only from the downward force in FixedUpdate.
        rb.gravityScale = 0;
        spinSpeed = Random.Range(200, 300);
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void FixedUpdate()
    {
        if (!stopRotating)
        {
            // SpeedControl rescales velocity back to speed each frame, so this force mostly steers
            // the bolt toward its facing.
            rb.AddForce(transform.right * speed, ForceMode2D.Force);
        }

        if (coroutineRunning && !stopRotating)
        {
            // During the 0.25 s wait in ResetVelocity, this extra force bends the path downward
            // before the bolt lodges.
            rb.AddForce(Vector3.down* 20, ForceMode2D.Force);
        }
    }

    void Update()
    {
        ProjectileTimer();
        SpeedControl();
        
        if(timerZero && !stopRotating)
        {
            // Subtracting from the z angle spins the bolt clockwise.
            transform.localEulerAngles -= new Vector3(0, 0, Time.deltaTime * spinSpeed);
        }
    }

    void ProjectileTimer()
    {
        // Once timer goes below zero, ResetVelocity is started a single time.
        if (timer >= 0)
        {
            timer -= Time.deltaTime;
        }
        else if (!timerZero)
        {
            timerZero = true;
            StartCoroutine(ResetVelocity());
        }
    }

    IEnumerator ResetVelocity()
    {
        coroutineRunning = true;
        yield return new WaitForSeconds(0.25f);

        stopRotating = true;
        rb.velocity = Vector2.zero;
        
        _spriteRenderer.sprite = lodged;
        Destroy(Instantiate(particlesGround, gameObject.transform.position, Quaternion.identity), .5f);
        GameManager.Instance.decals.Add(gameObject);
        Destroy(rb);
        Destroy(GetComponent<Collider2D>());
        // Removing this component ends Update, FixedUpdate and this coroutine.
        Destroy(this);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            if (piercing)
            {
                hitAmount++;
            }
            
            var enemy = other.GetComponent<Enemy>();
            enemy.OnHit();
            enemy.Hit(dmg, Vector2.zero);
            
            // A piercing bolt with maxHitAmount 2 reaches hitAmount 3 on its third enemy and is
            // destroyed there; a non-piercing bolt is destroyed on its first.
            if (hitAmount == maxHitAmount + 1 || !piercing)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            stopRotating = true;
            rb.velocity = Vector2.zero;
            _spriteRenderer.sprite = lodged;
            Destroy(Instantiate(particlesGround, gameObject.transform.position, Quaternion.identity), .5f);
            GameManager.Instance.decals.Add(gameObject);
            Destroy(rb);
            Destroy(GetComponent<Collider2D>());
            Destroy(this);
        }
    }

    private void SpeedControl()
    {
        var v = new Vector3(rb.velocity.x, rb.velocity.y);

        // This keeps speed constant. A zero velocity normalizes to zero and stays zero.
        if (v.magnitude != speed)
        {
            var velocity = v.normalized * speed;
            rb.velocity = new Vector3(velocity.x, velocity.y);
        }
    }
}
