/*
 * Runs a timed touch mini-game. Each frame it counts down gameDuration on the canvas, publishes
 * the remaining seconds to GlobalObject as the score, and reads at most one new tap or click. A
 * tap that hits _touchArea in 2D sets the Animator's DragFinish flag and ends the game. Any other
 * tap, or any tap after the end, shakes this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/*
 * 《无题》
 * 实现功能：
 * 1、触摸身子并拖动至爱人身边。
 */

public class Snuggle : MonoBehaviour
{
    // 游戏时间倒计时
    public float gameDuration = 10f;    // 10s时间限制
    private float _timeElapsed;         // 当前时间
    // 游戏控制开关
    private bool _gameover;
    // 游戏物体
    [SerializeField] private GameObject _canvas;
    // 游戏触摸区域
    [SerializeField] private GameObject _touchArea;
    /// <summary>
    /// Kept as a field, so it holds the last press position between frames, but it is only read on
    /// the frame it is set.
    /// </summary>
    private Vector3 touchPos;

    // Use this for initialization
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // 更新Timer
        _timeElapsed += Time.deltaTime;
        float time = _timeElapsed;
        float timeProgress = time / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (timeProgress < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - timeProgress);
            // The score counts down with the clock; for example, a 10 s limit at 2.5 s gives 7.5.
            // It holds at 0 after the deadline.
            GlobalObject.Instance.updateScore(gameDuration - time);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        // 判断输入
        bool check = false;
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Began)
                {
                    touchPos = Input.touches[0].position;
                    check = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchPos = Input.mousePosition;
                check = true;
            }
        }

        // Presses over UI are dropped; touches pass their finger id and the mouse passes -1.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) == false)
        {
            if (GlobalObject.Instance.isShaking == false)
            {
                if (check == true)
                {
                    // The tap counter rises on every accepted press, including presses after the
                    // game ends.
                    _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
                    if (_gameover == true)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                    }
                    else
                    {
                        // 关键代码
                        // 判断击中拖拽区域触摸
                        if (GlobalObject.Object2DHitByTouch(_touchArea, touchPos) == true)
                        { 
                            // Success is decided by a single hit inside the area, with no drag
                            // movement tracked here; _gameover turns every later tap into a shake.
                            gameObject.GetComponent<Animator>().SetBool("DragFinish", true);
                            _gameover = true;
                        }
                        else
                        {
                            GlobalObject.Instance.shake(this.gameObject);
                        }
                    }
                }
            }
        }
    }    
}
