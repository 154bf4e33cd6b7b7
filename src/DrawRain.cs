/*
 * Shows one of three random rain drawings and has no tap target. Start records the shared drawing
 * time and level id, picks drawState[1] once while it is -1, and passes it to the Animator as
 * "DrawId". Update counts each accepted tap and shakes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawRain : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;

    // Use this for initialization
    private void Start()
    {
        GlobalObject.Instance.timeStampForDraw = GlobalObject.Instance.timeElapsed;
        GlobalObject.Instance.levelIDForDraw = GlobalObject.Instance.currentLevelID;

        // A value other than -1 is reused, so the drawing is not picked again.
        if (GlobalObject.Instance.drawState[1] == -1)
        {
            var r = Random.value;
            
            // The cut-offs split the choice into rough thirds: below 0.33 gives 0, below 0.66
            // gives 1, and the remaining 34% gives 2.
            if ( r < 0.33f)
            {
                GlobalObject.Instance.drawState[1] = 0;
            }
            else if ( r < 0.66f)
            {
                GlobalObject.Instance.drawState[1] = 1;
            }
            else
            {
                GlobalObject.Instance.drawState[1] = 2;
            }
        }

        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[1]);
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

        // Every accepted tap counts as a miss.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
