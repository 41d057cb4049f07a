/*
 * Drops the player into a level from above. When enabled, FallVisuals lifts the player 7 units,
 * detaches the camera and turns off navigation and control; Update then moves this object down at
 * fallingSpeed until fallingTime has passed, re-attaches the camera and restores control half a
 * second later. While transitioning is set, Update only holds the fall animation. SceneLoadManager
 * clears that flag and calls FallVisuals again to start a real fall.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;

public class PlayerFall : MonoBehaviour
{
    public float fallingTime;
    public float fallingSpeed;
    private float currentFallingTime;

    public Animator animator;
    public NavMeshAgent agent;
    public Collider2D collider;
    public Transform player;
    public CinemachineVirtualCamera cmvcam;

    private bool stopFalling;

    public bool transitioning;
    
    void Start()
    {
        if (!transitioning)
        {
            // OnEnable has already lifted the player 7 units through FallVisuals.
            // The camera stops following so the player visibly falls into a fixed frame.
            cmvcam.m_Follow = null;
            agent.enabled = false;
        }
        
        GameManager.CanControl = false;
    }

    public void FallVisuals()
    {
        // Resetting the timer and flag lets the fall replay each time FallVisuals is called again.
        currentFallingTime = 0;
        stopFalling = false;

        if (!transitioning)
        {
            player.position = new Vector2(player.position.x, player.localPosition.y + 7f);
            cmvcam.m_Follow = null;
            agent.enabled = false;
        }
        
        GameManager.CanControl = false;
    }

    private void OnEnable()
    {
        FallVisuals();
    }

    private void Update()
    {
        if (!transitioning)
        {
            FallStartLevel();
        }
        else
        {
            FallTransitionLevel();
        }
    }

    private void FallStartLevel()
    {
        currentFallingTime += Time.deltaTime;

        if (currentFallingTime >= fallingTime)
        {
            stopFalling = true;
        }

        if (!stopFalling)
        {
            // The drop covers about fallingTime × fallingSpeed units, so 1 s at 7 units per second
            // cancels the 7-unit lift.
            transform.position = new Vector2(transform.position.x, transform.position.y - Time.deltaTime * fallingSpeed);
        }
        else
        {
            cmvcam.m_Follow = player;
            animator.SetBool("fall", false);
            if (!GameManager.CanControl)
            {
                StartCoroutine(TurnOnControl());
            }
        }
    }

    private void FallTransitionLevel()
    {
        animator.SetBool("fall", true);
    }

    IEnumerator TurnOnControl()
    {
        yield return new WaitForSeconds(.5f);
        GameManager.CanControl = true;
        // Navigation returns only after the delay, once the player rests at its landing point.
        agent.enabled = true;
    }
}
