/*
 * King attack one. It clears the path, stops and freezes the body, and fires the Attack1 animation
 * on the first child. After 1.6 seconds it returns to KingIdle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingAttack1 : EnemyState
{
    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.nav.ResetPath();
        enemy.rb.velocity = Vector2.zero;
        // Setting isKinematic keeps physics forces from moving the King during the attack.
        enemy.rb.isKinematic = true;
        enemy.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Attack1");
        enemy.StartCoroutine(WaitForAttack());
    }

    IEnumerator WaitForAttack(){
        // This fixed wait sets how long the attack lasts, whatever the animation's own length.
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
