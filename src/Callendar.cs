/*
 * Runs a calendar round: Start picks a random target day, moves the marker onto it, and enables
 * only the days before it, which the player must tap in order from the first. Each correct tap
 * plays a sound at random volume, reveals that day and advances _currentDayID; reaching the target
 * ends the round and sets the Animator's End flag. A tap on a day out of order or on no day calls
 * ResetDays, which restarts the sequence, and shakes the scene. Each counted tap also triggers the
 * unlock prefab and is first offered to the crane prefab.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Callendar : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private List<GameObject> _dayList;
    [SerializeField]
    private GameObject _targetDay;
    [SerializeField]
    private GameObject _prefabUnlock;
    [SerializeField]
    private GameObject _prefabCrane;
    public bool debug;
    public float gameDuration = 10.0f;    
    List<GameObject> _dayInUseList;
    int _targetDayID;
    int _currentDayID;
    bool _gameover;
    float _timeElapsed;

	void Start () {
        GlobalObject.Instance.gameDuration = gameDuration;

        // The target index is 4..Count-1, so at least four days are in play; with 10 days, a draw
        // of 6 puts days 0..5 into _dayInUseList.
        _targetDayID = Random.Range(4, _dayList.Count);
        var tarGameObj = _dayList[_targetDayID];
        _targetDay.transform.position = tarGameObj.transform.position;
        _dayInUseList = new List<GameObject>();

        for (int i = 0; i < _dayList.Count; i++)
        {
            var obj = _dayList[i];
            // The target day itself and every later day get their colliders turned off.
            if(i < _targetDayID)
            {
                obj.GetComponent<BoxCollider2D>().enabled = true;
                _dayInUseList.Add(_dayList[i]);
            }
            else
            {
                obj.GetComponent<BoxCollider2D>().enabled = false;
            }
        }

        ResetDays();
	}

    private void OnDestroy()
    {
    }
	
	void Update () 
    {
        // Freezing the timer at the end keeps the score at the value it had when the last day was
        // tapped.
        if (!_gameover) _timeElapsed += Time.deltaTime;

        float totalTime = _timeElapsed;
        float elapsedRatio = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (elapsedRatio < 1f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress((1 - elapsedRatio));
            GlobalObject.Instance.updateScore(gameDuration - totalTime);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        Vector3 mousePos = Vector3.zero;
        bool hit = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mousePos = Input.touches[0].position;
                    hit = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = Input.mousePosition;
                hit = true;
            }
        }

        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            if (!GlobalObject.Instance.isShaking)
            {
                if (hit)
                {
                    _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

                    // Called on every counted tap, before the crane and game-over checks.
                    _prefabUnlock.GetComponent<Unlock>().showOnce();

                    if (_prefabCrane.activeSelf)
                    {
                        // A tap the crane prefab consumes goes no further, so it neither reveals
                        // nor resets any day.
                        if (_prefabCrane.GetComponent<Crane>().doCraneIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    if (_gameover)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                        return;
                    }

                    int ind = 0;
                    bool hitting = false;
                    foreach (GameObject obj in _dayInUseList)
                    {
                        if (GlobalObject.Object2DHitByTouch(obj, mousePos))
                        {

                            // ind is the position in _dayInUseList, so days must be tapped in list
                            // order, from index 0 upward.
                            if (ind == _currentDayID)
                            {
                                hitting = true;

                                gameObject.GetComponent<AudioSource>().Play();
                                // Random.Range with ints excludes the upper bound, so volume falls
                                // in 0.20..0.99; a draw of 57 gives 0.57. Setting it after Play
                                // still affects the clip that just started.
                                gameObject.GetComponent<AudioSource>().volume = Random.Range(20, 100) / 100f;
                                obj.GetComponent<SpriteRenderer>().enabled = true;
                                obj.GetComponent<BoxCollider2D>().enabled = false;
                                _currentDayID++;

                                // With target 6, the sixth correct tap raises _currentDayID to 6
                                // and ends the round.
                                if (_currentDayID == _targetDayID)
                                {
                                    _gameover = true;
                                    gameObject.GetComponent<Animator>().SetBool("End", true);
                                }

                                break;
                            }
                            else
                            {
                                ResetDays();
                                GlobalObject.Instance.shake(this.gameObject);
                            }
                        }
                        ind++;
                    }

                    if (!hitting)
                    {
                        ResetDays();
                        GlobalObject.Instance.shake(this.gameObject);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Waits one second of scaled time, then flags SceneFadeInOut to end the scene.
    /// </summary>
    IEnumerator CoDelayGotoNextScene()
    {
        yield return new WaitForSeconds(1.0f);
        this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }

    /// <summary>
    /// Returns the sequence to its first day: hides the sprite of every in-use day and re-enables
    /// its collider.
    /// </summary>
    private void ResetDays()
    {
        _currentDayID = 0;
        foreach (GameObject obj in _dayInUseList)
        {
            obj.GetComponent<SpriteRenderer>().enabled = false;
            obj.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}
