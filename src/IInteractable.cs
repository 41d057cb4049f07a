using UnityEngine;

/// <summary>
/// Base for things bought with the interact key: it notices the player entering and leaving its
/// trigger and calls Interact when E is pressed in range.
/// </summary>
public abstract class IInteractable : MonoBehaviour
{
    public int price;
    private bool _inRange;

    public virtual void Interact()
    {
    }

    public abstract void InRange();

    public abstract void OutOfRange();

    private void Update()
    {
        if (_inRange && GameManager.CanControl && Input.GetKeyDown(KeyCode.E))
        {
            Interact();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            _inRange = true;
            InRange();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            _inRange = false;
            OutOfRange();
        }
    }
}
