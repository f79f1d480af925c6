using UnityEngine;

/// <summary>
/// Keeps this UI object alive across scene loads.
/// </summary>
public class AndroidUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
