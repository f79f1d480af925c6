/*
 * Moves the object left 90 units per frame until x ≤ -5208. It then stops the object and loads the
 * TitleScreen scene two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFO : MonoBehaviour
{
    public float moveSpeed = 90f;
    

    void Update()
    {
        transform.position -= new Vector3(moveSpeed, 0f, 0f);

        if(transform.position.x <= -5208)

        {
            Debug.Log("Stop Moving Black Transition");
            moveSpeed = 0f;
            // The position check stays true, so a new LoadMenu starts every frame until the scene
            // changes.
            StartCoroutine(LoadMenu());
        }
        
    }

    IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(2.0f);
        Application.LoadLevel("TitleScreen");
    }

    void Destroy()
    {
        Destroy(this, 5.0f);
        Debug.Log("This Object Is Destroyed");
    }
}
