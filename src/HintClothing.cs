using UnityEngine;

/// <summary>
/// Replays the remembered drawing stored in drawState slot 5.
/// </summary>
public class HintClothing : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[5]);
	}
	

}
