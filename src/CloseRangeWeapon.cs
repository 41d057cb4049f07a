/*
 * Melee weapon hitbox. A shield contact raises Blocked and a player contact deals 1 damage. Both
 * share a 0.25 second lockout.
 */
using System.Collections;
using UnityEngine;

public class CloseRangeWeapon : MonoBehaviour
{
    public System.Action Blocked;
    bool canHit = true;
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The shield is checked first and returns early, so a touch that reaches both the shield
        // and the player in one trigger only counts as a block.
        if (other.CompareTag("Shield") && canHit)
        {
            Blocked?.Invoke();
            canHit = false;
            StartCoroutine(Cooldown());
            return;
        }

        if (other.CompareTag("Player") && canHit)
        {
            // The knockback direction points from the weapon to the player.
            GameManager.DamagePlayer(1, Player.PlayerTrans.position - transform.position);
            canHit = false;
            StartCoroutine(Cooldown());
        }
    }


    IEnumerator Cooldown()
    {
        yield return new WaitForSeconds(0.25f);
        canHit = true;
    }
}
