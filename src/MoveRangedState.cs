using UnityEngine;

/// <summary>
/// Moves to a random point 2 to 5 units from the player, on the side toward this foe, then attacks.
/// </summary>
public class MoveRangedState : EnemyState
{
    float _distance;

    float _distanceMin = 2f;
    float _distanceMax = 5f;

    public override void OnStart(Enemy e)
    {
        enemy = e;
        Debug.Log("entered move state");
        _distance = Random.Range(_distanceMin, _distanceMax);
    }

    public override void OnUpdate()
    {
        Vector3 dir = (enemy.player.position - enemy.transform.position).normalized;
        dir *= _distance;

        // Five units from a player at the origin, with _distance 3, the goal is 3 units out toward
        // the foe.
        enemy.nav.destination = enemy.player.position - dir;

        // Checked after the new destination is set: with no path the destination reads as the
        // foe's own position.
        if (Vector2.Distance(enemy.transform.position, enemy.nav.destination) < 0.1f)
        {
            enemy.ChangeState(NextState());
        }
    }

    public override EnemyState NextState()
    {
        enemy.nav.ResetPath();
        return new AttackRangedState();
    }
}
