/*
 * Runs a timed tap-the-light mini-game. Start picks how many hits are needed from the current
 * level's entry and starts blink, which repeatedly moves _sun to a random spot around _sky and
 * briefly grows it. Update counts down the duration, publishes the remaining seconds as the score,
 * and raycasts each new tap or click from the main camera. A hit on _sun flashes the screen and
 * counts; anything else shakes _world. When the count reaches the target, the scene fade-out
 * starts and further taps only shake this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/*
 * 《无题》
 * 实现功能：
 * 1、点击光点若干次，成功。
 */

public class SceneSpin : MonoBehaviour
{
    // 游戏时间倒计时
    public float gameDuration = 10f;    // 10s时间限制
    private float _timeElapsed;         // 当前时间
    // 记录点击次数
    private int _scoreNum = 1;          // 成功点击次数
    /// <summary>
    /// Successful hits so far, compared with _scoreNum every frame.
    /// </summary>
    private int _currentScoreNum;
    // 游戏控制开关
    private bool _gameover;
    // 游戏物体变量
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _world;
    [SerializeField] private GameObject _sun;
    [SerializeField] private GameObject _sky;

    // Use this for initialization
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;

        // Reads the third entry of the current level's record in GlobalObject.levels, cast to int;
        // any value of 1 or more selects the harder setup.
        int currentLevel = (int)GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][2];
        if (currentLevel >= 1)
        {
            // Random.Range with int arguments excludes its upper bound, so the target is 3 or 4
            // hits.
            _scoreNum = Random.Range(3, 5);
            gameDuration = 30f;         // hard code
            // The duration is published again because gameDuration changed after the first
            // assignment in Start.
            GlobalObject.Instance.gameDuration = gameDuration;
        }
        else
        {
            _scoreNum = 1;
        }
        StartCoroutine(blink());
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
        if (Application.platform == RuntimePlatform.Android ||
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
                    }
                    else
                    {
                        // 关键代码
                        // 判断点击的物体是否包含光点
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;
                        // Only the nearest collider along the ray is checked, so an object in
                        // front of _sun turns the tap into a miss.
                        if (Physics.Raycast(ray, out hit))
                        {
                            if(_sun == hit.collider.gameObject)
                            {
                                gameObject.GetComponent<SceneFadeInOut>().flashScreen();
                                // 成功点击光点，则点击次数增加一次
                                _currentScoreNum++;
                            }
                            else
                            {
                                // Misses shake _world, while taps after the end shake this object.
                                GlobalObject.Instance.shake(_world);
                            }
                        }
                        else
                        {
                            GlobalObject.Instance.shake(_world);
                        }
                    }
                }
            }
        }

        // This check runs every frame, tap or not; _gameover ensures the fade is triggered only
        // once.
        if (_gameover == false && _currentScoreNum >= _scoreNum)
        {
            _gameover = true;
            GetComponent<SceneFadeInOut>().sceneEnding = true;
        }
    }

    IEnumerator blink()
    { 
        // Places _sun on a circle around _sky in the x-z plane at the sky's height, with radius r
        // from 2 (rp 0) to 1 (rp 1), and hides it with zero scale.
        Vector3 center = _sky.GetComponent<Transform>().position;
        float rp = Random.value;
        float r = rp + (1 - rp) * 2;
        float theta = Random.Range(0f, 360f);
        Vector3 pos = new Vector3(center.x + r * Mathf.Cos(theta), center.y, center.z + r * Mathf.Sin(theta));
        _sun.transform.position = pos;
        _sun.transform.localScale = new Vector3(0, 0, 1);
        // The sun stays hidden for 0.25 to 2 s before growing.
        float waitTime = Random.Range(0.25f, 2.0f);
        yield return new WaitForSeconds(waitTime);
        float timeElapsed = 0.0f;       // 实际时间
        float duration = Random.Range(1.0f, 3.0f);  // 持续时间
        float maxScale = Random.Range(2.0f, 4.0f);  // 最大尺度
        // Covers half a sine period. The scale starts at maxScale/2, peaks at maxScale a quarter
        // period in, and returns to maxScale/2. For example, duration 2 and maxScale 3 peak at 3
        // after 0.5 s.
        while (timeElapsed < duration * 0.5f)
        {
            float p = 0.5f  + 0.5f * Mathf.Sin(2 * Mathf.PI * timeElapsed / duration);
            float s = maxScale * p;
            _sun.transform.localScale = new Vector3(s, s, 1);
            timeElapsed += Time.deltaTime;
            yield return false;
        }
        // Starts a fresh copy of itself, so blinking repeats for as long as the object runs
        // coroutines.
        StartCoroutine(blink());
    }
}
