/*
 * Gives a renderer the sorting order of a linked ZSort plus an offset.
 */
using UnityEngine;

public class ZSortLink : MonoBehaviour
{
    [SerializeField] private ZSort linkTo;
    private Renderer _renderer;
    public int layerOffset;
    
    void Start()
    {
        _renderer = GetComponent<Renderer>();
    }
    
    /// <summary>
    /// LateUpdate reads the order after ZSort's Update has set it this frame.
    /// </summary>
    void LateUpdate()
    {
        _renderer.sortingOrder = (int)linkTo.order + layerOffset;

        // A static target stops changing, so this link removes itself too.
        if (linkTo.isStatic)
        {
            Destroy(this);
        }
    }
}
