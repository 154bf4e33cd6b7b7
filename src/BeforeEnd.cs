/*
 * Fades the background music from full volume to silence over two seconds when the scene starts,
 * then stops it and sets the volume back to 1. Afterwards it either marks the ending and starts
 * the scene fade-out, or ends the game with type 1, depending on the global completion flag.
 */
using UnityEngine;
using System.Collections;

public class BeforeEnd : MonoBehaviour  {


	// Use this for initialization
	void Start () {
        StartCoroutine(BGMFadeout());
	}

	// Update is called once per frame
	void Update () {
    
	}

    IEnumerator BGMFadeout() {
        float duration = 2.0f;
        float timeElapsed = 0.0f;
        while (timeElapsed < duration) {
            // At 0.5 s the ratio is 0.25, so the volume is set to 0.75.
            float ratio = timeElapsed / duration;

            GlobalObject.Instance.SetBGMVolume(1 - ratio);

            timeElapsed += Time.deltaTime;
            yield return false;
        }
        GlobalObject.Instance.StopBGM();
        GlobalObject.Instance.SetBGMVolume(1);

		if (GlobalObject.Instance.getIsCompleted()) {
            GlobalObject.Instance.isTheEnd = true;
            GetComponent<SceneFadeInOut>().sceneEnding = true;
        }
		else {
			GlobalObject.Instance.GameOverWithType (1);
		}
    }


}
