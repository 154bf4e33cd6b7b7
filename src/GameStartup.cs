/*
 * Shows the startup splash, then loads the first scene. On channel 0 the logo depends on the
 * system language: Chinese gets the Chinese logo for 2 seconds followed by the warning for 3, and
 * any other language gets only the English logo for 2 seconds. All other channels always show the
 * Chinese logo and the warning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStartup : MonoBehaviour
{
    public GameObject Logo_cn, Logo_en, Warning;

    // Use this for initialization
    void Start()
    {
        this.StartCoroutine(coShowWarning());
    }

    private IEnumerator coShowWarning()
    {
        if (GlobalObject.Instance.GetChannelId() == 0)
        {
            SystemLanguage lang = Application.systemLanguage;
            if (lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified)
            {
                this.Logo_cn.SetActive(true);
                this.Logo_en.SetActive(false);
                yield return new WaitForSeconds(2);
                this.Warning.SetActive(true);
                this.Logo_cn.SetActive(false);
                this.Logo_en.SetActive(false);
                yield return new WaitForSeconds(3);
            }
            else
            {
                this.Logo_cn.SetActive(false);
                this.Logo_en.SetActive(true);
                yield return new WaitForSeconds(2);
            }
        }
        else
        {

            this.Logo_cn.SetActive(true);
            this.Logo_en.SetActive(false);
            yield return new WaitForSeconds(2);
            this.Warning.SetActive(true);
            this.Logo_cn.SetActive(false);
            this.Logo_en.SetActive(false);
            yield return new WaitForSeconds(3);
        }

        // Resets to level 0 and loads the scene named by that level's first entry.
        GlobalObject.Instance.currentLevelID = 0;
        string levelName = GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][0].ToString();
        SceneManager.LoadScene(levelName);
    }
}
