/*
 * Drives a mouse-aimed ranged weapon that runs in one of two modes chosen by weaponType. In charge
 * mode, holding the left button grows chargedValue and currentDmg toward maxCharge, and releasing
 * fires. In automatic mode, holding the button fires each time the cooldown ends. Each frame,
 * Update first polls for a new weaponType, then aims, picks the charge sprite, fades the tint and
 * handles input. Shoot copies the charge into the spawned Projectile before resetting it, and
 * blocks firing until ResetShootCooldown sets canShoot again. The type's level and mode are
 * written into static GameManager fields.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class Crossbow : MonoBehaviour
{
    /// <summary>
    /// OnWeaponTypeChange detects a new reference here each frame and copies that type's values
    /// over the public tuning fields below.
    /// </summary>
    public CreateWeaponType weaponType;
    private CreateWeaponType lastWeaponType;
    
    [Space]
    [SerializeField] private Transform crossbowRoot;
    [SerializeField] private Transform visuals;
    
    [Space]
    [Header("Visual")]
    public Sprite[] stagesOfChargeSprites;
    [SerializeField] private SpriteRenderer weaponSpriteRenderer;
    private int stagesOfCharge;
    private int currentStage;

    [Space]
    [Header("SFX")]
    private AudioSource _audioSource;
    public AudioClip[] chargeClips;
    /// <summary>
    /// Lets the charge clip play once per charge; Charge clears it and Shoot sets it again.
    /// </summary>
    private bool canPlayChargeSound = true;
    public AudioClip[] fullyChargedClips;
    public AudioClip[] releaseClips;

    [Space] 
    [Header("Shooting")] 
    [SerializeField] private Transform shootPoint;
    [SerializeField] private Transform crossbowOffset;
    [SerializeField] private GameObject projectilePrefab;
    
    [Space]
    public int baseDmg;
    public float chargingSpeedModifier;
    public float dmgModifier;
    public float baseChargedValue;
    private float crossbowOffsetValue = 1f;
    public float maxCharge;
    public float cooldown;
    /// <summary>
    /// Shoot clears this and ResetShootCooldown sets it again after cooldown seconds; both input
    /// modes require it.
    /// </summary>
    private bool canShoot = true;
    public int pierceAmount;

    public bool automatic;
    public bool piercing;

    [Space]
    [Header("Shake")] 
    public float amplitude = 0.2f;
    public float frequency = 10;
    
    [Space]
    private float chargedValue;
    private float currentDmg;
    private Color materialColor;
    private Material weaponMat;
    /// <summary>
    /// charged records that at least one charging step happened, and chargedOnce that the
    /// full-charge cue has played, so the cue plays once per shot.
    /// </summary>
    private bool charged;
    private bool chargedOnce;
    private float automaticTime;
    /// <summary>
    /// Rest position of visuals captured in Start; shake offsets are added to it and Shoot restores
    /// it.
    /// </summary>
    private Vector2 startingPos;
    public CinemachineVirtualCamera cmCam;
    
    [Space]
    [SerializeField] private Camera mainCamera;
    void Start()
    {
        UpdateWeaponTypeValues();
        lastWeaponType = weaponType;
        
        _audioSource = GetComponent<AudioSource>();

        chargedValue = baseChargedValue;
        currentDmg = baseDmg;

        // Renderer.material gives this renderer its own material instance, so the tint written
        // later affects only this weapon.
        weaponMat = visuals.GetComponent<Renderer>().material;
        startingPos.x = visuals.localPosition.x;
        startingPos.y = visuals.localPosition.y;

        stagesOfCharge = stagesOfChargeSprites.Length;

        if(mainCamera == null)
            mainCamera = Camera.main;
    }
    
    void Update()
    {
        // Runs before the CanControl check, so a weapon type swap is applied even while control is
        // off.
        OnWeaponTypeChange();
        crossbowRoot.gameObject.SetActive(GameManager.CanControl);
        if(!GameManager.CanControl)
            return;
        
        RotateCrossbowTowardsMouse();
        ChangeSprite();

        CrossbowTint();

        if (!automatic)
        {
            // In charge mode the release frame fires, because GetMouseButton is false on the frame
            // GetMouseButtonUp is true.
            if (Input.GetMouseButton(0) && canShoot)
            {
                Charge();
            }
            else if (Input.GetMouseButtonUp(0) && canShoot)
            {
                Shoot();
            }
        }
        else
        {
            // Automatic mode fires on any frame the button is held and canShoot is true, so
            // cooldown alone sets the fire rate.
            if (Input.GetMouseButton(0) && canShoot)
            {
                Shoot();
            }
        }

        // While the button is up, the pull-back from charging eases back toward zero.
        if (!Input.GetMouseButton(0) && crossbowOffset.localPosition.x != 0f)
        {
            DeOffsetCrossbow();
        }
    }

    /// <summary>
    /// Resets charge state whenever the component becomes enabled; on first activation Unity calls
    /// this before Start, so it uses the serialized fields rather than values copied from
    /// weaponType. Index 4 needs at least five sprites, and canShoot is reset only in charge mode.
    /// </summary>
    void OnEnable()
    {
        chargedValue = baseChargedValue;
        currentDmg = baseDmg;
        if (automatic)
        {
            weaponSpriteRenderer.sprite = stagesOfChargeSprites[4];
        }
        else
        {
            weaponSpriteRenderer.sprite = stagesOfChargeSprites[0];
        }
        automaticTime = 0;
        charged = false;
        chargedOnce = false;
        if(!automatic)
            canShoot = true;
    }

    void RotateCrossbowTowardsMouse()
    {
        Vector3 mousePos = Input.mousePosition;
        // Projecting the cursor at the near clip plane gives its world position; subtracting the
        // root position gives the aim vector.
        Vector3 direction = mainCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, mainCamera.nearClipPlane)) - crossbowRoot.position;

        // Get the direction from the object to the mouse position
        direction.z = 0f;  // Keep the rotation 2D, so no vertical component is needed.

        // Get the angle in degrees
        Quaternion newRotation = Quaternion.LookRotation(Vector3.forward, direction);
        Quaternion spriteOffsetRotation = Quaternion.Euler(0, 0, 90);  // Adjust this based on your sprite's default orientation
        // LookRotation points local up along the aim vector; composing it with the 90° z turn
        // points the sprite's local right at the cursor instead.
        newRotation *= spriteOffsetRotation;

        // Apply the rotation to the crossbow
        crossbowRoot.rotation = newRotation;
        
        // When the cursor is to the left, the root has turned past 90°, and flipping the visuals
        // 180° about x keeps the sprite upright; for example, aim (-1, 0) gives a 180° root
        // rotation plus the flip.
        visuals.localEulerAngles = new Vector3(direction.x < 0 ? 180 : 0, 0f, 0f);
    }

    void Shoot()
    {
        // Random.Range with int arguments excludes the upper bound, so any clip can be picked; the
        // array must not be empty.
        _audioSource.PlayOneShot(releaseClips[Random.Range(0, releaseClips.Length)]);
        
        automaticTime = 0;
        charged = false;
        chargedOnce = false;
        canShoot = false;
        canPlayChargeSound = true;
        
        visuals.localPosition = new Vector2(startingPos.x, startingPos.y);
        // The projectile takes shootPoint's pose, so it inherits the aim rotation set earlier this
        // frame.
        var projectileObj = Instantiate(projectilePrefab, shootPoint.position, shootPoint.rotation);
        SetupProjectile(projectileObj.GetComponent<Projectile>());
        
        // The charge is reset only after SetupProjectile has read it; doing this first would fire
        // every shot at base charge.
        chargedValue = baseChargedValue;
        currentDmg = baseDmg;
        // Clears the camera noise that Charge turns on at full charge.
        CinemachineBasicMultiChannelPerlin noise = cmCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        noise.m_AmplitudeGain = 0;
        noise.m_FrequencyGain = 0;
        StartCoroutine(ResetShootCooldown());
    }

    void Charge()
    {
        CrossbowShake();
        if (canPlayChargeSound)
        {
            _audioSource.PlayOneShot(chargeClips[Random.Range(0, chargeClips.Length)]);
            canPlayChargeSound = false;
        }

        // Charging continues while chargedValue has not passed maxCharge, so the last step can
        // overshoot by one frame's increment; base 10, max 20 and modifier 5 take about two
        // seconds of holding.
        if (chargedValue <= maxCharge && !chargedOnce)
        {
            OffsetCrossbow();
            chargedValue += Time.deltaTime * chargingSpeedModifier;
            currentDmg += Time.deltaTime * chargingSpeedModifier;
            charged = true;
        }
        else if (charged && !chargedOnce)
        {
            // Reached on the first frame after the charge passes maxCharge; sets a tint with alpha
            // 0.1 that CrossbowTint then fades.
            _audioSource.PlayOneShot(fullyChargedClips[Random.Range(0, fullyChargedClips.Length)]);
            chargedOnce = true;
            materialColor = new Color(100, 100, 100, 0.1f);
        }

        // Checked on its own so the camera keeps shaking on every frame the full charge is held,
        // not just the first.
        if (chargedValue >= maxCharge)
        {
            CinemachineBasicMultiChannelPerlin noise =
                cmCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            noise.m_AmplitudeGain = amplitude;
            noise.m_FrequencyGain = frequency;
        }
    }

    /// <summary>
    /// Hands the charge to the projectile: damage is currentDmg, speed is chargedValue, and
    /// piercing settings come from the weapon type.
    /// </summary>
    void SetupProjectile(Projectile projectile)
    {
        projectile.dmg = currentDmg;
        projectile.speed = chargedValue;
        projectile.chargedValue = chargedValue;
        // Timer is the charge ratio divided by 10; chargedValue 20 with baseChargedValue 10 gives
        // 0.2, and baseChargedValue must be nonzero.
        projectile.timer = chargedValue / baseChargedValue / 10;
        projectile.piercing = piercing;
        projectile.maxHitAmount = pierceAmount;
    }

    void OffsetCrossbow()
    {
        // Pull-back is zero at base charge and grows with it; chargedValue 15 and base 10 give
        // (1.5 - 1) / 8 = 0.0625, applied as x = -0.0625.
        crossbowOffsetValue = chargedValue / baseChargedValue - 1;
        crossbowOffsetValue /= 8;
        crossbowOffset.localPosition = new Vector3(-crossbowOffsetValue, 0f, 0f);
    }
    void DeOffsetCrossbow()
    {
        // Each call closes 20% of the remaining gap, so 0.0625 becomes 0.05 and then 0.04; since
        // it runs once per frame, the rate depends on frame rate.
        crossbowOffsetValue = Mathf.Lerp(crossbowOffsetValue, 0, 0.2f);
        if (crossbowOffset.localPosition.x != 0f)
        {
            crossbowOffset.localPosition = new Vector3(-crossbowOffsetValue, 0f, 0f);
        }
    }

    void CrossbowTint()
    {
        // materialColor starts fully transparent, so nothing is written until a full charge sets
        // alpha; each frame then cuts alpha by 10%, e.g. 0.1, 0.09, 0.081.
        if (materialColor.a > 0.0f)
        {
            materialColor = Color.Lerp(materialColor, new Color(materialColor.r, materialColor.g, materialColor.b, 0), 0.1f);
            weaponMat.SetColor("_Tint", materialColor);
        }
    }

    void CrossbowShake()
    {
        // The offset on both axes is sin(deltaTime × r) × r, where r = chargedValue /
        // baseChargedValue; r = 2 at deltaTime 0.016 gives about 0.064, so it tracks charge and
        // frame time rather than oscillating over time.
        visuals.localPosition = new Vector3((startingPos.x + Mathf.Sin(Time.deltaTime * chargedValue / baseChargedValue) * chargedValue / baseChargedValue), (startingPos.y + Mathf.Sin(Time.deltaTime * chargedValue / baseChargedValue) * chargedValue / baseChargedValue), 0);
    }

    void ChangeSprite()
    {
        if (!automatic)
        {
            // Maps the charge range onto stages 0 to 4 with truncation; base 10, max 20 and charge
            // 15 give stage 2, and stage 4 needs charge of maxCharge or more.
            currentStage = (int)Remap(chargedValue, baseChargedValue, maxCharge, 0, 4);
        }
        else
        {
            if (!canShoot)
            {
                // automaticTime grows only while the weapon reloads; with cooldown 1, 0.5 s
                // elapsed remaps to 1.5 and truncates to stage 1.
                automaticTime += Time.deltaTime;
                // The automatic weapon steps through stages 0..3 while it reloads, and shows stage
                // 4 when it is ready.
                currentStage = (int)Remap(automaticTime, 0, cooldown, 0, 3);
            }
            else
            {
                currentStage = 4;
            }
        }
        // stagesOfChargeSprites must hold at least five sprites for these indices.
        weaponSpriteRenderer.sprite = stagesOfChargeSprites[currentStage];
    }

    IEnumerator ResetShootCooldown()
    {
        // WaitForSeconds uses scaled time, so a lowered timeScale stretches the cooldown.
        yield return new WaitForSeconds(cooldown);
        canShoot = true;
    }
    
    /// <summary>
    /// Linear, unclamped map from [from1, to1] onto [from2, to2]; Remap(15, 10, 20, 0, 4) = 5 / 10
    /// × 4 = 2. Equal from1 and to1 divide by zero.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    void OnWeaponTypeChange()
    {
        // Compares references, so only assigning a different CreateWeaponType reloads; editing
        // fields of the same asset does not.
        if (lastWeaponType != weaponType)
        {
            UpdateWeaponTypeValues();
            if (automatic)
            {
                GameManager.currentCrossbowLevel = weaponType.weaponLevel;
            }
            else
            {
                GameManager.currentBowLevel = weaponType.weaponLevel;
            }
            // Drops any charge or reload progress from the previous type.
            automaticTime = 0;
            chargedValue = baseChargedValue;
            currentDmg = baseDmg;
            if (automatic)
            {
                weaponSpriteRenderer.sprite = stagesOfChargeSprites[4];
            }
            else
            {
                weaponSpriteRenderer.sprite = stagesOfChargeSprites[0];
            }
            charged = false;
            chargedOnce = false;
            if(!automatic)
                canShoot = true;
        
            lastWeaponType = weaponType;
        }
    }

    void UpdateWeaponTypeValues()
    {
        stagesOfChargeSprites = weaponType.sprites;
        baseDmg = weaponType.baseDmg;
        chargingSpeedModifier = weaponType.chargingSpeedModifier;
        dmgModifier = weaponType.dmgModifier;
        baseChargedValue = weaponType.baseChargedValue;
        maxCharge = weaponType.maxCharge;
        cooldown = weaponType.cooldown;
        piercing = weaponType.piercing;
        pierceAmount = weaponType.pierceAmount;
        // automaticCharging picks both the input mode and which GameManager level slot receives
        // weaponLevel.
        automatic = weaponType.automaticCharging;
        
        if (automatic)
        {
            GameManager.crossbow = true;
            GameManager.currentCrossbowLevel = weaponType.weaponLevel;
        }
        else
        {
            GameManager.crossbow = false;
            GameManager.currentBowLevel = weaponType.weaponLevel;
        }
    }
}
