/*
 * Runs one explosion that destroys itself: a warning VFX, then a brief damaging trigger, then a
 * rock with a solid collider. Explode starts the timed coroutine. hit is wired to the trigger's
 * TriggerBroadCast in Start and damages and knocks back objects whose tag is in DamagesTags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public class Explosion : MonoBehaviour, IDamageDealer
{
    [field: SerializeField] public List<string> DamagesTags { get; set; } = new List<string>();
    [field: SerializeField] public List<string> CollisionTags { get; set; } = new List<string>();

    public float Damage { get; set; } = 5f;
    public float Cooldown { get; set; } = 10f;
    public float KnockbackForce { get; set; } = 10f;
    
    [SerializeField] private VisualEffect _anticipation;
    [SerializeField] private VisualEffect _explosion;
    [SerializeField] private VisualEffect _rock;
    [SerializeField] private Collider2D _explosionTrigger;
    [SerializeField] private Collider2D _rockCollider;

    public float AnticipationSpawnDuration
    {
        get { return _anticipation.GetFloat("SpawnDuration"); }
        private set { _anticipation.SetFloat("SpawnDuration", value); }
    }
    public float AnticipationCircleSpeed
    {
        get { return _anticipation.GetFloat("Speed"); }
        private set { _anticipation.SetFloat("Speed", value); }
    }
    public float ExplosionDuration
    {
        get { return _explosion.GetFloat("Duration"); }
        private set { _explosion.SetFloat("Duration", value); }
    }

    private void Start()
    {
        _explosionTrigger.gameObject.GetComponent<TriggerBroadCast>().TriggerHit.AddListener(hit);
        // Plays the explosion VFX four times faster than authored.
        _explosion.playRate = 4f;
    }

    public void Explode()
    {
        StartCoroutine(_explode());
    }

    private IEnumerator _explode()
    {
        _anticipation.Play();

        // Waits for the warning to finish: a SpawnDuration of 1 and a Speed of 2 give 1 + 1/2 =
        // 1.5 seconds.
        yield return new WaitForSeconds(AnticipationSpawnDuration + 1 / AnticipationCircleSpeed);

        _explosion.Play();
        _explosionTrigger.enabled = true;
        SoundContainer.ActiveInstance.PlaySound("Explosion");
        yield return new WaitForSeconds(0.2f);

        // Ends the 0.2-second damage window and waits a physics step before enabling the rock's
        // collider, so the rock only blocks once damage is over.
        _explosionTrigger.enabled = false;
        yield return new WaitForFixedUpdate();

        _rock.Play();
        _rockCollider.enabled = true;

        yield return new WaitForSeconds(5f);

        // Destroys the whole object, rock included, 5 seconds after the rock appears.
        Destroy(gameObject);
    }

    public void hit(Collider2D collision)
    {
        if (DamagesTags.Contains(collision.gameObject.tag))
        {    if (collision.gameObject.GetComponent<Health>())
            {
                collision.gameObject.GetComponent<Health>().TakeDirectDamage(Damage, gameObject);


                Vector3 forceDirection = (collision.transform.position - transform.position);
                forceDirection.z = 0;
                forceDirection.Normalize();
                collision.gameObject.GetComponent<Rigidbody2D>()?.AddForce(forceDirection * KnockbackForce);
                // Turns the trigger off after the first damaging hit; a target without a
                // Rigidbody2D still takes damage but gets no knockback.
                _explosionTrigger.enabled = false;
            }
        }
    }
}
