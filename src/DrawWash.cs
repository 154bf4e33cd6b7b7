/*
 * Shows one of six drawings through the Animator's DrawId and treats every tap outside UI as a
 * miss that shakes the scene. Start stores GlobalObject's elapsed time and level in
 * timeStampForDraw and levelIDForDraw, and keeps the drawing choice in drawState[4].
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class DrawWash : MonoBehaviour {
    [SerializeField]
    private GameObject _canvas;

	void Start () {
        GlobalObject.Instance.timeStampForDraw = GlobalObject.Instance.timeElapsed;
        GlobalObject.Instance.levelIDForDraw = GlobalObject.Instance.currentLevelID;

        // -1 means no drawing has been chosen yet. Random.Range(0, 6) gives 0..5, and once stored
        // the same DrawId is reused whenever this scene starts with that state.
        if (GlobalObject.Instance.drawState[4] == -1)
        {
            var id = Random.Range(0, 6);
            GlobalObject.Instance.drawState[4] = id;
        }

        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[4]);
	}
	
	void Update () {
        Vector3 mousePos = Vector3.zero;
        bool hit = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount >  0)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mousePos = Input.touches[0].position;
                    hit = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = Input.mousePosition;
                hit = true;
            }
        }

        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            if (!GlobalObject.Instance.isShaking)
            {
                if (hit)
                {
                    _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
                    // No tap is correct here: each counted tap raises the tap counter and then
                    // shakes the scene.
                    GlobalObject.Instance.shake(this.gameObject);
                }
            }
        }
	}   
}
