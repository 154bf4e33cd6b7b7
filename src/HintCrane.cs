/*
 * Plays a short, untimed scene of three swinging cranes that takes no input. Start shuffles the
 * cranes into _rankCraneList and starts one swing coroutine per rank, plus coStop. coStop waits
 * two seconds, fades a white UI image in, stops all three cranes while the screen is white, and
 * fades the image back out. Two seconds later it ends the run with GameOverWithType(0).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class HintCrane : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private List<GameObject> _craneList;
    public GameObject whitescreen;
    List<GameObject> _rankCraneList;

    bool _gameover;
    /// <summary>
    /// The swings here are narrower and slower than in CraneScene: about ±20 degrees at 1 degree
    /// per frame.
    /// </summary>
    float _maxAngle = 20;
    float _velocity = 1f;
    bool _stop0;
    bool _stop1;
    bool _stop2;
    int _touchID;
    float _timeElapsed;

    void Start()
    {
        var tmpCraneList = new List<GameObject>();
        foreach (GameObject crane in _craneList)
        {
            tmpCraneList.Add(crane);
        }

        _rankCraneList = new List<GameObject>();
        // Draws without replacement, so any order of the cranes can come out.
        while (tmpCraneList.Count > 0)
        {
            var i = Random.Range(0, tmpCraneList.Count);
            var crane = tmpCraneList[i];
            _rankCraneList.Add(crane);
            tmpCraneList.Remove(crane);
        }

        // The swing coroutines index _rankCraneList[0..2] at once, so they start only after the
        // shuffle and need at least three cranes.
        StartCoroutine(CoRotateCrane0());
        StartCoroutine(CoRotateCrane1());
        StartCoroutine(CoRotateCrane2());
        StartCoroutine(coStop());
    }

    private void OnDestroy()
    {
    }

    void Update()
    {
        _timeElapsed += Time.deltaTime;
    }

    void ResetCrane()
    {
        _stop0 = false;
        _stop1 = false;
        _stop2 = false;
        _touchID = 0;
    }

    IEnumerator coStop()
    {
        yield return new WaitForSeconds(2.0f);

        // Both fades lerp the image colour over one second of scaled time, advancing by each
        // frame's deltaTime.
        var timeElpased = 0f;
        var duration = 1.0f;
        while (timeElpased < duration)
        {
            var t = timeElpased / duration;
            whitescreen.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(Color.clear, Color.white, t);
            timeElpased += Time.deltaTime;
            yield return false;
        }

        // The cranes are frozen only after the fade to white, so they stop out of view and are
        // seen standing still as the screen clears.
        _stop0 = true;
        _stop1 = true;
        _stop2 = true;

        timeElpased = 0f;
        while (timeElpased < duration)
        {
            var t = timeElpased / duration;
            whitescreen.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(Color.white, Color.clear, t);
            timeElpased += Time.deltaTime;
            yield return false;
        }

        yield return new WaitForSeconds(2.0f);
        GlobalObject.Instance.GameOverWithType(0);
    }

    IEnumerator CoRotateCrane0()
    {
        // Each frame applies the angle, moves it by one degree and flips direction once it passes
        // ±20; from 15 the applied angle reaches 21 before it turns back.
        var angle = 15f;
        var direction = 1f;
        GameObject crane = _rankCraneList[0];
        while (true)
        {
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
        // Rank 1 starts at -20 and rank 2 at 0, so the three cranes swing out of step.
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
