/*
 * Drives the remove-ads panel. Start wires four buttons to handlers that play a click sound and
 * then call a GlobalObject purchase method or load HomeScene, and fills five labels from
 * SmartLocalization strings. The buy button is always hidden. On Chinese system languages Start
 * stops there; otherwise it moves the restore button and calls initPay on the current Android
 * activity, and OnDestroy calls exitPay on that activity. DidPurchaseFinish takes a status string,
 * and on "yes" it stores NoAds and returns home.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using SmartLocalization;

public class RemoveAds : MonoBehaviour
{
    public Button removeAds;
    public Button resume;
    public Button cancel;
    public Button buy;

    UnityAction removeAdsAction;
    UnityAction resumeAction;
    UnityAction cancelAction;
    UnityAction buyAction;

    public Text tRemoveAds;
    public Text tRestore;
    public Text tCancel;
    public Text tBuy;
    public Text tInfo;

    // Use this for initialization
    void Start()
    {
        removeAdsAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            GlobalObject.Instance.PurchaseClicked();
        };
        removeAds.onClick.AddListener(removeAdsAction);

        resumeAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            GlobalObject.Instance.ResumePurchaseClicked();
        };
        resume.onClick.AddListener(resumeAction);

        cancelAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            SceneManager.LoadScene("HomeScene");
        };
        cancel.onClick.AddListener(cancelAction);

        buyAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            GlobalObject.Instance.BuyCleanVerion();
        };
        buy.onClick.AddListener(buyAction);

        tRemoveAds.text = LanguageManager.Instance.GetTextValue("IAP.RemoveAds");
        tRestore.text = LanguageManager.Instance.GetTextValue("IAP.Restore");
        tCancel.text = LanguageManager.Instance.GetTextValue("IAP.Cancel");
        tBuy.text = LanguageManager.Instance.GetTextValue("IAP.Buy");
        tInfo.text = LanguageManager.Instance.GetTextValue("IAP.Info");

        // The buy button is hidden before the language check, so it stays hidden on every path.
        buy.gameObject.SetActive(false);
        
        // Chinese and simplified-Chinese devices skip the layout change and the initPay call
        // below.
        if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            return;
        }

        // This is the midpoint of the remove-ads and cancel buttons' world y. For example, 200 and
        // 100 put the restore button at 150, with its x and z unchanged.
        float newY = (0.5f)* (removeAds.transform.position.y + cancel.transform.position.y);
        resume.transform.position = new Vector3(resume.transform.position.x, newY, resume.transform.position.z);

        InitPay(0);
    
    }

    void OnDestroy()
    {
        // Looks up UnityPlayer.currentActivity and calls its exitPay method.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("exitPay");
    }

    public void InitPay(int type)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The type argument is packed into an object array for the Java call; Start passes 0.
        jo.Call("initPay", new object[] { type });
    }
    
    public void DidPurchaseFinish(string status)
    {
        // Any status other than exactly "yes" is ignored and the panel stays open.
        if (status == "yes")
        {
            // Ads are marked removed in PlayerPrefs under the NoAds key before the home scene is
            // reloaded.
            PlayerPrefs.SetString("NoAds", "yes");
            SceneManager.LoadScene("HomeScene");
        }
    }
}
