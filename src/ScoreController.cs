/*
 * Holds one session's counters. At game over it adds the earned money to the saved total and
 * compares the destroyed-car count with the stored best.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour {
    public bool TestDeletePrefs;

    public int destroyedCarsCount;
    public int distance;
    public int bonusScore;

    public int money;

    private bool isNewHighScore;
    private string finalScoreMessage = string.Empty;
    
    // Use this for initialization
    void Start () {
        // This test switch wipes every saved preference, including money and high score, on each
        // start.
        if (TestDeletePrefs)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }

    public bool IsHighScore()
    {
        return isNewHighScore;
    }

    public string GetFinalScoreMessage()
    {
        return finalScoreMessage;
    }

	public void OnGameOver()
	{
        PrefsHelper.AddMoney(money);
        
        int currentHighCarsDestroyed = PrefsHelper.GetInt("prefs_highscore", 0);

        // The high score counts destroyed cars, and only a strictly higher count replaces it; a
        // tie is not a new record.
        if (destroyedCarsCount > currentHighCarsDestroyed) {
            isNewHighScore = true;
            PrefsHelper.SetInt("prefs_highscore", destroyedCarsCount);
        } else {
            isNewHighScore = false;
        }

        finalScoreMessage = "Crashed " + destroyedCarsCount + " cars!";
    }
}
