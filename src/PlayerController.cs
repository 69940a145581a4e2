/*
 * Turns PlayerInput messages into movement, a cursor marker and rate-limited shooting for the
 * player. OnLook stores the pointer's world position. Update aims the ShootingSystem from the
 * player toward that point every frame and fires while shoot is held and the cooldown allows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

[RequireComponent(typeof(PlayerMovement))]
[RequireComponent(typeof(ShootingSystem))]
[RequireComponent(typeof(PlayerInput))]
public class PlayerController : MonoBehaviour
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
            // Clearing _canShoot here and restoring it after _shootingCD seconds caps held fire at
            // one shot per 0.25 seconds by default.
            _canShoot = false;
            SoundContainer.ActiveInstance.PlaySound("PlayerShoot");
            _shootingSystem.Shoot();
            StartCoroutine(ShootCD());
        }

        Vector2 shootingDir = ((Vector2)cursorPos - (Vector2)transform.position).normalized;
        _cursorObject.transform.position = new Vector3(cursorPos.x, cursorPos.y, 0f);
        // Aim is set after firing, so each shot uses the direction set by the previous frame's
        // Update.
        _shootingSystem.SetShootingDirection(shootingDir);
    }

    public void OnMove(InputValue value)
    {
        _playerMovement.Move(value.Get<Vector2>());
    }
    
    public void OnLook(InputValue value)
    {
        cursorPos = Camera.main.ScreenToWorldPoint(value.Get<Vector2>());
    }

    public void OnShoot(InputValue value)
    {
        Debug.Log(value.Get<float>());
        // Counts the button as held above half pressure, so an analog trigger must pass 0.5.
        _isShootPressed = value.Get<float>() > 0.5f;
    }

    private IEnumerator ShootCD()
    {
        yield return new WaitForSeconds(_shootingCD);
        _canShoot = true;
    }
}
