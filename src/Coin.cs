/*
 * Hides or shows a collectible from its coinState entry at Start. A touch that hits it while it is
 * active plays the bonus effect, sets all coinState entries to false and fades the sprite out over
 * a quarter second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
  public	 int	Id;

  // Use this for initialization
  void Start ()
  {
    gameObject.SetActive (GlobalObject.Instance.coinState[Id]);
  }

  // Update is called once per frame
  void Update ()
  {
  }

  public bool doCoinIfNeeded (Vector3 touchPos)
  {
    if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch (gameObject, touchPos))
    {
      GlobalObject.Instance.PlayEffect ("Bonus");
      gameObject.GetComponent <BoxCollider> ().enabled = false;
      // Every entry goes false, not just this Id, so coins started afterwards all stay hidden.
      for (var i = 0; i < GlobalObject.Instance.coinState.Count; ++i)
      {
        GlobalObject.Instance.coinState[i] = false;
      }
      StartCoroutine (coFadeOut ());
      return true;
    }
    return false;
  }

  IEnumerator coFadeOut ()
  {
    float	timeElapsed = 0;
    float	duration = .25f;
    while (timeElapsed < duration)
    {
      // The fade is linear: at 0.125 s, t is 0.5 and the sprite is half transparent.
      var	t = timeElapsed / duration;
      gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (Color.white, Color.clear, t);
      timeElapsed += Time.deltaTime;
      yield return false;
    }
    gameObject.GetComponent <SpriteRenderer> ().color = Color.clear;
  }
}
