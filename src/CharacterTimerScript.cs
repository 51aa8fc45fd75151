using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's turn timer. It is shown when a player's turn starts, counts down from TurnTime once
/// GameManagerScript.UserActionSpot starts it, and when it runs out the turn is ended as the
/// "Do it" button does (ActionMenuScript.EndActions), with whatever was planned. Any end of turn
/// stops it; any start of turn hides it.
/// </summary>
public class CharacterTimerScript : MonoBehaviour
{
	public static CharacterTimerScript CurrentTimer;

	/// <summary>
	/// Seconds the player has for one turn.
	/// </summary>
	public float TurnTime = 60f;

	public TextMeshProUGUI TimerText;
	public Image TimerBar;
	public CanvasGroup TimerCanvas;

	private float TimeLeft;
	private bool isCounting;
	private GameManagerScript GM;

	private void Awake()
	{
		CurrentTimer = this;
	}

	private void Start()
	{
		GM = GameManagerScript.CurrentGameManager;
		GM.StartOfTurn += HideTimer;
		GM.StartPlayerOfTurn += ShowTimer;
		GM.EndOfTurn += StopCountDown;
		HideTimer();
	}

	private void OnDestroy()
	{
		if (GM != null)
		{
			GM.StartOfTurn -= HideTimer;
			GM.StartPlayerOfTurn -= ShowTimer;
			GM.EndOfTurn -= StopCountDown;
		}
	}

	private void Update()
	{
		if (!isCounting)
		{
			return;
		}

		TimeLeft -= Time.deltaTime;
		if (TimeLeft <= 0)
		{
			TimeLeft = 0;
			ShowTime();
			TimeOut();
		}
		else
		{
			ShowTime();
		}
	}

	/// <summary>
	/// Starts the countdown from TurnTime. A tutorial guides the turn itself, so in a scene with one
	/// the timer is shown full but does not run.
	/// </summary>
	public void startCountDown()
	{
		TimeLeft = TurnTime;
		isCounting = FindObjectOfType<TutorialBase>() == null;
		ShowTime();
	}

	public void StopCountDown()
	{
		isCounting = false;
	}

	/// <summary>
	/// Time is up: the turn ends with the actions planned so far.
	/// </summary>
	private void TimeOut()
	{
		isCounting = false;
		Utils.WriteLog("CharacterTimerScript time is up", Color.yellow);
		ActionMenuScript.CurrentActionMenu.EndActions();
	}

	/// <summary>
	/// A player's turn starts: the timer appears, full.
	/// </summary>
	private void ShowTimer()
	{
		TimeLeft = TurnTime;
		ShowTime();
		TimerCanvas.alpha = 1f;
	}

	/// <summary>
	/// Any turn starts: the timer is stopped and hidden until a player's turn shows it.
	/// </summary>
	private void HideTimer()
	{
		isCounting = false;
		TimerCanvas.alpha = 0f;
	}

	private void ShowTime()
	{
		TimerText.text = ((int)System.Math.Ceiling(TimeLeft)).ToString();
		TimerBar.fillAmount = TimeLeft / TurnTime;
	}
}
