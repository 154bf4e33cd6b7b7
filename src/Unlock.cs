/*
 * Flashes a sprite once by raising its alpha from 0 to 1 over half of duration and back to 0 over
 * the other half, then deactivates the object. The sprite starts transparent and runs itself from
 * Start when startOnAwake is set.
 */
using UnityEngine;
using System.Collections;

public class Unlock : MonoBehaviour
{
  /// <summary>
  /// Once set, this flag is never reset, so each component flashes at most once.
  /// </summary>
  private bool	_showOnce;
  public float	duration = 1;
  public float	delayTime = 0;
  public bool	startOnAwake = false;

  // Use this for initialization
  void Start ()
  {
    var c = gameObject.GetComponent <SpriteRenderer> ().color;
    gameObject.GetComponent <SpriteRenderer> ().color = new Color (c.r, c.g, c.b, 0);
    if (startOnAwake)
      showOnce ();
  }

  // Update is called once per frame
  void Update ()
  {
	
  }

  public void	showOnce ()
  {
    if (!_showOnce)
    {
      _showOnce = true;
      StartCoroutine (coShow ());
    }
	}

  IEnumerator	coShow ()
  {
    float	timeElapsed = 0;

    gameObject.SetActive (true);

    var	c0 = gameObject.GetComponent <SpriteRenderer> ().color;
    while (timeElapsed < duration * 0.5f)
    {
      // With duration 1, 0.25 s into the first half gives p = 0.5 and alpha 0.5; the colour
      // channels stay those of c0.
      float	p = (timeElapsed / (duration * 0.5f));
      gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (new Color (c0.r, c0.g, c0.b, 0), new Color (c0.r, c0.g, c0.b, 1), p);
      timeElapsed += Time.deltaTime;
      yield return false;
    }

    timeElapsed = 0;
    while (timeElapsed < duration * 0.5f)
    {
      float	p = (timeElapsed / (duration * 0.5f));
      gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (new Color (c0.r, c0.g, c0.b, 1), new Color (c0.r, c0.g, c0.b, 0), p);
      timeElapsed += Time.deltaTime;
      yield return false;
    }

    gameObject.SetActive (false);
  }
}
