using UnityEngine;

/// <summary>
/// Keeps its GameObject across scene loads and lists it for ClearDontDestroyOnLoadThings.
/// </summary>
public class KeepOnLoad : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        GameManager.DontDestroyOnLoadObjects.Add(gameObject);
    }
}
