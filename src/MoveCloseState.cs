/*
 * Close-range chase. The agent walks toward the player at 3.5. Within 5 units the weapon aims at
 * the player. Within 2 units it also pokes when not cooling down. When the enemy's Roll event
 * fires while in reach, it switches to ChargeCloseState.
 */
using UnityEngine;

class MoveCloseState : EnemyState
{
    readonly float _chargeDistance = 5f;
    readonly float _pokeDistance = 2f;
    readonly float _moveSpeed = 3.5f;

    PointAtPlayer _pointAtPlayer;

    bool _isInReach;

    public override void OnStart(Enemy e)
    {
        enemy = e;
        enemy.nav.speed = _moveSpeed;
        _pointAtPlayer = enemy.GetComponentInChildren<PointAtPlayer>();
        // Subscribes this instance to Roll; NextState removes it so a state that has been left
        // does not react to later rolls.
        enemy.Roll += Roll;
    }

    public override void OnUpdate()
    {
        enemy.nav.destination = enemy.player.position;
        float dist = Vector3.Distance(enemy.transform.position, enemy.player.position);

        // For example, at a distance of 4 the enemy is in reach and aims but does not poke, and at
        // 1.5 it does both.
        _isInReach = dist < _chargeDistance;

        if (!_pointAtPlayer.cooldown)
        {   
            if (dist < _pokeDistance)
            {
                // Poke sets cooldown at once, so only one poke starts per cooldown window even
                // though this check runs every frame.
                _pointAtPlayer.StartCoroutine(_pointAtPlayer.Poke());
            }
        }
        _pointAtPlayer.attack = _isInReach;
    }

    void Roll(){
        // A charge happens only if the player is in reach at the moment Roll fires; otherwise that
        // roll is ignored.
        if(_isInReach){
            enemy.ChangeState(NextState());
        }
    }

    public override EnemyState NextState()
    {
        enemy.Roll -= Roll;
        return new ChargeCloseState();
    }
}
