/*
 * Checks Health's rules on a lone target: the hit window, its events, healing, death and revive,
 * damage over time, and the HP limits with the flags that lift them. The constructor resets
 * Engine, adds Health to a new GameObject and runs one frame so Start gives it 10 HP before any
 * test acts. Inspector values are set by field name through Scenes.With before that frame, and
 * Engine.Run advances time so the hit window and damage ticks move on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Health on a GameObject of its own, its Start and coroutines run by the player loop.</summary>
public class HealthTests
{
    readonly Health _health;

    public HealthTests()
    {
        Engine.Reset();
        _health = new GameObject("Target").AddComponent<Health>();
        Engine.Frame();
    }

    void SetHitWindow(float seconds)
    {
        Scenes.With(_health, ("_damagedInvulnerabilityTime", seconds));
    }

    /// <summary>A second Health with these inspector values, started by the next frame.</summary>
    static Health Configured(params (string name, object value)[] fields)
    {
        // The values go in before Engine.Frame so Start sees them; _startHP 6 gives 6 HP in the
        // next test.
        var health = Scenes.With(new GameObject("Configured").AddComponent<Health>(), fields);
        Engine.Frame();
        return health;
    }

    [Fact]
    public void StartsAtTheStartHPSetInTheInspector()
    {
        Assert.Equal(6, Configured(("_startHP", 6f)).HP);
    }

    [Fact]
    public void DirectDamageRaisesBothEventsWithTheHP()
    {
        var reported = new List<string>();
        _health.Events._DamageTakenEvents.OnDamagedAny.AddListener(d => reported.Add("any " + d.OldHealth + ">" + d.NewHealth));
        _health.Events._DamageTakenEvents.OnDamagedByDirectHit.AddListener(d => reported.Add("direct " + d.DamageTaken));

        Assert.True(_health.TakeDirectDamage(3));

        Assert.Equal(7, _health.HP);
        // 10 - 3 = 7, and OnDamagedAny is heard before OnDamagedByDirectHit.
        Assert.Equal(new[] { "any 10>7", "direct 3" }, reported);
    }

    [Fact]
    public void HitWindowRefusesASecondHitUntilItHasPassed()
    {
        _health.TakeDirectDamage(1);
        // The default window ends between 0.9 and 1.1 seconds, and the refused hit does not
        // restart it, so at 1.1 the second hit lands: 10 - 1 - 1 = 8.
        Engine.Run(0.9f);
        Assert.False(_health.TakeDirectDamage(1));

        Engine.Run(0.2f);
        Assert.True(_health.TakeDirectDamage(1));
        Assert.Equal(8, _health.HP);
    }

    [Fact]
    public void HealAddsHPAndReportsIt()
    {
        float healed = 0;
        _health.Events._HealRecieved.OnHealed.AddListener(h => healed = h.HealRecieved);
        _health.TakeDirectDamage(5);

        _health.Heal(2);

        Assert.Equal(7, _health.HP);
        Assert.Equal(2, healed);
    }

    [Fact]
    public void DeathRaisesOnDiedOnceAndReviveBringsItBack()
    {
        int died = 0;
        _health.Events._DamageTakenEvents.OnDied.AddListener(_ => died++);
        _health.TakeDirectDamage(10);
        // 1.1 seconds clears the hit window, so this refusal comes from death alone.
        Engine.Run(1.1f);

        Assert.False(_health.TakeDirectDamage(1));
        Assert.Equal(1, died);

        _health.Revive(5);
        Assert.Equal(5, _health.HP);
        Assert.True(_health.TakeDirectDamage(1));
    }

    [Fact]
    public void DeathWithDamageOnDeathAllowedStillMarksItDeadOnce()
    {
        int died = 0;
        _health.Events._DamageTakenEvents.OnDied.AddListener(_ => died++);
        _health.DisableDamageOnDeath = false;

        _health.TakeDirectDamage(10);
        Engine.Run(1.1f);
        // The hit on the dead is accepted, yet HP stays at 0, the heal of 4 changes nothing and
        // OnDied stays at one.
        Assert.True(_health.TakeDirectDamage(1));
        _health.Heal(4);

        Assert.Equal(1, died);
        Assert.Equal(0, _health.HP);
    }

    [Fact]
    public void DamageOverTimeTicksOnItsPeriod()
    {
        SetHitWindow(0.5f);
        _health.SetDamageOverTimeDealerCount(1);

        // With the window cut to 0.5 seconds, ticks land at once (9), about a second later (8),
        // and stop at 7 after three.
        _health.StartDamageOverTime(1, 3, 1);
        Assert.Equal(9, _health.HP);
        Engine.Run(1.05f);
        Assert.Equal(8, _health.HP);
        Engine.Run(3);
        Assert.Equal(7, _health.HP);
    }

    [Fact]
    public void DealersAndTheirEventsSetInTheInspectorWorkInABuiltGame()
    {
        int ticks = 0;
        var onDamageOverTime = new UnityEvent();
        onDamageOverTime.AddListener(() => ticks++);
        var health = Configured(("DamageOverTimeDealersCount", 1), ("_onDamageOverTime", new[] { onDamageOverTime }),
            ("_onDamageOverTimeStarted", new[] { new UnityEvent() }), ("_onDamageOverTimeStopped", new[] { new UnityEvent() }));

        // Set up as a built game would be, the first tick both hurts and raises the dealer's
        // _onDamageOverTime event.
        health.StartDamageOverTime(1, 1, 1);

        Assert.Equal(9, health.HP);
        Assert.Equal(1, ticks);
    }

    [Fact]
    public void NegativeDamageAndHealAreRefusedUnlessAllowed()
    {
        _health.TakeDirectDamage(4);
        Engine.Run(1.1f);
        // From 6 HP negative damage and heal are refused; once allowed, -2 damage gives 8 and a -1
        // heal 7, with no wait since the refusal opened no window.
        Assert.False(_health.TakeDirectDamage(-2));
        _health.Heal(-2);
        Assert.Equal(6, _health.HP);

        _health.AllowNegativeDamage = true;
        _health.AllowNegativeHeal = true;
        Assert.True(_health.TakeDirectDamage(-2));
        _health.Heal(-1);
        Assert.Equal(7, _health.HP);
    }

    [Fact]
    public void InvulnerabilityRefusesDamage()
    {
        _health.Invulnerability = true;

        Assert.False(_health.TakeDirectDamage(3));
        Assert.Equal(10, _health.HP);
    }

    [Fact]
    public void HPStaysWithinZeroAndMaxHPUnlessAllowed()
    {
        _health.SetHP(15);
        Assert.Equal(10, _health.HP);
        _health.SetHP(-3);
        Assert.Equal(0, _health.HP);

        _health.AllowHPOverflow = true;
        _health.AllowNegativeHP = true;
        _health.SetHP(15);
        Assert.Equal(15, _health.HP);
        _health.SetHP(-3);
        Assert.Equal(-3, _health.HP);

        _health.SetHP(15);
        _health.AllowHPOverflow = false;
        // Turning overflow off while HP is 15 brings it back to 10 without another SetHP.
        Assert.Equal(10, _health.HP);
    }

    [Fact]
    public void HealOnTheDeadNeedsReviveFromHealAndRevivesIt()
    {
        bool revived = false;
        _health.Events._HealRecieved.OnRevived.AddListener(_ => revived = true);
        _health.TakeDirectDamage(10);
        // A heal on the dead is refused until healing on death and ReviveFromHeal are both
        // allowed; then 4 revives to 4 and raises OnRevived.
        _health.Heal(4);
        Assert.Equal(0, _health.HP);

        _health.DisableHealOnDeath = false;
        _health.ReviveFromHeal = true;
        _health.Heal(4);
        Assert.Equal(4, _health.HP);
        Assert.True(revived);
        Engine.Run(1.1f);
        Assert.True(_health.TakeDirectDamage(1));
    }

    [Fact]
    public void DamageOverTimeOnAMissingDealerDoesNothing()
    {
        // Dealer 0 is asked for while no dealer count was set, and HP stays 10.
        _health.StartDamageOverTime(1, 3, 1, null, 0);
        Engine.Run(1);

        Assert.Equal(10, _health.HP);
    }
}
