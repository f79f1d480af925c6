using UnityEngine;

/// <summary>
/// Keeps the assigned object g alive across scene loads.
/// </summary>
public class DontDestroy : MonoBehaviour
{
    public GameObject g;
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(g);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
