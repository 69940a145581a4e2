/*
 * Tracks one object's hit points and turns damage, healing, revival and death into UnityEvents
 * that can be wired in the inspector. HP writes pass through GetHPFromLogic, which clamps against
 * MaxHP and the bound flags, and toggling either bound flag re-clamps the current value. Direct
 * and timed damage both go through one routine. It checks death, sign, invulnerability and a short
 * post-hit lockout before it lowers HP, raises events and possibly marks death. Heals check the
 * same dead state and may clear it. Timed damage runs per-slot coroutines, and their parallel
 * arrays are resized from an inspector count in Start and whenever the inspector validates.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour
{
    [Header("Health")]
    [SerializeField] float _maxHP = 10;
    [SerializeField] float _startHP = 10;
    /// <summary>
    /// Set by each successful hit and cleared by a coroutine after _damagedInvulnerabilityTime;
    /// while it is true, every damage call returns false without touching HP.
    /// </summary>
    private bool _damagedRecently;
    /// <summary>
    /// Seconds during which further damage is refused after any successful hit; direct hits and
    /// timed ticks share this one lockout.
    /// </summary>
    [SerializeField] float _damagedInvulnerabilityTime = 1.0f;
    // Place to store test functions
    public bool testFunction;

    // Event Classes
    #region EventClasses
    [field: SerializeField]
    public _Events Events { get; private set; } = new();
    /// <summary>
    /// Nested containers keep the events grouped in the inspector; each event is serialized through
    /// its backing field, so listeners wired in the editor persist while code can add or remove
    /// listeners but not replace the event.
    /// </summary>
    [Serializable]
    public class _Events
    {
        [Serializable]
        public class DamageTaken
        {
            [field: SerializeField]
            public UnityEvent<DamageInfo> OnDamagedAny { get; private set; } = new();
            [field: SerializeField]
            public UnityEvent<DamageInfo> OnDamagedByDirectHit { get; private set; } = new();
            /// <summary>
            /// The int argument is the index of the timed-damage slot whose tick caused the hit.
            /// </summary>
            [field: SerializeField]
            public UnityEvent<DamageInfo, int> OnDamagedByOverTime { get; private set; } = new();
            [field: SerializeField]
            public UnityEvent<DamageInfo, int> OnDamagedByOverTimeStackableDamage { get; private set; } = new();
            [field: SerializeField]
            public UnityEvent<DamageInfo, int> OnDamagedByOverTimeStackableCount { get; private set; } = new();
            /// <summary>
            /// Raised only on the transition into death, carrying the info of the hit that caused
            /// it.
            /// </summary>
            [field: SerializeField]
            public UnityEvent<DamageInfo> OnDied { get; private set; } = new();
        }
        [Serializable]
        public class HealRecieved
        {
            [field: SerializeField]
            public UnityEvent<HealInfo> OnHealed { get; private set; } = new();
            /// <summary>
            /// Raised when a heal lands on a dead object and on every Revive call that passes its
            /// flag check, after any OnHealed.
            /// </summary>
            [field: SerializeField]
            public UnityEvent<RevivalInfo> OnRevived { get; private set; } = new();
        }

        [field: SerializeField]
        public DamageTaken _DamageTakenEvents { get; private set; } = new();
        [field: SerializeField]
        public HealRecieved _HealRecieved { get; private set; } = new();
    }
    /// <summary>
    /// Behaviour switches kept in one serialized block and exposed through the public properties
    /// below; the clamp in GetHPFromLogic and the guards in the damage and heal paths read the
    /// fields directly.
    /// </summary>
    [Serializable]
    private class Flags
    {
        [Header("Disable functions on death")]
        [SerializeField]
        [Tooltip("Disables TakeDamage functionality on death, stoping taking damage and its related events")]
        public bool DisableDamageOnDeath = true;
        [SerializeField]
        [Tooltip("Disables Heal functionality on death, stoping healing, its related events as well as possible revive on heal.")]
        public bool DisableHealOnDeath = true;

        [Header("Negative")]
        [SerializeField]
        public bool AllowNegativeDamage;
        [SerializeField]
        public bool AllowNegativeHeal;

        [Header("Disable functions at will")]
        [SerializeField]
        public bool Invulnerability;
        [SerializeField]
        public bool DisableHealing;

        [Header("Health bounds")]
        [SerializeField]
        public bool AllowHPOverflow;
        [SerializeField]
        public bool AllowNegativeHP;

        [Header("Revive")]
        [SerializeField]
        public bool AllowRevive = true;
        [SerializeField]
        public bool ReviveFromHeal;
    }
    /// <summary>
    /// Read-only snapshot passed to damage listeners. DamageTaken is the requested amount, not the
    /// clamped change: with HP 3 and damage 7 it holds 7, while OldHealth is 3 and NewHealth is 0
    /// when negative HP is disallowed.
    /// </summary>
    public class DamageInfo
    {
        public Health HitComponent { get; private set; }
        public GameObject Attacker { get; private set; }
        public float DamageTaken { get; private set; }
        public float OldHealth { get; private set; }
        public float NewHealth { get; private set; }

        public DamageInfo(Health hitComponent, GameObject attacker, float damageTaken, float oldHealth, float newHealth)
        {
            HitComponent = hitComponent;
            Attacker = attacker;
            DamageTaken = damageTaken;
            OldHealth = oldHealth;
            NewHealth = newHealth;
        }
    }
    /// <summary>
    /// HealRecieved is likewise the requested heal: at HP 9 of 10, a heal of 5 reports 5 with
    /// NewHealth 10 unless overflow is allowed.
    /// </summary>
    public class HealInfo
    {
        public Health HealedComponent { get; private set; }
        public GameObject Healer { get; private set; }
        public float HealRecieved { get; private set; }
        public float OldHealth { get; private set; }
        public float NewHealth { get; private set; }

        public HealInfo(Health healedComponent, GameObject healer, float healRecieved, float oldHealth, float newHealth)
        {
            HealedComponent = healedComponent;
            Healer = healer;
            HealRecieved = healRecieved;
            OldHealth = oldHealth;
            NewHealth = newHealth;
        }
    }
    /// <summary>
    /// OldHealth is HP before the heal or revive value was applied, and NewHealth is the clamped
    /// result.
    /// </summary>
    public class RevivalInfo
    {
        public Health HealedComponent { get; private set; }
        public GameObject Reviver { get; private set; }
        public float OldHealth { get; private set; }
        public float NewHealth { get; private set; }

        public RevivalInfo(Health healedComponent, GameObject reviver, float oldHealth, float newHealth)
        {
            HealedComponent = healedComponent;
            Reviver = reviver;
            OldHealth = oldHealth;
            NewHealth = newHealth;
        }
    }
    #endregion

    // Debug
    [Header("Debug")]
    [SerializeField]
    private bool _debugLog;
    /// <summary>
    /// Runs from OnValidate when the testFunction box is ticked; it applies 7 damage and then a 5
    /// heal through the public paths, so every guard and event behaves as it does during play.
    /// </summary>
    private void DoTestFunction()
    {
        TakeDirectDamage(7f);
        Heal(5f);
    }

    private void Update()
    {

    }

    #region Properties
    [Space]
    [SerializeField]
    private Flags _flags = new();
    /// <summary>
    /// Clamped on write against the current MaxHP and bound flags, so with MaxHP 10 and overflow
    /// off, setting 15 stores 10.
    /// </summary>
    public float StartHP
    {
        get { return _startHP; }
        set
        {
            _startHP = GetHPFromLogic(value);
        }
    }

    public bool DisableDamageOnDeath
    {
        get { return _flags.DisableDamageOnDeath; }
        set { _flags.DisableDamageOnDeath = value; }
    }

    public bool DisableHealOnDeath
    {
        get { return _flags.DisableHealOnDeath; }
        set { _flags.DisableHealOnDeath = value; }
    }

    public bool AllowNegativeDamage
    {
        get { return _flags.AllowNegativeDamage; }
        set { _flags.AllowNegativeDamage = value; }
    }

    public bool AllowNegativeHeal
    {
        get { return _flags.AllowNegativeHeal; }
        set { _flags.AllowNegativeHeal = value; }
    }

    public bool Invulnerability
    {
        get { return _flags.Invulnerability; }
        set { _flags.Invulnerability = value; }
    }

    public bool DisableHealing
    {
        get { return _flags.DisableHealing; }
        set { _flags.DisableHealing = value; }
    }

    public bool AllowHPOverflow
    {
        get { return _flags.AllowHPOverflow; }

        set
        {
            _flags.AllowHPOverflow = value;
            // Re-applying the clamp makes the flag act on the current HP at once: turning overflow
            // off at 14 of 10 drops HP to 10.
            SetHP(HP);
        }
    }

    public bool AllowNegativeHP
    {
        get { return _flags.AllowNegativeHP; }

        set
        {
            _flags.AllowNegativeHP = value;
            // Turning negative HP off while HP is -3 raises it to 0; this neither marks death nor
            // raises any event.
            SetHP(HP);
        }
    }

    public bool AllowRevive
    {
        get { return _flags.AllowRevive; }
        set { _flags.AllowRevive = value; }
    }

    public bool ReviveFromHeal
    {
        get { return _flags.ReviveFromHeal; }
        set { _flags.ReviveFromHeal = value; }
    }

    /// <summary>
    /// Holds 1 only until Start replaces it with StartHP.
    /// </summary>
    float _hp = 1;
    public float HP
    {
        get
        {
            return _hp;
        }
    }
    /// <summary>
    /// Writes through the clamp without raising events or changing the dead state, so it can move a
    /// dead object above zero without a revive.
    /// </summary>
    public void SetHP(float HP)
    {
        _hp = GetHPFromLogic(HP);
    }
    /// <summary>
    /// Below zero the value becomes 0 unless AllowNegativeHP is set; above MaxHP it becomes MaxHP
    /// unless AllowHPOverflow is set. With MaxHP 10, -3 gives 0, 12 gives 10 and 6 stays 6.
    /// </summary>
    float GetHPFromLogic(float HP)
    {
        float modifierHP = HP;

        if (modifierHP < 0)
        {
            if (!_flags.AllowNegativeHP)
            {
                modifierHP = 0;
            }
        }
        else if (modifierHP > MaxHP)
        {
            if (!_flags.AllowHPOverflow)
            {
                modifierHP = MaxHP;
            }
        }

        return modifierHP;
    }

    public float MaxHP
    {
        get { return _maxHP; }
        set
        {
            // A negative maximum is stored as 0.
            _maxHP = Mathf.Max(value, 0);

            // With overflow disallowed, current HP is lowered to at most the new value; raising
            // the maximum never raises HP.
            if (!_flags.AllowHPOverflow)
            {
                _hp = Math.Min(value, _hp);
            }
        }
    }

    public void ResetHP()
    {
        SetHP(MaxHP);
    }
    public void ResetHPToStartHP()
    {
        SetHP(_startHP);
    }
    /// <summary>
    /// The maximum is set first so that ResetHP fills to the new value.
    /// </summary>
    public void SetMaxHPResetHP(float maxHP)
    {
        MaxHP = maxHP;
        ResetHP();
    }

    /// <summary>
    /// percentage is a fraction of the new maximum: 20 and 0.5 give 10 HP, and 1.5 gives 30, which
    /// is clamped to 20 unless overflow is allowed.
    /// </summary>
    public void SetMaxHPResetHP(float maxHP, float percentage)
    {
        MaxHP = maxHP;
        SetHP(MaxHP * percentage);
    }
    #endregion

    #region UNITY_FUNCTIONS
    /// <summary>
    /// Starts at StartHP, with the dealer count set in the inspector.
    /// </summary>
    void Start()
    {
        ResetHPToStartHP();
        SetDamageOverTimeDealerCount(DamageOverTimeDealersCount);
    }

    /// <summary>
    /// A dead object is healed only when healing on death is enabled and both AllowRevive and
    /// ReviveFromHeal are set, and the heal then revives it.
    /// </summary>
    public void Heal(float heal, GameObject healer = null)
    {
        if (_isDead)
        {
            if (_flags.DisableHealOnDeath)
            {
                return;
            }

            if (!_flags.AllowRevive)
            {
                return;
            }

            if (!_flags.ReviveFromHeal)
            {
                return;
            }
        }

        // When negative heals are allowed they pass through and lower HP without raising damage
        // events or running a death check. DisableHealing is checked after the dead gate, so it
        // blocks revival by heal as well.
        if (!_flags.AllowNegativeHeal && heal < 0)
        {
            return;
        }

        if (_flags.DisableHealing)
        {
            return;
        }

        // OnHealed fires before the revive, so listeners see the heal first; the revive then
        // follows whenever the object was dead on entry, whatever HP the heal produced.
        var oldHP = _hp;
        SetHP(HP + heal);
        InvokeOnHealEventsAndActions(healer, oldHP, heal);
        if (_isDead)
        {
            ReviveInternal(new RevivalInfo(this, healer, oldHP, HP));
        }
    }
    /// <summary>
    /// Only AllowRevive is checked; the dead state, DisableHealing and DisableHealOnDeath are not.
    /// Calling it on a living object still sets HP and raises OnRevived.
    /// </summary>
    public void Revive(float newHP, GameObject reviver = null)
    {
        if (!_flags.AllowRevive)
        {
            return;
        }

        var oldHP = _hp;
        SetHP(newHP);

        ReviveInternal(new RevivalInfo(this, reviver, oldHP, HP));
    }
    HealInfo InvokeOnHealEventsAndActions(GameObject healer, float oldHP, float heal)
    {
        HealInfo healInfo = new HealInfo
        (
            this,
            healer,
            heal,
            oldHP,
            _hp
        );

        Events._HealRecieved.OnHealed.Invoke(healInfo);
        return healInfo;
    }
    /// <summary>
    /// Listeners run while _isDead is still true; the flag clears only after they return.
    /// </summary>
    void ReviveInternal(RevivalInfo reviveInfo)
    {
        if (_debugLog)
        {
            Debug.Log(this.gameObject.name + " has died!");
        }

        Events._HealRecieved.OnRevived.Invoke(reviveInfo);

        _isDead = false;
    }

    /// <summary>
    /// Set only by Die and cleared only by ReviveInternal; the heal and damage guards read this
    /// flag, not HP, to decide deadness.
    /// </summary>
    bool _isDead;

    /// <summary>
    /// Returns false when any guard refuses the hit; the lambda raises the direct-hit event right
    /// after OnDamagedAny.
    /// </summary>
    public bool TakeDirectDamage(float damage, GameObject attacker = null)
    {
        return TakeDamageInternal(damage, damageInfo =>
            Events._DamageTakenEvents.OnDamagedByDirectHit.Invoke(damageInfo), attacker);
    }
    /// <summary>
    /// The guards run in order, and each refusal leaves HP, events and the lockout untouched.
    /// Allowed negative damage raises HP along the same path and still raises damage events and
    /// starts the lockout. For example, with HP 10 and damage 4, OnDamagedAny and the caller's
    /// event see 10 → 6, and further damage is refused for _damagedInvulnerabilityTime seconds.
    /// </summary>
    bool TakeDamageInternal(float damage, Action<DamageInfo> invokeEvent, GameObject attacker = null)
    {
        // Do logic on can damage based on parameters
        if (_flags.DisableDamageOnDeath && _isDead)
        {
            return false;
        }

        if (!_flags.AllowNegativeDamage && damage < 0)
        {
            return false;
        }

        if (_flags.Invulnerability)
        {
            return false;
        }

        if (_damagedRecently)
        {
            return false;
        }

        float oldHP = _hp;
        SetHP(HP - damage);

        if (_debugLog)
        {
            Debug.Log(this.gameObject.name + " has taken " + damage + " damage" + (attacker != null ? " from " + attacker.name : "") + ". Old HP: " + oldHP + ". New HP: " + _hp + ".");
        }

        DamageInfo damageInfo = new(this, attacker, damage, oldHP, _hp);
        Events._DamageTakenEvents.OnDamagedAny.Invoke(damageInfo);
        invokeEvent(damageInfo);

        if (HP <= 0)
        {
            // Die runs on every hit that leaves HP at or below 0, so a hit after death can run it
            // again; only the first marks the object dead and raises OnDied.
            Die(damageInfo);
        }

        // Set on every successful hit, killing blows included; only one clearing coroutine runs at
        // a time, because the flag blocks further hits until it clears.
        _damagedRecently = true;
        StartCoroutine(WaitForDamageRecently());

        return true;
    }
    IEnumerator WaitForDamageRecently()
    {
        yield return new WaitForSeconds(_damagedInvulnerabilityTime);
        _damagedRecently = false;
    }

    void Die(DamageInfo damageInfo)
    {
        if (_debugLog)
        {
            Debug.Log(this.gameObject.name + " has died!");
        }

        // Death is recorded, and OnDied raised, once until a revive.
        if (!_isDead)
        {
            Events._DamageTakenEvents.OnDied.Invoke(damageInfo);

            _isDead = true;
        }
    }
    #endregion
    #region Damage Over Time and Stackables
    [Header("Damage over time")]
    [SerializeField]
    int DamageOverTimeDealersCount;
    /// <summary>
    /// Current length of the four timed-damage arrays; the helper compares new counts against this
    /// value, and StartDamageOverTime accepts only indices below it.
    /// </summary>
    int _damageOverTimeDealersCount;
    /// <summary>
    /// MaxHP goes first so the HP and StartHP re-clamps use the edited maximum; each
    /// self-assignment pushes inspector edits through the property logic.
    /// </summary>
    private void OnValidate()
    {
        MaxHP = MaxHP;
        SetHP(HP);
        StartHP = StartHP;

        SetDamageOverTimeDealerCount(DamageOverTimeDealersCount);
        SetStackableDamageOverTimeDelearsCount(StackableDamageOverTimeDealersCount);

        // Acts as an inspector button: the box is cleared before the call so the test runs once
        // per tick.
        if (testFunction)
        {
            testFunction = false;
            DoTestFunction();
        }
    }

    /// <summary>
    /// Four parallel arrays indexed by dealer slot: the running coroutine, its per-tick event, its
    /// start event and its stop event.
    /// </summary>
    [SerializeField]
    Coroutine[] _damageOverTimeCoroutine = new Coroutine[] { };
    [SerializeField]
    UnityEvent[] _onDamageOverTime = new UnityEvent[] { };
    [SerializeField]
    UnityEvent[] _onDamageOverTimeStarted = new UnityEvent[] { };
    [SerializeField]
    UnityEvent[] _onDamageOverTimeStopped = new UnityEvent[] { };

    /// <summary>
    /// The first tick lands at once, and time advances by period after each wait: duration 3 with
    /// period 1 gives ticks at 0, 1 and 2 seconds. A tick that arrives inside another hit's lockout
    /// is refused but still counts toward duration; only its _onDamageOverTime call is skipped.
    /// </summary>
    IEnumerator _startDamageOverTime(int index, float damage, GameObject attacker, float duration, float period)
    {
        _onDamageOverTimeStarted[index].Invoke();

        float time = 0;
        while (time < duration)
        {
            if (TakeDamageInternal(damage, damageInfo =>
                Events._DamageTakenEvents.OnDamagedByOverTime.Invoke(damageInfo, index),
                attacker))
            {
                _onDamageOverTime[index].Invoke();
            }
            yield return new WaitForSeconds(period);

            time += period;
        }

        _onDamageOverTimeStopped[index].Invoke();
    }

    /// <summary>
    /// Restarting a busy slot stops its coroutine first, so the cut run raises no stopped event
    /// while the started event fires again for the new run.
    /// </summary>
    public void StartDamageOverTime(float damage, float duration, float period, GameObject attacker = null, int index = 0)
    {
        if (_damageOverTimeDealersCount <= index)
        {
            Debug.LogWarning(ToString() + " no damage over time dealer on index " + index + "!");
            return;
        }

        if (_damageOverTimeCoroutine[index] != null)
        {
            StopCoroutine(_damageOverTimeCoroutine[index]);
        }
        _damageOverTimeCoroutine[index] = StartCoroutine(_startDamageOverTime(index, damage, attacker, duration, period));
    }

    public void SetDamageOverTimeDealerCount(int count)
    {
        SetCountAndResizeCoroutinesAndEvents(count, ref DamageOverTimeDealersCount, ref _damageOverTimeDealersCount, ref _damageOverTimeCoroutine, ref _onDamageOverTime, ref _onDamageOverTimeStarted, ref _onDamageOverTimeStopped);
    }
    /// <summary>
    /// Keeps four parallel arrays sized to newCount. Growing fills the empty new slots with fresh
    /// events, so events set in the inspector keep their listeners.
    /// Shrinking stops the cut coroutines and drops their listeners. editorCountRef is reset only
    /// when the count is negative.
    /// </summary>
    private void SetCountAndResizeCoroutinesAndEvents(int newCount, ref int editorCountRef, ref int countRef, ref Coroutine[] coroutines, ref UnityEvent[] onDo, ref UnityEvent[] onStarted, ref UnityEvent[] onStopped)
    {
        if (newCount < 0)
        {
            newCount = 0;
            editorCountRef = 0;
        }

        // delta is old minus new: going from 2 to 4 gives -2 (grow), and going from 4 to 1 gives 3
        // (shrink).
        var delta = countRef - newCount;
        if (delta == 0)
        {
            return;
        }
        else if (delta < 0)
        {
            Array.Resize(ref coroutines, newCount);
            Array.Resize(ref onDo, newCount);
            Array.Resize(ref onStarted, newCount);
            Array.Resize(ref onStopped, newCount);

            // Growing from 2 to 4 visits only slots 2 and 3, and events already present there from
            // the inspector are kept.
            for (int i = countRef; i < newCount; ++i)
            {
                coroutines[i] = null;
                onDo[i] ??= new();
                onStarted[i] ??= new();
                onStopped[i] ??= new();
            }
        }
        else if (delta > 0)
        {
            // Cleanup must come before the resize, because Array.Resize drops the slots past
            // newCount and their coroutines could then no longer be stopped.
            for (int i = newCount; i < countRef; ++i)
            {
                if (coroutines[i] != null)
                {
                    StopCoroutine(coroutines[i]);
                }
                coroutines[i] = null;

                onDo[i].RemoveAllListeners();
                onStarted[i].RemoveAllListeners();
                onStopped[i].RemoveAllListeners();

                onDo[i] = null;
                onStarted[i] = null;
                onStopped[i] = null;
            }

            Array.Resize(ref coroutines, newCount);
            Array.Resize(ref onDo, newCount);
            Array.Resize(ref onStarted, newCount);
            Array.Resize(ref onStopped, newCount);
        }
        // Recorded last so the next call measures delta against the sizes just applied.
        countRef = newCount;
    }
    #endregion



    #region StackableDamageOverTime
    [Header("Stackable Damage over time")]
    [SerializeField]
    int StackableDamageOverTimeDealersCount;
    int _stackableDamageOverTimeDealersCount;


    [SerializeField]
    Coroutine[] _stackableDamageOverTimeCoroutine = new Coroutine[] { };
    [SerializeField]
    UnityEvent[] _onStackableDamageOverTime = new UnityEvent[] { };
    [SerializeField]
    UnityEvent[] _onStackableDamageOverTimeStarted = new UnityEvent[] { };
    [SerializeField]
    UnityEvent[] _onStackableDamageOverTimeStopped = new UnityEvent[] { };
    public void SetStackableDamageOverTimeDelearsCount(int count)
    {
        SetCountAndResizeCoroutinesAndEvents(count, ref StackableDamageOverTimeDealersCount, ref _stackableDamageOverTimeDealersCount, ref _stackableDamageOverTimeCoroutine, ref _onStackableDamageOverTime, ref _onStackableDamageOverTimeStarted, ref _onStackableDamageOverTimeStopped);
    }
    #endregion
}
