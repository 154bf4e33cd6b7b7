/*
 * Runs a two-phase tap level with the same timer, score and input handling as the other scenes. In
 * the first phase, tapping the boy sets the Animator's Go bool, tapping the light sets TurnOn, and
 * anything else shakes. OnEnterStarsState starts StarBlink, which reveals the stars one by one and
 * then sets _starShown. From then on, taps are judged against _starList, where drawState[3]
 * decides which star index advances the level. Any other enabled star fades out and ends the game
 * through OnFadeOutEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

public class Bridge : MonoBehaviour
{
	[SerializeField]
	private GameObject _boy;				// Boy instance.
	[SerializeField]
	private GameObject _light;				// When dark, player needs to tap the light to turn it on.
	[SerializeField]
	private GameObject _canvas;				// UI.
	/// <summary>
	/// Order matters here: the winning star is chosen by its index in this list, so drawState[3]
	/// value 2 can only win when the list has at least five entries.
	/// </summary>
	[SerializeField]
	private List<GameObject> _starList;		// When player finally find boy, stars will be shown.
	public FadeToSprite fts;
	public SunShafts ss;

	private float _timeElapsed;				// Timer.
	/// <summary>
	/// Set only by StarBlink after every star is shown; it switches Update from boy and light taps
	/// to star taps.
	/// </summary>
	private bool _starShown;				// Whether star has shown.
    private bool _gameover;					// Whether the game is over.

	public float gameDuration = 10.0f;		// gameDuration.

	void Start()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
	}

	void OnDestroy()
	{
	}

	void Update()
	{
        // After any outcome, the timer, UI and input all stop, so an ending cannot be triggered
        // twice.
        if (_gameover)
        {
            return;
        }
		_timeElapsed += Time.deltaTime;
		float restTime = _timeElapsed;
		float barWidth = restTime / gameDuration;
		_canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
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
		// Ignores taps over UI elements, taps during a shake, and frames with no new press.
		if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasTouched)
		{
			_canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
			if (_gameover)
			{
				GlobalObject.Instance.shake(gameObject);
				return;
			}
			if (_starShown)
			{
				// True only when the winning star is hit. A wrong star also stops play through
				// _gameover, but because this stays false it still triggers the shake below.
				bool gameover = false;
				int i = 0;
				// i follows the list index of each star, and stars whose BoxCollider2D is disabled
				// are skipped but still counted. For example, drawState[3] == 1 wins only on the
				// fourth entry, where i is 3.
				foreach (var item in _starList)
				{
					if (item.GetComponent<BoxCollider2D>().enabled && GlobalObject.Object2DHitByTouch(item, pos))
					{
						bool isRight = false;
						if (GlobalObject.Instance.drawState[3] == 0)
						{
							if (i == 2)
                            {
                                gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                                gameover = true;
                                _gameover = true;
                                isRight = true;
							}
							else
							{
								ss.enabled = false;
								fts.FadeOut();
								_gameover = true;
							}
						}
						else if (GlobalObject.Instance.drawState[3] == 1)
						{
							if (i == 3)
							{
                                gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                                gameover = true;
                                _gameover = true;
                                isRight = true;
							}
							else
							{
								ss.enabled = false;
								fts.FadeOut();
								_gameover = true;
							}
						}
						else if (GlobalObject.Instance.drawState[3] == 2)
						{
							if (i == 4)
                            {
                                gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                                gameover = true;
                                _gameover = true;
                                isRight = true;
							}
							else
							{
								ss.enabled = false;
								fts.FadeOut();
								_gameover = true;
							}
						}
						else
						{
							ss.enabled = false;
							fts.FadeOut();
							_gameover = true;
						}
						// Only the first star under the tap is judged.
						break;
					}
					++i;
				}
				if (!gameover)
				{
					GlobalObject.Instance.shake(gameObject);
				}
			}
			else
			{
				// Boy and light are only tappable while their BoxCollider2D is enabled; a hit only
				// sets an Animator bool, and the scene state is left to the animation.
				if (_boy.GetComponent<BoxCollider2D>().enabled && GlobalObject.Object2DHitByTouch(_boy, pos))
				{	
                    gameObject.GetComponent<Animator>().SetBool("Go", true);
				}
				else if (_light.GetComponent<BoxCollider2D>().enabled && GlobalObject.Object2DHitByTouch(_light, pos))
				{
                    gameObject.GetComponent<Animator>().SetBool("TurnOn", true);
				}
				else
				{
					GlobalObject.Instance.shake(gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Begins the star phase by starting StarBlink; nothing in this class calls it.
	/// </summary>
	public void OnEnterStarsState()
	{
		StartCoroutine(StarBlink());
	}

	/// <summary>
	/// Waits 2 s, then activates each star in list order 0.25 s apart. With five stars, _starShown
	/// is set 3.25 s after the start, and only then are star taps judged.
	/// </summary>
	IEnumerator StarBlink()
	{
		yield return new WaitForSeconds(2);
		foreach (var item in _starList)
		{
			item.SetActive(true);
			yield return new WaitForSeconds(0.25f);
		}
		_starShown = true;
	}

	/// <summary>
	/// Ends the game with type 0 once the fade that a wrong star started is finished.
	/// </summary>
	public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType(0);
    }

}
