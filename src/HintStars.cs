using UnityEngine;

/// <summary>
/// Replays the remembered drawing stored in drawState slot 3.
/// </summary>
public class HintStars : MonoBehaviour
{
	// Use this for initialization
	void Start () {

		gameObject.GetComponent<Animator>().SetInteger("DrawId",GlobalObject.Instance.drawState[3]);
	}
}
