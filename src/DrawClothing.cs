/*
 * Shows one of four random clothing drawings and treats every tap as a miss. Start picks the
 * drawing once, stores it in drawState[5] and passes it to the Animator as "DrawId".
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawClothing : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;

    // Use this for initialization
    private void Start () {
        // -1 marks a slot that has not been chosen yet; a stored value is reused rather than drawn
        // again.
        if (GlobalObject.Instance.drawState[5] == -1)
        {
            // Integer Range(0, 4) gives 0 to 3.
            GlobalObject.Instance.drawState[5] = UnityEngine.Random.Range(0, 4);
        }

        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[5]);
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 tapPos = Vector3.zero;
        bool isTap = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    tapPos = Input.touches[0].position;
                    isTap = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                tapPos = Input.mousePosition;
                isTap = true;
            }
        }

        // This scene has no target, so every accepted tap is counted and shakes.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
