/*
 * Spins the object 0.06 degrees about its local Y axis each frame.
 */
using UnityEngine;

public class thisRotation : MonoBehaviour
{
    void Update()
    {
        gameObject.transform.Rotate(new Vector3(0, 0.06f, 0));
    }
    
}
