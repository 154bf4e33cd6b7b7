using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;

public class MenuButtons : MonoBehaviour {

	public GameObject UINode;
	public Button PlayButton;
	public Button TutorialButton;
	public Button MoreButton;
	public Button AboutMeButton;
	public Button LikeButton;
	public Button RemoveAds;
	public Button MusicButton;
	public Button ExitButton;
	public Sprite tutorialOff;
	public Sprite tutorialOn;
	public Sprite musicOn;
	public Sprite musicOff;
	public Text textBest;
	public Text Title;
	public Text Tutorial;
	public Text More;
	public Text AboutMe;
	public Text Like;
	public Text Play;
	public Text tRemoveAds;
	public Text textExit;

	private UnityEngine.Events.UnityAction playAction;
	private UnityEngine.Events.UnityAction moreAction;
	private UnityEngine.Events.UnityAction aboutMeAction;
	private UnityEngine.Events.UnityAction likeAction;
	private UnityEngine.Events.UnityAction settingsAction;
	private UnityEngine.Events.UnityAction closeAction;
	private UnityEngine.Events.UnityAction tutorialAction;
	private UnityEngine.Events.UnityAction musicAction;
	private UnityEngine.Events.UnityAction removeAdsAction;
	private UnityEngine.Events.UnityAction exitAction;
	private UnityEngine.Events.UnityAction leaderboardButtonAction;
	void InitializeSecret() {
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.secretIdList.Count; i++) {
			tempIdList.Add (GlobalObject.Instance.secretIdList [i]);
		}
		GlobalObject.Instance.secretIdList.Clear ();
		int j = 0;
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			var id = tempIdList [index];
			GlobalObject.Instance.secretIdList.Add (id);
			tempIdList.RemoveAt (index);
			j++;
		}
		GlobalObject.Instance.score = 0;
		GlobalObject.Instance.totalScore = 0;
	}
	void InitializeHPBonus() {
		for (int i = 0; i < GlobalObject.Instance.hpBonusState.Count; i++) {
			GlobalObject.Instance.hpBonusState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 1; i < GlobalObject.Instance.hpBonusState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range(3, 7);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.hpBonusState [id] == false) {
				GlobalObject.Instance.hpBonusState [id] = true;
				j++;
			}
		}
		GlobalObject.Instance.hpBonusState [0] = true;
	}
	void InitializeCoin() {
		for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++) {
			GlobalObject.Instance.coinState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range (1, 3);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.coinState [id] == false) {
				GlobalObject.Instance.coinState [id] = true;
				j++;
			}
		}
	}
	void InitializeUmbrella() {
		for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++) {
			GlobalObject.Instance.umbrellaState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range (1, 3);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.umbrellaState [id] == false) {
				GlobalObject.Instance.umbrellaState [id] = true;
				j++;
			}
		}
	}
	void InitializeMarker() {
		for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++) {
			GlobalObject.Instance.markerState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range (1, 3);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.markerState [id] == false) {
				GlobalObject.Instance.markerState [id] = true;
				j++;
			}
		}
	}
	void InitializeBallon() {
		for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++) {
			GlobalObject.Instance.ballonState [i] = false;
		}
		GlobalObject.Instance.ballonState [0] = true;
	}
	void InitializeMilk() {
		for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++) {
			GlobalObject.Instance.milkState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range (1, 3);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.milkState [id] == false) {
				GlobalObject.Instance.milkState [id] = true;
				j++;
			}
		}
	}
	void InitializeCrane() {
		for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++) {
			GlobalObject.Instance.craneState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range (1, 3);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.craneState [id] == false) {
				GlobalObject.Instance.craneState [id] = true;
				j++;
			}
		}
	}
	void InitializeLetter() {
		for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++) {
			GlobalObject.Instance.letterState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range (1, 3);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.letterState [id] == false) {
				GlobalObject.Instance.letterState [id] = true;
				j++;
			}
		}
	}
	void InitializeFlower() {
		for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++) {
			GlobalObject.Instance.flowerState [i] = false;
		}
		List<int> tempIdList = new List<int> ();
		for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++) {
			tempIdList.Add (i);
		}
		List<int> idList = new List<int> ();
		while (tempIdList.Count > 0) {
			var index = UnityEngine.Random.Range (0, tempIdList.Count);
			idList.Add (tempIdList [index]);
			tempIdList.RemoveAt (index);
		}
		var count = UnityEngine.Random.Range (1, 3);
		int j = 0;
		while (j < count) {
			int id = idList [j];
			if (GlobalObject.Instance.flowerState [id] == false) {
				GlobalObject.Instance.flowerState [id] = true;
				j++;
			}
		}
	}
	void InitializePicture() {
		GlobalObject.Instance.pictureState.Clear ();
		for (int i = 0; i < 4; i++) {
			GlobalObject.Instance.pictureState.Add (false);
		}
	}
	void InitializeDrawState() {
		GlobalObject.Instance.drawState.Clear ();
		for (int i = 0; i < 7; i++) {
			GlobalObject.Instance.drawState.Add (-1);
		}
	}
	void InitializeLevelCompletion() {
		GlobalObject.Instance.levelCompletion.Clear ();
		for (int i = 0; i < GlobalObject.Instance.levels.Count; i++) {
			GlobalObject.Instance.levelCompletion.Add (false);
		}
	}

	// Use this for initialization
	void Start () {
		GlobalObject.Instance.StopBGM ();
		GlobalObject.Instance.SetBGMVolume (1.0f);
		GlobalObject.Instance.isTheEnd = false;
		GlobalObject.Instance.tap = 0;
		GlobalObject.Instance.showAdsCount = 0;
		GlobalObject.Instance.rewardCount = 0;
		GlobalObject.Instance.hp = 3;
		GlobalObject.Instance.setSceneId (0);

		float x = MoreButton.GetComponent<RectTransform> ().sizeDelta.x * MoreButton.GetComponent<RectTransform> ().localScale.x;
		TutorialButton.transform.localPosition = new Vector3 (-x*1.5f, 0.0f, 0.0f);
		MoreButton.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		AboutMeButton.transform.localPosition = new Vector3 (x*1.5f, 0.0f, 0.0f);

		LikeButton.gameObject.SetActive (false);
		ExitButton.gameObject.SetActive (false);

		Title.text = LanguageManager.Instance.GetTextValue("Home.SecretInStory");

		if (GlobalObject.Instance.tutorialOn) {
			this.Tutorial.text = LanguageManager.Instance.GetTextValue("Home.Tutorial");
		} else {
			this.Tutorial.text = LanguageManager.Instance.GetTextValue("Home.TutorialOff");
		}

		this.More.text = LanguageManager.Instance.GetTextValue("Home.More");
		this.AboutMe.text = LanguageManager.Instance.GetTextValue("Home.AboutMe");
		this.Like.text = LanguageManager.Instance.GetTextValue("Home.Like");
		this.Play.text = LanguageManager.Instance.GetTextValue("Home.Play");
		this.tRemoveAds.text = LanguageManager.Instance.GetTextValue("Home.RemoveAds");
		this.textExit.text = LanguageManager.Instance.GetTextValue("Home.Exit");
		if (GlobalObject.Instance.tutorialOn) {
			this.TutorialButton.GetComponent<Image> ().sprite = tutorialOn;
		} else {
			this.TutorialButton.GetComponent<Image> ().sprite = tutorialOff;
		}
		if (GlobalObject.Instance.musicOn) {
			this.MusicButton.GetComponent<Image> ().sprite = musicOn;
		} else {
			this.MusicButton.GetComponent<Image> ().sprite = musicOff;
		}
		MusicButton.GetComponent<RectTransform>().position =new Vector3(this.gameObject.GetComponent<RectTransform> ().sizeDelta.x * this.gameObject.GetComponent<RectTransform> ().localScale.x -  MusicButton.GetComponent<RectTransform> ().sizeDelta.x * this.MusicButton.GetComponent<RectTransform> ().localScale.x, this.MusicButton.GetComponent<RectTransform> ().position.y,this.MusicButton.GetComponent<RectTransform> ().position.z);
		int best = PlayerPrefs.GetInt ("Best");
		textBest.text = LanguageManager.Instance.GetTextValue("Home.Best") + " : " + best.ToString ();

		InitializeSecret ();
		InitializeHPBonus ();
		InitializeCoin ();
		InitializeUmbrella ();
		InitializeMarker ();
		InitializeMilk ();
		InitializeCrane ();
		InitializeLetter ();
		InitializeFlower ();
		InitializePicture ();
		InitializeBallon ();
		InitializeDrawState ();
		InitializeLevelCompletion ();

		playAction = delegate(){
			OnPlayClicked();
		};
		PlayButton.onClick.AddListener (playAction);

		tutorialAction = delegate() {
			OnTutorialClicked();
		};

		TutorialButton.onClick.AddListener (tutorialAction);

		musicAction = delegate () {
			OnMusicClicked();
		};

		MusicButton.onClick.AddListener (musicAction);

		moreAction = delegate () {
			OnMoreClicked();
		};


		MoreButton.onClick.AddListener (moreAction);

		aboutMeAction = delegate () {
			OnAboutMeClicked();
		};

		AboutMeButton.onClick.AddListener (aboutMeAction);

		likeAction = delegate () {
			OnLikeClicked();
		};
		LikeButton.onClick.AddListener (likeAction);

		exitAction = delegate () {
			Debug.Log("Application.Quit.");
			Application.Quit();
		};

		ExitButton.onClick.AddListener (exitAction);

		removeAdsAction = delegate () {
			GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
			SceneManager.LoadScene("RemoveAds");
		};
		this.RemoveAds.onClick.AddListener (removeAdsAction);

		if (GlobalObject.Instance.GetChannelId () == 2)
		{
			RemoveAds.gameObject.SetActive(false);
		}
		else
		{
			string noAds = PlayerPrefs.GetString ("NoAds");
			if (noAds == "yes") {
				this.RemoveAds.gameObject.SetActive (false);
			} else {
				#if !UNITY_EDITOR
				SystemLanguage sl = Application.systemLanguage;
				if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese) {
					this.RemoveAds.gameObject.SetActive (false);
				} else {
					this.RemoveAds.gameObject.SetActive (true);
				}
				#else
					this.RemoveAds.gameObject.SetActive (true);
				#endif
			}
		}


		this.RemoveAds.GetComponent<RectTransform> ().position =new Vector3(this.gameObject.GetComponent<RectTransform> ().sizeDelta.x * this.gameObject.GetComponent<RectTransform> ().localScale.x, this.RemoveAds.GetComponent<RectTransform> ().position.y,this.RemoveAds.GetComponent<RectTransform> ().position.z);
	}

	// Update is called once per frame
	void Update () {
		this.RemoveAds.GetComponent<RectTransform> ().position =new Vector3(this.gameObject.GetComponent<RectTransform> ().sizeDelta.x * this.gameObject.GetComponent<RectTransform> ().localScale.x, this.RemoveAds.GetComponent<RectTransform> ().position.y,this.RemoveAds.GetComponent<RectTransform> ().position.z);
		MusicButton.GetComponent<RectTransform>().position =new Vector3(this.gameObject.GetComponent<RectTransform> ().sizeDelta.x * this.gameObject.GetComponent<RectTransform> ().localScale.x -  MusicButton.GetComponent<RectTransform> ().sizeDelta.x * this.MusicButton.GetComponent<RectTransform> ().localScale.x, this.MusicButton.GetComponent<RectTransform> ().position.y,this.MusicButton.GetComponent<RectTransform> ().position.z);
	}

	public void OnPlayClicked()
	{
		GlobalObject.Instance.hasDead = false;
		GlobalObject.Instance.PlayEffect ("Pencil1", 0.5f);

		if (GlobalObject.Instance.tutorialOn) {
			SceneManager.LoadScene ("Tutorial");
		} else {
			GlobalObject.Instance.currentLevelID = 2;
			GlobalObject.Instance.LoadLevel (GlobalObject.Instance.currentLevelID);
		}
	}

	void OnTutorialClicked()
	{
		GlobalObject.Instance.PlayEffect ("Pencil2",0.5f);

		if (GlobalObject.Instance.tutorialOn) {
			GlobalObject.Instance.tutorialOn = false;
			this.TutorialButton.GetComponent<Image> ().sprite = tutorialOff;
			this.Tutorial.text = LanguageManager.Instance.GetTextValue("Home.TutorialOff");
		} else {
			GlobalObject.Instance.tutorialOn = true;
			this.TutorialButton.GetComponent<Image> ().sprite = tutorialOn;
			this.Tutorial.text = LanguageManager.Instance.GetTextValue("Home.Tutorial");
		}
	}

	void OnMusicClicked()
	{
		GlobalObject.Instance.PlayEffect ("Pencil2",0.5f);
		if (GlobalObject.Instance.musicOn) {
			GlobalObject.Instance.musicOn = false;
			this.MusicButton.GetComponent<Image> ().sprite = musicOff;
		} else {
			GlobalObject.Instance.musicOn = true;
			this.MusicButton.GetComponent<Image> ().sprite = musicOn;
		}
	}

	void OnAboutMeClicked()
	{
		GlobalObject.Instance.PlayEffect ("Pencil2",0.5f);
		#if !UNITY_EDITOR
		SystemLanguage sl = Application.systemLanguage;
		if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.Chinese) {
		    Application.OpenURL ("http://weibo.com/dalvefen");
		} else {
		    Application.OpenURL ("http://www.dalvefen.com");
		}
		#else
		Application.OpenURL ("http://www.dalvefen.com");
		#endif
	}

	void OnMoreClicked()
	{
		GlobalObject.Instance.PlayEffect ("Pencil2",0.5f);
		AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jobj = jcls.GetStatic<AndroidJavaObject>("currentActivity");
		jobj.Call ("more");
	}

	void OnLikeClicked()
	{
		GlobalObject.Instance.PlayEffect ("Pencil2",0.5f);
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL ("itms-apps://itunes.apple.com/app/id1118306473");
		}
	}

	public void DidPurchaseFinishFromAndroid(string status)
	{
		if (status == "yes") {
			MessageBox mb = GlobalObject.Instance.MessageBox ("广告已经去除", "好的", "Cancel", 0);
			mb.name = "Purchase Succeed";
			mb.Show ();
			PlayerPrefs.SetString ("NoAds", "yes");
			SceneManager.LoadScene ("HomeScene");
		} else {
			if (status == "failed") {
				MessageBox mb = GlobalObject.Instance.MessageBox ("购买失败", "好的", "Cancel", 0);
				mb.name = "Purchase Failed";
				mb.Show ();
			} else {
				MessageBox mb = GlobalObject.Instance.MessageBox ("购买已取消", "好的", "Cancel", 0);
				mb.name = "Purchase Cancel";
				mb.Show ();
			}
		}
	}
}
