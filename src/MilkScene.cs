/*
 * Runs a timed puzzle in which a drink and a milk object step between slots in _posList. The drink
 * starts in slot 0 and moves up, and the milk starts in slot 3 and moves down. Neither may step
 * into the other's slot; when blocked, the object jumps back to its start slot, or the screen
 * shakes if it is already there. One sun from _sunList is shown at random at start. The puzzle is
 * solved when the drink is in the slot matching the sun's index and the milk is in the next slot
 * up; the sun then grows and the scene fades out. Taps are first offered to the crane, and a tap
 * on neither object shakes the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MilkScene : MonoBehaviour
{

    [SerializeField]
    GameObject _canvas;
    [SerializeField]
    GameObject _sun;

    [SerializeField]
    GameObject _drink;
    [SerializeField]
    GameObject _milk;

    [SerializeField]
    List<GameObject> _posList = new List<GameObject>();
    [SerializeField]
    List<GameObject> _sunList = new List<GameObject>();

    [SerializeField]
    GameObject _river;

    [SerializeField]
    GameObject _prefabCrane;

    /// <summary>
    /// Slot indexes into _posList; _posList needs at least four entries because the milk starts at
    /// index 3.
    /// </summary>
    int _drinkID = 0;
    int _milkID = 3;
    /// <summary>
    /// Index of the shown sun, which is also the slot the drink must reach.
    /// </summary>
    int _sunID = 0;
    float _timeElapsed = 0;

    bool _gameover = false;

    public bool debug = false;
    public float gameDuration = 10.0f;

    // Use this for initialization
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        _sunID = Random.Range(0, _sunList.Count);

        GameObject sun = _sunList[_sunID];
        sun.SetActive(true);
    }


    void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float ratio = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (ratio < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - ratio);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);

            // The river is hidden once less than one second remains, for example at 9.2 s of a 10
            // s round.
            if (gameDuration - _timeElapsed < 1.0f)
            {
                _river.SetActive(false);
            }
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0f);
            GlobalObject.Instance.updateScore(0.0f);
        }
        // 觸碰點獲得
        Vector3 pos3D = Vector3.zero;
        bool getPoint = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    pos3D = Input.touches[0].position;
                    getPoint = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                pos3D = Input.mousePosition;
                getPoint = true;
            }
        }

        // 沒按到UI
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && getPoint)
        {
            // 更新點擊數
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // 更新主角位置
            if (_prefabCrane.activeSelf == true)
            {
                if (_prefabCrane.GetComponent<Crane>().doCraneIfNeeded(pos3D))
                    return;
            }

            // 若遊戲已經結束, 則搖晃畫面
            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // 確認點到什麼東西
            if (GlobalObject.Object2DHitByTouch(_drink, pos3D))
            {
                // The drink steps up unless the milk is in the next slot; in that case it returns
                // to slot 0, or the screen shakes if it is already there. Example: drink 1, milk
                // 2, so the drink goes back to 0.
                if (_drinkID + 1 != _milkID)
                    _drinkID++;
                else if (_drinkID == 0)
                    GlobalObject.Instance.shake(this.gameObject);
                else
                    _drinkID = 0;

                // The position is reapplied on every tap on the drink, even when its index did not
                // change.
                _drink.transform.position = _posList[_drinkID].transform.position;
            }
            else if (GlobalObject.Object2DHitByTouch(_milk, pos3D))
            {
                // Same rule in reverse for the milk: it steps down unless the drink is directly
                // below, then returns to slot 3, or the screen shakes if it is already there.
                if (_milkID - 1 != _drinkID)
                    _milkID--;
                else if (_milkID == 3)
                    GlobalObject.Instance.shake(this.gameObject);
                else
                    _milkID = 3;

                _milk.transform.position = _posList[_milkID].transform.position;
            }
            else
            {
                // 太猛了你, 搖一搖
                GlobalObject.Instance.shake(this.gameObject);
            }

            // Checked after every accepted tap. Trace with sun 1: the drink goes 0 to 1 because
            // slot 1 is not the milk's, and the milk goes 3 to 2 because slot 2 is not the
            // drink's. Now the drink at 1 equals the sun and the milk at 2 is next, so the scene
            // ends.
            if (_sunID == _drinkID && (_drinkID + 1) == _milkID)
            {
                _gameover = true;
                StartCoroutine(CoDelayNextScene());
            }
        }
    }

    IEnumerator CoDelayNextScene()
    {
        float timeElapsed = 0.0f;
        float duration = 0.5f;
        GameObject sun = _sunList[_sunID];
        while (timeElapsed < duration)
        {
            float ratio = timeElapsed / duration;
            // Over 0.5 s the sun grows unevenly, from unit scale to 1.35 by 1.5 by 1.35.
            sun.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(1.35f, 1.5f, 1.35f), ratio);
            timeElapsed += Time.deltaTime;
            yield return false;
        }

        GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
}
