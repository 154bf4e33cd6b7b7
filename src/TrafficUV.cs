/*
 * Scrolls this mesh's texture sideways at speed units per second on a half-transparent material.
 */
using UnityEngine;

public class TrafficUV : MonoBehaviour
{
	[SerializeField]
	private float speed = 1.0f;

	// Use this for initialization
	void Start ()
	{
		// White with alpha 0.5 keeps the texture's colours and halves its opacity.
		GetComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0.5f);
	}

	// Update is called once per frame
	void Update ()
	{
		var add = speed * Time.deltaTime;
		GetComponent<MeshRenderer> ().material.mainTextureOffset += new Vector2 (add, 0.0f);

		var v = GetComponent<MeshRenderer> ().material.mainTextureOffset.x;
		// The offset returns to 0 once x passes 5; at speed 1 this happens about every 5 seconds.
		if (v > 5.0f) {
			GetComponent<MeshRenderer> ().material.mainTextureOffset = Vector2.zero;
		}
	}
}
