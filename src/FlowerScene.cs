/*
 * Runs a timed tap game. Each frame it counts down the round and updates the canvas timer, the
 * progress bar and the global score, then handles at most one new tap. A tap that is not over UI
 * and not made during a shake is first offered to the letter, crane and HP bonus objects, and any
 * of them may consume it. Otherwise the tap opens the tapped rose plus a random number of further
 * closed roses. Missing every rose shakes the screen, and once all roses have bloomed the scene
 * ends after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FlowerScene : MonoBehaviour {

    [SerializeField]
    GameObject _canvas;
    [SerializeField]
    List<GameObject> _RoseList = new List<GameObject>();

    [SerializeField]
    GameObject _hpBonus;
    [SerializeField]
    GameObject _prefabCrane;
    [SerializeField]
    GameObject _prefabLetter;

    /// <summary>
    /// Number of roses opened so far; when it reaches the list size, the scene ends.
    /// </summary>
    int _bloomCount = 0;
    bool _gameover = false;
    float _timeElapsed;

    public bool debug = false;
    public float gameDuration = 10.0f;
    public GameObject _prefabUnlock;

	// Use this for initialization
	void Start () {
        GlobalObject.Instance.gameDuration = gameDuration;
	}
	
    void OnDestroy() {

    }

	// Update is called once per frame
	void Update () {
        _timeElapsed += Time.deltaTime;
        // With gameDuration 10 and 2.5 s elapsed, ratio is 0.25, the bar shows 0.75 and the score
        // gets 7.5. The value passed to UpdateRestTime is not clamped and goes negative after the
        // round ends.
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
        // On mobile only the first touch counts, and only in the frame it begins; elsewhere a
        // press of the left mouse button is used.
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

            // 判斷信物的點擊
            if (_prefabLetter.activeSelf == true) {
                // Each of these objects reports whether it used the tap; if one did, nothing else
                // happens this frame, including the rose check.
                if (_prefabLetter.GetComponent<Letter>().doLetterIfNeeded(pos3D))
                    return;
            }

            // 判斷鶴的點擊
            if (_prefabCrane.activeSelf == true) {
                if (_prefabCrane.GetComponent<Crane>().doCraneIfNeeded(pos3D))
                    return;
            }

            // 判斷HPBonus的點擊
            if (_hpBonus.activeSelf == true) {
                if (_hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(pos3D))
                    return;
            }

            // 若遊戲已經結束, 則搖晃畫面
            if (_gameover) {
                // After all roses have bloomed, further taps only shake the screen.
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            int index = 0;
            bool getRose = false;
            foreach (GameObject rose in _RoseList) {
                if (GlobalObject.Object2DHitByTouch(rose, pos3D)) {
                    // 開你
                    rose.GetComponent<Animator>().SetBool("Bloom", true);
                    // Turning the collider off marks the rose as open for the search loop below.
                    rose.GetComponent<PolygonCollider2D>().enabled = false;
                    _bloomCount++;

                    // Integer Random.Range excludes its upper bound. With 6 roses and 1 open this
                    // gives 0 to 4 extra blooms, never all 5 closed ones, so the search below
                    // always finds a closed rose.
                    var bloomCount = Random.Range(0, _RoseList.Count - _bloomCount);
                    for(int bloomId = 1; bloomId <= bloomCount; ++bloomId)
                    {
                        // The next closed rose after the tapped one, wrapping at the list size, so
                        // an open rose is never counted again.
                        int currentIndex = index;
                        do currentIndex = (currentIndex + 1) % _RoseList.Count;
                        while (!_RoseList[currentIndex].GetComponent<PolygonCollider2D>().enabled);

                        GameObject currentRose = _RoseList[currentIndex];
                        currentRose.GetComponent<Animator>().SetBool("Bloom", true);
                        currentRose.GetComponent<PolygonCollider2D>().enabled = false;
                        _bloomCount++;
                    }

                    getRose = true;
                    // Only the first rose hit is handled per tap.
                    break;
                }
                index++;
            }

            if (!getRose) {
                // 太猛了你, 搖一搖
                GlobalObject.Instance.shake(this.gameObject);
            }

            // 全部開花就進下一關
            if (_bloomCount >= _RoseList.Count)
            {
                // _gameover is set in the same frame, so taps during the one-second delay only
                // shake the screen.
                StartCoroutine(CoDelayGotoNextScene());
                    _gameover = true;
            }
        }

	}

    IEnumerator CoDelayGotoNextScene() {
        yield return new WaitForSeconds(1.0f);
        GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
}
