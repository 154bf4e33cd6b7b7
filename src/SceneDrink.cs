/*
 * Runs a short timed round in which the player taps a glass to start the water animation. Update
 * counts the round down to the canvas and the GlobalObject score. It offers each counted tap, in
 * turn, to whichever of the HPBonus, Marker, Crane, Flower, Milk and Letter prefabs are active,
 * and the first one that takes it stops the tap there. Only then is the glass checked, and a tap
 * that misses it shakes the scene.
 */
using UnityEngine;

public class SceneDrink : MonoBehaviour {
    [SerializeField]
    public GameObject _btnGlass;
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    public GameObject _waterFall;
    [SerializeField]
    public GameObject _water;
    [SerializeField]
    private GameObject _hpBonus;
    [SerializeField]
    private GameObject _prefabMarker;
    [SerializeField]
    private GameObject _prefabMilk;
    [SerializeField]
    private GameObject _prefabLetter;
    [SerializeField]
    private GameObject _prefabCrane;
    [SerializeField]
    private GameObject _prefabFlower;
    public float gameDuration = 5.0f;
    float _timeElapsed;
    float _velocity = 1f;
    bool _gameover;

    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
        
        float r = Random.value;

        // _velocity becomes the Animator speed once the glass is tapped, so the water animation
        // plays at normal speed.
        _velocity = 1;
    }

    private void OnDestroy()
    {
    }
	
	void Update () {
        // The timer keeps running after the glass is tapped, so the progress bar and score go on
        // falling until they reach 0.
        _timeElapsed += Time.deltaTime;

        var elapsedRatio = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);

        if (elapsedRatio < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress((1 - elapsedRatio));
            GlobalObject.Instance.updateScore(gameDuration - _timeElapsed);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
            GlobalObject.Instance.updateScore(0);
        }

        Vector3 mousePos = Vector3.zero;
        bool hit = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mousePos = Input.touches[0].position;
                    hit = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = Input.mousePosition;
                hit = true;
            }
        }

        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            if (!GlobalObject.Instance.isShaking)
            {
                if (hit)
                {
                    _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

                    // The order of these checks decides which item wins when several lie under the
                    // same tap: HPBonus first, Letter last.
                    if (_hpBonus.activeSelf)
                    {
                        if (_hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    if (_prefabMarker.activeSelf)
                    {
                        if (_prefabMarker.GetComponent<Marker>().doMarkerIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    if (_prefabCrane.activeSelf)
                    {
                        if (_prefabCrane.GetComponent<Crane>().doCraneIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    if (_prefabFlower.activeSelf)
                    {
                        if (_prefabFlower.GetComponent<Flower>().doFlowerIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    if (_prefabMilk.activeSelf)
                    {
                        if (_prefabMilk.GetComponent<Milk>().doMilkIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    if (_prefabLetter.activeSelf)
                    {
                        if (_prefabLetter.GetComponent<Letter>().doLetterIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    // After the glass has been tapped, every further counted tap shakes the scene
                    // unless one of the prefabs above takes it.
                    if (_gameover)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                        return;
                    }

                    // The glass counts only while its BoxCollider2D is enabled; a tap on it while
                    // the collider is off is treated as a miss and shakes the scene.
                    if (_btnGlass.GetComponent<BoxCollider2D>().enabled &&
                        GlobalObject.Object2DHitByTouch(_btnGlass, mousePos))
                    {
                        // The water starts only if the base layer is in the animStart state; a
                        // glass tap in any other state does nothing, not even a shake.
                        if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("animStart"))
                        {
                            gameObject.GetComponent<Animator>().speed = _velocity;
                            gameObject.GetComponent<Animator>().SetBool("Water", true);
                            _gameover = true;
                        }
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
