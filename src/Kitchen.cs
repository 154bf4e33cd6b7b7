/*
 * Runs a timed kitchen round in which the teapot's sound starts at once. Each counted tap goes
 * first to the milk bonus, then to the switch, then to the teapot. Hitting the switch plays its
 * sound, silences the teapot, starts the TurnOff animation and enables the teapot's BoxCollider2D.
 * Hitting the teapot starts GetTeapot and ends the round; other taps, and taps after the end,
 * shake the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Kitchen : MonoBehaviour
{
	private float _timeElapsed = 0;

	[SerializeField] private GameObject _canvas;
	[SerializeField] private GameObject _btnSwitch;
	[SerializeField] private GameObject _btnTeapot;
	[SerializeField] private GameObject _prefabMilk;

	private bool _gameover = false; 
	public float gameDuration = 5;
	// Use this for initialization
	void Start ()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
		_btnTeapot.GetComponent<AudioSource>().Play();
	}
	
	// Update is called once per frame
	void Update () {

		// Unlike Grasp, this clock keeps running after game over, so the score and the bar keep
		// falling to zero.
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

				// The milk bonus is checked before the game-over test, so it can still be
				// collected after the round has ended.
				if (_prefabMilk.activeSelf && _prefabMilk.GetComponent<Milk>().doMilkIfNeeded(tapPosition))
				{
					return;
				}
				
				if (_gameover)
				{
					GlobalObject.Instance.shake(gameObject);
					return;
				}
				else if (GlobalObject.Object2DHitByTouch(_btnSwitch, tapPosition))
				{
					_btnSwitch.GetComponent<AudioSource>().Play();
					_btnTeapot.GetComponent<AudioSource>().Stop();
					gameObject.GetComponent<Animator>().SetBool("TurnOff", true);
					_btnTeapot.GetComponent<BoxCollider2D>().enabled = true;
				}
				else if (GlobalObject.Object2DHitByTouch(_btnTeapot, tapPosition))
				{
					gameObject.GetComponent<Animator>().SetBool("GetTeapot", true);
					_gameover = true;
				}
				else
				{
					GlobalObject.Instance.shake(gameObject);
				}
			}
			
		}		
	}
}
