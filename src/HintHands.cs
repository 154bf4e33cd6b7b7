/*
 * Sets the animator's DrawId from drawState[6], the slot Hands uses as its target.
 */
using UnityEngine;

public class HintHands : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
	    gameObject.GetComponent<Animator>().SetInteger("DrawId",GlobalObject.Instance.drawState[6]);
    }

}
