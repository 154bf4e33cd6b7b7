/*
 * Runs a timed choice between a boy button and a girl button, where the correct answer depends on
 * the shared drawState[0]. When drawState[0] is 0 the girl is correct; for any other value the
 * roles swap. The correct choice sets the Animator's "Choose" flag and the wrong one starts the
 * FadeToSprite fade-out; either choice ends the level. OnFadeOutEnd reports a type 0 game over to
 * GlobalObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Drag0 : MonoBehaviour {
    [SerializeField]
    private GameObject _btnBoy;

    [SerializeField]
    private GameObject _btnGirl;

    [SerializeField]
    private GameObject _canvas;

	[SerializeField]
	private FadeToSprite fts;

    private float _timeElapsed;
    private bool _gameover;
    public float gameDuration = 10.0f;

    // Use this for initialization
    private void Start() {
        GlobalObject.Instance.gameDuration = gameDuration;
    }
    private void OnDestroy()
    {
    }


    // Update is called once per frame
    private void Update() {
        // After a choice, Update returns at once. The timer, bar and score stop there, and later
        // taps are neither counted nor shaken.
        if (_gameover)
        {
            return;
        }

        _timeElapsed += Time.deltaTime;
        float avgClear = _timeElapsed;
        // With gameDuration 10 and 4 s elapsed, the bar shows 0.6 and the score is 6.
        float p = avgClear / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (p < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - p);
            GlobalObject.Instance.updateScore(gameDuration - avgClear);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0.0f);
        }

        Vector3 tapPos = Vector3.zero;
        bool isTap = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    tapPos = Input.touches[0].position;
                    isTap = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                tapPos = Input.mousePosition;
                isTap = true;
            }
        }

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            if (_gameover)
            {
                GlobalObject.Instance.shake(gameObject);
            }
            else
            {
                // drawState[0] is set by DrawDrag.Start when it is still -1, so this scene follows
                // the drawing shown there.
                if (GlobalObject.Instance.drawState[0] == 0)
                {
                // The girl button is tested before the boy button, so a tap over both counts as
                // the girl.
                if (_btnGirl.activeSelf && GlobalObject.Object2DHitByTouch(_btnGirl, tapPos))
                {
                        
                        gameObject.GetComponent<Animator>().SetBool("Choose", true);


                        _gameover = true;
                }
                    else if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, tapPos))
                    {
                        fts.FadeOut();
                        _gameover = true;
                    }
                else
                {
                    GlobalObject.Instance.shake(gameObject);
                }
                }
                else
                {
                    // Same tests with the roles swapped: here the boy is correct and the girl
                    // leads to the fade-out.
                    if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, tapPos))
                    {
                        gameObject.GetComponent<Animator>().SetBool("Choose", true);


                        _gameover = true;
                    }
                    else if (_btnGirl.activeSelf && GlobalObject.Object2DHitByTouch(_btnGirl, tapPos))
                    {
                        fts.FadeOut();
                        _gameover = true;
                    }
                    else
                    {
                        GlobalObject.Instance.shake(gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports a game over of type 0; nothing in this class calls it.
    /// </summary>
    public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType(0);
    }
}
