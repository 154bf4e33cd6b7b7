/*
 * Runs a timed ordering puzzle. At start each sprite in _picList is attached at random to a paper
 * in _paperList, and the shuffle repeats until the order is not already solved. A tap on a paper
 * selects it, and a tap on a second paper starts a coroutine that slides the two papers into each
 * other's places and swaps them in _paperList. The solution comes from the global secretIdList:
 * the paper at list position i must hold the picture named for entry i. The order is checked only
 * on frames without an accepted tap and never while a swap is moving, and the scene fades out once
 * the order is correct.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Picture : MonoBehaviour {

    [SerializeField]
    List<GameObject> _paperList = new List<GameObject>();
    [SerializeField]
    List<GameObject> _picList = new List<GameObject>();
    [SerializeField]
    List<GameObject> _numList = new List<GameObject>();

    [SerializeField]
    GameObject _canvas;

    float _timeElapsed;

    /// <summary>
    /// True while a swap animation runs; Update skips input while it is set, so a second swap
    /// cannot start.
    /// </summary>
    bool isMoving = false;
    /// <summary>
    /// Index of the first selected paper, or -1 when no paper is selected.
    /// </summary>
    int _paperID = -1;
    bool _gameover = false;

    public float gameDuration = 10.0f;

    // Use this for initialization
    void Start () {
        GlobalObject.Instance.gameDuration = gameDuration;

        // Repeats the whole shuffle until CheckSquence returns false, so the puzzle never starts
        // solved.
        do
        {
        List<GameObject> maskList = new List<GameObject>();
        foreach (var temp in _picList)
        {
            maskList.Add(temp);
        }

        List<GameObject> tempList = new List<GameObject>();
        // Drawing without replacement gives a random order; _paperList needs at least as many
        // entries as _picList.
        while (maskList.Count > 0)
        {
            int randPos = Random.Range(0, maskList.Count);
            GameObject maskGO = maskList[randPos];
            tempList.Add(maskGO);
            maskList.Remove(maskGO);
        }

        for(int id = 0; id < tempList.Count; id++)
        {
            GameObject picture = tempList[id];
            GameObject paper = _paperList[id];

            picture.transform.parent = paper.transform;
            // A z of -1 puts the picture in front of its paper, and sharing the paper's sorting
            // order lets a swap change both together.
            picture.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            picture.transform.localRotation = Quaternion.identity;
            picture.GetComponent<SpriteRenderer>().sortingOrder = paper.GetComponent<SpriteRenderer>().sortingOrder;
        }
        } while (CheckSquence());
    }

    void OnDestroy() {

    }

    // Update is called once per frame
    void Update () {
        // While paused, neither the timer nor the input advances.
        if (GlobalObject.Instance.isPaused) {
            return;
        }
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

        // This return comes after the timer update, so time keeps running during a swap while
        // input and the solved check wait.
        if (isMoving) {
            return;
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

        // 沒點到UI, 且沒在震動狀態, 且有滑鼠/觸碰點擊
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && getPoint) {
            // 更新點擊數
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // 若遊戲已經結束, 則搖晃畫面
            if (_gameover) {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            bool getPicture = false;
            for (int index = 0; index < _paperList.Count; index++) {
                GameObject go = _paperList[index];
                // The first hit stores the paper and the second starts the swap. Tapping the
                // selected paper again swaps it with itself, which only clears the selection once
                // the animation ends.
                if (GlobalObject.Object3DHitByTouch(go, pos3D)) {
                    if (_paperID < 0) {
                        _paperID = index;
                        getPicture = true;
                    }
                    else {
                        StartCoroutine(ExchangePictures(_paperID, index));
                        getPicture = true;
                    }
                    break;
                }
            }

            if (!getPicture) {
                GlobalObject.Instance.shake(this.gameObject);
            }
        }
        else if (!_gameover && CheckSquence()) {
            _gameover = true;
            gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
        }
    }

    //確認排序用
    bool CheckSquence(){
        // Counts positions whose paper's first child has the expected name; ids outside 0 to 3
        // never count.
        int correctOrder=0;
        // The position index is also used in _paperList, so that list must be at least as long as
        // secretIdList, and each paper needs a child at index 0.
        for (int index = 0; index < GlobalObject.Instance.secretIdList.Count; index++){
            int id=GlobalObject.Instance.secretIdList[index];
            GameObject paper = _paperList[index];
            Transform child = paper.transform.GetChild(0);
            GameObject picture= child.gameObject;
            string name = picture.name;
            switch (id) {
                case 0:
                    if (string.Compare(name, "imgPic_0") == 0)
                       correctOrder++;
                    break;
                case 1:
                    if (string.Compare(name, "imgPic_1") == 0)
                       correctOrder++;
                    break;
                case 2:
                    if (string.Compare(name, "imgPic_2") == 0)
                       correctOrder++;
                    break;
                case 3:
                    if (string.Compare(name, "imgPic_3") == 0)
                       correctOrder++;
                    break;
            }
        }
        // Solved only when exactly four positions match. Example: ids 2, 0, 3, 1 mean the first
        // paper must hold imgPic_2.
        if(correctOrder==4)
            return true;
        return false;
    }

    IEnumerator ExchangePictures(int id0, int id1) {
        float timeElapsed = 0.0f;
        float duration = 0.25f;

        GameObject pic0 = _paperList[id0];
        GameObject pic1 = _paperList[id1];
        Vector3 pos0 = pic0.transform.position;
        Vector3 pos1 = pic1.transform.position;

        // The sorting orders of both papers and all their children are swapped before moving, so
        // each paper takes the layering of the place it moves into.
        int order0 = pic0.GetComponent<SpriteRenderer>().sortingOrder;
        int order1 = pic1.GetComponent<SpriteRenderer>().sortingOrder;

        pic0.GetComponent<SpriteRenderer>().sortingOrder = order1;
        foreach (Transform child in pic0.transform) {
            child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = order1;
        }

        pic1.GetComponent<SpriteRenderer>().sortingOrder = order0;
        foreach (Transform child in pic1.transform) {
            child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = order0;
        }

        isMoving = true;
        // Both papers slide in a straight line for 0.25 s. The exact positions are set afterwards
        // because t stays below 1 on the last frame.
        while (timeElapsed < duration) {
            float t = timeElapsed / duration;
            pic0.transform.position = Vector3.Lerp(pos0, pos1, t);
            pic1.transform.position = Vector3.Lerp(pos1, pos0, t);

            timeElapsed += Time.deltaTime;
            yield return false;
        }

        pic0.transform.position = pos1;
        pic1.transform.position = pos0;

        // Rebuilds _paperList with the two entries exchanged, so the list index matches the
        // on-screen place that CheckSquence reads.
        List<GameObject> tempList = new List<GameObject>();
        for (int index = 0; index < _paperList.Count; index++) {
            GameObject go = _paperList[index];
            if (go == pic0) {
                tempList.Add(pic1);
            }
            else if (go == pic1) {
                tempList.Add(pic0);
            }
            else {
                tempList.Add(go);
            }
        }

        _paperList.Clear();
        foreach (GameObject go in tempList) {
            _paperList.Add(go);
        }

        // The flag and the selection are cleared last, so Update accepts taps and checks the order
        // again only after the move is complete.
        isMoving = false;
        _paperID = -1;
    }

}
