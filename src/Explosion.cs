/*
 * Short-lived damage area. Its trigger collider is active for 0.2 seconds, then it is disabled.
 * The object is destroyed 2 seconds later. The player takes dmg, other enemies take a fixed 20,
 * and the King is left untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public int dmg;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(ExplosionRoutine());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator ExplosionRoutine(){
        yield return new WaitForSeconds(0.2f);
        // Turning the collider off limits hits to the first 0.2 seconds, so each target is hit at
        // most once per entry.
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
        
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if(other.CompareTag("Player"))
        {
            GameManager.DamagePlayer(dmg, Player.PlayerTrans.position-transform.position);
            return;
        }
        // This check sits before the Enemy branch, so the King, though tagged or not, never takes
        // damage from explosions.
        if(other.GetComponent<King>()){
            return;
        }
        if(other.CompareTag("Enemy")){
            Enemy e = other.GetComponent<Enemy>();

            // OnHit runs before Hit, with zero knockback, so only the 20 damage and tint apply.
            e.OnHit();
            e.Hit(20f, Vector2.zero);
            return;
        }
    }
}
