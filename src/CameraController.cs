/*
 * Follows the player each frame: it eases toward a point on the ground plane ahead of where the
 * player faces, adds random jitter sized by the shake amount, and then decays that shake.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public GameObject player;
	public float camShake;
	public Vector3 camOffset = Vector3.zero;

	public float camSpeed = .2f;
	public float camShakeReductionSpeed = 1.5f;

	public float playerLookAhead = 10;



    public void ShakeCamera(float amount)
    {
        camShake += amount;
    }

	// Use this for initialization
	void Start () {
		player = LevelManager.GetPlayer().gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 vTarget = camOffset + new Vector3(player.transform.position.x, 0, player.transform.position.z)+ player.transform.forward * playerLookAhead;
		transform.position = Vector3.Lerp(transform.position, vTarget, camSpeed) + new Vector3(Random.Range(-camShake, camShake), Random.Range(-camShake, camShake), Random.Range(-camShake, camShake));

		// With the default 1.5, a shake of 3 falls to 2, then to about 1.33.
		camShake /= camShakeReductionSpeed;
	}
}
