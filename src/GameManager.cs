/*
 * Keeps the run's shared state in static fields (coins, health, shields, level, player stat
 * values) behind a single Instance, with static helpers that pickups, shop items and level scripts
 * call to read and change it. When SceneLoadManager.OnLoaded fires, a coroutine puts bought
 * buildings under the new level, bakes the navigation mesh, spawns the level's other buildings,
 * bakes again and sends the bought ones back to persist across loads. Enemies join a pool whose
 * size limits further spawning. ClearDontDestroyOnLoadThings destroys persistent objects and the
 * manager, then resets static fields of several classes by reflection.
 */
using System;
using UnityEngine;
using TMPro;
using Cinemachine;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine.SceneManagement;
using System.Collections;
using NavMeshPlus.Components;

public class GameManager : MonoBehaviour
{
    public int maxDecals = 10;
    /// <summary>
    /// While true, Update rewrites CanControl from overrideCanControlValue every frame, so
    /// SetCanMove and other writes are overridden.
    /// </summary>
    public bool overrideCanControl;
    public bool overrideCanControlValue;
    public static GameManager Instance;
    public NavMeshSurface navigationSurface;
    #region Public Static Fields
    public static float Coins;
    public static int Hp;
    public static int Shields;
    public static LevelSettings CurrentLevel;
    #endregion

    private void Update()
    {
        if (overrideCanControl)
        {
            CanControl = overrideCanControlValue;
        }
    }

    #region Static State Fields

    public static bool CanControl = true;
    public static int Level = 0;
    public static List<GameObject> DontDestroyOnLoadObjects = new List<GameObject>();
    #endregion
    #region Public Static Methods
    public static void TakeBuilding(Building building)
    {
        // Too few coins leaves everything unchanged; having exactly the price is enough.
        if (Coins < building.price)
        {
            return;
        }

        Coins -= building.price;
        // Detached first because DontDestroyOnLoad only keeps root objects.
        building.transform.parent = null;
        Instance.takenBuildings.Add(building);
        building.flag.SetActive(true);
        DontDestroyOnLoad(building.gameObject);
    }

    public void SetCanMove(bool value)
    {
        CanControl = value;
    }

    /// <summary>
    /// levelTime is the seconds LevelTimeManager counts up to, buildingsCount goes to
    /// SpawnBuildings.Spawn, maxEnemies caps the enemy pool and incomeMultiplier is what each Coin
    /// adds.
    /// </summary>
    [Serializable]
    public struct LevelSettings
    {
        public LevelSpawn[] levelEnemies;
        public LevelSpawn[] levelBuildings;
        public double levelTime;
        public int buildingsCount;
        public int maxEnemies;
        public float incomeMultiplier;
    }

    [Serializable]
    public struct LevelSpawn
    {
        public GameObject prefab;
        public int probability;
    }

    /// <summary>
    /// Weighted pick: with probabilities 3 and 1 the sum is 4, a roll of 0 to 2 returns the first
    /// and 3 returns the second. Each entry that misses subtracts its weight, so the roll lands in
    /// exactly one band.
    /// </summary>
    public static LevelSpawn GetRandomLevelSpawn(LevelSpawn[] spawns)
    {
        int probabilitySum = 0;
        foreach (LevelSpawn spawn in spawns)
        {
            probabilitySum += spawn.probability;
        }

        int random = UnityEngine.Random.Range(0, probabilitySum);
        foreach (LevelSpawn spawn in spawns)
        {
            if (random < spawn.probability)
            {
                return spawn;
            }
            random -= spawn.probability;
        }

        // Reached when every probability is zero, since Range(0, 0) gives 0 and no entry passes 0
        // < 0.
        return spawns[0];
    }

    public static void ChangeLevel(int lvl)
    {
        Level = lvl;
        // Level 0 leaves CurrentLevel unchanged; level n uses levels[n - 1], so ChangeLevel(3)
        // selects levels[2].
        if (lvl > 0)
        {
            CurrentLevel = Instance.levels[lvl - 1];
        }
    }

    #endregion
    public LevelSettings[] levels;

    public List<Building> takenBuildings;

    public SpawnBuildings spawnBuildings;

    #region Public fields

    public TMP_Text coinText;

    public GameObject[] uiToDisable;

    public List<GameObject> decals;

    public List<Enemy> enemyPool;

    public List<Spawner> spawners;

    #endregion

    #region Shake

    [Header("Shake")]
    public CinemachineVirtualCamera cmvcam;
    public float amplitude;
    public float frequency;
    public float shakeTime;

    #endregion

    public AudioSource audioSource;

    [Header("PlayerStats")]
    public static float MovementSpeed;
    public static int MaxHp;
    public static float MeleeCooldown;
    public static float DashCooldown;
    public static float ShieldCooldown;

