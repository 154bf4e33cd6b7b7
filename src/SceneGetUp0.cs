/*
 * Runs the first timed wake-up round: tapping the clock stops the alarm and starts background
 * music, and tapping the light ends the round. Start resets the global score and clears the
 * first-launch flag. With the tutorial on, it shows arrows at the clock and the lamp; otherwise,
 * with music on and a Chinese system language, it plays intro captions. Each frame the elapsed
 * time drives the rest time, the progress bar and the score. Each tap that is not over UI and not
 * during a shake is counted, converted to world space and tested against the clock and the light.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SmartLocalization;
 
public class SceneGetUp0 : MonoBehaviour
{
	[SerializeField] private GameObject _clock;
	[SerializeField] private GameObject _light;
	[SerializeField] private GameObject _canvas;
	[SerializeField] private GameObject _arrowClock;
	[SerializeField] private GameObject _arrowLamp;

	public TextMesh textIntroduce;
	
	private float _timeElapsed = 0;

	public float gameDuration = 10;

	private bool _gameover = false;

	// Use this for initialization
	void Start ()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
		GlobalObject.Instance.score = 0; 

		if (GlobalObject.Instance.fistLaunch)
		{
			GlobalObject.Instance.fistLaunch = false;
		}

	
		if (GlobalObject.Instance.tutorialOn)
		{
			_arrowClock.SetActive(true);
			_arrowLamp.SetActive(true);
		}
		else
		{
			if (GlobalObject.Instance.musicOn)
			{

				// Only Chinese and ChineseSimplified start the captions; any other language
				// matches no case and nothing happens.
				switch (Application.systemLanguage)
				{
						case SystemLanguage.Chinese:
						case SystemLanguage.ChineseSimplified: 
							StartCoroutine(coShowIntro());
							break;

					
				}
			}
		}
		
	}
	
	void OnDestroy()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		_timeElapsed += Time.deltaTime;
		float elapsed = _timeElapsed;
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

				if (_gameover)
				{
					GlobalObject.Instance.shake(gameObject);
					return;
				}

				bool isHit = false;
				
				// The clock is tested only while it is active. A hit stops this object's
				// AudioSource, plays the "background" BGM and sets TurnOffClock, but leaves the
				// round open.
				if (_clock.activeSelf)
				{
					Bounds bound = _clock.GetComponent<BoxCollider2D>().bounds;
					// The tap keeps its x and y but takes the collider's own z, so Bounds.Contains
					// tests only the 2D position and ignores camera depth.
					Vector3 eSize = new Vector3(tapPosition.x, tapPosition.y, _clock.GetComponent<BoxCollider2D>().bounds.center.z);
					if (bound.Contains(eSize))
					{
						gameObject.GetComponent<Animator>().SetBool("TurnOffClock", true);
						gameObject.GetComponent<AudioSource>().Stop();
						GlobalObject.Instance.PlayBGM("background",0f, true);
						isHit = true;
					}
				}

				// Skipping the light after a clock hit means a single tap never triggers both
				// objects.
				if (!isHit && _light.activeSelf)
				{
					Bounds bound = _light.GetComponent<BoxCollider2D>().bounds;
					Vector3 eSize = new Vector3(tapPosition.x, tapPosition.y, _light.GetComponent<BoxCollider2D>().bounds.center.z);
					if (bound.Contains(eSize))
					{
						gameObject.GetComponent<Animator>().SetBool("TurnOnLight", true);
						_gameover = true;
						isHit = true;
					}
				}

				// Any tap that hits neither the clock nor the light shakes the scene.
				if (!isHit)
				{
					GlobalObject.Instance.shake(gameObject);
				}
			}
		}

	}

	
	
	//播字幕
	IEnumerator coShowIntro()
	{
		yield return new WaitForSeconds(1.0f);
		// The single ASCII comma in the string splits it into two captions.
		String str = "音乐 《云端》 林默,游戏 青木";
		String[] texts = str.Split(new[] {','});
		// Each caption fades in over 1 s, holds for 2 s and fades out over 1 s. Together with the
		// 1 s start delay, two captions take about 9 s.
		for (int i = 0; i < texts.Length; ++i)
		{
			textIntroduce.GetComponent<TextMesh>().text = texts[i];
			{
				float timeElapsed = 0;
				float duration = 1.0f;
				while (timeElapsed < duration)
				{
					var p = timeElapsed / duration;
					textIntroduce.GetComponent<TextMesh>().color = Color.Lerp(Color.clear, Color.white, p);
					timeElapsed += Time.deltaTime;
					// Yielding a plain value resumes on the next frame, so the fade advances by
					// Time.deltaTime each frame.
					yield return false;
				}
			}
			
			yield return new WaitForSeconds(2.0f);
			
			{
				float timeElapsed = 0;
				float duration = 1.0f;
				while (timeElapsed < duration)
				{
					var p = timeElapsed / duration;
					textIntroduce.GetComponent<TextMesh>().color = Color.Lerp(Color.white, Color.clear, p);
					timeElapsed += Time.deltaTime;
					yield return false;
				}
			}

		}
	}
}
