using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class ShopWeaponUpgrade : MonoBehaviour
{
    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
