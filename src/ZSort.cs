/*
 * Sets a renderer's sorting order from its height, so lower objects draw in front.
 */
using UnityEngine;

public class ZSort : MonoBehaviour
{
    private int _baseLayer = 5000;
    public bool isStatic;
    private Renderer _renderer;
    public float order;
    public float heightOffset;    
    
    void Start()
    {
        _renderer = GetComponent<Renderer>();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position - new Vector3(0, heightOffset, 0), 0.1f);
    }

    void Update()
    {
        // For example, y = 2 with heightOffset 0.5 gives 5000 - 15 = 4985, which the int cast then
        // truncates.
        order = _baseLayer - (transform.position.y - heightOffset) * 10;
        _renderer.sortingOrder = (int)order;
        
        
        // Static objects are sorted once and then drop this component.
        if (isStatic) Destroy(this);
    }
}
