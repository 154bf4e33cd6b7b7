using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
public class score : MonoBehaviour
{
    [SerializeField] private GameObject _text;

    // Start is called before the first frame update
    void Start()
    {
        // Reads the localized "Score" label and totalScore, shown as "Score : N".
        _text.GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Score")  + " : " + GlobalObject.Instance.totalScore.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame so score changes appear immediately.
        _text.GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Score")  + " : " + GlobalObject.Instance.totalScore.ToString();
    }
}
