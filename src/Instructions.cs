using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the instructions for five seconds, then loads the studio screen.
/// </summary>
public class Instructions : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        StartCoroutine(WaitToChangeLevels());
    }

    IEnumerator WaitToChangeLevels() {
        yield return new WaitForSeconds(5f);
        Application.LoadLevel("StudioScreen");
    }
}
