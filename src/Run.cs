/*
 * Runs a timed push mini-game. Each frame it counts down gameDuration on the canvas, feeds the
 * remaining seconds to GlobalObject as the score, then reads at most one new tap or click. A tap
 * on the visible girl sets her Rigidbody moving right at 1.25 units per second; a tap elsewhere
 * shakes this object. Every accepted tap also opens a random 1 to 2 s window in _keepTime, after
 * which the velocity is zeroed. Once the girl's x passes 4, the scene fade-out starts and later
 * taps only shake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/*
 * 《秋夜将晓出篱门迎凉有感》
 * 实现功能：
 * 1、小孩推动露珠滚动10s，滚动摔倒，则不成功，反之进入下一场景。
 */

public class Run : MonoBehaviour {
    // 游戏时间倒计时
    public float gameDuration = 10f;    // 10s时间限制
    private float _timeElapsed;         // 当前时间
    // 游戏控制开关
    private bool _gameover;
    // 游戏物体
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _girl;
    /// <summary>
    /// Seconds left in the current push. While it is at or below zero, the girl's velocity is
    /// zeroed every frame.
    /// </summary>
    private float _keepTime;

    // Use this for initialization
    void Start() {
        // Publishes this level's duration to the shared GlobalObject.
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    void OnDestroy() {
    }

    // Update is called once per frame
    void Update () {
        // 更新Timer
        _timeElapsed += Time.deltaTime;
        float time = _timeElapsed;
        float timeProgress = time / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (timeProgress < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - timeProgress);
            // The score is the seconds left; for example, 3.5 s in gives 6.5. From the deadline
            // on, it is 0.
            GlobalObject.Instance.updateScore(gameDuration - time);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // 判断输入
        Vector3 pos = Vector3.zero;
        bool check = false; 
        if(Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Began)
                {
                    pos = Input.touches[0].position;
                    check = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
                check = true;
            }
        }

        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) == false)
        {
            if (GlobalObject.Instance.isShaking == false)
            {
                if(check == true)
                {

                    _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
                    if(_gameover == true)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                        // The early return means that, on a tapped frame after the end, neither
                        // the push countdown nor the win check runs.
                        return;
                    }
                    else
                    {
                        // 关键代码
                        // 随机一个推动的时间
                        float ra = Random.value;
                        // The push window ranges from 2 s (ra 0) to 1 s (ra 1). It is set on every
                        // accepted tap, misses included, before the hit test.
                        _keepTime = ra * 1.0f + (1 - ra) * 2.0f;
                        // 如果碰到了随机的点，就给出一个初始速度v
                        if (_girl.activeSelf == true && GlobalObject.Object3DHitByTouch(_girl, pos) == true)
                        {
                            // Only x is set, so the girl slides right at 1.25 units per second
                            // until the window runs out.
                            _girl.GetComponent<Rigidbody>().velocity = new Vector3(1.25f, 0, 0);
                        }
                        else
                        {
                            GlobalObject.Instance.shake(this.gameObject);
                        }  
                    }

                }
            }
        }

        if(_keepTime > 0)   // 可以削减一次计算量
        {
            _keepTime -= Time.deltaTime;
        }
        else
        {
            // This runs every frame after a window has expired, so any other velocity the girl
            // picks up is cancelled too.
            _girl.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        // 是否成功
        if(_girl.transform.position.x > 4)
        {
            // Passing x = 4 counts as success: the fade component is told to end the scene and
            // _gameover is set.
            GetComponent<SceneFadeInOut>().sceneEnding = true;
            _gameover = true;
        }
    }
}
