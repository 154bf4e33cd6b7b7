/*
 * Runs a timed grab round. Each frame the elapsed time drives the remaining-time display, the
 * progress bar and the global score. Each tap that is not over UI and not during a shake is
 * counted and tested against the grab target. A hit plays the grab animation and ends the round; a
 * miss, or any tap after the end, shakes the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Grasp : MonoBehaviour
{
	[SerializeField] private GameObject _canvas;
	[SerializeField] private GameObject _grasp0;

	private float _timeElapsed = 0;
	public float gameDuration = 10; 
	private bool _gameover = false;
	void Start ()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
	}
	
	void OnDestroy()
	{

	}
	
	void Update ()
	{

		// The clock freezes at game over, so the score stays at the time that was left when the
		// target was hit.
		if (!_gameover) _timeElapsed += Time.deltaTime;
		float elapsed = _timeElapsed;
		// Example: with gameDuration 10 and 2.5 s elapsed, progress is 0.25, so the bar shows 0.75
		// and the score is 7.5. From 10 s on, both drop to 0.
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

		// Passing the first touch's fingerId, or -1 for the mouse, lets the UI check reject taps
		// that land on UI elements.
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
				// The target counts as hit only while its PolygonCollider2D is enabled.
				if (_grasp0.GetComponent<PolygonCollider2D>().enabled && GlobalObject.Object2DHitByTouch(_grasp0, tapPosition))
				{
					GetComponent<Animator>().SetBool("Grasp", true);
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
