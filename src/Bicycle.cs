using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Tapping the bicycle flips its sideways drift, while each tap also speeds it down the road;
/// reaching z below 0 ends the scene.
/// </summary>
public class Bicycle : MonoBehaviour
{
	[SerializeField]
	private GameObject _bicycle;			// Bicycle instance.
	[SerializeField]
	private GameObject _prefabTreeLeft;		// The tree that is on the left side of the road.
	[SerializeField]
	private GameObject _prefabTreeRight;	// The tree that is on the right side of the road.
	[SerializeField]
	private GameObject _canvas;				// Canvas instance.

	private bool _gameover;					// Whether the game is over.
	
	private float _timeElapsed;				// Timer.
	private int _tapCount;					// The number of the taps occurred.
	private float _rotate = 4.0f;			// Degree of driving forward and backward.

	public float gameDuration = 10.0f;		// gameDuration, passed to GlobalObject.

	private enum eTreeType
	{
		Left,
		Right,
	}

	void Start()
	{
		GlobalObject.Instance.gameDuration = gameDuration;
		StartCoroutine(trees());	
		StartCoroutine(coBell());
	}

	void OnDestroy()
	{
	}

	void Update()
	{
		_timeElapsed += Time.deltaTime;
		// restTime is the elapsed time, not the time left; score is gameDuration minus it, clamped
		// to 0 once the bar empties.
		float restTime = _timeElapsed;
		float barWidth = restTime / gameDuration;
		_canvas.GetComponent<GameButtons>().UpdateRestTime(gameDuration - _timeElapsed);
		if (barWidth < 1.0f)
		{
			_canvas.GetComponent<GameButtons>().UpdateProgress(1.0f - barWidth);
			GlobalObject.Instance.updateScore(gameDuration - restTime);
		}
		else
		{
			_canvas.GetComponent<GameButtons>().UpdateProgress(0);
			GlobalObject.Instance.updateScore(0);
		}

		Vector3 pos = Vector3.zero;
		bool hasTouched = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					pos = Input.touches[0].position;
					hasTouched = true;
				}
			}
		}
		else if(Input.GetMouseButtonDown(0))
		{
			pos = Input.mousePosition;
			hasTouched = true;
		}
		// Taps over UI or during a shake are ignored entirely and are not counted toward speed.
		if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && hasTouched)
		{
			_tapCount++;
			_canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
			// After the end has been reached, taps only shake the screen.
			if (_gameover)
			{
				GlobalObject.Instance.shake(gameObject);
				return;
			}
			Ray ray = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
			{
				if(hit.collider.gameObject == _bicycle)
				{
					_rotate = -_rotate;
				}
				else
					GlobalObject.Instance.shake(gameObject);
			}
		}

		// The speed of the bicycle will accelerate according to the number of the taps.
		float factor = _tapCount/10.0f;
		factor = factor > 1.0f ? 1.0f : factor;
		// factor grows 0.1 per tap up to 1, so the sideways speed scales from _rotate to
		// 2*_rotate; after 5 taps it is 1.5*_rotate.
		float parmX = _rotate*(1.0f - factor) + 2.0f*_rotate*factor;
		// Forward speed grows 1.5 units/s per tap with no cap; with no taps the bicycle stays
		// still on z.
		_bicycle.GetComponent<Rigidbody>().velocity = new Vector3(parmX, 0, -_tapCount*1.5f);

		// If bicycle hit the tree, game over.
		if (_bicycle.transform.position.x - _prefabTreeLeft.transform.position.x < -5.0f || _prefabTreeRight.transform.position.x - _bicycle.transform.position.x < -5.0f)
		{
			// Drifting more than 5 units outside either template tree's x ends the game on every
			// frame that holds.
			GlobalObject.Instance.GameOverWithType(0);
		}
		// If bicycle reach the end of the game, end this scene.
		if (_bicycle.transform.position.z < 0 && !_gameover)
		{
			_gameover = true;
			gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
		}
	}

	IEnumerator trees()
	{
		while (true)
		{
			float duration = Random.Range(0.2f, 2.0f);
			yield return new WaitForSeconds(duration);
			int treeType = Random.Range(0, 2);
			if (treeType == 0)
			{
				StartCoroutine(tree(eTreeType.Left));
			}
			else
			{
				StartCoroutine(tree(eTreeType.Right));
			}
		}
	}
	
	IEnumerator tree(eTreeType type)
	{
		// Create an instance according to the type.
		GameObject cloneTree = null;
		if (type == eTreeType.Left)
		{
			cloneTree = Instantiate(_prefabTreeLeft, _prefabTreeLeft.transform.position, Quaternion.identity) as GameObject;
		}
		else
		{	
			cloneTree = Instantiate(_prefabTreeRight, _prefabTreeRight.transform.position, Quaternion.identity) as GameObject;
		}
		// Add a random offset.
		float rand = Random.value;
		// The offset is 2 - 4*rand, a uniform shift between -2 and +2 on x.
		cloneTree.transform.position += new Vector3(-2 * rand + 2 * (1.0f - rand), 0, 0);
		cloneTree.SetActive(true);
		// Set tree position and transparency.
		while (cloneTree.transform.position.z < 400.0f)
		{
			float length = cloneTree.transform.position.z - _bicycle.transform.position.z;
			float visibleRange = 400;
			length = length / visibleRange;
			length = length > 0 ? length : 0;
			// Distance is scaled by 400 and doubled, so trees are invisible from 200 units ahead
			// and opaque when level with the bicycle.
			float alpha = 1.0f - length*2;
			alpha = alpha > 0 ? alpha : 0;
			var color = cloneTree.GetComponent<SpriteRenderer>().color;
			cloneTree.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, alpha);
			// Moves one unit per frame, so tree speed depends on the frame rate.
			cloneTree.transform.position += new Vector3(0, 0, 1);
			yield return false;
		}
		// Remove the tree instance.
		GameObject.Destroy(cloneTree);
	}

	// Play the sound of bell.
	IEnumerator coBell()
	{
		while (true)
		{
			GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(5.0f);
			yield return false;
		}
	}
}
