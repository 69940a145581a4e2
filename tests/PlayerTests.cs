/*
 * Checks the player's movement, aim, shooting, being hit, death and health commands, and in
 * TouchTests the android scene where on-screen sticks move and aim. PlayerInput stays disabled
 * until the boss intro ends, so tests either wait out the intro after StartGame or enable it at
 * once with EnableInput.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.VFX;
using Xunit;

public class PlayerTests : SceneTest
{
    /// <summary>What the boss's intro does at its end.</summary>
    static void EnableInput() => Object.FindObjectOfType<PlayerInput>().enabled = true;

    static Health PlayerHealth => Player.GetComponent<Health>();

    [Fact]
    public void MovesAtItsSpeedStopsAndStaysOnScreen()
    {
        EnableInput();
        Run("input Move 1 0", "wait 1");
        // From x = -6 one second of Move reaches about 0, about 6 units a second; upward movement
        // halts at y = 5, the top edge of an orthographicSize 5 camera at y = 0.
        Assert.InRange(Player.transform.position.x, -0.2f, 0.2f);

        Run("input Move 0 0", "wait 0.5");
        Assert.InRange(Player.transform.position.x, -0.2f, 0.2f);

        Run("input Move 0 1", "wait 2");
        Assert.Equal(5, Player.transform.position.y, 3);
    }

    [Fact]
    public void InputDoesNothingWhilePlayerInputIsDisabled()
    {
        Run("input Move 1 0", "input Shoot 1", "wait 1");

        Assert.Equal(-6, Player.transform.position.x);
        Assert.Null(Object.FindObjectOfType<PlayerBullet>());
    }

    [Fact]
    public void AimsAtTheCursorAndShootsTheBossWhileShootIsHeld()
    {
        // 3.2 seconds is past the intro; Look 960 540 is the middle of the 1920 by 1080 screen,
        // which maps to the camera's x and y of 0.
        Run("click Menu StartGame", "wait 3.2", "input Look 960 540");
        Assert.Equal(Vector3.zero, Field<GameObject>(Player.GetComponent<PlayerController>(), "_cursorObject").transform.position);

        Run("input Shoot 1", "wait 0.1");
        var bullet = Object.FindObjectOfType<Projectile>();
        Assert.Equal(new Vector3(1, 0, 0), bullet._direction);
        Assert.True(Source("PlayerShoot").isPlaying);
        Run("wait 1.05", "input Shoot 0", "wait 1");

        Assert.Equal(90, Menu.Boss.GetComponent<Health>().HP);
        Assert.Null(Object.FindObjectOfType<PlayerBullet>());
    }

    [Fact]
    public void BulletsVanishOnWallsOrAfterTenSeconds()
    {
        EnableInput();
        // Look 0 540 is the left edge, about x = -8.9 for a view 10 × 1920 / 1080 ≈ 17.8 wide; the
        // zero-direction bullet after it goes only at its 10-second limit.
        Run("input Look 0 540", "input Shoot 1", "wait 0.1", "input Shoot 0");
        Assert.NotNull(Object.FindObjectOfType<Projectile>());
        Run("wait 0.5");
        Assert.Null(Object.FindObjectOfType<Projectile>());

        var shooting = Player.GetComponent<ShootingSystem>();
        shooting.SetShootingDirection(Vector2.zero);
        shooting.Shoot();
        Run("wait 9.9");
        Assert.NotNull(Object.FindObjectOfType<Projectile>());
        Run("wait 0.2");
        Assert.Null(Object.FindObjectOfType<Projectile>());
    }

    [Fact]
    public void IsHitWithPauseSoundShakeAndColourThenNotAgainWithinTheWindow()
    {
        var bossGun = Menu.Boss.GetComponent<ShootingSystem>();
        bossGun.SetShootingDirection(new Vector2(-1, 0));
        bossGun.Shoot();
        // Steps at most 120 frames until the hit, then finds the game paused at timeScale 0 for
        // under 0.1 seconds while the camera shakes.
        for (int frame = 0; frame < 120 && PlayerHealth.HP == 10; frame++)
        {
            Engine.Frame();
        }

        Assert.Equal(9, PlayerHealth.HP);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Source("PlayerHit").isPlaying);
        Run("wait 0.05");
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        Run("wait 0.05");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new Color(0.23f, 0.82f, 0.28f).ToString(), ((Color)Player.GetComponent<VisualEffect>().GetVector4("PlayerColor")).ToString());

        bossGun.Shoot();
        Run("wait 0.7");
        Assert.Equal(9, PlayerHealth.HP);
        Assert.Null(Object.FindObjectOfType<Projectile>());
    }

    [Fact]
    public void DeathShowsTheLoseScreen()
    {
        Run("click Player TakeDirectDamage 10");

        Assert.True(Menu.LoseMenu.activeSelf);
    }

    [Fact]
    public void HealthCallsThroughClickShowTheirHP()
    {
        Assert.Contains("HP 7/10", Run("click Player TakeDirectDamage 3", "show"));
        Assert.Contains("HP 9/10", Run("click Player Heal 2", "show"));
        Assert.Contains("HP 5/10", Run("click Player Revive 5", "show"));
        // 10 - 3 = 7, + 2 = 9, Revive sets 5 on the living, and after 1.2 seconds the first damage
        // tick gives 4.
        Assert.Contains("HP 4/10", Run("wait 1.2", "click Player SetDamageOverTimeDealerCount 1", "click Player StartDamageOverTime 1 3 1", "show"));
    }
}

public class TouchTests : SceneTest
{
    public TouchTests() : base(android: true)
    {
        Object.FindObjectOfType<PlayerInput>().enabled = true;
    }

    [Fact]
    public void StickMovesAndTheShootStickAimsAndFires()
    {
        Assert.Null(Object.FindObjectOfType<PlayerController>());
        // Half a second down at about 6 units a second puts y near -3.
        Run("input Move 0 -1", "wait 0.5", "input Move 0 0");
        Assert.InRange(Player.transform.position.y, -3.2f, -2.8f);

        Run("input Shoot 0 2", "wait 0.6");
        Assert.Equal(new Vector3(0, 1, 0), Object.FindObjectOfType<Projectile>()._direction);
        Assert.True(Source("PlayerShoot").isPlaying);

        Run("input Shoot 0 0", "wait 1");
        Assert.Null(Object.FindObjectOfType<Projectile>());
    }
}
