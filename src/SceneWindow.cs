/*
 * Runs a timed minigame in which taps on any hit area fade the girl sprite out and the boy sprite
 * in, one alpha step per tap. The tap that arrives after the girl's alpha has reached zero ends
 * the scene through SceneFadeInOut. A tap that misses every hit area shakes the scene and restores
 * both sprites to the colours captured in Start, which resets all progress. Update also drives the
 * shared timer, progress and score UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneWindow : MonoBehaviour
{
    public float gameDuration = 10.0f;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _boy;
    [SerializeField] private GameObject _girl;
    [SerializeField] private List<GameObject> _hitArea;
    /// <summary>
    /// This is the alpha moved per successful tap. Start sets it to 0.15 again.
    /// </summary>
    private float _deltaAlpha = 0.15f;
    private bool _hasShowBoy = false;
    private float _timeElapsed;
    private Color _girlColor;
    private Color _boyColor;
    private bool _gameover;
    // Start is called before the first frame update
    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        
        float r = Random.value;
        _deltaAlpha = 0.15f;
        
        // r lies in [0, 1] and blends between 1.0 and 0.8, so animation speed falls between 0.8
        // and 1.0. For example, r = 0.5 gives 0.9.
        this.gameObject.GetComponent<Animator>().speed = (1.0f * r) + (0.8f * (1.0f - r));
        // These colours are kept so that a miss can restore both sprites.
        _girlColor = _girl.GetComponent<SpriteRenderer>().color;
        _boyColor = _boy.GetComponent<SpriteRenderer>().color;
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

        if (isInput)
        {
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

            bool hit = false;
            float r = Random.value;
            // Only the first matching hit area is processed, because the loop breaks after it.
            foreach (GameObject ha in _hitArea)
            {
                if (GlobalObject.Object2DHitByTouch(ha, pos))
                {
                    hit = true;
                    
                    // Starting from alpha 1, seven hits take the girl to 0.15 below zero. Because
                    // the check is alpha > 0, it is the eighth hit that ends the scene. Every
                    // earlier hit also flashes the screen.
                    if (_girl.GetComponent<SpriteRenderer>().color.a > 0.0f)
                    {
                        _girl.GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, _deltaAlpha);
                        _boy.GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, _deltaAlpha);
                        GetComponent<SceneFadeInOut>().flashScreen();
                    }
                    else
                    {
                        _gameover = true;
                        this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                    }
                        
                    
                    break;
                }
            }

            // This is checked on every counted tap, so the girl is hidden once she is nearly
            // transparent, even before her alpha reaches zero.
            if (_girl.GetComponent<SpriteRenderer>().color.a < 0.1f)
            {
                _girl.SetActive(false);
            }

            // A miss brings the girl back to active and to her starting colour, undoing every
            // earlier hit.
            if (!hit)
            {
                GlobalObject.Instance.shake(this.gameObject);
                _girl.GetComponent<SpriteRenderer>().color = _girlColor;
                _boy.GetComponent<SpriteRenderer>().color = _boyColor;
                _girl.SetActive(true);
            }
        }

        

        
    }

    /// <summary>
    /// Over two seconds, the boy's alpha rises from 0 to 0.25 while the girl's falls from 0.25 to
    /// 0, keeping each sprite's RGB. The coroutine then clears _hasShowBoy.
    /// </summary>
    IEnumerator showBoy()
    {
        float timeElapsed = 0;
        float duration = 2f;
        Color colorBoy = _boy.GetComponent<SpriteRenderer>().color;
        Color colorGirl = _girl.GetComponent<SpriteRenderer>().color;
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            float alpha = t * 0.25f;
            _boy.GetComponent<SpriteRenderer>().color = new Color(colorBoy.r, colorBoy.g, colorBoy.b, alpha);
            float alpha1 = (1 - t) * 0.25f;
            _girl.GetComponent<SpriteRenderer>().color = new Color(colorGirl.r, colorGirl.g, colorGirl.b, alpha1);
            timeElapsed += Time.deltaTime;

            yield return null;
        }

        _hasShowBoy = false;
    }
}
