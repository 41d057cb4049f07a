/*
 * King summon. It triggers the Spawn animation and calls King.SpawnEnemies after 1.2 seconds.
 * After 0.8 more seconds, 2 in total, it returns to KingIdle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingSpawnEnemies : EnemyState
{
    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Spawn");
        enemy.StartCoroutine(SpawnEnemies());
    }

    IEnumerator SpawnEnemies()
    {
        yield return new WaitForSeconds(1.2f);
        // Requires a King component on the enemy; any other Enemy subclass makes this call fail.
        enemy.GetComponent<King>().SpawnEnemies();
        yield return new WaitForSeconds(0.8f);
        enemy.ChangeState(NextState());
    }

    public override void OnUpdate()
    {
        
    }

    public override EnemyState NextState()
    {
        return new KingIdle();
    }

}
