/*
 * Keeps the running score in PlayerPrefs under KEY_SCORE. Start reads it once, then each Increate
 * adds to it, saves it and shows it.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    public UILabel label;
    private int score;

	// Use this for initialization
	void Start ()
	{
        score = PlayerPrefs.GetInt("KEY_SCORE");
        label.text = score + "";
	}

    public void Increate(int n)
    {
        score += n;
        PlayerPrefs.SetInt("KEY_SCORE", score);
        label.text = score + "";
    }
}
