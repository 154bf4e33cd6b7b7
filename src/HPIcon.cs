/*
 * Shows hp as "X " plus the number in a UI Text that is rewritten every frame. FadeOut fades that
 * text and an Image to clear over a given number of seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HPIcon : MonoBehaviour
{
  [SerializeField]
  private GameObject	_text;
  [SerializeField]
  private GameObject	_image;

  // Use this for initialization
  void Start ()
  {
    _text.GetComponent <Text> ().text = "X " + GlobalObject.Instance.hp.ToString ();
  }

  // Update is called once per frame
  void Update ()
  {
    // The per-frame refresh lets hp changes made elsewhere, such as by HPBonus, appear on the next
    // frame.
    _text.GetComponent <Text> ().text = "X " + GlobalObject.Instance.hp.ToString ();
  }

  public void	FadeOut (float duration)
  {
    StartCoroutine (coFadeOut (duration));
  }

  IEnumerator coFadeOut (float duration)
  {
    float	timeElapsed = 0;
    Color	originTextColor = _text.GetComponent <Text> ().color;
    Color	originImageColor = _image.GetComponent <Image> ().color;
    while (timeElapsed < duration)
    {
      float	p = timeElapsed / duration;
      _text.GetComponent <Text> ().color = Color.Lerp (originTextColor, Color.clear, p);
      _image.GetComponent <Image> ().color = Color.Lerp (originImageColor, Color.clear, p);
      timeElapsed += Time.deltaTime;
      yield return false;
    }
    // A duration of zero or less skips the loop and jumps straight to clear.
    _text.GetComponent <Text> ().color = Color.clear;
    _image.GetComponent <Image> ().color = Color.clear;
  }
}
