/*
 * Drives each foe type through simulated time and checks its behaviour through its state class
 * name, its position, the engine's event log and GameManager's health counters. Each test first
 * sets up a world with a TestWorld helper such as Hub or Level. It then advances time with Run,
 * for a span of seconds, or with Engine.Step, for one frame. Every assertion therefore depends on
 * how much simulated time has passed since the spawn. Ranges rather than exact values absorb frame
 * granularity and random rolls.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestWorld;

/// <summary>The three foes, the bomber, foe death, spawning and the King.</summary>
public class FoeTests
{
    /// <summary>
    /// This gives the class name of the current state, or null when the foe has none, so that
    /// states can be compared by name.
    /// </summary>
    static string State(Enemy foe) => foe.currentState?.GetType().Name;

    [Fact]
    public void CloseFoeChasesAndPokesWithAHurtingWeapon()
    {
        Hub();
        var foe = Spawn(World.closeFoe, 6, 0).GetComponent<Enemy>();
        Assert.Equal("MoveCloseState", State(foe));
        // From x = 6, the foe must have moved between 1.5 and 2 units toward smaller x within half
        // a second.
        Run(0.5f);
        Assert.InRange(foe.transform.position.x, 4f, 4.5f);
        Run(1.5f);
        Assert.Contains("sound player-hit", Engine.Log);
        Assert.True(GameManager.Shields < 3);
    }

    [Fact]
    public void CloseFoeChargesOnARollWithinFiveAndABlockStunsIt()
    {
        Hub();
        var foe = Spawn(World.closeFoe, -7, 0).GetComponent<Enemy>();
        // The first roll is made right after spawning at x = -7 and must leave the foe moving. The
        // second comes after 0.6 seconds of approach and must start the charge with the trail
        // emitting.
        foe.Roll();
        Assert.Equal("MoveCloseState", State(foe));
        Run(0.6f);
        foe.Roll();
        Assert.Equal("ChargeCloseState", State(foe));
        Assert.True(foe.GetComponent<TrailRenderer>().emitting);
        var weapon = foe.GetComponentInChildren<CloseRangeWeapon>();
        // Blocked is a callback on the weapon, invoked here directly. A block during the charge
        // must stun the foe and stop its trail.
        weapon.Blocked();
        Assert.Equal("StunCloseState", State(foe));
        Assert.False(foe.GetComponent<TrailRenderer>().emitting);
        // The stun lasts between 0.9 and 1.1 seconds: the foe is still stunned after 0.9 and
        // moving again 0.2 seconds later.
        Run(0.9f);
        Assert.Equal("StunCloseState", State(foe));
        Run(0.2f);
        Assert.Equal("MoveCloseState", State(foe));
        // A roll followed by 0.9 seconds must end in the idle state, and by then the weapon's
        // Blocked callback must have been cleared.
        foe.Roll();
        Run(0.9f);
        Assert.Equal("IdleCloseState", State(foe));
        Assert.Null(weapon.Blocked);
    }

    [Fact]
    public void RangedFoeIdlesMovesNearThePlayerAndFiresAHomingShot()
    {
        Hub();
        var foe = Spawn(World.rangedFoe, 8, 0).GetComponent<Enemy>();
        Assert.Equal("IdleRanged", State(foe));
        // Six seconds must cover the idle phase, the logged move state and at least one shot. The
        // foe must stop between 1.9 and 5.1 on x, and the shot must cost the player a shield.
        Run(6f);
        Assert.Contains("log: entered move state", Engine.Log);
        Assert.InRange(foe.transform.position.x, 1.9f, 5.1f);
        Assert.Contains("trigger Attack on Weapon", Engine.Log);
        Assert.True(GameManager.Shields < 3);
    }

    [Fact]
    public void BomberClosesInIgnitesAndItsExplosionHurtsThePlayerAndFoes()
    {
        Hub();
        var bomber = Spawn(World.bomber, 5, 0).GetComponent<Enemy>();
        // The bomber must already be exploding after 1.5 seconds. The ranged foe placed at (0, 1)
        // after that is there to be caught by the blast.
        Run(1.5f);
        var other = Spawn(World.rangedFoe, 0, 1).GetComponent<Enemy>();
        Assert.Equal("BomberExplodeState", State(bomber));
        Assert.Contains("trigger Ignite on Sprite", Engine.Log);
        Run(1f);
        Assert.False(bomber);
        Assert.False(other);
        Assert.Equal(14, GameManager.Hp);
        Assert.True(GameManager.Shields < 3);
        Assert.NotEmpty(All<Coin>());
    }

    [Fact]
    public void HitsTintAndKillDropsCoinsAndLeavesThePool()
    {
        Hub();
        var foe = Spawn(World.closeFoe, 6, 0).GetComponent<Enemy>();
        Assert.Contains(foe, GameManager.Instance.enemyPool);
        // A 10-point hit that leaves 5 HP means this foe starts with 15. The hit must also set the
        // red channel of _Tint to 100, and one frame later the tint's alpha must have started to
        // fall.
        foe.Hit(10, Vector3.zero);
        Assert.Equal(5f, foe.currentHP);
        Assert.Equal(100f, foe.spriteMat.GetColor("_Tint").r);
        Engine.Step();
        Assert.True(foe.materialColor.a < 100f);
        // A 25-point hit exceeds the remaining 5 HP, so the foe must be gone by the next frame and
        // removed from enemyPool.
        foe.Hit(25, Vector3.zero);
        Engine.Step();
        Assert.False(foe);
        Assert.DoesNotContain(foe, GameManager.Instance.enemyPool);
        Assert.InRange(All<Coin>().Length, 1, 3);

        int coins = All<Coin>().Length;
        var dying = Enumerable.Range(0, 100).Select(_ => Object.Instantiate(World.closeFoe, new Vector3(6, 0), Quaternion.identity).GetComponent<Enemy>()).ToArray();
        // One step lets the hundred new foes start up before their coin limits are changed and
        // they are killed.
        Engine.Step();
        foreach (var one in dying)
        {
            one.minCoins = 0;
            one.maxCoins = 9;
            one.Kill();
        }
        Engine.Step();
        // With minCoins 0 and maxCoins 9, the window of 380 to 520 new coins over 100 kills
        // requires an average drop of 3.8 to 5.2 coins per kill.
        Assert.InRange(All<Coin>().Length - coins, 380, 520);
    }

    [Fact]
    public void SpawnersAddFoesWhileThePoolIsUnderTheLevelsMaximum()
    {
        Level(1, quiet: false);
        // With every Building destroyed, eight seconds must fill the pool to exactly the level's
        // maxEnemies, using close and ranged foes only. After that, CanSpawnEnemies(1) must
        // refuse.
        foreach (var tower in All<Building>())
        {
            Object.Destroy(tower.gameObject);
        }
        Run(8f);
        var pool = GameManager.Instance.enemyPool;
        Assert.Equal(GameManager.CurrentLevel.maxEnemies, pool.Count);
        Assert.All(pool, foe => Assert.True(foe is CloseRangeEnemy || foe is RangedEnemy));
        Assert.False(GameManager.CanSpawnEnemies(1));
    }

    [Fact]
    public void KingWalksUpAttacksSummonsARingAndLeavesAHoleOnDeath()
    {
        Level(7);
        foreach (var tower in All<Building>())
        {
            Object.Destroy(tower.gameObject);
        }
        var king = Find<King>();
        float startY = king.transform.position.y;
        Run(3f);
        Assert.True(king.transform.position.y < startY);
        Assert.Contains(Engine.Log, l => l == "trigger Attack1 on Sprite" || l == "trigger Attack2 on Sprite");
        // Minions are removed before KingAttack2 is forced, so any loss of Hp or shields comes
        // from the King's attack.
        foreach (var minion in All<CloseRangeEnemy>())
        {
            Object.Destroy(minion.gameObject);
        }
        Engine.Step();
        int health = GameManager.Hp + GameManager.Shields;
        king.ChangeState(new KingAttack2());
        Run(1f);
        Assert.True(GameManager.Hp + GameManager.Shields < health);
        int before = All<CloseRangeEnemy>().Length;
        king.SpawnEnemies();
        Engine.Step();
        var ring = All<CloseRangeEnemy>().Skip(before).ToArray();
        Assert.Equal(10, ring.Length);
        // Each of the ten summoned foes must stand 4 units from the King. A precision of 0 means
        // the distance only has to round to 4.
        Assert.All(ring, foe => Assert.Equal(4f, Vector2.Distance(foe.transform.position, king.transform.position), 0));
        float hp = king.currentHP;
        // An explosion spawned on the King must leave its HP unchanged, while a direct 50-point
        // hit must show on the boss health bar's slider one frame later.
        Spawn(World.explosion, king.transform.position.x, king.transform.position.y);
        Run(0.1f);
        Assert.Equal(hp, king.currentHP);
        king.Hit(50, Vector3.zero);
        Engine.Step();
        Assert.Equal(king.currentHP, Find<BossHealthBar>().GetComponent<UnityEngine.UI.Slider>().value);
        Vector2 at = king.transform.position;
        // The killing hit must leave a LevelSwitch at the King's last position.
        king.Hit(200, Vector3.zero);
        Run(0.1f);
        Assert.False(king);
        Assert.Equal(at, (Vector2)Find<LevelSwitch>().transform.position);
    }
}
