/*
 * Shows one of two random drawings, and only the Marker on _maker can react to taps. Start records
 * the global elapsed time and level id for the drawing, sets drawState[0] if it is unset, and
 * passes it to the Animator as "DrawId". Update passes each accepted tap to
 * Marker.doMarkerIfNeeded; if that returns false, or the marker is inactive, the scene shakes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawDrag : MonoBehaviour {
    [SerializeField]
    private GameObject _maker;

    [SerializeField]
    private GameObject _canvas;

    // Use this for initialization
    private void Start()
    {
        // Records in shared state when, and in which level, this drawing was shown.
        GlobalObject.Instance.timeStampForDraw = GlobalObject.Instance.timeElapsed;
        GlobalObject.Instance.levelIDForDraw = GlobalObject.Instance.currentLevelID;

        // A 50/50 pick of 0 or 1, made only while the slot is -1. Drag0 reads this slot to decide
        // which button is correct.
        if (GlobalObject.Instance.drawState[0] == -1)
        {
            var r = Random.value;
            if ( r < 0.5f)
            {
                GlobalObject.Instance.drawState[0] = 0;
            }
            else
            {
                GlobalObject.Instance.drawState[0] = 1;
            }
        }

        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[0]);
    }

    // Update is called once per frame
    private void Update () {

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

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_maker.activeSelf)
            {
                // True means the marker used the tap, so the miss shake is skipped.
                if (_maker.GetComponent<Marker>().doMarkerIfNeeded(tapPos))
                {
                    return;
                }
            }

            GlobalObject.Instance.shake(gameObject);
        }
    }
}
