using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ends the round with type 0 after 2 s on screen.
/// </summary>
public class HintWork0 : MonoBehaviour
{

    // Use this for initialization
    void Start ()
	{
		StartCoroutine(DelayShow());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator DelayShow()
	{
		yield return new WaitForSeconds(2.0f);

		GlobalObject.Instance.GameOverWithType(0);
	}
}
