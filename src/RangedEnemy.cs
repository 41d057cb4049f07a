using UnityEngine;

/// <summary>
/// Foe that wanders, keeps a set distance from the player and fires homing shots.
/// </summary>
public class RangedEnemy : Enemy
{
    // Start is called before the first frame update
    void Start()
    {
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
        player = Player.PlayerTrans;
        nav.updateRotation = false;
        nav.updateUpAxis = false;
        // Entered before OnStart, so IdleRanged runs before HP and materials are set up.
        ChangeState(new IdleRanged());
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {   
        onUpdate();
        if (currentState != null)
        {
            currentState.OnUpdate();
        }
    }

    public override void ChangeState(EnemyState state)
    {
        currentState = state;
        currentState.OnStart(this);
    }



    public override void Kill()
    {
        base.Kill();
    }
}
