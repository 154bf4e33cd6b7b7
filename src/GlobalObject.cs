/*
 * A persistent singleton that holds the game's global state: the level table, level-completion
 * progress, collectible flags, score and timers, and the two audio sources for background music
 * and effects. The Instance getter finds or creates the object and runs initOnce only while no
 * instance is stored. initOnce sets up audio, reconciles saved preferences with the current
 * version, picks a language and then builds the level table, so the hints are read in that
 * language. Scenes load through LoadLevel or GameOverWithType, and play time builds up in Update
 * while PlayBGM/resumeBGM have the playing flag on. Native features are reached by calling methods
 * on the Android activity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;
public class GlobalObject : MonoBehaviour
{
    /// <summary>
    /// Column meanings for the rows in levels. Index 0 is read as the scene name, index 1 as the
    /// hint text, and index 3 as the value summed into totalLevels and completion. The enum's order
    /// matches these indexes, although the code indexes the rows with plain integers.
    /// </summary>
    public enum eLevelProperty
    {
        Name,    // 关卡名称
        Hint,    // 关卡提示
        EnterTimes, // 进入关卡的次数
        levelScore, // 本关的分数
        Nothing
    }

	/// <summary>
	/// Backing field for Instance. Unity's overloaded null check also treats a destroyed component
	/// as missing, which makes the getter look for or create the object again.
	/// </summary>
	static GlobalObject instance;
    
	private int _currentLevelID;	//ID of current scene
    public int currentLevelID{
    	get{
			return _currentLevelID;
		}
		set{
			// The old ID is saved before it is overwritten, so previousLevelID always holds the
			// value from just before the last assignment through this setter. LoadLevel(string)
			// writes the backing field directly and bypasses this.
			previousLevelID = _currentLevelID;
			_currentLevelID = value;
		}
	}
	
	public struct Level{
		string  name;
		string hint;
		int enterTimes;
		int levelScore;
	}

	/// <summary>
	/// Filled with 0 to 3 by initOnce.
	/// </summary>
	public List<int> secretIdList = new List<int>();
	public int previousLevelID = -1; //ID of previous level

	public int levelCount = 57;
    /// <summary>
    /// One ArrayList per scene, filled by initGameData. A row's position in this list is its level
    /// ID, so LoadLevel(int), generateHint and levelCompletion all index by that position.
    /// </summary>
    public List<System.Collections.ArrayList> levels = new List<System.Collections.ArrayList>();
	
	/// <summary>
	/// initOnce creates seven slots, and each one starts at -1.
	/// </summary>
	public List<int> drawState;//0 undrawed  1 drawed
    public List<bool> hpBonusState;
    public List<bool> coinState;
    public List<bool> umbrellaState;
    public List<bool> markerState;
    public List<bool> ballonState;
    public List<bool> flowerState;
    public List<bool> milkState;
    public List<bool> craneState;
    public List<bool> letterState;
    public List<bool> pictureState;
	
	public bool fistLaunch = true;
	public bool tutorialOn = true;
	public bool musicOn = true;
	/// <summary>
	/// Starts empty. getIsCompleted and getCompletion index it up to levels.Count, so it must be
	/// filled to at least that length before either is called.
	/// </summary>
	public List<bool> levelCompletion = new List<bool>();

	public int hp = 3;
    public int rewardCount;
    public bool rewardFailed = false;
    public int tap;
    public bool hasDead = false;

    public int score;

    /// <summary>
    /// Read-only through totalGameDuration. Nothing in this file changes it after this initial
    /// value.
    /// </summary>
    private float _totalGameDuration = 360f;
    public float gameDuration;
	/// <summary>
	/// Grows by Time.deltaTime in Update only while _isPlayingGame is true. PlayBGM resets it to
	/// zero, and StopBGM moves it into timeSpend.
	/// </summary>
	private float _timeElpased = 0;

    public int totalScore;

	/// <summary>
	/// Name of the clip loaded into the effect source. While a request repeats this name, the clip
	/// is not loaded again from Resources. StopEffect clears it.
	/// </summary>
	private string curEffectName = string.Empty;
	private string curBGMName = string.Empty;

    public bool isShaking = false;
    public bool isShaking0 = false;

	AudioSource audioEffect;
	AudioSource audioBGM;

	AudioClip acEffect;
	AudioClip acBGM;
	/// <summary>
	/// Set by PlayBGM, resumeBGM and SetIsPlayingGame, and cleared by StopBGM and pauseBGM. It
	/// changes even when musicOn is false, so the timer does not depend on the music setting.
	/// </summary>
	bool _isPlayingGame = false;

    public LanguageManager currentLanguageInstance;

	// 0 use time up and score saved in hp and score
	// 1 as above and save score
	// 2 use hp up and use score
	// 3 use hp up and save score
    public int gameOverType;
    /// <summary>
    /// The play time recorded by the last StopBGM. PlayBGM resets it to zero, but only when musicOn
    /// is true.
    /// </summary>
    public float timeSpend = 0;

    public float timeStampForDraw = 0;
    public int levelIDForDraw = 0;
    public float timeStampForMaker = 0;

    public bool isPaused = false;

    public int showAdsCount = 0;

    public bool isTheEnd = false;
    public bool isHint = false;
    public bool hintHasShown = false;

    public int totalLevels = 0;

    /// <summary>
    /// Compared with the saved "Version" preference. Any mismatch resets most saved progress keys.
    /// </summary>
    string _currentVersion = "1.2";

	/// <summary>
	/// Called only from the Instance getter, and after the instance field is set, because the
	/// first-launch step below writes through instance. The order matters: language comes before
	/// initGameData, since the hints are fetched as localized text while the table is built.
	/// </summary>
	private void initOnce()
	{
        // When today's date is after the fixed date parsed here, the app asks to quit.
        // Application.Quit does not stop the rest of this method from running in the current
        // frame.
        string strDate = "Jun 1, 2021";
        DateTime dt = DateTime.Parse(strDate);
        Debug.Log(dt.ToString());
        if (DateTime.Today > dt.Date)
        {
            Application.Quit();
        }

        // Fixes the height at 640 and scales the width to keep the screen's aspect ratio. For
        // example, a 1920x1080 screen gives 640 / 1080 * 1920 = 1137.7, which truncates to
        // 1137x640.
        float fAppHeight = 640f;
        Screen.SetResolution((int)(fAppHeight / Screen.height * Screen.width), (int)fAppHeight, true);

		// Both sources come from the same prefab and are marked DontDestroyOnLoad, so the music
		// and effects survive scene loads together with this object.
		audioBGM = ((GameObject)Instantiate(Resources.Load("Audio/prefabAudioSource"))).GetComponent<AudioSource>();
		DontDestroyOnLoad(audioBGM);

		audioEffect  = ((GameObject)Instantiate(Resources.Load("Audio/prefabAudioSource"))).GetComponent<AudioSource>();
		DontDestroyOnLoad(audioEffect);

		// Loads the background clip and starts it at volume 0, so it is already playing silently
		// before any PlayBGM or SetBGMVolume call.
		preLoadBGM("background");

        // On a version change, the best score, first-launch flag, gathered count, keys and hint
        // unlock are reset, but "NoAds" is kept. "NoAds" is set to "no" only on a first install
        // with no saved version.
        if (PlayerPrefs.HasKey("Version"))
        {
            string version = PlayerPrefs.GetString("Version");
            if (version.CompareTo(_currentVersion) != 0)
            {
                PlayerPrefs.SetString("Version", _currentVersion);
                PlayerPrefs.SetInt("Best", 0);
                PlayerPrefs.SetString("FirstLaunch", "yes");
                PlayerPrefs.SetString("TaptapQueryInAdvance", "yes");
                PlayerPrefs.SetInt("GirlGatheredTotal", 0);
                PlayerPrefs.SetInt("Key", 0);
                PlayerPrefs.SetString("AllHint", "no");
            }
        }
        else
        {
            PlayerPrefs.SetString("Version", _currentVersion);
            PlayerPrefs.SetString("NoAds", "no");
            PlayerPrefs.SetInt("Best", 0);
            PlayerPrefs.SetString("FirstLaunch", "yes");
            PlayerPrefs.SetString("TaptapQueryInAdvance", "yes");
            PlayerPrefs.SetInt("GirlGatheredTotal", 0);
            PlayerPrefs.SetInt("Key", 0);
            PlayerPrefs.SetString("AllHint", "no");
        }
        // The native build flag wins over any saved value and forces ads off.
        if (IsNoAdsVersion())
        {
            PlayerPrefs.SetString("NoAds", "yes");
        }

        // Any saved value other than "yes" turns the tutorial off. The flag is then written as
        // "no", so only the first launch after an install or version change shows the tutorial.
        string firstLaunch = PlayerPrefs.GetString("FirstLaunch");
		if(firstLaunch.CompareTo("yes") == 0)
		{
			instance.tutorialOn = true;
		}
		else
		{
			instance.tutorialOn = false;
		}
		PlayerPrefs.SetString("FirstLaunch", "no");

        // Must run before initGameData, because the hint strings are read from LanguageManager in
        // the language chosen here.
        initGameLanguage();

        for (int i = 0; i < 4; i++)
        {
            secretIdList.Add(i);
        }
       
        // Per-collectible flags sized to fixed counts (7, 8, 3, 3, 3, 1, 3, 3, 5, 3, 4). Code that
        // indexes these lists elsewhere must stay inside those sizes.
        drawState = new List<int>();
        for (int i = 0; i < 7; i++)
        {
            drawState.Add(-1);
        }
        

        hpBonusState = new List<bool>();
        for (int i = 0; i < 8; i++)
		{
			hpBonusState.Add(true);
		}

        markerState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            markerState.Add(true);
        }

        coinState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            coinState.Add(true);
        }

        umbrellaState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            umbrellaState.Add(true);
        }

        ballonState = new List<bool>();
        for (int i = 0; i < 1; i++)
        {
            ballonState.Add(true);
        }

        flowerState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            flowerState.Add(true);
        }

        milkState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            milkState.Add(true);
        }

        craneState = new List<bool>();
        for (int i = 0; i < 5; i++)
        {
            craneState.Add(true);
        }

        letterState = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            letterState.Add(true);
        }

        pictureState = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            pictureState.Add(true);
        }

        // Runs only once per instance. A second call would append the rows again and add to
        // totalLevels again.
        initGameData();

        // Calls the Android activity's "initPay" with the channel ID. This needs the Android
        // player, because AndroidJavaClass calls fail on other platforms.
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("initPay", GetChannelId());

        // Keeps this object, and so the level table, progress and audio, alive across every
        // SceneManager load.
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        
    }

    private void OnApplicationQuit()
    {
        // Explicitly destroys the persistent object when the application quits.
        Destroy(gameObject);
    }

    void OnApplicationPause(bool pause)
    {
    }

    void Update()
    {
		// Time is counted per frame only while the playing flag is on, so pauseBGM and StopBGM
		// freeze or end the count.
		if(_isPlayingGame)
		{
			_timeElpased += Time.deltaTime;
		}
    }

    /// <summary>
    /// Lazy singleton access. The first call, or any call after the object is destroyed, finds an
    /// existing GlobalObject in the scene or creates one on a new GameObject, and then runs
    /// initOnce on it.
    /// </summary>
    public static GlobalObject Instance {
	    get {
			if (!instance) {
				instance = (GlobalObject)FindObjectOfType(typeof(GlobalObject));
				if (!instance) {
					var go = new GameObject();
					go.name = "GlobalObject";
					instance = (GlobalObject)go.AddComponent(typeof(GlobalObject));
				}
				// Runs for both found and newly created instances. No Awake or Start is defined
				// here, so a GlobalObject placed in a scene is not set up until Instance is first
				// read.
				instance.initOnce();
			}
			return instance;
	    }
    }

    public float totalGameDuration{
    	get{
    		return _totalGameDuration;
    	}
    }

    public float timeElapsed{
    	get{
    		return _timeElpased;
    	}
    	set{
    		_timeElpased = value;
    	}
    }

	public void SetIsPlayingGame(bool playing)
	{
		_isPlayingGame = playing;
	}

    public void updateScore(float restTime)
    {
        // Converts remaining seconds to points at 10 per second, truncated. For example, a
        // restTime of 12.37 gives 123.
        score = (int)(restTime * 10);
    }

    void initGameLanguage()
    {
        currentLanguageInstance = LanguageManager.Instance;
        DontDestroyOnLoad(currentLanguageInstance);
        // Channel IDs 1 and 2 always use "zh-CN", whatever the system language is. Every other
        // channel falls through to the system-language mapping below, with "en" for any language
        // not listed.
        if (GetChannelId() == 1 || GetChannelId() == 2)
        {
            currentLanguageInstance.ChangeLanguage("zh-CN");
            return;
        }

        SystemLanguage  language =  Application.systemLanguage;
        if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified)
        {
            currentLanguageInstance.ChangeLanguage("zh-CN");
        }
        else if (language == SystemLanguage.ChineseTraditional)
        {
            currentLanguageInstance.ChangeLanguage("zh-TW");
        }
        else if (language == SystemLanguage.Japanese)
        {
            currentLanguageInstance.ChangeLanguage("ja");
        }
        else
        {
            currentLanguageInstance.ChangeLanguage("en");
        }
        
    }

    /// <summary>
    /// Builds the level table in a fixed order, and the order sets each scene's ID. Inserting or
    /// removing a row shifts every later ID, which also shifts levelCompletion and any ID stored
    /// elsewhere. Hints are fetched once, so they stay in the language active at startup.
    /// </summary>
    void initGameData()
    {
        string hint = null;
        
        // IDs 0 and 1 are the home and game-over scenes, and their last column is 0, so they add
        // nothing to totalLevels.
        levels.Add(new System.Collections.ArrayList { "HomeScene", null, 5, 0});
        levels.Add(new System.Collections.ArrayList { "GameOver", null, 5, 0});
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.AlarmClock") + "," + SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Lamp");
        levels.Add(new System.Collections.ArrayList { "SceneGetUp0", hint, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Curtain");
        levels.Add(new System.Collections.ArrayList { "SceneGetUp1", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "SceneGetUp2", null, 0, 1 }); //4

        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Bird");
        levels.Add(new System.Collections.ArrayList { "SceneCity", hint, 0, 1 });
        // Several rows share the name "Text" and differ only in the third column, which rises 0 to
        // 8 across the table. "SceneSpin" also appears twice. Lookup by name in LoadLevel(string)
        // always finds the first match.
        levels.Add(new System.Collections.ArrayList { "Text", null, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Switch") + "," + SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Kettle");
        levels.Add(new System.Collections.ArrayList { "Kitchen", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Drink", null, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Work0", null, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "DrawDrag", null, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new System.Collections.ArrayList { "SceneDrag0", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "SceneDrag1", null, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Hand");
        levels.Add(new System.Collections.ArrayList { "SceneSnuggle", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Grasp", null, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Text", null, 1, 1 });

        // The last column carries a weight. These rows count 2 toward totalLevels, "Picture"
        // counts 3, and most rows count 1.
        levels.Add(new System.Collections.ArrayList { "Balloon", null, 0, 2 });
        levels.Add(new System.Collections.ArrayList { "Rose", null, 0, 2 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Sunset");
        levels.Add(new System.Collections.ArrayList { "Milk", hint, 0, 2 });

        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Tears");
        levels.Add(new System.Collections.ArrayList { "Cry", hint, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drink");
        levels.Add(new System.Collections.ArrayList { "Cry2", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Text", null, 2, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Sunshine");
        levels.Add(new System.Collections.ArrayList { "SceneSpin", hint, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Callendar");
        levels.Add(new System.Collections.ArrayList { "Callendar", hint, 0, 2 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Crane");
        levels.Add(new System.Collections.ArrayList { "Crane", hint, 0, 2 });
        levels.Add(new System.Collections.ArrayList { "Letter", null, 0, 2 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Run");
        levels.Add(new System.Collections.ArrayList { "Run", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Text", null, 3, 1 });

        levels.Add(new System.Collections.ArrayList { "DrawRain", null, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Handset");
        levels.Add(new System.Collections.ArrayList { "PhoneCall", hint, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new System.Collections.ArrayList { "Rain", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Text", null, 4, 1 });

        levels.Add(new System.Collections.ArrayList { "DrawTunnel", null, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "City2", null, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Light");
        levels.Add(new System.Collections.ArrayList { "Window", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Bicycle", null, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new System.Collections.ArrayList { "Bicycle2", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Text", null, 5, 1 });
        levels.Add(new System.Collections.ArrayList { "DrawStars", null, 0, 2 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.SubwayDoors");
        levels.Add(new System.Collections.ArrayList { "Tube", hint, 0, 2 });
        levels.Add(new System.Collections.ArrayList { "Vendor", null, 0, 2 });
        levels.Add(new System.Collections.ArrayList { "DrinkBoy", null, 0, 2 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.StreeLamp") + "," + SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Bicycle") + "," + SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new System.Collections.ArrayList { "Bridge", hint, 0, 2 });
        levels.Add(new System.Collections.ArrayList { "Text", null, 6, 1 });

        levels.Add(new System.Collections.ArrayList { "DrawWash" , null , 0 , 1 });
        levels.Add(new System.Collections.ArrayList { "DrawClothing", null , 0, 1 });
        levels.Add(new System.Collections.ArrayList { "ScenePole", null , 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Passenger"); 
        levels.Add(new System.Collections.ArrayList { "ScenePassenger" , hint , 0 , 1});
        levels.Add(new System.Collections.ArrayList { "Text", null, 7, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new System.Collections.ArrayList { "Wash", hint, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new System.Collections.ArrayList { "Clothing", hint, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Sequence");
        levels.Add(new System.Collections.ArrayList { "Picture", hint, 0, 3 });
        levels.Add(new System.Collections.ArrayList { "DrawHands", null , 0, 1 });
        levels.Add(new System.Collections.ArrayList { "SceneSpin", null, 1, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Palm");
        levels.Add(new System.Collections.ArrayList { "RainSnow", hint, 0, 2 });
        levels.Add(new System.Collections.ArrayList { "RainSnow1", null, 0, 2 });
        levels.Add(new System.Collections.ArrayList { "RainSnow2", null, 0, 2 }); 
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Drawing");
        levels.Add(new System.Collections.ArrayList { "SceneHands", hint, 0, 1 });
        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.Sun");
        levels.Add(new System.Collections.ArrayList { "SceneFly", hint, 0, 1 });
        levels.Add(new System.Collections.ArrayList { "Text", null, 8, 1 });

        hint = SmartLocalization.LanguageManager.Instance.GetTextValue("Hint.HiddenLevels");
        // Rows from here to the end have weight 0, so they do not count toward totalLevels or
        // completion.
        levels.Add(new System.Collections.ArrayList { "BeforeEnd", hint , 0, 0 });
        levels.Add(new System.Collections.ArrayList { "End" , null, 0 ,0});
        levels.Add(new System.Collections.ArrayList { "Tutorial" , null, 0, 0 });
        levels.Add(new System.Collections.ArrayList { "Startup" , null , 0, 0});
        levels.Add(new System.Collections.ArrayList { "RemoveAds", null ,0 ,0});
        levels.Add(new System.Collections.ArrayList { "Hint",null ,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintSceneDrag0" ,null ,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintRain" ,null ,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintTunnel" , null ,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintStars" ,null ,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintWash" , null , 0, 0 });
        levels.Add(new System.Collections.ArrayList { "HintClothing" , null , 0, 0 });
        levels.Add(new System.Collections.ArrayList { "HintHands" , null,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintWork0" , null,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintLetter" , null,0 ,0});
        levels.Add(new System.Collections.ArrayList { "HintTube" , null, 0 ,0});
        levels.Add(new System.Collections.ArrayList { "Memory" , null,0 ,0});

        // totalLevels is the sum of the last column, which makes it the denominator for
        // getCompletion and the threshold for getIsCompleted.
        foreach (System.Collections.ArrayList s in levels)
        {
            totalLevels += (int)s[3];
        }
        Debug.Log("totalLevels is:"+ totalLevels.ToString());
    }


    #region SE/BGM
    public void preLoadBGM(string fileName)
    {
        // The clip is reloaded only when the name differs from the cached curBGMName. In every
        // case the source is set to volume 0 and restarted.
        if(!fileName.Equals(curBGMName))
        {
            acBGM = Resources.Load("Audio/" + fileName) as AudioClip;
            audioBGM.clip=acBGM;
            curBGMName=fileName;
        }
        audioBGM.volume = 0;
        audioBGM.Play();
    }

    public void PlayBGM(string fileName,float time , bool loop)
	{
		// The elapsed timer resets on every call, whatever the music setting is, and the playing
		// flag is set at the end in both cases.
		_timeElpased = 0;
        if (musicOn)
		{   
            timeSpend=0;
            audioBGM.loop = loop;

            if (!fileName.Equals(curBGMName))
            {
                acBGM = Resources.Load("Audio/" + fileName) as AudioClip;
                audioBGM.clip=acBGM;
                curBGMName=fileName;
            }

            // Seeks to the requested offset in seconds before playing. This applies the offset to
            // a cached clip as well as a freshly loaded one.
            audioBGM.time = time;
            audioBGM.Play();
        }
		_isPlayingGame = true;
	}

    /// <summary>
    /// Logs until the music source stops. Yielding any non-wait value resumes the loop on the next
    /// frame.
    /// </summary>
    IEnumerator TrackBGM()
    {
        Debug.Log("BGM is playing");
        while (audioBGM.isPlaying)
        {
            yield return false;
        }
        Debug.Log("BGM is not playing");
    }

    public void SetBGMVolume(float volume)
    {
        // While music is off, the volume is left unchanged.
        if (musicOn)
        {
            audioBGM.volume = volume;
        }
    }

    public void StopBGM()
    {
        if (musicOn)
		{
			audioBGM.volume = 1.0f;	//Set the volume to 1.0f to prohibit audio to end too quiet
			audioBGM.Stop();
			// Clearing the cached name makes the next PlayBGM or preLoadBGM reload the clip from
			// Resources.
			curBGMName = string.Empty;
		}
		_isPlayingGame = false;

		// Saves the elapsed play time before zeroing it, so the time from the last PlayBGM can be
		// read from timeSpend after the stop.
		timeSpend = _timeElpased;
		_timeElpased = 0;

    }

	public void pauseBGM()
	{
		// The audio is paused only when music is on, but the timer stops in either case. resumeBGM
		// mirrors this.
		if (musicOn)
		{
			audioBGM.Pause();
		}
		_isPlayingGame = false;
	}

	public void resumeBGM()
	{
		if (musicOn)
		{
			audioBGM.UnPause();
		}
		_isPlayingGame = true;
	}


	// effects
	public void PlayEffect(string fileName, float volume = 1)
	{
		// Effects share a single AudioSource. Playing a new effect replaces the clip and cuts off
		// whatever effect was playing before.
		if (!fileName.Equals(curEffectName))
        {
            acEffect = Resources.Load("Audio/" + fileName) as AudioClip;
            audioEffect.clip = acEffect;
            curEffectName=fileName;
        }
        audioEffect.Play();
        // Volume is applied right after Play, and defaults to 1 when not given.
        audioEffect.volume = volume;
	}

	public void StopEffect()
	{
		// Stops the effect source and clears the cached name, so the next PlayEffect loads its
		// clip again.
		audioEffect.Stop();
		curEffectName = string.Empty;
	}

	public void pauseEffect()
	{
        audioEffect.Pause();
	}

	public void resumeEffect()
	{
        audioEffect.UnPause();
	}
    #endregion

    public static class FinishType
    {
        public const int FadeOutWin = 0;
    }

    public void GameOverWithType(int type)
    {
        // The type is stored on this persistent object before the scene change, so it is still
        // readable after "GameOver" loads.
        gameOverType = type;
        SceneManager.LoadScene("GameOver");
    }

	// Change scene
	public void LoadLevel(int levelId)
	{
		// Looks up the scene name by row position. An ID outside the table throws. This overload
		// does not change currentLevelID or previousLevelID.
		string name = (string)GlobalObject.Instance.levels[levelId][0];
        SceneManager.LoadSceneAsync(name); //Load scene async to prevent flash
	}

    // Use name as param
    public void LoadLevel(string name)
    {
        // Finds the first row whose name matches, then sets the current ID to that row and the
        // previous ID to the row before it. For example, "Kitchen" is at index 7, which gives
        // current 7 and previous 6. An unknown name leaves everything unchanged and loads nothing.
        int id = -1;
        for(int i = 0;i < levels.Count;i++)
        {
            if((string)levels[i][0] == name)
            {
                id = i;
                break;
            }
        }

        if(id >= 0)
        {
            _currentLevelID = id;
            previousLevelID = id - 1;
            SceneManager.LoadSceneAsync(name); //Load scene async to prevent flash
        }
    }

	//Shake animation
    public void shake(GameObject obj)
    {
        // isShaking stops a second shake from starting while one is running.
        if (!isShaking)
        {
            // The coroutine is started by its method name as a string, so renaming coShake
            // requires changing this string too.
            StartCoroutine("coShake", obj);
        }
    }

    /// <summary>
    /// Scales obj up over 0.1 s while the blur grows from 0 to 6, holds 0.25 s with 3 blur
    /// iterations, then reverses over 0.1 s. It needs Camera.main to carry a BlurOptimized
    /// component.
    /// </summary>
    IEnumerator coShake(GameObject obj)
    {
        isShaking = true;

        float timeElapsed = 0;
        float duration = 0.1f;
        float blurSize = 6;
        float originSize = 0;
        // The loop ends early if obj is destroyed. The blur then goes straight to the hold phase
        // with no animation for the object.
        while (obj && timeElapsed < duration)
        {
            float percentage = (timeElapsed / duration);
            obj.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.01f, 1.05f, 1.01f) , percentage);
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurSize = originSize * (1 - percentage) + blurSize * percentage;

            timeElapsed += Time.deltaTime;
            yield return false;
        }
        // More iterations strengthen the blur only during the pause between the scale-up and the
        // scale-down.
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurIterations = 3;
        yield return new WaitForSeconds(0.25f);
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurIterations = 1;

        timeElapsed = 0;
        while (obj && timeElapsed < duration)
        {
            float percentage = (timeElapsed / duration);
            obj.transform.localScale = Vector3.Lerp(new Vector3(1.01f, 1.05f, 1.01f), Vector3.one, (timeElapsed / duration));
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurSize = blurSize * (1 - percentage) + originSize * percentage;
            timeElapsed += Time.deltaTime;
            yield return false;
        }
        // Scale and blur always end at 1 and 0, even if a loop ended early.
        if (obj) obj.transform.localScale = Vector3.one;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().blurSize = 0;
        isShaking = false;
    }
	//Checks if game is complterd completely
    public bool getIsCompleted()
    {
        // Adds up the weights (column 3) of completed rows and reports completion once the sum
        // reaches totalLevels. Rows with weight 0 never change the outcome.
        int removeAdsConut = 0;
        for (int i = 0; i < Instance.levels.Count; i++)
        {
			if(levelCompletion[i] == true)
			{
				removeAdsConut += (int)levels[i][3];
			}
        }
		if(removeAdsConut >= totalLevels)
		{
			return true;
		}
		else
		{
			return false;
		}
    }
	// Return the percentage of how mush the player has done
   	public float getCompletion()
    {
        // Returns the weighted fraction of completed levels. For example, if totalLevels were 60
        // and completed rows added up to 15, the result would be 0.25.
        int removeAdsConut = 0;
        for (int i = 0; i < Instance.levels.Count; i++)
        {
			if(levelCompletion[i] == true)
			{
				removeAdsConut += (int)levels[i][3];
			}
        }
		float com = (float)removeAdsConut / (float)totalLevels;
		return com;
    }
	//Checks if the player is touching the 3D object
    public static bool Object3DHitByTouch(GameObject obj, Vector3 touchPos)
    {
        // Only the nearest collider along the ray counts, so an object behind another collider is
        // reported as not touched.
        Ray ray = Camera.main.ScreenPointToRay(touchPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (obj == hit.collider.gameObject)
            {
                
                return true;
            }

        }
        return false;
    }

	//Checks if the player is touching the 2D object
    public static bool Object2DHitByTouch(GameObject obj, Vector3 touchPos)
    {
        if (obj == null)
        {
            return false;
        }

        // A ray with zero direction acts as a point test at the touch's world position, and it
        // returns one collider found at that point.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchPos), Vector2.zero);
        if (hit.collider != null && obj == hit.collider.gameObject)
        {
            return true;
        }
        return false;
    }
	 
	//Calculate the scale of an object with the distance from the camera
    public static float p2s(float objZ,float cameraZ, float minScale, float maxScale, float maxDist)
    {
        // Normalizes depth by maxDist and caps it at 1. The scale then blends from maxScale at the
        // camera to minScale at maxDist. Example: objZ 5, cameraZ -5 and maxDist 20 give 0.5, and
        // with minScale 0.5 and maxScale 1.5 the result is 0.25 + 0.75 = 1.0. Objects in front of
        // the camera's z give a negative ratio, which is not clamped.
        float distance = (objZ - cameraZ) / maxDist;
        distance = distance > 1 ? 1 : distance;
        float result = distance * minScale + (1 - distance) * maxScale;
        return result;
    }

	//Convert seconds to readable string
    public static string stringFromSeconds(float seconds)
    {
        // Truncates to whole minutes and seconds, with no zero padding. For example, 125.7 s
        // becomes "2:5".
        int min = (int)(seconds / 60);
        int sec = (int)(seconds - min * 60);
        string transStr = min.ToString() +":"+ sec.ToString();
        return transStr;
    }

    public string generateHint()
    {
        // Returns column 1 of the current level's row. This is null for rows built without a hint.
        string hint0 = (string)levels[currentLevelID][1];
        return hint0;
    }

    #region callBack

    public void ShowInterstitialAd()
    {
        // Only asks the native side to show an ad while the saved "NoAds" flag is exactly "no".
        if (PlayerPrefs.GetString("NoAds") == "no")
        {
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("ShowInterstialAd");
        }
    }

    public bool IsRewardBasedVideoReady()
    {
        // Each native call here gets the current Android activity from UnityPlayer and calls a
        // Java method by name. The names must match methods on that activity.
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("IsRewardBasedVideoReady");
    }

    public bool AskForShowRewardBasedVideo()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("AskForShowRewardBasedVideo");
    }

    public bool IsHintVideoReady()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("IsHintVideoReady");
    }

    public bool AskForShowHintVideo()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("AskForShowHintVideo");
    }

    public bool AskForShowKeyVideo()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("AskForShowKeyVideo");
    }

    public bool IsNoAdsVersion()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        // initOnce reads this during setup to force the "NoAds" preference to "yes".
        return jo.Call<bool>("IsNoAdsVersion");
    }

    public int GetChannelId()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        // Called both during setup for "initPay" and when choosing the language, so it is queried
        // from the activity more than once at startup.
        return jo.Call<int>("getChannelId");
    }

    public void ReviewClicked()
    {
    }

    public void AboutMeClicked()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("aboutMe");
    }

    public void setSceneId(int sceneId)
    {
    }

    public void DoShowLocalString(string str)
    {
        var localeInstance = LanguageManager.Instance;
        // Looks up the key in the current language, then passes the text to the activity's
        // "doShowLocalString".
        var localString = localeInstance.GetTextValue(str);

        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            // A null text from the lookup is replaced with a fixed fallback message, so the native
            // side always receives a string.
            if (localString == null)
            {
                localString = "Oops! Something Wrong:(";
            }
            jo.Call("doShowLocalString", localString);
        }

    }

   
    public void MoreClicked()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("more");
    }

    public void PurchaseClicked()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("purchase");
    }

    public void ResumePurchaseClicked()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("restore");
    }

    public void ReportScore(int score)
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("reportScore", score);
    }

    public void ShowLeaderboard()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showLeaderboard");

    }

    public void BuyCleanVerion()
    {
    }

    #endregion
    //MSgBox, kind of an alert with OK Cancel choise
    public MessageBox MessageBox(string msg, string ok = "Ok", string cancel = "Cancel" , int type = 0)
    {
        
        // Type 0 picks the "prefabMessageBox0" prefab, and any other value picks
        // "prefabMessageBox1".
        var title = "MessageBox/prefabMessageBox";
        if(type == 0)
        {
            title += "0";
        }
        else
        {
            title += "1";
        }

        GameObject msgBox = (GameObject)Instantiate(Resources.Load(title), Vector3.zero, Quaternion.identity);
        msgBox.GetComponent<MessageBox>().textMessage.text = msg;
        msgBox.GetComponent<MessageBox>().textOK.text = ok;
        // One of the prefabs may have no cancel label, so that label is set only when it exists.
        if (msgBox.GetComponent<MessageBox>().textCancel != null)
        {
            msgBox.GetComponent<MessageBox>().textCancel.text = cancel;
        }
        // The box is returned inactive, so the caller must activate it to show it.
        msgBox.SetActive(false);

        return msgBox.GetComponent<MessageBox>();
    }

    public Shop ShopCanvas()
    {
        var title = "Shop/ShopCanvas";

        // Creates a new shop canvas from Resources on every call and returns it inactive. Callers
        // must activate it, and each call adds one more copy.
        GameObject shopCanvas = (GameObject)Instantiate(Resources.Load(title), Vector3.zero, Quaternion.identity);
        shopCanvas.name = "ShopCanvas";
        shopCanvas.SetActive(false);

        return shopCanvas.GetComponent<Shop>();
    }

    public bool isChineseMainLand()
    {
        SystemLanguage language = Application.systemLanguage;
        // Judged only by the system language, so any device set to Chinese or Simplified Chinese
        // qualifies, wherever it is.
        return language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified;
    }

    public bool isChineseMainLandAndroid()
    {
        return (Application.platform == RuntimePlatform.Android && isChineseMainLand());
    }


    public bool IsInternetReachable()
    {
        // Any reachability other than NotReachable counts as online. This reports what network is
        // available, not whether a given server can be reached.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
