/*
 * Drives the player through the hub with simulated axes, keys and mouse aim, then checks the
 * results. Movement, facing, sorting, dash, bow and crossbow, shield, melee, damage, death and
 * pickups are all covered. Outcomes are read from the static GameManager values, component fields,
 * the engine log and which objects still exist. A destroyed Unity object compares false, so
 * Assert.False on a component means it is gone.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestWorld;

/// <summary>Moving, dashing, shooting, shielding, slashing, health and pickups.</summary>
public class PlayerTests
{
    [Fact]
    public void AxesMoveAtMovementSpeedDiagonalsNoFasterAndSpritesSortByHeight()
    {
        Hub();
        var player = Player.PlayerTrans;
        Vector2 start = player.position;
        Input.SetAxes(1, 0);
        Run(1f);
        // One second at full axis covers 5 units, to one decimal place.
        Assert.Equal(5f, player.position.x - start.x, 1);
        Assert.False(Player.Instance.flip);
        Vector2 middle = player.position;
        Input.SetAxes(-1, 1);
        Run(1f);
        // The diagonal (-1, 1) also covers 5 units in a second rather than about 7.07, so diagonal
        // input is normalised.
        Assert.Equal(5f, Vector2.Distance(middle, player.position), 1);
        Assert.True(Player.Instance.flip);
        // Facing left is shown as a 180 degree turn about y.
        Assert.Equal(180f, player.localEulerAngles.y, 1);
        // Sorting order is 5000 - y * 10, cast to int. For example, y = 2 gives 4980, so lower
        // sprites draw in front.
        Assert.Equal((int)(5000 - player.position.y * 10), player.GetChild(0).GetComponent<Renderer>().sortingOrder);
        var towerLabel = Find<Building>().GetComponentInChildren<Canvas>();
        // The tower's label is expected at y = -3 plus two: 5000 + 30 + 2 = 5032.
        Assert.Equal((int)(5000 - -3f * 10) + 2, towerLabel.sortingOrder);
        Assert.Null(Find<ZSortLinkCanvas>());
    }

    [Fact]
    public void SpaceDashesInTheInputOrFacingDirectionThenCoolsDown()
    {
        Hub();
        Run(0.5f);
        var dash = Find<Dash>();
        var player = Player.PlayerTrans;
        Input.SetAxes(0, 1);
        // One frame registers the upward input before the dash key is pressed.
        Engine.Step();
        float y = player.position.y;
        Press(KeyCode.Space);
        Run(0.3f);
        Input.SetAxes(0, 0);
        // Dashing up for 0.3 s is expected to cover 5 to 6.5 units.
        Assert.InRange(player.position.y - y, 5f, 6.5f);
        // A fill between 0.1 and 0.5 shows the cooldown partly elapsed.
        Assert.InRange(dash.coloredShieldImage.fillAmount, 0.1f, 0.5f);
        Press(KeyCode.Space);
        // A second press during the cooldown only fires NotReady on the dash icon.
        Assert.Contains("trigger NotReady on DashIcon", Engine.Log);
        Run(1f);
        float x = player.position.x;
        // The axes are zero here, so the dash goes in the facing direction, which is right in this
        // test.
        Press(KeyCode.Space);
        Run(0.3f);
        Assert.InRange(player.position.x - x, 3.5f, 4.5f);
    }

    [Fact]
    public void HeldBowChargesItsBoltWhichFliesHitsAndLodges()
    {
        Hub();
        // The foe stands at x = 4, on the aim line towards (8, 0).
        var foe = Spawn(World.closeFoe, 4, 0).GetComponent<Enemy>();
        Aim(8, 0);
        Input.Set(KeyCode.Mouse0, true);
        Run(0.5f);
        Input.Set(KeyCode.Mouse0, false);
        Engine.Step();
        // The player's bolt is told apart from other projectiles by its attack layer.
        var bolt = All<Projectile>().Single(p => p.gameObject.layer == World.PlayerAttackLayer);
        Assert.Equal(15f, bolt.dmg, 0);
        // Half a second of charge sets the bolt's speed to its charged value.
        Assert.Equal(bolt.chargedValue, bolt.speed);
        Run(0.6f);
        Assert.False(foe);
        Assert.False(bolt);
    }

    [Fact]
    public void CrossbowFiresAutomaticallyWhileHeld()
    {
        Hub();
        Find<Crossbow>().weaponType = World.crossbow;
        Aim(0, 8);
        Input.Set(KeyCode.Mouse0, true);
        Run(1f);
        Input.Set(KeyCode.Mouse0, false);
        // One second of holding is expected to give three shots.
        Assert.Equal(3, Count("sound release"));
        Assert.Equal(1, GameManager.currentCrossbowLevel);
        Assert.True(GameManager.crossbow);
    }

    [Fact]
    public void ShieldHidesTheCrossbowCracksBreaksAndRecharges()
    {
        Hub();
        Run(2.5f);
        var shield = Find<Shield>();
        Aim(5, 0);
        Input.Set(KeyCode.Mouse1, true);
        Engine.Step();
        Assert.True(shield.shield.activeSelf);
        Assert.False(shield.crossbow.activeSelf);
        // The first shot only cracks the shield: the hit sound plays and the collider stays on.
        Spawn(World.enemyShot, 3, 0);
        Run(0.6f);
        Assert.Contains("sound shield-hit", Engine.Log);
        Assert.True(shield.shieldCollider.enabled);
        // The second shot breaks the shield and turns its collider off.
        Spawn(World.enemyShot, 3, 0);
        Run(0.6f);
        Assert.Contains("sound shield-broken", Engine.Log);
        Assert.False(shield.shieldCollider.enabled);
        // HP 14 and shields 3 are the starting values, so the shield absorbed both shots.
        Assert.Equal(14, GameManager.Hp);
        Assert.Equal(3, GameManager.Shields);
        Input.Set(KeyCode.Mouse1, false);
        // 3.2 s covers the default 3 s shield cooldown, which the shop lowers to 2.5.
        Run(3.2f);
        Assert.True(shield.crossbow.activeSelf);
        Assert.True(shield.shieldCollider.enabled);
    }

    [Fact]
    public void FSlashesHurtsAndKnocksBackThenCoolsDown()
    {
        Hub();
        var foe = Spawn(World.rangedFoe, 1.2f, 0).GetComponent<Enemy>();
        Aim(5, 0);
        Press(KeyCode.F);
        Run(0.05f);
        // One slash leaves this ranged foe at 5 HP.
        Assert.Equal(5f, foe.currentHP);
        Assert.False(Find<Melee>().crossbow.activeSelf);
        Press(KeyCode.F);
        Assert.Contains("trigger NotReady on MeleeIcon", Engine.Log);
        Run(0.1f);
        // The foe started at x = 1.2, so passing 2.5 shows the knockback.
        Assert.True(foe.transform.position.x > 2.5f);
        Run(0.6f);
        Assert.True(Find<Melee>().crossbow.activeSelf);
    }

    [Fact]
    public void DamageEatsShieldsFirstRedrawsAndShakesAndHealsCap()
    {
        Hub();
        GameManager.DamagePlayer(2, Vector3.zero);
        // Damage takes shields first: starting from 3 shields, 2 damage leaves 1 shield and HP 14.
        Assert.Equal((1, 14), (GameManager.Shields, GameManager.Hp));
        Assert.Equal(1f, Find<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
        GameManager.DamagePlayer(3, Vector3.zero);
        // 3 damage takes the last shield and 2 HP, giving 0 shields and HP 12.
        Assert.Equal((0, 12), (GameManager.Shields, GameManager.Hp));
        Engine.Step();
        // Each heart holds 2 HP, so HP 12 out of 14 draws six full hearts and one empty one.
        Assert.Equal(6, All<Image>().Count(i => i.name == "FullHeart(Clone)"));
        Assert.Equal(1, All<Image>().Count(i => i.name == "EmptyHeart(Clone)"));
        GameManager.HealPlayer(1);
        GameManager.HealPlayer(2);
        // 14 + 1 + 2 would be 17, so healing is capped at MaxHp 14.
        Assert.Equal(14, GameManager.Hp);
        GameManager.HealPlayer(2);
        Assert.Equal(14, GameManager.Hp);
        Run(0.3f);
        Assert.Equal(0f, Find<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
    }

    [Fact]
    public void DeathShowsGameOverSlowsTimeAndTurnsTheMusic()
    {
        Hub();
        var music = Find<MusicManager>();
        // 20 damage is more than the 3 shields plus 14 HP.
        GameManager.DamagePlayer(20, Vector3.zero);
        Run(0.5f);
        Assert.NotNull(Find<GameOverScreen>());
        Assert.False(Player.Instance);
        Assert.Equal(0.35f, Time.timeScale);
        Assert.True(music.dead);
        Assert.Equal(0.6f, music.GetComponent<AudioSource>().pitch, 2);
        // No TMP texts are expected to be left active after death.
        Assert.Empty(All<TMPro.TMP_Text>());
        Find<GameOverScreen>().Menu();
        Run(0.5f);
        Assert.NotNull(Find<Menu>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PickupsAreTossedDrawnInAndCollected()
    {
        Hub();
        // At level 3, the two coins below are expected to add 3 in total.
        GameManager.ChangeLevel(3);
        GameManager.Shields = 0;
        // With no shields, the 2 damage lands on HP, giving 12 so the heart pickup has room to
        // heal.
        GameManager.DamagePlayer(2, Vector3.zero);
        Spawn(World.coin, 0.3f, 0);
        Spawn(World.coin, 0, 0.3f);
        Spawn(World.heart, -0.3f, 0);
        var shield = Spawn(World.shieldItem, 0, -0.3f).transform;
        Run(0.2f);
        // The shield item was spawned below the player at y = -0.3, so a positive y shows it was
        // tossed upward.
        Assert.True(shield.position.y > 0);
        Run(0.5f);
        foreach (var item in All<Item>())
        {
            // Standing on each item collects it.
            Teleport(item.transform.position.x, item.transform.position.y);
        }
        Run(0.2f);
        Assert.Equal(3f, GameManager.Coins);
        Assert.Equal("3", GameManager.Instance.coinText.text);
        // The heart adds 2, taking HP from 12 back to 14.
        Assert.Equal(14, GameManager.Hp);
        Assert.Equal(1, GameManager.Shields);
        Assert.Empty(All<Item>());
    }
}
