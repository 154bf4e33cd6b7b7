using UnityEngine;

/// <summary>
/// Replays the remembered drawing stored in drawState slot 4.
/// </summary>
public class HintWash : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

		gameObject.GetComponent<Animator>().SetInteger("DrawId",GlobalObject.Instance.drawState[4]);
	}
}
