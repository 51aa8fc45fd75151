/*
 * Drives an on-screen turn queue of eight UI slots that mirror the front of the game manager's
 * GMActionList. When the front action leaves, a coroutine removes it, starts the manager's next
 * action, pulses the queue animator and slides slots left, and isCoroutineWorking stays true until
 * ChangeChar clears it. ChangeChar snaps slots back to their saved positions, refills them from
 * the list and may re-add the departed action. Additions wait on isCoroutineWorking and on the
 * previous Task, so they play one at a time, and slide the new slot in from the right.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class QueueListScript : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it is null until this component has started.
	/// </summary>
	public static QueueListScript CurrentQueueListManager;
	public List<GameManagerAction> OldGMActionList = new List<GameManagerAction>();
	public List<QueueElementScript> ListOfQueueElements;
	/// <summary>
	/// Only set here, to true when a leave request arrives while a shift is already running; that
	/// request is not replayed by this class.
	/// </summary>
	public bool CallUpdate;
	public bool isCoroutineWorking;
	public CharacterBase FirtsInRow;
	public Animator QueueAnim;
	private GameManagerAction[] gmaToWorkWith;
	/// <summary>
	/// Action taken off the front by FirstGoesOutQueueListAnim; ChangeChar decides whether to
	/// re-add it and then nulls it.
	/// </summary>
	private GameManagerAction FirstAndLastAction;

	/// <summary>
	/// Resting anchored positions of the slots, captured once in Start in the same order as
	/// ListOfQueueElements and used to undo the slide offsets.
	/// </summary>
	private readonly List<Vector2> QueuePos = new List<Vector2>();

	private Task task;
	private IEnumerator AddCo;
	// Use this for initialization
	private void Start()
	{
		CurrentQueueListManager = this;
		foreach (var a in ListOfQueueElements)
		{
			QueuePos.Add(a.GetComponent<RectTransform>().anchoredPosition);
		}
	}

	public void firstGoesAwayQueueList()
	{
		// A second call while busy does not start another shift.
		if (!isCoroutineWorking)
		{
			isCoroutineWorking = true;
			CallUpdate = false;
			StartCoroutine(FirstGoesOutQueueListAnim());
		}
		else
		{
			CallUpdate = true;
		}
	}

	public void firstGoesAwayQueueListAndAddEvent(GameManagerAction EventToAdd)
	{
		if (!isCoroutineWorking)
		{
			isCoroutineWorking = true;
			CallUpdate = false;
			StartCoroutine(FirstGoesOutQueueListAnimAndAddEvent(EventToAdd));
		}
		else
		{
			CallUpdate = true;
		}
	}

	private void SetAnimToFalse()
	{
		QueueAnim.SetBool("Move", false);
	}
	private void ChangeChar()
	{
		// Works on a snapshot, so changes to GMActionList during the loop do not affect this pass.
		gmaToWorkWith = new GameManagerAction[GameManagerScript.CurrentGameManager.GMActionList.Count];
		GameManagerScript.CurrentGameManager.GMActionList.CopyTo(gmaToWorkWith);
		// Assumes ListOfQueueElements and QueuePos hold at least eight entries; slot 0 keeps its
		// position, slots 1 to 7 return to their saved spots.
		for (var a = 0; a < 8; a++)
		{
			if (a != 0)
			{
				if (a == 1)
					ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition = QueuePos[1];
				else
					ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition = QueuePos[a];
			}
			if (a < gmaToWorkWith.Length)
			{
				ListOfQueueElements[a].gameObject.SetActive(true);
				// A plain character icon is shown when there is no event, or when the event has no
				// ActionToDo and S4GE is null; otherwise the event icon is shown with the
				// character.
				if (gmaToWorkWith[a].EventBase == null || gmaToWorkWith[a].EventBase.ActionToDo == null && gmaToWorkWith[a].S4GE == null)
					ListOfQueueElements[a].SetNewChar(gmaToWorkWith[a].CB);
				else
					ListOfQueueElements[a].SetEvent(gmaToWorkWith[a].CB, gmaToWorkWith[a].EventBase.Icon);
				if (a == 0)
					FirtsInRow = gmaToWorkWith[0].CB;
			}
			else
			{
				ListOfQueueElements[a].gameObject.SetActive(false);
			}
		}
		// Cleared here rather than in the coroutine, so queued additions in AddEleToQueueListAnim
		// stay blocked until the slots are rebuilt.
		isCoroutineWorking = false;
		if (FirstAndLastAction != null)
		{
			if (FirstAndLastAction.CB != null)
			{
				FirstAndLastAction.EventBase = null;
			}
			// A living character is re-added with position -1 only if no entry for it is already
			// queued; an action with no character is always re-added.
			if (FirstAndLastAction.CB != null && FirstAndLastAction.CB.characterStats.HP > 0 && GameManagerScript.CurrentGameManager.GMActionList.Where(r => r.CB == FirstAndLastAction.CB).ToList().Count == 0)
				GameManagerScript.CurrentGameManager.AddGameManagerActionToList(FirstAndLastAction, -1);
			if (FirstAndLastAction.CB == null)
				GameManagerScript.CurrentGameManager.AddGameManagerActionToList(FirstAndLastAction, -1);
		}
		FirstAndLastAction = null;
	}

	public IEnumerator FirstGoesOutQueueListAnim()
	{
		// Throws ArgumentOutOfRangeException if GMActionList is empty.
		FirstAndLastAction = GameManagerScript.CurrentGameManager.GMActionList[0];
		GameManagerScript.CurrentGameManager.GMActionList.Remove(FirstAndLastAction);
		StartCoroutine(GameManagerScript.CurrentGameManager.DoNextGameManagerAction());
		while (ListOfQueueElements.Count == 0)
		{
			yield return new WaitForEndOfFrame();
		}
		gmaToWorkWith = new GameManagerAction[GameManagerScript.CurrentGameManager.GMActionList.Count];
		GameManagerScript.CurrentGameManager.GMActionList.CopyTo(gmaToWorkWith);
		if (gmaToWorkWith.Length >= 0 || ListOfQueueElements[0].gameObject.activeInHierarchy)
		{
			QueueAnim.SetBool("Move", true);
			Invoke("SetAnimToFalse", 0.2f);
		}
		var step = 0;
		yield return new WaitForSeconds(0.1f);
		// Seven steps of 10 * Screen.width / 1080 each: at 1080 px wide slots 2 to 7 move 70 px
		// left, at 2160 px they move 140 px.
		while (step < 7)
		{
			for (var a = 2; a < 8; a++)
			{
				ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition = new Vector2(ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition.x - 10f * Screen.width / 1080f, ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition.y);
			}
			yield return new WaitForFixedUpdate();
			step++;
		}
	}

	public IEnumerator FirstGoesOutQueueListAnimAndAddEvent(GameManagerAction EventToAdd)
	{
		FirstAndLastAction = null;
		// Removes the first entry with the same character as EventToAdd; First throws
		// InvalidOperationException if none matches.
		GameManagerScript.CurrentGameManager.GMActionList.Remove(GameManagerScript.CurrentGameManager.GMActionList.Where(r => r.CB == EventToAdd.CB).First());
		StartCoroutine(GameManagerScript.CurrentGameManager.DoNextGameManagerAction());
		while (ListOfQueueElements.Count == 0)
		{
			yield return new WaitForEndOfFrame();
		}
		// Clamps the requested slot to the list length so Insert stays valid; Pos 10 with 5
		// entries becomes 5, an append.
		var pos = EventToAdd.EventBase.Pos > GameManagerScript.CurrentGameManager.GMActionList.Count ? GameManagerScript.CurrentGameManager.GMActionList.Count : EventToAdd.EventBase.Pos;
		GameManagerScript.CurrentGameManager.GMActionList.Insert(pos, EventToAdd);
		gmaToWorkWith = new GameManagerAction[GameManagerScript.CurrentGameManager.GMActionList.Count];
		GameManagerScript.CurrentGameManager.GMActionList.CopyTo(gmaToWorkWith);
		if (gmaToWorkWith.Length >= 0 || ListOfQueueElements[0].gameObject.activeInHierarchy)
		{
			QueueAnim.SetBool("Move", true);
			Invoke("SetAnimToFalse", 0.2f);
		}
		var step = 0;
		yield return new WaitForSeconds(0.1f);
		while (step < 7)
		{
			for (var a = 2; a < 8; a++)
			{
				// Only slots at or before the insertion point slide left; later slots stay put.
				if (a <= pos)
				{
					ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition = new Vector2(ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition.x - 10f * Screen.width / 1080f, ListOfQueueElements[a].GetComponent<RectTransform>().anchoredPosition.y);
				}
			}
			yield return new WaitForFixedUpdate();
			step++;
		}
	}


	public void AddEleToQueueList(GameManagerAction GMAction, int pos)
	{
		StartCoroutine(AddEleToQueueListAnimCo(GMAction, pos));
	}

	public IEnumerator AddEleToQueueListAnimCo(GameManagerAction GMAction, int pos)
	{
		// Waits while the previous addition still reports Running, so add animations never
		// overlap.
		while (task != null && task.Running)
		{
			yield return new WaitForEndOfFrame();
		}
		AddCo = AddEleToQueueListAnim(GMAction, pos);
		task = new Task(AddCo, true);
	}
	public void AddEleToQueueListStatic(GameManagerAction GMAction, int pos)
	{
	}

	public IEnumerator AddEleToQueueListAnim(GameManagerAction GMAction, int pos)
	{
		// Waits until ChangeChar has finished a leave shift, so the slots reflect the settled
		// list.
		while (isCoroutineWorking)
		{
			yield return new WaitForEndOfFrame();
		}
		// Refreshes at most eight slots, the smaller of the list count and 8.
		var QueueElemrnts = GameManagerScript.CurrentGameManager.GMActionList.Count <= 8 ? GameManagerScript.CurrentGameManager.GMActionList.Count : 8;
		for (var a = 0; a < QueueElemrnts; a++)
		{
			ListOfQueueElements[a].gameObject.SetActive(true);
			if (GameManagerScript.CurrentGameManager.GMActionList[a].EventBase == null || GameManagerScript.CurrentGameManager.GMActionList[a].EventBase.ActionToDo == null && GameManagerScript.CurrentGameManager.GMActionList[a].S4GE == null)
				ListOfQueueElements[a].SetNewChar(GameManagerScript.CurrentGameManager.GMActionList[a].CB);
			else
				ListOfQueueElements[a].SetEvent(GameManagerScript.CurrentGameManager.GMActionList[a].CB, GameManagerScript.CurrentGameManager.GMActionList[a].EventBase.Icon);
		}
		// The new slot starts at Screen.width / 2 + 100 and returns to its old x in ten equal
		// steps: old x 300 at 1080 px wide gives start 640, DiffX 340, 34 px per step.
		var DiffX = Screen.width / 2 + 100 - ListOfQueueElements[pos].GetComponent<RectTransform>().anchoredPosition.x;
		ListOfQueueElements[pos].GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width / 2 + 100, ListOfQueueElements[pos].GetComponent<RectTransform>().anchoredPosition.y);
		ListOfQueueElements[pos].gameObject.SetActive(true);
		if (GameManagerScript.CurrentGameManager.GMActionList[pos].EventBase == null || GameManagerScript.CurrentGameManager.GMActionList[pos].EventBase.ActionToDo == null && GameManagerScript.CurrentGameManager.GMActionList[pos].S4GE == null)
			ListOfQueueElements[pos].SetNewChar(GMAction.CB);
		else
			ListOfQueueElements[pos].SetEvent(GMAction.CB, GMAction.EventBase.Icon);
		if (pos == 0)
			FirtsInRow = GMAction.CB;
		var step = 0;
		while (step < 10)
		{
			ListOfQueueElements[pos].GetComponent<RectTransform>().anchoredPosition = new Vector2(ListOfQueueElements[pos].GetComponent<RectTransform>().anchoredPosition.x - DiffX / 10, ListOfQueueElements[pos].GetComponent<RectTransform>().anchoredPosition.y);
			yield return new WaitForFixedUpdate();
			step++;
		}
	}

	public void GenerateQueueList(List<GameManagerAction> GMActionList)
	{
		GenerateQueueListAnim(GMActionList);
	}

	/// <summary>
	/// Redraws all eight slots at once with no animation, hiding slots beyond the list length.
	/// </summary>
	public void GenerateQueueListAnim(List<GameManagerAction> GMActionList)
	{
		var MyActionList = new GameManagerAction[GMActionList.Count];
		GMActionList.CopyTo(MyActionList);
		for (var a = 0; a < 8; a++)
		{
			if (a < MyActionList.Length)
			{
				ListOfQueueElements[a].gameObject.SetActive(true);
				if (GameManagerScript.CurrentGameManager.GMActionList[a].EventBase == null || GameManagerScript.CurrentGameManager.GMActionList[a].EventBase.ActionToDo == null && GameManagerScript.CurrentGameManager.GMActionList[a].S4GE == null)
					ListOfQueueElements[a].SetNewChar(MyActionList[a].CB);
				else
					ListOfQueueElements[a].SetEvent(MyActionList[a].CB, MyActionList[a].EventBase.Icon);
				if (a == 0)
					FirtsInRow = MyActionList[0].CB;
			}
			else
			{
				ListOfQueueElements[a].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hides the element after a 0.3 second delay; run it with StartCoroutine.
	/// </summary>
	public IEnumerator TurnOffUI(QueueElementScript QueueElement)
	{
		yield return new WaitForSeconds(0.3f);
		QueueElement.gameObject.SetActive(false);
	}
}
