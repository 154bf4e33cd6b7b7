/*
 * Shows one of two random hand drawings and shakes on every accepted tap. Start records the global
 * elapsed time and current level id for the drawing, sets drawState[6] if it is still -1, and
 * passes it to the Animator as "DrawId".
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawHands : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;

    // Use this for initialization
    private void Start()
    {
        GlobalObject.Instance.timeStampForDraw = GlobalObject.Instance.timeElapsed;
        GlobalObject.Instance.levelIDForDraw = GlobalObject.Instance.currentLevelID;

        if (GlobalObject.Instance.drawState[6] == -1)
        {
            // Integer Range excludes 2, so the choice is 0 or 1 with equal chance.
            var r = Random.Range(0, 2);
                GlobalObject.Instance.drawState[6] = r;
        }

        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[6]);
    }

    // Update is called once per frame
    private void Update()
    {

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

        // Taps over UI or during a shake are ignored. Nothing here can be hit, so every other tap
        // is counted and shakes.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
