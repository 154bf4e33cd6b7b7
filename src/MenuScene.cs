using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuScene : MonoBehaviour {
	public static bool soundOn = true; 
	public static bool musicOn = true;
	// Use this for initialization
	void Start () {
		GlobalObject.Instance.tap = 0;
		// Time.timeScale persists across scene loads, so it is reset here.
		Time.timeScale = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
