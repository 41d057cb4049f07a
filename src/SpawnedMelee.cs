/*
 * Plays a one-shot slash. It shows each sprite for switchTime and destroys itself after
 * sprites.Length × switchTime seconds. Meanwhile it damages every enemy it touches and knocks most
 * of them back.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class SpawnedMelee : MonoBehaviour
{
    
    public Sprite[] sprites;
    public SpriteRenderer renderer;
    public float switchTime;
    public int dmg;
    
    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
        StartCoroutine(SlashCoroutine());
        StartCoroutine(DestroyMelee());
    }

    IEnumerator SlashCoroutine()
    {
        foreach (var sprite in sprites)
        {
            renderer.sprite = sprite;
            yield return new WaitForSeconds(switchTime);
        }
    }
    /// <summary>
    /// Waits once per sprite so the object's lifetime matches the animation; 4 sprites at 0.05 s
    /// last 0.2 s.
    /// </summary>
    IEnumerator DestroyMelee()
    {
        foreach (var spr in sprites)
        {
            yield return new WaitForSeconds(switchTime);
        }
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            var enemy = other.GetComponent<Enemy>();
            // Enemies with blockKnockback take damage without being pushed; the push runs along
            // this object's right axis.
            if (!enemy.blockKnockback)
            {
                enemy.ApplyKnockback(23, transform.right, 0.15f);
            }
            enemy.Hit(dmg, Vector3.zero);
        }
    }
}
