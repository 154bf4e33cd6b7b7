/*
 * Runs the end-of-round score tally and the screenshot sharing that follows it. Start picks which
 * share and leaderboard buttons to show from the channel id, system language and runtime platform,
 * fills the completion, tap and time labels, and wires each button to its action. Compute starts
 * coScore, which animates GlobalObject.Instance.totalScore through up to four phases, saves a best
 * score, reports it and sends OnScoreComputed. ShareOnly skips the tally and goes straight to the
 * share state. A share button hides the buttons, captures the screen to a file under the
 * persistent data path, waits for it and hands it to UMSocial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;
using System.IO;

public class ComputeScore : MonoBehaviour {

	/// <summary>
	/// Logs whether a direct share finished with status code 200 or not; it is passed to every
	/// DirectShare call below.
	/// </summary>
	private UMSocial.ShareDelegate sharecallback = new UMSocial.ShareDelegate((Platform platform,int stCode,string errorMsg)=>{
		if (stCode == 200) {
			Debug.Log(@"直接分享");
		} else {
			Debug.Log(@"分享失败");
		}
	});
	
	/// <summary>
	/// Builds a log line from the keys of the returned dictionary only, whether or not the status
	/// is 200; the values are not included.
	/// </summary>
	private UMSocial.AuthDelegate authcallback = new UMSocial.AuthDelegate((Platform platform,int stCode, Dictionary<string,string> message) => {
		if (stCode == 200)
		{
			string msg = "success";
			foreach (KeyValuePair<string,string> kv in message)
			{
				string key = kv.Key;
				msg = msg+ "   "+key;
			}
			Debug.Log("分享注册成功" + msg);
		}
		else
		{
			string msg= "fail=";
			foreach (KeyValuePair<string,string> kv in message)
			{
				string key = kv.Key;
				msg = msg+"   "+key;
			}
			Debug.Log("分享注册失败" + msg);
		}
	});

	public Text Completion, Tap, TimeLeft;
	public GameObject prefabHPIcon;
	public GameObject prefabScore;    
	public Button btnSina;
	public Button btnWechat;
	public Button btnTwitter;
	public Button btnFacebook;
	public Button btnGameCenter;
	/// <summary>
	/// When set, completion counts as 1.0, the time label is shown, and coScore adds the time bonus
	/// and resets timeSpend; when clear, coScore resets timeElapsed instead.
	/// </summary>
	public bool isEnd;
	public AudioSource audioCompute;

	private UnityEngine.Events.UnityAction sinaAction;
	private UnityEngine.Events.UnityAction wechatAction;
	private UnityEngine.Events.UnityAction twitterAction;
	private UnityEngine.Events.UnityAction facebookAction;
	private UnityEngine.Events.UnityAction gameCenterAction;
	public const string STATISTIC_SCREENSHOT = "statistic.png";
	/// <summary>
	/// Completion read in Start, reused by ShareScreenShot to build the share text.
	/// </summary>
	private float cachedCompletion;

	// Use this for initialization
	void Start () {
		SystemLanguage systemLang = Application.systemLanguage;
		// Channel 0 picks social buttons by system language: Chinese shows the WeChat and Sina
		// pair, any other language shows the Facebook and Twitter pair. Every other channel gets
		// the Chinese pair.
		if (GlobalObject.Instance.GetChannelId() == 0) {
			if (systemLang == SystemLanguage.ChineseSimplified || systemLang == SystemLanguage.Chinese) {
				btnWechat.gameObject.SetActive(true); 
				btnSina.gameObject.SetActive(true); 
				btnFacebook.gameObject.SetActive(false); 
				btnTwitter.gameObject.SetActive(false);
			} else {
				btnWechat.gameObject.SetActive(false); 
				btnSina.gameObject.SetActive(false); 
				btnFacebook.gameObject.SetActive(true); 
				btnTwitter.gameObject.SetActive(true);
			}				
		} else
		{
			btnWechat.gameObject.SetActive(true); 
			btnSina.gameObject.SetActive(true); 
			btnFacebook.gameObject.SetActive(false); 
			btnTwitter.gameObject.SetActive(false);
		}

		// Game Center is hidden only on mainland Chinese Android; iPhone and all other cases show
		// it.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			btnGameCenter.gameObject.SetActive(true);
		}else if (GlobalObject.Instance.isChineseMainLandAndroid())
		{
			btnGameCenter.gameObject.SetActive(false);
		}else
		{
			btnGameCenter.gameObject.SetActive(true);
		}

		// Runs after the blocks above so that channel 1 overrides them and hides every share and
		// leaderboard button.
		if (GlobalObject.Instance.GetChannelId() == 1) 
		{
			btnWechat.gameObject.SetActive(false);
			btnSina.gameObject.SetActive(false);
			btnFacebook.gameObject.SetActive(false);
			btnTwitter.gameObject.SetActive(false);
			btnGameCenter.gameObject.SetActive(false);	
		}


		float completion = GlobalObject.Instance.getCompletion();
		if (this.isEnd)
			completion = 1.0f;
		
		cachedCompletion = completion;
		
		// The cast truncates rather than rounds, so a completion of 0.427 shows as 42%.
		Completion.text = LanguageManager.Instance.GetTextValue("Completion") + " : " + ((int)(cachedCompletion * 100)).ToString() + "%";
		Tap.text = LanguageManager.Instance.GetTextValue("Tap") + " : " + GlobalObject.Instance.tap;
		TimeLeft.text = LanguageManager.Instance.GetTextValue("Time") + " : " + GlobalObject.stringFromSeconds(GlobalObject.Instance.timeSpend);
		TimeLeft.gameObject.SetActive (this.isEnd);
		// Each share button passes an index that ShareScreenShot maps to a platform: 0 WeChat
		// circle, 1 Sina, 2 Twitter, 3 Facebook.
		sinaAction = () => {
			GlobalObject.Instance.PlayEffect("Pencil1",0.5f);
			StartCoroutine(ShareScreenShot(1));
		};
		btnSina.onClick.AddListener(sinaAction);

		wechatAction = () => {
			GlobalObject.Instance.PlayEffect("Pencil2",0.5f);
			StartCoroutine(ShareScreenShot(0));
		};
		btnWechat.onClick.AddListener(wechatAction);

		twitterAction = () => {
			GlobalObject.Instance.PlayEffect("Pencil1",0.5f);
			StartCoroutine(ShareScreenShot(2));
		};
		btnTwitter.onClick.AddListener(twitterAction);

		facebookAction = () => {
			GlobalObject.Instance.PlayEffect("Pencil1",0.5f);
			StartCoroutine(ShareScreenShot(3));
		};
		btnFacebook.onClick.AddListener(facebookAction);

		gameCenterAction = () => {
			GlobalObject.Instance.PlayEffect("Pencil1",1.0f);
			Debug.Log("GameCenter Clicked!");
			GlobalObject.Instance.ShowLeaderboard();
		};
		btnGameCenter.onClick.AddListener(gameCenterAction);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Shows the score object and starts the animated tally in coScore.
	/// </summary>
	public void Compute(bool share){
		prefabScore.SetActive(true);
		StartCoroutine(coScore());
	}

	/// <summary>
	/// Used in place of Compute to skip the tally: fades the HP icon and tap label, sets the Share
	/// animator flag and sends OnScoreComputed to the components on this GameObject.
	/// </summary>
	public void ShareOnly()
	{
		prefabHPIcon.GetComponent<HPIcon>().FadeOut(1.0f);
		StartCoroutine(coTextFadeOut(Tap));
		gameObject.GetComponent<Animator>().SetBool("Share",true);
		SendMessage("OnScoreComputed");
	}

	/// <summary>
	/// Moves the text from half-transparent black toward clear over one second, one step per frame.
	/// </summary>
	IEnumerator coTextFadeOut(Text text)
	{
		float timeElapsed = 0;
		float duration = 1;
		Color color = text.color;
		while(timeElapsed < duration) 
		{
			float p = timeElapsed / duration;
			text.color = Color.Lerp(new Color(0,0,0,0.5f),Color.clear,p);
			timeElapsed+= Time.deltaTime;
			yield return false;
		}

	}

	/// <summary>
	/// Each phase lerps totalScore from orignTotalScore to targetTotalScore over a fixed duration
	/// while audioCompute plays. Each phase starts from the previous target, so the running total
	/// begins at 0 whatever totalScore held before.
	/// </summary>
	IEnumerator coScore(){
		int hp = GlobalObject.Instance.hp;

		int orignTotalScore = 0;
		int targetTotalScore = 0;
		// The HP bonus applies only at the end, with HP left and rewardCount 0. It is 300 per HP,
		// so 3 HP adds 900 while the HP counter drains toward 0.
		if (isEnd && hp > 0 && GlobalObject.Instance.rewardCount == 0) {
			targetTotalScore = orignTotalScore+ hp*300;
			float timeElapsed = 0;
			float duration = 0.5f;
			audioCompute.Play ();
			while(timeElapsed < duration) 
			{
				float p = timeElapsed / duration;
				GlobalObject.Instance.totalScore = (int)((1-p)*orignTotalScore + p*targetTotalScore);
				GlobalObject.Instance.hp = (int)((1-p)*hp);
				timeElapsed+= Time.deltaTime;
				yield return false;
			}
			GlobalObject.Instance.hp = 0;
			audioCompute.Stop ();
		}
		prefabHPIcon.GetComponent<HPIcon>().FadeOut(1.0f);
		yield return new WaitForSeconds(1.0f);

		float completion = GlobalObject.Instance.getCompletion();
		if (this.isEnd)
			completion = 1.0f;
		
		orignTotalScore = targetTotalScore;
		// Completion is worth up to 3000, so 0.42 adds 1260. With zero completion this phase is
		// skipped and the target is unchanged.
		int scoreFromComletion = (int)(3000.0f*completion);
		targetTotalScore = targetTotalScore+scoreFromComletion;
		if (completion > 0.0f) {
			float timeElapsed = 0;
			float duration = 1.0f;
			audioCompute.Play ();
			while (timeElapsed < duration) {
				float p = timeElapsed / duration;
				GlobalObject.Instance.totalScore = (int)((1 - p) * orignTotalScore + p * targetTotalScore);
				timeElapsed += Time.deltaTime;
				yield return false;
			}
			// The loop stops before p reaches 1, so the exact target is assigned afterwards.
			GlobalObject.Instance.totalScore = targetTotalScore;
			GlobalObject.Instance.currentLevelID= 0;
			audioCompute.Stop ();

		}
		yield return new WaitForSeconds(1.0f);
		
		orignTotalScore = targetTotalScore;
		// Each tap costs 10 points and the total is floored at 0; for example, 2160 with 50 taps
		// becomes 1660. The target is computed even when tap is 0, in which case it equals the
		// previous total.
		targetTotalScore = orignTotalScore- GlobalObject.Instance.tap*10;
		targetTotalScore = targetTotalScore>0?targetTotalScore:0;
		if (GlobalObject.Instance.tap>0) {
			float timeElapsed = 0;
			float duration = 1.0f;
			audioCompute.Play ();
			while(timeElapsed < duration) 
			{
				float p = timeElapsed / duration;
				GlobalObject.Instance.totalScore = (int)((1-p)*orignTotalScore + p*targetTotalScore);
				Tap.text = LanguageManager.Instance.GetTextValue("Tap") + " : " + ((int)((1-p)*GlobalObject.Instance.tap)).ToString();
				timeElapsed+= Time.deltaTime;
				yield return false;
			}
			GlobalObject.Instance.totalScore = targetTotalScore;
						
			GlobalObject.Instance.tap = 0;
			Tap.text = LanguageManager.Instance.GetTextValue("Tap") + " : " + 0;
			audioCompute.Stop ();
		}

		StartCoroutine(coTextFadeOut(Tap));

		if (isEnd) {
			
			float time = GlobalObject.Instance.timeSpend;
			orignTotalScore = targetTotalScore;
			// The bonus is 5 points per second under 1.25 times totalGameDuration. The whole
			// running total is floored at 0 before 500 is added. With a duration of 600 and 500
			// seconds spent, (750 - 500) * 5 = 1250, so the total rises by 1750.
			targetTotalScore = orignTotalScore+ (int)((1.25f*GlobalObject.Instance.totalGameDuration-time)*5.0f);
			targetTotalScore = (targetTotalScore>0?targetTotalScore:0)+500;
			yield return new WaitForSeconds(1.0f);

			float timeElapsed = 0;
			float duration = 0.5f;
			audioCompute.Play ();
			while(timeElapsed < duration) 
			{
				float p = timeElapsed / duration;
				GlobalObject.Instance.totalScore = (int)((1-p)*orignTotalScore + p*targetTotalScore);
				TimeLeft.text = LanguageManager.Instance.GetTextValue("Time") + " : " + GlobalObject.stringFromSeconds((1-p)*time);
				timeElapsed+= Time.deltaTime;
				yield return false;
			}
			GlobalObject.Instance.totalScore = targetTotalScore;
			GlobalObject.Instance.timeSpend = 0;
		} else {
			GlobalObject.Instance.timeElapsed = 0;
		}
		TimeLeft.text = LanguageManager.Instance.GetTextValue("Time") + " : 0:0";
		audioCompute.Stop ();


		// Best keeps the highest targetTotalScore seen; PlayerPrefs.GetInt returns 0 when the key
		// is missing.
		int best = PlayerPrefs.GetInt("Best");
		if (best<targetTotalScore)
		{
			PlayerPrefs.SetInt("Best",targetTotalScore);
			best = targetTotalScore;
		}
		GlobalObject.Instance.ReportScore(targetTotalScore);
		Debug.Log("targetTotalScore is : "+targetTotalScore);
		yield return new WaitForSeconds(1.0f);
		GlobalObject.Instance.ReportScore(GlobalObject.Instance.totalScore);
		StartCoroutine(coTextFadeOut(TimeLeft));
		gameObject.GetComponent<Animator>().SetBool("Share",true);
		SendMessage("OnScoreComputed");

	}

	/// <summary>
	/// On platforms other than Android and iPhone this yields once and does nothing else.
	/// </summary>
	IEnumerator ShareScreenShot(int platform)
	{
		if (Application.platform == RuntimePlatform.Android|| Application.platform == RuntimePlatform.IPhonePlayer) {

			// The buttons are hidden before the capture so they do not appear in the image.
			btnSina.gameObject.SetActive(false);
			btnWechat.gameObject.SetActive(false);
			btnGameCenter.gameObject.SetActive (false);
			btnFacebook.gameObject.SetActive(false);
			btnTwitter.gameObject.SetActive(false);
					
			SendMessage("TakeSnapshotBegan");
			// On mobile a relative file name is written under Application.persistentDataPath,
			// which is why the existence check and the shared path both use GetDefaultFilePath.
			ScreenCapture.CaptureScreenshot(STATISTIC_SCREENSHOT);
			// If no file is there yet, this polls once a second until the capture appears. If a
			// file is already present, possibly from an earlier share, the check cannot tell when
			// the new image is written, so it waits a fixed 3 seconds.
			if (!IsFileExist(STATISTIC_SCREENSHOT)) {
				while (!IsFileExist(STATISTIC_SCREENSHOT))
				{
					yield return new WaitForSeconds(1.0f);
				}
			} else {
				yield return new WaitForSeconds(3.0f);
			}
			// Pairs with TakeSnapshotBegan; SendMessage delivers both to every component on this
			// GameObject that defines them.
			SendMessage("TakeSnapshotEnd");
			Debug.Log("Share Ready!");
			Debug.Log("TEST_SNAPSHOT: " + GetDefaultFilePath() + STATISTIC_SCREENSHOT);
			// The default store link is replaced on Android by one of two links, chosen by whether
			// the device is in mainland China.
			string downloadAddress = "https://itunes.apple.com/us/app/gu-shi-li-de-mi-mi/id0000000000?l=zh&amp;amp;ls=1&amp;amp;mt=8";
			if (Application.platform == RuntimePlatform.Android) {
				if (GlobalObject.Instance.isChineseMainLand()) {
					downloadAddress = "http://blog.example/s/download.html";
				} else {
					downloadAddress = "https://play.google.com/store/search?q=pub:Example+Publisher";
				}
			}
			// Uses cachedCompletion, so the shared percentage matches the label set in Start.
			string shareText = LanguageManager.Instance.GetTextValue("Completion") + ":" + ((int)(cachedCompletion * 100)).ToString() + "% —" + LanguageManager.Instance.GetTextValue("GameOver.Title")+ " ";
			// After sharing, only the button pair of the chosen platform's group is shown again.
			// An index outside 0 to 3 shares nothing and leaves all four hidden.
			if (platform == 0)
			{
				UMSocial.DirectShare(Platform.WEIXIN_CIRCLE, shareText, GetDefaultFilePath()+STATISTIC_SCREENSHOT,LanguageManager.Instance.GetTextValue("GameOver.Title"), downloadAddress, sharecallback);
				btnSina.gameObject.SetActive(true);
				btnWechat.gameObject.SetActive(true);
			}else if(platform == 1)
			{
				UMSocial.DirectShare(Platform.SINA,shareText,GetDefaultFilePath()+STATISTIC_SCREENSHOT,LanguageManager.Instance.GetTextValue("GameOver.Title"), downloadAddress, sharecallback);
				btnSina.gameObject.SetActive(true);
				btnWechat.gameObject.SetActive(true);
			}else if(platform == 2)
			{			
				UMSocial.DirectShare(Platform.TWITTER,shareText,GetDefaultFilePath()+STATISTIC_SCREENSHOT,LanguageManager.Instance.GetTextValue("GameOver.Title"), downloadAddress, sharecallback);
				btnTwitter.gameObject.SetActive(true);
				btnFacebook.gameObject.SetActive(true);
			}else if(platform == 3)
			{
				UMSocial.DirectShare(Platform.FACEBOOK,shareText,GetDefaultFilePath()+STATISTIC_SCREENSHOT,LanguageManager.Instance.GetTextValue("GameOver.Title"), downloadAddress, sharecallback);
				btnTwitter.gameObject.SetActive(true);
				btnFacebook.gameObject.SetActive(true);
			}
			// Game Center is shown again where Start shows it.
			if (Application.platform == RuntimePlatform.IPhonePlayer || !GlobalObject.Instance.isChineseMainLandAndroid()) {
				btnGameCenter.gameObject.SetActive (true);
			}
				
		}		
		yield return false;
	}


	/// <summary>
	/// Ends with a slash so a file name can be appended directly.
	/// </summary>
	public static string GetDefaultFilePath()
	{
		return Application.persistentDataPath+"/";
	}

	public static bool IsFileExist(string name)
	{
		return IsFileExistByPath(GetDefaultFilePath()+name);
	}

	public static bool IsFileExistByPath(string path)
	{
		Debug.Log("IsFileExistByPath Begain");
		Debug.Log("FileInfo Begin");
		FileInfo t = new FileInfo(path);
		Debug.Log("FileInfo End");

		// FileInfo.Exists is false both for a missing file and for a path that cannot be accessed.
		if (t== null || !t.Exists)
		{
			return false;
		}
		Debug.Log("IsFileExistByPath End");
		return true;
	}//end bool IsFileExistByPath
}
