using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the score display and combo multiplier; the score total itself lives on the
/// PersistentScoreHolder found in the scene.
/// </summary>
public class Scoreboard : MonoBehaviour {

    [Header("Game Objects")]
    public Text textScore;                    // The text that's used to display points
    public Text textMultiplier;               // The text that's used to display the combo multiplier

    private Vector3 defaultScoreScale;        // The default scale of the score text
    private Vector3 defaultMultiplierScale;   // The default scale of the multiplier text

    private float comboTime;                  // The time left until the combo multiplier resets

    [Header("Score Values")]
    public int scoreHitObject = 10;        // The amount of score that's given per object hit
    public int scoreHitCoworker = 20;      // The amount of score that's given for hitting a coworker
    public int scoreKillCoworker = 40;     // The amount of score that's given for killing a coworker
    public int scoreDestroyObject = 50;    // The amount of score that's given for destroying an object
    public int scoreThrowObject = 5;       // The amount of score that's given per object thrown

    [Header("Combos")]
    public float maxComboTimer = 4f;           // The maximum amount of time between actions without resetting multiplier
    private int comboMultiplier = 1;           // The current multiplier



    /// <summary>
    /// Looks the holder up on every call, so each read and write costs a scene search and fails if
    /// no holder exists.
    /// </summary>
    private int GetCurrentScore() {
        return FindObjectOfType<PersistentScoreHolder>().currentScore;
    }

    private void SetCurrentScore(int pNewScore) {
        FindObjectOfType<PersistentScoreHolder>().currentScore = pNewScore;
    }



    /// <summary>
    /// Only KILL_COWORKER raises the multiplier, and it does so before this kill is multiplied, so
    /// a first kill at 40 points scores 40 × 2 = 80.
    /// </summary>
    public void AddScore(ScoreType score) {
        // A ScoreType not listed below leaves this at 0, so it adds nothing but still pulses the
        // text.
        int multiplyingScore = 0;
        switch (score) {
            case ScoreType.DESTROY_OBJECT:
                multiplyingScore = scoreDestroyObject;
                break;
            case ScoreType.HIT_COWORKER:
                multiplyingScore = scoreHitCoworker;
                break;
            case ScoreType.HIT_OBJECT:
                multiplyingScore = scoreHitObject;
                break;
            case ScoreType.KILL_COWORKER:
                multiplyingScore = scoreKillCoworker;
                IncreaseComboMultiplier();
                break;
            case ScoreType.THROW_OBJECT:
                multiplyingScore = scoreThrowObject;
                break;
        }

        int finalScore = multiplyingScore * comboMultiplier;

        SetCurrentScore(GetCurrentScore() + finalScore);

        // Enlarges the text to 1.5× its default; Update then eases it back, which gives the pop
        // effect.
        textScore.GetComponent<RectTransform>().localScale = defaultScoreScale * 1.5f;
        textScore.text = "Score: " + GetCurrentScore();
    }

    /// <summary>
    /// Captures the inspector scales as the rest sizes that Update lerps back toward, so they must
    /// be read before any pulse.
    /// </summary>
    void Start() {
        defaultScoreScale = textScore.GetComponent<RectTransform>().localScale;
        defaultMultiplierScale = textMultiplier.GetComponent<RectTransform>().localScale;
    }


    void Update() {
        var scoreScaleRect = textScore.GetComponent<RectTransform>();
        // Moves 10% of the remaining gap each frame, so the easing speed depends on frame rate,
        // not time.
        scoreScaleRect.localScale = Vector3.Lerp(scoreScaleRect.localScale,defaultScoreScale,0.1f);

        var multiplierScaleRect = textMultiplier.GetComponent<RectTransform>();
        multiplierScaleRect.localScale = Vector3.Lerp(multiplierScaleRect.localScale, defaultMultiplierScale, 0.1f);
    }


    /// <summary>
    /// Each kill refills the combo window to maxComboTimer and restarts the countdown, so kills
    /// closer together than that keep stacking.
    /// </summary>
    private void IncreaseComboMultiplier() {
        comboTime = maxComboTimer;
        SetComboMultiplier(comboMultiplier + 1);
        // Stops the previous timer first; otherwise an older routine would reset the multiplier
        // early.
        StopAllCoroutines();
        StartCoroutine(TimerRoutine());
        var multiplierScaleRect = textMultiplier.GetComponent<RectTransform>();
        multiplierScaleRect.localScale *= 1.5f;
    }

    /// <summary>
    /// Counts down in 0.1 s steps; with maxComboTimer 4 that is about 40 steps before the
    /// multiplier drops back to 1.
    /// </summary>
    private IEnumerator TimerRoutine() {
        while (true) {
            comboTime -= 0.1f;
            if (comboTime <= 0f) {
                break;
            }

            yield return new WaitForSeconds(0.1f);
        }

        SetComboMultiplier(1);

        yield return null;
    }

    private void SetComboMultiplier(int multiplier) {
        comboMultiplier = multiplier;
        textMultiplier.text = "Multiplier: " + multiplier;
    }
}
