using UnityEngine;

/// <summary>
/// A building that can be bought where it stands; a bought one shows its flag and is kept for the
/// later levels.
/// </summary>
public class Building : IInteractable
{
    public GameObject flag;
    public Vector3 spawnOffset;

    public override void Interact()
    {
        base.Interact();
        // The flag shows it is already taken, so it is bought once.
        if (!flag.activeSelf)
        {
            GameManager.TakeBuilding(this);
        }
    }

    public override void InRange()
    {
    }

    public override void OutOfRange()
    {
    }
}
