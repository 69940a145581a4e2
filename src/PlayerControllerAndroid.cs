/*
 * Variant of PlayerController in which one Vector2 shoot input both aims and fires. Any deflection
 * of at least 0.01 holds fire, and the input's direction sets the shot direction. Movement and the
 * cooldown work the same way, but there is no cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

[RequireComponent(typeof(PlayerMovement))]
[RequireComponent(typeof(ShootingSystem))]
[RequireComponent(typeof(PlayerInput))]
public class PlayerControllerAndroid : MonoBehaviour
{
    [SerializeField] private float _shootingCD = 0.25f;
    
    
    private bool _canShoot = true;


    private PlayerMovement _playerMovement;
    private ShootingSystem _shootingSystem;
    
    [SerializeField] private GameObject _cursorObject;

    private bool _isShootPressed = false;
    Vector3 cursorPos;

    private void Awake()
    {
        GetComponent<PlayerInput>().actions = new PlayerActionMapping().asset;
        _playerMovement = GetComponent<PlayerMovement>();
        _shootingSystem = GetComponent<ShootingSystem>();

    }

    private void Start()
    {
        
    }

    private void Update()
    {
        if (_isShootPressed && _canShoot)
        {
            // The 0.25-second default cooldown limits held fire to four shots a second.
            _canShoot = false;
            SoundContainer.ActiveInstance.PlaySound("PlayerShoot");
            _shootingSystem.Shoot();
            StartCoroutine(ShootCD());
        }
    }

    public void OnMove(InputValue value)
    {
        _playerMovement.Move(value.Get<Vector2>());
    }
    
    public void OnShoot(InputValue value)
    {
        _isShootPressed = value.Get<Vector2>().magnitude >= 0.01f;
        // Releasing the input sends zero, which stops firing and sets a zero direction, since
        // normalizing a zero vector gives zero.
        _shootingSystem.SetShootingDirection(value.Get<Vector2>().normalized);
    }

    private IEnumerator ShootCD()
    {
        yield return new WaitForSeconds(_shootingCD);
        _canShoot = true;
    }
}
