/*
 * Shows the generated hint one comma-separated piece at a time, fading between pieces. Afterwards
 * it adds one HP and reports game over: type 1 if the current level's name is "BeforeEnd", type 0
 * otherwise. Finally it marks the hint as shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Hint : MonoBehaviour
{

    [SerializeField] private GameObject _text;
    String[] textArray;
    
	void Start ()
	{
        _text.GetComponent<TextMesh>().text = GlobalObject.Instance.generateHint();

        // StartCoroutine runs the coroutine up to its first yield before returning, so the first
        // piece replaces the full string within the same frame.
        textArray = _text.GetComponent<TextMesh>().text.Split(new[] {','});

        StartCoroutine(showText());
    }

    void Update()
    {
	    
    }

    IEnumerator showText()
    {
	    
        for (int i = 0; i < textArray.Length; ++i)
        {
	        
        	
            _text.GetComponent<TextMesh>().text = textArray[i];
            // The first piece appears without a fade-in and the last piece stays without a
            // fade-out. With "a,b,c", only b and c fade in, and only a and b fade out.
            if (i != 0)
            {
                float timeElapsed = 0;
	            float duration = 0.25f;
                while (timeElapsed < duration)
                {
                    
                    var p = timeElapsed / duration;
                    _text.GetComponent<TextMesh>().color = Color.Lerp(Color.clear, Color.black, p);
	                timeElapsed += Time.deltaTime;
	                // Yielding a plain value waits one frame, so each fade lasts about 0.25 s of
	                // accumulated frame time.
	                yield return false;
                }
            }
            yield return new WaitForSeconds(2.0f);
	        
            if (i != textArray.Length - 1)
            {
                float timeElapsed = 0;
                float duration = 0.25f;
                while (timeElapsed < duration)
                {
                    var p = timeElapsed / duration;
                    _text.GetComponent<TextMesh>().color = Color.Lerp(Color.black, Color.clear, p);
                    timeElapsed += Time.deltaTime;
                    yield return false;
                }
            }
        }
        
        GlobalObject.Instance.hp++;
	    
	    // Element 0 of the current level's entry is cast to a String and used as the level name.
	    String LevelName = (String) GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][0];
	    
	    if ( LevelName == "BeforeEnd")
	    {
		    GlobalObject.Instance.GameOverWithType(1);
	    }
	    else
	    {
		    GlobalObject.Instance.GameOverWithType(0);
	    }

	    GlobalObject.Instance.hintHasShown = true;
    }

  
}
