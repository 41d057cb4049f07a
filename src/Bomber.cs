using UnityEngine;

/// <summary>
/// Foe that chases the player and ignites within igniteDistance; the Ignite animation's events
/// then explode it.
/// </summary>
public class Bomber : Enemy
{
    public float igniteDistance = 1.5f;

    void Start()
    {
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
        player = Player.PlayerTrans;
        nav.updateRotation = false;
        nav.updateUpAxis = false;
        OnStart();
    }

    void Update()
    {
        onUpdate();
        // Chases until ignited; BomberExplodeState is terminal.
        if (currentState != null)
        {
            currentState.OnUpdate();
            return;
        }
        nav.destination = player.position;
        if (Vector2.Distance(transform.position, player.position) < igniteDistance)
        {
            nav.ResetPath();
            ChangeState(new BomberExplodeState());
        }
    }

    public override void ChangeState(EnemyState state)
    {
        currentState = state;
        currentState.OnStart(this);
    }
}
