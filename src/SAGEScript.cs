using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A shard (S4GE) on the board. It charges for LoadingTurns turns and then joins the turn queue,
/// where it flares each round, hurting every unit around it. A unit that breaks it captures it:
/// the shard's effect (ShardsType) goes to the capturer's side (Haste, Heal) or against the other
/// side (Damage, Slow), and the shard leaves the board.
/// </summary>
public class SAGEScript : MonoBehaviour
{
	public ShardsType ST;

	/// <summary>
	/// Turns left before the shard is charged; one is taken off at the start of every turn.
	/// </summary>
	public int LoadingTurns;

	public Vector2 CurrentPosOnTheMatrix;

	/// <summary>
	/// Damage still needed to break the shard: its Defence plus its Spirit. At 0 the first hit
	/// captures it.
	/// </summary>
	private float Resistance;

	/// <summary>
	/// Damage of the flare and of a captured Damage shard (as a unit's PhysicalDamage).
	/// </summary>
	private float ShardDamage;

	/// <summary>
	/// HP given by a captured Heal shard (as a unit's MagicDamageHealing).
	/// </summary>
	private float ShardHeal;

	/// <summary>
	/// Rings of cells around the shard that its flare reaches.
	/// </summary>
	public int FlareRadius = 2;

	/// <summary>
	/// Seconds the shard's turn lasts before the queue moves on.
	/// </summary>
	public float ActionDelay = 3f;

	/// <summary>
	/// Icon of the shard's turn in the queue.
	/// </summary>
	public Sprite Icon;

	private bool isCharged;

	private GameManagerScript GM;
	private GameManagerAction QueueAction;

	private void Start()
	{
		GM = GameManagerScript.CurrentGameManager;
		GM.StartOfTurn += OnStartOfTurn;
	}

	private void OnDestroy()
	{
		if (GM != null)
		{
			GM.StartOfTurn -= OnStartOfTurn;
		}
	}

	/// <summary>
	/// Takes type, cell and stats from the stage data and marks the cell as a shard's.
	/// </summary>
	public void SetShard(S4GEOnField s4geOnField)
	{
		ST = s4geOnField.St;
		CurrentPosOnTheMatrix = s4geOnField.HexPos;
		// Same growth as CharacterStats.StatsSetup: base + factor per level above 1.
		int levelsUp = s4geOnField.Level - 1;
		float power = s4geOnField.Power + s4geOnField.PowerFactor * levelsUp;
		float defence = s4geOnField.Defence + s4geOnField.DefenceFactor * levelsUp;
		float spirit = s4geOnField.Spirit + s4geOnField.SpiritFactor * levelsUp;
		float intelligence = s4geOnField.Intelligence + s4geOnField.IntelligenceFactor * levelsUp;

		Resistance = defence + spirit;
		ShardDamage = power * 2 + s4geOnField.PowerFactor;
		ShardHeal = intelligence * 2 + s4geOnField.IntelligenceFactor;

		GameManagerScript.CurrentGameManager.SetSAGEOnMatrix(CurrentPosOnTheMatrix);
	}

	/// <summary>
	/// Charging: one turn less at the start of each turn; at 0 the shard joins the end of the queue.
	/// Once queued it stays there (entries without a unit are put back at the end after acting).
	/// </summary>
	private void OnStartOfTurn()
	{
		if (isCharged)
		{
			return;
		}

		LoadingTurns--;
		if (LoadingTurns <= 0)
		{
			LoadingTurns = 0;
			isCharged = true;
			Utils.WriteLog("SAGEScript " + ST + " charged", Color.blue);
			QueueAction = new GameManagerAction(this, new EventBaseScript("Shard_Event", ActionDelay, Icon, GM.GMActionList.Count, CurrentPosOnTheMatrix));
			GM.AddGameManagerActionToList(QueueAction);
		}
	}

