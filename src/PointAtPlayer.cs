/*
 * Aims and animates the melee weapon. Each frame it turns the hurt collider on or off from the
 * hurt flag. Unless locked, it slides the visuals toward a rest, aim or poke offset. It also
 * rotates toward the player when attack is set, otherwise toward a default angle. Other states set
 * these public flags, and Poke runs one timed stab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointAtPlayer : MonoBehaviour
{
    [SerializeField] float defaultAngle;
    [SerializeField] Vector2 defaultPos;
    [SerializeField] Vector2 attackPos;
    [SerializeField] Vector2 pokePos;
    public bool poking;
    public bool cooldown;

    [SerializeField] Transform visuals;

    public bool attack;

    public bool lockPoint;

    Transform _player;

    public bool hurt;

    [SerializeField] Collider2D hurtCollider;
    // Start is called before the first frame update
    void Start()
    {
        _player = Player.PlayerTrans;
    }

    // Update is called once per frame
    void Update()
    {
        // This runs before the lockPoint return, so the hurt flag still controls the collider
        // while aiming is frozen.
        hurtCollider.enabled = hurt;

        if(lockPoint){
            return;
        }
        
        if (!poking)
        {
            // The step of 10 times deltaTime moves a share of the remaining distance each frame,
            // easing into place; the poke uses twice that rate.
            visuals.localPosition = Vector2.Lerp(visuals.localPosition, (attack ? attackPos : defaultPos), 10f * Time.deltaTime);
        }
        else
        {
            visuals.localPosition = Vector2.Lerp(visuals.localPosition, pokePos, 20f * Time.deltaTime);
        }

        float degrees = defaultAngle;

        if (attack)
        {
            Vector3 target = _player.position - transform.position;
            degrees = Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;
        }

        // Subtracting 90 degrees turns the object's local up axis toward the target. For example,
        // a player straight to the right gives 0, which becomes a -90 degree z rotation.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, degrees - 90)), 10 * Time.deltaTime);
    }

    public IEnumerator Poke()
    {
        cooldown = true;
        // The weapon can hurt for 0.1 seconds. A new poke is blocked for 0.6 seconds in total
        // because cooldown clears last.
        hurt = true;
        poking = true;
        yield return new WaitForSeconds(0.1f);
        hurt = false;
        poking = false;
        yield return new WaitForSeconds(0.5f);
        cooldown = false;
    }
}
