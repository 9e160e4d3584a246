// The host's part, as the Unity player would do it: lays out the scenes and prefabs in code (no scene or
// prefab files), runs the frames, delivers clicks and keys from standard input and prints the screen.
// Commands, one a line: <Object>.<Method> [argument] | Escape | wait <seconds>
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
    /// <summary>
    /// Runs until input ends or Engine.quit is set; a failing command prints an error line and the
    /// loop goes on with the next one.
    /// </summary>
    static void Main()
    {
        Begin();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                if (line.Trim() != "")
                {
                    Do(line);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Registers every scene and prefab builder before Engine.Start, which loads the first scene at
    /// once; the Step after it runs each script's Start and Update. Calling Begin again, as the
    /// tests do, clears all engine state, PlayerPrefs included.
    /// </summary>
    public static void Begin()
    {
        Engine.scenes["menu"] = Menu;
        Engine.scenes["gamePlay"] = GamePlay;
        Engine.scenes["rating"] = Rating;
        // A prefab is a builder run anew on each Instantiate, so every copy is a fresh set of
        // objects.
        Engine.prefabs["LScore"] = () => Label("LScore", "+1").gameObject;
        Engine.prefabs["TH"] = Row;
        Engine.prefabs["SoundManager"] = Sound;
        Engine.Start("menu");
        Engine.Step();
        Print();
    }

    // Runs one command, then one frame (or the time waited), then prints the screen.
    public static void Do(string command)
    {
        string[] words = command.Trim().Split(' ');
        int frames = 1;
        if (words[0] == "Escape")
        {
            Engine.Press(KeyCode.Escape);
        }
        else if (words[0] == "wait")
        {
            // With Time.deltaTime at 0.1 s, "wait 2.5" steps Math.Round(25) = 25 frames; "wait
            // 0.01" rounds to 0 and still steps once.
            frames = Math.Max(1, (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime));
        }
        else
        {
            Call(words[0], words.ElementAtOrDefault(1));
        }
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Step();
        }
        // A scene just loaded is shown after its first frame, as Unity does.
        if (Time.timeSinceLevelLoad == 0)
        {
            // timeSinceLevelLoad is 0 only when the last Step ended by loading a pending scene;
            // this extra Step runs the new scripts' Start and Update before printing.
            Engine.Step();
        }
        Print();
    }

    // As an NGUI button does: the public method of a script on the named object (or a static one of that class).
    static void Call(string command, string argument)
    {
        string[] parts = command.Split('.');
        // Finds, among the objects with the name before the first dot and their children, the
        // first script with a public method named after the last dot; the earliest such object in
        // Engine.objects wins.
        MonoBehaviour target = Engine.objects.Where(g => g.name == parts[0])
            .SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>())
            .FirstOrDefault(b => b.GetType().GetMethod(parts[^1]) != null);
        // With no such script, the first part is taken as a class in the game's assembly, the one
        // that holds Image, and its public static method is used; target is then null, as a static
        // Invoke needs.
        MethodInfo method = target?.GetType().GetMethod(parts[^1]) ?? typeof(Image).Assembly.GetType(parts[0])?.GetMethod(parts[^1], BindingFlags.Public | BindingFlags.Static)
            ?? throw new ArgumentException("no such object or method: " + command);
        // Only the first parameter is filled, converted from the text to its type with invariant
        // culture, so "true" becomes a bool and "3" an int.
        object[] args = argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        // DoNotWrapExceptions lets the method's own exception reach Main, whose error line then
        // shows that message rather than a TargetInvocationException's.
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    static void Print()
    {
        Console.WriteLine($"--- {Engine.scene}, {Time.timeSinceLevelLoad:0.0} s");
        foreach (GameObject g in Engine.objects)
        {
            // An object prints as its first matching kind in this order, so a label with a button
            // shows as a label; a SpringPosition shows only while enabled, and other objects not
            // at all.
            string shown = g.GetComponent<UILabel>() is UILabel l ? $"\"{l.text}\" {Colour(l.color)}"
                : g.GetComponent<UIButton>() is UIButton b ? "button " + b.normalSprite
                : g.GetComponent<UISprite>() is UISprite s ? "sprite " + s.spriteName
                : g.GetComponent<SpriteRenderer>() is SpriteRenderer r ? $"picture {r.sprite?.name}, turned {r.transform.localEulerAngles.y}"
                : g.GetComponent<SpringPosition>() is SpringPosition p && p.enabled ? "heading to " + p.target : null;
            if (shown != null)
            {
                Console.WriteLine(g.name + ": " + shown);
            }
        }
    }

    /// <summary>
    /// Any other colour prints through ValueType's ToString, as this Color struct has no override
    /// of its own.
    /// </summary>
    static string Colour(Color c) => c.Equals(Color.red) ? "red" : c.Equals(Color.green) ? "green" : c.Equals(Color.white) ? "white" : c.ToString();

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static UILabel Label(string name, string text = "")
    {
        UILabel label = Add<UILabel>(name);
        label.text = text;
        return label;
    }

    static UIButton Button(string name)
    {
        UIButton button = Add<UIButton>(name);
        button.normalSprite = "item";
        return button;
    }

    static SpringPosition Spring(string name)
    {
        SpringPosition spring = Add<SpringPosition>(name);
        // Starts disabled, so Print leaves it out until something enables it.
        spring.enabled = false;
        return spring;
    }

    static void Menu()
    {
        Add<ButtonMenu>("ButtonMenu");
        Add<MoreGame>("MoreGame");
        Add<MenuButton>("MenuButton");
        Add<Ad>("Ad");
        Quit quit = Add<Quit>("Quit");
        quit.popup = Spring("popup");
        quit.start = Add<StartButton>("StartButton");
    }

    static void GamePlay()
    {
        Image image = Add<Image>("Image");
        image.backGround = Add<SpriteRenderer>("backGround");
        image.lA = Label("lA");
        image.lB = Label("lB");
        image.lC = Label("lC");
        image.lD = Label("lD");
        image.bA = Button("bA");
        image.bB = Button("bB");
        image.bC = Button("bC");
        image.bD = Button("bD");
        image.popup = Add<Popup>("Popup");
        image.popup.spring = Spring("spring");
        image.popup.answer = Label("answer");
        image.anwer = Spring("anwer");
        image.welldone = Label("welldone");
        image.score = Add<Score>("Score");
        image.score.label = image.score.gameObject.AddComponent<UILabel>();
        image.clock = Add<Clock>("Clock");
        image.clock.label = image.clock.gameObject.AddComponent<UILabel>();
        image.clock.image = image;
        Add<ButtonAnswer>("ButtonAnswer").image = image;
        Add<ButtonMenu>("ButtonMenu");
        Add<AnswerGO>("AnswerGO");
    }

    static void Rating()
    {
        Rating rating = Add<Rating>("Rating");
        rating.root = new GameObject("root");
        rating.load = Label("load");
        rating.you = Label("you");
        Login login = Add<Login>("Login");
        login.spring = Spring("spring");
        login.rating = rating;
        // The chained assignment gives KeyBoard and Login one and the same board spring.
        login.board = Add<KeyBoard>("KeyBoard").board = Spring("board");
        login.menu = Spring("menu");
        LoginButton ok = Add<LoginButton>("LoginButton");
        ok.login = login;
        ok.name = Label("name", "_");
        ok.warning = Label("warning");
        // Keys A to Z, then back and enter, each named Key plus its text, e.g. KeyA or Keyback.
        foreach (string key in "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Select(c => c.ToString()).Append("back").Append("enter"))
        {
            KeyChar k = Add<KeyChar>("Key" + key);
            k.key = key;
            k.label = ok.name;
        }
    }

    // A leaderboard row: a bar and the labels that Rating fills.
    static GameObject Row()
    {
        GameObject row = new GameObject("TH");
        UISprite bar = Add<UISprite>("bar");
        bar.spriteName = "bar";
        // The parts are built as top-level objects and then parented, so a search from the row
        // finds them in build order: bar, stt, name, score.
        bar.transform.parent = row.transform;
        foreach (string text in new[] { "stt", "name", "score" })
        {
            Label(text, text).transform.parent = row.transform;
        }
        return row;
    }

    static GameObject Sound()
    {
        SoundManager sound = Add<SoundManager>("SoundManager");
        sound.sourceSound = Add<AudioSource>("sourceSound");
        sound.sourceMusic = Add<AudioSource>("sourceMusic");
        sound.sourceSound.transform.parent = sound.sourceMusic.transform.parent = sound.transform;
        // Gives each public AudioClip field of SoundManager a clip named after the field, so a
        // played sound prints under that field's name.
        foreach (FieldInfo clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            clip.SetValue(sound, new AudioClip { name = clip.Name });
        }
        sound.bgSounds = new[] { sound.bg1, sound.bg2, sound.bg3 };
        return sound.gameObject;
    }
}
