using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The battle's tips. Each tip is shown once per battle, after the tips it lists as prerequisites,
/// one at a time: the tips canvas opens on it for TipTime seconds, and it stays the open tip that
/// the canvas shows when the player opens it again.
/// </summary>
public class UICanvasTipManager : MonoBehaviour
{
	public static UICanvasTipManager Instance;

	public List<UITipScript> ListOfTips = new List<UITipScript>();

	/// <summary>
	/// Text of the tips canvas.
	/// </summary>
	public TextMeshProUGUI TipText;

	/// <summary>
	/// Seconds a new tip stays on screen.
	/// </summary>
	public float TipTime = 5f;

	private readonly List<TipsType> AskedTips = new List<TipsType>();
	private readonly List<TipsType> ShownTips = new List<TipsType>();
	private bool isShowing;

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Asks for a tip; only the first ask of each type counts. The showing runs on this object, so
	/// it goes on whatever happens to the caller.
	/// </summary>
	public IEnumerator AddTip(TipsType tip)
	{
		if (AskedTips.Contains(tip))
		{
			yield break;
		}
		AskedTips.Add(tip);

		UITipScript uiTip = ListOfTips.Where(r => r.Tip.TipType == tip).FirstOrDefault();
		if (uiTip != null)
		{
			StartCoroutine(ShowTipCo(uiTip));
		}
	}

	/// <summary>
	/// Waits for the tip's prerequisites and for the tip on screen to go, then shows it.
	/// </summary>
	private IEnumerator ShowTipCo(UITipScript uiTip)
	{
		while (isShowing || uiTip.Tip.Pre_requisite.Any(r => !ShownTips.Contains(r)))
		{
			yield return null;
		}

		isShowing = true;
		ShownTips.Add(uiTip.Tip.TipType);
		foreach (UITipScript t in ListOfTips)
		{
			t.isOpen = false;
		}
		uiTip.isOpen = true;
		Utils.WriteLog("Tip " + uiTip.Tip.TipType + ": " + uiTip.Tip.Tip, Color.cyan);

		GameManagerScript.CurrentGameManager.OpenTutorialTipsCanvas();
		yield return new WaitForSeconds(TipTime);
		GameManagerScript.CurrentGameManager.CloseTutorialTipsCanvas();

		isShowing = false;
	}
}
