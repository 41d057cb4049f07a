/*
 * Close-range stun after a blocked charge. It does nothing for one second, then resumes chasing
 * with MoveCloseState.
 */
using System.Collections;
using UnityEngine;

class StunCloseState : EnemyState
{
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
        // ChargeCloseState already reset the path before entering this state, so the enemy stays
        // put for this second.
        yield return new WaitForSeconds(1f);
        enemy.ChangeState(NextState());
    }

    public override EnemyState NextState()
    {
        return new MoveCloseState();
    }
}
