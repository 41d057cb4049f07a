/*
 * King chase. Every frame it heads for the player. Within 3 units it picks one of the two attacks.
 * If 0.5 seconds pass first, it pauses in KingIdle or, one time in ten, spawns enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingMove : EnemyState
{

    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.StartCoroutine(Stop());
    }

    public override void OnUpdate()
    {
        enemy.nav.destination = Player.PlayerTrans.position;
        // Vector2.Distance ignores z, and the check runs after the destination is updated to the
        // player's position.
        if (Vector2.Distance(enemy.transform.position, enemy.nav.destination) < 3f)
        {
            enemy.ChangeState(NextState());
        }

    }

    IEnumerator Stop()
    {
        yield return new WaitForSeconds(0.5f);
        // The float range includes both bounds, so this gives about a 90 percent chance of idling
        // and 10 percent of spawning.
        if(Random.Range(0f,1f)<0.9f)
        {
            enemy.ChangeState(new KingIdle());
        }
        else{
            enemy.ChangeState(new KingSpawnEnemies());
        }
    }

    public override EnemyState NextState()
    {
        // Stopping coroutines cancels the pending Stop timer, so it cannot switch state again
        // after the attack has begun.
        enemy.StopAllCoroutines();
        
        // Each int result of 0 or 1 is equally likely, so the two attacks are picked equally
        // often.
        if(Random.Range(0, 2) == 1){
            return new KingAttack2();
        }
        return new KingAttack1();
    }
}
