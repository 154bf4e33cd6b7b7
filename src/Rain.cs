/*
 * Runs a timed choice between three tappable objects, a boy, a trunk and a phone, where
 * GlobalObject.Instance.drawState[1] decides which one is correct. Update counts down the timer
 * and score, then offers a new tap first to the umbrella and otherwise to the choice. The correct
 * pick sets the Animator's NextLevel flag, while a wrong pick starts a fade through fts;
 * OnFadeOutEnd reports FadeOutWin to GlobalObject. Either pick sets _gameover, after which Update
 * returns at once and the countdown stops.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Rain : MonoBehaviour
{
    [SerializeField] GameObject _canvas;
    [SerializeField] GameObject _btnBoy;
    [SerializeField] GameObject _btnTrunk;
    [SerializeField] GameObject _btnPhone;
    [SerializeField] GameObject _prefabUmbrella;
    /// <summary>
    /// Fade started when a wrong object is picked.
    /// </summary>
    public FadeToSprite fts;

    public float gameDuration = 10;

    float _timeElapsed;

    /// <summary>
    /// Public; once true, it halts all of Update, including the countdown and tap handling.
    /// </summary>
    public bool _gameover = false;

    // Use this for initialization
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    // Update is called once per frame
    void Update()
    {
        if (_gameover)
        {
            return;
        }

        _timeElapsed += Time.deltaTime;
        float timeElapsed = _timeElapsed;
        float t = timeElapsed / gameDuration;

        // Example: with 10 s and 3 s gone, t is 0.3, progress shows 0.7 and the score gets 7; past
        // the full duration, both stay at 0.
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (t < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - t);
            GlobalObject.Instance.updateScore(gameDuration - timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        //Detect mouse down on screen
        Vector3 mousePosition = Vector3.zero;
        bool hasInput = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mousePosition = Input.touches[0].position;
                    hasInput = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePosition = Input.mousePosition;
                hasInput = true;
            }
        }

        // Is the touch on a UI element?
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasInput)
        {
            // Every accepted tap is counted, including one the umbrella then consumes.
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // If the active umbrella handles the tap, the choice below is not evaluated.
            if (_prefabUmbrella.activeSelf && _prefabUmbrella.GetComponent<Umbrella>().doUmbrellaIfNeeded(mousePosition))
            {
                return;
            }

            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // A drawState[1] of 0 makes the boy correct, and the trunk and phone lead to the fade.
            // Objects are tested in the order boy, trunk, phone, and only active ones can be
            // picked.
            if (GlobalObject.Instance.drawState[1] == 0)
            {
                if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, mousePosition))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                }
                else if (_btnTrunk.activeSelf && GlobalObject.Object2DHitByTouch(_btnTrunk, mousePosition))
                {
                    _gameover = true;
                    fts.FadeOut();
                }
                else if (_btnPhone.activeSelf && GlobalObject.Object2DHitByTouch(_btnPhone, mousePosition))
                {
                    _gameover = true;
                    fts.FadeOut();
                }
                else
                {
                    // Tapping none of the three shakes the view and leaves the round running.
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
            else if (GlobalObject.Instance.drawState[1] == 1)
            {
                // A drawState[1] of 1 makes the trunk the correct pick; the boy and phone start
                // the fade.
                if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, mousePosition))
                {
                    _gameover = true;
                    fts.FadeOut();
                }
                else if (_btnTrunk.activeSelf && GlobalObject.Object2DHitByTouch(_btnTrunk, mousePosition))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                }
                else if (_btnPhone.activeSelf && GlobalObject.Object2DHitByTouch(_btnPhone, mousePosition))
                {
                    _gameover = true;
                    fts.FadeOut();
                }
                else
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
            else
            {
                // Any other drawState[1] value makes the phone the correct pick; the boy and trunk
                // start the fade.
                if (_btnBoy.activeSelf && GlobalObject.Object2DHitByTouch(_btnBoy, mousePosition))
                {
                    _gameover = true;
                    fts.FadeOut();
                }
                else if (_btnTrunk.activeSelf && GlobalObject.Object2DHitByTouch(_btnTrunk, mousePosition))
                {
                    _gameover = true;
                    fts.FadeOut();
                }
                else if (_btnPhone.activeSelf && GlobalObject.Object2DHitByTouch(_btnPhone, mousePosition))
                {
                    _gameover = true;
                    this.gameObject.GetComponent<Animator>().SetBool("NextLevel", true);
                }
                else
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Plays the AudioSource attached to the boy button.
    /// </summary>
    void OnHangUp()
    {
        _btnBoy.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Ends the game with the FadeOutWin finish type; it is public, so it can be invoked from
    /// outside this class.
    /// </summary>
    public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType(GlobalObject.FinishType.FadeOutWin);
    }
}
