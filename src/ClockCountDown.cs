/*
 * Runs a 90-second countdown, shown as minutes:seconds with the seconds zero-padded. When time
 * runs out it kills the Player and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClockCountDown : MonoBehaviour
{
    public Text clockTimeTxt;
    private float secondsLeft = 90f;


    void Awake()
    {
    }

    private void UpdateClock()
    {
        secondsLeft -= Time.deltaTime;
        int minutes = Mathf.FloorToInt(secondsLeft / 60F);
        string TextFormat = string.Empty;
        // Pads single-digit seconds. With 65.7 s left, minutes is 1 and 65 % 60 = 5, so the clock
        // shows 1:05.
        if (((int)secondsLeft % 60) < 10)
        {
            TextFormat = "0";
        }
        clockTimeTxt.text = minutes.ToString() + ":" + TextFormat + ((int)secondsLeft % 60).ToString();
        if (secondsLeft < 0f)
        {

            Player player = FindObjectOfType<Player>();
            player.Die();
            // Destroying the clock's object stops Update, so Die is called only once.
            Destroy(this.gameObject);
        }
    }


    // Use this for initialization
    void Start()
    {

        UpdateClock();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateClock();
    }
}
