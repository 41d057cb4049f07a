/*
 * Buys hub shop items and buildings by teleporting next to them and pressing E. Each purchase is
 * then checked through its coin cost, the changed GameManager or weapon values, and which
 * interactables remain. The tests also check buildings carried into a level and a tower firing at
 * a foe.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>Shop items and buildings bought with E.</summary>
public class ShopTests
{
    /// <summary>
    /// Pressing E and then stepping one more frame lets the purchase take effect before the test
    /// checks it.
    /// </summary>
    static void BuyAt(float x, float y)
    {
        Teleport(x, y);
        Press(KeyCode.E);
        Engine.Step();
    }

    [Fact]
    public void EInRangeBuysEachShopItem()
    {
        Hub();
        GameManager.Coins = 40;
        // The items stand along y = 5, 2.5 units apart. Their prices add up to 34, so 40 coins buy
        // them all.
        var checks = new (float x, int price, Func<bool> bought)[]
        {
            (-9, 5, () => GameManager.MaxHp == 16),
            (-6.5f, 3, () => Math.Abs(GameManager.DashCooldown - 0.8f) < 1e-4),
            (-4, 3, () => Math.Abs(GameManager.MeleeCooldown - 0.5f) < 1e-4),
            (-1.5f, 3, () => Math.Abs(GameManager.ShieldCooldown - 2.5f) < 1e-4),
            (1, 4, () => GameManager.MovementSpeed == 6),
            (3.5f, 6, () => Find<Melee>().damage == 30),
            (6, 8, () => Find<Crossbow>().weaponType == World.bow2 && GameManager.currentBowLevel == 2),
            (8.5f, 2, () => Find<Crossbow>().automatic && Find<StartingWeaponUpgrade>().weaponLevel == World.bow)
        };
        foreach (var (x, price, bought) in checks)
        {
            float coins = GameManager.Coins;
            BuyAt(x, 5);
            Assert.Equal(coins - price, GameManager.Coins);
            Assert.True(bought(), $"item at {x}");
        }
        // The list below shows eight items before any purchase; after buying, exactly one
        // non-building interactable is expected to be left.
        Assert.Single(All<IInteractable>(), i => !(i is Building));
    }

    [Fact]
    public void TooFewCoinsBuyNothingAndOutOfRangeNothingIsOffered()
    {
        Hub();
        GameManager.Coins = 4;
        BuyAt(-9, 5);
        // 4 coins are less than the price of 5, so MaxHp stays at 14 and no coins are spent.
        Assert.Equal(14, GameManager.MaxHp);
        Assert.Equal(4, GameManager.Coins);
        Assert.Equal(8, All<IInteractable>().Count(i => !(i is Building)));
        GameManager.Coins = 10;
        // At y = 2 the player is three units short of the item, and 10 coins buy nothing.
        BuyAt(-9, 2);
        Assert.Equal(10, GameManager.Coins);
    }

    [Fact]
    public void ABoughtBuildingShowsItsFlagAndComesAlongToLevels()
    {
        Hub();
        GameManager.Coins = 12;
        var building = Find<Building>();
        BuyAt(8, -3);
        BuyAt(8, -3);
        Assert.True(building.flag.activeSelf);
        // 12 - 5 = 7: the second press does not buy the building again.
        Assert.Equal(7, GameManager.Coins);
        Assert.Equal(building, Assert.Single(GameManager.Instance.takenBuildings));
        GameManager.ChangeLevel(1);
        // Level scenes are numbered one past the level, as in TestWorld.Level.
        SceneLoadManager.LoadScene(2);
        Run(6f);
        Assert.True(building && building.gameObject.activeInHierarchy);
        Assert.Null(building.transform.parent);
        var placed = All<Building>();
        // Three buildings are expected in the level, each at least 2.5 units from the others.
        Assert.Equal(3, placed.Length);
        foreach (var a in placed)
        {
            foreach (var b in placed.Where(b => b != a))
            {
                Assert.True(Vector2.Distance(a.transform.position, b.transform.position) >= 2.5f);
            }
        }
    }

    [Fact]
    public void TowersShootAFoeInRange()
    {
        Hub();
        Teleport(8, -5);
        // The foe stands six units above the player, where the tower can reach it.
        var foe = Spawn(World.closeFoe, 8, 1).GetComponent<Enemy>();
        Run(1.2f);
        Assert.Contains("sound tower-shot", Engine.Log);
        Assert.Equal(foe, Find<NearestEnemy>().closestEnemy);
        Assert.True(foe.currentHP < 15);
    }
}
