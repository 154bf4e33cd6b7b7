using UnityEngine;

/// <summary>
/// Replays the remembered drawing stored in drawState slot 0.
/// </summary>
public class HintSceneDrag0 : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
		gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[0]);
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	
}
