/*
 * Runs a round in which a snow object falls and drifts while the player taps it to push it
 * horizontally toward _girl. Start places the snow on a random circle around the world origin and
 * starts snowAction, which keeps applying short random drift forces. Update lowers the snow every
 * frame and redirects it on a tap. The round ends either when the snow lands inside the girl's
 * collider bounds, which sets sceneEnding, or when it drops below y 0, which reports FadeOutWin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RainSnow : MonoBehaviour
{
    [SerializeField] GameObject _snow;
    [SerializeField] GameObject _girl;
    [SerializeField] GameObject _canvas;
    bool _gameover = false;
    float _timeElapsed;
    public float gameDuration = 20;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(snowAction());

        // Both calls use the integer overload of Random.Range, so the distance is 5 to 9 units and
        // the angle is a whole degree from 0 to 359, converted to radians below.
        float dist = Random.Range(5, 10);
        float angle = Random.Range(0, 360);

        float x = dist * Mathf.Cos(angle * Mathf.PI / 180);
        float z = dist * Mathf.Sin(angle * Mathf.PI / 180);

        // Only x and z change; the snow keeps its height in the scene.
        _snow.transform.position = new Vector3(x, _snow.transform.position.y, z);

    }

    void OnDestroy()
    {
    }

    void Update()
    {
        // This scene publishes no gameDuration and no score; the timer only drives the clock and
        // the progress bar.
        _timeElapsed += Time.deltaTime;
        float t = _timeElapsed / gameDuration;

        _canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
        if (t < 1)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1 - t);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0);
        }
        //Snow falls
        _snow.transform.position -= new Vector3(0, 15f * Time.deltaTime, 0);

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
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }

            // A tap on the snow aims it at the center of the girl's collider, in the horizontal
            // plane only.
            if (GlobalObject.Object3DHitByTouch(_snow, mousePosition))
            {
                Vector3 targetDir = _girl.GetComponent<Collider>().bounds.center - _snow.transform.position;

                // Zeroing y before normalizing keeps the push purely horizontal and the direction
                // of unit length.
                targetDir.y = 0;
                targetDir.Normalize();
               
                // Horizontal speed becomes 5 toward the girl, while the current vertical velocity
                // is kept.
                _snow.GetComponent<Rigidbody>().velocity = new Vector3(5 * targetDir.x, _snow.GetComponent<Rigidbody>().velocity.y, 5 * targetDir.z);
            }
            else
            {
                GlobalObject.Instance.shake(this.gameObject);
            }
        }
        // Load next scene
        if (_girl.GetComponent<Collider>().bounds.Contains(_snow.transform.position) && !_gameover)
        {
            // Catching the snow is checked before the ground test, so it wins if both happen in
            // the same frame.
            _gameover = true;
            this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
        }

        if (_snow.transform.position.y < 0 && !_gameover)
        {
            // Snow below y 0 ends the round with FadeOutWin; neither end check stops the timer or
            // the fall.
            _gameover = true;
            GlobalObject.Instance.GameOverWithType(GlobalObject.FinishType.FadeOutWin);
        }
    }

    /// <summary>
    /// Applies one drift burst. For 0 to 2 s it pushes the snow along a random horizontal direction
    /// with a force of 0.05 to 0.2, spinning it 30 degrees per second about the vertical axis
    /// through itself. It then starts the next burst with new random values.
    /// </summary>
    IEnumerator snowAction()
    {
        float timeElapsed = 0;
        float duration = Random.Range(0, 2.0f);
        float speed = Random.Range(0.05f, 0.2f);

        Vector3 direction = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        direction.Normalize();
        while (timeElapsed < duration)
        {
            _snow.GetComponent<Rigidbody>().AddForce(direction * speed);

            _snow.transform.RotateAround(_snow.transform.position, Vector3.up, 30 * Time.deltaTime);

            timeElapsed += Time.deltaTime;
            yield return false;
        }
        StartCoroutine(snowAction());
    }
}
