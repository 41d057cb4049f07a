/*
 * Starts the ignite animation on the sprite's Animator. The state never moves on by itself because
 * NextState returns null.
 */
using UnityEngine;

public class BomberExplodeState : EnemyState
{
    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.sprite.GetComponent<Animator>().SetTrigger("Ignite");
    }

    public override void OnUpdate()
    {
    }

    public override EnemyState NextState()
    {
        return null;
    }
}
