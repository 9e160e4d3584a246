/*
 * Lazily creates one persistent sound manager from the SoundManager resource and exposes static
 * helpers. The helpers play effects on one AudioSource and looping music on another. Most helpers
 * go through Instance and do nothing when the resource is missing. RandomSound switches among
 * three background tracks at most every 20 seconds when called repeatedly.
 */
using UnityEngine;
using System;

public class SoundManager : MonoBehaviour
{

    /// <summary>
    /// Cached instance; the lock in Instance guards its creation.
    /// </summary>
    static private SoundManager _instance;

    public AudioSource sourceSound;

    public AudioSource sourceMusic;

    public AudioClip clickBtnSound;

    public AudioClip Yes;
    public AudioClip No;
    public AudioClip introSound;
    public AudioClip bg1;
    public AudioClip bg2;
    public AudioClip bg3;
    public AudioClip[] bgSounds;

    public AudioClip fail;
    public AudioClip win;
    public AudioClip delete;
    public AudioClip undo;

    static private object _lock = new object();

    /// <summary>
    /// Loads and instantiates the prefab on first access and marks it DontDestroyOnLoad so it
    /// survives scene loads; later calls return the cached component.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            lock (_lock)
            {
                if (null == _instance)
                {
                    UnityEngine.Object obj = Resources.Load("SoundManager");
                    if (null != obj)
                    {
                        GameObject go = Instantiate(obj) as GameObject;
                        if (null != go)
                        {
                            _instance = go.GetComponent<SoundManager>();
                            GameObject.DontDestroyOnLoad(_instance.gameObject);
                        }
                    }
                }
                return _instance;
            }
        }
    }



    void Start()
    {
        reloadFromSettings();
    }

    public static void reloadFromSettings()
    {
    }

    public void onClickBtnSystem()
    {
        SoundManager.playOneShotClick();
    }


    public static bool mutedMusic
    {
        get
        {
            // With no instance, the mute getters report true.
            if (null != Instance)
            {
                return Instance.sourceMusic.mute;

            }
            else
            {
                return true;
            }
        }
        set
        {
            if (null != Instance)
            {

                Instance.sourceMusic.mute = value;
            }
        }
    }

    public static bool mutedSound
    {
        get
        {
            if (null != Instance)
            {
                return Instance.sourceSound.mute;

            }
            else
            {
                return true;
            }
        }
        set
        {
            if (null != Instance)
            {

                Instance.sourceSound.mute = value;
            }
        }
    }


    //播放音效
    public static void playOneShot(AudioClip sound)
    {
        // PlayOneShot overlaps clips on sourceSound without stopping earlier ones.
        if (null != Instance)
        {
            Instance.sourceSound.PlayOneShot(sound);
        }
    }

    //播放按钮音效
    public static void playOneShotClick()
    {
        if (null != Instance)
        {
            playOneShot(Instance.clickBtnSound);
        }
    }
    public static void playIntro()
    {
        if (Instance != null)
        {
            playMusic(Instance.introSound);
        }
    }

    public static void playBgRandom()
    {
        if (Instance != null)
        {
            // Draws 0 to 4, and indexes beyond bgSounds fall back to the intro clip; for example,
            // n = 3 with two clips plays the intro.
            int n = UnityEngine.Random.Range(0, 5);
            if (n < Instance.bgSounds.Length)
            {
                playMusic(Instance.bgSounds[n]);
            }
            else
            {
                playMusic(Instance.introSound);
            }
        }
    }

    public static void playMusic(AudioClip sound)
    {
        if (Instance != null)
        {
            // Music loops until stopMusic or another playMusic call replaces the clip.
            Instance.sourceMusic.loop = true;
            Instance.sourceMusic.clip = sound;
            Instance.sourceMusic.Play();
        }
    }
    public static void stopMusic()
    {
        if (Instance != null)
        {
            Instance.sourceMusic.Stop();
        }
    }

    private static float beginTime = -1;
    public static void RandomSound()
    {
        // The first call only records the time, and later calls within 20 s return. After that, a
        // random track from bg1 to bg3 starts and the timer restarts.
        if (beginTime == -1)
        {
            beginTime = Time.time;
        }
        else if (Time.time - beginTime < 20)
        {
            return;
        }
        else
        {
            beginTime = Time.time;

            stopMusic();
            // Range is 0 to 2 inclusive because the int maximum is excluded.
            int n = UnityEngine.Random.Range(0, 3);
            switch (n)
            {
                case 0:
                    playMusic(Instance.bg1);
                    break;
                case 1:
                    playMusic(Instance.bg2);
                    break;
                case 2:
                default:
                    playMusic(Instance.bg3);
                    break;
            }

        }

    }
}
