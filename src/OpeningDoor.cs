/*
 * Swings two door leaves open to 90 and -90 degrees of world yaw while any collider tagged
 * Character is inside the trigger, and back to closed otherwise. Each frame covers openSpeed of
 * the remaining angle.
 */
using UnityEngine;

public class OpeningDoor : MonoBehaviour {

    private int inTrigger = 0;

    public Transform door1;
    public Transform door2;
    public float openSpeed = 0.1f;
    void OnTriggerEnter (Collider c)
    {
        if(c.gameObject.tag != "Character")
        {
            return;
        }
        inTrigger++;
    }
    void OnTriggerExit (Collider c)
    {
        if (c.gameObject.tag != "Character")
        {
            return;
        }
        inTrigger--;
    }

    void Update()
    {
        float modifier = 0;
        if(inTrigger != 0)
        {
            modifier = 90.0f;
        }
        door1.rotation = Quaternion.Lerp(door1.rotation, Quaternion.Euler(0, modifier, 0), openSpeed);
        door2.rotation = Quaternion.Lerp(door2.rotation, Quaternion.Euler(0, -modifier, 0), openSpeed);
    }
}
