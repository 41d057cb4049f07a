/*
 * Homing projectile. It starts moving along the direction to the player at spawn, is pulled each
 * physics step toward the player's current position and is held at a fixed speed. It dies on a
 * player hit, on touching anything not tagged Enemy, or when its lifetime runs out. The last two
 * cases leave a splatter effect.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
    Transform _playerTransform;
    Rigidbody2D _rb;

    [Header("Stats")]
    [Space]
    public float speed;
    public float rotationSpeed;
    public int dmg;
    public float lifetime;
    public GameObject magicSplatter;

    Vector3 _direction;

    private void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
        _rb.velocity = Vector2.zero;
        Debug.Log("Start Projectile");
        _playerTransform = Player.PlayerTrans;
        // The initial direction is fixed once here and keeps pushing in FixedUpdate even after the
        // player moves.
        _direction = (_playerTransform.position - transform.position).normalized;
    }

    private void Update()
    {
        SpeedControl();
        
        // lifetime is the serialized field itself, counted down in place, so it holds the
        // remaining seconds.
        lifetime -= Time.deltaTime;
        if (lifetime <= 0f)
        {
            GameObject g = Instantiate(magicSplatter, gameObject.transform.position, Quaternion.identity);
            Destroy(g, 0.5f);
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        // The fixed push of speed combines with a pull of twice speed toward the player, so homing
        // dominates the launch direction.
        _rb.AddForce(_direction * speed, ForceMode2D.Force);
        _rb.AddForce((_playerTransform.position - transform.position).normalized * (speed*2f), ForceMode2D.Force);
        // The rotation faces along the current velocity.
        _rb.MoveRotation(Quaternion.LookRotation(_rb.velocity));
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // A direct player hit destroys the projectile without spawning the splatter.
            GameManager.DamagePlayer(dmg, Player.PlayerTrans.position - transform.position);
            Destroy(gameObject);
            return;
        }
        // Objects tagged Enemy are passed through, so projectiles do not stop on other foes.
        if (!other.CompareTag("Enemy"))
        {
            GameObject g = Instantiate(magicSplatter, gameObject.transform.position, Quaternion.identity);
            Destroy(g, 0.5f);
            Destroy(gameObject);
        }
    }
    
    private void SpeedControl()
    {
        Vector3 flatVel = new Vector3(_rb.velocity.x, _rb.velocity.y);

        // Rescales the velocity to exactly speed every frame, so the forces only steer and never
        // change pace. A zero velocity stays zero, because normalizing zero gives zero.
        if (flatVel.magnitude != speed)
        {
            Vector3 limitedVel = flatVel.normalized * speed;
            _rb.velocity = new Vector3(limitedVel.x, limitedVel.y);
        }
    }
}
