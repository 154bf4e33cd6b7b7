/*
 * Runs a timed scene in which the player must tap _btnDrag before the countdown ends. Update
 * advances the timer until the level is won, reports remaining time, progress and score, and tests
 * each accepted tap against _btnDrag. A hit sets the Animator's "Drag" flag and ends the level; a
 * miss, or any tap after the win, shakes the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Drag1 : MonoBehaviour
{
    [SerializeField]
    private GameObject _btnDrag;

    [SerializeField]
    private GameObject _boy;

    [SerializeField]
    private GameObject _canvas;


    private float _timeElapsed;
    private bool _gameover;
    public float gameDuration = 10.0f;

    // Use this for initialization
    private void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    private void OnDestroy()
    {
    }


    // Update is called once per frame
    private void Update()
    {
        // Stopping the timer at the win keeps the score at its value when _btnDrag was hit.
        if (!_gameover) _timeElapsed += Time.deltaTime;
        float avgClear = _timeElapsed;
        float p = avgClear / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        // Past the duration, progress and score are held at 0 instead of going negative.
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

        // Taps over UI and taps during a shake are dropped; each accepted tap raises the global
        // tap counter.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
            }
            else
            {
                // activeSelf is checked first, so a hidden drag button cannot be hit.
                if (_btnDrag.activeSelf && GlobalObject.Object2DHitByTouch(_btnDrag, tapPos))
                {

                    gameObject.GetComponent<Animator>().SetBool("Drag", true);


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
