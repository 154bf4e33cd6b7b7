/*
 * Runs a timed hands round in which the hands animator switches sprites and reports the current
 * one through OnSpriteChanged. The target sprite id comes from drawState[6], the same slot
 * HintHands shows. Taps on the hands while the target sprite is up count as correct and speed up
 * the animation. Tapping a wrong sprite reveals it and starts a fade; when OnFadeOutEnd runs, it
 * reports game over with type 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Hands : MonoBehaviour
{
	[SerializeField] private GameObject _canvas;
	[SerializeField] private GameObject _hands;
	
	private float _timeElapsed = 0;

	public float gameDuration = 10; 
	private bool _gameover = false;
	private int _currentSpriteID = 0;
	private int _drawId = 0;
	private int _OKCount = 0;
	
	public FadeToSprite fts;
	public GameObject ftsHands0;
	public GameObject ftsHands1;
	
	// Use this for initialization
	void Start ()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
		_drawId = GlobalObject.Instance.drawState[6];
		float random = Random.value;
		// Blends between 0.9 and 0.7 by a random weight, so each round starts at a slightly
		// different speed; for example, Random.value 0.5 gives 0.8.
		_hands.GetComponent<Animator>().speed = (0.7f * random) + 0.9f * (1.0f - random);
	}

	// Update is called once per frame
	void Update ()
	{
		// Once the round is over, the clock, the score and input handling all stop.
		if (_gameover) return;
		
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

				if (_gameover)
				{
					GlobalObject.Instance.shake(gameObject);
					return;
				}

				bool isHit = false;
				
				if (GlobalObject.Object2DHitByTouch(_hands, tapPosition))
				{
					if (_currentSpriteID == _drawId)
					{
						// Each of the first three correct taps adds 0.5 to the speed and flashes
						// the screen. The fourth correct tap triggers NextLevel and ends the
						// round.
						if (_OKCount < 3)
						{
							++_OKCount;
							_hands.GetComponent<Animator>().speed += 0.5f;
							gameObject.GetComponent<SceneFadeInOut>().flashScreen();
						}
						else
						{
							gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
							gameObject.GetComponent<SceneFadeInOut>().flashScreen();
							_gameover = true;
						}
						isHit = true;
					}
					else
					{
						// Only id 0 is told apart from the rest, so any other id shows ftsHands1.
						if (_currentSpriteID == 0)
						{
							ftsHands0.SetActive(true);
						}
						else
						{
							ftsHands1.SetActive(true);
						}
						fts.FadeOut();
						_gameover = true;
					}
				}

				// A wrong-sprite tap leaves isHit false, so it shakes the scene as well as
				// starting the fade. A tap off the hands only shakes.
				if (!isHit)
				{
					GlobalObject.Instance.shake(gameObject);
				}
				
			}
		}
		
	}

	/// <summary>
	/// Called through HandsCross to store the id of the sprite now on screen.
	/// </summary>
	public void OnSpriteChanged(int id)
	{
		_currentSpriteID = id;
	}

	public void OnFadeOutEnd()
	{
		GlobalObject.Instance.GameOverWithType(0);
	}
}
