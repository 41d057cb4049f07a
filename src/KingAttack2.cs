/*
 * King attack two. It works the same way as attack one but triggers Attack2. It stops the King,
 * makes it kinematic, waits 1.6 seconds and returns to KingIdle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingAttack2 : EnemyState
{
    
    public override void OnStart(Enemy e)
    {
        enemy = e;
        // Clearing the path stops the agent from walking on toward the last destination set by
        // KingMove.
        enemy.nav.ResetPath();
        enemy.rb.velocity = Vector2.zero;
        enemy.rb.isKinematic = true;
        enemy.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Attack2");
        enemy.StartCoroutine(WaitForAttack());
    }

    IEnumerator WaitForAttack(){
        // The state change comes only from this wait, so the attack cannot be cut short by
        // OnUpdate.
        yield return new WaitForSeconds(1.6f);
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
