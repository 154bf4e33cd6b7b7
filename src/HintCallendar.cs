/*
 * Waits four seconds of game time after the scene starts, then ends the run through
 * GlobalObject.GameOverWithType(0).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class HintCallendar : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(CoShow());
    }

    private void OnDestroy()
    {
    }

    IEnumerator CoShow()
    {
        yield return new WaitForSeconds(4);
        GlobalObject.Instance.GameOverWithType(0);
    }
}
