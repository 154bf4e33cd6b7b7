/*
 * Runs a timed tap mini-game. Each frame it counts down gameDuration on the canvas's GameButtons,
 * reads at most one new tap or click, and routes it by what it hits. A hit on the visible rain
 * drop sets the Animator's SwitchToBoy flag. A hit on the visible boy shows the unlock prefab,
 * ends the game and, one second later, sets GotoNextLevel. Any other tap, or any tap after the
 * game ends, shakes this object. OnUmbrellas starts an endless spawner of umbrellas that fly past
 * the boy on random straight paths and are destroyed once they are beyond him.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/*
 * 《窗前送行》
 * 实现功能：
 * 1、再下一场雨吧，触摸雨滴并点击，场景切换到下一场景，男孩撑着伞，伞不断下落，伞下落猜过孩子上空，则视为成功并进入下一场景。
 */


public class RainSnow1 : MonoBehaviour
{
    // 游戏时间倒计时
    public float gameDuration = 10f;    // 10s时间限制
    /// <summary>
    /// Seconds since the component started. It is never clamped, so the rest time sent to the
    /// canvas goes negative once gameDuration has passed.
    /// </summary>
    private float _timeElapsed;         // 当前时间
    // 游戏控制开关
    private bool _gameover; 
    // 游戏物体变量
    [SerializeField] private GameObject _rainDrop;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _prefabUmbrella;
    [SerializeField] private GameObject _boy;
    [SerializeField] private GameObject _prefabUnlock;

	// Use this for initialization
	private void Start () {
		
	}

    private void OnDestroy()
    {
    }
	
	// Update is called once per frame
	private void Update () {
        // 更新Timer
        _timeElapsed += Time.deltaTime;
        // This is the fraction of the time used. For example, 4 s of 10 gives 0.4, so the bar
        // shows 0.6; from 1 upward the bar is held at 0.
        float timeProgress = _timeElapsed / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (timeProgress < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - timeProgress);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
        }
        // 进度条

        // 判断输入
        Vector3 pos = Vector3.zero;
        bool check = false;
        // On phones only the first touch counts, and only in its Began phase; elsewhere a
        // left-button press counts, so one gesture yields at most one check per frame.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // 触摸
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
            // 鼠标
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
                check = true;
            }
        }
        // Presses over UI elements are ignored; touches pass their finger id and the mouse passes
        // -1.
        if(EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) == false)
        {
            // No tap is counted or handled while GlobalObject reports a shake in progress.
            if (GlobalObject.Instance.isShaking == false)
            {
                if (check == true)
                {
                    // Every accepted tap, hit or miss, raises the shared tap counter before it is
                    // displayed.
                    _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
                    if (_gameover == true)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                    }
                    else
                    {
                        // The rain drop is tested before the boy, so if both are active and under
                        // the same point, the drop wins.
                        if (_rainDrop.activeSelf == true && GlobalObject.Object3DHitByTouch(_rainDrop, pos) == true)
                        {
                            gameObject.GetComponent<Animator>().SetBool("SwitchToBoy", true);
                        }                        
                        else if (_boy.activeSelf == true && GlobalObject.Object3DHitByTouch(_boy, pos) == true)
                        {
                            _prefabUnlock.GetComponent<Unlock>().showOnce();
                            // Once _gameover is set, later taps only shake, so the unlock and the
                            // delayed level change are triggered once.
                            _gameover = true;
                            StartCoroutine(coDelayGoToNextLevel());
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

    public void OnUmbrellas()
    {
        StartCoroutine(coUmbrellas());
    }

    /// <summary>
    /// This loop never ends on its own. It spawns one umbrella, then waits a random 0.5 to 1 s
    /// before spawning the next.
    /// </summary>
    IEnumerator coUmbrellas()
    {
        while(true)
        {
            StartCoroutine(coUmbrella());
            yield return new WaitForSeconds(Random.Range(0.5f, 1.0f));
            yield return false;
        }
    }

    IEnumerator coUmbrella()
    {
        float ratio0 = Random.value;
        // The start x lies between boy.x+50 (ratio0 0) and boy.x-50 (ratio0 1), 3 units above and
        // 100 behind the boy. The end point spans only ±5 and lies 100 ahead, so each path
        // converges toward the boy's x.
        Vector3 pos0 = new Vector3(_boy.transform.position.x - ratio0 * 50 + (1-ratio0) * 50, 
                                    _boy.transform.position.y + 3, 
                                    _boy.transform.position.z - 100);
        float ratio1 = Random.value;
        Vector3 pos1 = new Vector3(_boy.transform.position.x - ratio1 * 5 + (1-ratio1) * 5,
                                    _boy.transform.position.y + 3,
                                    _boy.transform.position.z + 100);
        Vector3 dir = pos1 - pos0;
        dir = dir.normalized;
        GameObject umbrellaClone = (GameObject)Instantiate(_prefabUmbrella, pos0, Quaternion.identity);
        float ra = Random.value;
        // The tilt ranges from -60 degrees (ra 0) to -90 degrees (ra 1) around the world left
        // axis.
        float angle = -90 * ra - 60 * (1-ra);
        umbrellaClone.transform.RotateAround(umbrellaClone.transform.position, Vector3.left, angle);
        // The grey level is 0.1 to 0.35, so each umbrella is drawn dark.
        float c = Random.value * 0.25f + 0.1f;
        umbrellaClone.GetComponent<SpriteRenderer>().color = new Color(c, c, c);
        // transform.position.z - pos0.z = v (t - t0)
        float rv = Random.value;
        // Speed ranges from 100 (rv 0) to 25 (rv 1) units per second along dir.
        float v = rv * 25 + (1 - rv) *100;
        // Velocity is reassigned every frame to keep the umbrella on dir at speed v; it is
        // destroyed once it passes 200 units beyond the boy's z.
        while (umbrellaClone.transform.position.z < _boy.transform.position.z + 200)
        {
            umbrellaClone.GetComponent<Rigidbody>().velocity = v * dir;
            yield return false;
        }
        Destroy(umbrellaClone);
    }
    
    IEnumerator coDelayGoToNextLevel()
    {
        yield return new WaitForSeconds(1.0f);
        // After the one-second wait, the Animator flag drives the move to the next level.
        gameObject.GetComponent<Animator>().SetBool("GotoNextLevel", true);
    }
}
