/*
 * Shows a coin count kept in PlayerPrefs under "Key" and turns button presses into requests.
 * Buttons 1 to 3 call pay on the current Android activity with that item number, and button 4 asks
 * for a reward video. OnPricePaid and OnRewardBasedVideoAdDidClose take result strings, credit
 * coins, set the AllHint preference and show a message box.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
  public	Text		tKey;
  public	GameObject	btnPrice4;

  /// <summary>
  /// Set in Awake, so it points at the most recently awoken Shop.
  /// </summary>
  public	static Shop	self = null;
	
  void Awake ()
  {
    self = this;
  }

  // Use this for initialization
  void Start ()
  {
    string NoAds = PlayerPrefs.GetString ("NoAds");
    // A missing preference reads as empty, so the video button stays visible unless NoAds is
    // exactly "yes".
    if (NoAds.CompareTo ("yes") == 0)
    {
      btnPrice4.SetActive (false);
    }

    UpdateKey ();
  }
	
  // Update is called once per frame
  void Update ()
  {
  }

  public void	UpdateKey ()
  {
    int key = PlayerPrefs.GetInt ("Key", 0);
    tKey.text = "币: " + key;
  }

  public void	OnPrice1Clicked ()
  {
    //Call the java instance  
    AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
    // UnityPlayer.currentActivity is the Android activity running the player, so this call path
    // works only in an Android build.
    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");

    jo.Call ("pay", new object[]{ 1 });
  }

  public void	OnPrice2Clicked ()
  {
    //Call the java instance  
    AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
    
    jo.Call ("pay", new object[]{ 2 });
  }

  public void	OnPrice3Clicked ()
  {
    //Call the java instance  
    AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
    
    jo.Call ("pay", new object[]{ 3 });
  }

  public void	OnPricePaid (string status)
  {
    // Status "1" credits 6 coins, "2" sets AllHint, and "3" adds 60 coins and sets AllHint; every
    // other string, including empty, shows a failure box.
    if (status.CompareTo ("1") == 0)
    {
      AddKey (6);
      MessageBox mb = GlobalObject.Instance.MessageBox ("已成功获得6个币!", "知道了", "Cancel");
      mb.Show ();
    }
    else if (status.CompareTo ("2") == 0)
    {
      PlayerPrefs.SetString ("AllHint", "yes");
      UpdateKey ();
      MessageBox mb = GlobalObject.Instance.MessageBox ("已成功解锁所有提示", "知道了", "Cancel");
      mb.Show ();
    }
    else if (status.CompareTo ("3") == 0)
    {
      int key = PlayerPrefs.GetInt ("Key", 0);
      PlayerPrefs.SetInt ("Key", key + 60);
      PlayerPrefs.SetString ("AllHint", "yes");
      UpdateKey ();
      MessageBox mb = GlobalObject.Instance.MessageBox ("已成功解锁所有提示并获得60个币", "知道了", "Cancel");
      mb.Show ();
    }
    else
    {
      MessageBox mb = GlobalObject.Instance.MessageBox ("解锁失败,请稍后再试", "知道了", "Cancel");
      mb.Show ();
    }
  }

  public void	OnPrice4Clicked ()
  {
    if (!GlobalObject.Instance.AskForShowKeyVideo ())
    {
      MessageBox	mb = GlobalObject.Instance.MessageBox ("视频打开失败，请稍后再试", "知道了", "Cancel");
      mb.name = "Hint Failed";
      mb.Show ();
    }
  }

  public void	OnCloseClicked ()
  {
    // Destroys the panel rather than hiding it, so a later Show on this instance cannot bring it
    // back.
    Destroy (gameObject);
  }

  public void	Show ()
  {
    gameObject.SetActive (true);
  }

  public void	AddKey (int key)
  {
    // Read-modify-write: with 5 stored, AddKey(6) stores 11 and refreshes the label.
    int v = PlayerPrefs.GetInt ("Key", 0);
    PlayerPrefs.SetInt ("Key", v + key);

    UpdateKey ();
  }

  public void	OnRewardBasedVideoAdDidClose (string status)
  {
    if (status.CompareTo ("AddKey") == 0)
    {
      AddKey (1);
    }
    else
    {
      // Any status other than "AddKey" or "DontAddKey" does nothing.
      if (status.CompareTo ("DontAddKey") == 0)
        if (!GlobalObject.Instance.AskForShowHintVideo ())
        {
          MessageBox	mb = GlobalObject.Instance.MessageBox ("奖励失败，稍后再试", "知道了", "Cancel");
          mb.name = "Hint Failed";
          mb.Show ();
        }
    }
  }
}
