using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD on each level's canvas. Shows the rest time, the progress bar and the tap count that the
/// level reports, and ends the round on game over.
/// </summary>
public class GameButtons : MonoBehaviour
{
	public Text textRestTime;
	public Image imageProgress;
	public Text textTap;

	public void UpdateRestTime(float restTime)
	{
		textRestTime.text = GlobalObject.stringFromSeconds(restTime > 0 ? restTime : 0);
	}

	public void UpdateProgress(float progress)
	{
		imageProgress.fillAmount = progress;
	}

	public void UpdateTap(int tap)
	{
		textTap.text = tap.ToString();
	}

	public void OnGameOver()
	{
		GlobalObject.Instance.GameOverWithType(0);
	}
}
