using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ends the round with game-over type 0 after a fixed 2 s display.
/// </summary>
public class HintLetter : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DelayShow());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(2.0f);

        GlobalObject.Instance.GameOverWithType(0);
    }
}
