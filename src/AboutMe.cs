/*
 * Empty MonoBehaviour; its Start and Update methods do nothing.
 */
using UnityEngine;

public class AboutMe : MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{
	}
}
