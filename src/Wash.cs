/*
 * Runs a timed choice: the player taps one of the objects in _objList, and the correct one is the
 * object whose list index equals the global drawState[4]. The correct choice starts the scene
 * fade-out; any other choice starts fts.FadeOut, and OnFadeOutEnd ends the game with type 0.
 * Either choice sets _gameover, which stops the timer, the score and the input from the next frame
 * on. A tap that hits nothing only shakes the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Wash : MonoBehaviour {

    [SerializeField]
    GameObject _canvas;
    [SerializeField]
    List<GameObject> _objList = new List<GameObject>();

    float _timeElapsed;

    public FadeToSprite fts;

    bool _gameover = false;

    public float gameDuration = 10.0f;

    // Use this for initialization
    void Start () {
        GlobalObject.Instance.gameDuration = gameDuration;
    }
	
	// Update is called once per frame
	void Update () {
        if (_gameover)
            return;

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

            bool getShape = false;

            // Read once per tap; for example a value of 2 makes the third object in _objList the
            // correct one.
            int drawState = GlobalObject.Instance.drawState[4];
            int index = 0;
            // The loop continues after a hit, so every object under the tap is judged in the same
            // frame.
            foreach (GameObject obj in _objList) {
                if (GlobalObject.Object2DHitByTouch(obj, pos3D)) {
                    if (drawState == index) {
                        gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;//結束淡出
                        _gameover = true;
                    }
                    else {
                        fts.FadeOut();
                        _gameover = true;
                    }
                    getShape = true;
                }
                index++;
            }

            if (!getShape) {
                GlobalObject.Instance.shake(this.gameObject);
            }
        }

    }

    /// <summary>
    /// Ends the game through GlobalObject with type 0.
    /// </summary>
    public void OnFadeOutEnd() {
        GlobalObject.Instance.GameOverWithType(0);
    }

}
