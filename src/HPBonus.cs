/*
 * Shows a bonus once from its hpBonusState entry and clears only that entry. A touch hit plays a
 * bonus effect, adds one to hp and fades the icon child out over 0.25 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HPBonus : MonoBehaviour
{
  public GameObject	bg;
  public GameObject	icon;
  public int	Id;

  // Use this for initialization
  void Start ()
  {
    gameObject.SetActive (GlobalObject.Instance.hpBonusState[Id]);
    // The flag is cleared as soon as it is read, so a later Start with the same Id hides the
    // object even if it was never tapped.
    GlobalObject.Instance.hpBonusState[Id] = false;
  }

  // Update is called once per frame
  void Update ()
  {
  }

  public bool doBonusIfNeeded (Vector3 touchPos)
  {
    if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch (gameObject, touchPos))
    {
      GlobalObject.Instance.PlayEffect ("Bonus");
      gameObject.GetComponent <BoxCollider> ().enabled = false;
      GlobalObject.Instance.hp++;
      StartCoroutine (coHPBonus ());
      return true;
    }
    return false;
  }

  IEnumerator coHPBonus ()
  {
    float	timeElapsed = 0;
    float	duration = .25f;
    while (timeElapsed < duration)
    {
      float	t = timeElapsed / duration;
      icon.GetComponent <SpriteRenderer> ().color = Color.Lerp (Color.white, Color.clear, t);
      timeElapsed += Time.deltaTime;
      yield return false;
    }
    icon.GetComponent <SpriteRenderer> ().color = Color.clear;
  }
}
