/*
 * Forwards sprite-change notifications from its own object to the Hands component in _delegate.
 */
using UnityEngine;

public class HandsCross : MonoBehaviour
{
	[SerializeField] private Hands _delegate;
	// Use this for initialization
	void Start () {
		
	}

	public void OnSpriteChanged(int id)
	{
		_delegate.OnSpriteChanged(id);
	}
}
