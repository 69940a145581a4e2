using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private float _movementSpeed = 10;
    private Rigidbody2D _rigidbody2D;

    private Vector2 _inputVelocity;

    private void Start()
    {

    }

    private void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // Velocity is in units per second, so speed 10 moves the body 10 units a second.
        _rigidbody2D.velocity = _inputVelocity;
    }

    public void Move(Vector2 direction)
    {
        // Normalised so diagonals are no faster; zero input stays zero and stops the body.
        _inputVelocity = direction.normalized * _movementSpeed;
    }
}
