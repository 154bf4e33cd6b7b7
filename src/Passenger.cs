/*
 * Runs a timed tapping round with one target, _girl, and a stream of short-lived passengers as
 * decoys. The girl appears at a fixed screen x, at a depth of _dist in front of the camera, while
 * coroutines spawn passengers that slide across the view. Update counts down the timer and score,
 * reads at most one new touch or click per frame, and ray-tests it. Hitting the girl brings her
 * 2.5 units closer and respawns her; anything else resets her distance to _maxDist and shakes the
 * view. Update and girl() share _dist and _resetGirl, so a change shows only when girl() next
 * loops, and a depth of 1 or less sets sceneEnding on SceneFadeInOut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Passenger : MonoBehaviour
{
    /// <summary>
    /// Passenger templates, indexed 0 to 5 by people(), so the list needs at least six entries;
    /// each one is hidden in Start and only its clones are shown.
    /// </summary>
    [SerializeField] List<GameObject> _passengerList;
    /// <summary>
    /// Movement direction for the template with the same index; people() normalizes it, so only its
    /// direction matters, not its length.
    /// </summary>
    [SerializeField] List<Vector3> _directionList;
    [SerializeField] GameObject _girl;
    [SerializeField] GameObject _canvas;
    [SerializeField] GameObject _hpBonus;
	
    public float gameDuration = 10;

    List<GameObject> _peopleList = new List<GameObject>();

    /// <summary>
    /// Cap on passengers alive at once; peoples() skips a spawn while count is at or above it.
    /// </summary>
    public int maxCount = 10;
    public int currentId;
    /// <summary>
    /// Passengers currently alive: people() increments it when it spawns a clone and decrements it
    /// after destroying that clone.
    /// </summary>
    public int count;

    /// <summary>
    /// Starting depth of the girl and the value any miss resets _dist to; it is also passed to p2s
    /// when scaling.
    /// </summary>
    float _maxDist = 30;
    /// <summary>
    /// Screen x picked once in Start, between a quarter and three quarters of the width, so every
    /// respawn of the girl uses the same column.
    /// </summary>
    float _girlX;

    float _height;

    /// <summary>
    /// Set by Update on any collider hit; girl() polls it each frame, then hides the girl, clears
    /// the flag and starts a fresh cycle.
    /// </summary>
    bool _resetGirl;

    /// <summary>
    /// Depth beyond the near clip plane at which the girl spawns. Example: from 30, eleven straight
    /// hits leave 2.5 and the twelfth reaches 0, which is at or below 1 and ends the round.
    /// </summary>
    float _dist;

    bool _gameover = false;

    float _timeElapsed = 0;
    // Use this for initialization
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        _girlX = Random.Range(Screen.width * 0.25f, Screen.width * 0.75f);
        _dist = _maxDist;

        foreach (GameObject obj in _passengerList)
        {
            obj.SetActive(false);
        }

        _height = Screen.height * 0.15f;

        StartCoroutine(peoples());
        StartCoroutine(girl());
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        // While paused, nothing in Update advances, neither the timer nor tap handling.
        if (GlobalObject.Instance.isPaused)
        {
            return;
        }
        _timeElapsed += Time.deltaTime;
        float timeElapsed = _timeElapsed;
        // Fraction of the round used. Example: with 10 s and 4 s gone, t is 0.4, progress shows
        // 0.6 and the score gets 6; from t of 1 onward, both are held at 0.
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
        // On mobile, only the first touch and only in the frame it began counts as a tap; on other
        // platforms, a left mouse button press does.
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
            // The tap counter rises before the game-over check, so taps after the round has ended
            // still count.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // An active HP bonus gets the first chance to use the tap; if it takes it, nothing
            // else reacts.
            if(_hpBonus.activeSelf && _hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(mousePosition))
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // get a ray
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePosition), Vector2.zero);

            // raycast to check collider or not
            if (hit.collider != null)
            {
                // A hit on the girl brings her next spawn 2.5 units closer and queues a respawn.
                if (_girl == hit.transform.gameObject)
                {
                    _resetGirl = true;
                    _dist -= 2.5f;
                }
                else
                {
                    //The girl disappears!!!
                    _dist = _maxDist;
                    // Hitting any other collider resets the depth and also respawns the girl at
                    // full distance.
                    _resetGirl = true;

                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
            else
            {
                // A tap on empty space resets the depth but leaves the girl in place; she moves to
                // the new depth only at her next respawn.
                _dist = _maxDist;

                GlobalObject.Instance.shake(this.gameObject);
            }
        }

        // _gameover makes this fire only once; after that, taps only shake the view.
        if (_dist <= 1 && !_gameover)
        {
            _gameover = true;
            this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
        }
    }

    /// <summary>
    /// Handles one appearance of the girl. It waits 0.1 to 0.5 s, then places her at _girlX,
    /// _height and _dist beyond the near plane. It bobs and rescales her on each unpaused frame
    /// until _resetGirl is set, then starts another copy of itself.
    /// </summary>
    IEnumerator girl()
    {
        float wait = Random.Range(0.1f, 0.5f);
        yield return new WaitForSeconds(wait);

        Vector3 pos = new Vector3(_girlX, _height, Camera.main.nearClipPlane);
        pos = Camera.main.ScreenToWorldPoint(pos);
        pos = pos + new Vector3(0, 0, _dist);

        _girl.transform.position = pos;

        float timeElapsed = 0;
        float duration = Random.Range(0.25f, 0.5f);
        _girl.SetActive(true);
        while (!_resetGirl)
        {
            if (!GlobalObject.Instance.isPaused)
            {
                float t = timeElapsed / duration;

                timeElapsed += Time.deltaTime;

                // A vertical nudge is added each frame, following a sine with a 0.5 s period, so
                // she bobs up and down.
                _girl.transform.localPosition += new Vector3(0, 0.0075f * Mathf.Sin(2 * Mathf.PI * timeElapsed / 0.5f), 0);

                float scale = GlobalObject.p2s(_girl.transform.position.z, Camera.main.transform.position.z, 0.5f, 1.25f, _maxDist);

                _girl.transform.localScale = new Vector3(scale, scale, scale);
            }
            yield return false;
        }
        _girl.SetActive(false);
        _resetGirl = false;
        StartCoroutine(girl());
    }

    IEnumerator peoples()
    {
        // Every 1 to 3 seconds, tries to add a passenger, subject to the maxCount cap.
        while (true)
        {
            float duration = Random.Range(1.0f, 3.0f);
            yield return new WaitForSeconds(duration);
            if (count < maxCount)
            {
                StartCoroutine(people());
            }
        }
    }

    /// <summary>
    /// Handles one passenger. It clones a random template at a random screen x, 30% up the screen
    /// and 1 to 5 units beyond the near plane. It then slides the clone 2 to 4 units along its
    /// direction over 0.2 to 0.6 s, rescaling by depth, and finally removes and destroys it.
    /// </summary>
    IEnumerator people()
    {
        count++;
        int currentId = Random.Range(0, 6);
        GameObject obj = _passengerList[currentId];
        Vector3 direction = _directionList[currentId];
        direction.Normalize();
        Vector3 pos = new Vector3(Random.Range(0f, Screen.width), Screen.height * 0.3f, Camera.main.nearClipPlane);
        pos = Camera.main.ScreenToWorldPoint(pos);

        pos = pos + new Vector3(0, 0, Random.Range(1f, 5f));

        GameObject clonePeople = Instantiate(obj, pos, Quaternion.identity);

        clonePeople.transform.position = pos;

        _peopleList.Add(clonePeople);

        clonePeople.SetActive(true);

        Vector3 posTarget = pos + direction * Random.Range(2f, 4f);

        float timeElapsed = 0;
        float duration = Random.Range(0.2f, 0.6f);
        while (timeElapsed < duration)
        {
            // t stays below 1 inside the loop, so the clone stops just short of posTarget before
            // it is destroyed.
            float t = timeElapsed / duration;

            clonePeople.transform.position = Vector3.Lerp(pos, posTarget, t);

            timeElapsed += Time.deltaTime;

            float scale = GlobalObject.p2s(clonePeople.transform.position.z, Camera.main.transform.position.z, 0.35f, 1.75f, _maxDist);

            clonePeople.transform.localScale = new Vector3(scale, scale, scale);

            yield return false;
        }
        _peopleList.Remove(clonePeople);
        Destroy(clonePeople);
        count--;
    }
}
