/*
 * Counts taps in a scene with nothing to hit. On mobile each new first touch counts, and elsewhere
 * each left-click; either one raises the global tap count, shows it on the canvas and shakes this
 * object. Taps made while a shake is running are ignored.
 */
using UnityEngine;

public class EmptyScene : MonoBehaviour {

	[SerializeField]
	GameObject _canvas;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

		// 觸碰點獲得
		Vector3 pos3D = Vector3.zero;
		bool getPoint = false;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (Input.touchCount > 0) {
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					pos3D = Input.touches[0].position;
					getPoint = true;
				}
			}
		}
		else {
			if (Input.GetMouseButtonDown(0)) {
				pos3D = Input.mousePosition;
				getPoint = true;
			}
		}

		// Unlike the game scenes, this check does not test for UI under the pointer.
		if (!GlobalObject.Instance.isShaking && getPoint) {
			// 更新點擊數
			_canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
			GlobalObject.Instance.shake(this.gameObject);
		}
	}

}
