/*
 * ScriptableObject asset, created from the "WeaponType" asset menu, that holds one weapon's tuning
 * data: level, sprites, base damage, charge and cooldown values, and piercing settings.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "WeaponType")]
public class CreateWeaponType : ScriptableObject
{
    public int          weaponLevel;
    public Sprite[]     sprites;
    [Space]
    public int          baseDmg;
    public float        chargingSpeedModifier;
    public float        dmgModifier;
    public float        baseChargedValue;
    public float        maxCharge;
    public float        cooldown;
    [Space]
    public bool         automaticCharging;
    
    public bool         piercing;
    public int          pierceAmount;
}
