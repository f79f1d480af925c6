/*
 * Each frame fixes this object's rotation to the set Euler angles and its height at 1.5.
 */
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
    public Vector3 rotation;
    void Update()
    {
        transform.rotation = Quaternion.Euler(rotation);
        transform.position = new Vector3(transform.position.x, 1.5f, transform.position.z);
    }
}
