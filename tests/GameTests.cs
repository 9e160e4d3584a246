// One short test a job, through the scenes that the example lays out, and tests of the rules they rest on.
// The engine stand-in has static state: the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so the constructor's reset runs before every one.
/// </summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        // A fresh start: no sound manager yet, and no server until a test starts one.
        typeof(SoundManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
        // Begin resets the engine and PlayerPrefs and loads the menu, so each test starts there.
        Player.Begin();
    }

    /// <summary>
    /// Takes the last object with that name, the one built most recently, and its first component
    /// of type T; it throws when no object has the name.
    /// </summary>
    static T Find<T>(string name) where T : Component => Engine.objects.Last(g => g.name == name).GetComponent<T>();
    static UILabel Label(string name) => Find<UILabel>(name);
    static string Picture => Find<SpriteRenderer>("backGround").sprite.name;
    /// <summary>
    /// Drops the first four characters, the Res/ prefix, and the last one: a picture named
    /// Res/abcd1 gives abcd.
    /// </summary>
    static string Secret => Picture.Substring(4, Picture.Length - 5);

    /// <summary>
    /// With right true, gives the first of A to D whose label equals Secret; with false, the first
    /// that differs. First throws when none qualifies.
    /// </summary>
    static char Pick(bool right) => "ABCD".First(c => (Label("l" + c).text == Secret) == right);

    /// <summary>
    /// Steps 0.1 s at a time, at most 400 times (40 s of game time), and fails if the condition
    /// still does not hold.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++)
        {
            Player.Do("wait 0.1");
        }
        Assert.True(done());
    }

    /// <summary>
    /// Starts a game from the menu, picks a right or wrong name and confirms it with Yes.
    /// </summary>
    static void Answer(bool right)
    {
        Player.Do("ButtonMenu.OnclickStart");
        Player.Do("ButtonAnswer.OnClick" + Pick(right));
        Player.Do("ButtonAnswer.OnPopupYes");
    }

    static void Type(string keys)
    {
        foreach (string key in keys.Split(' '))
        {
            Player.Do("Key" + key + ".Onclick");
        }
    }

    static Leaderboard Server()
    {
        Leaderboard server = new Leaderboard(0);
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        return server;
    }

    [Fact]
    public void Menu_buttons_load_scenes_prompt_and_quit()
    {
        Player.Do("Quit.Load");
        Assert.Equal(new Vector3(0, 80, 0), Find<SpringPosition>("popup").target);
        Player.Do("Quit.Unload");
        Assert.Equal(new Vector3(0, -150, 0), Find<SpringPosition>("popup").target);
        Player.Do("MoreGame.OnClick");
        Player.Do("ButtonMenu.OnclickRate");
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=com.example.moregames", output.ToString());
        Assert.Contains("UniRate: rate this game?", output.ToString());
        Player.Do("ButtonMenu.OnclickRating");
        Assert.Equal("rating", Engine.scene);
        // Escape steps back one scene at a time: rating to gamePlay, then gamePlay to menu.
        Player.Do("Escape");
        Assert.Equal("gamePlay", Engine.scene);
        Player.Do("Escape");
        Assert.Equal("menu", Engine.scene);
        Player.Do("ButtonMenu.OnclickStart");
        Assert.Equal("gamePlay", Engine.scene);
        Player.Do("ButtonMenu.OnclickMenu");
        Assert.Equal("menu", Engine.scene);
        Assert.Contains("Ad: interstitial", output.ToString());
        Player.Do("MenuButton.OnclickQuit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void A_question_shows_the_secret_and_four_names_one_of_them_the_secret()
    {
        Player.Do("ButtonMenu.OnclickStart");
        string[] names = "ABCD".Select(c => Label("l" + c).text).ToArray();
        Assert.StartsWith("Res/", Picture);
        Assert.Equal(4, names.Distinct().Count());
        Assert.Single(names, Secret);
        // The clock starts at 30; its text ends in a space and an apostrophe.
        Assert.Equal("30 '", Label("Clock").text);
    }

    [Fact]
    public void No_takes_the_pick_back_and_another_pick_opens_the_popup()
    {
        Player.Do("ButtonMenu.OnclickStart");
        Player.Do("ButtonAnswer.OnClickA");
        // A pick raises the confirm popup's spring to y 20, and No lowers it to -150.
        Assert.Equal(new Vector3(0, 20, 0), Find<SpringPosition>("spring").target);
        Player.Do("ButtonAnswer.OnPopupNo");
        Assert.Equal(new Vector3(0, -150, 0), Find<SpringPosition>("spring").target);
        Player.Do("ButtonAnswer.OnClickB");
        Assert.Equal(new Vector3(0, 20, 0), Find<SpringPosition>("spring").target);
        Assert.Equal(Label("lB").text, Label("answer").text);
    }

    [Fact]
    public void The_right_name_scores_then_the_mark_turns_and_a_new_question_comes()
    {
        Answer(true);
        char pick = Pick(true);
        string first = Picture;
        // The verdict follows a pause after Yes, so Until steps time rather than checking at once.
        Until(() => Label("welldone").text == "Well-done");
        // item2 marks the right pick's button and item3, below, a wrong one; item is the plain
        // sprite that Button sets.
        Assert.Equal("item2", Find<UIButton>("b" + pick).normalSprite);
        // LScore is the +1 prefab that Player registers, found once the game has instantiated it.
        Assert.Equal("+1", Label("LScore").text);
        Assert.Equal("1", Label("Score").text);
        Assert.Equal(1, PlayerPrefs.GetInt("KEY_SCORE"));
        Assert.Contains("sourceSound: win", output.ToString());
        // Between questions the picture becomes Res/qmark and turns (y above 0), then a new
        // picture replaces it.
        Until(() => Picture == "Res/qmark" && Find<SpriteRenderer>("backGround").transform.localEulerAngles.y > 0);
        Until(() => Picture != "Res/qmark");
        Assert.NotEqual(first, Picture);
        Assert.Equal("30 '", Label("Clock").text);
        Assert.Equal("item", Find<UIButton>("b" + pick).normalSprite);
        // The game scene stays loaded, so a second right pick is made directly and must bring the
        // score to 2.
        Player.Do("ButtonAnswer.OnClick" + Pick(true));
        Player.Do("ButtonAnswer.OnPopupYes");
        Until(() => Label("Score").text == "2");
    }

    [Fact]
    public void A_wrong_name_costs_one_and_shows_the_right_one_green()
    {
        Answer(false);
        char wrong = Pick(false), right = Pick(true);
        Until(() => Label("welldone").text == "Incorect");
        Assert.Equal("item3", Find<UIButton>("b" + wrong).normalSprite);
        Assert.Equal(Color.red, Label("l" + wrong).color);
        Assert.Equal(Color.green, Label("l" + right).color);
        // PlayerPrefs start empty, so one wrong pick takes both the shown and the stored score to
        // -1.
        Assert.Equal("-1", Label("Score").text);
        Assert.Equal(-1, PlayerPrefs.GetInt("KEY_SCORE"));
        Assert.Contains("sourceSound: fail", output.ToString());
    }

    [Fact]
    public void The_clock_turns_red_from_ten_and_at_zero_shows_the_right_name_and_costs_one()
    {
        Player.Do("ButtonMenu.OnclickStart");
        char right = Pick(true);
        // 15 s leaves 15 on the clock, still white; 6 s more leaves 9, now red.
        Player.Do("wait 15");
        Assert.Equal(Color.white, Label("Clock").color);
        Player.Do("wait 6");
        Assert.Equal(Color.red, Label("Clock").color);
        Player.Do("wait 10");
        Assert.Equal("0 '", Label("Clock").text);
        Assert.Equal(Color.red, Label("l" + right).color);
        Assert.Equal("-1", Label("Score").text);
        Until(() => Picture != "Res/qmark");
    }

    [Fact]
    public void When_the_time_runs_out_the_popup_closes_and_no_pick_counts_until_the_next_question()
    {
        // No pick: a pick and Yes during the reveal change nothing.
        Player.Do("ButtonMenu.OnclickStart");
        Player.Do("wait 31");
        Player.Do("ButtonAnswer.OnClickA");
        Assert.NotEqual(new Vector3(0, 20, 0), Find<SpringPosition>("spring").target);
        Player.Do("ButtonAnswer.OnPopupYes");
        Until(() => Picture != "Res/qmark");
        // Only the timeout cost a point; the pick and Yes during the reveal added nothing.
        Assert.Equal("-1", Label("Score").text);

        // A pick left open is judged once: the popup closes, the names come back, and Yes does nothing, then or later.
        Player.Do("ButtonAnswer.OnClickA");
        Player.Do("wait 31");
        // Kept to show that the Yes presses below leave the score where the timeout put it.
        string score = Label("Score").text;
        Assert.Equal(new Vector3(0, -150, 0), Find<SpringPosition>("spring").target);
        Assert.Equal(new Vector3(6.47f, -28, 0), Find<SpringPosition>("anwer").target);
        Until(() => Picture == "Res/qmark");
        Player.Do("ButtonAnswer.OnPopupYes");
        Until(() => Picture != "Res/qmark");
        Player.Do("ButtonAnswer.OnPopupYes");
        Assert.Equal(score, Label("Score").text);
    }

    [Fact]
    public void The_sound_manager_comes_from_its_prefab_outlives_a_load_and_mutes()
    {
        Player.Do("ButtonMenu.OnclickStart");
        Player.Do("ButtonAnswer.OnClickA");
        Player.Do("ButtonMenu.OnclickMenu");
        Assert.Contains(SoundManager.Instance.gameObject, Engine.objects);
        Player.Do("SoundManager.playIntro");
        Player.Do("SoundManager.stopMusic");
        Player.Do("SoundManager.onClickBtnSystem");
        // set_mutedMusic is the setter of the static mutedMusic property, checked at the end;
        // Player.Call converts "true" to bool.
        Player.Do("SoundManager.set_mutedMusic true");
        Player.Do("SoundManager.set_mutedSound true");
        Player.Do("SoundManager.playBgRandom");
        Player.Do("SoundManager.onClickBtnSystem");
        // Only lines from before the mutes appear: once both are muted, playBgRandom and the last
        // click print nothing.
        string[] played = output.ToString().Split('\n').Where(l => l.StartsWith("source")).Select(l => l.Trim()).ToArray();
        Assert.Equal(new[] { "sourceSound: clickBtnSound", "sourceMusic: introSound (loop)", "sourceMusic: stop", "sourceSound: clickBtnSound" }, played);
        Assert.True(SoundManager.mutedMusic && SoundManager.mutedSound);
    }

    [Fact]
    public void Login_takes_a_free_name_and_refuses_one_in_use()
    {
        Server();
        Player.Do("ButtonMenu.OnclickRating");
        Assert.Equal(new Vector3(-12, 72.2f, 0), Find<SpringPosition>("spring").target);
        Type("A N N A");
        Player.Do("LoginButton.OnclickOk");
        Assert.Equal("Loading...", Label("warning").text);
        // "You : 1" is the rank line, shown once the server has answered; ANNA is its only player.
        Until(() => Label("you").text == "You : 1");
        Assert.Equal("ANNA", PlayerPrefs.GetString("KEY_NAME"));
        Assert.Equal(1, PlayerPrefs.GetInt("KEY_LOGIN"));
        Assert.Equal(new Vector3(-400, 72.2f, 0), Find<SpringPosition>("spring").target);
        Assert.Equal("", Label("warning").text);

        // Begin clears PlayerPrefs but not the server, which still holds ANNA, so the same name is
        // refused.
        Player.Begin();
        Player.Do("ButtonMenu.OnclickRating");
        Type("A N N A");
        Player.Do("LoginButton.OnclickOk");
        Until(() => Label("warning").text == "*Name is already in use");
        Assert.Equal(0, PlayerPrefs.GetInt("KEY_LOGIN"));
    }

    [Fact]
    public void The_keys_edit_the_name_and_OK_refuses_under_4_and_over_12_letters()
    {
        Player.Do("ButtonMenu.OnclickRating");
        Type("A B C D back");
        // The _ is the cursor; back removes D, and enter takes the cursor away.
        Assert.Equal("ABC_", Label("name").text);
        Type("enter");
        Assert.Equal("ABC", Label("name").text);
        Player.Do("LoginButton.OnclickOk");
        Assert.Equal("*Minimum 4 character!", Label("warning").text);
        Type("D E F G H I J K L M");
        Player.Do("LoginButton.OnclickOk");
        Assert.Equal("*Maximum 12 character!", Label("warning").text);
        Assert.Equal(Color.red, Label("warning").color);
    }

    [Fact]
    public void Without_an_answer_login_and_leaderboard_warn_after_10_seconds()
    {
        Player.Do("ButtonMenu.OnclickRating");
        Type("A N N A");
        Player.Do("LoginButton.OnclickOk");
        // No server is started, so the warning waits the full 10 s: at 9.5 s it still reads
        // Loading....
        Player.Do("wait 9.5");
        Assert.Equal("Loading...", Label("warning").text);
        Player.Do("wait 0.5");
        Assert.Equal("Please check you network and reload!!!", Label("warning").text);

        // With KEY_LOGIN set, the rating scene skips the login and asks for the leaderboard at
        // once, so the load label gets the same 10 s limit.
        PlayerPrefs.SetInt("KEY_LOGIN", 1);
        Player.Do("Escape");
        Player.Do("ButtonMenu.OnclickMenu");
        Player.Do("ButtonMenu.OnclickRating");
        Assert.Equal("Loading...", Label("load").text);
        Player.Do("wait 10");
        Assert.Equal("Please check you network and reload!!!", Label("load").text);
    }

    /// <summary>
    /// Each TH row as its bar sprite name followed by the stt, name and score texts in build order,
    /// e.g. "bar 2 P5 6".
    /// </summary>
    static string[] Rows => Engine.objects.Where(g => g.name == "TH")
        .Select(g => g.GetComponentInChildren<UISprite>().spriteName + " " + string.Join(" ", g.GetComponentsInChildren<UILabel>().Select(l => l.text))).ToArray();

    [Fact]
    public async Task The_leaderboard_ranks_the_score_the_quiz_keeps()
    {
        Server();
        using (HttpClient client = new HttpClient())
        {
            for (int i = 1; i <= 6; i++)
            {
                await client.GetStringAsync("http://leaderboard.example/whothat2/?U=P" + i + "&S=" + (i + 1));
            }
        }
        Answer(true);
        Until(() => PlayerPrefs.GetInt("KEY_SCORE") == 1);
        Player.Do("ButtonMenu.OnclickMenu");
        Player.Do("ButtonMenu.OnclickRating");
        Type("A N N A");
        Player.Do("LoginButton.OnclickOk");
        Until(() => Label("you").text == "You : 7");
        // ANNA's score of 1 ranks 7th of 7: the five best come first, then a gap row of dots, then
        // ANNA's own row in green; the leader's bar is red.
        Assert.Equal(new[] { "bar_red 1 P6 7", "bar 2 P5 6", "bar 3 P4 5", "bar 4 P3 4", "bar 5 P2 3", "bar 6 ... ...", "bar_green 7 ANNA 1" }, Rows);

        // Inside the five best the player's own bar is green in place and no row of its own follows.
        PlayerPrefs.SetInt("KEY_SCORE", 6);
        Player.Do("Escape");
        Player.Do("ButtonMenu.OnclickMenu");
        Player.Do("ButtonMenu.OnclickRating");
        // Returning sends the score 6 again; ties sort by name, so ANNA 6 ranks 2nd, ahead of P5
        // 6.
        Until(() => Label("you").text == "You : 2");
        Assert.Equal(new[] { "bar_red 1 P6 7", "bar_green 2 ANNA 6", "bar 3 P5 6", "bar 4 P4 5", "bar 5 P3 4", "bar 6 ... ..." }, Rows);
        Player.Do("Escape");
        Assert.Equal("gamePlay", Engine.scene);
    }

    [Fact]
    public void GetAnswer_puts_the_secret_at_answer_among_four_different_names()
    {
        Data data = new Data();
        for (int i = 0; i < 127; i++)
        {
            // For each index from 0 to 126 as the secret, the name at position answer must carry
            // that num, and the four values must differ.
            Answer ans = data.GetAnswer(i);
            dto[] names = { ans.A, ans.B, ans.C, ans.D };
            Assert.Equal(i, names[ans.answer].num);
            Assert.Equal(4, names.Select(n => n.value).Distinct().Count());
        }
    }

    [Fact]
    public void GetRandomSecret_never_gives_the_same_secret_twice_in_a_row()
    {
        Data data = new Data();
        dto before = data.GetRandomSecret();
        for (int i = 0; i < 500; i++)
        {
            dto next = data.GetRandomSecret();
            Assert.NotEqual(before.num, next.num);
            before = next;
        }
    }
}
