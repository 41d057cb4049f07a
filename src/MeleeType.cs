/*
 * Asset holding a melee weapon's level, damage, sprites and the prefab it spawns.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MeleeType")]
public class MeleeType : ScriptableObject
{
    public int      weaponLevel;
    public int      dmg;
    public Sprite[]     sprites;
    public GameObject   spawnedMeleePrefab;
}
