/*
 * Runs a level where the player taps three birds before the timer runs out. Start resets the
 * score, sets the duration and bird count, restores normal time scale, and starts the bird spawner
 * and the balloon drift. Each frame it updates the timer UI and score, then passes a new tap first
 * to the balloon. If the balloon does not take the tap, a raycast marks a bird from _birdList as
 * touched. After three birds, it sets SceneFadeInOut.sceneEnding, which fades out and loads the
 * next level. generateBirds keeps spawning birds, and each one is moved by its own generateBird
 * coroutine, which adds the bird to the list and removes it when done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SceneCity : MonoBehaviour
{
	[SerializeField]
	private GameObject _bird;					// Bird instance.
	[SerializeField]
	private GameObject _canvas;					// UI.
	[SerializeField]
	private GameObject _safeArea;				// User's move area.
	[SerializeField]
	private GameObject _prefabBallon;			// Balloon instance.
	/// <summary>
	/// Birds currently alive. Each generateBird adds and removes its own clone, and Update counts
	/// hits only on members of this list.
	/// </summary>
	private List<GameObject> _birdList = new List<GameObject>();	// Birds' collection.
	
	private float _timeElapsed;					// Timer.
	private int _birdNum;						// Birds' total number.
	/// <summary>
	/// Compared with _birdNum every frame; reaching it starts the scene ending.
	/// </summary>
	private int _currentBirdNum;				// Birds' number that player all touched.
    private bool _gameover;						// Whether the game is over.
	
	public float gameDuration = 5.0f;			// gameDuration passed to GlobalObject.
	
	void Start ()
	{
		GlobalObject.Instance.score = 0;
		GlobalObject.Instance.gameDuration = gameDuration;
		// Must be set before generateBirds runs, because the spawn delay divides by it.
		_birdNum = 3;
		// Resets the time scale to 1 so the timer, bird movement and WaitForSeconds all run at
		// normal speed.
		Time.timeScale = 1.0f;
		StartCoroutine(generateBirds());
		StartCoroutine(coBallon());
	}
	
	void OnDestroy ()
	{
	}

	void Update ()
	{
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
		// Ignores taps over UI, taps during a shake, and frames with no new press.
		if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasTouched)
		{
			_canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
			// The balloon gets the tap first; if doBallonIfNeeded reports it handled the tap, the
			// tap is used up and neither birds nor shake apply. The tap counter has already been
			// incremented by then.
			if (_prefabBallon.activeSelf && _prefabBallon.GetComponent<Ballon>().doBallonIfNeeded(pos))
			{
				return;
			}
			// Once the scene is ending, taps only shake the scene.
			if (_gameover)
			{
				GlobalObject.Instance.shake(gameObject);
				return;
			}
			Ray ray = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;
			// A hit on a collider that is not a live bird does nothing; only a ray that hits
			// nothing causes a shake.
			if(Physics.Raycast(ray, out hit))
			{
				foreach (var item in _birdList)
				{
					if (item == hit.collider.gameObject)
					{
						// Setting isTouched makes that bird's generateBird loop exit when it next
						// resumes, which removes and destroys the bird.
						item.GetComponent<Bird>().isTouched = true;
						++_currentBirdNum;
						// The integer Random.Range is 30 to 69 (the upper bound is exclusive), so
						// dividing by 100 gives a value from 0.30 to 0.69.
						GlobalObject.Instance.PlayEffect("Fly", Random.Range(30, 70) / 100.0f);
						break;
					}
				}
			}
			else
				GlobalObject.Instance.shake(gameObject);
		}

		// The !_gameover check makes sure sceneEnding is set only once.
		if (!_gameover && _currentBirdNum >= _birdNum)
		{
			_gameover = true;
			GetComponent<SceneFadeInOut>().sceneEnding = true;
		}
	}
	
	IEnumerator generateBirds()
	{
		// Birds will be generated for a random free time, which depends on the total number of birds.
		float delay = 30.0f / (_birdNum*2);
		while (true)
		{
			// With _birdNum at 3, the delay is 30/6 = 5 s, so each bird appears after a random
			// wait between 1.25 and 5 s.
			float duration = Random.Range(delay*0.25f, delay);
			yield return new WaitForSeconds(duration);
			StartCoroutine(generateBird());
			yield return false;
		}
	}

	IEnumerator generateBird()
	{
		// Generate position where bird instance begin and end.
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		// The start point is on the camera's near clip plane and the end point on its far clip
		// plane, both converted from screen space, so the bird moves away from the camera.
		Vector3 posBegain = new Vector3(Random.Range(screenWidth * 0.3f, screenWidth * 0.3f), Random.Range(screenHeight * 0.3f, screenHeight * 0.7f), Camera.main.nearClipPlane);
		posBegain = Camera.main.ScreenToWorldPoint(posBegain);
		Vector3 posEnd = new Vector3(Random.Range(screenWidth * 0.2f, screenWidth * 0.8f), Random.Range(screenHeight * 0.4f, screenHeight * 0.6f), Camera.main.farClipPlane);
		posEnd = Camera.main.ScreenToWorldPoint(posEnd);

		// Bird instance appears.
		GameObject birdClone = Instantiate(_bird, posBegain, Quaternion.identity) as GameObject;
		float timeElapsed = 0.0f;
		// The flight lasts 400 to 500 s of scaled time, but the loop can end earlier when the bird
		// is tapped or its z passes 0.
		float duration = Random.Range(400f, 500f);
		// Add bird instance to collection.
		_birdList.Add(birdClone);
		// Bird instance runs from posBegain to posEnd.
		while (timeElapsed < duration && !birdClone.GetComponent<Bird>().isTouched)
		{
			// t runs from 0 to 1 over the flight; for example, 100 s into a 400 s flight puts the
			// bird a quarter of the way to posEnd.
			float t = timeElapsed / duration;
			Vector3 pos = Vector3.Lerp(posBegain, posEnd, t);
			birdClone.transform.position = pos;
			timeElapsed += Time.deltaTime;
			// Checked before yielding, so once z goes above 0 the bird is removed even if it was
			// never tapped.
			if (pos.z > 0)
				break;
			yield return false;
		}
		// Remove bird instance from collection. 
		_birdList.Remove(birdClone);
		// Release bird instance.
		GameObject.Destroy(birdClone);
	}

	IEnumerator coDelayNextLevel()
	{
		yield return new WaitForSeconds(1);
	}

	IEnumerator coBallon()
	{
		// Random start position: x from -10 to 10, y from -3 to 5 and z from 5 to 10, each found
		// by weighting the two bounds with Random.value.
		float px = Random.value;
		float x = -10 * px + 10 * (1.0f - px);
		float py = Random.value;
		float y = -3 * py + 5 * (1.0f - py);
		float pz = Random.value;
		float z = 5 * pz + 10 * (1.0f - pz);
		float speed = 0.5f;
		_prefabBallon.transform.position = new Vector3(x, y, z);
		while (true)
		{
			// Moves the balloon toward a fixed world point at 0.5 units per second, recomputing
			// the direction every frame; the loop has no exit, so it runs as long as this
			// component runs coroutines.
			Vector3 dir = new Vector3(14.43f, -6.12f, 21.78f) - _prefabBallon.transform.position;
			dir.Normalize();
			_prefabBallon.transform.position += dir * speed * Time.deltaTime;
			yield return false;
		}
	}
}
