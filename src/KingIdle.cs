/*
 * King pause. It clears the path, waits 0.1 to 0.5 seconds and then moves to KingMove.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingIdle : EnemyState
{

    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.nav.ResetPath();
        enemy.StartCoroutine(WaitIdle());
    }

    public IEnumerator WaitIdle()
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        enemy.ChangeState(NextState());
    }

    public override void OnUpdate()
    {

    }

    public override EnemyState NextState()
    {
        // Stops every coroutine on the King before the caller enters KingMove. KingMove's own
        // coroutine is started afterwards in its OnStart, so it survives.
        enemy.StopAllCoroutines();
        return new KingMove();
    }
}
