/*
 * Checks the boss fight from its intro through each attack, hits and stage changes to its death,
 * driving the game with Run's text commands (click, wait, input, show) and Engine.Frame. Private
 * state is read by field name: AIController's stages and cooldown flag, LaserArsenalControl's
 * active and inactive laser lists, and the VisualEffects whose exposed values show colour, radius
 * and shields. Fight gives the first stage one attack and steps frames until it starts, so every
 * later wait counts from that start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.VFX;
using Xunit;
using Attack = AIController.Attack;

public class BossTests : SceneTest
{
    static AIController AI => Menu.Boss.GetComponent<AIController>();
    static LaserArsenalControl Arsenal => Menu.Boss.GetComponent<LaserArsenalControl>();
    /// <summary>
    /// Lasers out of the pool, whether warning or firing; a laser leaves this list when it stops.
    /// </summary>
    static List<LaserControl> FiringLasers => Field<List<LaserControl>>(Arsenal, "_activeLasers");
    static VisualEffect Effect(string name) => Field<VisualEffect>(AI, name);
    static float PlayerHP => Player.GetComponent<Health>().HP;

    /// <summary>Starts the fight with the first stage holding only this attack, and runs it to the attack's start.</summary>
    static void Fight(Attack attack, float cooldown = 30)
    {
        // Replacing States before StartGame leaves the AI only this attack to pick, and the
        // 30-second default cooldown keeps it from starting again during a test's waits.
        Field<List<AIController.Stages>>(AI, "_stages")[0].States = new List<AIController.AttackWithCooldown> { new AIController.AttackWithCooldown { attack = attack, cooldown = cooldown } };
        Run("click Menu StartGame");
        // The cooldown flag turning true marks the frame the attack began, the zero point for
        // later waits.
        while (!Field<bool>(AI, "_isAttackOnCooldown"))
        {
            Engine.Frame();
        }
    }

    [Fact]
    public void IntroFadesThenEnablesInputAndTheAngerZoomsScreamsAndWobbles()
    {
        Run("click Menu StartGame", "wait 1");
        Assert.InRange(Effect("_body").GetVector4("Color").w, 0.3f, 0.8f);
        Run("wait 1.9");
        Assert.False(Object.FindObjectOfType<PlayerInput>().enabled);

        Run("wait 0.15");
        Assert.True(Object.FindObjectOfType<PlayerInput>().enabled);
        Assert.Equal(1, Effect("_body").GetVector4("Color").w);
        Assert.True(Source("Scream").isPlaying);
        int wobbles = 0;
        bool high = false, zoomedIn = false;
        for (int frame = 0; frame < 100; frame++)
        {
            Engine.Frame();
            float radius = Effect("_rotatingParts").GetFloat("Radius");
            // A wobble counts when the radius rises past 2.15 from the low state; high then holds
            // until it drops to 1.9 or below, so a dip that stays above 1.9 is no new wobble.
            // Radii 2.2, 2.0, 2.2 count once; 2.2, 1.8, 2.2 count twice.
            wobbles += !high && radius > 2.15f ? 1 : 0;
            high = radius > 2.15f || (high && radius > 1.9f);
            zoomedIn |= Camera.main.orthographicSize < 3.6f;
        }
        Assert.Equal(3, wobbles);
        Assert.True(zoomedIn);
        Assert.True(Field<bool>(AI, "_isAttackOnCooldown"));
        Run("wait 0.2");
        Assert.Equal(5, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void ShootFiresABulletAtThePlayerAfterEachCooldown()
    {
        Fight(Attack.Shoot, 1);
        Assert.True(Source("BossBasicShot").isPlaying);
        Assert.Equal(new Vector3(-1, 0, 0), Object.FindObjectOfType<Projectile>()._direction);

        // The bullet hits within 0.9 seconds for 1 HP, and by 1.3 seconds the one-second cooldown
        // has passed and a new shot is in flight.
        Run("wait 0.9");
        Assert.Equal(9, PlayerHP);
        Assert.Null(Object.FindObjectOfType<Projectile>());
        Run("wait 0.4");
        Assert.NotNull(Object.FindObjectOfType<Projectile>());
    }

    [Theory]
    [InlineData(Attack.LaserAtPlayer, 0.5f, 1, 1)]
    [InlineData(Attack.LaserAtPlayerFast, 0.4f, 0.5f, 0.6f)]
    [InlineData(Attack.LaserAtPlayerBig, 1.5f, 1.5f, 1.5f)]
    public void LaserAtPlayerWarnsThenFiresItsOwnBeamAndGoesBackToThePool(Attack attack, float width, float warning, float firing)
    {
        // Each row gives the beam width and the warning and firing times; the checks below fall
        // 0.1 seconds before and after the warning's end, e.g. 0.9 and 1.1 seconds for
        // LaserAtPlayer.
        Fight(attack);
        var laser = Assert.Single(FiringLasers);
        Assert.Equal(width, laser.Width);
        Assert.Equal(180, laser.Angle, 2);

        Run("wait " + (warning - 0.1f));
        Assert.Equal(10, PlayerHP);
        Assert.False(Source("Laser").isPlaying);

        Run("wait 0.2");
        Assert.True(Source("Laser").isPlaying);
        Assert.True(PlayerHP < 10);
        Assert.Equal(5.6f + width / 2, laser.Length, 1);

        // The firing phase ended 0.4 seconds ago, e.g. at 2.4 seconds after the start for
        // LaserAtPlayer.
        Run("wait " + (firing + 0.3f));
        Assert.Empty(FiringLasers);
        // All 32 pooled lasers are free again; the pool test below asks for 33, one too many.
        Assert.Equal(32, Field<List<LaserControl>>(Arsenal, "_inactiveLasers").Count);
        Assert.False(Source("Laser").isPlaying);
    }

    [Fact]
    public void ALaserStoppedWhileFiringStopsItsSoundAndGoesBackToThePool()
    {
        Fight(Attack.LaserAtPlayer);
        var laser = Assert.Single(FiringLasers);
        Run("wait 1.2");

        laser.StopShooting();

        Assert.False(Source("Laser").isPlaying);
        Assert.False(laser.GetComponent<VisualEffect>().GetBool("HitAlive"));
        Assert.Empty(FiringLasers);
    }

    [Fact]
    public void SlowFollowTurnsAtTheSpinningSpeed()
    {
        Fight(Attack.LaserAtPlayerSlowFollow);
        var laser = Assert.Single(FiringLasers);

        Run("wait 1");

        Assert.Equal(30, System.Math.Abs(laser.Angle - 180), 0);
    }

    [Fact]
    public void FourSpinningLasersAreEvenlySpaced()
    {
        Fight(Attack.FourSpinningLasers);
        Run("wait 0.5");

        // Adding 360 before % 360 maps negative angles into 0 to 360, e.g. -90 to 270, so sorting
        // gives the order round the circle and each neighbour gap must be 90.
        var angles = FiringLasers.Select(l => (l.Angle + 360) % 360).OrderBy(a => a).ToList();
        Assert.Equal(4, angles.Count);
        Assert.All(angles.Skip(1).Zip(angles, (a, b) => a - b), gap => Assert.Equal(90, gap, 2));
        Assert.Equal(30, System.Math.Abs(FiringLasers[0].RotationSpeed));
    }

    [Fact]
    public void EightSpinningLasersStartTheExplosivesAndFollowThreeSecondsLater()
    {
        Fight(Attack.EightSpinningLasers);
        Assert.NotNull(Object.FindObjectOfType<Explosion>());
        Assert.Empty(FiringLasers);

        Run("wait 3.5");
        Assert.Equal(8, FiringLasers.Count);
        Assert.Equal(20, System.Math.Abs(FiringLasers[0].RotationSpeed));
    }

    [Fact]
    public void ExplosivesSpawnTenExplosionsApart()
    {
        Fight(Attack.Explosives);
        // With Multiline, ^ matches at each line of the show listing, so this counts explosion
        // objects: one at once, ten by 2.3 seconds.
        Assert.Single(Regex.Matches(Run("show"), "^Explosion\\(Clone\\)", RegexOptions.Multiline));
        Run("wait 2.3");
        Assert.Equal(10, Regex.Matches(Run("show"), "^Explosion\\(Clone\\)", RegexOptions.Multiline).Count);
    }

    [Fact]
    public void ExplosionWarnsThenHurtsAndPushesThenLeavesARockThenGoes()
    {
        Menu.Boss.GetComponent<ExplosionSpawner>().SpawnExplosionInRandomArea();
        var explosion = Object.FindObjectOfType<Explosion>();
        explosion.transform.position = new Vector3(3, 2, 0);
        var start = new Vector3(3.3f, 2, 0);
        Player.transform.position = start;

        Run("wait 1.25");
        Assert.Equal(10, PlayerHP);
        Run("wait 0.1");
        Assert.Equal(8, PlayerHP);
        Assert.True(Source("Explosion").isPlaying);

        Run("wait 0.3");
        Assert.True(Player.transform.position.x > start.x + 0.1f);
        Assert.True(Field<Collider2D>(explosion, "_rockCollider").enabled);
        Object.FindObjectOfType<PlayerInput>().enabled = true;
        Player.transform.position = new Vector3(1, 2, 0);
        // At about 6 units a second, as PlayerTests shows, half a second from x = 1 would reach
        // about 4; stopping between 2.1 and 2.21 shows the rock blocks the way.
        Run("input Move 1 0", "wait 0.5");
        Assert.InRange(Player.transform.position.x, 2.1f, 2.21f);

        Run("wait 5");
        // == null on a UnityEngine.Object is true once it is destroyed, so the explosion is gone
        // by 7.15 seconds after spawning.
        Assert.True(explosion == null);
    }

    [Fact]
    public void AnExplosionHurtsOneTargetAtMost()
    {
        Menu.Boss.GetComponent<ExplosionSpawner>().SpawnExplosionInRandomArea();
        var position = Object.FindObjectOfType<Explosion>().transform.position;
        Player.transform.position = position;
        // A second target tagged Player at the same point; both start at 10 HP, so a total of 18
        // means only one took the 2 damage.
        var other = new GameObject("Other") { tag = "Player" };
        other.transform.position = position;
        other.AddComponent<BoxCollider2D>();
        other.AddComponent<Rigidbody2D>();
        var otherHealth = other.AddComponent<Health>();

        Run("wait 2");

        Assert.Equal(18, PlayerHP + otherHealth.HP);
    }

    [Fact]
    public void AHitFlashesTheBodyAndEachQuarterStartsTheNextStage()
    {
        Run("click Menu StartGame", "wait 5", "click Boss TakeDirectDamage 10");
        Assert.True(Effect("_body").GetVector4("Color").x > 0.75f && Effect("_body").GetVector4("Color").z < 0.1f);
        Assert.Equal(9.6f, Effect("_heart").GetFloat("SpawnRate"), 3);
        Run("wait 1.3");
        // Colours are compared by their printed form, so this is as exact as Color.ToString
        // prints.
        Assert.Equal(new Color(0.3f, 0.5f, 1f).ToString(), ((Color)Effect("_body").GetVector4("Color")).ToString());

        // 26 damage in all starts the second stage and 76 the fourth; against the 100 that kills
        // in BossDeathShowsTheWinScreen, these pass one quarter and three quarters of its HP.
        Run("click Boss TakeDirectDamage 16");
        Assert.False(Source("Music1").isPlaying);
        Assert.True(Source("Music2").isPlaying);
        Assert.True(Source("Scream").isPlaying);
        Assert.Equal(6, Effect("_rotatingParts").GetInt("CurrentShields"));
        Assert.Equal(60, Effect("_rotatingParts").GetFloat("Speed"));

        Run("wait 0.2", "click Boss TakeDirectDamage 25", "wait 0.2", "click Boss TakeDirectDamage 25");
        Assert.Equal(new[] { "Music4" }, SoundContainer.ActiveInstance.musicArray.Where(m => m.audioSource.isPlaying).Select(m => m.name));
        Assert.Equal(2, Effect("_rotatingParts").GetInt("CurrentShields"));
        Assert.Equal(240, Effect("_rotatingParts").GetFloat("Speed"));
    }

    [Fact]
    public void BossDeathShowsTheWinScreen()
    {
        Run("click Menu StartGame", "click Boss TakeDirectDamage 100");

        Assert.True(Menu.WinScreen.activeSelf);
    }

    [Fact]
    public void ThePoolRefusesAVolleyLargerThanItsFreeLasers()
    {
        Run("click Menu StartGame");

        // 33 is one more laser than the 32 the pool holds, so the whole volley is refused with
        // null and none is taken out.
        Assert.Null(Arsenal.ShootLasersRegularOffset(33));
        Assert.Empty(FiringLasers);
    }
}
