/*
 * Runs a round with three swinging cranes that must be stopped in a random order. Start shuffles
 * _craneList into _rankCraneList and starts one rotation coroutine per rank, each swinging its
 * crane about the Y axis while its _stop flag is clear. Update counts the round down and matches
 * each tap against the ranked list. Tapping the crane whose rank equals _touchID stops it and
 * moves on, while a miss clears all stop flags and restarts the order. When all three are stopped
 * the round ends, and the scene fades out half a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class CraneScene : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private List<GameObject> _craneList;
    List<GameObject> _rankCraneList;

    public bool debug;
    public float gameDuration = 10.0f;
    bool _gameover;
    float _maxAngle = 30;
    float _velocity = 1.2f;
    bool _stop0;
    bool _stop1;
    bool _stop2;
    int _touchID;
    float _timeElapsed;

    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;

        // Shuffles by repeatedly drawing a random remaining crane from a copy, so any order can
        // come out and _craneList keeps its inspector order.
        var tmpCraneList = new List<GameObject>();
        foreach (GameObject crane in _craneList)
        {
            tmpCraneList.Add(crane);
        }

        _rankCraneList = new List<GameObject>();
        while (tmpCraneList.Count > 0)
        {
            var i = Random.Range(0, tmpCraneList.Count);
            var crane = tmpCraneList[i];
            _rankCraneList.Add(crane);
            tmpCraneList.Remove(crane);
        }

        // These coroutines read _rankCraneList[0], [1] and [2] on their first step, so they must
        // start after the shuffle and the list needs at least three cranes.
        StartCoroutine(CoRotateCrane0());
        StartCoroutine(CoRotateCrane1());
        StartCoroutine(CoRotateCrane2());
    }

    private void OnDestroy()
    {
    }

    void Update()
    {
        _timeElapsed += Time.deltaTime;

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

                    if (_gameover)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                        return;
                    }

                    int ind = 0;
                    bool hitting = false;
                    // ind is the crane's rank, so the order to tap is the shuffled order, not the
                    // inspector order.
                    foreach (GameObject obj in _rankCraneList)
                    {
                        if (GlobalObject.Object3DHitByTouch(obj, mousePos))
                        {
                            if (ind == _touchID)
                            {
                                if (ind == 0)
                                {
                                    _stop0 = true;
                                }
                                else if (ind == 1)
                                {
                                    _stop1 = true;
                                }
                                else if (ind == 2)
                                {
                                    _stop2 = true;
                                }
                                else
                                {
                                    ResetCrane();
                                }

                                // _touchID counts the correct taps in a row; after ranks 0 and 1
                                // it is 2, so only rank 2 can be taken next.
                                _touchID++;

                                hitting = true;

                                break;
                            }
                            else
                            {
                                ResetCrane();
                            }
                        }
                        ind++;
                    }

                    // A tap that stops no crane shakes the scene and sets every crane swinging
                    // again from where it stopped.
                    if (!hitting)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                        ResetCrane();
                    }

                    // All three flags are set only after three correct taps in a row, since a miss
                    // clears them.
                    if (_stop0 && _stop1 && _stop2 == true)
                    {
                        _gameover = true;
                        StartCoroutine(CoDelayGotoNextScene());
                    }
                }
            }
        }
    }

    void ResetCrane()
    {
        _stop0 = false;
        _stop1 = false;
        _stop2 = false;
        _touchID = 0;
    }


    /// <summary>
    /// Half a second after the last crane stops, SceneFadeInOut is told to end the scene.
    /// </summary>
    IEnumerator CoDelayGotoNextScene()
    {
        yield return new WaitForSeconds(0.5f);
        this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }

    /// <summary>
    /// Steps 1.2 degrees per frame rather than per second, so swing speed follows the frame rate.
    /// The angle is applied before it is advanced and the bound is checked after. From 15 it climbs
    /// to 30.6, passes 30 and turns back, so the applied angle does reach 30.6.
    /// </summary>
    IEnumerator CoRotateCrane0()
    {
        var angle = 15f;
        var direction = 1f;
        GameObject crane = _rankCraneList[0];
        while (true)
        {
            // While stopped, the angle and direction are kept, so after a reset the swing resumes
            // from the same pose.
            if (!_stop0)
            {
                crane.transform.localRotation = Quaternion.Euler(0, angle, 0);
                angle += direction * _velocity;
                if (angle > _maxAngle)
                {
                    direction = -direction;
                }
                else if (angle < -_maxAngle)
                {
                    direction = -direction;
                }
            }
            yield return false;
        }
    }

    IEnumerator CoRotateCrane1()
    {
        // Each rank starts at a different angle (15, -20, 0), so the three cranes swing out of
        // step.
        var angle = -20f;
        var direction = 1f;
        GameObject crane = _rankCraneList[1];
        while (true)
        {
            if (!_stop1)
            {
                crane.transform.localRotation = Quaternion.Euler(0, angle, 0);
                angle += direction * _velocity;
                if (angle > _maxAngle)
                {
                    direction = -direction;
                }
                else if (angle < -_maxAngle)
                {
                    direction = -direction;
                }
            }
            yield return false;
        }
    }

    IEnumerator CoRotateCrane2()
    {
        var angle = 0f;
        var direction = 1f;
        GameObject crane = _rankCraneList[2];
        while (true)
        {
            if (!_stop2)
            {
                crane.transform.localRotation = Quaternion.Euler(0, angle, 0);
                angle += direction * _velocity;
                if (angle > _maxAngle)
                {
                    direction = -direction;
                }
                else if (angle < -_maxAngle)
                {
                    direction = -direction;
                }
            }
            yield return false;
        }
    }
}
