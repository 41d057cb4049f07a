using UnityEngine;

/// <summary>
/// Destroys its GameObject a set time after the component is enabled.
/// </summary>
public class DestroyAfterTime : MonoBehaviour
{
    [SerializeField] private float time;

    private void OnEnable()
    {
        Destroy(gameObject, time);
    }
}
