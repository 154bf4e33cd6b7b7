/*
 * Runs a timed vending-machine minigame in which the number button, the coin slot and the water
 * button must be tapped in that order. Progress is kept in the Animator's Ready, Coin and Get bool
 * parameters rather than in fields. Each frame, Update updates the timer, progress and score UI,
 * then takes one new tap, filters out UI hits and shakes, and tests the buttons in order.
 * Out-of-order taps and taps that miss every button shake the scene.
 */
using UnityEngine;

public class SceneVendor : MonoBehaviour
{
    public float gameDuration = 10.0f;
    private float _timeElapsed;

    [SerializeField] private GameObject _btnCoin;
    [SerializeField] private GameObject _btnNum;
    [SerializeField] private GameObject _btnWater;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _prefabUnlock;
    private bool _gameover;

    // Start is called before the first frame update
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        
        // The scene sound starts two seconds after the scene does.
        this.gameObject.GetComponent<AudioSource>().PlayDelayed(2.0f);
    }

    private void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        float seconds = _timeElapsed;
        float progress = seconds / gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (progress < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1f-progress);
            GlobalObject.Instance.updateScore(gameDuration - seconds);            
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0f);
            GlobalObject.Instance.updateScore(0);            
        }

        Vector3 pos = Vector3.zero;

        bool isInput = false;
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                //Began
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    pos = Input.touches[0].position;
                    isInput = true;
                }
            }
        }
        else
        {
            //Began
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
                isInput = true;
            }
        }

        if (!isInput)
        {
            return;
        }

        // Taps over UI elements or during a shake return before the tap counter is incremented.
        if ((UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1)) ||
            GlobalObject.Instance.isShaking)
        {
            return;
        }

        GameButtons gb = _canvas.GetComponent<GameButtons>();
        gb.UpdateTap(++GlobalObject.Instance.tap);
        
        if (_gameover)
        {
            GlobalObject.Instance.shake(this.gameObject);
            return;
        }

        // The number button sets Ready and can be tapped again with no further effect.
        if (_btnNum.activeSelf && GlobalObject.Object2DHitByTouch(_btnNum, pos))
        {
            this.gameObject.GetComponent<Animator>().SetBool("Ready",true);
            return;
        }
        
        // The coin slot counts only after Ready. It shows the unlock effect once, plays the coin
        // sound immediately and the water sound one second later, and sets Coin.
        if (_btnCoin.activeSelf && GlobalObject.Object2DHitByTouch(_btnCoin, pos))
        {
            if (this.gameObject.GetComponent<Animator>().GetBool("Ready"))
            {
                _prefabUnlock.GetComponent<Unlock>().showOnce();
                
                _btnCoin.GetComponent<AudioSource>().Play();
                _btnWater.GetComponent<AudioSource>().PlayDelayed(1.0f);
                            
                this.gameObject.GetComponent<Animator>().SetBool("Coin",true);
            }
            else
            {
                GlobalObject.Instance.shake(this.gameObject);
            }
            
            return;
        }

        // The water button counts only after Coin. It sets Get and ends the game, so every later
        // tap shakes.
        if (_btnWater.activeSelf && GlobalObject.Object2DHitByTouch(_btnWater, pos))
        {
            if (this.gameObject.GetComponent<Animator>().GetBool("Coin"))
            {
                this.gameObject.GetComponent<Animator>().SetBool("Get",true);
                _gameover = true;
            }
            else
            {
                GlobalObject.Instance.shake(this.gameObject);
            }
            
            return;
        }
        // A tap that hits no active button shakes the scene.
        GlobalObject.Instance.shake(this.gameObject);
            
    }
}
