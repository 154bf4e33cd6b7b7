/*
 * Wires the OK button and the optional Cancel button in Start. A click reports the box and the
 * pressed button to closedDelegate, then destroys the box's GameObject at once. Show only
 * activates the box.
 */
using UnityEngine;
using UnityEngine.UI;

public static class MessageBoxStyle
{
  /// <summary>
  /// Style value 0 for a box with an OK button.
  /// </summary>
  public const int OK = 0;
}

public class MessageBox : MonoBehaviour
{
  public Button	    btnOK;
  public Button	    btnCancel;
  public Text	    textMessage;
  public Text	    textOK;
  public Text	    textCancel;
  public delegate void OnClosed(MessageBox msgbox, Button button);
  private UnityEngine.Events.UnityAction	closedAction = null;
  public OnClosed	closedDelegate = null;
  public string	name;

  // Use this for initialization
  void Start ()
  {
    closedAction = delegate()
    {
      if (closedDelegate != null)
        closedDelegate (this, btnOK);
      // The delegate runs before destruction, so it can still read this box's fields.
      Object.DestroyImmediate (this.gameObject);
    };
    btnOK.onClick.AddListener (closedAction);
    // When btnCancel is null, only OK gets a listener.
    if (btnCancel != null)
    {
      closedAction = delegate()
      {
        if (closedDelegate != null)
          closedDelegate (this, btnCancel);
        Object.DestroyImmediate (this.gameObject);
      };
      btnCancel.onClick.AddListener (closedAction);
    }
  }

  public void	Show ()
  {
    gameObject.SetActive (true);
  }
}
