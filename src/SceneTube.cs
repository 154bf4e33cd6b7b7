/*
 * Runs a timed train minigame. A train made of a head, cloned carriages and a tail slides left,
 * and each valid tap on the touch area halves its speed; the aim is to stop with a carriage lined
 * up with one of two gates. Start builds the carriages and launches two coroutines: TubeMove moves
 * the train and judges where it stopped, and peoples spawns short-lived silhouette figures. Update
 * feeds elapsed time into the timer, progress and score UI, and ends the game once the tail passes
 * x -8. It routes each new tap to the bonus items first and then to the touch area. The three
 * share speed, _canStopTube and _gameover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


public class SceneTube : MonoBehaviour
{

    #region
    /// <summary>
    /// Start copies this to GlobalObject, and Update derives the remaining time and the progress
    /// fraction from it.
    /// </summary>
    public float gameDuration = 10.0f;
    private List<GameObject> _carriageList = new List<GameObject>();
    [SerializeField] private List<GameObject> _peopleList;
    [SerializeField] private List<Vector3> _directionList;
    [SerializeField] private GameObject _head;
    [SerializeField] private GameObject _carriage;
    [SerializeField] private GameObject _tail;


    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _gateLeft;
    [SerializeField] private GameObject _gateRight;
    [SerializeField] private GameObject _touchArea;
    [SerializeField] private GameObject _hpBonus;
    [SerializeField] private GameObject _prefabUmbrella;

    /// <summary>
    /// TubeMove moves the train by this many world units each frame, not each second, and each
    /// valid tap halves it. Starting from 1, six taps leave 0.0156 and the seventh gives 0.0078,
    /// which ends the move loop at the 0.01 threshold.
    /// </summary>
    private float speed = 1f;
    private float _timeElapsed;
    private int _carriageCount = 40;

    private bool _canStopTube = false;
    private bool _gameover;
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;

        Vector3 pos = _head.transform.position;
        for (int i = 0; i < _carriageCount; i++)
        {
            // Each clone is parented to the head and then placed one carriage width further right
            // in world space. The width is the sprite's width times the head's x scale, so a
            // 2-unit sprite on a head scaled 0.5 steps 1 unit each time.
            GameObject clone = Instantiate(_carriage, Vector3.zero, Quaternion.identity);
            clone.transform.parent = _head.transform;
            clone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            pos += new Vector3(
                _carriage.GetComponent<SpriteRenderer>().sprite.bounds.size.x * _head.transform.localScale.x, 0, 0);
            clone.transform.position = pos;
            _carriageList.Add(clone);

            // The tail goes one further carriage width past the last carriage.
            if (i == _carriageCount - 1)
            {
                _tail.transform.position = pos + new Vector3(
                    _carriage.GetComponent<SpriteRenderer>().sprite.bounds.size.x * _head.transform.localScale.x, 0, 0);
            }
        }

        // The coroutines are started by name, so these strings must match the method names
        // exactly.
        StartCoroutine("peoples");
        StartCoroutine("TubeMove");

        GlobalObject.Instance.pictureState[3] = true;
    }

    private void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float seconds = _timeElapsed;
        // For example, at 4 s of a 10 s game, progress is 0.4, the bar shows 0.6 and the score is
        // updated with 6.
        float progress = seconds / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (progress < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1f-progress);
            GlobalObject.Instance.updateScore(gameDuration - seconds);            
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0f);
            GlobalObject.Instance.updateScore(0);            
        }

        // Takes the tail's local x as an offset from the head, scaled by the head's x scale. Once
        // the tail is left of -8, game over is requested on every frame.
        float posTailX = _head.transform.position.x +
                         _tail.transform.localPosition.x * _head.transform.localScale.x;
        if (posTailX < -8f)
        {
            GlobalObject.Instance.GameOverWithType(0);
        }

        Vector3 pos = Vector3.zero;

        bool isInput = false;
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                //Began
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    pos = Input.touches[0].position;
                    isInput = true;
                }
            }
        }
        else
        {
            //Began
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
                isInput = true;
            }
        }

        // A fingerId of -1 asks EventSystem about the mouse pointer. Taps over UI elements or
        // during a shake are ignored before the tap counter is touched.
        if (isInput &&
            !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) &&
            !GlobalObject.Instance.isShaking)
        {
            GameButtons gb = _canvas.GetComponent<GameButtons>();
            gb.UpdateTap(++GlobalObject.Instance.tap);

            // The HP bonus and the umbrella get the first claim on a tap. If either one consumes
            // it, the train is unaffected.
            if (_hpBonus.activeSelf)
            {
                if (_hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(pos))
                {
                    return;
                }
            }

            if (_prefabUmbrella.activeSelf)
            {
                if (_prefabUmbrella.GetComponent<Umbrella>().doUmbrellaIfNeeded(pos))
                {
                    return;
                }
            }

            // Once the train has stopped, taps only count toward the tap total.
            if (speed <= 0.01)
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // A tap slows the train only after TubeMove has set _canStopTube, two seconds in, and
            // only if it lands on the active touch area. Any other tap shakes the scene.
            if (_canStopTube && _touchArea.activeSelf && GlobalObject.Object2DHitByTouch(_touchArea, pos))
            {
                speed *= 0.5f;
                speed = (speed > 0.0f) ? speed : 0.0f;
            }
            else
            {
                GlobalObject.Instance.shake(this.gameObject);
            }
        }


        // Volume tracks speed, so the train sound fades as it slows. Speed starts at 1, so volume
        // never exceeds 1.
        float volume = speed;
        volume = (volume > 0.0f) ? volume : 0.0f;
        gameObject.GetComponent<AudioSource>().volume = volume;
    }

    IEnumerator TubeMove()
    {
        yield return new WaitForSeconds(2.0f);
        _hpBonus.SetActive(false);
        _canStopTube = true;
        this.gameObject.GetComponent<AudioSource>().Play();
        bool successed = false;
        while (speed > 0.01)
        {
            if (!GlobalObject.Instance.isPaused)
            {
                // Movement is skipped while the game is paused. Because the step is per frame, the
                // distance covered per second depends on the frame rate.
                _head.transform.position += speed * new Vector3(-1, 0, 0);

            }

            yield return null;
        }

        float posGateRigtX = _gateRight.transform.position.x;
        float posGateLeftX = _gateLeft.transform.position.x;
        foreach (GameObject carriage in _carriageList)
        {
            // Uses the world x of each carriage's collider centre. A carriage within 0.22 of
            // either gate counts: for example, a carriage at 3.10 against a gate at 3.25 differs
            // by 0.15 and succeeds. The first match stops the search.
            float posCarriageX = _head.transform.position.x +
                                 (carriage.transform.localPosition.x + carriage.GetComponent<BoxCollider2D>().offset.x) *
                                 _head.transform.localScale.x;
            if (Mathf.Abs(posCarriageX - posGateRigtX) < 0.22f)
            {
                successed = true;
                break;
            }

            if (Mathf.Abs(posCarriageX - posGateLeftX) < 0.22f)
            {
                successed = true;
                break;
            }
        }

        float timeElapsed = 0;
        float duration = 1f;
        // Both gates fade from clear to white over one second before the result is applied.
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            _gateLeft.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.clear, Color.white, t);
            _gateRight.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.clear, Color.white, t);
            timeElapsed += Time.deltaTime;

            yield return null;
        }

        // Both outcomes set _gameover, so later taps only shake. Success hands the ending to
        // SceneFadeInOut, and failure requests game over type 0.
        if (successed)
        {
            _gameover = true;
            GetComponent<SceneFadeInOut>().sceneEnding = true;
            Debug.Log("OK!!!");
        }
        else
        {
            _gameover = true;
            GlobalObject.Instance.GameOverWithType(0);
            Debug.Log("Failed!!!");
        }
    }


    /// <summary>
    /// count is the number of live figures. peoples only starts a new one while fewer than maxCount
    /// exist.
    /// </summary>
    private int count;
    private int maxCount = 10;
    IEnumerator peoples()
    {
        while (true)
        {
            float duration = Random.Range(0.1f, 0.5f);
            yield return new WaitForSeconds(duration);
            if (count < maxCount)
            {
                StartCoroutine("people");
            }
        }
    }

    IEnumerator people()
    {
        count++;
        // The integer Random.Range excludes its upper bound, so only indices 0 to 5 are used.
        // Clones are appended after those entries, so the first six templates keep their indices.
        int currentId = Random.Range(0, 6);
        GameObject obj = _peopleList[currentId];
        Vector3 direction = _directionList[currentId];
        direction.Normalize();

        // Spawns at a random x across the screen, 27% of the screen height up from the bottom, and
        // 1 unit in front of the camera.
        Vector3 pos = new Vector3(Random.Range(0f, (float)Screen.width),
            Screen.height * 0.27f, 1f);
        pos = Camera.main.ScreenToWorldPoint(pos);

        GameObject clonePeople =
            Instantiate(obj, pos, Quaternion.identity);

        _peopleList.Add(clonePeople);
        clonePeople.SetActive(true);
        clonePeople.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        clonePeople.GetComponent<SpriteRenderer>().color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
        clonePeople.GetComponent<PolygonCollider2D>().enabled = false;

        // The figure travels 5 to 10 units along its normalized direction in 0.25 to 0.5 seconds.
        // It is then removed from the list and destroyed, and count is released.
        Vector3 posTarget = pos + direction * Random.Range(5f, 10f);
        float timeElapsed = 0;
        float duration = Random.Range(0.25f, 0.5f);
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            clonePeople.transform.position = Vector3.Lerp(pos, posTarget, t);
            timeElapsed += Time.deltaTime;

            yield return null;
        }
        _peopleList.Remove(clonePeople);
        Destroy(clonePeople);
        count--;
    }
}
