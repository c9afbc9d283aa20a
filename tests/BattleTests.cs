/*
 * Drives the player's tank in the Level1 scene and checks what the game code makes of saved
 * upgrades, skills and input. Start reopens the scene with only the given PlayerPrefs entries and
 * waits 0.1 s so that start-up code can read them. Tests then feed host commands (stick, touch,
 * call, wait) and read tank fields, scene objects and the printed log. Calling Start again
 * mid-test reloads the scene and begins a new log, so later checks see only the new run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    static TankController Tank
    {
        get { return Play.Get<TankController>("PlayerTank"); }
    }

    static TankController Start(params string[] savedState)
    {
        Play.Open("Level1", savedState);
        Play.Run("wait 0.1");
        return Tank;
    }

    /// <summary>
    /// Turns the local forward axis (0, 0, 1) into world space, so a body turned toward +x gives
    /// (1, 0, 0).
    /// </summary>
    static Vector3 Facing(Component c)
    {
        return c.transform.TransformDirection(Vector3.forward);
    }

    [Fact]
    public void OwnedUpgradesForThisTankApplyAtStart()
    {
        // All entries but the last name this tank type, and the _HeavyTank entry is expected to
        // change nothing checked here.
        TankController tank = Start("Upgrade_Health_LightTank=1", "Upgrade_HeavyHealth_LightTank=1", "Upgrade_Speed_LightTank=1",
            "Upgrade_HeavyShell_LightTank=1", "Upgrade_AutoFireCount_LightTank=1", "Upgrade_MineCount_LightTank=1", "Upgrade_Armor_LightTank=1",
            "Upgrade_HeavyHealth_HeavyTank=1");
        // An unupgraded tank has 3 lives (see RepairRefillsUpToTheMaximum), so 4 shows that the
        // health upgrades raised both the maximum and the current value.
        Assert.Equal((4, 4), (tank.livesMax, tank.lifes));
        Assert.Equal(220, tank.tankMoveSpeed, 3);
        Assert.Equal("HeavyShell", tank.cannon.bulletPrefab.name);
        Assert.Equal(2, tank.cannon.fireCount);
        Assert.Equal(3, Play.Get<AutoCannon>("MissileTurret").fireCount);
        Assert.NotNull(GameObject.Find("ArmorPlates"));
    }

    [Fact]
    public void AutoWeaponUpgradeFollowsItsTarget()
    {
        Start("Upgrade_BouncingRockets_LightTank=1");
        // RocketTurret and MissileTurret are separate AutoCannons: the bouncing upgrade fills only
        // RocketTurret and leaves MissileTurret without a prefab until the Rockets upgrade is
        // owned.
        Assert.Equal("BouncingRocket", Play.Get<AutoCannon>("RocketTurret").bulletPrefab.name);
        Assert.Null(Play.Get<AutoCannon>("MissileTurret").bulletPrefab);

        Start("Upgrade_Rockets_LightTank=1");
        Assert.NotNull(Play.Get<AutoCannon>("MissileTurret").bulletPrefab);
    }

    [Fact]
    public void SceneWithoutShopStopsTheStart()
    {
        Play.Open("Level1", "Upgrade_Health_LightTank=1", "Skill_Armor=1");
        // Shop is destroyed after the load but before the first wait, so start-up code finds none,
        // the armor skill never applies and the factor stays 1.
        Object.Destroy(GameObject.Find("Shop"));
        Play.Run("wait 0.1");
        Assert.Contains("shop is null", Play.Printed);
        Assert.Equal(1, Tank.damageOnArmorFactor);
    }

    [Fact]
    public void StoredSkillLevelsRaiseTheTank()
    {
        TankController tank = Start("Skill_Firepower=1", "Skill_Speed=1", "Skill_ReloadSpeed=2", "Skill_BlastFirepower=3", "Skill_Armor=2",
            "Skill_Vampire=1", "Skill_CriticalDamage=1", "Skill_ActiveProtection=3", "Skill_ActiveRepair=2");
        // The expected values step 0.1 per level: firepower 1 gives 1.1, reload 2 gives 1 - 0.2 =
        // 0.8, and blast firepower 3 gives 1.3.
        Assert.Equal((1.1f, 0.8f, 1.3f), (tank.cannon.FirepowerAddive, tank.cannon.ReloadAddive, tank.cannon.BlastRangeFactor));
        Assert.Equal((220f, 1.1f), (tank.tankMoveSpeed, tank.vampireFactor));
        Assert.Equal((3, 0.2f), (Play.Get<ActivePRO>("PlayerTank").ammo, Play.Get<ActiveRepair>("PlayerTank").repairForce));
        // Critical damage raises the cannon's and the tank's critical factor, not the damage taken.
        Assert.Equal((1.1f, 1.1f, 0.8f), (tank.cannon.CriticalFactor, tank.criticalDamageFactor, tank.damageOnArmorFactor));

        tank = Start("Skill_CriticalDamage=0");
        Assert.Equal(0, tank.cannon.CriticalFactor);
    }

    [Fact]
    public void LeftStickTurnsAndMovesTheTankAndTheCameraFollows()
    {
        TankController tank = Start();
        Play.Run("stick left 1 0", "wait 1", "stick left 0 0");
        Assert.InRange(tank.transform.position.x, 3.8f, 4.2f);
        Assert.Equal(1, Facing(tank.body).x, 2);
        Assert.Equal(tank.transform.position.x, Camera.main.transform.position.x, 3);
    }

    [Fact]
    public void NoDrivingBeforeTheGameStartsWhileBlockedOrDead()
    {
        TankController tank = Start();
        Play.Get<Gameplay>("Gameplay").gameState = Gameplay.GameState.None;
        Play.Run("stick left 0 1", "wait 0.5");
        Assert.Equal(Vector3.zero, tank.transform.position);

        Play.Get<Gameplay>("Gameplay").gameState = Gameplay.GameState.Playing;
        tank.BlockedControl = true;
        Play.Run("stick left 0 1", "wait 0.5");
        Assert.Equal(Vector3.zero, tank.transform.position);

        tank.BlockedControl = false;
        // AddDamage 3 takes all 3 starting lives. The stick is released first, so any later motion
        // could only come from the push made while the tank is dead.
        Play.Run("stick left 0 0", "call PlayerTank AddDamage 3 false", "stick left 0 1", "wait 0.5");
        Assert.Equal(Vector3.zero, tank.transform.position);
    }

    [Fact]
    public void TouchFiresTheCannonAtTheGroundPoint()
    {
        TankController tank = Start();
        // Touch coordinates map to the ground as x and z, as the mortar case shows, so touch 0 -10
        // aims at (0, 0, -10) and turns the cannon toward -z.
        Play.Run("touch 0 -10", "wait 0.1");
        Assert.Contains("PlayerTank fires 1 projectile(s)", Play.Printed);
        Assert.Equal(-1, Facing(tank.cannon).z, 2);

        // A touch on a joystick never fires; a mortar fires at the touched point.
        tank = Start();
        tank.cannon.bulletType = Cannon.BulletType.MortarBomb;
        Play.Run("touch -90 -90", "wait 0.1");
        Assert.DoesNotContain("fires", Play.Printed);
        Play.Run("touch 5 10", "wait 0.1");
        Assert.Contains("Mortar fires at (5, 0, 10)", Play.Printed);
    }

    [Fact]
    public void TwoSticksAimAndAutoAimFiresAtEnemyAhead()
    {
        TankController tank = Start("control_type=2");
        Play.Run("wait 0.3");
        Assert.Contains("PlayerTank fires", Play.Printed);
        Play.Run("stick right -1 0", "wait 0.5");
        Assert.Equal(-1, Facing(tank.cannon).x, 2);

        // An enemy beyond the mask's numeric value (256) is still in reach.
        Start("control_type=2");
        // Enemy is at index 8 of the LayerMask table, so its mask is 1 << 8 = 256, and the target
        // at z = 300 lies past that number.
        GameObject.Find("Target").transform.position = new Vector3(0, 0, 300);
        Play.Run("wait 0.3");
        Assert.Contains("PlayerTank fires", Play.Printed);

        Start();
        Assert.Null(GameObject.Find("JoystickRight"));
    }

    [Fact]
    public void DamageFollowsArmorAndZeroLivesExplodeAndLose()
    {
        TankController tank = Start("Skill_Armor=2");
        // Armor 2 scales the damage by 0.8: 3 - 1 × 0.8 = 2.2, and the HUD shows -0.8 in yellow.
        Play.Run("call PlayerTank AddDamage 1 true");
        Assert.Equal(2.2f, tank.lifes, 3);
        Assert.Contains("HUD text \"-0.8\" over Body, RGBA(1, 1, 0, 1), size 24", Play.Printed);

        // The extra 5 damage kills the tank. By 1.4 s it is hidden and exploding but not yet lost,
        // by 1.6 s the loss is printed, and by 2.1 s the explosion is gone.
        Play.Run("call PlayerTank AddDamage 5 false", "wait 1.4");
        Assert.False(tank.body.GetComponent<Collider>().enabled);
        Assert.All(tank.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
        Assert.True(tank.audio.isPlaying);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.DoesNotContain("Game over", Play.Printed);
        Play.Run("wait 0.2");
        Assert.Contains("Game over: lost", Play.Printed);
        Play.Run("wait 0.5");
        Assert.Null(GameObject.Find("Explosion(Clone)"));
    }

    [Fact]
    public void RepairRefillsUpToTheMaximum()
    {
        TankController tank = Start();
        // 3 - 2 + 0.5 = 1.5. A repair of 5 stops at the maximum of 3, and RepairTank with no
        // amount refills from 1 to 3.
        Play.Run("call PlayerTank AddDamage 2 false", "call PlayerTank RepairTank 0.5");
        Assert.Equal(1.5f, tank.lifes);
        Play.Run("call PlayerTank RepairTank 5");
        Assert.Equal(3, tank.lifes);
        Play.Run("call PlayerTank AddDamage 2 false", "call PlayerTank RepairTank");
        Assert.Equal(3, tank.lifes);
    }

    [Fact]
    public void HealthBarEasesAndTurnsRedAtFortyPercent()
    {
        TankController tank = Start();
        Assert.Equal("3 / <color=green>3</color>", Play.Get<Text>("PlayerHealth").text);
        // 2 of 5 is 0.4, the red threshold. The slider eases down from 1, so after 0.1 s it is
        // still between the two values and reaches 0.4 about a second later; 3 of 5 turns it white
        // again.
        tank.livesMax = 5;
        tank.lifes = 2;
        Play.Run("wait 0.1");
        Assert.InRange(Play.Get<Slider>("Healthbar").value, 0.41f, 0.99f);
        Assert.Equal("<color=red>2</color> / <color=green>5</color>", Play.Get<Text>("PlayerHealth").text);
        Assert.Equal(Color.red, Play.Get<Image>("Healthbar").color);
        Play.Run("wait 1");
        Assert.Equal(0.4f, Play.Get<Slider>("Healthbar").value, 2);

        tank.lifes = 3;
        Play.Run("wait 0.1");
        Assert.Equal(Color.white, Play.Get<Image>("Healthbar").color);
    }
}
