/*
 * Shows one of three random tunnel drawings in which only the Coin on _coin can react to taps.
 * Start records the shared drawing time and level id, picks drawState[2] once while it is -1, and
 * passes it to the Animator as "DrawId". Update passes each accepted tap to Coin.doCoinIfNeeded
 * and shakes if the coin is inactive or does not use the tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawTunnel : MonoBehaviour
{
    [SerializeField]
    private GameObject _coin;

    [SerializeField]
    private GameObject _canvas;

    // Use this for initialization
    private void Start()
    {
        GlobalObject.Instance.timeStampForDraw = GlobalObject.Instance.timeElapsed;
        GlobalObject.Instance.levelIDForDraw = GlobalObject.Instance.currentLevelID;

        // A stored value other than -1 is reused rather than drawn again.
        if (GlobalObject.Instance.drawState[2] == -1)
        {
            var r = Random.value;
            // The cut-offs give 0 with 30% chance, 1 with 30% and 2 with 40%; r = 0.7 selects 2.
            if (r < 0.3f)
            {
                GlobalObject.Instance.drawState[2] = 0;
            }
            else if (r < 0.6f)
            {
                GlobalObject.Instance.drawState[2] = 1;
            }
            else 
            {
                GlobalObject.Instance.drawState[2] = 2;
            }
        }

        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[2]);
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

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (_coin.activeSelf)
            {
                // True means the coin used the tap, so the miss shake is skipped.
                if (_coin.GetComponent<Coin>().doCoinIfNeeded(tapPos))
                {
                    return;
                }
            }

            GlobalObject.Instance.shake(gameObject);
        }
    }
}
