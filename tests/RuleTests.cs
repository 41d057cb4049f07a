/*
 * Pins down numeric rules through the static GameManager API and through small controlled scenes.
 * Weighted spawn picks, cooldown floors, heal caps, bolt piercing and lodging, pickup ranges and
 * building placement are covered. Fresh seeds Random with 7, so the sampled counts and placements
 * repeat from run to run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>The rules the game rests on: picks, caps, floors, bolts, pickups and building placement.</summary>
public class RuleTests
{
    /// <summary>
    /// Builds one weighted entry around a named prefab.
    /// </summary>
    static GameManager.LevelSpawn Weight(string name, int probability) =>
        new GameManager.LevelSpawn { prefab = GameObject.Prefab(name), probability = probability };

    [Fact]
    public void WeightedPickFollowsTheProbabilitiesAndAllZeroPicksTheFirst()
    {
        Fresh();
        var spawns = new[] { Weight("a", 1), Weight("b", 3), Weight("c", 6) };
        // 10000 draws with weights 1, 3 and 6 out of 10 give expected counts of 1000, 3000 and
        // 6000. The ranges allow 150, 250 and 300 either side.
        var counts = Enumerable.Range(0, 10000).Select(_ => GameManager.GetRandomLevelSpawn(spawns).prefab.name)
            .GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());
        Assert.InRange(counts["a"], 850, 1150);
        Assert.InRange(counts["b"], 2750, 3250);
        Assert.InRange(counts["c"], 5700, 6300);
        var none = new[] { Weight("x", 0), Weight("y", 0) };
        // When every weight is zero, the first entry is returned.
        Assert.Equal("x", GameManager.GetRandomLevelSpawn(none).prefab.name);
    }

    [Fact]
    public void CooldownsDropOnlyWhileAboveTheFloor()
    {
        Fresh();
        GameManager.DashCooldown = 0.15f;
        GameManager.ChangeDashCooldown(0.2f);
        // 0.15 - 0.2 would go below the floor, so the value stops at 0.1.
        Assert.Equal(0.1f, GameManager.DashCooldown);
        GameManager.ChangeDashCooldown(0.2f);
        // Once the value sits at the 0.1 floor, a further cut changes nothing.
        Assert.Equal(0.1f, GameManager.DashCooldown);
        GameManager.MeleeCooldown = 0.1f;
        GameManager.ChangeMeleeCooldown(0.05f);
        Assert.Equal(0.1f, GameManager.MeleeCooldown);
        GameManager.ShieldCooldown = 3f;
        GameManager.ChangeShieldCooldown(0.5f);
        // The shield cooldown is well above any floor and drops by the full 0.5.
        Assert.Equal(2.5f, GameManager.ShieldCooldown);
    }

    [Fact]
    public void HealsFarBelowTheCapAreNotCut()
    {
        Hub();
        GameManager.Hp = 2;
        GameManager.HealPlayer(10);
        // 2 + 10 = 12 is below the cap and is kept whole.
        Assert.Equal(12, GameManager.Hp);
        GameManager.HealPlayer(10);
        // 12 + 10 is cut down to MaxHp.
        Assert.Equal(GameManager.MaxHp, GameManager.Hp);
    }

    [Fact]
    public void APiercingBoltPassesItsCountThenStopsAndAPlainOneStopsAtOnce()
    {
        Hub();
        // Moves the player out of the bolt's row at y = 2.
        Teleport(0, -7);
        var foes = new[] { -4f, -3f, -2f }.Select(x => Spawn(World.closeFoe, x, 2).GetComponent<Enemy>()).ToArray();
        foreach (var foe in foes)
        {
            // With navigation off, the foes stay where they were placed.
            foe.nav.enabled = false;
        }
        var bolt = Object.Instantiate(World.bolt, new Vector3(-6, 2), Quaternion.identity).GetComponent<Projectile>();
        bolt.speed = 10;
        bolt.timer = 5;
        bolt.dmg = 5;
        bolt.piercing = true;
        bolt.maxHitAmount = 1;
        // At speed 10, half a second moves the bolt from x = -6 to x = -1, past all three foes.
        Run(0.5f);
        // Each foe has 15 HP. maxHitAmount 1 lets the bolt pass through the first foe and stop in
        // the second, so the third is untouched.
        Assert.Equal(new[] { 10f, 10f, 15f }, foes.Select(f => f.currentHP).ToArray());
        Assert.False(bolt);

        var plain = Object.Instantiate(World.bolt, new Vector3(-6, 2), Quaternion.identity).GetComponent<Projectile>();
        plain.speed = 10;
        plain.timer = 5;
        plain.dmg = 5;
        Run(0.5f);
        // The plain bolt stops at the first foe, taking it from 10 to 5 HP.
        Assert.Equal(new[] { 5f, 10f, 15f }, foes.Select(f => f.currentHP).ToArray());
        Assert.False(plain);
    }

    [Fact]
    public void ABoltLodgesWhenItsTimerEndsOrItStrikesSomethingElse()
    {
        Hub();
        var bolt = Object.Instantiate(World.bolt, new Vector3(-5, -5), Quaternion.identity);
        var projectile = bolt.GetComponent<Projectile>();
        projectile.speed = 10;
        projectile.timer = 0.1f;
        // The 0.1 s timer runs out within this run, so the bolt is already falling when its
        // position is sampled.
        Run(0.2f);
        Vector2 dipping = bolt.transform.position;
        Run(0.3f);
        Assert.False(bolt.GetComponent<Projectile>());
        Assert.False(bolt.GetComponent<Rigidbody2D>());
        // A lodged bolt loses its Projectile and Rigidbody2D and is kept in the decals list.
        Assert.Contains(bolt, GameManager.Instance.decals);
        // The bolt must not rise after the sample, apart from a 0.1 tolerance.
        Assert.True(bolt.transform.position.y < dipping.y + 0.1f);

        // From (-3, 5) the bolt meets something other than a foe within 0.2 s, long before its 5 s
        // timer ends.
        var wallHit = Object.Instantiate(World.bolt, new Vector3(-3, 5), Quaternion.identity);
        wallHit.GetComponent<Projectile>().speed = 10;
        wallHit.GetComponent<Projectile>().timer = 5;
        Run(0.2f);
        Assert.False(wallHit.GetComponent<Projectile>());
        Assert.Contains(wallHit, GameManager.Instance.decals);
    }

    [Fact]
    public void PickupsArePulledOnlyInsideMinDistanceAndCollectedInsideHalfAUnit()
    {
        Hub();
        var coin = Spawn(World.coin, 3, 0).GetComponent<Coin>();
        // Gives the spawned coin time to settle after it is tossed.
        Run(0.6f);
        coin.transform.position = new Vector3(1.5f, 0);
        Run(0.5f);
        Assert.Equal(1.5f, coin.transform.position.x);
        // At 1.5 units away the coin is not pulled, and its distance field stays 0.
        Assert.Equal(0f, coin.distance);
        coin.transform.position = new Vector3(0.9f, 0);
        Run(1f);
        Assert.False(coin);
        // At 0.9 units the coin is drawn in and collected within one second.
        Assert.Equal(1f, GameManager.Coins);
    }

    [Fact]
    public void BuildingsKeepTheirSpacingAndDistanceFromTheEdge()
    {
        Hub();
        var surface = GameManager.Instance.navigationSurface;
        surface.size = new Vector2(6, 6);
        // Rebuilds navigation on a 6 by 6 surface, too small to hold six buildings.
        surface.BuildNavMeshAsync();
        var spawner = GameManager.Instance.spawnBuildings;
        spawner.spawnedBuildings = new System.Collections.Generic.List<Building>();
        spawner.Spawn(6);
        Assert.True(spawner.isCompleted);
        // The first entry is left out of the checks below.
        var placed = spawner.spawnedBuildings.Skip(1).ToArray();
        // Only 1 to 4 buildings fit, and each failed attempt logs a warning instead of throwing.
        Assert.InRange(placed.Length, 1, 4);
        Assert.Contains(Engine.Log, l => l.StartsWith("warning: Failed to find a valid position"));
        foreach (var b in placed)
        {
            Vector2 p = b.transform.position - b.spawnOffset;
            // Spawn points, taken without their offsets, stay within ±2.5, which is half a unit
            // inside the ±3 edge.
            Assert.InRange(p.x, -2.5f, 2.5f);
            Assert.InRange(p.y, -2.5f, 2.5f);
            Assert.All(placed.Where(o => o != b), o => Assert.True(Vector2.Distance(p, o.transform.position - o.spawnOffset) >= 3f));
        }
    }
}
