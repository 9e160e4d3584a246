/*
 * Validates a typed player name and asks the leaderboard server whether it is free, with a
 * 10-second timeout. loadsucess tracks the request: -2 means idle or rejected, 0 loading, 1
 * accepted and -1 timed out. Update shows the matching warning.
 */
using UnityEngine;
using System.Collections;

public class LoginButton : MonoBehaviour
{
    public Login login;
	public UILabel name;
	public UILabel warning;

    private WWW httpRequestGameInfo;
    private int loadsucess;

    private const float waitTime = 10f;
    private float elapsedTime;
	// Use this for initialization
	void Start ()
	{
	
        loadsucess = -2;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (loadsucess == 0)
        {
            elapsedTime += Time.deltaTime;
            // On timeout the request is disposed and the state becomes -1, so the network warning
            // shows every frame after.
            if (elapsedTime >= waitTime)
            {
                StopCoroutine("LoadHTML");
                httpRequestGameInfo.Dispose();
                httpRequestGameInfo = null;
                loadsucess = -1;

            }
        }

        if(loadsucess ==1)
        {
            warning.text = string.Empty;
            
        }
        if (loadsucess == -1)
        {
            warning.text = "Please check you network and reload!!!";

        }
	}

	public void OnclickOk()
	{
		loadsucess = 0;
		elapsedTime = 0;
		// Removes the underscore cursor before checking that the length is 4 to 12; for example,
		// "ASH_" is 3 characters and is rejected.
		string s=name.text.Replace("_", string.Empty);
        if (s.Length < 4)
        {
            warning.color = Color.red;
            warning.text = "*Minimum 4 character!";
            loadsucess = -2;
            return;
        }
        if (s.Length > 12)
        {
            warning.color = Color.red;
            warning.text = "*Maximum 12 character!";
            loadsucess = -2;
            return;
        }
        // Starting the coroutine by name lets Update stop it with StopCoroutine on timeout.
        StartCoroutine("LoadHTML", s);
	}

    public IEnumerator LoadHTML(string t)
    {
        string url = "http://leaderboard.example/whothat2/query.php?U=" + t;
 
        warning.color = Color.green;
        warning.text = "Loading...";
        httpRequestGameInfo = new WWW(url);
        yield return httpRequestGameInfo;
        if (httpRequestGameInfo != null && string.IsNullOrEmpty(httpRequestGameInfo.error))
        {
            
            // A response of exactly "yes" saves the name, marks the login and hides the panel
            // before refreshing the rating; any other text is reported as a taken name.
            if (httpRequestGameInfo.text.CompareTo("yes") == 0)
            {
                PlayerPrefs.SetString("KEY_NAME", t);
                PlayerPrefs.SetInt("KEY_LOGIN", 1);
                login.UnLoadLogin();
                login.Finish(); 
                loadsucess = 1;
            }
            else
            {
                 loadsucess = -2;
                warning.color = Color.red;
                warning.text = "*Name is already in use";
            }
        }
    }
}
