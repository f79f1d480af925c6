/*
 * Sends control code 1 to the scene's PlayerCombat, if there is one, when pressed.
 */
using UnityEngine;

public class AButton : MonoBehaviour {
    public void OnPress() {
        print("PRESS " + name + "!");
        PlayerCombat player = FindObjectOfType<PlayerCombat>();
        if (player) {
            player.HandleControls(1);
        }
    }
}
