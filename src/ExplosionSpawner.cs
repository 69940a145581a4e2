/*
 * Spawns an explosion prefab at a random point inside one of several box areas and triggers it at
 * once; with no areas it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionSpawner : MonoBehaviour
{
    [SerializeField] private List<BoxCollider2D> _spawnAreas = new List<BoxCollider2D>();
    [SerializeField] private GameObject _explosionPrefab;

    void Start()
    {
        
    }
    public void SpawnExplosionInRandomArea()
    {
        if (_spawnAreas.Count == 0)
            return;
            
        BoxCollider2D spawnArea = _spawnAreas[Random.Range(0, _spawnAreas.Count)];

        // Picks a uniform point within the chosen box's world bounds: the center plus up to half
        // the size in either direction.
        Vector3 spawnPosition = spawnArea.bounds.center + new Vector3(
            (Random.value - 0.5f) * spawnArea.bounds.size.x, 
            (Random.value - 0.5f) * spawnArea.bounds.size.y, 
            0);            

        GameObject explosion = Instantiate(_explosionPrefab, spawnPosition, Quaternion.identity);
        explosion.GetComponent<Explosion>().Explode();
    }
}
