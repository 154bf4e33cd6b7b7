using UnityEngine;

/// <summary>
/// Replays the remembered drawing stored in drawState slot 2.
/// </summary>
public class HintTunnel : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

		gameObject.GetComponent<Animator>().SetInteger("DrawId",GlobalObject.Instance.drawState[2]);
	}
	
}
