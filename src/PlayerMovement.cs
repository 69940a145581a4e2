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
        // Scaled by fixedDeltaTime: speed 10 with the default 0.02 step gives 0.2 units per
        // second.
        _rigidbody2D.velocity = _inputVelocity * Time.fixedDeltaTime;
    }

    public void Move(Vector2 direction)
    {
        // Normalised so diagonals are no faster; zero input stays zero and stops the body.
        _inputVelocity = direction.normalized * _movementSpeed;
    }
}
