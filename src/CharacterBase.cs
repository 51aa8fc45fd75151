/*
 * Runs one battle unit on the hex grid. It resolves physical and magic hits against it, queues and
 * plays its turn actions, points the camera at it, keeps its timed skill effects, and handles
 * death and Life revival. The UI methods (Act, Move and the list variants) highlight cells.
 * AddActionToList fills GMaction.action, and DoAction pops the first entry and sends it to the
 * movement or animation calls. When DoAction finds the queue empty it ends the turn and counts
 * down SEBSList, the same list the hit methods read for Reflect, Revenge, Honour, Shield and
 * Protect. Update polls HP every frame to start the death sequence, and it refreshes
 * CurrentPosOnTheMatrix from the floor under the unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.Video;
/// <summary>
/// Base MonoBehaviour for every unit. Its virtual attack and skill hooks do little or nothing here
/// and are filled in by derived types, while the hit resolution, action queue, camera handling and
/// effect bookkeeping below are shared by all of them.
/// </summary>
public class CharacterBase : MonoBehaviour
{
	/// <summary>
	/// Looked up in Start and used only for one-shot sounds on defend, dodge, critical hit and
	/// death.
	/// </summary>
	AudioManager audioManager;
	[Header("Mesh/Material/Bones")]
	public GameObject Bones;

	public Material GlassMaterial;
	public SkinnedMeshRenderer Body;
	public Transform TargetT;

	[Header("Camera/RT")]
	public Camera CameraRight;
	public Camera CameraLeft;
	public RenderTexture RT;

	public Transform CameraTarget;
	/// <summary>
	/// Close-camera spots indexed by range. CloseCameraSearch starts at a given index and walks
	/// forward through this list until a spot has a clear line to the unit.
	/// </summary>
	public List<Transform> CameraPosList;
	/// <summary>
	/// Fixed camera spots, read as [rangeToUse - 1] by SetCamera for ranges 1 to 3, so the list
	/// needs at least three entries.
	/// </summary>
	public List<Transform> CameraFixedPosList;

	[Header("Die")]
	public bool isDead;
	[SerializeField] private GameObject DieCube;

	[Header("CharInfo")]
	public Vector2 CurrentPosOnTheMatrix;
	public CharacterBreed _Breed;
	public CharacterType _characterType;
	public Players _PlayerType;
	public int ID;
	public int InitialLevel;

	public CharacterCameraState CameraState;
	public bool amIActing;
	/// <summary>
	/// The facing that FromWhereAmIAttacked uses to turn the attacker's reported side into the side
	/// of this unit that was hit.
	/// </summary>
	public HexSideType CurrentSide;

	[HideInInspector]
	public SAGEScript CloseSAGE;
	[HideInInspector]
	public bool AmIAShadow;
	[HideInInspector]
	public CharacterAction characterAction;
	/// <summary>
	/// Raised at the start of every SetSEBSkill call, both when an effect is applied and when it is
	/// reverted.
	/// </summary>
	public delegate void UnderSEB();
	public event UnderSEB UndrSebSkill;
	[HideInInspector]
	public AIStateType _AIstatetype;
	public AIStateType AIstatetype { get { return _AIstatetype; } set { _AIstatetype = value; } }
	[HideInInspector]
	public Sprite CharImage;
	[HideInInspector]
	public SingleFloorScript CurrentSFS;
	GameObject ShadowPs;
	GameObject TrapPs;

	[Header("UI")]
	public BarScript LifebarScript;
	public BarsInBattlefieldScript BarsInBattlefield;

	[HideInInspector]
	public bool AttackUnderRevenge;

	public List<SkillsType> SkillsList = new List<SkillsType>();
	public List<Transform> InfoCanvasTargets = new List<Transform>();

	[HideInInspector]
	public CharacterBase HonourEnemy;

	[HideInInspector]
	public List<StatsEffectBySkill> SEBSList = new List<StatsEffectBySkill>();

	[HideInInspector]
	public bool isTrick;
	[HideInInspector]
	public Vector2 FrostCharPos;

	[HideInInspector]
	public int Skill1CoolDown;
	[HideInInspector]
	public int Skill2CoolDown;
	[HideInInspector]
	public int Skill3CoolDown;
	[HideInInspector]
	public int Skill4CoolDown;
	[HideInInspector]
	public bool isSkill4Shadow;
	[HideInInspector]
	public CharacterBase ProtectCaster;

	protected MovementScript CharacterMovement;
	public CharacterStats characterStats;
	IEnumerator _MovingCoroutine;
	public bool CanTurnHimself = true;
	public IEnumerator DissolvenceCo;
	public CharacterAnimatorManager CurrentAnimator;
	[HideInInspector]
	public GameManagerAction GMaction = new GameManagerAction();
	[HideInInspector]
	public CharacterStateType CharacterState;
	[HideInInspector]
	public Vector2 OldPosPlayer = new Vector2(-1, -1);
	[HideInInspector]
	public Vector2 OldPosTarget = new Vector2(-1, -1);
	[HideInInspector]
	public Vector2 OldPosShadow = new Vector2(-1, -1);
	public Outline OutLineScript;
	public CharacterType characterType { get { return _characterType; } set { _characterType = value; } }
	public CharacterBreed Breed { get { return _Breed; } set { _Breed = value; } }
	public Players PlayerType { get { return _PlayerType; } set { _PlayerType = value; } }
	/// <summary>
	/// Assigning a new coroutine stops the one already stored, so only one movement coroutine runs
	/// at a time. The setter does not start the new one.
	/// </summary>
	public IEnumerator MovingCoroutine { get { return _MovingCoroutine; } set { if (_MovingCoroutine != null) { StopCoroutine(_MovingCoroutine); } _MovingCoroutine = value; } }

	#region SkillsAndAttacks
	/// <summary>
	/// Casts "Physical_Attack" at the target's cell, so TargetT must carry a CharacterBase here
	/// (DeathCube and SAGE targets have their own methods below).
	/// </summary>
	public virtual void PhysicalAttack(bool isCAorRevenge = false)
	{
		StartCoroutine(SkillContainer.Instance.StartCast("Physical_Attack", TargetT.GetComponent<CharacterBase>().CurrentPosOnTheMatrix, 2));
	}
	/// <summary>
	/// Base version yields one frame and does nothing; derived units override it.
	/// </summary>
	public virtual IEnumerator MagicalAttack()
	{
		yield return null;
	}
	public virtual void PhysicalAttackSAGE()
	{
		StartCoroutine(SkillContainer.Instance.StartCast("Physical_Attack", CloseSAGE.GetComponent<SAGEScript>().CurrentPosOnTheMatrix, 2));
	}
	public virtual void MagicalAttackSAGE()
	{

	}
	public virtual void PhysicalAttackDeathCube()
	{
		StartCoroutine(SkillContainer.Instance.StartCast("Physical_Attack", TargetT.GetComponent<DeadCubeScript>().CurrentPosOnTheMatrix, 2));
	}
	public virtual void MagicalAttackDeathCube()
	{

	}
	public virtual void Skill1Attack()
	{
	}
	public virtual void Skill2Attack()
	{
	}
	public virtual void Skill3Attack()
	{
	}
	public virtual void Skill4Attack()
	{
	}
	/// <summary>
	/// Turns toward the target cell, then plays the animation whose AnimationStateType has the same
	/// numeric value as AttType, so the two enums must line up for every state sent here (Attack1,
	/// Attack2, Jump, UseItem).
	/// </summary>
	protected virtual void AttackPosition(Vector2 Pos, CharacterStateType AttType)
	{
		UnityEngine.Debug.Log("---------- attack");

		if (CanTurnHimself)
		{
			// The look point keeps the unit's own height, so the unit only turns around the
			// vertical axis and never tilts toward higher or lower cells.
			Vector3 Wpos = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(Pos).position;
			transform.LookAt(new Vector3(Wpos.x, transform.position.y, Wpos.z));
		}
		UnityEngine.Debug.Log("---------- anim" + AttType.ToString());
		StartCoroutine(CurrentAnimator.SetAnimation((AnimationStateType)AttType, 0));
	}
	protected virtual void SkillAttackPosition(Vector2 Pos, CharacterStateType AttType)
	{
		if (CanTurnHimself)
		{
			Vector3 Wpos = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(Pos).position;
			transform.LookAt(new Vector3(Wpos.x, transform.position.y, Wpos.z));
		}

		// Skill1 to Skill3 map to the animation with the same name, and any other state falls back
		// to Skill4. The animation starts with a 0.5 delay argument, where plain attacks use 0.
		StartCoroutine(CurrentAnimator.SetAnimation(AttType == CharacterStateType.Skill1 ? AnimationStateType.Skill1 : (AttType == CharacterStateType.Skill2 ? AnimationStateType.Skill2 : (AttType == CharacterStateType.Skill3 ? AnimationStateType.Skill3 : AnimationStateType.Skill4)), 0.5f));
	}

	/// <summary>
	/// Returns true when the hit leaves HP at zero or below; the death itself is then handled in
	/// Update, which checks HP &lt;= 0 too.
	/// </summary>
	public virtual bool UnderPhysicalAttack(Transform Enemy, float Damage, HexSideType EnemySide, bool isCounterAttack = false)
	{
		Utils.WriteLog("CharacterBase Under physical attack Damage:" + Damage, Color.green);

		// Becomes true only for a Revenge effect hit by a normal attack. Such a hit answers with
		// an unrolled strike back instead of the random counter-attack check.
		bool isRevenge = false;
		Utils.WriteLog(characterType + "   Under attack from  " + Enemy.GetComponent<CharacterBase>().characterType, Color.green);
		CharacterBase Enm = Enemy.GetComponent<CharacterBase>();
		// Reflect sends the full incoming Damage, before Honour or Shield cuts, to a random unit
		// of another PlayerType as a front hit. It then consumes one Reflect entry and leaves this
		// unit untouched.
		if (SEBSList.Where(r => r.SType == SkillsType.Reflect).ToList().Count > 0)
		{
			List<CharacterBase> CBl = GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.PlayerType != PlayerType).ToList();
			CharacterBase EnmRnd = CBl[UnityEngine.Random.Range(0, CBl.Count)];
			EnmRnd.UnderPhysicalAttack(transform, Damage, HexSideType.Front, false);
			SEBSList.Remove(SEBSList.Where(r => r.SType == SkillsType.Reflect).First());
			Utils.WriteLog("Under peace", Color.green);
			return false;
		}

		if (SEBSList.Where(r => r.SType == SkillsType.Revenge).ToList().Count > 0)
		{
			if (!isCounterAttack)
			{
				isRevenge = true;
			}
		}

		if (SEBSList.Where(r => r.SType == SkillsType.Honour).ToList().Count > 0)
		{
			if (HonourEnemy != Enm)
			{
				// A 20% cut, for example 50 becomes 40.
				Damage = Damage - ((Damage / 100) * 20);
			}
		}

		if (SEBSList.Where(r => r.SType == SkillsType.Shield).ToList().Count > 0)
		{
			// Applied after Honour, so with both effects active the cuts compound: 100 becomes 80,
			// then 64.
			Damage = Damage - ((Damage / 100) * 20);
		}

		// The result picks the row of every chance table below; for example, a unit facing Front
		// hit by an attacker facing Front takes the hit on its Back.
		HexSideType NewEnemySide = FromWhereAmIAttacked(EnemySide);

		float chanceOfDefending;
		chanceOfDefending = NewEnemySide == HexSideType.Front ? 5 : NewEnemySide == HexSideType.FrontR || NewEnemySide == HexSideType.FrontL ? 4 : NewEnemySide == HexSideType.BackR || NewEnemySide == HexSideType.BackL ? 2 : 1;
		// The side gives a base value, and DefenceFactor and 0.3 per SOC level are added on top.
		// Example: front hit, DefenceFactor 3, level 10 gives 5 + 3 + 3 = 11.
		chanceOfDefending = chanceOfDefending + characterStats.baseCharInfo.DefenceFactor + (characterStats.SOC.Level * 0.3f);
		Utils.WriteLog("CharacterBase Under physical attack chanceOfDefending:" + chanceOfDefending, Color.green);

		float chanceOfDodging;
		chanceOfDodging = NewEnemySide == HexSideType.Front ? 5 : NewEnemySide == HexSideType.FrontR || NewEnemySide == HexSideType.FrontL ? 4 : NewEnemySide == HexSideType.BackR || NewEnemySide == HexSideType.BackL ? 2 : 1;
		chanceOfDodging = chanceOfDodging + characterStats.baseCharInfo.IntelligenceFactor + (characterStats.SOC.Level * 0.3f);
		Utils.WriteLog("CharacterBase Under physical attack chanceOfDodging:" + chanceOfDodging, Color.green);

		float chanceOfCriticalHit;
		// Unlike defence and dodge, the critical chance grows toward the rear: 4 front, 8 front
		// sides, 16 back sides, 20 straight behind.
		chanceOfCriticalHit = NewEnemySide == HexSideType.Front ? 4 : NewEnemySide == HexSideType.FrontR || NewEnemySide == HexSideType.FrontL ? 8 : NewEnemySide == HexSideType.BackR || NewEnemySide == HexSideType.BackL ? 16 : 20;
		chanceOfCriticalHit = chanceOfCriticalHit + characterStats.baseCharInfo.PowerFactor + (characterStats.SOC.Level * 0.3f);
		Utils.WriteLog("CharacterBase Under physical attack chanceOfCriticalHit:" + chanceOfCriticalHit, Color.green);

		float chanceOfCounterAttack;
		// The counter-attack chance is highest from the front (20) and drops toward the rear (4).
		chanceOfCounterAttack = NewEnemySide == HexSideType.Front ? 20 : NewEnemySide == HexSideType.FrontR || NewEnemySide == HexSideType.FrontL ? 8 : NewEnemySide == HexSideType.BackR || NewEnemySide == HexSideType.BackL ? 6 : 4;
		chanceOfCounterAttack = chanceOfCounterAttack + characterStats.baseCharInfo.SpiritFactor + (characterStats.SOC.Level * 0.3f);
		Utils.WriteLog("CharacterBase Under physical attack chanceOfCounterAttack:" + chanceOfCounterAttack, Color.green);

		float DmgBonus;
		// This value is added to the damage below. The hit gains 0% from the
		// front, 5% from the front sides, 10% from the back sides and 20% from straight behind.
		DmgBonus = NewEnemySide == HexSideType.Front ? 0 : NewEnemySide == HexSideType.FrontR || NewEnemySide == HexSideType.FrontL ? 5 : NewEnemySide == HexSideType.BackR || NewEnemySide == HexSideType.BackL ? 10 : 20;

		// Random.Range with integer bounds excludes the upper one, so each roll is a whole number
		// from 0 to 100. A chance of 11 therefore succeeds on 11 of 101 outcomes.
		float rnd = UnityEngine.Random.Range(0, 101);
		// The rolls are checked in order. Dodge is rolled only if defend fails, and the side bonus
		// and critical roll only if both fail. A defend or dodge sets Damage to 0 and skips the
		// damage popup.
		if (rnd < chanceOfDefending)
		{
			FMODUnity.RuntimeManager.PlayOneShot(audioManager.defend);
			Damage = 0;
			// The popup is shown through the attacker's Defend method at this unit's cell
			// position; Dodge and CriticalHit below follow the same pattern.
			Enm.Defend(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(CurrentPosOnTheMatrix).position);
			Utils.WriteLog("Char Defend ", Color.green);
		}
		else
		{
			rnd = UnityEngine.Random.Range(0, 101);
			if (rnd < chanceOfDodging)
			{
				FMODUnity.RuntimeManager.PlayOneShot(audioManager.dodge);
				Enm.Dodge(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(CurrentPosOnTheMatrix).position);
				Damage = 0;
				Utils.WriteLog("Char Dodge ", Color.green);
			}
			else
			{
				// Example: 100 damage from a back side gives 110, and a critical hit then doubles
				// that to 220. With Shield active, 100 becomes 80, then 88, then 176.
				Damage = Damage + ((Damage / 100) * DmgBonus);
				Utils.WriteLog("CharacterBase Under physical attack New Damage:" + Damage, Color.green);
				if (UnityEngine.Random.Range(0, 101) < chanceOfCriticalHit)
				{
					FMODUnity.RuntimeManager.PlayOneShot(audioManager.criticalHit);
					Damage = Damage * 2;
					Enm.CriticalHit(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(CurrentPosOnTheMatrix).position);
					Utils.WriteLog("Char Critical ", Color.green);
					Utils.WriteLog("CharacterBase Under physical attack Char Critical Damage:" + Damage, Color.green);
				}
				
				// The pool lists must each hold at least one inactive effect, because Last and
				// First throw on an empty sequence. The caster's own DefendPhysicalDamage turns
				// the damage into the value shown, and this unit plays no Hit animation.
				if(SEBSList.Where(r => r.SType == SkillsType.Protect).ToList().Count > 0 && ProtectCaster.characterStats.HP > 0 && ProtectCaster.gameObject.activeInHierarchy)
				{
					var ProtectShieldPs = ParticlesSystemPool.Instance.GetEffectParticleByName("ProtectShield").Where(r=> r.gameObject.activeInHierarchy == false).ToList();
					var ProtectPs = ParticlesSystemPool.Instance.GetEffectParticleByName("ProtectSoldierHit").Where(r=> r.gameObject.activeInHierarchy == false).ToList();

					var ProtectP = ProtectPs.Last();
					var ProtectSP = ProtectShieldPs.First();

					ProtectP.transform.position = ProtectCaster.transform.position;
					ProtectP.gameObject.SetActive(true);
					ProtectSP.transform.position = transform.position;
					ProtectSP.gameObject.SetActive(true);
					// The value returned by DefendPhysicalDamage is what gets shown in the popup.
					// That function alone turns the damage into a change to HP; nothing here
					// subtracts it directly.
					ProtectCaster.DamageHealingPopup(ProtectCaster.characterStats.DefendPhysicalDamage(Damage));
					StartCoroutine(ProtectCaster.CurrentAnimator.SetAnimation(AnimationStateType.Hit, 0));
				}
				else
				{
					DamageHealingPopup(characterStats.DefendPhysicalDamage(Damage));
				}
				
				

			}

		}

		if (characterStats.HP <= 0)
		{
			return true;
		}
		else
		{
			if (!isRevenge)
			{
				if (!isCounterAttack)
				{
					// A counter-attack needs the attacker on a neighbouring cell. A ranged
					// attacker only triggers the Hit animation.
					if (GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(CurrentPosOnTheMatrix).IsABrother(Enm.CurrentPosOnTheMatrix))
					{
						if (UnityEngine.Random.Range(0, 101) < chanceOfCounterAttack)
						{
							// The queue is cleared so that the counter is its only action. The
							// attacker's animator gets a delay of 2, and SkipEndAction keeps the
							// counter's animation from ending this unit's turn. DoAction(true)
							// also skips the end-of-turn branch.
							GMaction.action = new List<CharacterAction>();
							Enm.CurrentAnimator.Delay = 2;
							CurrentAnimator.SkipEndAction = true;
							// Passing true as the second argument also sets the action menu's DoIt
							// status to NotActive.
							AddActionToList(new CharacterAction(Enm.CurrentPosOnTheMatrix, CharacterStateType.Attack1), true);
							DoAction(true);
						}
						else
						{
							StartCoroutine(CurrentAnimator.SetAnimation(AnimationStateType.Hit, 0));
						}
					}
					else
					{
						StartCoroutine(CurrentAnimator.SetAnimation(AnimationStateType.Hit, 0));
					}
				}
				else
				{
					StartCoroutine(CurrentAnimator.SetAnimation(AnimationStateType.Hit, 0));
				}
			}
			else
			{
				// Revenge strikes back without a roll, but only against a neighbouring attacker
				// and only if this unit has a physical range. In every other case no Hit animation
				// is played.
				if (GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(CurrentPosOnTheMatrix).IsABrother(Enm.CurrentPosOnTheMatrix))
				{
					if (characterStats.PhysicalAttackRange > 0)
					{
						Enm.CurrentAnimator.Delay = 2;
						GMaction.action = new List<CharacterAction>();
						AddActionToList(new CharacterAction(Enm.CurrentPosOnTheMatrix, CharacterStateType.Attack1), true);
						DoAction(true);

					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// This maps the side the attacker reports (the way it faces, toward this unit) to the side of
	/// this unit that was hit: the attacker stands on the opposite side, turned by CurrentSide, so
	/// the Back case hands every side through unchanged. Any side not listed falls back to Front.
	/// </summary>
	public HexSideType FromWhereAmIAttacked(HexSideType enemySide)
	{
		switch (CurrentSide)
		{
			// Example: a unit facing Front attacked by a unit facing FrontR is hit on its BackL.
			case HexSideType.Front:
				switch (enemySide)
				{
					case HexSideType.Front:
						return HexSideType.Back;
					case HexSideType.FrontR:
						return HexSideType.BackL;
					case HexSideType.FrontL:
						return HexSideType.BackR;
					case HexSideType.Back:
						return HexSideType.Front;
					case HexSideType.BackL:
						return HexSideType.FrontR;
					case HexSideType.BackR:
						return HexSideType.FrontL;
				}
				break;
			case HexSideType.FrontR:
				switch (enemySide)
				{
					case HexSideType.Front:
						return HexSideType.BackR;
					case HexSideType.FrontR:
						return HexSideType.Back;
					case HexSideType.FrontL:
						return HexSideType.FrontR;
					case HexSideType.Back:
						return HexSideType.FrontL;
					case HexSideType.BackL:
						return HexSideType.Front;
					case HexSideType.BackR:
						return HexSideType.BackL;
				}
				break;
			case HexSideType.FrontL:
				switch (enemySide)
				{
					case HexSideType.Front:
						return HexSideType.BackL;
					case HexSideType.FrontR:
						return HexSideType.FrontL;
					case HexSideType.FrontL:
						return HexSideType.Back;
					case HexSideType.Back:
						return HexSideType.FrontR;
					case HexSideType.BackL:
						return HexSideType.BackR;
					case HexSideType.BackR:
						return HexSideType.Front;
				}
				break;
			case HexSideType.Back:
				switch (enemySide)
				{
					case HexSideType.Front:
						return HexSideType.Front;
					case HexSideType.FrontR:
						return HexSideType.FrontR;
					case HexSideType.FrontL:
						return HexSideType.FrontL;
					case HexSideType.Back:
						return HexSideType.Back;
					case HexSideType.BackL:
						return HexSideType.BackL;
					case HexSideType.BackR:
						return HexSideType.BackR;
				}
				break;
			case HexSideType.BackL:
				switch (enemySide)
				{
					case HexSideType.Front:
						return HexSideType.FrontL;
					case HexSideType.FrontR:
						return HexSideType.Front;
					case HexSideType.FrontL:
						return HexSideType.BackL;
					case HexSideType.Back:
						return HexSideType.BackR;
					case HexSideType.BackL:
						return HexSideType.Back;
					case HexSideType.BackR:
						return HexSideType.FrontR;
				}
				break;
			case HexSideType.BackR:
				switch (enemySide)
				{
					case HexSideType.Front:
						return HexSideType.FrontR;
					case HexSideType.FrontR:
						return HexSideType.BackR;
					case HexSideType.FrontL:
						return HexSideType.Front;
					case HexSideType.Back:
						return HexSideType.BackL;
					case HexSideType.BackL:
						return HexSideType.FrontL;
					case HexSideType.BackR:
						return HexSideType.Back;
				}
				break;
		}

		return HexSideType.Front;
	}

	/// <summary>
	/// Same return rule as the physical path: true when HP is at zero or below. Magic hits have no
	/// defend, dodge, critical or counter rolls.
	/// </summary>
	public virtual bool UnderMagicAttack(Transform Enemy, float Damage)
	{
		// Works the same way as the physical Reflect: a random unit of another PlayerType takes
		// the full magic hit, and one Reflect entry is consumed.
		if (SEBSList.Where(r => r.SType == SkillsType.Reflect).ToList().Count > 0)
		{
			List<CharacterBase> CBl = GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.PlayerType != PlayerType).ToList();
			CharacterBase EnmRnd = CBl[UnityEngine.Random.Range(0, CBl.Count)];
			EnmRnd.UnderMagicAttack(transform, Damage);
			SEBSList.Remove(SEBSList.Where(r => r.SType == SkillsType.Reflect).First());
			return false;
		}

		// Only Honour lowers magic damage here; Shield and the side bonus apply to physical hits
		// alone.
		if (SEBSList.Where(r => r.SType == SkillsType.Honour).ToList().Count > 0)
		{
			if (HonourEnemy != Enemy.GetComponent<CharacterBase>())
			{
				Damage = Damage - ((Damage / 100) * 20);
			}
		}

		// Pool preconditions match the physical Protect branch: each effect list needs a free
		// instance.
		if (SEBSList.Where(r => r.SType == SkillsType.Protect).ToList().Count > 0 && ProtectCaster.gameObject.activeInHierarchy && ProtectCaster.characterStats.HP > 0)
		{
			var ProtectShieldPs = ParticlesSystemPool.Instance.GetEffectParticleByName("ProtectShield").Where(r=> r.gameObject.activeInHierarchy == false).ToList();
			var ProtectPs = ParticlesSystemPool.Instance.GetEffectParticleByName("ProtectSoldierHit").Where(r=> r.gameObject.activeInHierarchy == false).ToList();

			var ProtectP = ProtectPs.Last();
			var ProtectSP = ProtectShieldPs.First();

			ProtectP.transform.position = ProtectCaster.transform.position;
			ProtectP.gameObject.SetActive(true);
			ProtectSP.transform.position = transform.position;
			ProtectSP.gameObject.SetActive(true);

			// The amount shown comes from this unit's own DefendMagicDamage, while the popup and
			// the Hit animation go to the caster.
			ProtectCaster.DamageHealingPopup(characterStats.DefendMagicDamage(Damage));
			StartCoroutine(ProtectCaster.CurrentAnimator.SetAnimation(AnimationStateType.Hit, 0));
		}
		else
		{
			DamageHealingPopup(characterStats.DefendMagicDamage(Damage));
			StartCoroutine(CurrentAnimator.SetAnimation(AnimationStateType.Hit, 0));
		}
		
		// Both outcomes play the Hit animation; a surviving target has it started here once more.
		if (characterStats.HP <= 0)
		{
			return true;
		}
		else
		{
			StartCoroutine(CurrentAnimator.SetAnimation(AnimationStateType.Hit, 0));
			return false;
		}
	}
	private void OnTriggerEnter(Collider Ocollider)
	{
	}

	#endregion

	#region CharacterCameras
	public void SetCharacterLifeBarScript(BarScript BS)
	{
		LifebarScript = BS;
	}
	public void ZoomIn()
	{
		// Zooming in from Close1 or Close2 passes -1. SetCamera then changes only the outline and
		// matches no movement branch. Any other state steps one level closer.
		SetCamera(CameraState == CharacterCameraState.Close1 || CameraState == CharacterCameraState.Close2 ? -1 : (int)CameraState - 1);
	}
	public void TopView()
	{
		SetCamera((int)CharacterCameraState.Top);
	}
	public void ZoomOut()
	{
		// Base stays put (-1). Close1 and Close2 both jump to range 1, and any other state moves
		// one level further out; for example, state 2 goes to 3.
		SetCamera(CameraState == CharacterCameraState.Base ? -1 : (CameraState == CharacterCameraState.Close1 || CameraState == CharacterCameraState.Close2 ? 1 : (int)CameraState + 1));
	}

	/// <summary>
	/// Tries the spot at this index with CameraTarget's yaw reset to 0 and then to -90. The first
	/// angle with a clear line is used. The ray stops one unit short of the unit, so a collider
	/// within that last unit does not count as a block.
	/// </summary>
	public void CloseCameraSearch(int rangeToUse)
	{
		List<Vector3> NewPos = new List<Vector3>();
		for (int i = 0; i < 2; i++)
		{
			CameraTarget.eulerAngles = Vector3.zero;
			CameraTarget.eulerAngles += new Vector3(0, i == 0 ? 0 : -90, 0);
			Vector3 PositionToGo = CameraPosList[rangeToUse].position;

			RaycastHit Hit;
			bool found = Physics.Raycast(PositionToGo, transform.position - PositionToGo, out Hit, Vector3.Distance(PositionToGo, transform.position) - 1);
			if (!found)
			{
				// Only indexes 1 and 2 change CameraState here; a clear spot at index 0 moves the
				// camera and leaves the state as SetCamera set it.
				if (rangeToUse == 1) CameraState = CharacterCameraState.Close1;
				if (rangeToUse == 2) CameraState = CharacterCameraState.Close2;
				Camera.main.GetComponent<CameraBScript>().MoveToPos(PositionToGo, CameraTarget.position, new Vector3(-1, -1, -1));
				return;
			}

		}
		// When both angles are blocked, the search moves to the next range index, while there is
		// one; past the last the camera stays where it is.
		if (rangeToUse + 1 < CameraPosList.Count)
			CloseCameraSearch(rangeToUse + 1);
	}

	/// <summary>
	/// Sets CameraState to rangeToUse unless it is -1. It then picks the camera move by number: 0
	/// is the close search, 1 to 3 are fixed spots, 4 moves to the base position and 5 to position
	/// selection. Any other number only resets the camera and the outline.
	/// </summary>
	public void SetCamera(int rangeToUse)
	{
		// These flags go to SetZoomInOutAnim at the end. Range 0 clears ZAnim, and the move up to
		// base or the switch to position selection clears DecAnim.
		bool ZAnim = true;
		bool DecAnim = true;
		bool IsRotationAllowed = true;
		CharacterCameraState CurrZoom = CameraState;

		CameraState = rangeToUse == -1 ? CurrZoom : (CharacterCameraState)rangeToUse;
		Camera.main.GetComponent<CameraBScript>().SetCamPosition(CamPositionType.Game, transform.position, 0);
		OutLineScript.OutlineColor = Color.yellow;
		OutLineScript.OutlineWidth = 2f;

		if (rangeToUse == 0 && rangeToUse != -1)
		{
			OutLineScript.OutlineWidth = 6f;
			CloseCameraSearch(rangeToUse);
			ZAnim = false;
		}
		else if (rangeToUse > 0 && rangeToUse < 4 && rangeToUse != -1)
		{
			Camera.main.GetComponent<CameraBScript>().MoveToPos(CameraFixedPosList[rangeToUse - 1].position, CameraTarget.position, new Vector3(0, 0, 0));
		}
		else if (rangeToUse == 4 && rangeToUse != -1)
		{
			// Compares the old and new states by enum value: coming from a higher state goes
			// through MoveToBasePosFromTop, and anything else uses MoveToBasePos.
			if (CurrZoom > CameraState)
				Camera.main.GetComponent<CameraBScript>().MoveToBasePosFromTop();
			else
			{
				Camera.main.GetComponent<CameraBScript>().MoveToBasePos();
				DecAnim = false;
			}
		}
		else if (rangeToUse == 5 && rangeToUse != -1)
		{
			Camera.main.GetComponent<CameraBScript>().SetCamPosition(CamPositionType.PosSelection, transform.position, 0);
			IsRotationAllowed = false;
			DecAnim = false;
		}

		// The static camera state is read by every unit's Update to show or hide its outline.
		CameraBScript.CameraPosState = CameraState;
		GameManagerScript.CurrentGameManager.SetZoomInOutAnim(ZAnim,DecAnim,DecAnim);
	}
	#endregion
	#region CharacterUI
	/// <summary>
	/// The four base skill entries only mark the battlefield bar as selected; derived units add the
	/// targeting.
	/// </summary>
	public virtual void Skill1()
	{
		BarsInBattlefield.BISelected(true);
	}
	public virtual void Skill2()
	{
		BarsInBattlefield.BISelected(true);

	}
	public virtual void Skill3()
	{
		BarsInBattlefield.BISelected(true);

	}
	public virtual void Skill4()
	{
		BarsInBattlefield.BISelected(true);

	}
	/// <summary>
	/// Uses the physical range when it is above zero and the magic distance otherwise. It then
	/// highlights every cell in that radius around the active shadow, or around the unit, leaving
	/// out the centre cell.
	/// </summary>
	public virtual void Act()
	{
		int range = 0;
		GameManagerScript.CurrentGameManager.charUIMode = CharUIMode.Act;
		GameManagerScript.CurrentGameManager.SetHexToOffsetColor();
		if (characterStats.PhysicalAttackRange > 0)
		{
			range = characterStats.PhysicalAttackRange;
		}
		else
		{
			range = characterStats.MagicDistance;
		}

		if (GameManagerScript.CurrentGameManager.CurrentCharShadow != null && GameManagerScript.CurrentGameManager.CurrentCharShadow.gameObject.activeInHierarchy)
		{
			GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().SetCamera(range);
		}
		else
		{
			SetCamera(range);
		}
		BarsInBattlefield.BISelected(true);
		// The camera test above needs the shadow to be active, but this origin uses the shadow
		// whenever one is assigned.
		SingleFloorScript BrotherSingleFloorScript = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(GameManagerScript.CurrentGameManager.CurrentCharShadow != null ? GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix : CurrentPosOnTheMatrix);
		List<Vector2> Exagons = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(range, BrotherSingleFloorScript, true, true);
		foreach (Vector2 Exagon in Exagons.Where(r => r != (GameManagerScript.CurrentGameManager.CurrentCharShadow != null ? GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix : CurrentPosOnTheMatrix)))
		{
			GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Exagon).HighLightHexAndBrothers(true, false, this);
		}
	}
	/// <summary>
	/// Shows and returns the cells the unit can walk to within MovingRange, with the unit's Jump
	/// stat passed to the height-aware radius search.
	/// </summary>
	public virtual List<Vector2> Move()
	{

		GameManagerScript.CurrentGameManager.charUIMode = CharUIMode.Move;
		GameManagerScript.CurrentGameManager.SetHexToOffsetColor();
		if (GameManagerScript.CurrentGameManager.CurrentCharShadow != null && GameManagerScript.CurrentGameManager.CurrentCharShadow.gameObject.activeInHierarchy)
		{
			GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().SetCamera(characterStats.MovingRange);
		}
		else
		{
			SetCamera(characterStats.MovingRange);
		}
		BarsInBattlefield.BISelected(true);
		// A pending Trick swap (OldPosTarget set) takes priority as the movement origin over both
		// the shadow and the unit. The shadow counts only when no Walk is queued (it is then a Charge's
		// or a Trick's): a new Walk replaces the queued one, so it starts from the unit.
		SingleFloorScript BrotherSingleFloorScript = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(OldPosTarget != new Vector2(-1, -1) ? OldPosTarget : (GameManagerScript.CurrentGameManager.CurrentCharShadow != null && !GMaction.action.Any(r => r.CharState == CharacterStateType.Walk) ? GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().GetComponent<CharacterBase>().CurrentPosOnTheMatrix : CurrentPosOnTheMatrix));
		List<Vector2> Exagons = GameManagerScript.CurrentGameManager.GetHexagonsInRadiusWithHeigt(characterStats.MovingRange, BrotherSingleFloorScript, true, false, true, characterStats.baseCharInfo.Jump, true);
		foreach (Vector2 Exagon in Exagons)
		{
			GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Exagon).HighLightHexAndBrothers(true, true, this);
		}

		return Exagons;
	}

	/// <summary>
	/// Highlights a cell list chosen elsewhere for a move, without changing the camera.
	/// </summary>
	public void MoveToListOfHex(List<Vector2> TargetHexs)
	{
		GameManagerScript.CurrentGameManager.charUIMode = CharUIMode.Move;
		GameManagerScript.CurrentGameManager.SetHexToOffsetColor();
		BarsInBattlefield.BISelected(true);
		foreach (Vector2 Hex in TargetHexs)
		{
			GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Hex).HighLightHexAndBrothers(true, true, this);
		}
	}

	/// <summary>
	/// Highlights a target list chosen elsewhere in act mode, without changing the camera.
	/// </summary>
	public void AttackToListOfHex(List<Vector2> TargetHexs)
	{
		int range = 0;
		GameManagerScript.CurrentGameManager.charUIMode = CharUIMode.Act;
		GameManagerScript.CurrentGameManager.SetHexToOffsetColor();
		if (characterStats.MagicDistance > 0)
		{
			range = characterStats.MagicDistance;
		}
		else
		{
			range = characterStats.PhysicalAttackRange;
		}

		BarsInBattlefield.BISelected(true);
		foreach (Vector2 Hex in TargetHexs)
		{
			GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Hex).HighLightHexAndBrothers(true, false, this);
		}
	}

	#endregion

	/// <summary>
	/// Removes any queued action with the same CharState and then appends the new one, so the queue
	/// holds one action per state. A replaced action moves to the end: [Walk, Attack1] plus a Walk
	/// gives [Attack1, Walk].
	/// </summary>
	public void AddActionToList(CharacterAction Act, bool AddByUser = false)
	{
		GMaction.action.Remove((GMaction.action.Where(r => r.CharState == Act.CharState).FirstOrDefault()));
		GMaction.action.Add(Act);
		if (AddByUser)
		{
			ActionMenuScript.CurrentActionMenu.SetDoItStatus(UIActMenuStatus.NotActive, true);
		}
	}

	/// <summary>
	/// Waits until the end of the frame, then hands the target cell and the queued WalkArea to the
	/// movement component.
	/// </summary>
	public IEnumerator MoveAction(CharacterAction characterAction)
	{
		yield return new WaitForEndOfFrame();
		CharacterMovement.MoveToHexagon(characterAction.Position, GMaction.WalkArea);
	}

	/// <summary>
	/// Runs the next queued action. With an empty queue, or once the unit is dead, a call with
	/// SkipEndAction false ends the turn instead. SkipEndAction true marks a counter or revenge
	/// strike: amIActing stays false and the turn-end bookkeeping is skipped.
	/// </summary>
	public void DoAction(bool SkipEndAction = false)
	{
		Debug.Log("DoAction with " + GMaction.action.Count + "Actions" + SkipEndAction);
		amIActing = !SkipEndAction;
		Utils.WriteLog("CharacterBase DoAction NEW----------------------------", Color.green);
		if (GMaction.action.Count > 0)
		{
			Utils.WriteLog("CharacterBase DoAction " + characterType + "  " + GMaction.action.Count + "  " + GMaction.action[0].CharState, Color.green);
		}
		else
		{
			Utils.WriteLog("CharacterBase DoAction " + characterType + "  0", Color.green);
		}

		if (GMaction.action.Count == 0 || CharacterState == CharacterStateType.Die)
		{
			if (!SkipEndAction)
			{
				Utils.WriteLog("CharacterBase DoAction " + characterType + "Action  0", Color.green);
				amIActing = false;
				Utils.WriteLog("CharacterBase DoAction " + characterType + "amIActing to false", Color.green);
				AIstatetype = AIStateType.None;
				DataDrivenAudio.CurrentDataDrivenAudio.WhoIsActing(CharacterType.None);
				GMaction.action = new List<CharacterAction>();
				Utils.WriteLog("CharacterBase DoAction " + characterType + "  RemoveGameManagerFirstAction", Color.green);
				// The turn ends in this order: zoom animations off, the game manager's first
				// action removed, its end-of-turn step called, and then the effects below counted
				// down.
				GameManagerScript.CurrentGameManager.SetZoomInOutAnim(false, false, false);
				GameManagerScript.CurrentGameManager.RemoveGameManagerFirstAction();
				GameManagerScript.CurrentGameManager.CallEneOfTurn();
				// Entries are picked for removal before the countdown, so an entry at 2 drops to 1
				// and lasts one more turn. An entry at 1 is reverted through SetSEBSkill(false)
				// and then removed.
				List<StatsEffectBySkill> SEBSListToRemove = SEBSList.Where(r => r.Turns <= 1).ToList();
				foreach (StatsEffectBySkill SEBS in SEBSList)
				{
					if (SEBS.Turns == 1)
					{
						SetSEBSkill(SEBS, false);
					}
					else
					{
						SEBS.Turns -= 1;
						// Poison and Wound are applied again and flash their particle on every
						// turn they survive. For example, Turns 3 becomes 2 and applies once more.
						if (SEBS.SType == SkillsType.Poison || SEBS.SType == SkillsType.Wound)
						{
							SetSEBSkill(SEBS);
							StartCoroutine(SetParticlesSystemOfSkill(SEBS.SType));
						}
					}
				}

				if (SEBSListToRemove.Count > 0)
				{
					foreach (StatsEffectBySkill SEBS in SEBSListToRemove)
					{
						// Shadow and Trap also switch off the looping particle attached to the
						// body, and Shadow clears isSkill4Shadow.
						if (SEBS.SType == SkillsType.Shadow)
						{
							if (ShadowPs != null)
							{
								ShadowPs.SetActive(false);
							}
							isSkill4Shadow = false;
						}
						if (SEBS.SType == SkillsType.Trap)
						{
							if (TrapPs != null)
							{
								TrapPs.SetActive(false);
							}
						}
						SEBSList.Remove(SEBS);
					}
				}
			}
		}

		// The turn-end branch clears the queue, so an action runs here only when the queue had one
		// and the unit was alive or SkipEndAction was passed.
		if (GMaction.action.Count > 0)
		{
			characterAction = GMaction.action[0];
			GMaction.action.RemoveAt(0);

			Debug.Log("Action Call" + characterAction.CharState + "     " + SkipEndAction);
			Utils.WriteLog("CharacterBase DoAction Action " + characterAction.CharState, Color.green);
			switch (characterAction.CharState)
			{
				case CharacterStateType.Walk:

					Utils.WriteLog("CharacterBase DoAction " + characterType + "  Move to " + characterAction.Position, Color.green);
					StartCoroutine(MoveAction(characterAction));
					break;
				case CharacterStateType.Attack1:
					Utils.WriteLog("CharacterBase DoAction " + characterType + "  Attack " + characterAction.Position, Color.green);
					AttackPosition(characterAction.Position, characterAction.CharState);
					CurrentAnimator.SkipEndAction = SkipEndAction;
					break;
				case CharacterStateType.Attack2:
					Utils.WriteLog("CharacterBase DoAction " + characterType + "  Attack " + characterAction.Position, Color.green);
					AttackPosition(characterAction.Position, characterAction.CharState);
					CurrentAnimator.SkipEndAction = SkipEndAction;
					break;
				case CharacterStateType.Jump:
					AttackPosition(characterAction.Position, CharacterStateType.Jump);
					break;
				case CharacterStateType.UseItem:
					AttackPosition(characterAction.Position, CharacterStateType.UseItem);
					break;
				case CharacterStateType.Skill1:
					Utils.WriteLog("CharacterBase DoAction " + characterType + "  S1 " + characterAction.Position, Color.green);
					Skill1CoolDown = 0;
					// For Frost, the end of the animation does not end the turn. Frost runs 2.5
					// seconds later by name through Invoke and hands the turn over itself.
					// SkillsList needs an entry at the matching index for every skill slot used.
					if (SkillsList[0] == SkillsType.Frost)
					{
						CurrentAnimator.SkipEndAction = true;//only for frost, if the ability is changed remove this
						Invoke("Frost", 2.5f);
					}
					SkillAttackPosition(characterAction.Position, CharacterStateType.Skill1);
					break;
				case CharacterStateType.Skill2:
					Utils.WriteLog("CharacterBase DoAction " + characterType + "  S2 " + characterAction.Position, Color.green);
					SkillAttackPosition(characterAction.Position, CharacterStateType.Skill2);
					Skill2CoolDown = 0;
					if (SkillsList[1] == SkillsType.Frost)
					{
						CurrentAnimator.SkipEndAction = true;
						Invoke("Frost", 2.5f);
					}
					break;
				case CharacterStateType.Skill3:
					Utils.WriteLog("CharacterBase DoAction " + characterType + "  S3 " + characterAction.Position, Color.green);
					SkillAttackPosition(characterAction.Position, CharacterStateType.Skill3);
					Skill3CoolDown = 0;
					if (SkillsList[2] == SkillsType.Frost)
					{
						CurrentAnimator.SkipEndAction = true;
						Invoke("Frost", 2.5f);
					}
					break;
				case CharacterStateType.Skill4:
					Skill4CoolDown = 0;
					Utils.WriteLog("CharacterBase DoAction " + characterType + "  S4 " + characterAction.Position, Color.green);
					if (SkillsList[3] == SkillsType.Frost)
					{
						CurrentAnimator.SkipEndAction = true;//only for frost, if the ability is changed remove this
						Invoke("Frost", 2.5f);
					}
					SkillAttackPosition(characterAction.Position, CharacterStateType.Skill4);
					break;
			}
		}
	}

	/// <summary>
	/// Clears the AI state, builds a Frost_Event aimed at the queued action's cell with a delay of
	/// 5, and records this unit's own cell in FrostCharPos. The game manager's current first action
	/// is then replaced by this event.
	/// </summary>
	public void Frost()
	{
		AIstatetype = AIStateType.None;
		DataDrivenAudio.CurrentDataDrivenAudio.WhoIsActing(CharacterType.None);
		EventBaseScript frost = new EventBaseScript();
		frost.ActionToDo = "Frost_Event";
		frost.Delay = 5;
		frost.Icon = SkillIconsListClass.Instance.GetIconFromSkillType(SkillsType.Frost);
		frost.Pos = 4;
		frost.HexPos = characterAction.Position;
		FrostCharPos = CurrentPosOnTheMatrix;
		GameManagerScript.CurrentGameManager.RemoveGameManagerFirstActionAndAddEvent(new GameManagerAction(this, frost));
	}
	/// <summary>
	/// Caches the sibling components; MovementScript and CharacterStats must be on the same object
	/// and the animator manager on a child. The movement component gets a link back to this unit.
	/// </summary>
	void Awake()
	{
		CharacterMovement = GetComponent<MovementScript>();
		characterStats = GetComponent<CharacterStats>();
		CurrentAnimator = GetComponentInChildren<CharacterAnimatorManager>();
		CharacterMovement.SetCharacaterBase(this);



	}
	public void Start()
	{
		audioManager = FindObjectOfType<AudioManager>();
		// Shadows get the dissolve material and real units the base one. DissolveAppear then
		// animates whichever material is shared here.
		Body.sharedMaterial = AmIAShadow ? GameManagerScript.CurrentGameManager.DissolvenceMaterial : GameManagerScript.CurrentGameManager.CharMaterialBase;
		GMaction.CB = this;
		SetUpAccrssories();
	}
	/// <summary>
	/// Each frame zeroes the rigidbody velocity, starts the death sequence once HP is gone, updates
	/// the outline and keeps a shadow's rotation fixed. While the unit is alive it also re-reads
	/// its cell.
	/// </summary>
	void Update()
	{
		//force detection
		GetComponent<Rigidbody>().velocity = Vector3.zero;

		if (characterStats.HP <= 0 && isDead == false && GameManagerScript.CurrentGameManager.IsGameStarted)
		{
			isDead = true;
			// The unit leaves ListOfCharacters at once, so Reflect and other list users stop
			// picking it before the death animation ends.
			GameManagerScript.CurrentGameManager.ListOfCharacters.Remove(this);

			List<ParticleSystem> DeathPs = new List<ParticleSystem>();
			// Needs a free Death particle in the pool, because First throws on an empty sequence.
			DeathPs.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Death").Where(r => r.gameObject.activeInHierarchy == false).First());
			StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(DeathPs, CurrentPosOnTheMatrix, 4, 0));
			StartCoroutine(CurrentAnimator.SetAnimation(AnimationStateType.Die, 0));
			// With a Life effect the state is not set to Die and the object stays enabled, because
			// DeathAnim(true) revives it. Otherwise Die disables the object one second later.
			if (SEBSList.Where(r => r.SType == SkillsType.Life).ToList().Count > 0)
			{
				StartCoroutine(DeathAnim(true));
			}
			else
			{
				CharacterState = CharacterStateType.Die;
				StartCoroutine(DeathAnim());
				Invoke("Die", 1);
			}
		}

		if (characterStats.HP > 0 && isDead == false && GameManagerScript.CurrentGameManager.IsGameStarted)
		{

			if (GameManagerScript.CurrentGameManager.currentTouchedCharacter != this)
			{
				// Enemies are outlined red and other players green, unless this unit is the one
				// currently touched.
				OutLineScript.OutlineColor = PlayerType == Players.enemy ? Color.red : Color.green;
				OutLineScript.OutlineWidth = 2f;
			}

		}
		if (CameraBScript.CameraPosState == CharacterCameraState.Range3 || CameraBScript.CameraPosState == CharacterCameraState.Top)
		{
			OutLineScript.OutlineMode = Outline.Mode.OutlineHidden;
		}
		else
		{
			OutLineScript.OutlineMode = Outline.Mode.OutlineAll;
		}


		if (AmIAShadow)
		{
			// The Euler(100,100,100) value in lastrot means nothing is stored yet. A shadow stores
			// its rotation on the first frame and is snapped back to it afterwards, so it never
			// turns.
			if (lastrot == Quaternion.Euler(100, 100, 100))
			{
				lastrot = transform.rotation;
			}
			else
			{
				transform.rotation = lastrot;
			}
		}

		if (!isDead)
			GetCurrentPos();

	}

	public virtual void DeathAnimAccessories() { }
	/// <summary>
	/// Starts at a value no real rotation is expected to hold, so the first shadow frame can tell
	/// that no rotation is stored.
	/// </summary>
	Quaternion lastrot = Quaternion.Euler(100, 100, 100);
	/// <summary>
	/// Takes the unit out of the game manager's action flow: the first action is removed if this
	/// unit was acting, otherwise its queued entry. It then clears all effects and dissolves the
	/// body.
	/// </summary>
	IEnumerator DeathAnim(bool IsUnderLife = false)
	{
		float DissolvenceTime = 0;
		bool IsDeathCubeSpawned = false;
		GameObject CubeGO = null;
		if (amIActing)
		{
			GameManagerScript.CurrentGameManager.RemoveGameManagerFirstAction();
		}
		else
		{
			GameManagerScript.CurrentGameManager.RemoveGameManagerQueueAction(this);
		}
		// Clearing the list also removes the Life entry, so one Life effect gives one revival.
		SEBSList = new List<StatsEffectBySkill>();
		while (DissolvenceTime < 1)
		{
			yield return new WaitForEndOfFrame();
			// Body.material gives this renderer its own material instance, so only this body
			// dissolves. At 3 per second the fade takes about a third of a second.
			Body.material.SetFloat("_DissolveAmount", DissolvenceTime);
			// The death cube spawns halfway through the fade. It is registered on the board only
			// for a real death; a Life revival hides it again.
			if (DissolvenceTime > .5f && !IsDeathCubeSpawned)
			{
				IsDeathCubeSpawned = true;
				CubeGO = Instantiate(DieCube, transform.position, Quaternion.Euler(-90, 0, 45));

				//spawn cube
				if (!IsUnderLife)
				{
					DeadCubeScript Dcs = CubeGO.GetComponent<DeadCubeScript>();
					GameManagerScript.CurrentGameManager.DeathCubes.Add(Dcs);
					Dcs.CurrentPosOnTheMatrix = CurrentPosOnTheMatrix;
					GameManagerScript.CurrentGameManager.SetDeathCharacterPos(CurrentPosOnTheMatrix);

				}
			}
			DissolvenceTime += Time.deltaTime * 3;
		}
		if (IsUnderLife)
		{
			yield return new WaitForSeconds(4);
			GameManagerScript.CurrentGameManager.AddGameManagerActionToList(new GameManagerAction(this, new EventBaseScript()), -1);
			// Revival restores half the base HP, for example 120 gives 60, and adds a game manager
			// action for the unit at position -1.
			characterStats.HP = characterStats.BaseHP / 2;
			isDead = false;
			// Back on the field: it left ListOfCharacters when it fell, and its body dissolved.
			GameManagerScript.CurrentGameManager.ListOfCharacters.Add(this);
			Body.material.SetFloat("_DissolveAmount", 0);

			if (CubeGO != null)
			{
				CubeGO.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(5);


		}

	}
	public void DamageHealingPopup(float Values)
	{
		// The second argument is true for zero or negative values and false for positive ones; the
		// popup appears at the unit's cell.
		GameManagerScript.CurrentGameManager.ChildStats.SetWorkToChild(Values, Values > 0 ? false : true, GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(CurrentPosOnTheMatrix));
	}
	public void Miss(Vector3 HetToSpawn)
	{
		GameManagerScript.CurrentGameManager.ChildStats.SetMiss(BarsInBattlefield.healthBar, HetToSpawn);
	}
	public void Dodge(Vector3 HetToSpawn)
	{
		GameManagerScript.CurrentGameManager.ChildStats.SetDodge(BarsInBattlefield.healthBar, HetToSpawn);
	}
	public void Defend(Vector3 HetToSpawn)
	{
		GameManagerScript.CurrentGameManager.ChildStats.SetDefend(BarsInBattlefield.healthBar, HetToSpawn);
	}
	public void CriticalHit(Vector3 HetToSpawn)
	{
		GameManagerScript.CurrentGameManager.ChildStats.SetCriticalHit(BarsInBattlefield.healthBar, HetToSpawn);
	}

	/// <summary>
	/// Called by name through Invoke one second after a death without Life.
	/// </summary>
	void Die()
	{
		gameObject.SetActive(false);
		FMODUnity.RuntimeManager.PlayOneShot(audioManager.death);
	}

	/// <summary>
	/// Only real units take a card portrait. The body is moved to the Card1 layer and rendered into
	/// CardRT[0], the pixels are copied into a new texture that becomes CharImage, and then the
	/// body goes back to the Default layer and both cameras are disabled.
	/// </summary>
	public virtual void SetUpAccrssories()
	{
		if (!AmIAShadow)
		{
			if (PlayerType == Players.p1)
			{
				CameraRight.gameObject.SetActive(true);
			}
			else
			{
				CameraLeft.gameObject.SetActive(true);
			}
			CameraRight.gameObject.SetActive(true);
			CameraRight.targetTexture = GameManagerScript.CurrentGameManager.CardRT[0];
			// The culling mask has only the Card1 bit set, so the card cameras draw the body and
			// nothing on other layers.
			CameraRight.cullingMask = 1 << LayerMask.NameToLayer("Card1");


			CameraLeft.gameObject.SetActive(true);
			CameraLeft.targetTexture = GameManagerScript.CurrentGameManager.CardRT[0];
			CameraLeft.cullingMask = 1 << LayerMask.NameToLayer("Card1");
			Body.gameObject.layer = LayerMask.NameToLayer("Card1");

			Camera cam = CameraRight.gameObject.activeInHierarchy ? CameraRight : CameraLeft;

			// ReadPixels copies from whatever RenderTexture is active, so the camera's texture is
			// made active for the copy and the previous one is restored afterwards.
			RenderTexture previus = RenderTexture.active;
			RenderTexture.active = cam.activeTexture;

			cam.Render();
			Texture2D image = new Texture2D(cam.activeTexture.width, cam.activeTexture.height, TextureFormat.ARGB32, false);


			Color Trans = Color.clear;
			Color[] TransArray = new Color[image.width * image.height];
			for (int i = 0; i < TransArray.Length; i++)
			{
				TransArray[i] = Trans;
			}
			image.SetPixels(TransArray);
			for (int i = 0; i < 100; i++)
			{
				for (int i2 = 0; i2 < 15; i2++)
				{
					image.SetPixel(i, i2, Color.green);
				}
			}

			image.Apply();
			image.ReadPixels(new Rect(0, 0, cam.activeTexture.width, cam.activeTexture.height), 0, 0);
			image.Apply(false);

			RenderTexture.active = previus;
			CharImage = Sprite.Create(image, new Rect(Vector2.zero, new Vector2(image.width, image.height)), new Vector2(0.5f, 0.5f));
			Body.gameObject.layer = LayerMask.NameToLayer("Default");

			CameraLeft.gameObject.SetActive(false);
			CameraRight.gameObject.SetActive(false);
		}

	}

	public void GetCurrentPos()
	{
		// The ray starts one unit up and half a unit ahead of the pivot and has no length limit,
		// so the cell read is the floor just in front of the unit.
		var R = Physics.RaycastAll(transform.position + Vector3.up + transform.forward / 2, Vector3.down * 2);
		if (R.ToList().Where(r => r.collider.tag == "Floor").ToList().Count > 0)
		{
			Transform HitPos = R.ToList().Where(r => r.collider.tag == "Floor").First().transform;
			Vector2 OldPos = CurrentPosOnTheMatrix;
			CurrentSFS = HitPos.GetComponentInParent<SingleFloorScript>();
			CurrentPosOnTheMatrix = CurrentSFS.HexagonPos;
			if (!AmIAShadow)
			{
				// Non-shadow units clear their previous cell and mark the new one every frame.
				// Shadows never mark the matrix.
				GameManagerScript.CurrentGameManager.SetCharacterOnMatrix(OldPos, MatrixElement.None);
				GameManagerScript.CurrentGameManager.SetCharacterOnMatrix(CurrentPosOnTheMatrix, MatrixElement.Character);
			}
		}
	}
	public void SetMaterialForShadow()
	{
		isSkill4Shadow = true;
	}
	public void SaveCharLevel()
	{
		characterStats.SaveCharLevel();
	}
	#region Skill4

	/// <summary>
	/// Undoes a Trick swap, then resets isTrick and every OldPos field to (-1, -1). With a shadow
	/// position stored, the unit found there moves to the target's cell and the current shadow
	/// moves back to the shadow's cell. Otherwise this unit and the unit at OldPosPlayer trade
	/// places.
	/// </summary>
	public void Trick()
	{
		if (isTrick)
		{
			Vector3 Wpos;
			if (OldPosShadow != new Vector2(-1, -1))
			{
				Wpos = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(OldPosTarget).position;
				GameManagerScript.CurrentGameManager.GetCharBaseFromPos(OldPosShadow).transform.position = Wpos;

				if (GameManagerScript.CurrentGameManager.CurrentCharShadow != null)
				{
					GameManagerScript.CurrentGameManager.CurrentCharShadow.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(OldPosShadow).position;
				}
			}
			else
			{
				Wpos = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(OldPosPlayer).position;
				GameManagerScript.CurrentGameManager.GetCharBaseFromPos(OldPosPlayer).transform.position = transform.position;

				transform.position = Wpos;

			}
			OldPosShadow = new Vector2(-1, -1);
			isTrick = false;
			OldPosPlayer = new Vector2(-1, -1);
			OldPosTarget = new Vector2(-1, -1);
			OldPosShadow = new Vector2(-1, -1);

		}
	}


	public void EndTurn()
	{
		Trick();
	}

	#endregion
	#region Skill6

	public void GainSage()
	{
	}
	#endregion
	/// <summary>
	/// Each slot that has a skill moves one step toward that skill's SkillCoolDown and stops there.
	/// With a cooldown of 3 it goes 0, 1, 2, 3, 3. ListOfSkills must hold an entry named like each
	/// listed skill, because First throws on an empty sequence.
	/// </summary>
	public void AddTurnCoolDown()
	{
		if (SkillsList.Count >= 1)
			Skill1CoolDown += (Skill1CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == SkillsList[0].ToString()).First().SkillCoolDown ? 0 : 1);
		if (SkillsList.Count >= 2)
			Skill2CoolDown += (Skill2CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == SkillsList[1].ToString()).First().SkillCoolDown ? 0 : 1);
		if (SkillsList.Count >= 3)
			Skill3CoolDown += (Skill3CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == SkillsList[2].ToString()).First().SkillCoolDown ? 0 : 1);
		if (SkillsList.Count == 4)
			Skill4CoolDown += (Skill4CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == SkillsList[3].ToString()).First().SkillCoolDown ? 0 : 1);
	}

	#region SEB Skills
	/// <summary>
	/// Plays the buff or debuff animation and then stores the effect. A repeated SType only
	/// refreshes Turns, so the stored Value and OldValue stay the same. Wound is not applied now;
	/// DoAction applies it at each turn end.
	/// </summary>
	public void AddSEBListElement(StatsEffectBySkill SEBSkill, AnimationStateType BuffDebuff = AnimationStateType.Hit, float Delay = 0)
	{
		StartCoroutine(CurrentAnimator.SetAnimation(BuffDebuff, 0));

		if (SEBSList.Where(r => r.SType == SEBSkill.SType).ToList().Count == 0)
		{
			SEBSList.Add(SEBSkill);
		}
		else
		{
			SEBSList.Where(r => r.SType == SEBSkill.SType).First().Turns = SEBSkill.Turns;
		}
		if (SEBSkill.SType != SkillsType.Wound)
		{
			SetSEBSkill(SEBSkill);
		}

		if (SEBSkill.SType == SkillsType.Shadow || SEBSkill.SType == SkillsType.Trap)
		{
			SetParticlesSystemOfSkillAsChild(SEBSkill.SType, true);
		}
	}
	/// <summary>
	/// Shows the skill's looping particle at the unit's cell for one second. Realtime waiting keeps
	/// the duration unaffected by time scale.
	/// </summary>
	public IEnumerator SetParticlesSystemOfSkill(SkillsType SType)
	{
		ParticleSystem Loop = ParticlesSystemPool.Instance.GetLoopParticleByName(SType.ToString());
		Loop.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(CurrentPosOnTheMatrix).position;
		Loop.gameObject.SetActive(true);
		yield return new WaitForSecondsRealtime(1f);
		Loop.gameObject.SetActive(false);
	}

	/// <summary>
	/// Parenting the particle to the body makes it follow the unit. Shadow and Trap keep a
	/// reference so that the turn-end cleanup can switch them off.
	/// </summary>
	public void SetParticlesSystemOfSkillAsChild(SkillsType SType, bool OnOff)
	{
		ParticleSystem Loop = ParticlesSystemPool.Instance.GetLoopParticleByName(SType.ToString());
		Loop.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(CurrentPosOnTheMatrix).position;
		Loop.transform.parent = Body.transform;
		Loop.gameObject.SetActive(OnOff);

		if (SType == SkillsType.Shadow) ShadowPs = Loop.gameObject;
		if (SType == SkillsType.Trap) TrapPs = Loop.gameObject;
	}
	/// <summary>
	/// isNew true applies Value and false restores OldValue for stat types. HP, HPPerc and Bleed
	/// add Value to HP only when applied, so a negative Value deals damage. Positioning runs on
	/// both calls, while Material acts only on revert and Queue only on apply.
	/// </summary>
	private void SetSEBSkill(StatsEffectBySkill SEBSkill, bool isNew = true)
	{
		UndrSebSkill?.Invoke();
		switch (SEBSkill.SEType)
		{
			case StatsEffectedType.Agility:
				break;
			case StatsEffectedType.Defence:
				characterStats.Defence = isNew ? (float)SEBSkill.Value : (float)SEBSkill.OldValue;
				break;
			case StatsEffectedType.MagicDamageHealing:
				break;
			case StatsEffectedType.ActionTiming:
				break;
			case StatsEffectedType.MovingRange:
				characterStats.MovingRange = isNew ? Convert.ToInt32(SEBSkill.Value) : Convert.ToInt32(SEBSkill.OldValue);
				break;
			case StatsEffectedType.PhysicalAbsortion:
				characterStats.PhysicalAbsortion = isNew ? (float)SEBSkill.Value : (float)SEBSkill.OldValue;
				break;
			case StatsEffectedType.PhysicalDamage:
				characterStats.PhysicalDamage = isNew ? (float)SEBSkill.Value : (float)SEBSkill.OldValue;
				break;
			case StatsEffectedType.Power:
				break;
			case StatsEffectedType.Spirit:
				break;
			case StatsEffectedType.HPPerc:
				if (isNew)
				{
					DamageHealingPopup(characterStats.HP / 100 * (float)SEBSkill.Value);
					// Percent of current HP: HP 80 with Value 25 adds 20.
					characterStats.HP += characterStats.HP / 100 * (float)SEBSkill.Value;
				}
				break;
			case StatsEffectedType.HP:
				if (isNew)
				{
					DamageHealingPopup((float)SEBSkill.Value);
					characterStats.HP += (float)SEBSkill.Value;
				}
				break;
			case StatsEffectedType.None:
				break;
			case StatsEffectedType.Bleed:
				if (isNew)
				{
					DamageHealingPopup((float)SEBSkill.Value);
					characterStats.HP += (float)SEBSkill.Value;
				}
				break;
			case StatsEffectedType.Material:
				if (!isNew)
				{
					Body.sharedMaterial = GameManagerScript.CurrentGameManager.CharMaterialBase;
				}
				break;
			case StatsEffectedType.Death:
				break;
			case StatsEffectedType.Positioning:
				StartCoroutine(MoveInAStreightLine((Vector2)SEBSkill.Value));
				break;
			case StatsEffectedType.Queue:
				if (isNew)
				{
					GameManagerScript.CurrentGameManager.MoveGameManagerQueueAction(this, (int)SEBSkill.Value);
				}
				break;
		}
	}

	/// <summary>
	/// Slides 0.15 world units per physics step and snaps once within 0.05. A distance of 3 takes
	/// about 20 steps.
	/// </summary>
	IEnumerator MoveInAStreightLine(Vector2 NewPos)
	{
		bool isArrived = false;
		Vector3 NewPosV3 = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(NewPos).position;
		while (!isArrived)
		{
			yield return new WaitForFixedUpdate();
			transform.position = Vector3.MoveTowards(transform.position, NewPosV3, 0.15f);
			if (Vector3.Distance(transform.position, NewPosV3) < 0.05f)
			{
				isArrived = true;
				transform.position = NewPosV3;
			}
		}

	}

	/// <summary>
	/// Builds the sign of the step that points away from the enemy on each axis. It then asks
	/// CheckFleeDirection for a free cell, starting from the enemy's cell, and returns (-1, -1)
	/// when nothing fits. Example: enemy (3,5), unit (3,4) gives the offset (0,-1) and the Front
	/// direction.
	/// </summary>
	public Vector2 MoveBack(Vector2 EnemyPos)
	{
		Vector2 EnmOffSet = Vector2.zero;
		if (EnemyPos.x == CurrentPosOnTheMatrix.x) EnmOffSet.x = 0;
		else if (EnemyPos.x > CurrentPosOnTheMatrix.x) EnmOffSet.x = -1;
		else if (EnemyPos.x < CurrentPosOnTheMatrix.x) EnmOffSet.x = 1;

		if (EnemyPos.y == CurrentPosOnTheMatrix.y) EnmOffSet.y = 0;
		else if (EnemyPos.y > CurrentPosOnTheMatrix.y) EnmOffSet.y = -1;
		else if (EnemyPos.y < CurrentPosOnTheMatrix.y) EnmOffSet.y = 1;

		SingleFloorScript EnemySFS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(EnemyPos);
		Vector2 GivenPos = Vector2.zero;
		if (EnmOffSet == new Vector2(0, 1))
		{
			GivenPos = CheckFleeDirection(EnemySFS, HexSideType.Back, HexSideType.Back, HexSideType.Back);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}
		else if (EnmOffSet == new Vector2(0, -1))
		{
			GivenPos = CheckFleeDirection(EnemySFS, HexSideType.Front, HexSideType.Front, HexSideType.Front);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}
		else if (EnmOffSet == new Vector2(-1, 0))
		{
			if ((int)EnmOffSet.x > 4) GivenPos = CheckFleeDirection(EnemySFS, HexSideType.FrontR, HexSideType.FrontR, HexSideType.FrontR);
			if ((int)EnmOffSet.x < 4) GivenPos = CheckFleeDirection(EnemySFS, HexSideType.BackR, HexSideType.BackR, HexSideType.BackR);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}
		else if (EnmOffSet == new Vector2(1, 0))
		{
			if ((int)EnmOffSet.x > 4) GivenPos = CheckFleeDirection(EnemySFS, HexSideType.FrontL, HexSideType.FrontL, HexSideType.FrontL);
			if ((int)EnmOffSet.x < 4) GivenPos = CheckFleeDirection(EnemySFS, HexSideType.BackL, HexSideType.BackL, HexSideType.BackL);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}
		else if (EnmOffSet == new Vector2(1, 1))
		{
			GivenPos = CheckFleeDirection(EnemySFS, HexSideType.BackL, HexSideType.BackL, HexSideType.BackL);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}
		else if (EnmOffSet == new Vector2(-1, 1))
		{
			GivenPos = CheckFleeDirection(EnemySFS, HexSideType.BackR, HexSideType.BackR, HexSideType.BackR);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}
		else if (EnmOffSet == new Vector2(1, -1))
		{
			GivenPos = CheckFleeDirection(EnemySFS, HexSideType.FrontL, HexSideType.Front, HexSideType.BackL);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}
		else if (EnmOffSet == new Vector2(-1, -1))
		{
			GivenPos = CheckFleeDirection(EnemySFS, HexSideType.FrontR, HexSideType.FrontR, HexSideType.FrontR);
			if (GivenPos != new Vector2(-1, -1)) return GivenPos;
		}

		return new Vector2(-1, -1);


	}

	/// <summary>
	/// The first step from the given cell along dir1 must stay in the 9 by 9 grid and inside the
	/// hex, be empty, and be at the same height. A second step then tries dir1, dir2 and dir3 and
	/// returns the first cell that passes. If none does, the first-step cell is returned; if the
	/// first step fails, the result is (-1, -1).
	/// </summary>
	public Vector2 CheckFleeDirection(SingleFloorScript singleFloorScript, HexSideType dir1, HexSideType dir2, HexSideType dir3)
	{
		SingleFloorScript singleFloorScript2;
		Vector2 Sides = singleFloorScript.GetBrotherDir(dir1);
		singleFloorScript2 = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Sides);
		if (Sides.x >= 0 && Sides.x < 9 && Sides.y >= 0 && Sides.y < 9 && GameManagerScript.CurrentGameManager.IsPosInsideTheHex(Sides) && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(singleFloorScript2.HexagonPos) == MatrixElement.None && singleFloorScript.HeightType == singleFloorScript2.HeightType)
		{
			Vector2 Sides2 = singleFloorScript2.GetBrotherDir(dir1);
			SingleFloorScript singleFloorScript3 = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Sides2);

			if (Sides2.x >= 0 && Sides2.x < 9 && Sides2.y >= 0 && Sides2.y < 9 && GameManagerScript.CurrentGameManager.IsPosInsideTheHex(Sides2) && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(Sides2) == MatrixElement.None && singleFloorScript2.HeightType == singleFloorScript3.HeightType)
			{
				return Sides2;
			}
			else
			{
				Sides2 = singleFloorScript2.GetBrotherDir(dir2);
				singleFloorScript3 = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Sides2);
				if (Sides2.x >= 0 && Sides2.x < 9 && Sides2.y >= 0 && Sides2.y < 9 && GameManagerScript.CurrentGameManager.IsPosInsideTheHex(Sides2) && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(Sides2) == MatrixElement.None && singleFloorScript2.HeightType == singleFloorScript3.HeightType)
				{
					return Sides2;
				}
				Sides2 = singleFloorScript2.GetBrotherDir(dir3);
				singleFloorScript3 = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Sides2);
				if (Sides2.x >= 0 && Sides2.x < 9 && Sides2.y >= 0 && Sides2.y < 9 && GameManagerScript.CurrentGameManager.IsPosInsideTheHex(Sides2) && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(Sides2) == MatrixElement.None && singleFloorScript2.HeightType == singleFloorScript3.HeightType)
				{
					return Sides2;
				}
				return Sides;
			}
		}
		return new Vector2(-1, -1);
	}
	/// <summary>
	/// Works on the shared material, so every renderer using it fades together. Fading out adds
	/// 0.015 per frame, about 67 frames from 0, and then disables the object. Fading in takes 0.01
	/// per frame, about 100 frames, back to 0.
	/// </summary>
	public IEnumerator DissolveAppear(bool appearDiss)
	{
		float DissolvenceTime = Body.sharedMaterial.GetFloat("_DissolveAmount");
		if (!appearDiss)
		{
			while (DissolvenceTime < 1)
			{
				yield return new WaitForEndOfFrame();
				DissolvenceTime += 0.015f;
				Body.sharedMaterial.SetFloat("_DissolveAmount", DissolvenceTime);
			}
			gameObject.SetActive(false);
		}
		else
		{
			while (DissolvenceTime > 0)
			{
				yield return new WaitForEndOfFrame();
				DissolvenceTime -= 0.01f;
				Body.sharedMaterial.SetFloat("_DissolveAmount", DissolvenceTime);
			}
		}
	}
	#endregion

}
