/*
 * Drives the game-over screen. Start records the death in GlobalObject, fills in localized texts,
 * shows either the continue panel (type 0, which costs one hp and shows an interstitial ad) or the
 * score panel, and wires the button listeners. Continue and hint requests open MessageBox dialogs.
 * OnMessageClosed tells these dialogs apart only by the box name, and some answers open further
 * dialogs. Ad outcomes come back as status strings through OnRewardBasedVideoAdDidClose. The
 * Animator integer GameOverId switches views: 0 is the continue view and 1 is the score view,
 * which is always paired with ComputeScore.ShareOnly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

public class GameOverScene : MonoBehaviour
{
    public Button btnReplay;
    public Button btnContinue;
    public Button btnScreenHome;
	public GameObject canvas;
    public GameObject HPIcon;

    /// <summary>
    /// Start activates either type 0 or type 1 and deactivates the other two; type 2 is deactivated
    /// in both branches.
    /// </summary>
    public GameObject gameOverType0;
    public GameObject gameOverType1;
    public GameObject gameOverType2;

	public GameObject imgCoin;
	public GameObject imgMarker;
	public GameObject imgUmbrella;
	public GameObject Title;
    public GameObject girl;

    public GameObject TimeOut;
    public GameObject btnHint;
    public GameObject btnShop;

    void Start()
    {
        // Marks the death, clears hint mode and resets the score before anything else reads them.
        GlobalObject.Instance.hasDead = true;
        GlobalObject.Instance.isHint = false;
        GlobalObject.Instance.score = 0;
        this.txtGameOver.text = LanguageManager.Instance.GetTextValue("GameOver.GameOver");
        this.txtContinue.text = LanguageManager.Instance.GetTextValue("GameOver.Continue");
        this.txtHome.text = LanguageManager.Instance.GetTextValue("GameOver.Home");
        this.txtHint.text = LanguageManager.Instance.GetTextValue("GameOver.Hint");
        this.txtTitle.text = LanguageManager.Instance.GetTextValue("GameOver.Title");

        // The shop button is hidden for channels 0 and 1.
        if (GlobalObject.Instance.GetChannelId() == 0 || GlobalObject.Instance.GetChannelId() == 1)
        {
            btnShop.SetActive(false);
        }

        if (GlobalObject.Instance.gameOverType == 0) 
        {
            // Only this type costs a life. The Continue button later checks hp to decide between
            // reloading the level and asking for a key or a video.
            GlobalObject.Instance.hp--;
            this.gameOverType0.SetActive(true);
            this.gameOverType1.SetActive(false);
            this.gameOverType2.SetActive(false);
            GlobalObject.Instance.ShowInterstitialAd();
            // The hint button appears when a hint exists and none has just been shown.
            // hintHasShown is consumed here: it is reset to false, so the button returns at the
            // next game over. The same rule is repeated in the other branch and after an AddHP
            // reward.
            if (GlobalObject.Instance.generateHint() != null)
            {
                if (GlobalObject.Instance.hintHasShown)
                {
                    GlobalObject.Instance.hintHasShown = false;
                    btnHint.SetActive(false);
                }
                else
                {
                    btnHint.SetActive(true);
                }
            }
            else
            {
                btnHint.SetActive(false);
            }
            GetComponent<Animator>().SetInteger("GameOverId", 0);
        }
        else 
        {
            if (GlobalObject.Instance.generateHint() != null)
            {
                if (GlobalObject.Instance.hintHasShown)
                {
                    GlobalObject.Instance.hintHasShown = false;
                    btnHint.SetActive(false);
                }
                else
                {
                    btnHint.SetActive(true);
                }
            }
            else
            {
                btnHint.SetActive(false);
            }
            this.gameOverType0.SetActive(false);
            this.gameOverType1.SetActive(true);
            this.gameOverType2.SetActive(false);
            GetComponent<Animator>().SetInteger("GameOverId", 1);
            GetComponent<ComputeScore>().ShareOnly();
            // ShowSecret runs only on the score path.
            ShowSecret(); 
        }

        // Replay does not reload anything: it plays a sound, sets the Score animator flag, hides
        // the hint button and moves to the score view.
        replayAction = () => {
            GlobalObject.Instance.PlayEffect("Pencil1", 1f);
            GetComponent<Animator>().SetBool("Score", true);
            btnHint.SetActive(false);
            GetComponent<Animator>().SetInteger("GameOverId", 1);
            GetComponent<ComputeScore>().ShareOnly();
        };
        btnReplay.onClick.AddListener(replayAction);

        // Restores full music volume before returning to level 0.
        homeAction = () => {
            GlobalObject.Instance.PlayEffect("Pencil1", 1f);
            GlobalObject.Instance.SetBGMVolume(1f);
			GlobalObject.Instance.currentLevelID = 0;
			GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
        };
        btnScreenHome.onClick.AddListener(homeAction);

        // Channel 2 pays for a continue with keys stored in PlayerPrefs. Other channels offer a
        // rewarded video, but only when NoAds is "no". Any other NoAds value sends the player
        // straight to the score view.
        continueAction = () => {
            GlobalObject.Instance.PlayEffect("Pencil1", 1f);
            if (GlobalObject.Instance.GetChannelId() == 2)
            {
                if (GlobalObject.Instance.hp > 0)
                {
                    LoadLevel();
                }
                else
                {
                    // 弹出对话框
                    MessageBox box = GlobalObject.Instance.MessageBox("你有一次机会使用币继续游戏", "使用", "放弃", 1);
                    // This name is what routes the answer to the "Key Continue" branch of
                    // OnMessageClosed.
                    box.name = "Key Continue";
                    box.closedDelegate += OnMessageClosed;
                    box.Show();
                }
            }
            else
            {
                if (GlobalObject.Instance.hp > 0)
                {
                    LoadLevel();
                }
                else
                {
                    if (PlayerPrefs.GetString("NoAds") == "no")
                    {
                        // At most three video offers are made. rewardCount goes up before the box
                        // opens, so a declined offer still uses one: counts 0, 1 and 2 get offers,
                        // and the fourth request goes to the score view.
                        if (GlobalObject.Instance.rewardCount < 3)
                        {
                            GlobalObject.Instance.rewardCount++;
                            MessageBox box = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Reward Video"), LanguageManager.Instance.GetTextValue("Continue"), LanguageManager.Instance.GetTextValue("Give Up"), 1);
                            box.name = "Reward Video";
                            box.closedDelegate += OnMessageClosed;
                            box.Show();
                        }
                        else
                        {
                            GetComponent<Animator>().SetInteger("GameOverId", 1);
                            GetComponent<ComputeScore>().ShareOnly();
                        }
                    } 
                    else
                    {
                        GetComponent<Animator>().SetInteger("GameOverId", 1);
                        GetComponent<ComputeScore>().ShareOnly();
                    }
                }
            }
        };
        btnContinue.onClick.AddListener(continueAction);

        hintAction = () => {
            OnHint();
        };
        btnHint.GetComponent<Button>().onClick.AddListener(hintAction);
    }

	/// <summary>
	/// Freezes this object's animator, fades the music linearly from 1 to 0 over 0.5 seconds,
	/// pauses it, then lets the animator run again.
	/// </summary>
	private System.Collections.IEnumerator coPauseBGM()
	{
		this.gameObject.GetComponent<Animator> ().speed = 0;
		float timeElpased = 0;
		float duration = 0.5f;
		while (timeElpased < duration)
		{
			float p = timeElpased / duration;
			GlobalObject.Instance.SetBGMVolume(1 - p);
			timeElpased += Time.deltaTime;
			yield return false;
		}
		GlobalObject.Instance.SetBGMVolume(0);
		GlobalObject.Instance.pauseBGM ();
		this.gameObject.GetComponent<Animator> ().speed = 1;
	}

	/// <summary>
	/// Resumes the music first, then fades it in from 0 to 1 over 0.5 seconds.
	/// </summary>
	private System.Collections.IEnumerator coResumeBGM()
	{
		GlobalObject.Instance.resumeBGM ();
		float timeElpased = 0;
		float duration = 0.5f;
		while (timeElpased < duration)
		{
			float p = timeElpased / duration;
			GlobalObject.Instance.SetBGMVolume(p);
			timeElpased += Time.deltaTime;
			yield return false;
		}
		GlobalObject.Instance.SetBGMVolume(1);
	}

    void LoadLevel()
    {
        // The scene is chosen from the first entry of the current level's row. Listed names jump
        // to their drawing scene, and both Wash and Clothing go to DrawWash. Any other name
        // reloads the level by id.
        string levelName = (string)GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][0];
        if (levelName == "SceneDrag0")
        {
            GlobalObject.Instance.LoadLevel("DrawDrag");
        }
        else if (levelName == "Rain")
        {
            GlobalObject.Instance.LoadLevel("DrawRain");
        }
        else if (levelName == "Bicycle2")
        {
            GlobalObject.Instance.LoadLevel("DrawTunnel");
        } 
        else if (levelName == "Bridge")
        {
            GlobalObject.Instance.LoadLevel("DrawStars");
        }
        else if (levelName == "Wash")
        {
            GlobalObject.Instance.LoadLevel("DrawWash");
        }
        else if (levelName == "Clothing")
        {
            GlobalObject.Instance.LoadLevel("DrawWash");
        }
        else if (levelName == "SceneHands")
        {
            GlobalObject.Instance.LoadLevel("DrawHands");
        }
        else 
        {
            GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
        }
    }

    void OnHint()
    {
        GlobalObject.Instance.PlayEffect("Pencil1", 2f);
        // isHint is set before any dialog opens, so it stays true even if the player gives up.
        GlobalObject.Instance.isHint = true;
        if (GlobalObject.Instance.GetChannelId() == 2)
        {
            // On channel 2, owning all hints skips the key dialog. On other channels, NoAds being
            // "yes" skips the video dialog.
            if (PlayerPrefs.GetString("AllHint") == "yes")
            {
                SceneManager.LoadScene("Hint");
            }
            else
            {
                // 弹出对话框
                MessageBox box = GlobalObject.Instance.MessageBox("使用币获得提示？", "好", "放弃", 1);
                box.name = "Key Hint";
                box.closedDelegate += OnMessageClosed;
                box.Show();
            }
        }
        else
        {
            if (PlayerPrefs.GetString("NoAds") == "yes")
            {
                SceneManager.LoadScene("Hint");
            }
            else
            {
                MessageBox box = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Hint Video"), LanguageManager.Instance.GetTextValue("Continue"), LanguageManager.Instance.GetTextValue("Give Up"), 1);
                box.name = "Hint Video";
                box.closedDelegate += OnMessageClosed;
                box.Show();
            }
        }    
    }

    void OnMessageClosed(MessageBox box, Button button)
    {
        // Dialogs are told apart only by substrings of box.name, checked in this order. Video
        // boxes read the pressed button's name ("Ok"), while key boxes compare the button with
        // box.btnOK.
        if (box.name.Contains("Reward Video"))
        {
            if (button.name.Contains("Ok"))
            {
                // A false return opens a "Reward Failed" box, and closing that box leads to the
                // score view.
                if (!GlobalObject.Instance.AskForShowRewardBasedVideo())
                {
                    MessageBox box1 = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Reward Failed"), LanguageManager.Instance.GetTextValue("OK"), "Cancel", MessageBoxStyle.OK);
                    box1.name = "Reward Failed";
                    box1.closedDelegate += OnMessageClosed;
                    box1.Show();
                }
            }
            else
            {
                // Declining the reward video ends in the score view.
                GetComponent<Animator>().SetInteger("GameOverId", 1);
                GetComponent<ComputeScore>().ShareOnly();
            }
        }
        else if (box.name.Contains("Hint Video"))
        {
            if (button.name.Contains("Ok"))
            {
                if (!GlobalObject.Instance.AskForShowHintVideo())
                {
                    MessageBox box1 = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Hint Failed"), LanguageManager.Instance.GetTextValue("OK"), "Cancel", MessageBoxStyle.OK);
                    box1.name = "Hint Failed";
                    box1.closedDelegate += OnMessageClosed;
                    box1.Show();
                }
            }
        }
        else if (box.name.Contains("Reward Failed"))
        {
            GetComponent<Animator>().SetInteger("GameOverId", 1);
            GetComponent<ComputeScore>().ShareOnly();
        }
        else if (box.name.Contains("NetWork Failed"))
        {
            GetComponent<Animator>().SetInteger("GameOverId", 1);
            GetComponent<ComputeScore>().ShareOnly();
        }
        else if (box.name.Contains("Hint Failed"))
        {
            
        }
        else if (box.name.Contains("Key Hint"))
        {
            if (box.btnOK == button)
            {
                // GetInt returns 0 for a missing key, so a player who never had keys gets the shop
                // prompt. Example: Key 1 becomes 0 and the Hint scene loads.
                int Key = PlayerPrefs.GetInt("Key");
                if (Key > 0)
                {
                    PlayerPrefs.SetInt("Key", Key - 1);
                    SceneManager.LoadScene("Hint");
                }
                else
                {
                    MessageBox box1 = GlobalObject.Instance.MessageBox("噢，好像币不足", "去商店", "Cancel", MessageBoxStyle.OK);
                    box1.name = "Go To Shop";
                    box1.closedDelegate += OnMessageClosed;
                    box1.Show();
                }
            }
        }
        else if (box.name.Contains("Key Continue"))
        {
            if (box.btnOK == button)
            {
                int Key = PlayerPrefs.GetInt("Key");
                if (Key > 0)
                {
                    PlayerPrefs.SetInt("Key", Key - 1);
                    // This only refills hp. The next press of Continue then takes the hp > 0 path
                    // and loads the level.
                    GlobalObject.Instance.hp = 3;
                }
                else
                {
                    MessageBox box1 = GlobalObject.Instance.MessageBox("噢，好像币不足", "去商店", "Cancel", MessageBoxStyle.OK);
                    box1.name = "Go To Shop";
                    box1.closedDelegate += OnMessageClosed;
                    box1.Show();
                }
            }
        }
        else if (box.name.Contains("Go To Shop"))
        {
            // The shop opens whichever button closed the box.
            Shop shop = GlobalObject.Instance.ShopCanvas();
            shop.Show();
        }
    }

    /// <summary>
    /// Starting the fade here means the home button appears only after the score has been computed.
    /// </summary>
    public void OnScoreComputed()
    {
        this.StartCoroutine(coGameOverFadeIn());
    }
    
    private System.Collections.IEnumerator coGameOverFadeIn()
    {
        float timeElapsed = 0f;
        float duration = 1f;
        while (timeElapsed < duration)
        {
            float p = timeElapsed / duration;
            // The text fades from clear to half-transparent black over one second.
            this.txtGameOver.color = Color.Lerp(Color.clear, new Color(0f, 0f, 0f, 0.5f), p);
            timeElapsed += Time.deltaTime;
            yield return false;
        }
        btnScreenHome.gameObject.SetActive(true);
    }

    /// <summary>
    /// The status string picks the follow-up. A "Hint Cancel" box matches none of OnMessageClosed's
    /// branches, so closing it changes nothing.
    /// </summary>
    public void OnRewardBasedVideoAdDidClose(string status)
    {
        if (status.CompareTo("ShowHint") == 0)
        {
            SceneManager.LoadScene("Hint");
        }
        else if (status.CompareTo("HideHint") == 0)
        {
            MessageBox box1 = GlobalObject.Instance.MessageBox(LanguageManager.Instance.GetTextValue("Hint Cancel"), LanguageManager.Instance.GetTextValue("OK"), "Cancel", MessageBoxStyle.OK);
            box1.name = "Hint Cancel";
            box1.closedDelegate += OnMessageClosed;
            box1.Show();
        } 
        else if (status.CompareTo("AddHP") == 0)
        {
            // A watched reward restores three lives and returns to the continue view, recomputing
            // the hint button as Start does.
            GlobalObject.Instance.hp = 3;
            if (GlobalObject.Instance.generateHint() != null)
            {
                if (GlobalObject.Instance.hintHasShown)
                {
                    GlobalObject.Instance.hintHasShown = false;
                    btnHint.SetActive(false);
                }
                else
                {
                    btnHint.SetActive(true);
                }
            }
            else
            {
                btnHint.SetActive(false);
            }
            GetComponent<Animator>().SetInteger("GameOverId", 0);
        }
        else if (status.CompareTo("GameOver") == 0)
        {
            btnHint.SetActive(false);
            GetComponent<Animator>().SetInteger("GameOverId", 1);
            GetComponent<ComputeScore>().ShareOnly();
        }
    }

    public void TakeSnapshotBegan()
	{
        // Places the title 25 units in from the canvas's scaled width on x, keeping its y and z.
        Title.GetComponent<RectTransform>().position = new Vector3(this.canvas.GetComponent<RectTransform>().sizeDelta.x * this.canvas.GetComponent<RectTransform>().localScale.x - 25f, Title.GetComponent<RectTransform>().position.y, Title.GetComponent<RectTransform>().position.z);
		this.Title.SetActive (true);
        girl.GetComponent<Animator>().SetBool("Snapshot", true);
    }

	public void TakeSnapshotEnd()
	{
		this.Title.SetActive (false);
        girl.GetComponent<Animator>().SetBool("Snapshot", false);
	}

	/// <summary>
	/// Each of the eight secret objects is shown only when no entry in its state list is true; an
	/// empty list also shows it. Example: markerState [false, false] shows sMarker, while [false,
	/// true] leaves it as it was.
	/// </summary>
	public void ShowSecret()
	{
		bool isMarkerActive = true;
		for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++) 
		{
			if (GlobalObject.Instance.markerState [i]) {
				isMarkerActive = false;
				break;
			}
		}
		if (isMarkerActive) {
			this.sMarker.SetActive (true);
		}

        bool isCraneActive = true;
        for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++)
        {
            if (GlobalObject.Instance.craneState[i])
            {
                isCraneActive = false;
                break;
            }
        }
        if (isCraneActive)
        {
            this.sCrane.SetActive(true);
        }

        bool isUmbrellaActive = true;
		for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++) 
		{
			if (GlobalObject.Instance.umbrellaState [i]) {
				isUmbrellaActive = false;
				break;
			}
		}
		if (isUmbrellaActive) {
			this.sUmbrella.SetActive (true);
		}

        bool isCoinActive = true;
        for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++)
        {
            if (GlobalObject.Instance.coinState[i])
            {
                isCoinActive = false;
                break;
            }
        }
        if (isCoinActive)
        {
            this.sCoin.SetActive(true);
        }

        bool isFlowerActive = true;
        for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++)
        {
            if (GlobalObject.Instance.flowerState[i])
            {
                isFlowerActive = false;
                break;
            }
        }
        if (isFlowerActive)
        {
            this.sFlower.SetActive(true);
        }

        bool isBallonActive = true;
        for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++)
        {
            if (GlobalObject.Instance.ballonState[i])
            {
                isBallonActive = false;
                break;
            }
        }
        if (isBallonActive)
        {
            this.sBallon.SetActive(true);
        }

        bool isLetterActive = true;
        for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++)
        {
            if (GlobalObject.Instance.letterState[i])
            {
                isLetterActive = false;
                break;
            }
        }
        if (isLetterActive)
        {
            this.sLetter.SetActive(true);
        }

        bool isMilkActive = true;
        for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++)
        {
            if (GlobalObject.Instance.milkState[i])
            {
                isMilkActive = false;
                break;
            }
        }
        if (isMilkActive)
        {
            this.sMilk.SetActive(true);
        }
    }
    
    public Text txtContinue;
    public Text txtHome;
    public Text txtGameOver;
    public Text txtHint;
    public Text txtTitle;

    /// <summary>
    /// The listeners are kept in fields, as Start creates them once per scene load.
    /// </summary>
    private UnityAction replayAction;
    private UnityAction continueAction;
    private UnityAction hintAction;
    private UnityAction homeAction;

    private string[] _textArray;

	public GameObject sMarker;
	public GameObject sUmbrella;
	public GameObject sCoin;
    public GameObject sBallon;
    public GameObject sFlower;
    public GameObject sCrane;
    public GameObject sMilk;
    public GameObject sLetter;

	private static UnityAction en;

    /// <summary>
    /// Opens the same shop as the "Go To Shop" dialog.
    /// </summary>
    public void OnShopClicked()
    {
        Shop shop = GlobalObject.Instance.ShopCanvas();
        shop.Show();
    }
}
