/*
 * Awake publishes this object through static Instance and PlayerTrans, and Start pushes moveSpeed
 * into GameManager.MovementSpeed, which Update then uses. Start also keeps the NavMeshAgent from
 * rotating the body or changing its up axis. Update hides icons and returns while control is off;
 * otherwise it sets facing from horizontal input, sets the move animation flag and moves the
 * transform directly.
 */
using UnityEngine;
using UnityEngine.AI;

public class Player : MonoBehaviour
{
    [SerializeField] private Animator animator;
    public bool flip;

    public float moveSpeed = 5f;
    public GameObject icons;

    public UnityEngine.AI.NavMeshAgent agent;
    
    public static Player Instance;
    public static Transform PlayerTrans;
    
    void Awake()
    {
        PlayerTrans = transform;
        Instance = this;
    }
    void Start()
    {
        GameManager.MovementSpeed = moveSpeed;
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        agent.updateRotation = false;
        agent.updateUpAxis = false; // Disable auto-rotation
    }
    
    void Update()
    {
        icons.SetActive(GameManager.CanControl);
        if(!GameManager.CanControl)
            return;
        
        float xInput = Input.GetAxisRaw("Horizontal");
        float yInput = Input.GetAxisRaw("Vertical");

        // Zero horizontal input keeps the last facing, which Dash reads to pick its direction when
        // no key is held.
        if (xInput > 0)
            flip = false;
        if (xInput < 0)
            flip = true;

        transform.localEulerAngles = new Vector2(0,flip ? 180 : 0); 
        icons.transform.localEulerAngles = new Vector2(0, flip ? 180 : 0);
        
        Vector3 moveDirection = new Vector3(xInput, yInput, 0f);
        
        // Only diagonals exceed length 1: (1, 1) has length 1.41 and becomes (0.71, 0.71), so
        // diagonal speed matches straight speed.
        if(moveDirection.magnitude > 1f)
            moveDirection.Normalize();
        
        bool move = moveDirection.magnitude > 0;
        animator.SetBool("move", move);
        
        // Storing the sum in a Vector2 drops z, so the player's z is set to 0 each frame.
        Vector2 newPosition = transform.position + moveDirection * GameManager.MovementSpeed * Time.deltaTime;
        transform.position = newPosition;
    }
}
