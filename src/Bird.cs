using UnityEngine;

/// <summary>
/// Flag set by SceneCity when this bird is tapped; its flight coroutine then stops and destroys it.
/// </summary>
public class Bird : MonoBehaviour
{
	public bool isTouched;	// Whether the bird has been toched.

	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
