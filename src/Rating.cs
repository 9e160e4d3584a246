/*
 * Sends the saved name and score to the leaderboard server and builds ranked rows from the reply.
 * The reply is read as the player's rank followed by name and score pairs. ProcessData creates a
 * row per pair under root, highlights the first row and the player's own row, and uses a seventh
 * row for the player when outside the top five. loadsucess follows the same scheme as the login
 * request: 0 loading, 1 done and -1 timed out after 10 seconds.
 */
using UnityEngine;
using System.Collections;
using System;

public class DataRating
{

    public string name;
    public string value;
    public DataRating(string name, string value)
    {
        this.name = name;
        this.value = value;
    }


}

public class Rating : MonoBehaviour
{

    private const float waitTime = 10f;
    /// <summary>
    /// Local y of the first row; each later row sits 25 units lower.
    /// </summary>
    private const float top = 90;
    private WWW httpRequestGameInfo;
    private string position;
    private ArrayList listUser;
    public GameObject root;

    public UILabel load;
    public UILabel you;

    private int loadsucess;
    private float count;
    private float elapsedTime;
    private bool onclick;
    private bool top5;
    void Start()
    {
        loadsucess = -2;
        if (PlayerPrefs.GetInt("KEY_LOGIN") == 1)
        {
            Refresh();
        }
        
    }

    public void Refresh()
    {
        listUser = new ArrayList();
        StartCoroutine("LoadHTML");
        loadsucess = 0;
        elapsedTime = 0;
        top5 = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("gamePlay");
        }
        if (loadsucess == 0)
        {
            load.text = "Loading...";
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= waitTime)
            {
                StopCoroutine("LoadHTML");
                httpRequestGameInfo.Dispose();
                httpRequestGameInfo = null;
                loadsucess = -1;

            }
        }

        if (loadsucess == 1)
        {
            load.text = string.Empty;

        }
        if (loadsucess == -1)
        {
            load.text = "Please check you network and reload!!!";

        }



    }

    public void OnClick()
    {
        onclick = true;
    }

    public IEnumerator LoadHTML()
    {
        string url = "http://leaderboard.example/whothat2/" + "?U="+PlayerPrefs.GetString("KEY_NAME") + "&S=" + PlayerPrefs.GetInt("KEY_SCORE");
        httpRequestGameInfo = new WWW(url);
        yield return httpRequestGameInfo;
        if (httpRequestGameInfo != null && string.IsNullOrEmpty(httpRequestGameInfo.error))
        {
            ProcessData(httpRequestGameInfo.text);
        }
    }
    
    private void ProcessData(string text)
    {
        // Appends a dots pair and the player's own name and score, so after five returned pairs
        // row six shows dots and row seven the player.
        text += " ... ... "+PlayerPrefs.GetString("KEY_NAME")+" "+PlayerPrefs.GetInt("KEY_SCORE");
        // Split with no arguments splits on whitespace, so each name and score must be a single
        // token.
        string[] data = text.Split();
        you.text = "You : " + data[0];
        loadsucess = 1;
        // Rank parsed from the first token; int.Parse throws if that token is not a number.
        int r = int.Parse(data[0]);
        // i walks odd indices, each a name followed by its score, and the row number is (i + 1) /
        // 2. For example, i = 5 is row 3 at y = 90 - 125 / 2 = 90 - 62 = 28, using integer
        // division.
        for (int i = 1; i < data.Length - 1; i += 2)
        {
            listUser.Add(new DataRating(data[i], data[i + 1]));
            GameObject go = (GameObject)Instantiate(Resources.Load("TH", typeof(GameObject)));
            go.transform.parent = root.transform;
            go.transform.localPosition = new Vector3(0, top - 25 * i / 2, 0);
            go.transform.localScale = new Vector3(1, 1, 1);
            UILabel[] labels = go.GetComponentsInChildren<UILabel>();
            UISprite bar = go.GetComponentInChildren<UISprite>();
            if (i == 1)
            {
                bar.spriteName = "bar_red";
            }
            // The player's row turns green when their rank is 1 to 5, and top5 then removes row
            // seven.
            if ((i + 1) / 2 == r && r <= 5)
            {
                top5 = true;
                  bar.spriteName = "bar_green";
            }
          // Row 7 holds the player's own entry: green when they are outside the top five,
          // otherwise destroyed since they already appear above.
          if((i+1)/2==7)
          {
              
              if (!top5)
              {
                  bar.spriteName = "bar_green";
              }
              else
              {
                  Destroy(go);
                  continue;
              }
              
          }
            foreach (UILabel label in labels)
            {
                // Row prefab labels are found by their placeholder text name, stt and score; stt
                // gets the row number, or the player's rank in row 7.
                switch (label.text)
                {

                    case "name":
                        label.text = data[i];
                        break;
                    case "stt":
                        if ((i + 1) / 2 == 7)
                        {
                            label.text =""+r;
                            
                        }
                        else
                        {
                            label.text = i / 2 + 1 + "";
                        } break;
                    case "score":
                        label.text = data[i + 1];
                        break;
                }
            }
        }
    }
}
