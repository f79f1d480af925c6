/*
 * Plays a scripted intro. Six emoji sprites start invisible, and a coroutine shows and hides them
 * at fixed delays, playing a sound with the first. It then sets moveTruck so Update drives the
 * semi truck left. When the truck reaches x = -150, the next scene in build order is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Emoji : MonoBehaviour
{
    public GameObject emoji1;
    public GameObject emoji2;
    public GameObject emoji3;
    public GameObject emoji4;
    public GameObject emoji5;
    public GameObject emoji6;
    public GameObject semiTruck;

    public int moveTruck;
    public float moveSpeed = -0.2f;


    /// <summary>
    /// Alpha 0 hides each sprite but keeps its colour white, so setting alpha to 1 later shows it
    /// untinted.
    /// </summary>
    void Awake()
    {
        emoji1.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        emoji2.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        emoji3.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        emoji4.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        emoji5.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        emoji6.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
    }

    void Start()
    {
        StartCoroutine(EmojiRoutine());
    }



    /// <summary>
    /// The delays add up as a timeline: emoji1 shows at 15 s and hides at 18.8 s, emoji2 shows at
    /// 17.3 s and hides at 23.7 s, and the truck is released about 39.15 s after Start.
    /// </summary>
    IEnumerator EmojiRoutine()
    {
        yield return new WaitForSeconds(15f);
        Debug.Log("Swap Out Graphic");
        emoji1.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        GetComponent<AudioSource>().Play();

        yield return new WaitForSeconds(2.3f);
        Debug.Log("Swap Out Graphic");
        emoji2.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        yield return new WaitForSeconds(1.5f);
        emoji1.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        
        yield return new WaitForSeconds(3.9f);
        emoji4.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        yield return new WaitForSeconds(1f);
        emoji2.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        yield return new WaitForSeconds(1.5f);
        emoji3.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        yield return new WaitForSeconds(1f);
        emoji4.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        yield return new WaitForSeconds(3.85f);
        emoji3.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        yield return new WaitForSeconds(0.1f);
        emoji5.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        yield return new WaitForSeconds(4.5f);
        emoji5.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        yield return new WaitForSeconds(1f);
        emoji6.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        yield return new WaitForSeconds(2f);
        emoji6.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        yield return new WaitForSeconds(1.5f);

        // Update moves the truck only while this value is 1.
        moveTruck = 1;
    }



    void Update()
    {
        if (moveTruck == 1)
        {
            // The truck moves by moveSpeed per frame, not scaled by Time.deltaTime, so at -0.2 it
            // travels 0.2 units left each frame whatever the frame rate.
            semiTruck.transform.position += new Vector3(moveSpeed, 0, 0);
        }
        // This check runs whether or not the truck is moving. Zeroing moveSpeed halts the truck
        // while the next scene loads.
        if (semiTruck.transform.position.x <= -150f)
        {
            moveSpeed = 0;
            int nextSceneToLoad = SceneManager.GetActiveScene().buildIndex + 1;
            SceneManager.LoadScene(nextSceneToLoad);
        }
    }
}