    public static int currentCrossbowLevel = 0;
    public static int currentBowLevel = 0;
    public static int currentMeleeLevel = 0;
    public static bool crossbow = false;
    #region Awake & Start
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // A second instance destroys its own GameObject and leaves CurrentLevel as it is.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Only the surviving instance gets here; CurrentLevel starts at the first entry while
        // Level is still 0.
        CurrentLevel = levels[0];

    }

    void SceneAdditivelyLoaded()
    {
        StartCoroutine(RebuildMeshTaken());
    }

    /// <summary>
    /// Order matters: bought buildings are reactivated and parented to the LevelAnchor before the
    /// first bake, the spawner's list is seeded with them before Spawn, and the second bake waits
    /// for spawning to finish so the mesh is rebuilt with the new buildings in place.
    /// </summary>
    IEnumerator RebuildMeshTaken()
    {
        GameObject levelAnchor = GameObject.FindWithTag("LevelAnchor");
        foreach (Building building in takenBuildings)
        {
            building.gameObject.SetActive(true);
            building.transform.parent = levelAnchor.transform;
        }
        AsyncOperation bake = navigationSurface.BuildNavMeshAsync();
        yield return new WaitUntil(() => bake.isDone);
        spawnBuildings.spawnedBuildings = new List<Building>();
        foreach (Building building in takenBuildings)
        {
            spawnBuildings.spawnedBuildings.Add(building);
        }
        spawnBuildings.Spawn(CurrentLevel.buildingsCount);
        yield return new WaitUntil(() => spawnBuildings.isCompleted);
        
        bake = navigationSurface.BuildNavMeshAsync();
        yield return new WaitUntil(() => bake.isDone);

        // Every building, bought or new, goes under the level anchor before the bought ones are
        // detached again below.
        foreach (Building building in spawnBuildings.spawnedBuildings)
        {
            building.transform.parent = levelAnchor.transform;
        }
        foreach (Building building in takenBuildings)
        {
            building.transform.parent = null;
            DontDestroyOnLoad(building);
        }
        SceneLoadManager.Instance.UnloadTransitionScene();
        // Walks backwards so RemoveAt doesn't shift entries not yet checked; destroyed enemies
        // compare equal to null.
        for (int i = enemyPool.Count - 1; i >= 0; i--)
        {
            Debug.Log("removed");
            if (enemyPool[i] == null)
            {
                enemyPool.RemoveAt(i);
            }
        }
    }
       
    private void Start()

    {
        spawnBuildings = GetComponent<SpawnBuildings>();

        SceneLoadManager.OnLoaded += SceneAdditivelyLoaded;

    }



    #endregion

    #region Enemy Pool Methods
    /// <summary>
    /// Adding also prunes destroyed enemies, so entries destroyed earlier stop counting toward the
    /// cap in CanSpawnEnemies.
    /// </summary>
    public void AddEnemyToPool(Enemy enemy)
    {
        enemyPool.Add(enemy);
        for (int i = enemyPool.Count - 1; i >= 0; i--)
        {
            Debug.Log("removed");
            if (enemyPool[i] == null)
            {
                enemyPool.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// An enemy not in the pool leaves the pool unchanged.
    /// </summary>
    public void RemoveEnemyFromPool(Enemy enemy)
    {
        try
        {
            enemyPool.Remove(enemy);
        }
        catch (Exception)
        {
        }
        return;
    }

    public static bool CanSpawnEnemies(int count)
    {
        // True when the pool can take count more: 8 pooled, count 3 and maxEnemies 10 gives 11 >
        // 10, so false.
        return Instance.enemyPool.Count + count <= CurrentLevel.maxEnemies;
    }
    #endregion
    #region Level Methods

    public void SlowdownTime()
    {
        // Slows game time to 0.35 and fixed physics steps to 0.01 s; GameOverScreen and
        // LevelSwitch later restore 1 and 0.02 s.
        Time.timeScale = 0.35f;
        Time.fixedDeltaTime = 0.01f;
    }

    public void DisableUI()
    {
        foreach (GameObject obj in uiToDisable)
        {
            obj.SetActive(false);
        }
    }

    #endregion

    public static void ClearDontDestroyOnLoadThings()
    {
        Debug.Log("Dont destroy on load objects count" + DontDestroyOnLoadObjects.Count);
        foreach (GameObject obj in DontDestroyOnLoadObjects)
        {
            // The manager is spared here because takenBuildings is still read through Instance
            // below; it is destroyed afterwards.
            if (obj != Instance.gameObject)
            {
                Destroy(obj);
            }
        }
        DontDestroyOnLoadObjects = new List<GameObject>();
        foreach (Building building in Instance.takenBuildings)
        {
            Destroy(building.gameObject);
        }
        Instance.takenBuildings.Clear();
        if (Instance != null) Destroy(Instance.gameObject);
        Instance = null;
        // Sets every static field of the class to its type default, not to its initializer:
        // CanControl becomes false, Level 0 and DontDestroyOnLoadObjects null, which is why a new
        // list follows.
        StaticFieldResetter.ResetStaticFields<GameManager>();

        DontDestroyOnLoadObjects = new List<GameObject>();
        StaticFieldResetter.ResetStaticFields<SceneLoadManager>();
        StaticFieldResetter.ResetStaticFields<SpawnBuildings>();
        StaticFieldResetter.ResetStaticFields<Player>();
        StaticFieldResetter.ResetStaticFields<LevelTimeManager>();
    }

    public void StartHitShake()
    {
        StartCoroutine(HitShake());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so under SlowdownTime a shakeTime of 0.2 lasts about 0.57
    /// real seconds. Both gains drop to 0 afterwards, ending the noise.
    /// </summary>
    public IEnumerator HitShake()
    {
        CinemachineBasicMultiChannelPerlin channelPerlin = cmvcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        channelPerlin.m_AmplitudeGain = amplitude;
        channelPerlin.m_FrequencyGain = frequency;
        yield return new WaitForSeconds(shakeTime);
        channelPerlin.m_AmplitudeGain = 0;
        channelPerlin.m_FrequencyGain = 0;
    }

    #region PlayerMethods
    public static void DamagePlayer(int dmg, Vector3 knockBack)
    {
        // Shields absorb damage first: 2 shields and 5 damage leave 0 shields and 3 damage; 4
        // shields and 3 damage leave 1 shield and no damage.
        if (Shields > 0)
        {
            if (Shields < dmg)
            {
                dmg -= Shields;
                Shields = 0;
            }
            else
            {
                Shields -= dmg;
                dmg = 0;
            }
        }

        // The shake and damage callback run even when shields absorbed everything.
        Instance.StartHitShake();
        Hp -= dmg;
        PlayerHealth.OnTakenDamage();
    }

    /// <summary>
    /// Does nothing at or above MaxHp. A heal that would pass MaxHp is cut so it lands exactly on
    /// MaxHp.
    /// </summary>
    public static void HealPlayer(int heal)
    {
        if (Hp >= MaxHp)
        {
            return;
        }
        // With Hp 7, MaxHp 10 and heal 5, heal becomes 3 and Hp ends at 10.
        if (Hp + heal >= MaxHp)
        {
            heal = MaxHp - Hp;
        }
        Hp += heal;
        PlayerHealth.OnHealed();
    }

    public static void AddMaxHp(int valueToAdd)
    {
        MaxHp += valueToAdd;
    }

    public static void AddMovementSpeed(float valueToAdd)
    {
        MovementSpeed += valueToAdd;
    }

    /// <summary>
    /// Reduces only while the cooldown is above 0.1, and never below 0.1.
    /// </summary>
    public static void ChangeMeleeCooldown(float valueToDecrement)
    {
        if (MeleeCooldown > 0.1f)
        {
            MeleeCooldown = Mathf.Max(MeleeCooldown - valueToDecrement, 0.1f);
        }

    }

    /// <summary>
    /// Same 0.1 floor as the melee cooldown: 0.3 minus 0.5 gives 0.1.
    /// </summary>
    public static void ChangeShieldCooldown(float valueToDecrement)
    {
        if (ShieldCooldown > 0.1f)
        {
            ShieldCooldown = Mathf.Max(ShieldCooldown - valueToDecrement, 0.1f);
        }
    }

    public static void ChangeDashCooldown(float valueToDecrement)
    {
        if (DashCooldown > 0.1f)
        {
            DashCooldown = Mathf.Max(DashCooldown - valueToDecrement, 0.1f);
        }
    }
    #endregion
}

public static class StaticFieldResetter
{
    /// <summary>
    /// Sets every public and non-public static field of T to its type default: 0 or false for value
    /// types, null for references.
    /// </summary>
    public static void ResetStaticFields<T>()
    {
        var type = typeof(T);
        var fields = type.GetFields(System.Reflection.BindingFlags.Public
                                  | System.Reflection.BindingFlags.Static
                                  | System.Reflection.BindingFlags.NonPublic);

        foreach (var field in fields)
        {
            field.SetValue(null, GetDefaultValue(field.FieldType));
        }
    }

    private static object GetDefaultValue(Type type)
    {
        if (type.IsValueType)
            return Activator.CreateInstance(type);
        else
            return null;
    }
}
