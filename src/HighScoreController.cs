/*
 * Fills three name and time label pairs once, in Awake, from the PlayerPrefs slots "first",
 * "second" and "third" that GameController writes after a win.
 */
using UnityEngine;
using TMPro;
public class HighScoreController : MonoBehaviour
{
    public TextMeshProUGUI player1Name;
    public TextMeshProUGUI player1Score;
    public TextMeshProUGUI player2Name;
    public TextMeshProUGUI player2Score;
    public TextMeshProUGUI player3Name;
    public TextMeshProUGUI player3Score;

    private void Awake()
    {
        string firstHighScore = PlayerPrefs.GetString("first");
        string secondHighScore = PlayerPrefs.GetString("second");
        string thirdHighScore = PlayerPrefs.GetString("third");

        // A slot counts only if it holds the separator; otherwise both of its labels show
        // "<empty>".
        if (firstHighScore.Contains("!@#$"))
        {
            player1Name.SetText(firstHighScore.Split("!@#$")[0]);
            // The time is shown as stored, with an "s" added.
            player1Score.SetText(firstHighScore.Split("!@#$")[1] + "s");
        } else {
            player1Name.SetText("<empty>");
            player1Score.SetText("<empty>");
        }
        
        if (secondHighScore.Contains("!@#$"))
        {
            player2Name.SetText(secondHighScore.Split("!@#$")[0]);
            player2Score.SetText(secondHighScore.Split("!@#$")[1] + "s");
        } else {
            player2Name.SetText("<empty>");
            player2Score.SetText("<empty>");
        }
        if (thirdHighScore.Contains("!@#$"))
        {
            player3Name.SetText(thirdHighScore.Split("!@#$")[0]);
            player3Score.SetText(thirdHighScore.Split("!@#$")[1] + "s");
        } else {
            player3Name.SetText("<empty>");
            player3Score.SetText("<empty>");
        }

    }

}
