/*
 * Resets the global score, shows the localized closing text and asks ComputeScore to compute. When
 * OnScoreComputed runs, it fades the text in, sets the Animator's Share flag and shows a
 * screen-wide button whose click sets GoHome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class End : MonoBehaviour {

    [SerializeField]
    Text _theEnd;

    public Button screenButton;
    UnityEngine.Events.UnityAction screenButtonAction;

    // Use this for initialization
    void Start () {
        GlobalObject.Instance.score = 0;

        _theEnd.text = LanguageManager.Instance.GetTextValue("TheEnd");

        gameObject.GetComponent<ComputeScore>().Compute(true);

        // The listener is attached here, but the button is only activated once the fade-in ends.
        screenButtonAction = delegate {
            gameObject.GetComponent<Animator>().SetBool("GoHome", true);
        };
        screenButton.onClick.AddListener(screenButtonAction);
    }

    // Update is called once per frame
    void Update () {

    }

    public void OnScoreComputed() {
        Debug.Log("OnScoreComputed( ) Called");

        StartCoroutine(coGameOverFadeIn());
    }

    IEnumerator coGameOverFadeIn() {
        Color color = new Color(0, 0, 0, 0.5f);
        float timeElapsed = 0.0f;
        float duration = 1.0f;
        while (timeElapsed < duration) {
            float ratio = timeElapsed / duration;
            // Goes from fully transparent to half-transparent black over one second; at 0.5 s the
            // alpha is 0.25.
            _theEnd.color = Color.Lerp(Color.clear, color, ratio);
            timeElapsed += Time.deltaTime;
            yield return false;
        }
        // Share is set only after the loop, so that animation waits for the fade to finish.
        gameObject.GetComponent<Animator>().SetBool("Share", true);
        screenButton.gameObject.SetActive(true);

    }

}
