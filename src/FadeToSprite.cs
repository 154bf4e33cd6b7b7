/*
 * Fades every child SpriteRenderer in, from transparent to its own colour, while game time is
 * frozen, then restores time and raises OnFadeOutEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class FadeToSprite : MonoBehaviour {
    public float duration = 1.0f;

    [System.Serializable]
    public class TriggerEvent : UnityEvent<FadeToSprite>
    {
    }

    public TriggerEvent OnFadeOutEnd;
	void Start () 
    {
	}
	
	void Update () {
	}

    public void FadeOut()
    {
        var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (var sr in sprites)
        {
            StartCoroutine(coFadeOut(sr));
        }
    }

    IEnumerator coFadeOut(SpriteRenderer sr)
    {
        float timeElapsed = 0;
        var endColor = sr.color;
        var startColor = new Color(sr.color.r, sr.color.g, sr.color.b, 0);

        sr.color = startColor;
        sr.enabled = true;
        // Time.timeScale is 0 during the fade, so progress uses unscaledDeltaTime and the pause
        // uses WaitForSecondsRealtime; scaled waits would never end.
        Time.timeScale = 0;

        while (timeElapsed < duration)
        {
            var p = timeElapsed / duration;
            sr.color = Color.Lerp(startColor, endColor, p);
            timeElapsed += Time.unscaledDeltaTime;
            yield return false;
        }

        yield return new WaitForSecondsRealtime(1.0f);

        Time.timeScale = 1;

        // Each renderer's coroutine raises the event itself, so listeners run once per child
        // sprite.
        if (OnFadeOutEnd != null)
        {
            OnFadeOutEnd.Invoke(this);
        }

    }
}
