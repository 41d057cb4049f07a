/*
 * Makes a tower fire projectiles from a self-restarting coroutine whenever its NearestEnemy
 * component reports a closest enemy. Each shot plays a sound, instantiates the prefab at
 * shootPoint and copies the inspector settings onto its Projectile component.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class TowerShoot : MonoBehaviour
{
    [Serializable]
    public struct ProjectileSettings
    {
        public float dmg;
        public float speed;
        public float chargedValue;
        public float timer;
        public bool piercing;
        public int maxHitAmount;
    }

    [SerializeField] NearestEnemy nearestEnemy;
    [SerializeField] GameObject projectilePrefab = null;
    [SerializeField] Transform shootPoint = null;
    [SerializeField] ProjectileSettings settings;
    [SerializeField] SpriteRenderer baseRenderer;
    [SerializeField] private int projectileLayerOffset;
    
    public AudioSource audioSource;
    public AudioClip shootClip;
    
    public float fireRate;
    
    void OnEnable()
    {
        // Clearing old coroutines first makes sure that only one firing chain runs after the
        // component is enabled again.
        StopAllCoroutines();
        StartCoroutine(Loop());
    }

    /// <summary>
    /// Checks for a target once, waits fireRate seconds and starts a new copy of itself, so it also
    /// polls every fireRate seconds while no enemy is present.
    /// </summary>
    IEnumerator Loop()
    {
        if (nearestEnemy.closestEnemy)
        {
            audioSource.PlayOneShot(shootClip, 0.3f);
            GameObject bullet = Instantiate(projectilePrefab, shootPoint.position, shootPoint.rotation);
            Projectile projectile = bullet.GetComponent<Projectile>();

            SetupProjectile(projectile);
        }

        yield return new WaitForSeconds(fireRate);
        StartCoroutine(Loop());
    }

    void SetupProjectile(Projectile projectile)
    {
        projectile.dmg = settings.dmg;
        projectile.speed = settings.speed;
        projectile.chargedValue = settings.chargedValue;
        projectile.timer = settings.timer;
        // Draws the projectile relative to the tower's base sprite; an offset of 1 above base
        // order 4990 gives 4991.
        projectile.GetComponentInChildren<SpriteRenderer>().sortingOrder = baseRenderer.sortingOrder + projectileLayerOffset;
        projectile.gameObject.layer = 12;
        projectile.piercing = settings.piercing;
        projectile.maxHitAmount = settings.maxHitAmount;
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
