/*
 * Runs a timed round whose only tap handling is counting. Each frame updates the remaining time,
 * the progress bar and the global score from the elapsed time. Taps that are not over UI and not
 * during a shake raise the shared tap counter. Start resets the global score to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Memory : MonoBehaviour
{
	[SerializeField] private GameObject _canvas;
	
	private float _timeElapsed = 0f;
	public float gameDuration = 10; 

	// Use this for initialization
	void Start ()
	{ 
		GlobalObject.Instance.gameDuration = gameDuration;
		GlobalObject.Instance.score = 0;
	}
	
	void OnDestroy()
	{

	}
	
	// Update is called once per frame
	void Update () {

		_timeElapsed += Time.deltaTime;
		float elapsed = _timeElapsed;
		// Example: gameDuration 10 with 4 s elapsed gives progress 0.4, a bar of 0.6 and a score
		// of 6. The rest-time value is passed unclamped, so it turns negative after 10 s.
		float progress = elapsed / gameDuration; 

		_canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

		if (progress < 1)
		{
			_canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - progress);
			GlobalObject.Instance.updateScore(gameDuration - elapsed);
		}
		else
		{
			_canvas.GetComponent<GameButtons>().UpdateProgress(0);
			GlobalObject.Instance.updateScore(0);
		}
		
		Vector3 tapPosition = Vector3.zero;
		bool hasTouch = false;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					// Tap positions are converted from screen to world coordinates with the main
					// camera.
					tapPosition = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
					hasTouch = true;
				}
				
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{ 
			tapPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			hasTouch = true;
		}

		if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking)
		{
			if (hasTouch)
			{
				_canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

			}
			
		}
	}

	IEnumerator coReplay()
	{
		GlobalObject.Instance.currentLevelID = 20;
		while (GlobalObject.Instance.currentLevelID > 1)
		{
			GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			yield return new WaitForSeconds(0.1f);
			GlobalObject.Instance.currentLevelID--;
			
		}
	}
}
