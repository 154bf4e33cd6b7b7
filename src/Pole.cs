/*
 * Runs a timed round in which birds rise from the bottom of the screen and the player must tap a
 * randomly chosen number of them. generateBirds starts a generateBird coroutine at a steady
 * interval. Each generateBird moves one clone upward, then destroys it, keeping _birdList current
 * so Update hit-tests only live birds. A tap that hits a visible bird hides its sprite and counts
 * it, while a tap that hits none shakes the view. When the count reaches _birdNum, sceneEnding is
 * set on SceneFadeInOut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pole : MonoBehaviour
{
    [SerializeField] GameObject _canvas;
    [SerializeField] GameObject _prefabBird;
	
    public float gameDuration = 10;

    /// <summary>
    /// Live bird clones; generateBird adds each one on creation and removes it just before
    /// destroying it.
    /// </summary>
    List<GameObject> _birdList = new List<GameObject>();

    /// <summary>
    /// Birds needed to win: 3 to 7, since the integer Random.Range excludes its upper bound.
    /// </summary>
    int _birdNum;
    int _currentBirdNum;

    float _timeElapsed = 0;

    bool _gameover = false;

    // Use this for initialization
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        _birdNum = Random.Range(3, 8);
        StartCoroutine(generateBirds());
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        // The timer runs every frame with no pause check; remaining time feeds the clock, the
        // progress bar and the score, all held at 0 once the round is used up.
        _timeElapsed += Time.deltaTime;
        float timeElapsed = _timeElapsed;
        float t = timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (t < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - t);
            GlobalObject.Instance.updateScore(gameDuration - timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        //Detect mouse down on screen
        Vector3 mousePosition = Vector3.zero;
        bool hasInput = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mousePosition = Input.touches[0].position;
                    hasInput = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePosition = Input.mousePosition;
                hasInput = true;
            }
        }

        // Is the touch on a UI element?
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasInput)
        {
            // The tap is counted before the game-over check, so taps after the win still increase
            // it.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // get a ray 
            Ray ray = Camera.main.ScreenPointToRay(mousePosition);
            RaycastHit hit;
            bool hasHit = false;
            foreach (GameObject obj in _birdList)
            {
                // A bird whose sprite is already disabled is skipped, so each bird counts once;
                // the break limits one tap to one bird.
                if (obj.GetComponent<SpriteRenderer>().enabled && GlobalObject.Object2DHitByTouch(obj, mousePosition))
                {
                    obj.GetComponent<SpriteRenderer>().enabled = false;
                    _currentBirdNum++;

                    // The second argument is a random 0.30 to 0.69, since the integer range 30 to
                    // 69 is divided by 100.
                    GlobalObject.Instance.PlayEffect("Fly", Random.Range(30, 70) / 100.0f);

                    hasHit = true;
                    break;
                }
            }
            if (!hasHit)
            {
                GlobalObject.Instance.shake(this.gameObject);
            }

            // Checked only on taps; once it passes, _gameover turns every later tap into a shake.
            if (_currentBirdNum >= _birdNum)
            {
                //Next Scene  
                _gameover = true;
                this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
            }
        }
    }

    /// <summary>
    /// The delay is drawn once before the loop, so birds appear at one steady interval for the
    /// whole scene. p blends the two bounds: p of 0 gives 1.75 s, p of 1 gives 0.25 s and p of 0.5
    /// gives 1.0 s.
    /// </summary>
    IEnumerator generateBirds()
    {
        float p = Random.value;
        float delay = p * 0.25f + (1 - p) * 1.75f;
        while (true)
        {
            yield return new WaitForSeconds(delay);
            StartCoroutine(generateBird());
            // Adds a one-frame pause after each spawn, on top of the delay.
            yield return false;
        }
    }

    IEnumerator generateBird()
    {
        // The start point is on the bottom screen edge, between 15% and 85% of the width, 20 units
        // in front of the camera.
        Vector3 posBegain = new Vector3(Random.Range(Screen.width * 0.15f, Screen.width * 0.85f), 0, 20);
        posBegain = Camera.main.ScreenToWorldPoint(posBegain);

        // The end point is 20 world units higher along y, with x and z unchanged.
        Vector3 posEnd = posBegain + new Vector3(0, 20, 0);

        GameObject birdClone = Instantiate(_prefabBird, posBegain, Quaternion.identity);

        float timeElapsed = 0;
        float duration = Random.Range(2.5f, 5.5f);

        // Rotation and scale are copied from the prefab after instantiation.
        birdClone.transform.rotation = _prefabBird.transform.rotation;
        birdClone.transform.localScale = _prefabBird.transform.localScale;

        _birdList.Add(birdClone);

        // Moves the bird linearly from start to end over 2.5 to 5.5 s, then drops it from the list
        // and destroys it.
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;

            Vector3 pos = Vector3.Lerp(posBegain, posEnd, t);

            birdClone.transform.position = pos;

            timeElapsed += Time.deltaTime;

            if (pos.z > 50)
                break;

            yield return false;
        }

        _birdList.Remove(birdClone);
        Destroy(birdClone);
    }
}
