/*
 * Moves a bullet at a set velocity along its direction, damages tagged trigger targets that carry
 * Health and then removes itself, is removed by solid collisions with the listed tags, and expires
 * after ten seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour, IDamageDealer
{
    /// <summary>
    /// field: SerializeField exposes the hidden backing field in the Inspector, so each prefab can
    /// set these lists and values.
    /// </summary>
    [field: SerializeField]
    public List<string> DamagesTags
    {
        get;
        set;
    } = new List<string>();

    [field: SerializeField]
    public List<string> CollisionTags
    {
        get;
        set;
    } = new List<string>();

    [field: SerializeField]
    public float Damage
    {
        get;
        set;
    } = 1.0f;

    [field: SerializeField]
    public float Cooldown
    {
        get;
        set;
    } = 1.0f;

    public Vector3 _direction = new Vector3(1, 0, 0);
    public float _speed = 10;

    private Rigidbody2D _rigidbody2D;
    private float _age = 0;
    private float _maxAge = 10;

    private void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        _age += Time.deltaTime;
        // _age is counted in seconds, so the ten-second limit holds at any frame rate.
        if (_age > _maxAge)
        {
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        // _direction is not normalised, so its length scales speed; length 1 and speed 10 give 10
        // units per second.
        _rigidbody2D.velocity = _direction * _speed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (DamagesTags.Contains(collision.tag))
        {
            // Health is looked up only on the collider's own object, and the projectile itself is
            // passed as the damage source.
            Health health = collision.GetComponent<Health>();

            if (health)
            {
                health.TakeDirectDamage(Damage, gameObject);
                Destroy(gameObject);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (CollisionTags.Contains(collision.gameObject.tag))
        {
            // Solid collisions only remove the projectile and deal no damage.
            Destroy(gameObject);
        }
    }
}
