/*
 * Shows one of three random star drawings and has no tap target. Start records the shared drawing
 * time and level id, picks drawState[3] once while it is -1, and passes it to the Animator as
 * "DrawId". Update counts each accepted tap and shakes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawStars : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;

    // Use this for initialization
    private void Start()
    {
        GlobalObject.Instance.timeStampForDraw = GlobalObject.Instance.timeElapsed;
        GlobalObject.Instance.levelIDForDraw = GlobalObject.Instance.currentLevelID;

        // A stored value other than -1 is reused rather than drawn again.
        if (GlobalObject.Instance.drawState[3] == -1)
        {
            var r = Random.value;
            // The cut-offs give 0 with 30% chance, 1 with 30% and 2 with 40%; for example, r =
            // 0.45 selects 1.
            if (r < 0.3f)
            {
                GlobalObject.Instance.drawState[3] = 0;
            }
            else if (r < 0.6f)
            {
                GlobalObject.Instance.drawState[3] = 1;
            }
            else
            {
                GlobalObject.Instance.drawState[3] = 2;
            }
        }

        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[3]);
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

        // Taps over UI or during a shake are skipped; every other tap counts and shakes.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
