/*
 * Drives one VFX-graph laser through an anticipation phase and a firing phase, reading every
 * visual and timing value straight from the graph's exposed properties. Shoot starts a coroutine
 * that waits out the three anticipation times, then plays the effect and chains a second coroutine
 * that starts the looped sound and waits out the three firing times. The held coroutine handle is
 * what marks the laser as shooting. While it is shooting, each frame rotates the beam and
 * circle-casts along it to size the beam and, outside anticipation, to damage tagged Health
 * components. Both normal completion and StopShooting raise OnLaserStopped with this instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.VFX;

[Serializable]
[RequireComponent(typeof(VisualEffect))]
public class LaserControl : MonoBehaviour, IDamageDealer
{
    [field: SerializeField]
    public List<string> DamagesTags { get; set; } = new List<string>();
    [field: SerializeField]
    public List<string> CollisionTags { get; set; } = new List<string>();

    public float Damage { get; set; } = 1;
    public float Cooldown { get; set; } = 1;
    /// <summary>
    /// Degrees per second added to Angle on each shooting frame.
    /// </summary>
    public float RotationSpeed { get; set; } = 100;

    VisualEffect _VFX;

    /// <summary>
    /// These properties hold no state of their own and need _VFX, so they work only after Awake.
    /// </summary>
    public float Angle
    {
        get { return _VFX.GetFloat("Angle"); }
        set { _VFX.SetFloat("Angle", value); }
    }
    public float Width
    {
        get { return _VFX.GetFloat("Width"); }
        set { _VFX.SetFloat("Width", value); }
    }
    public float Length
    {
        get { return _VFX.GetFloat("Length"); }
        set { _VFX.SetFloat("Length", value); }
    }
    public Color _Color
    {
        get { return _VFX.GetVector4("Color"); }
        set { _VFX.SetVector4("Color", value); }
    }
    public float AnticipationStartTime
    {
        get { return _VFX.GetFloat("AnticipationStartTime"); }
        set { _VFX.SetFloat("AnticipationStartTime", value); }
    }
    public float AnticipationMidTime
    {
        get { return _VFX.GetFloat("AnticipationMidTime"); }
        set { _VFX.SetFloat("AnticipationMidTime", value); }
    }
    public float AnticipationEndTime
    {
        get { return _VFX.GetFloat("AnticipationEndTime"); }
        set { _VFX.SetFloat("AnticipationEndTime", value); }
    }
    public float LaserStartTime
    {
        get { return _VFX.GetFloat("LaserStartTime"); }
        set { _VFX.SetFloat("LaserStartTime", value); }
    }
    public float LaserMidTime
    {
        get { return _VFX.GetFloat("LaserMidTime"); }
        set { _VFX.SetFloat("LaserMidTime", value); }
    }
    public float LaserEndTime
    {
        get { return _VFX.GetFloat("LaserEndTime"); }
        set { _VFX.SetFloat("LaserEndTime", value); }
    }
    #region SetterExtern
    /// <summary>
    /// The lists are assigned by reference, so the laser shares them with the asset; Angle and
    /// Length are not loaded.
    /// </summary>
    public void LoadFromDataAsset(LaserParameters laserParameters)
    {
        DamagesTags = laserParameters.DamagesTags;
        CollisionTags = laserParameters.CollisionTags;
        Damage = laserParameters.Damage;
        Cooldown = laserParameters.Cooldown;

        Width = laserParameters.Width;
        _Color = laserParameters._Color;
        RotationSpeed = laserParameters.RotationSpeed;
        AnticipationStartTime = laserParameters.AnticipationStartTime;
        AnticipationMidTime = laserParameters.AnticipationMidTime;
        AnticipationEndTime = laserParameters.AnticipationEndTime;
        LaserStartTime = laserParameters.LaserStartTime;
        LaserMidTime = laserParameters.LaserMidTime;
        LaserEndTime = laserParameters.LaserEndTime;
    }
    #endregion
    public float GetTotalAnticipationTime()
    {
        return AnticipationStartTime + AnticipationMidTime + AnticipationEndTime;
    }
    public float GetTotalLaserTime()
    {
        return LaserStartTime + LaserMidTime + LaserEndTime;
    }

    /// <summary>
    /// The two fractions are cumulative marks along the total: total 2 with start 0.25 and mid 0.75
    /// gives 0.5, 1.0 and 0.5. The three parts always sum to totalTime.
    /// </summary>
    public void SetTotalAnticipationTime(float totalTime, float startPercentageUnit, float midPercentageUnit)
    {
        AnticipationStartTime = totalTime * startPercentageUnit;
        AnticipationMidTime = totalTime * midPercentageUnit - AnticipationStartTime;
        AnticipationEndTime = totalTime - AnticipationStartTime - AnticipationMidTime;
    }
    /// <summary>
    /// Uses the same cumulative split as SetTotalAnticipationTime, applied to the firing phase.
    /// </summary>
    public void SetTotalLaserTime(float totalTime, float startPercentageUnit, float midPercentageUnit)
    {
        LaserStartTime = totalTime * startPercentageUnit;
        LaserMidTime = totalTime * midPercentageUnit - LaserStartTime;
        LaserEndTime = totalTime - LaserStartTime - LaserMidTime;
    }

    #region UNITY_FUNCTIONS
    private void Awake()
    {
        _VFX = GetComponent<VisualEffect>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// A call while anticipating or firing is ignored. The handle stored here is replaced by the
    /// firing coroutine's handle when anticipation ends.
    /// </summary>
    public void Shoot()
    {
        if (IsShooting())
        {
            return;
        }
        _VFX.SendEvent("Anticipation");

        var totalTime = GetTotalAnticipationTime();
        _isAnticipating = true;
        ShootingCoroutine = StartCoroutine(CountDownLaserAnticipationTime(totalTime));
    }

    public void StopShooting()
    {
        if (!IsShooting())
        {
            return;
        }

        // The stored handle belongs to whichever phase is running, so this stops either phase; the
        // looped sound exists only in the firing phase, hence the check.
        StopCoroutine(ShootingCoroutine);
        if (!_isAnticipating)
        {
            SoundContainer.ActiveInstance.StopSound("Laser");
        }
        _isAnticipating = false;
        ShootingCoroutine = null;
        _VFX.SetBool("HitAlive", false);
        OnLaserStopped.Invoke(this);
    }

    public bool IsShooting()
    {
        return ShootingCoroutine != null;
    }

    private void Update()
    {
        if (IsShooting())
        {
            Rotate();
            CalculateLengthAndHit();
        }
    }


    #region HitCheck
    const float _maxDistance = 10;
    /// <summary>
    /// The direction is the unit x axis turned Angle degrees about z, so 90 gives (0, 1, 0). The
    /// first hit in the cast result whose tag is in CollisionTags ends the beam at hit distance
    /// plus Width, e.g. 4 + 0.5 = 4.5; with no such hit the beam runs the full 10. Damage is
    /// attempted on every frame the beam touches a target, so how often it lands depends on the
    /// target's Health lockout.
    /// </summary>
    private void CalculateLengthAndHit()
    {
        var length = _maxDistance;

        var direction = Quaternion.AngleAxis(Angle, Vector3.forward) * new Vector3(1, 0, 0);
        var hits = Physics2D.CircleCastAll(transform.position, Width * 0.5f, direction, _maxDistance);
        foreach (var hit in hits)
        {
            if (hit && CollisionTags.Contains(hit.collider.gameObject.tag))
            {
                length = hit.distance + Width;

                _VFX.SetVector3("HitLocation", hit.point);

                if (!_isAnticipating)
                {
                    var health = hit.collider.gameObject.GetComponent<Health>();
                    if (health && DamagesTags.Contains(health.gameObject.tag))
                    {
                        health.TakeDirectDamage(Damage);
                    }
                }

                _VFX.SetBool("HitAlive", true);
                _VFX.SetFloat("Length", length);
                return;
            }
        }

        _VFX.SetBool("HitAlive", false);
        _VFX.SetFloat("Length", length);
        return;
    }

    #endregion

    /// <summary>
    /// C# remainder keeps the dividend's sign, so a negative speed keeps Angle in (-360, 0].
    /// </summary>
    private void Rotate()
    {
        Angle += RotationSpeed * Time.deltaTime;

        Angle %= 360;
    }
    #endregion

    #region SetScheduling
    Coroutine ShootingCoroutine;
    bool _isAnticipating;
    /// <summary>
    /// The firing total is read only after the wait, so timing changes made during anticipation
    /// still take effect.
    /// </summary>
    IEnumerator CountDownLaserAnticipationTime(float totalDuration)
    {
        yield return new WaitForSeconds(totalDuration);
        var laserTotalDuration = GetTotalLaserTime();

        _isAnticipating = false;
        _VFX.Play();

        ShootingCoroutine = StartCoroutine(CountDownLaserShootingTime(laserTotalDuration));
    }

    public UnityEvent<LaserControl> OnLaserStopped = new();
    IEnumerator CountDownLaserShootingTime(float totalDuration)
    {
        SoundContainer.ActiveInstance.PlaySoundLooped("Laser");
        yield return new WaitForSeconds(totalDuration);
        _VFX.SetBool("HitAlive", false);
        // The handle is cleared before the event fires, so listeners can shoot this laser again at
        // once.
        ShootingCoroutine = null;
        SoundContainer.ActiveInstance.StopSound("Laser");
        OnLaserStopped.Invoke(this);
    }
    #endregion
}
