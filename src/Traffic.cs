/*
 * Gives two cars random grey tints, then keeps this object's Animator off for a random delay
 * before letting it play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Traffic : MonoBehaviour {
    [SerializeField]
    private GameObject _car0;
	[SerializeField]
	private GameObject _car1;

    // Use this for initialization
    void Start () {
        var r = Random.value;
        // Equal red, green and blue give a grey from black (0) to white (1), fully opaque.
        _car0.GetComponent<SpriteRenderer>().color = new Color(r, r, r, 1.0f);

		var r2 = Random.value;
		_car1.GetComponent<SpriteRenderer>().color = new Color(r2, r2, r2, 1.0f);


        StartCoroutine(CoTraffic());
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private IEnumerator CoTraffic()
    {
        var r = Random.value;
        // This equals 9 - 8.9r, so the wait is 0.1 to 9 seconds; r = 0.5 gives 4.55 s.
        r = 0.1f * r + 9.0f * (1.0f - r);

        // The Animator is disabled before the wait, so the animation cannot start until the delay
        // ends.
        gameObject.GetComponent<Animator>().enabled = false;

        yield return new WaitForSeconds(r);

        gameObject.GetComponent<Animator>().enabled = true;
    }
}
