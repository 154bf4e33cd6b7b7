/*
 * Runs the HP tutorial scene. Start fills the HP counter and the localized tutorial text. It shows
 * the tutorial arrow and panel only while the global tutorial flag is set, and clears that flag.
 * Each new tap made while no shake is playing raises the shared tap counter. The tap is offered
 * first to the HP bonus, then to the flower, and the scene shakes only if neither one consumes it.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GetUp2 : MonoBehaviour
{
	
	[SerializeField] private GameObject _hpBonus;
    [SerializeField] private GameObject _hpText;
    [SerializeField] private GameObject _hpTutorialText;
	[SerializeField] private GameObject _arrowBonus;
	[SerializeField] private GameObject _hpTutorial;
	[SerializeField] private GameObject _canvas;
	[SerializeField] private GameObject _prefabFlower;
	// Use this for initialization
	void Start ()
	{
        _hpText.GetComponent<Text>().text = " X " + GlobalObject.Instance.hp;
        _hpTutorialText.GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Tutorial.Text0");

		if (GlobalObject.Instance.tutorialOn)
		{
            _arrowBonus.SetActive(true);
			_hpTutorial.SetActive(true);
			// Clearing the flag here sends the next Start of this scene into the else branch,
			// unless something sets the flag again.
			GlobalObject.Instance.tutorialOn = false;
		}
		else
		{
			_hpTutorial.SetActive(false);
			gameObject.GetComponent<Animator>().SetInteger("TutorialOn", 0);
		}
	}

	void Update()
	{
		Vector3 tapPosition = Vector3.zero;
		bool hasTouch = false;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					tapPosition = Input.touches[0].position;
					hasTouch = true;
				}
				
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{ 
			tapPosition = Input.mousePosition;
			hasTouch = true;
		}

		if (!GlobalObject.Instance.isShaking && hasTouch)
		{
			// The counter goes up before the bonus checks, so a tap that collects a bonus is still
			// counted.
			_canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

			// The null check lets the scene run with no bonus assigned. A consumed bonus hides the
			// arrow and moves the animator's tutorial state on, and the return skips both the
			// flower and the shake.
			if (_hpBonus != null && _hpBonus.activeSelf 
			           && _hpBonus.GetComponent<HPBonus>().doBonusIfNeeded(tapPosition)
				)
			{
				_arrowBonus.SetActive(false);
				gameObject.GetComponent<Animator>().SetInteger("TutorialOn", 1);
				return;
			}

			if (_prefabFlower.activeSelf && _prefabFlower.GetComponent<Flower>().doFlowerIfNeeded(tapPosition))
			{
				return;
				
			}
			GlobalObject.Instance.shake(gameObject);
			
		}
	}

	void OnDragCurtain()
	{
		gameObject.GetComponent<AudioSource>().Play();
	}

    public void ShowChange()
    {
        _hpText.GetComponent<Text>().text = " X " + GlobalObject.Instance.hp;

    }
}
