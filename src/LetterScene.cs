/*
 * Runs a timed stacking game in which the letter sprites are shuffled into a random pile at start.
 * Only the top letter can be tapped. Tapping it moves it onto the target and makes the next letter
 * down tappable, and when the pile is empty the scene fades out. A tap that misses, after the HP
 * bonus and the coin get a chance to consume it, shakes the screen and rebuilds the whole pile in
 * the same shuffled order from hidden copies made at start. The countdown, progress bar and global
 * score are updated every frame from the elapsed time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LetterScene : MonoBehaviour {

    [SerializeField]
    GameObject _canvas;
    [SerializeField]
    List<GameObject>_letterList = new List<GameObject>();
    [SerializeField]
    GameObject _target;
    [SerializeField]
    GameObject _map;
    [SerializeField]
    GameObject _hpBonus;

    [SerializeField]
    GameObject _prefabCoin;

    /// <summary>
    /// Current pile in drawing order; the last entry has the highest sorting order and is the only
    /// one whose collider is enabled.
    /// </summary>
    List<GameObject>_rankLetterList = null;
    /// <summary>
    /// Inactive copies of the pile in its starting order, used only as templates when the pile is
    /// rebuilt.
    /// </summary>
    List<GameObject> _cloneRankLetterList = null;

    /// <summary>
    /// Sorting order for the next letter placed on the target, raised by one for each placement.
    /// </summary>
    int _newLayer = 5;

    bool _gameover = false;

    int _touchID;
    float _timeElapsed;

    public bool debug = false;
    public float gameDuration = 10.0f;

	// Use this for initialization
	void Start () {
        GlobalObject.Instance.gameDuration = gameDuration;

        // The shuffle works on a copy, so the serialized list keeps its order.
        List<GameObject> tempList = new List<GameObject>();
        foreach (var temp in _letterList) {
            tempList.Add(temp);
        }

        _rankLetterList = new List<GameObject>();
        _cloneRankLetterList = new List<GameObject>();

        int padding = 5;
        int index = 2;

        while (tempList.Count > 0) {
            int randPos = Random.Range(0, tempList.Count);

            GameObject GO = tempList[randPos];

            // Orders count up from 5 in the order letters are drawn, so the letter drawn last is
            // on top; with three letters the orders are 5, 6 and 7.
            GO.GetComponent<SpriteRenderer>().sortingOrder = padding++;
            // The collider is turned off before cloning, so every template also starts with its
            // collider off.
            GO.GetComponent<BoxCollider>().enabled = false;

            _rankLetterList.Add(GO);

            GameObject cloneGO = Instantiate(GO, Vector3.zero, Quaternion.identity) as GameObject;
            // Copying the parent and local transform puts each template exactly where its letter
            // sits.
            cloneGO.transform.parent = GO.transform.parent;
            cloneGO.transform.localPosition = GO.transform.localPosition;
            cloneGO.transform.localRotation = GO.transform.localRotation;
            cloneGO.transform.localScale = GO.transform.localScale;
            cloneGO.SetActive(false);

            _cloneRankLetterList.Add(cloneGO);

            tempList.Remove(GO);
        }

        // _letterList must not be empty, since the last index is read here.
        _rankLetterList[_rankLetterList.Count - 1].GetComponent<BoxCollider>().enabled = true;
        GlobalObject.Instance.pictureState[1] = true;
    }

    void OnDestroy() {

    }

    // Update is called once per frame
    void Update () {
        _timeElapsed += Time.deltaTime;
        float ratio = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (ratio < 1.0f) {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - ratio);
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0f);
            GlobalObject.Instance.updateScore(0.0f);
        }
        // 觸碰點獲得
        Vector3 pos3D = Vector3.zero;
        bool getPoint = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    pos3D = Input.touches[0].position;
                    getPoint = true;
                }
            }
        }
        else {
            if (Input.GetMouseButtonDown(0)) {
                pos3D = Input.mousePosition;
                getPoint = true;
            }
        }

        // 沒按到UI
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && getPoint) {
            // 更新點擊數
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (_hpBonus.activeSelf == true) {
                if (_hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(pos3D))
                    return;
            }

            if (_prefabCoin.activeSelf == true) {
                if (_prefabCoin.GetComponent<Coin>().doCoinIfNeeded(pos3D))
                    return;
            }

            // 若遊戲已經結束, 則搖晃畫面
            if (_gameover) {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // 看看是不是點到最外層的娃娃
            bool getRank = false;
            // Only the top of the pile is hit-tested; the letters below it are not checked.
            GameObject topRank = _rankLetterList[_rankLetterList.Count - 1];
            if (GlobalObject.Object3DHitByTouch(topRank, pos3D)) {
                // 把HPBonus關掉
                _hpBonus.SetActive(false);

                // Reparenting to _target at zero local position stacks the placed letters on one
                // spot, each one drawn above the last by its new sorting order.
                topRank.transform.parent = _target.transform;
                topRank.transform.localPosition = Vector3.zero;
                topRank.transform.rotation = _target.transform.rotation;

                topRank.GetComponent<SpriteRenderer>().sortingOrder = _newLayer++;
                topRank.GetComponent<BoxCollider>().enabled = false;

                _rankLetterList.Remove(topRank);

                // Enabling the next letter keeps exactly one tappable letter in the pile.
                if (_rankLetterList.Count > 0) {
                    _rankLetterList[_rankLetterList.Count - 1].GetComponent<BoxCollider>().enabled = true;
                }
                else {
                    // _gameover is set before the delay, so later taps only shake the screen.
                    _gameover = true;
                    StartCoroutine(CoDelayGotoNextScene());
                }

                getRank = true;
            }

            // A miss undoes all progress. Every child of _target and the remaining pile are
            // destroyed and replaced by fresh active copies of the templates.
            if (!getRank) {
                // 太猛了你, 搖一搖
                GlobalObject.Instance.shake(this.gameObject);

                // 刪除剛剛點100%吻合的圖片
                foreach (Transform child in _target.transform) {
                    Object.DestroyObject(child.gameObject);
                }

                // 刪除目前吻合的圖片
                foreach (GameObject deleteRank in _rankLetterList) {
                    Object.DestroyObject(deleteRank);
                }

                _rankLetterList.Clear();

                // 重新產生圖片
                foreach (GameObject cloneRank in _cloneRankLetterList) {
                    // The templates stay inactive and unchanged, so the pile can be rebuilt any
                    // number of times.
                    GameObject copyCreank = Instantiate(cloneRank, Vector3.zero, Quaternion.identity) as GameObject;
                    copyCreank.transform.parent = cloneRank.transform.parent;
                    copyCreank.transform.localPosition = cloneRank.transform.localPosition;
                    copyCreank.transform.localRotation = cloneRank.transform.localRotation;
                    copyCreank.transform.localScale = cloneRank.transform.localScale;
                    copyCreank.SetActive(true);

                    _rankLetterList.Add(copyCreank);
                }

                // Copies come from templates whose colliders are off, so only the new top letter
                // is re-enabled.
                _rankLetterList[_rankLetterList.Count - 1].GetComponent<BoxCollider>().enabled = true;
            }

        }
    }

    private void ResetCrane() {
        _touchID = 0;
    }

    IEnumerator CoDelayGotoNextScene() {
        yield return new WaitForSeconds(0.5f);
        GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
}
