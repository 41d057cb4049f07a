/*
 * Close-range pause. It waits a random 0.5 to 1.5 seconds and does nothing each frame. Then it
 * returns to MoveCloseState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class IdleCloseState : EnemyState
{
    float _minWaitTime = 0.5f;
    float _maxWaitTime = 1.5f;

    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.StartCoroutine(Wait());
    }

    public override void OnUpdate()
    {

    }

    IEnumerator Wait()
    {
        // The float overload of Random.Range includes both bounds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(_minWaitTime, _maxWaitTime));
        enemy.ChangeState(NextState());
    }

    public override EnemyState NextState()
    {
        return new MoveCloseState();
    }
}
