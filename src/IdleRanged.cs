/*
 * Ranged pause. It waits 1 to 2 seconds, then either starts moving or idles again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IdleRanged : EnemyState
{
    float _minWaitTime = 1f;
    float _maxWaitTime = 2f;

    public override void OnStart(Enemy e)
    {
        enemy = e;
        Debug.Log("entered Idle State");
        enemy.StartCoroutine(Wait());
    }

    public override void OnUpdate()
    {

    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(Random.Range(_minWaitTime, _maxWaitTime));
        enemy.ChangeState(NextState());
    }

    public override EnemyState NextState()
    {
        // The int range gives 0 or 1, so each idle ends in a move half the time and otherwise
        // starts another idle.
        if(Random.Range(0,2) == 1)
        {
            return new MoveRangedState();
        }
        return new IdleRanged();
    }
}
