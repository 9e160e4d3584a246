/*
 * Runs a quiz round as a state machine on status. State 0 shows the question sprite and accepts a
 * pick. State 1 waits a random delay after confirmation, 2 reveals right and wrong options, 5
 * scores and announces the result, and 3 spins a question-mark image before the next round.
 * OnclickABCD records a pick and opens a confirmation popup; OnclickYes moves to state 1 and stops
 * the Clock, and OnclickNo cancels. The Clock can also set status to 2 when time runs out, which
 * scores an unpicked round as wrong.
 */
using UnityEngine;
using System.Collections;
using System;

public class Image : MonoBehaviour
{
    public SpriteRenderer backGround;
    public GameObject root;
    public ArrayList listAtlas;
    public UIAtlas atlasMain;
    public UIAtlas a0;
    public ArrayList listUILabel;
    public ArrayList listUIButton;
    private Data data;
    public UILabel lA, lB, lC, lD;
    public UIButton bA, bB, bC, bD;
    /// <summary>
    /// Round state 0, 1, 2, 5 or 3 as handled in Update; it is public because Clock writes 2 on
    /// timeout.
    /// </summary>
    public int status;
    private int flag;
    public Popup popup;
    public SpringPosition anwer;
    public Score score;
    public Clock clock;
    /// <summary>
    /// Chosen option index 0 to 3, or -1 when none; it blocks further picks until cleared.
    /// </summary>
    private int pick = -1;
    private float wait;
    private bool bAnswer = false;
    private dto dt;
    private Answer ans;
    private int count;
    private GameObject lscore;
    private bool first = true;
    private Sprite sprite;
    public UILabel welldone;
    /// <summary>
    /// Time.time at which the current wait began, with -1 meaning not started; waitTime sets and
    /// clears it.
    /// </summary>
    private float start=-1;

    private int right;
    // Use this for initialization
    void Start()
    {
        listAtlas = new ArrayList();
        data = new Data();
        listAtlas.Add(a0);

         // Labels and buttons are stored in option order, so an index from OnclickABCD or
         // ans.answer addresses both lists.
         listUILabel = new ArrayList();
        listUILabel.Add(lA);
        listUILabel.Add(lB);
        listUILabel.Add(lC);
        listUILabel.Add(lD);


        listUIButton = new ArrayList();
        listUIButton.Add(bA);
        listUIButton.Add(bB);
        listUIButton.Add(bC);
        listUIButton.Add(bD);

        Init();
        
    }

    private void LoadAnswer()
    {
        anwer.target = new Vector3(6.47f, -28f, 0);
        anwer.enabled = true;
    }

    private void UnloadAnswer()
    {
        anwer.target = new Vector3(6.47f, -200f, 0);
        anwer.enabled = true;
    }

    public void Init()
    {
        // The secret must be drawn before GetAnswer, which places its index among the options.
        dt = data.GetRandomSecret();
        ans = data.GetAnswer(dt.num);
        welldone.text = string.Empty;
        lA.text = ans.A.value;
        lB.text = ans.B.value;
        lC.text = ans.C.value;
        lD.text = ans.D.value;
      
        
    }

