/*
 * Runs a balloon round in which two randomly chosen balloons must be left alone and every other
 * one tapped away. Update counts the round down to the canvas and the GlobalObject score, reads
 * one tap per frame, and starts CoFly for a valid balloon; misses shake the scene. CoFly counts
 * each balloon that reaches the top and, once all but two have flown, sets _gameover and tells
 * SceneFadeInOut to end the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Balloon : MonoBehaviour {
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private List<GameObject> _BalloonList;

    public float gameDuration = 10f;
    float _timeElapsed;

    int _bollon0;
    int _bollon1;
    int _flyCount;
    bool _gameover;

    void Start()
    {
        // _bollon1 stays in 0..Count-2 and never equals _bollon0, because _temp lies in 1..Count-2
        // and so is never a multiple of Count-1; with 5 balloons, _bollon0 = 2 and _temp = 3 give
        // (2+3) % 4 = 1.
        _bollon0 = Random.Range(0, _BalloonList.Count);
        var _temp = Random.Range(1, _BalloonList.Count - 1);

        _bollon1 = (_bollon0 + _temp) % (_BalloonList.Count - 1);

        Debug.Log(_bollon0.ToString() + "   " + _bollon1.ToString());

        foreach (GameObject obj in _BalloonList)
        {
            StartCoroutine(EnableBoloon(obj));
        }
    }

    IEnumerator EnableBoloon(GameObject obj)
    {
        var ratio = Random.value;
        // Blends the speed between 1 and 5 by a random ratio, so 0.5 gives 3; the balloons start
        // out of step for half a second.
        obj.GetComponent<Animator>().speed = ratio*5f + (1-ratio)*(1f);

        yield return new WaitForSeconds(0.5f);

        obj.GetComponent<Animator>().speed = 1f;
    }

    private void OnDestroy()
    {
    }
	
	void Update () {
        _timeElapsed += Time.deltaTime;

        float totalTime = _timeElapsed;
        float elapsedRatio = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if(elapsedRatio < 1f)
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
            if (Input.touchCount >  0)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Began)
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

        // A fingerId of -1 asks about the mouse pointer; taps over UI are ignored entirely and are
        // not added to the tap count.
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
                    foreach (GameObject obj in _BalloonList)
                    {
                        if (GlobalObject.Object2DHitByTouch(obj, mousePos))
                        {

                            // A hit on one of the two kept balloons does not break the loop, so an
                            // overlapping balloon later in the list can still take the tap.
                            if (ind != _bollon0 && ind != _bollon1)
                            {
                                obj.GetComponent<PolygonCollider2D>().enabled = false;
                                StartCoroutine(CoFly(obj));
                                hitting = true;
                                break;
                            }
                        }
                        ind++;
                    }

                    if (!hitting)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                    }
                }
            }
        }
	}

    IEnumerator CoFly(GameObject obj)
    {
        // Rises 0.15 units per frame, not per second, until y reaches 2; yield return false just
        // waits one frame.
        while(obj.transform.position.y < 2)
        {
            obj.transform.position = obj.transform.position + new Vector3(0, 0.15f, 0);
            yield return false;
        }

        _flyCount++;

        // With 6 balloons the scene ends when the fourth balloon arrives, leaving only the two
        // kept ones.
        if(_flyCount >= _BalloonList.Count - 2)
        {
            this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
            _gameover = true;
        }
    }
}
