/*
 * Shows or hides a collectible from its craneState entry and polls input itself each frame. A
 * fresh tap or click, ignored while isShaking is set, is tested against the object; a hit plays a
 * bonus effect, clears every craneState entry and fades the sprite out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crane : MonoBehaviour
{
  public	 int	Id;

  // Use this for initialization
  void Start ()
  {
    gameObject.SetActive (GlobalObject.Instance.craneState[Id]);
  }

  // Update is called once per frame
  void Update ()
  {
    Vector3	clickPos = Vector3.zero;
    bool	bPress = false;
      
    // On Android and iPhone, only the first touch in its Began phase counts; on other platforms, a
    // left mouse press in this frame does.
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
    {
      if (Input.touchCount > 0)
      {
        //判断单手触摸 
        Touch	touch = Input.GetTouch (0);
        // Handle finger movements based on TouchPhase
        if (touch.phase == TouchPhase.Began)
        {
          clickPos = Input.touches [0].position;
          bPress = true;
        }
      }
    }
    else if (Input.GetMouseButtonDown (0))
    {
      clickPos = Input.mousePosition;
      bPress = true;
    }

    if (!GlobalObject.Instance.isShaking && bPress)
    {
      doCraneIfNeeded (clickPos);
    }
  }

  public bool doCraneIfNeeded (Vector3 touchPos)
  {
    // Returns false when the object is already hidden or the touch misses; Update ignores the
    // result.
    if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch (gameObject, touchPos))
    {
      GlobalObject.Instance.PlayEffect ("Bonus");
      gameObject.GetComponent <BoxCollider> ().enabled = false;
      for (var i = 0; i < GlobalObject.Instance.craneState.Count; ++i)
      {
        GlobalObject.Instance.craneState[i] = false;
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
      // t is computed before time advances, so the loop never reaches t = 1; the line after the
      // loop sets the final clear colour.
      var	t = timeElapsed / duration;
      gameObject.GetComponent <SpriteRenderer> ().color = Color.Lerp (Color.white, Color.clear, t);
      timeElapsed += Time.deltaTime;
      yield return false;
    }
    gameObject.GetComponent <SpriteRenderer> ().color = Color.clear;
  }
}
