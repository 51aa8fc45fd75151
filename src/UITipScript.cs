using UnityEngine;

/// <summary>
/// One tip of the tips canvas: its type, text and prerequisites (TipClass), and whether it is the
/// one the canvas shows (the last tip added).
/// </summary>
public class UITipScript : MonoBehaviour
{
	public TipClass Tip;
	public bool isOpen;

	/// <summary>
	/// Writes this tip's text in the tips canvas.
	/// </summary>
	public void ShowTip()
	{
		UICanvasTipManager.Instance.TipText.text = Tip.Tip;
	}
}
