/*
 * Pulses a sprite between minColor and maxColor from a coroutine launched in Start. After
 * delayDuration, each cycle fades in over fadeInDuration, holds for keepDuration, fades out over
 * fadeOutDuration and waits sleepDuration. A loopCount of 0 repeats forever; a positive count runs
 * that many cycles.
 */
using UnityEngine;
using System.Collections;

public class FlashLight : MonoBehaviour
{
  public int	loopCount = 0;
  public float	delayDuration = 0;
  public float	keepDuration = 0;
  public float	sleepDuration = 0;
  public float	fadeInDuration = 1.0f;
  public float	fadeOutDuration = 1.0f;
  public Color	maxColor = Color.white;
  public Color	minColor = Color.clear;

  void Start ()
  {
    // The sprite stays fully transparent during the initial delay, whatever minColor is.
    gameObject.GetComponent <SpriteRenderer> ().color = Color.clear;
    StartCoroutine (coFlash ());
  }
	
  // Update is called once per frame
  void Update ()
  {
  }

  IEnumerator	coFlash ()
  {
    yield return new WaitForSeconds (delayDuration);
    // A negative loopCount runs no cycles, so the sprite stays transparent.
    if (loopCount == 0)
    {
      while (true)
      {
        float	timeElapsed = 0;
        while (timeElapsed < fadeInDuration)
        {
          // Time advances before t is computed, so the last frame of a fade has t of at least 1.
          // Color.Lerp clamps that, so the fade lands exactly on the target colour.
          timeElapsed += Time.deltaTime;
          var t = timeElapsed / fadeInDuration;
          gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (minColor, maxColor, t);
          yield return false;
        }
        yield return new WaitForSeconds (keepDuration);
        timeElapsed = 0;
        while (timeElapsed < fadeOutDuration)
        {
          timeElapsed += Time.deltaTime;
          var t = timeElapsed / fadeOutDuration;
          gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (maxColor, minColor, t);
          yield return false;
        }
        yield return new WaitForSeconds (sleepDuration);
        // One more frame passes before the next cycle begins.
        yield return false;
      }
    }
    else
    {
      for (int i=0; i<loopCount; ++i)
      {
        float	timeElapsed = 0;
        while (timeElapsed < fadeInDuration)
        {
          timeElapsed += Time.deltaTime;
          var t = timeElapsed / fadeInDuration;
          gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (minColor, maxColor, t);
          yield return false;
        }
        yield return new WaitForSeconds (keepDuration);
        timeElapsed = 0;
        while (timeElapsed < fadeOutDuration)
        {
          timeElapsed += Time.deltaTime;
          var t = timeElapsed / fadeOutDuration;
          gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (maxColor, minColor, t);
          yield return false;
        }
        yield return new WaitForSeconds (sleepDuration);
        yield return false;
      }
    }
  }
}
