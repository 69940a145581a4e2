/*
 * Drives a boss through attack stages with a small state machine polled from Update. It starts in
 * BeginAngerSequence, the enum's default value, where it fades the body in and re-enables player
 * input. It then plays an anger emotion with a camera zoom and switches to Attack. In Attack it
 * runs a random entry from the current stage and waits out that entry's cooldown. Direct hits
 * flash the body red and update the heart's spawn rate. Once health falls below the stage
 * threshold, a hit advances the stage, swaps music, cuts shields, doubles spin speed and replays
 * the anger sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.VFX;
using UnityEngine.InputSystem;
using DG.Tweening;
using Cinemachine;

public class AIController : MonoBehaviour
{
    [SerializeField] private LaserArsenalControl _laserArsenalControl;
    [SerializeField] private ExplosionSpawner _explosionSpawner;
    [SerializeField] private ShootingSystem _shootingSystem;
    [SerializeField] private VisualEffect _body;
    [SerializeField] private VisualEffect _heart;
    [SerializeField] private VisualEffect _rotatingParts;

    [SerializeField] private Emotions _emotions;
    private Health _health;

    public CameraEffects cameraEffects;

    public LaserParameters LaserAtPlayerParameters;
    public LaserParameters LaserAtPlayerFastParameters;
    public LaserParameters LaserAtPlayerBigParameters;
    public LaserParameters FourSpinningLasersParameters;
    public LaserParameters EightSpinningLasersParameters;

    private GameObject _playerGO;
    private float _cooldownTimer;
    private bool _isAttackOnCooldown;


    /// <summary>
    /// One choice in a stage: the attack to run and the seconds HandleAttack waits before it picks
    /// again.
    /// </summary>
    [System.Serializable]
    public struct AttackWithCooldown
    {
        [SerializeField] public Attack attack;
        public float cooldown;
    }

    /// <summary>
    /// Per-stage data; only States is read in this class, and listing an attack twice in States
    /// doubles its chance of being picked.
    /// </summary>
    [System.Serializable]
    public class Stages
    {
        [HideInInspector]
        public Emotion AfterStageEmotion;
        [SerializeField]
        public List<AttackWithCooldown> States = new List<AttackWithCooldown>();
        [HideInInspector]
        public string MusicToPlay = "";
    }
    /// <summary>
    /// One entry per stage, indexed by _curStageNum; GetHit derives the stage health thresholds
    /// from its count.
    /// </summary>
    [SerializeField] List<Stages> _stages = new List<Stages>();
    /// <summary>
    /// Read in Start, before the first fade runs, so hit flashes always tween back to the fully
    /// opaque body colour.
    /// </summary>
    private Color _originalColor;
    private Sequence _colorSequence;
    private Tween _colorTween;
    private int _curStageNum = 0;
    private const int _maxStages = 4;

    private State _state;
    private AttackWithCooldown _currentAttack;

    
    /// <summary>
    /// The two anger handlers set Idle first so their one-off work runs for a single frame;
    /// callbacks later move the state on.
    /// </summary>
    private enum State
    {
        BeginAngerSequence,
        AngerSequence,
        Attack,
        Idle
    }

    public enum Attack
    {
        Shoot,
        LaserAtPlayer,
        LaserAtPlayerFast,
        LaserAtPlayerBig,
        LaserAtPlayerPredicting,
        LaserAtPlayerSlowFollow,
        FourSpinningLasers,
        EightSpinningLasers,
        Explosives
    }

    public enum Emotion
    {
        Anger
    }

    private void Awake()
    {
        _health = GetComponent<Health>();
        _health.Events._DamageTakenEvents.OnDamagedByDirectHit.AddListener(GetHit);
    }

    private void Start()
    {
        _playerGO = GameObject.FindGameObjectWithTag("Player");
        _originalColor = _body.GetComponent<VisualEffect>().GetVector4("Color");
        _colorSequence = DOTween.Sequence();
    }

    private void Update()
    {
        switch (_state)
        {
            default:
                break;
            case State.BeginAngerSequence:
                HandleBeginAngerSequence();
                break;
            case State.AngerSequence:
                HandleAngerSequence();
                break;
            case State.Attack:
                HandleAttack();
                break;
            case State.Idle:
                break;
        }
    }   

    /// <summary>
    /// Runs once: it zeroes the body colour's alpha and tweens it back over 3 seconds, then starts
    /// the anger sequence and enables the scene's PlayerInput.
    /// </summary>
    private void HandleBeginAngerSequence()
    {
        _state = State.Idle;

        Color originalColor = _body.GetVector4("Color");
        Color transparentColor = originalColor;
        transparentColor.a = 0;
        _body.SetVector4("Color", transparentColor);

        Tween fadeTween = DOTween.To(() => _body.GetVector4("Color"), x => _body.SetVector4("Color", x), originalColor, 3.0f);
        fadeTween.onComplete += HandleAngerSequence;
        fadeTween.onComplete += () => { FindObjectOfType<PlayerInput>().enabled = true; };
    }

    /// <summary>
    /// Zooms in and plays anger; when Emotions fires EmotionFinished, it zooms back out by the same
    /// 1.5 units and resumes attacking. Emotions drops runtime listeners after firing, so each
    /// listener added here runs once.
    /// </summary>
    private void HandleAngerSequence()
    {
        _state = State.Idle;

        cameraEffects.ZoomIn(.25f, 1.5f);
        _emotions.EmotionFinished.AddListener(() => {
            _state = State.Attack;
            cameraEffects.ZoomOut(.1f, 1.5f);
        });
        _emotions.PlayAnger();
    }

    /// <summary>
    /// Runs each frame in the Attack state; the cooldown flag limits it to one pick per window. The
    /// current stage's States list must be non-empty, because Random.Range(0, 0) returns 0 and the
    /// index would be out of range.
    /// </summary>
    private void HandleAttack()
    {
        if (_isAttackOnCooldown)
            return;

        _currentAttack = _stages[_curStageNum].States[Random.Range(0, _stages[_curStageNum].States.Count)];

        switch (_currentAttack.attack)
        {
            case Attack.Shoot:
                Shoot();
                break;
            case Attack.LaserAtPlayer:
                ShootLaserAtPlayer();
                break;
            case Attack.LaserAtPlayerFast:
                ShootLaserAtPlayerFast();
                break;
            case Attack.LaserAtPlayerBig:
                ShootLaserAtPlayerBig();
                break;
            case Attack.LaserAtPlayerSlowFollow:
                ShootLaserAtPlayerFollow();
                break;
            case Attack.FourSpinningLasers:
                Shoot4SpinningLasers();
                break;
            case Attack.EightSpinningLasers:
                Shoot8SpinningLasers();
                break;
            case Attack.Explosives:
                DoExplosives();
                break;
        }

        // The coroutine sets the flag before its first yield, so the next frame already returns.
        // The cooldown counts from the attack's start, so a delayed attack can overlap the next
        // pick when its cooldown is short.
        StartCoroutine(CoolDownTimer(_currentAttack.cooldown));
    }

    private void Shoot()
    { 
        SoundContainer.ActiveInstance.PlaySound("BossBasicShot");
        _shootingSystem.SetShootingDirection(GetDirectionAtPlayer());
        _shootingSystem.Shoot();
    }

    private void DoExplosives()
    {
        StartCoroutine(DoExplosivesWithDelay(10, .2f));
    }

    private IEnumerator DoExplosivesWithDelay(int count, float delay)
    {
        for (int i = 0; i < count; ++i)
        {
            _explosionSpawner.SpawnExplosionInRandomArea();
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Flattens both positions onto the XY plane before normalizing, so depth never tilts the aim;
    /// overlapping positions give Unity's zero vector.
    /// </summary>
    private Vector3 GetDirectionAtPlayer()
    {
        Vector3 selfPosition = transform.position;
        Vector3 playerPosition = _playerGO.transform.position;
        selfPosition.z = 0;
        playerPosition.z = 0;

        return (playerPosition - selfPosition).normalized;
    }

    /// <summary>
    /// Signed angle in degrees from +X to the player's position, taken as a vector from the world
    /// origin, counter-clockwise positive about +Z; a player at (0, 5) gives 90.
    /// </summary>
    private float GetRotationAtPlayer()
    {
        Vector3 playerPosition = _playerGO.transform.position;
        playerPosition.z = 0;

        return Vector3.SignedAngle(Vector3.right, playerPosition, Vector3.forward);
    }

    private float GetLaserRotationSignTowardsPlayer(Vector3 laserDirection)
    {
        Vector3 selfPosition = transform.position;
        Vector3 playerPosition = _playerGO.transform.position;
        selfPosition.z = 0;
        playerPosition.z = 0;

        Vector3 directionTowardsPlayer = (playerPosition - selfPosition).normalized;

        return Mathf.Sign(Vector3.SignedAngle(laserDirection, directionTowardsPlayer, Vector3.forward));
    }

    private void ShootBulletAtPlayer()
    {

    }

    /// <summary>
    /// Listener for direct hits, registered in Awake. The red flash runs even on a killing blow,
    /// but the stage logic below needs HP above zero.
    /// </summary>
    private void GetHit(Health.DamageInfo damageInfo)
    {
        if (_colorTween != null && !_colorTween.IsComplete())
            _colorTween.Kill();

        _body.GetComponent<VisualEffect>().SetVector4("Color", new Color(.8f, .05f, .05f));
        _colorTween = DOTween.To(() => _body.GetComponent<VisualEffect>().GetVector4("Color"), x => _body.GetComponent<VisualEffect>().SetVector4("Color", x), _originalColor, 1f);


        if (_health.HP <= 0)
            return;

        // HP within its quarter band: with MaxHP 100 each band is 25, so HP 60 leaves 10, a ratio
        // of 0.4 and a spawn rate of 6.4; HP 75 gives 0.
        float stageHealth = _health.HP % (_health.MaxHP / _maxStages);
        float stageHealthRatio = stageHealth / (_health.MaxHP / _maxStages);
        _heart.SetFloat("SpawnRate", 16 * stageHealthRatio);

        // Health ratio that ends the current stage. With 4 stages, stage 0 ends below 0.75 and
        // stage 1 below 0.5. The last stage's threshold is 0, which positive HP can't go below.
        float stageThresholdGetHit = 1.0f - 1.0f / _stages.Count * (_curStageNum + 1);
        if (_health.HP / _health.MaxHP < stageThresholdGetHit)
        {
            _state = State.AngerSequence;
            
            ++_curStageNum;
            // Music names are 1-based: moving from stage 0 to stage 1 stops Music1 and starts
            // Music2.
            SoundContainer.ActiveInstance.StopMusic("Music" + _curStageNum.ToString());
            SoundContainer.ActiveInstance.PlayMusic("Music" + (_curStageNum + 1).ToString());
            // The shield count scales with the threshold just passed and is truncated, so 8
            // shields at 0.75 leave 6; spin speed doubles on every stage change, compounding.
            int newShieldCount = (int)(_rotatingParts.GetInt("NumberOfShields") * stageThresholdGetHit);
            _rotatingParts.SetInt("CurrentShields", newShieldCount);
            _rotatingParts.SetFloat("Speed", _rotatingParts.GetFloat("Speed") * 2f);
        }
    }

    private void ShootLaserAtPlayerBig()
    {
        _laserArsenalControl.LoadFromDataAsset(LaserAtPlayerBigParameters);
        _laserArsenalControl.TemplateLaser.Angle = GetRotationAtPlayer();
        _laserArsenalControl.ShootLaser();
    }

    private void ShootLaserAtPlayer()
    {
        _laserArsenalControl.LoadFromDataAsset(LaserAtPlayerParameters);
        _laserArsenalControl.TemplateLaser.Angle = GetRotationAtPlayer();
        _laserArsenalControl.ShootLaser();
    }

    /// <summary>
    /// Uses the normal at-player asset but borrows the four-laser asset's rotation speed, with a
    /// random sign so the laser sweeps either way; a Range result of exactly 0 gives sign +1.
    /// </summary>
    private void ShootLaserAtPlayerFollow()
    {
        _laserArsenalControl.LoadFromDataAsset(LaserAtPlayerParameters);
        _laserArsenalControl.TemplateLaser.Angle = GetRotationAtPlayer();
        _laserArsenalControl.TemplateLaser.RotationSpeed = FourSpinningLasersParameters.RotationSpeed;
        _laserArsenalControl.TemplateLaser.RotationSpeed *= Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
        _laserArsenalControl.ShootLaser();
    }

    private void ShootLaserAtPlayerFast()
    {
        _laserArsenalControl.LoadFromDataAsset(LaserAtPlayerFastParameters);
        _laserArsenalControl.TemplateLaser.Angle = GetRotationAtPlayer();
        _laserArsenalControl.ShootLaser();
    }

    private void Shoot4SpinningLasers()
    {
        _laserArsenalControl.LoadFromDataAsset(FourSpinningLasersParameters);
        _laserArsenalControl.ShootLasersRegularOffset(4);
    }

    /// <summary>
    /// Starts the 10 explosions now and fires the eight lasers 3 seconds later, after the last
    /// explosion has spawned at 1.8 seconds.
    /// </summary>
    private void Shoot8SpinningLasers()
    {
        DoExplosives();
        StartCoroutine(Shoot8SpinningLasersWithDelay(3));
    }

    private IEnumerator Shoot8SpinningLasersWithDelay(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // Loads the eight-laser asset and fires eight lasers with a random spin direction.
        _laserArsenalControl.LoadFromDataAsset(EightSpinningLasersParameters);
        _laserArsenalControl.TemplateLaser.RotationSpeed *= Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
        _laserArsenalControl.ShootLasersRegularOffset(8);
    }


    // COROUTINES

    private IEnumerator CoolDownTimer(float seconds)
    {
        _isAttackOnCooldown = true;
        yield return new WaitForSeconds(seconds);
        _isAttackOnCooldown = false;
    }
}
