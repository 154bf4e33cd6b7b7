/*
 * Runs a timed round in which the player must find the one object in _objList whose index matches
 * a randomly picked _currentId. Start picks that index, sets the Animator's Type parameter from it
 * and hides every phone-call object. Update counts down until the round ends and offers each tap
 * to the HP bonus and the coin first, then hit-tests the objects. The matching object is hidden,
 * its paired phone call is shown and gotoPhoneCall starts, which freezes the animator for one
 * second before setting GotoCall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScenePhoneCall : MonoBehaviour
{
    /// <summary>
    /// Tappable objects, paired by index with _phoneList; Update reads them up to _phoneList.Count,
    /// so this list must be at least that long.
    /// </summary>
    [SerializeField] List<GameObject> _objList;
    [SerializeField] List<GameObject> _phoneList;
    [SerializeField] GameObject _canvas;
    [SerializeField] GameObject _hpBonus;
    [SerializeField]
    GameObject _prefabCoin;
	
    public float gameDuration = 10;

    float _timeElapsed;
    int _currentId;
    int _currentSceneId;
    bool _gameover = false;

    // Use this for initialization
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        // Index 0 to 13 of the correct object. Indices 0 to 4 get a random Type of 0 or 1, 5 to 8
        // get Type 0, and 9 to 13 get Type 1.
        _currentId = Random.Range(0, 14);
        if (_currentId < 5)
        {
            int current = Random.Range(0, 2);
            if (current == 0)
            {
                this.GetComponent<Animator>().SetInteger("Type", 0);
            }
            else
            {
                this.GetComponent<Animator>().SetInteger("Type", 1);
            }
        }
        else
        {
            if (_currentId <= 8)
            {
                this.GetComponent<Animator>().SetInteger("Type", 0);
            }
            else
            {
                this.GetComponent<Animator>().SetInteger("Type", 1);
            }
        }

        // Every phone call starts hidden; one is shown only when its paired object is found.
        foreach (GameObject obj in _phoneList)
        {
            obj.SetActive(false);
        }

        // Marks entry 2 of the shared pictureState as true as soon as the scene starts.
        GlobalObject.Instance.pictureState[2] = true;
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        // The countdown and score stop once the correct object is found.
        if (!_gameover)
        {
            _timeElapsed += Time.deltaTime;
            float t = _timeElapsed / gameDuration;

            _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
            if (t < 1)
            {
                _canvas.GetComponent<GameButtons>().UpdateProgress(1 - t);
                GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
            }
            else
            {
                _canvas.GetComponent<GameButtons>().UpdateProgress(0);
                GlobalObject.Instance.updateScore(0);
            }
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
            // The tap is counted before any other handling, including taps after the round ended.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            // The HP bonus, then the coin, get the tap before the objects; if either consumes it,
            // handling ends for this frame.
            if (_hpBonus.activeSelf && _hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(mousePosition))
            {
                return;
            }

            if (_prefabCoin.activeSelf && _prefabCoin.GetComponent<Coin>().doCoinIfNeeded(mousePosition))
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            bool hit = true;
            for (int i = 0; i < _phoneList.Count; ++i)
            {
                GameObject obj = _objList[i];
                GameObject phoneCall = _phoneList[i];
                // Any tapped active object first hides its phone call; only the one at _currentId
                // also hides itself, shows its phone call and ends the round.
                if (obj.activeSelf && GlobalObject.Object2DHitByTouch(obj, mousePosition))
                {
                    phoneCall.SetActive(false);
                    if (i == _currentId)
                    {
                        obj.SetActive(false);
                        phoneCall.SetActive(true);
                        hit = false;

                        StartCoroutine(gotoPhoneCall());
                        _gameover = true;

                        break;
                    }
                }
            }
            // No matching object was tapped, so the view shakes.
            if(hit)
            {
                if(this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("call"))
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
                else
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
        }
    }

    IEnumerator gotoPhoneCall()
    {
        // The animator is frozen for one second of scaled time, then GotoCall is set and normal
        // speed is restored.
        this.gameObject.GetComponent<Animator>().speed = 0;
        yield return new WaitForSeconds(1);
        this.GetComponent<Animator>().SetBool("GotoCall",true);
        this.gameObject.GetComponent<Animator>().speed = 1;
    }
}
