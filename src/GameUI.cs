/*
 * Shows or hides the shout info object, if one is assigned.
 */
using UnityEngine;

public class GameUI : MonoBehaviour {


    public GameObject mShoutInfo;


    public void ShowShoutInfo(bool pVal) {
        if (mShoutInfo) {
            mShoutInfo.SetActive(pVal);
        }
    }
}
