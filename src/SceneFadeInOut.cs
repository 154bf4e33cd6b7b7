/*
 * Drives full-screen fades with a sprite attached in front of the main camera, lerping its colour
 * between white and black. Awake creates the sprite from the Resources prefab prefabWhiteScreen
 * and starts it white. While sceneStarting is set, Update fades it to black and then clears the
 * flag. When another script sets sceneEnding, it fades back to white, marks the current level
 * complete, resets the score and calls LoadNextLevel. LoadNextLevel moves currentLevelID forward
 * and skips some named levels based on GlobalObject state arrays, recursing until it loads one.
 */
using UnityEngine;
using System.Collections;

public class SceneFadeInOut : MonoBehaviour
{
	public bool sceneStarting = true;	// Checks if scene is starting.
	public bool sceneEnding;			// Checks if scene is ending.
	/// <summary>
	/// Length of each lerp. The fade-in finishes once t passes 0.9 (red below 0.1), which is about
	/// 0.45 s with the value 0.5.
	/// </summary>
	private float fadeDuration = 0.5f;	// Duration for each fadein/fadeout effect.

	private float _timeElapsed;			// Timer.
	private SpriteRenderer _whiteScreen;// Sprite renderer component.
	/// <summary>
	/// Screen sprite owned by this component. It is parented to the camera rather than to this
	/// object, so OnDestroy removes it explicitly.
	/// </summary>
	private GameObject go;				// Private reference to the gameObject.
	private bool _hasStarted;			// Whether the scene has started.
	private bool _hasEnded;				// Whehter the scene has ended.

    void Awake()
    {
		// Instantiate prefab gameObject and attach it to the main camera.
		go = (GameObject)Instantiate(Resources.Load("prefabWhiteScreen"));
		// Parenting to the camera makes the sprite follow the view, and a local z of 1 places it
		// just in front of the camera.
		go.transform.parent = Camera.main.transform;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localPosition = new Vector3(0.0f, 0.0f, 1f);

		// Grab the sprite renderer component and set its color to white.
        _whiteScreen = go.GetComponent<SpriteRenderer>();
        _whiteScreen.color = Color.white;
    }

	void OnDestroy()
	{
		Destroy(go);
	}

    void Update()
    {
		// Update time elapsed while the scene fades in or out.
        if (sceneStarting || sceneEnding) _timeElapsed += Time.deltaTime;

		// While scene is starting, begin fade in scene.
        if (sceneStarting && !_hasStarted)
			StartScene();

		// While scene is ending, change level.
		if (sceneEnding && !_hasEnded)
			EndScene();
    }

	// Fade in scene - lerping from white to black.
    void FadeToClear()
    {
        // Color.Lerp clamps t, so after fadeDuration the colour stays black.
        float t = _timeElapsed / fadeDuration;
        _whiteScreen.color = Color.Lerp(Color.white, Color.black, t);
    }

	// Fade out scene - lerping from black to white.
    void FadeToBlack()
    {
		_whiteScreen.color = Color.Lerp(Color.black, Color.white, _timeElapsed / fadeDuration);
    }

	// Following functions begins scene, ends scene, and change level.
    void StartScene()
    {
		FadeToClear();

		// Both end colours are grey shades, so the red channel shows progress; for example, t =
		// 0.95 gives r = 0.05 and finishes the fade-in.
		if (_whiteScreen.color.r < 0.1f)
		{
			_hasStarted = true;
			_whiteScreen.color = Color.black;
			sceneStarting = false;
            _timeElapsed = 0.0f;
		}
    }

    public void EndScene()
    {
		// The renderer is enabled on every ending frame so the fade is visible even if it had been
		// disabled.
		_whiteScreen.enabled = true;
		FadeToBlack();

		// r reaches 0.9 when t is 0.9, about 0.45 s after the timer restarted.
		if (_whiteScreen.color.r >= 0.9f)
		{
			_hasEnded = true;
			_whiteScreen.color = Color.white;
			sceneEnding = false;
            _timeElapsed = 0.0f;
            GlobalObject.Instance.score = 0;
            // The current level is marked complete before LoadNextLevel changes currentLevelID.
            GlobalObject.Instance.levelCompletion[GlobalObject.Instance.currentLevelID] = true;
			LoadNextLevel();
		}
    }

