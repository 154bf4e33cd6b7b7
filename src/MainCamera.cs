/*
 * Scene component that re-applies the shared current level id on Start, and has string handlers
 * that set PlayerPrefs flags, show text and load levels through the GlobalObject singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainCamera : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		GlobalObject.Instance.setSceneId(GlobalObject.Instance.currentLevelID);

	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void getLocalString(string str) {
		GlobalObject.Instance.DoShowLocalString(str);
	}

	void gotoHomePage(string str) {
	}

	public void DidPurchaseFinish(string status)
	{
		// Only the exact "yes" stores NoAds and reloads HomeScene, and any other status does
		// nothing.
		if (status == "yes") {
			PlayerPrefs.SetString ("NoAds", "yes");
			SceneManager.LoadScene ("HomeScene");
		}
	}

	public void TaptapQueryInAdvance(string status)
	{
		if (status == "yes") {
			PlayerPrefs.SetString ("TaptapQueryInAdvance", "yes");
		} else {
			PlayerPrefs.SetString ("TaptapQueryInAdvance", "no");
		}
	}

	public void AndroidKeyBack()
	{
	}

	public void TestScene(string sceneName)
	{
		GlobalObject.Instance.LoadLevel (sceneName);
	}
}
