/*
 * Runs a timed tap game in which birds fly across the screen and the player must hit a random
 * number of them before the countdown ends. Start stores the duration in GlobalObject, picks the
 * target count and starts a spawner coroutine, which starts one flight coroutine per bird. Each
 * flight adds its clone to _birdList while it moves and removes and destroys it at the end. Update
 * runs the timer, sends remaining time and score through the GameButtons on _canvas, and raycasts
 * each accepted tap against the birds in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class City2 : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;

    [SerializeField]
    private GameObject _prefabBird;

    /// <summary>
    /// Target number of birds to hit, set once in Start.
    /// </summary>
    private int _birdNum;

    /// <summary>
    /// Birds hit so far; the level is won when this reaches _birdNum.
    /// </summary>
    private int _currentBirdNum;

    /// <summary>
    /// Birds in flight; a tapped bird stays here with its sprite hidden until its flight ends.
    /// </summary>
    private List<GameObject> _birdList = new List<GameObject>();

    private float _timeElapsed;

    public float gameDuration = 10.0f;

    private bool _gameover;

    // Use this for initialization
    private void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        // Integer Range excludes the upper bound, so the target is 3 to 7 birds.
        _birdNum = UnityEngine.Random.Range(3, 8);
        StartCoroutine(generateBirds());
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
        // The timer stops once the level is won, so the score stays at the value it had at that
        // moment.
        if (!_gameover) _timeElapsed += Time.deltaTime;
        float avgClear = _timeElapsed;
        // Fraction of the duration used. With gameDuration 10 and 3 s elapsed, p is 0.3, the bar
        // shows 0.7 and the score is 7; from 10 s on, both are held at 0.
        float p = avgClear / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (p < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - p);
            GlobalObject.Instance.updateScore(gameDuration - avgClear);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0.0f);
        }

        Vector3 tapPos = Vector3.zero;
        bool isTap = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    tapPos = Input.touches[0].position;
                    isTap = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                tapPos = Input.mousePosition;
                isTap = true;
            }
        }	
	

        // A tap counts only if it is not over a UI element and no shake is running. The touch's
        // finger id is passed for touch input and -1 for the mouse. Every counted tap raises the
        // global tap counter, hit or miss.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
            }
            else
            {
                Ray ray = Camera.main.ScreenPointToRay(tapPos);
                RaycastHit hit;

				bool b = false;
                if (Physics.Raycast(ray, out hit))
                {
                    foreach (var i in _birdList)
                    {
                        if (i == hit.collider.gameObject)
                        {
                            // A hidden sprite marks a bird that was already hit, so tapping it
                            // again falls through to the miss shake and is not counted twice.
                            if (i.GetComponent<SpriteRenderer>().enabled == true)
                            {
								i.GetComponent<SpriteRenderer>().enabled = false;

                                ++_currentBirdNum;

                                // Integer Range gives 30 to 69, so the effect receives a value
                                // from 0.30 to 0.69.
                                var rr = UnityEngine.Random.Range(30, 70) / 100.0f;
                                GlobalObject.Instance.PlayEffect("Fly", rr);
                                b = true;

                                break;
                            }
                        }
                    }
                }

                if (!b)
                {
                GlobalObject.Instance.shake(gameObject);
                }

                // Reaching the target sets _gameover and tells SceneFadeInOut to end the scene;
                // after that, taps only shake.
                if (_gameover == false && _currentBirdNum >= _birdNum)
                {
                    _gameover = true;
                    gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                }
            }
        } 
    }

    private IEnumerator generateBirds()
    {
        var r = UnityEngine.Random.value;
        // This equals 2 - r, so time0 is above 1 and at most 2 seconds. With r = 0.4, time0 is 1.6
        // and each gap between birds is drawn from 0.8 to 1.6 s.
        float time0 = r + (1.0f - r) * 2.0f;

        while (true)
        {
            float delay = UnityEngine.Random.Range(time0 * 0.5f, time0);
            yield return new WaitForSeconds(delay);
            StartCoroutine(generateBird());
            yield return false;
        }
    }

    private IEnumerator generateBird()
    {
        // Birds start at the right screen edge, 30% of the way up and 10 units in front of the
        // camera. They end at the top edge, at a random x in the left half.
        Vector3 posBegain = new Vector3(Screen.width, Screen.height * 0.3f, 10);
        posBegain = Camera.main.ScreenToWorldPoint(posBegain);
        Vector3 posEnd = new Vector3(UnityEngine.Random.Range(0, Screen.width * 0.5f), Screen.height, 10);
        posEnd = Camera.main.ScreenToWorldPoint(posEnd);

        GameObject birdClone = GameObject.Instantiate(_prefabBird, posBegain, Quaternion.identity);
        float timeElapsed = 0.0f;
        // Each flight lasts 1 to 4 seconds, and t runs from 0 toward 1 over that time.
        float duration = UnityEngine.Random.Range(1.0f, 4.0f);
        birdClone.transform.rotation = _prefabBird.transform.rotation;
        birdClone.transform.localScale = _prefabBird.transform.localScale;
		_birdList.Add (birdClone);

        while (timeElapsed < duration)
        {
            var t = timeElapsed / duration;

            Vector3 pos = Vector3.Lerp(posBegain, posEnd, t);
            birdClone.transform.position = pos;
            timeElapsed += Time.deltaTime;

            // Ends the flight early if the bird's z is beyond 50.
            if (pos.z > 50)
            {
                break;
            }
            yield return false;
        }

		// Removing the bird before Destroy keeps destroyed objects out of the list that the tap
		// loop compares against.
		_birdList.Remove (birdClone);

        Destroy(birdClone);
    }
}
