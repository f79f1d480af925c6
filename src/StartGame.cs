/*
 * Drives the title screen. Clicking or pressing Attack removes the logo and prompt, plays sounds
 * and sets wasPressed, which makes the camera descend each frame. When the camera reaches y = -4.4
 * it stops, and from then on the semi truck moves right every frame.
 */
using UnityEngine;

public class StartGame : MonoBehaviour
{
    public GameObject camera;
    public GameObject pressATxt;
    public GameObject semiTruck;
    public GameObject gameLogo;
    public GameObject cloud1;
    public GameObject cloud2;
    public AudioClip audioClip;
    public AudioClip clickSound;
    public AudioSource click;

    int wasPressed;

    private float camSpeed = 0.4f;
    private float semiTruckSpeed = 0.5f;

    public float fadeOutTimer = 2f;

    void Awake()
    {
        wasPressed = 0;
        RotateTxt();
    }

    void Update()
    {
        CheckInput();
        MoveCamera();
        CheckCameraBounds();
    }

    void CheckInput()
    {
        // This check ignores wasPressed, so every later press plays both sounds again.
        if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Attack"))
        {
            wasPressed = 1;
            Debug.Log("Press A To Play: Was Pressed");
            Destroy(gameLogo, 0.5f);
            Destroy(pressATxt, 0.5f);
            Destroy(cloud1, 15f);
            click.PlayOneShot(clickSound);
            AudioSource.PlayClipAtPoint(audioClip, new Vector3(0, -2, 2));
        }
        
    }
    void MoveCamera()
    {
        if (wasPressed == 1)
        {
            // The camera moves 0.4 × 1.25 = 0.5 units down per frame, not scaled by frame time.
            // Once camSpeed is zeroed it stays where it is.
            camera.transform.position -= new Vector3(0, camSpeed, 0) * 1.25f;
        }
    }

    void MoveTruck()
    {
        semiTruck.transform.position += new Vector3(semiTruckSpeed, 0, 0);
    }

    void CheckCameraBounds()
    {
        // This condition stays true after the camera stops, so MoveTruck runs every frame from
        // then on.
        if (camera.transform.position.y <= -4.4)
        {
            camSpeed = 0;
            MoveTruck();
        }
    }

    void RotateTxt()
    {
        // Called once: the looping tweens live on pressATxt and go with it when it is destroyed.
        iTween.RotateTo(pressATxt, iTween.Hash("z", 10, "time", 1.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutExpo, "oncompletetarget", this.gameObject));
        iTween.ScaleTo(pressATxt, iTween.Hash("x", 3, "y", 3, "time", 1.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutExpo, "oncompletetarget", this.gameObject));
    }
}