	/// <summary>
	/// The shard's turn, started by name from GameManagerScript.NextToAct: it flares, hurting every
	/// unit within FlareRadius. The flare variant of ShardDamageAction is the one that needs no
	/// acting unit at the head of the queue.
	/// </summary>
	private IEnumerator Shard_Event()
	{
		Utils.WriteLog("SAGEScript " + ST + " flare", Color.blue);
		List<CharacterBase> targets = UnitsAround(FlareRadius);
		SkillContainer.Instance.StartCoroutine(SkillContainer.Instance.ShardDamageAction(targets, ShardDamage, CurrentPosOnTheMatrix, true));
		yield break;
	}

	/// <summary>
	/// A hit from cb. The damage wears the Resistance down; when it reaches 0 the shard is captured
	/// by cb and true is returned.
	/// </summary>
	public bool MayIGetTheSAGE(float damage, CharacterBase cb)
	{
		Resistance -= damage;
		Utils.WriteLog("SAGEScript " + ST + " hit for " + damage + ", resistance left " + Resistance, Color.blue);
		if (Resistance > 0)
		{
			return false;
		}

		Captured(cb);
		return true;
	}

	/// <summary>
	/// Frees the cell, leaves the queue, gives the shard's effect and disappears.
	/// </summary>
	private void Captured(CharacterBase cb)
	{
		Utils.WriteLog("SAGEScript " + ST + " captured by " + cb.PlayerType + " " + cb.characterType, Color.blue);

		GM.StartOfTurn -= OnStartOfTurn;
		GM.SetCharacterOnMatrix(CurrentPosOnTheMatrix, MatrixElement.None);

		if (QueueAction != null && GM.GMActionList.Contains(QueueAction))
		{
			GM.GMActionList.Remove(QueueAction);
			QueueListScript.CurrentQueueListManager.GenerateQueueList(GM.GMActionList);
		}

		// Haste and Heal help the capturer's side; Damage and Slow strike the other side. The
		// actions run on the SkillContainer, since this object is switched off below, and add to
		// the delay of the unit acting now (the capturer).
		List<CharacterBase> allies = GM.ListOfCharacters.Where(r => r.PlayerType == cb.PlayerType && r.gameObject.activeInHierarchy).ToList();
		List<CharacterBase> enemies = GM.ListOfCharacters.Where(r => r.PlayerType != cb.PlayerType && r.gameObject.activeInHierarchy).ToList();
		SkillContainer sc = SkillContainer.Instance;
		switch (ST)
		{
			case ShardsType.Haste:
				sc.StartCoroutine(sc.ShardHasteAction(allies, CurrentPosOnTheMatrix));
				break;
			case ShardsType.Damage:
				sc.StartCoroutine(sc.ShardDamageAction(enemies, ShardDamage, CurrentPosOnTheMatrix));
				break;
			case ShardsType.Slow:
				sc.StartCoroutine(sc.ShardSlowAction(enemies, CurrentPosOnTheMatrix));
				break;
			case ShardsType.Heal:
				sc.StartCoroutine(sc.ShardHealAction(allies, ShardHeal, CurrentPosOnTheMatrix));
				break;
		}

		// The capturer's GainSage state (with the shard-gain cue) plays once its attack is over.
		cb.StartCoroutine(cb.CurrentAnimator.SetAnimation(AnimationStateType.GainSage, 0.5f));

		gameObject.SetActive(false);
	}

	/// <summary>
	/// The living units within radius cells of the shard.
	/// </summary>
	private List<CharacterBase> UnitsAround(int radius)
	{
		List<CharacterBase> units = new List<CharacterBase>();
		SingleFloorScript sfs = GM.GetSingleFloorScriptOfExagonFromXY(CurrentPosOnTheMatrix);
		foreach (Vector2 hex in GM.GetHexagonsInRadius(radius, sfs, true, false, false, 1))
		{
			if (GM.GetMatrixElementInPos(hex) == MatrixElement.Character)
			{
				CharacterBase cb = GM.GetCharBaseFromPos(hex);
				if (cb != null && cb.gameObject.activeInHierarchy)
				{
					units.Add(cb);
				}
			}
		}
		return units;
	}
}