    // Update is called once per frame
    void Update()
    {
        switch (status)
        {
            case 0:
                // Loaded once per round and cached; state 3 sets it back to null so the next
                // secret's image is loaded, for example "Res/Abra0".
                if (sprite == null)
                {
                    sprite = Resources.Load("Res/" + dt.value + "0", typeof(Sprite)) as Sprite;
                }
                backGround.sprite =sprite;
                break;
            case 1:
                if (waitTime())
                {
                    status = 2;
                    wait = 2;
                }
                break;
            case 2:
                popup.UnloadPopup();
                LoadAnswer();
                // A right pick gives the chosen button the item2 sprite. A wrong pick gets item3
                // and red text while the correct label turns green. With no pick, as after a
                // timeout, the correct label turns red.
                if (bAnswer)
                {
                    if (pick >= 0)
                    {
                        (listUIButton[pick] as UIButton).normalSprite = "item2";
                        (listUILabel[pick] as UILabel).color = Color.white;
                    }
                }
                else
                {
                    if (pick >= 0)
                    {
                        (listUIButton[pick] as UIButton).normalSprite = "item3";
                        (listUILabel[pick] as UILabel).color = Color.red;
                        (listUILabel[ans.answer] as UILabel).color = Color.green;
                    }
                    else
                    {
                        (listUILabel[ans.answer] as UILabel).color = Color.red;
                    }
                
                }
                status = 5;
                break;
            case 5:
                // The first flag makes this block run once per entry into state 5, and the
                // floating score label is destroyed after 2 s.
                if (lscore == null && first)
                {
                    lscore = (GameObject)Instantiate(Resources.Load("LScore", typeof(GameObject)));
                     UILabel l=lscore.GetComponent<UILabel>();
                    // A wrong or missed answer costs one point; a right one gains one.
                    if (!bAnswer)
                    {
                        l.color = Color.red;
                        l.text = "-1";
                        score.Increate(-1);
                        welldone.text = "Incorect";
                        SoundManager.playOneShot(SoundManager.Instance.fail);
                    }
                    else
                    {
                        welldone.text = "Well-done";
                        SoundManager.playOneShot(SoundManager.Instance.win);
                        score.Increate(1);
                        
                    }
                   
                    lscore.transform.localScale = new Vector3(1, 1, 1);
                    Destroy(lscore, 2);
                    first = false;
                }
                if (waitTime())
                {
                    welldone.text = string.Empty;

                    status = 3;
                    first = true;
                    wait = 1.5f;
                    backGround.sprite = Resources.Load("Res/qmark", typeof(Sprite)) as Sprite;
                }
                break;
            case 3:
                Vector3 v = backGround.transform.localEulerAngles;
                // Adds 2 degrees around y per frame for the 1.5 s set in state 5, so the amount of
                // spin depends on frame rate.
                v.y = v.y + 2;
                backGround.transform.localEulerAngles = v;
                if (waitTime())
                {
                    // The next round restarts in order: clear the pick and colors, restart the
                    // clock, draw a new question, then zero the rotation.
                    status = 0;
                    sprite = null;
                    Reset();
                    clock.Reset();
                    Init();
                    
                    backGround.transform.localEulerAngles = Vector3.zero;
                }
                break;

        }
    }

    void Reset()
    {
        for (int i = 0; i < listUIButton.Count; i++)
        {
            (listUIButton[i] as UIButton).normalSprite = "item";
            (listUILabel[i] as UILabel).color = Color.white;
        }
        pick = -1;
        bAnswer = false;
    }

    void PopUp()
    {

    }

    public void OnclickABCD(int option)
    {
        // Only one pick is accepted per round, and only while the question is shown; OnclickNo
        // resets pick to -1 to allow another.
        if (pick != -1 || status != 0)
        {
            return;
        }
        SoundManager.playOneShot(SoundManager.Instance.clickBtnSound);
        pick = option;
        UnloadAnswer();
        // bAnswer becomes true only when the picked index equals ans.answer; for example, pick 2
        // with answer 2 sets it.
        bAnswer = false;
        switch (pick)
        {
            case 0:
                popup.LoadPopup(ans.A.value);
                if (ans.answer == 0)
                {
                    bAnswer = true;
                }
                break;
            case 1:
                popup.LoadPopup(ans.B.value);
                if (ans.answer == 1)
                {
                    bAnswer = true;
                }
                break;
            case 2:
                popup.LoadPopup(ans.C.value);
                if (ans.answer == 2)
                {
                    bAnswer = true;
                }
                break;
            case 3:
                if (ans.answer == 3)
                {
                    bAnswer = true;
                }
                popup.LoadPopup(ans.D.value);
                break;
        }
    }

    public void OnclickYes()
    {
        // Confirmation needs a pending pick during state 0.
        if (pick == -1 || status != 0)
        {
            return;
        }
        //show answer
        (listUIButton[pick] as UIButton).normalSprite = "item1";
        (listUILabel[pick] as UILabel).color = Color.green;
        popup.UnloadPopup();
        LoadAnswer();
        status = 1;
        // Random delay between the wait_w bounds before the reveal; setting start to -1 makes
        // waitTime begin timing on its next call.
        wait = UnityEngine.Random.Range(wait_w.TIME_MIN_A, wait_w.TIME_MAX_A);
        start = -1;
        // Stopping the clock keeps its timeout from setting status 2 during the reveal.
        clock.stop = true;
    }

    public void OnclickNo()
    {
        flag = 0;
        wait = 0;
        bAnswer = false;
        pick = -1;
        popup.UnloadPopup();
        LoadAnswer();
    }

    /// <summary>
    /// Returns true once wait seconds have passed since its first call after start was cleared,
    /// then clears start so the next wait begins fresh. For example, wait 1.5 with the first call
    /// at 10.0 returns true from Time.time 11.5 on.
    /// </summary>
    private bool waitTime()
    {
        
        if (start == -1)
        {
            start = Time.time;
        }
        if (wait <= (Time.time - start))
        {
            start = -1;
            return true;
        }
        return false;
    }

}
