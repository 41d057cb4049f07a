/*
 * Boss enemy. Start sets the agent up for 2D and enters KingIdle. The idle, move, attack and spawn
 * states then cycle. The King also spawns a ring of ten objects and leaves a hole object when it
 * dies.
 */
using UnityEngine;
using UnityEngine.AI;

public class King : Enemy
{

    public GameObject hole;
    public GameObject objectToSpawn;

    // Start is called before the first frame update
    void Start()
    {
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
        player = Player.PlayerTrans;
        nav.updateRotation = false;
        nav.updateUpAxis = false;
        ChangeState(new KingIdle());
        OnStart();
    }

    public void SpawnEnemies(){
        float radius = 4;
        int totalEnemies = 10;
        // Places objects evenly around a circle of radius 4, 36 degrees apart. For example, i=0
        // lands at (4,0) and i=1 at about (3.24,2.35), both offset by the King's position.
        for(int i = 0; i< totalEnemies; i++)
        { 
            float angle = i * Mathf.PI * 2f / totalEnemies;
            float xPos = Mathf.Cos(angle) * radius;
            float yPos = Mathf.Sin(angle) * radius;
            Vector3 spawnPos = new Vector3(xPos,yPos,0f)+transform.position;
            Instantiate(objectToSpawn, spawnPos, Quaternion.identity);
        }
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

    public override void Kill()
    {   
        // The hole is spawned before base.Kill destroys the King and removes it from the pool.
        Instantiate(hole, transform.position, Quaternion.identity);
        base.Kill();
    }

    public override void ChangeState(EnemyState state)
    {
        currentState = state;
        currentState.OnStart(this);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
