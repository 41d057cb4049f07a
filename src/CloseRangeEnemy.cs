/*
 * Melee enemy that runs the close-range state machine. Start sets up the NavMeshAgent for 2D,
 * enters MoveCloseState and begins a repeating timer. The timer raises the Roll event every 1 to 4
 * seconds. MoveCloseState listens to Roll to decide when to charge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloseRangeEnemy : Enemy
{
    private void Start()
    {
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
        player = Player.PlayerTrans;
        nav.updateRotation = false;
        nav.updateUpAxis = false;
        // The first state is entered before OnStart, so nav must already be assigned here because
        // MoveCloseState uses it in its OnStart.
        ChangeState(new MoveCloseState());
        OnStart();
        StartCoroutine(RollCharge());
    }

    private void Update()
    {
        onUpdate();
        if (currentState != null)
        {
            currentState.OnUpdate();
        }
    }

    IEnumerator RollCharge()
    {
        // Random.Range with int arguments excludes the maximum, so the wait is a whole number from
        // 1 to 4 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1, 5));
        Roll?.Invoke();
        // Each run starts a fresh copy of itself, so the cycle keeps going until coroutines are
        // stopped.
        StartCoroutine(RollCharge());
    }

    public override void ChangeState(EnemyState state)
    {
        // The previous state gets no exit call, so any coroutine it started on this enemy keeps
        // running.
        currentState = state;
        currentState.OnStart(this);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
