/*
 * Declares a component whose Start and Update are both empty.
 */
using UnityEngine;

public class Gam : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
