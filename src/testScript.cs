/*
 * Jitters a shield effect's Radius every frame and shows an on-screen button that grows its Size
 * by 0.1 for each click.
 */
using UnityEngine;
using UnityEngine.VFX;

public class testScript : MonoBehaviour
{
    private VisualEffect shield;
    VFXEventAttribute attribute;

    // Start is called before the first frame update
    void Start()
    {
        shield = GetComponent<VisualEffect>();
    }

    // Update is called once per frame
    void Update()
    {
        // A new random radius between 0.9 and 1.1 is set every frame, so the shield flickers.
        RandomRadiusInRange(0.9f, 1.1f);
    }

    void OnGUI()
    {
        if (GUILayout.Button("DestroyShield"))
        {
            shield.SetFloat("Size", shield.GetFloat("Size") + 0.1f);
        }
    }

    void DestroyShield()
    {
        shield.SetInt("CurrentShields", shield.GetInt("CurrentShields") - 1);
    }

    void RandomRadiusInRange(float min, float max)
    {
        shield.SetFloat("Radius", Random.Range(min, max));
    }
}
