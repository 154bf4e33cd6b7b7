/*
 * Shows a level's closing text. Start picks the localized string Text.Text0 to Text.Text8 by the
 * current level's value, splits it at commas, starts showText, and writes the completion
 * percentage to a text mesh. showText displays each piece in turn (fade in, one-second hold, fade
 * out), then sets the Animator's FadeOut flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

public class SceneText : MonoBehaviour
{
    [SerializeField]
    private GameObject _poetry;

    [SerializeField]
    private GameObject _completion;

    [SerializeField]
    private GameObject _timeLeft;        // 时间逐渐消失
    
    private string[] _textArray;

    // Use this for initialization
    void Start () {
        // Uses the same level entry as the other scenes; values outside 0 to 8 fall back to a
        // fixed Chinese phrase.
        int currentLevel = (int)GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][2];
        string value = null;
        switch(currentLevel)
        {
            case 0:
                value = LanguageManager.Instance.GetTextValue("Text.Text0");
                break;
            case 1:
                value = LanguageManager.Instance.GetTextValue("Text.Text1");
                break;
            case 2:
                value = LanguageManager.Instance.GetTextValue("Text.Text2");
                break;
            case 3:
                value = LanguageManager.Instance.GetTextValue("Text.Text3");
                break;
            case 4:
                value = LanguageManager.Instance.GetTextValue("Text.Text4");
                break;
            case 5:
                value = LanguageManager.Instance.GetTextValue("Text.Text5");
                break;
            case 6:
                value = LanguageManager.Instance.GetTextValue("Text.Text6");
                break;
            case 7:
                value = LanguageManager.Instance.GetTextValue("Text.Text7");
                break;
            case 8:
                value = LanguageManager.Instance.GetTextValue("Text.Text8");
                break;
            default:
                value = "故事里的秘密";
                break;
        }
        // Each comma-separated part becomes one screen; a string with no commas gives a single
        // part.
        _textArray = value.Split(',');
        StartCoroutine(showText());

        // The completion fraction is multiplied by 100 and truncated toward zero, so 0.876 shows
        // as 87%.
        _completion.GetComponent<TextMesh>().text = LanguageManager.Instance.GetTextValue("Completion") + " ： " + ((int)(GlobalObject.Instance.getCompletion() * 100)).ToString() + "%";
    }

    // Update is called once per frame
    void Update () {
		
	}

    IEnumerator showText()
    {
        for (int i = 0; i < _textArray.Length; i++)
        {
            _poetry.GetComponent<TextMesh>().text = _textArray[i];
            // The first piece skips the fade-in, so it appears in whatever color the text mesh
            // already has.
            if (i != 0)
            {
                float timeElapsed = 0.0f;
                float duration = 1.0f;
                while (timeElapsed < duration)
                { 
                    // Blends linearly from clear to black over one second of frame time.
                    float p = timeElapsed / duration;
                    _poetry.GetComponent<TextMesh>().color = Color.Lerp(Color.clear, Color.black, p);
                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
            yield return new WaitForSeconds(1.0f);
            // The last piece gets no fade-out and stays visible when the Animator fade begins.
            if (i != _textArray.Length - 1)
            {
                float timeElapsed = 0.0f;
                float duration = 1.0f;
                while (timeElapsed < duration)
                {
                    float p = timeElapsed / duration;
                    _poetry.GetComponent<TextMesh>().color = Color.Lerp(Color.black, Color.clear, p);
                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
        }
        // Reached after all pieces have run; each middle piece takes about 3 s (1 s in, 1 s hold,
        // 1 s out).
        gameObject.GetComponent<Animator>().SetBool("FadeOut", true);
    }

}
