/*
 * Points the bullet's effect opposite its travel direction each frame, and damages tagged
 * colliders that have Health before removing itself.
 */
using UnityEngine;
using UnityEngine.VFX;

public class PlayerBullet : MonoBehaviour
{
    private void Update()
    {
        VisualEffect visualEffect = GetComponent<VisualEffect>();
        Projectile projectile = GetComponent<Projectile>();

        visualEffect.SetVector3("Direction", -projectile._direction);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GetComponent<Projectile>().DamagesTags.Contains(collision.tag))
        {
            // Searching parents lets hits on child colliders count, and without Health the bullet
            // stays alive.
            Health health = collision.gameObject.GetComponentInParent<Health>();

            if (health)
            {
                health.TakeDirectDamage(GetComponent<Projectile>().Damage, null);
                Destroy(gameObject);
            }
        }
    }
}
