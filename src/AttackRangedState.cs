/*
 * Runs one ranged attack: it starts the weapon animation, fires a projectile 0.05 seconds later,
 * waits one more second and then hands control to IdleRanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackRangedState : EnemyState
{
    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.StartCoroutine(Attack());
    }

    public IEnumerator Attack()
    {
        enemy.weaponAnim.SetTrigger("Attack");
        // This short delay lets the attack animation begin before the projectile appears at
        // spawnPos.
        yield return new WaitForSeconds(0.05f);
        enemy.InstatiateProjectile();
        yield return new WaitForSeconds(1f);
        enemy.ChangeState(NextState());
    }

    public override void OnUpdate()
    {

    }

    public override EnemyState NextState()
    {
        return new IdleRanged();
    }
}
