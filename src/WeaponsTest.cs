using UnityEngine;

public class WeaponsTest : MonoBehaviour
{
    /// <summary>
    /// No method in this class reads these references.
    /// </summary>
    public LaserArsenalControl laserArsenalControl;
    public LaserControl bigLaser;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnGUI()
    {
    }
}
