/*
 * Makes this object's Animator keep its state when the object is disabled.
 */
using UnityEngine;

public class KeepAnimatorState : MonoBehaviour
{
    Animator _animator;
    void Start()
    {
        _animator = GetComponent<Animator>();
        _animator.keepAnimatorStateOnDisable = true;
    }
}
