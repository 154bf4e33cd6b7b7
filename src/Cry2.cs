/*
 * Runs a timed scene in which repeated taps on _cry1 speed up an "animSqueeze" animation until a
 * random threshold is passed. On each hit, if _speed already exceeds a threshold drawn for that
 * tap, the AudioSource plays, the Animator's "Done" flag is set and the level ends; otherwise
 * _speed rises by 2.5. After input handling, Update drains _speed each frame while the squeeze
 * state plays and sets it as the Animator's playback speed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Cry2 : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;

    [SerializeField]
    private GameObject _cry1;

    [SerializeField]
    private GameObject _tear;

    // Use this for initialization
    private void Start() {
        GlobalObject.Instance.gameDuration = gameDuration;
    }
    private void OnDestroy()
    {
        
    }

    private float _timeElapsed;
    /// <summary>
    /// Animator playback speed built up by hits; set back to 1 whenever the squeeze state is not
    /// the current one.
    /// </summary>
    private float _speed;
    public float gameDuration = 10.0f;
    private bool _gameover;

    // Update is called once per frame
    private void Update()
    {
        _timeElapsed += Time.deltaTime;
        float avgClear = _timeElapsed;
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

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
            }
            else
            {
                if (_cry1.activeSelf && GlobalObject.Object2DHitByTouch(_cry1, tapPos))
            {
                    float r = UnityEngine.Random.value;
                    // This equals 15 - 10r, so the threshold is above 5 and at most 15, and a new
                    // one is drawn on every hit.
                    float rr = 5.0f * r + 15.0f * (1.0f - r);

                    // Example, ignoring the drain between taps: starting from 1.0, quick hits
                    // raise _speed to 3.5, 6.0 and 8.5. With a threshold of 7, the fourth hit wins
                    // because 8.5 > 7.
                    if (_speed > rr)
                    {
                        gameObject.GetComponent<AudioSource>().Play();
                        gameObject.GetComponent<Animator>().SetBool("Done", true);
                        _gameover = true;    
                    }
                    else
                    {
                _speed += 2.5f;
                    }
            }
            else
            {
                GlobalObject.Instance.shake(gameObject);
            }
        }
    }

        if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("animSqueeze"))
        {
            // The drain is per frame, so its rate depends on frame rate. At 60 fps, one 2.5 boost
            // is used up in about 17 frames.
            _speed -= 0.15f;

            // Held at 0 so the Animator never receives a negative speed.
            if (_speed < 0)
            {
                _speed = 0;
            }

            gameObject.GetComponent<Animator>().speed = _speed;
        }
        else
        {
            _speed = 1.0f;
        }
    }

}
