/*
 * Runs one timed round in which the player taps a bird circling near a sun. Start puts the bird 10
 * units from the sun at a random angle, sizes the clouds and starts coSlide. coSlide and coFly
 * then restart each other through the _Flying flag. Update advances the timer, sends remaining
 * time, progress and score to GameButtons on _canvas, keeps the camera over the bird, and turns
 * taps into flights or shakes. When the bird comes close enough to the sun, coGameOver grows this
 * object, fades the bird and sets SceneFadeInOut.sceneEnding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Fly : MonoBehaviour
{
    [SerializeField]
    private GameObject _bird;
    [SerializeField]
    private GameObject _cloud;
    [SerializeField]
    private GameObject _clouds;
    [SerializeField]
    private GameObject _canvas;
	[SerializeField]
	private GameObject _sun;
    [SerializeField]
    private SpriteRenderer _spriteBorder;

    private float _timeElapsed;
    private float _rotDir = 1.0f;
    public float gameDuration = 10f;
    /// <summary>
    /// This is the hand-off flag: a good tap in Update sets it, which ends coSlide's loop, and
    /// coFly clears it after one second.
    /// </summary>
    private bool _Flying;
    /// <summary>
    /// Set once the bird reaches the sun; from then on it freezes _timeElapsed and turns every
    /// accepted tap into a shake.
    /// </summary>
    private bool _gameover;

    void Start()
    {
        GlobalObject.Instance.gameDuration = gameDuration;
		float randomTheta = Random.value;
		float r = 10f;
		// Example: radians = π/2 gives posX = sun.x and posY = sun.y + 10, directly above the sun.
		float radians = 2 * Mathf.PI * Random.value;
		float posX = r * Mathf.Cos(radians) + _sun.transform.position.x;
		float posY = r * Mathf.Sin(radians) + _sun.transform.position.y;
		this._bird.transform.position = new Vector3(posX, posY, _bird.transform.position.z);
		// The heading comes from the bird's world position (posX, posY, 0), normalized, and is
		// then turned 90 degrees about the bird's own forward axis.
		Vector3 rotVec = new Vector3(posX, posY, 0);
		rotVec.Normalize();
		this._bird.transform.up = rotVec;
		this._bird.transform.RotateAround(_bird.transform.position, _bird.transform.forward, 90);
		foreach (Transform trans in this._clouds.transform) {
			GameObject cloud = trans.gameObject;
			// Each cloud's uniform scale comes from GlobalObject.p2s, given its z, the camera's z
			// and the constants 1, 3 and 20. Update scales the bird the same way each frame with
			// 0.2, 1 and 20.
			float scale = GlobalObject.p2s(cloud.transform.position.z, Camera.main.transform.position.z, 1.0f, 3.0f, 20.0f);
			cloud.transform.localScale = new Vector3(scale, scale, scale);
		}

        this.StartCoroutine(coSlide());
    }

    void OnDestroy()
    {

    }

    void Update()
    {
        if (!this._gameover) this._timeElapsed += Time.deltaTime;
        float ts = this._timeElapsed;
        // Example: gameDuration 10 and 4 seconds elapsed give rate 0.4, so progress is 0.6 and
        // score is 6. From rate 1 onward, both are pinned to 0.
        float rate = ts / this.gameDuration;
        _canvas.GetComponent<GameButtons>().UpdateRestTime(this.gameDuration - this._timeElapsed);
        if (rate < 1.0f)
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - rate);
            GlobalObject.Instance.updateScore(this.gameDuration - ts);
        }
        else
        {
            _canvas.GetComponent<GameButtons>().UpdateProgress(0.0f);
            GlobalObject.Instance.updateScore(0);
        }

        Camera.main.transform.position = new Vector3(this._bird.transform.position.x, this._bird.transform.position.y, Camera.main.transform.position.z);

        Vector3 tapPos = Vector3.zero;
        bool hasTapped = false;

        // Android reads only the first touch on the frame it begins; every other platform uses the
        // left mouse button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    tapPos = Input.touches[0].position;
                    hasTapped = true;
                }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                tapPos = Input.mousePosition;
                hasTapped = true;
            }
        }

        float birdscale = GlobalObject.p2s(this._bird.transform.position.z, Camera.main.transform.position.z, 0.2f, 1f, 20f);
        this._bird.transform.localScale = new Vector3(birdscale, birdscale, birdscale);
        // A tap counts only when it is not over a UI element (touch 0's finger id, or -1 for the
        // mouse), no shake is running and a tap began this frame. Only counted taps raise
        // GlobalObject.Instance.tap.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasTapped)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (this._gameover)
            {
                GlobalObject.Instance.shake(this.gameObject);
                return;
            }
            // 小鸟挨打
            if (GlobalObject.Object2DHitByTouch(this._bird, tapPos))
            {
                // A hit during a flight gets a shake instead of starting a second flight.
                if (this._Flying)
                {
                    GlobalObject.Instance.shake(this.gameObject);
                }
                else
                {
                    // Setting _Flying lets coSlide's loop exit on its next step and start coFly.
                    this._rotDir = -this._rotDir;
                    this._Flying = true;
                }
            }
            else
            {
                GlobalObject.Instance.shake(this.gameObject);
            }
        }
        else
        {
        }
		float dista = Vector2.SqrMagnitude(new Vector2(this._bird.transform.position.x, this._bird.transform.position.y) 
			- new Vector2(this._sun.transform.position.x, this._sun.transform.position.y));
		// Squared planar distance is compared with 0.45 of the sun sprite's half-width. With
		// extents.x = 2 the limit is 0.9, which means within about 0.95 units. The _gameover check
		// stops coGameOver from starting twice.
		if (!this._gameover && dista < _sun.GetComponent<SpriteRenderer>().bounds.extents.x * 0.45f) {
			this._gameover = true;
			this.StartCoroutine (coGameOver ());
		}
    }

    IEnumerator coFly()
    {
        float _timeElapsed = 0;
        this._bird.GetComponent<Animator>().SetBool("Fly", true);
        float duration = 1f;
		float height = _bird.transform.position.z;
        while (_timeElapsed < duration)
        {
            Vector3 direction = this._bird.transform.up;
            direction.Normalize();
			// Pushes the bird forward 1.35 units a second and raises its depth 3.75 a second,
			// capped at 20.
			this._bird.transform.position += direction * 1.35f * Time.deltaTime; 
			height += 3.75f * Time.deltaTime;
			height = height < 20f ? height : 20f;
			this._bird.transform.position = new Vector3(_bird.transform.position.x, _bird.transform.position.y, height);
            // These four checks wrap the bird to the opposite edge of _spriteBorder's bounds on
            // each axis.
            if (this._bird.transform.position.x > _spriteBorder.bounds.max.x)
            {
                this._bird.transform.position = new Vector3(_spriteBorder.bounds.min.x, this._bird.transform.position.y, this._bird.transform.position.z);
            }
            if (this._bird.transform.position.x < _spriteBorder.bounds.min.x)
            {
                this._bird.transform.position = new Vector3(_spriteBorder.bounds.max.x, this._bird.transform.position.y, this._bird.transform.position.z);
            }
            if (this._bird.transform.position.y > _spriteBorder.bounds.max.y)
            {
                this._bird.transform.position = new Vector3(this._bird.transform.position.x, _spriteBorder.bounds.min.y, this._bird.transform.position.z);
            }
            if (this._bird.transform.position.y < _spriteBorder.bounds.min.y)
            {
                this._bird.transform.position = new Vector3(this._bird.transform.position.x, _spriteBorder.bounds.max.y, this._bird.transform.position.z);
            }
            _timeElapsed += Time.deltaTime;
            yield return false;
        }
        // _Flying must be cleared before coSlide starts, or its loop would end at once and start
        // another flight.
        this._Flying = false;
        this.StartCoroutine(coSlide());
    }

    IEnumerator coSlide()
    {
        float _timeElapsed = 0;
        this._bird.GetComponent<Animator>().SetBool("Fly", false);
        while (!this._Flying)
        {
            // While sliding, the bird keeps turning 22.5 degrees a second and moves along its
            // heading, which traces a circle.
            this._bird.transform.RotateAround(this._bird.transform.position, Vector3.forward, 22.5f * Time.deltaTime);
            Vector3 direction = this._bird.transform.up;
            direction.Normalize();
			this._bird.transform.position += direction * 0.6f * Time.deltaTime;
			// Depth is kept at 0 or above while sliding.
			if (this._bird.transform.position.z < 0) {
				this._bird.transform.position = new Vector3 (this._bird.transform.position.x, this._bird.transform.position.y, 0);
			}
            _timeElapsed += Time.deltaTime;
            yield return false;
        }
        this.StartCoroutine(coFly());
    }

    IEnumerator coGameOver()
    {
        float _timeElapsed = 0f;
        float duration = 3f;
        // The scale animated here belongs to this object, not the bird; the bird only fades.
        Vector3 scale0 = this.gameObject.transform.localScale;
        Vector3 scale1 = new Vector3(5f, 5f, 5f);
        Color color0 = this._bird.GetComponent<SpriteRenderer>().color;
        while (_timeElapsed < duration)
        {
            // p stays below 1 inside the loop, so the last frame is just short of scale 5 and full
            // transparency before the bird is disabled.
            float p = _timeElapsed / duration;
            this.gameObject.transform.localScale = Vector3.Lerp(scale0, scale1, p);
            this._bird.GetComponent<SpriteRenderer>().color = Color.Lerp(color0, Color.clear, p);
            _timeElapsed += Time.deltaTime;
            yield return false;
        }
        _bird.SetActive(false);
        this.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
    }
}
