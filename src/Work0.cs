/*
 * Routes taps in a scene that holds several tappable items, with no timer and no check for taps
 * over UI. Start sets flag 0 in GlobalObject.pictureState. Each new tap that arrives while no
 * shake is running increments the global tap count. The tap then goes to the HP bonus, marker,
 * flower, crane, milk and letter in that order. The first active item whose handler returns true
 * consumes it, and if none does, the scene shakes.
 */
using UnityEngine;

public class Work0 : MonoBehaviour
{
    [SerializeField] private GameObject _hpBonus;
    [SerializeField] private GameObject _prefabMarker;
    [SerializeField] private GameObject _prefabCrane;
    [SerializeField] private GameObject _prefabMilk;
    [SerializeField] private GameObject _prefabFlower;
    [SerializeField] private GameObject _prefabLetter;
    [SerializeField] private GameObject _work0;
    

    [SerializeField] private GameObject _canvas;


    // Start is called before the first frame update
    void Start()
    {
        GlobalObject.Instance.pictureState[0] = true;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = Vector3.zero;

        bool isInput = false;
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                //Began
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    pos = Input.touches[0].position;
                    isInput = true;
                }
            }
        }
        else
        {
            //Began
            if (Input.GetMouseButtonDown(0))
            {
                pos = Input.mousePosition;
                isInput = true;
            }
        }

        if (!GlobalObject.Instance.isShaking && isInput)
        {
            GameButtons gb = _canvas.GetComponent<GameButtons>();
            gb.UpdateTap(++GlobalObject.Instance.tap);

            // Only the HP bonus is checked for null, so every other item field must be assigned in
            // the scene.
            if (_hpBonus != null)
            {
                if (_hpBonus.activeSelf)
                {
                    if (_hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(pos))
                    {
                        return;
                    }
                }
            }
            // The order of these checks decides which item wins when several could claim the same
            // tap position.
            if (_prefabMarker.activeSelf)
            {
                if (_prefabMarker.GetComponent<Marker>().doMarkerIfNeeded(pos))
                {
                    return;
                }
            }

            if (_prefabFlower.activeSelf)
            {
                if (_prefabFlower.GetComponent<Flower>().doFlowerIfNeeded(pos))
                {
                    return;
                }
            }

            if (_prefabCrane.activeSelf)
            {
                if (_prefabCrane.GetComponent<Crane>().doCraneIfNeeded(pos))
                {
                    return;
                }
            }

            if (_prefabMilk.activeSelf)
            {
                if (_prefabMilk.GetComponent<Milk>().doMilkIfNeeded(pos))
                {
                    return;
                }
            }

            if (_prefabLetter.activeSelf)
            {
                if (_prefabLetter.GetComponent<Letter>().doLetterIfNeeded(pos))
                {
                    return;
                }
            }
            // Reached only when every active item declined the tap.
            GlobalObject.Instance.shake(this.gameObject);

        }


    }
}
