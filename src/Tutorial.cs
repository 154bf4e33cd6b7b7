/*
 * Shows the localized tutorial text one piece at a time and then loads level 2. Start splits the
 * Tutorial.Text value on commas and starts coShowText. The coroutine fades each piece after the
 * first in from clear to black over one second, holds it for four seconds, and fades out every
 * piece except the last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    [SerializeField] private GameObject _centerText;
    private string[] _textArray;
    // Start is called before the first frame update
    void Start()
    {
        string value = LanguageManager.Instance.GetTextValue("Tutorial.Text");
        // Commas separate the pieces, so no single piece can contain a comma.
        _textArray =value.Split(',');
        
        ShowText();
    }

    private void OnDestroy()
    {

    }

    private void ShowText()
    {
        StartCoroutine("coShowText");
    }

    IEnumerator coShowText()
    {
        for (int i = 0; i < _textArray.Length; i++)
        {
            _centerText.GetComponent<TextMesh>().text = _textArray[i];
            // The first piece appears at once, in whatever colour the TextMesh already has.
            if (i != 0)
            {
                float timeElapsed = 0;
                float duration = 1f;
                while (timeElapsed < duration)
                {
                    float t = timeElapsed / duration;
                    _centerText.GetComponent<TextMesh>().color = Color.Lerp(Color.clear, Color.black, t);
                    timeElapsed += Time.deltaTime;

                    yield return null;
                }
                
                

            }

            yield return new WaitForSeconds(4.0f);

            if (i != _textArray.Length - 1)
            {
                float timeElapsed = 0;
                float duration = 1f;
                while (timeElapsed < duration)
                {
                    float t = timeElapsed / duration;
                    _centerText.GetComponent<TextMesh>().color = Color.Lerp(Color.black, Color.clear, t);
                    timeElapsed += Time.deltaTime;

                    yield return null;
                }
            }
            
        }

        // The level loads after the last piece's four-second hold, with no fade-out.
        GlobalObject.Instance.currentLevelID = 2;
        GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
    }
    
    

}
