/*
 * Runs a round in which the player must pick one correct object, whose index is read from
 * GlobalObject.drawState[5]. Update counts the round down, reads one tap per frame, first offers
 * it to the umbrella prefab, then checks it against each object in _objList. Tapping the correct
 * object tells SceneFadeInOut to end the scene. Tapping another starts the FadeToSprite fade,
 * whose end can lead to OnFadeOutEnd and a game over. Either pick halts Update for the rest of the
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class Clothing : MonoBehaviour {
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private List<GameObject> _objList;
    public FadeToSprite fts;

    [SerializeField]
    private GameObject _prefabUmbrella;

    public float gameDuration = 10f;
    float _timeElapsed;
    bool _gameover;

    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
    }

    void Update()
    {
        // Once a pick is made, Update returns at once, which freezes the timer, the score and
        // input.
        if (_gameover)
            return;

        _timeElapsed += Time.deltaTime;

        float totalTime = _timeElapsed;
        float elapsedRatio = _timeElapsed / gameDuration;

        if (elapsedRatio < 1f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress((1 - elapsedRatio));
            GlobalObject.Instance.updateScore(gameDuration - totalTime);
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

                    if (_prefabUmbrella.activeSelf)
                    {
                        if (_prefabUmbrella.GetComponent<Umbrella>().doUmbrellaIfNeeded(mousePos))
                        {
                            return;
                        }
                    }

                    if (_gameover)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                        return;
                    }

                    bool hitting = false;
                    // The index into _objList that counts as correct; this scene only reads it.
                    int targetObjID = GlobalObject.Instance.drawState[5];

                    int ind = 0;
                    foreach (GameObject obj in _objList)
                    {
                        // The loop does not break, so every object under the tap is judged.
                        if (GlobalObject.Object2DHitByTouch(obj, mousePos))
                        {
                            if (ind == targetObjID)
                            {
                                this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
                                _gameover = true;
                            }
                            else
                            {
                                // A wrong pick fades in FadeToSprite's sprites, and game time
                                // stays frozen until that fade finishes.
                                fts.FadeOut();
                                _gameover = true;
                            }
                            hitting = true;
                        }
                        ind++;
                    }

                    if (!hitting)
                    {
                        GlobalObject.Instance.shake(this.gameObject);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Ends the run with GameOverWithType(0). Being public and parameterless, it can be bound in
    /// the inspector to a UnityEvent such as FadeToSprite.OnFadeOutEnd.
    /// </summary>
    public void OnFadeOutEnd()
    {
        GlobalObject.Instance.GameOverWithType(0);
    }
}
