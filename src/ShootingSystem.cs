using UnityEngine;

/// <summary>
/// Spawns BulletPrefab at ShootingStartLocation; the prefab needs a Projectile component.
/// </summary>
public class ShootingSystem : MonoBehaviour
{
    public Transform ShootingStartLocation;
    public GameObject BulletPrefab;

    private Vector2 _shootingDirection = Vector2.right;

    public void Shoot()
    {
        GameObject projectile = Instantiate(BulletPrefab, ShootingStartLocation.position, Quaternion.identity);
        // Set right after Instantiate, before the first FixedUpdate, so the prefab's default
        // direction is never used.
        projectile.GetComponent<Projectile>()._direction = _shootingDirection;
         
    }

    public void SetShootingDirection(Vector2 inDirection)
    {
        // Bullets already in flight keep their direction.
        _shootingDirection = inDirection;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
