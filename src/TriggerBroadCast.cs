using UnityEngine;
using UnityEngine.Events;

public class TriggerBroadCast : MonoBehaviour
{
    public UnityEvent<Collider2D> TriggerHit = new UnityEvent<Collider2D>();

    /// <summary>
    /// Forwards every 2D trigger entry to listeners, so another object can react to this collider.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        TriggerHit.Invoke(collision);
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
