/*
 * Sends control code 2 to the scene's PlayerCombat, if there is one, when pressed.
 */
using UnityEngine;

public class BButton : MonoBehaviour {
    public void OnPress() {
        print("PRESS " + name + "!");

        PlayerCombat player = FindObjectOfType<PlayerCombat>();
        if (player) {
            player.HandleControls(2);
        }
    }
}
