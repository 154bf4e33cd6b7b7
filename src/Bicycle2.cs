/*
 * Runs a level where the player picks one of three vehicles. Each frame it advances a timer, sends
 * the remaining time and a shrinking progress bar to the GameButtons UI, and updates the global
 * score. It then reads at most one new tap. GlobalObject.Instance.drawState[2] decides which
 * vehicle sets the Animator's NextLevel bool. The other two vehicles turn off sun shafts, show
 * their own fade sprite and start fts.FadeOut, which later leads to OnFadeOutEnd. A tap on nothing
 * shakes the scene, and any outcome sets _gameover, which stops all further updates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

public class Bicycle2 : MonoBehaviour
{
	[SerializeField]
	private GameObject _bicycle;
	[SerializeField]
	private GameObject _Car;
	[SerializeField]
	private GameObject _Car2;
	[SerializeField]
	private GameObject _canvas;					// UI.
	/// <summary>
	/// Fade sprites that are activated only when their vehicle is tapped as a wrong choice, just
	/// before fts.FadeOut runs.
	/// </summary>
	public GameObject ftsBicycle;
	public GameObject ftsCar2;
	public GameObject ftsCar;
	public FadeToSprite fts;
	public SunShafts ss;

	/// <summary>
	/// Seconds accumulated by Update; it stops growing once _gameover is set, because Update
	/// returns before adding to it.
	/// </summary>
	private float _timeElapsed;					// Timer.
    private bool _gameover;						// Whether the game is over.

	public float gameDuration = 10.0f;			// gameDuration.

	void Start()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
	}

	void OnDestroy()
	{
	}

	void Update()
	{
        // Once an outcome is chosen, the timer, the UI updates and input all stop, so a second tap
        // cannot start another outcome during the animation or the fade.
        if (_gameover)
        {
            return;
        }
		_timeElapsed += Time.deltaTime;
		float restTime = _timeElapsed;
		// Fraction of gameDuration already used. For example, 2.5 s of 10 gives 0.25, so the
		// progress bar shows 0.75 and the score receives 7.5.
		float barWidth = restTime / gameDuration;
		_canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
		// Past the duration, progress and score are clamped to 0 instead of going negative; the
		// level does not end here.
		if (barWidth < 1.0f)
		{
			_canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - barWidth);
			GlobalObject.Instance.updateScore(gameDuration - restTime);
		}
		else
		{
			_canvas.GetComponent<GameButtons>().UpdateProgress(0);
			GlobalObject.Instance.updateScore(0);
		}

		Vector3 pos = Vector3.zero;
		bool hasTouched = false;
		// On iOS and Android only a touch in its Began phase counts, so a held finger gives one
		// tap; other platforms use a left mouse press.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					pos = Input.touches[0].position;
					hasTouched = true;
				}
			}
		}
		else if(Input.GetMouseButtonDown(0))
		{
			pos = Input.mousePosition;
			hasTouched = true;
		}
		// Taps over UI elements are ignored, as are taps while GlobalObject reports a shake in
		// progress. With no touches, the -1 argument asks about the mouse pointer.
		if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasTouched)
		{
			// Every accepted tap increments and displays the global tap counter, whether or not it
			// hits a vehicle.
			_canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
			if (_gameover)
			{
				GlobalObject.Instance.shake(gameObject);
				return;
			}
			// drawState[2] picks which vehicle advances the level: 0 is the bicycle, 1 is the
			// first car, and any other value is the second car.
			if (GlobalObject.Instance.drawState[2] == 0)
			{
				// Inactive vehicles cannot be hit, and the checks run in the order bicycle, car,
				// second car, so only the first match is acted on.
				if (_bicycle.activeSelf && GlobalObject.Object2DHitByTouch(_bicycle, pos))
				{
                    gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                    _gameover = true;
				}
				else if (_Car.activeSelf && GlobalObject.Object2DHitByTouch(_Car, pos))
				{
					// Wrong choice: sun shafts are turned off, this car's fade sprite is shown and
					// the fade starts; the game ends later through OnFadeOutEnd.
					ss.enabled = false;
					ftsCar.SetActive(true);
					fts.FadeOut();
					_gameover = true;
				}
				else if (_Car2.activeSelf && GlobalObject.Object2DHitByTouch(_Car2, pos))
				{
					ss.enabled = false;
					ftsCar2.SetActive(true);
					fts.FadeOut();
					_gameover = true;
				}
				else
				{
					// The tap missed all three vehicles, so the scene shakes and play continues.
					GlobalObject.Instance.shake(gameObject);
				}
				
			}
			else if (GlobalObject.Instance.drawState[2] == 1)
			{
				if (_bicycle.activeSelf && GlobalObject.Object2DHitByTouch(_bicycle, pos))
				{
					ss.enabled = false;
					ftsBicycle.SetActive(true);
					fts.FadeOut();
					_gameover = true;
				}
				else if (_Car.activeSelf && GlobalObject.Object2DHitByTouch(_Car, pos))
				{
                    gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                    _gameover = true;
				}
				else if (_Car2.activeSelf && GlobalObject.Object2DHitByTouch(_Car2, pos))
				{
					ss.enabled = false;
					ftsCar2.SetActive(true);
					fts.FadeOut();
					_gameover = true;
				}
				else
				{
					GlobalObject.Instance.shake(gameObject);
				}
			}
			else
			{
				if (_bicycle.activeSelf && GlobalObject.Object2DHitByTouch(_bicycle, pos))
				{
					ss.enabled = false;
					ftsBicycle.SetActive(true);
					fts.FadeOut();
					_gameover = true;
				}
				else if (_Car.activeSelf && GlobalObject.Object2DHitByTouch(_Car, pos))
				{
					ss.enabled = false;
					ftsCar.SetActive(true);
					fts.FadeOut();
					_gameover = true;
				}
				else if (_Car2.activeSelf && GlobalObject.Object2DHitByTouch(_Car2, pos))
				{
                    gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                    _gameover = true;
				}
				else
				{
					GlobalObject.Instance.shake(gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Ends the game with type 0; within this class, fts.FadeOut is started only from the
	/// wrong-choice branches of Update.
	/// </summary>
	public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType(0);
    }
}
