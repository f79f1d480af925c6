using UnityEngine;

/// <summary>
/// Moves 25 units per frame, with no time scaling.
/// </summary>
public class CloudMover1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += new Vector3(25, 0, 0);
    }
}
