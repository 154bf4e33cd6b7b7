/*
 * Runs a timed curtain round. Start resets the global score and shows the curtain arrow only while
 * the tutorial flag is set. Each frame the elapsed time drives the rest time, the progress bar and
 * the score. Each tap that is not over UI and not during a shake is counted. A tap on the active
 * curtain starts the DragCurtain animation and ends the round; any other tap, or any tap after the
 * end, shakes the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
 
public class SceneGetUp1 : MonoBehaviour
{
	[SerializeField] private GameObject _btnCutain;
	[SerializeField] private GameObject _imgGetUp;
	[SerializeField] private GameObject _imgGirl;
	[SerializeField] private GameObject _canvas;
	[SerializeField] private GameObject _arrowCurtain;
	private float _timeElapsed = 0;

	public float gameDuration = 5;
	private bool _gameover = false;
	// Use this for initialization
	void Start ()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
		GlobalObject.Instance.score = 0; 
		
		if (GlobalObject.Instance.tutorialOn)
		{
			_arrowCurtain.SetActive(true);
		}
		else
		{
			_arrowCurtain.SetActive(false);
		}
	}
	
	void OnDestroy()
	{

	}
	
	// Update is called once per frame
	void Update () {

		_timeElapsed += Time.deltaTime;
		float elapsed = _timeElapsed;
		// With gameDuration 5 and 1 s elapsed, progress is 0.2, so the bar shows 0.8 and the score
		// is 4. At 5 s and beyond, both are 0.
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
					// Positions stay in screen coordinates here, unlike SceneGetUp0, which
					// converts them to world space.
					tapPosition = Input.touches[0].position;
					hasTouch = true;
				}
				
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{ 
			tapPosition = Input.mousePosition;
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
				// An inactive curtain is never hit, so the tap falls through to a shake.
				if (_btnCutain.activeSelf && GlobalObject.Object2DHitByTouch(_btnCutain, tapPosition))
				{
					gameObject.GetComponent<Animator>().SetBool("DragCurtain", true);
					_gameover = true;
				}
				else
				{
					GlobalObject.Instance.shake(gameObject);
				}
			}
		}
		
	}
	
	
	
	IEnumerator DelayGoToNextScene()
	{
		yield return new WaitForSeconds(2);
	}
	
}
