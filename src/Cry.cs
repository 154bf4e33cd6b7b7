/*
 * Runs a timed tap scene in which the player must hit the _tearDrop sprite before the countdown
 * ends. Update advances the timer, reports remaining time, progress and score through GameButtons
 * and GlobalObject, and checks each accepted tap against the tear drop. A hit hides the tear drop,
 * ends the level and starts the scene fade; any other tap shakes the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Cry : MonoBehaviour
{
    [SerializeField]
    private GameObject _tearDrop;

    [SerializeField]
    private GameObject _canvas;
    // Use this for initialization
    private void Start() {
        // Copies this scene's duration into the shared GlobalObject.
        GlobalObject.Instance.gameDuration = gameDuration;
    }
    private void OnDestroy()
    {
    }

    private float _timeElapsed;
    public float gameDuration = 10.0f;
    private bool _gameover;

    // Update is called once per frame
    private void Update()
    {
        // The timer keeps running after a win, so progress and score keep falling toward 0 while
        // the scene fades.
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

        // Taps over UI elements or during a shake are ignored; every accepted tap increments the
        // global tap counter.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
            } else 
            {
                // activeSelf is checked first, so an inactive tear drop cannot count as a hit.
                if (_tearDrop.activeSelf && GlobalObject.Object2DHitByTouch(_tearDrop, tapPos))
            {
                    _tearDrop.GetComponent<SpriteRenderer>().enabled = false;
                    GetComponent<SceneFadeInOut>().sceneEnding = true;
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
