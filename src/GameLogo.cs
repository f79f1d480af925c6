/*
 * Slides the logo down by moveDownSpeed each frame until it is within 15 units above half the
 * screen height. It then stops the logo and plays audioClip once.
 */
using UnityEngine;

public class GameLogo : MonoBehaviour
{
    public AudioClip audioClip;
    public float moveDownSpeed = 5f;

    void Awake()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
       
        transform.position -= new Vector3(0, moveDownSpeed, 0);


        if (moveDownSpeed != 0f && transform.position.y <= Screen.height / 2 + 15)
        {
            moveDownSpeed = 0f;
            AudioSource audio = GetComponent<AudioSource>();
            audio.PlayOneShot(audioClip);
        }
    }
}
