/*
 * Sets the animator's DrawId from drawState[1] when the object starts.
 */
using UnityEngine;

public class HintRain : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
	    gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[1]);
    }

}
