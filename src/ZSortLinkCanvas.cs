/*
 * Same link as ZSortLink, but sets a Canvas sorting order instead of a Renderer's.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ZSortLinkCanvas : MonoBehaviour
{
    [SerializeField] private ZSort linkTo;
    private Canvas _renderer;
    public int layerOffset;
    
    void Start()
    {
        _renderer = GetComponent<Canvas>();
    }
    
    void LateUpdate()
    {
        // The int cast truncates the fractional order before the offset is added.
        _renderer.sortingOrder = (int)linkTo.order + layerOffset;

        if (linkTo.isStatic)
        {
            Destroy(this);
        }
    }
}
