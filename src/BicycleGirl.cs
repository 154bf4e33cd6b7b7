/*
 * Ends the game through GameOverWithType(0) on any physics collision.
 */
using UnityEngine;

public class BicycleGirl : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnCollisionEnter(Collision collision)
	{
        GlobalObject.Instance.GameOverWithType(0);
	}
}
