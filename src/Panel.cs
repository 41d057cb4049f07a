using TMPro;
using UnityEngine;

/// <summary>
/// Holds a TextMeshProUGUI reference set in the inspector, with no behavior of its own.
/// </summary>
public class Panel : MonoBehaviour
{
    public TextMeshProUGUI text;
}