	public void LoadNextLevel()
	{
		// Increments first, so the name checked belongs to the following level; levels[id][0]
		// gives that name.
		GlobalObject.Instance.currentLevelID++;
		string levelName = GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][0].ToString();

		// Each named level below loads only when its state array has no true entry; otherwise it
		// is skipped by recursing to the next index. An empty array counts as completed, so that
		// level loads.
		if (levelName == "Balloon")
		{
			bool levelCompleted = true;
			
			foreach (bool item in GlobalObject.Instance.ballonState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}
			
			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				LoadNextLevel();
			}
		}
		else if (levelName == "Rose")
		{
			bool levelCompleted = true;
			
			foreach (bool item in GlobalObject.Instance.flowerState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}
			
			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				LoadNextLevel();
			}
		}
		else if (levelName == "Milk")
		{
			bool levelCompleted = true;
			
			foreach (bool item in GlobalObject.Instance.milkState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}
			
			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				LoadNextLevel();
			}
		}
		else if (levelName == "Callendar")
		{
			bool levelCompleted = true;

			foreach (bool item in GlobalObject.Instance.markerState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}

			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				LoadNextLevel();
			}
		}
		else if (levelName == "Crane")
		{
			bool levelCompleted = true;
			
			foreach (bool item in GlobalObject.Instance.craneState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}
			
			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				LoadNextLevel();
			}
		}
		else if (levelName == "Letter")
		{
			bool levelCompleted = true;
			
			foreach (bool item in GlobalObject.Instance.letterState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}
			
			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				LoadNextLevel();
			}
		}
		else if (levelName == "DrawStars")
		{
			bool levelCompleted = true;
			
			foreach (bool item in GlobalObject.Instance.coinState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}
			
			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				// Skipping DrawStars jumps five extra indices, and the recursive call adds one
				// more, so from index n the next check is n + 6.
				GlobalObject.Instance.currentLevelID += 5;
				LoadNextLevel();
			}
		}
		else if (levelName == "RainSnow")
		{
			bool levelCompleted = true;
			
			foreach (bool item in GlobalObject.Instance.umbrellaState)
			{
				if (item == true)
				{
					levelCompleted = false;
					break;
				}
			}
			
			if (levelCompleted)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				// Skipping RainSnow adds two here plus one in the recursive call, so the next
				// check is at n + 3.
				GlobalObject.Instance.currentLevelID += 2;
				LoadNextLevel();
			}
		}
		else if (levelName == "Picture")
		{
			// The reverse of the other checks: Picture loads only when at least four entries are
			// true, and is skipped otherwise.
			int count = 0;
			
			foreach (bool item in GlobalObject.Instance.pictureState)
			{
				if (item == true)
				{
					count++;
				}
			}
			
			if (count >= 4)
			{
				GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
			}
			else
			{
				LoadNextLevel();
			}
		}
		else
		{
			// Any other level name loads directly, which ends the recursion.
			GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
		}
	}

	// Flashes screen using coroutine.
    IEnumerator Flash()
    {
		// Shows white, then lerps to black over fadeDuration using its own local timer,
		// independent of the Update fades.
		_whiteScreen.enabled = true;
        _whiteScreen.color = Color.white;
        float timeElapsed = 0.0f;
		while (timeElapsed < fadeDuration)
		{
			float t = timeElapsed / fadeDuration;
			_whiteScreen.color = Color.Lerp(Color.white, Color.black, t);
			timeElapsed += Time.deltaTime;
			yield return false;
		}

        // Snaps to exactly black, because the last frame's t is still below 1.
        _whiteScreen.color = Color.black;
    }

	// Called when scene needs to be flashed.
    public void flashScreen()
    {
        // Each call starts another Flash; overlapping flashes all write the same colour.
        StartCoroutine(Flash());
    }

    void OnGUI()
    {
    }
}
