/*
 * Decides, on a worker thread, what an AI-controlled unit does in its turn, and queues the result
 * as CharacterActions in GMaction, which Update then hands to CharacterBase.DoAction. Update
 * starts a decision when the unit may act and its AIstatetype is None, and finishes it once the
 * thread has ended while the state is still Processing. The thread runs GetNextAction:
 * PopulateLists sorts nearby units and death cubes into in-reach and out-of-reach lists, then
 * ActionDecider (basic attack) and SkillDecider (tag-scored skills called by reflection) run in a
 * random order. NextHexPos, the range lists and GMaction are shared by all these steps. If no walk
 * was planned, MoveAction picks one on the main thread before the hand-off.
 */
using Dreamteck.Splines.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Start fetches CharacterBase and CharacterStats with GetComponent, so both must sit on the same
/// GameObject as this component.
/// </summary>
public class CharacterAI : MonoBehaviour
{
    /// <summary>
    /// Built up by the worker thread during a decision and written to the log by Update once the
    /// thread has ended; Update clears it when a new decision starts.
    /// </summary>
    public string LogThread = "";

    public CharacterBase characterBase;
    public CharacterStats characterStats;
    /// <summary>
    /// Floor of the hex that ranges are measured from. PopulateLists sets it, and FleeAway, Charge
    /// and GetBestPosOnMovementRange read it.
    /// </summary>
    public SingleFloorScript CharHexSS;
    public AIAction LastAction;
    /// <summary>
    /// Non-null from StartNewThread until Update sees the thread finished and hands off the
    /// actions.
    /// </summary>
    public Thread thread;
    /// <summary>
    /// (-1,-1) means no walk has been planned in this decision. Once a decider queues a walk, this
    /// holds its destination, and PopulateLists then measures ranges from it. Several deciders skip
    /// moving while it is set.
    /// </summary>
    public Vector2 NextHexPos;

    /// <summary>
    /// One entry per skill slot, keyed by the slot's CharUIMode and its AISkillClass. The value is
    /// the last score SkillDecider gave that skill.
    /// </summary>
    Dictionary<KeyValuePair<CharUIMode, AISkillClass>, float> ResSkill;

    public bool _CanIAct;
    /// <summary>
    /// Trait weights. Each scoring method adds one of them for every condition that holds.
    /// </summary>
    public AIBehaviourType AIB;

    private Type thisType;
    /// <summary>
    /// Filled in Start by looking up methods by skill name; SkillDecider invokes the one that
    /// matches a ready slot.
    /// </summary>
    private MethodInfo MethodSkill1;
    private MethodInfo MethodSkill2;
    private MethodInfo MethodSkill3;
    private MethodInfo MethodSkill4;

    public List<Vector2> ReachableHexagons = new List<Vector2>();

    //Characters
    public List<CharacterInRange> CharactersRangeList = new List<CharacterInRange>();

    /// <summary>
    /// Filled by PopulateLists. The physical-reach lists hold units whose Range is at most
    /// PhysicalAttackRange + MovingRange.
    /// </summary>
    public List<EnemyInRange> EnemyInPhysicalRangeList = new List<EnemyInRange>();
    public List<AllyInRange> AllyInPhysicalRangeList = new List<AllyInRange>();
    public List<SageInRange> SageInPhysicalRangeList = new List<SageInRange>();
    public List<CubeInRange> DeadCubeInPhysicalRangeList = new List<CubeInRange>();

    /// <summary>
    /// Same as the physical lists, but with MagicDistance + MovingRange as the limit; they stay
    /// empty when MagicDistance is 0.
    /// </summary>
    public List<EnemyInRange> EnemyInMagicalRangeList = new List<EnemyInRange>();
    public List<AllyInRange> AllyInMagicalRangeList = new List<AllyInRange>();
    public List<SageInRange> SageInMagicalRangeList = new List<SageInRange>();
    public List<CubeInRange> DeadCubeInMagicalRangeList = new List<CubeInRange>();

    /// <summary>
    /// Units beyond physical reach (PhysicalAttackRange + MovingRange), whatever the unit's magic
    /// reach.
    /// </summary>
    public List<EnemyInRange> EnemyOutRangeList = new List<EnemyInRange>();
    public List<AllyInRange> AllyOutRangeList = new List<AllyInRange>();
    public List<SageInRange> SageOutRangeList = new List<SageInRange>();
    public List<CubeInRange> DeadCubeOutRangeList = new List<CubeInRange>();

    public List<MoveHexInRange> MovingAndPhysicalAttackRangeHex = new List<MoveHexInRange>();
    public List<MoveHexInRange> MovingAndMagicalAttackRangeHex = new List<MoveHexInRange>();
    public List<MoveHexInRange> MovingRangeHex = new List<MoveHexInRange>();

    /// <summary>
    /// Holds the three trait names with the AIB weights. MoveAction copies only its keys and
    /// replaces the values.
    /// </summary>
    Dictionary<string, float> CNat = new Dictionary<string, float>();

    Dictionary<CharacterActionType, float> ResD = new Dictionary<CharacterActionType, float>();

    /// <summary>
    /// Action queue for the current decision. Every decider appends to it, and Update hands the
    /// whole object to CharacterBase.
    /// </summary>
    public GameManagerAction GMaction = new GameManagerAction();

    public List<AISkillClass> ListOfSkills = new List<AISkillClass>();



    //Conditions
    public bool CanIAct { get { return _CanIAct; } set { _CanIAct = value; } }

    // Use this for initialization
    public void Start()
    {
        // Start must run before any decision, because it fills ResSkill, the cached skill methods
        // and CNat, which SkillDecider and MoveAction read.
        characterBase = GetComponent<CharacterBase>();
        characterStats = GetComponent<CharacterStats>();
        GMaction.CB = characterBase;

        // Every entry of characterBase.SkillsList needs a matching AISkillClass in this list. The
        // First() call in the loop below throws InvalidOperationException when none matches.
        ListOfSkills = Utils.Deserialize<List<AISkillClass>>("AISkillList");

        ResSkill = new Dictionary<KeyValuePair<CharUIMode, AISkillClass>, float>();

        // GetType gives the runtime type, so public methods of a subclass can also be found by
        // name below.
        thisType = GetType();

        // Slot s maps to CharUIMode.Skill1 + s, so slot 0 must be CharUIMode.Skill1 and so on.
        // Only four slots have a method field; a fifth skill would get a score but no method.
        for (int s = 0; s < characterBase.SkillsList.Count; s++)
        {
            ResSkill.Add(new KeyValuePair<CharUIMode, AISkillClass>(CharUIMode.Skill1 + s, (ListOfSkills.Where(r => r.Skill == characterBase.SkillsList[s])).First()), 0);
            switch (s)
            {
                case 0:
                    // GetMethod looks for a public method named exactly like the skill enum value,
                    // such as Heal or Frost. SkillDecider invokes it with one CharacterStateType
                    // argument and casts the result to bool, so each named method must take that
                    // single argument and return bool. If no public method has the name, the field
                    // stays null.
                    MethodSkill1 = thisType.GetMethod(characterBase.SkillsList[s].ToString());
                    break;

                case 1:
                    MethodSkill2 = thisType.GetMethod(characterBase.SkillsList[s].ToString());
                    break;

                case 2:
                    MethodSkill3 = thisType.GetMethod(characterBase.SkillsList[s].ToString());
                    break;

                case 3:
                    MethodSkill4 = thisType.GetMethod(characterBase.SkillsList[s].ToString());
                    break;
            }
        }

        // These are the only places where the AIB values enter CNat.
        CNat.Add("Bravery", AIB.Bravery);
        CNat.Add("Comradery", AIB.Comradery);
        CNat.Add("Strategy", AIB.Strategy);
    }
    private void Update()
    {
        // CanIAct gates both starting and finishing a decision. It is set false at hand-off, so no
        // new decision starts until it is set true again.
        if (CanIAct)
        {
            // AIstatetype None means no decision is running. NextHexPos and the action list must
            // be reset before the thread starts, because the thread reads NextHexPos and appends
            // to the list.
            if (characterBase.AIstatetype == AIStateType.None)
            {
                LogThread = string.Empty;
                NextHexPos = new Vector2(-1, -1);
                Utils.WriteLog("CharacterAI CanIAct = true && ActionTime > moveTime && AIstatetype = None", Color.blue);
                GMaction.action = new List<CharacterAction>();
                StartNewThread();
            }


            if (thread != null)
            {
                // The Processing test makes sure a finished thread is handled once: the state
                // moves to Waiting in this same block, and thread is cleared.
                if (!thread.IsAlive && characterBase.AIstatetype == AIStateType.Processing)
                {
                    CanIAct = false;
                    thread = null;
                    Utils.WriteLog(LogThread, Color.blue);
                    characterBase.AIstatetype = AIStateType.Waiting;
                    // MoveAction runs here, on the main thread, only when neither decider planned
                    // a walk and the unit can move at all. It may append one more walk to the same
                    // action list.
                    if (NextHexPos == new Vector2(-1, -1) && characterStats.MovingRange != 0)
                    {
                        MoveAction();
                    }

                    characterBase.GMaction = GMaction;
                    // The object is handed over after every append is done, and the thread has
                    // already ended, so CharacterBase reads a finished list.
                    characterBase.DoAction(false);
                }
            }
        }
    }

    /// <summary>
    /// Setting Processing before the thread starts keeps Update from starting a second thread in a
    /// later frame, and marks this thread for the finish check.
    /// </summary>
    public void StartNewThread()
    {
        characterBase.AIstatetype = AIStateType.Processing;
        thread = new Thread(AIStarter);
        thread.Start();
    }

    #region decision maker
    /// <summary>
    /// Returns true when CheckFleeDirection queued a two-hex walk away from EnemyPos. Each axis of
    /// the enemy offset becomes its opposite sign. Example: with the unit at (4,4) and the enemy at
    /// (5,6), x gives -1 and y gives -1, so BackL, Back and FrontL are tried. Offsets (0,0), (1,0)
    /// and (-1,0) match no case and return false with nothing queued.
    /// </summary>
    public bool FleeAway(Vector2 EnemyPos)
    {
        Vector2 EnemyRelPos = Vector2.zero;
        List<HexSideType> fleeDirs = new List<HexSideType>();
        if (EnemyPos.x == characterBase.CurrentPosOnTheMatrix.x)
        {
            EnemyRelPos.x = 0;
        }
        else if (EnemyPos.x > characterBase.CurrentPosOnTheMatrix.x)
        {
            EnemyRelPos.x = -1;
        }
        else if (EnemyPos.x < characterBase.CurrentPosOnTheMatrix.x)
        {
            EnemyRelPos.x = 1;
        }
        if (EnemyPos.y == characterBase.CurrentPosOnTheMatrix.y)
        {
            EnemyRelPos.y = 0;
        }
        else if (EnemyPos.y > characterBase.CurrentPosOnTheMatrix.y)
        {
            EnemyRelPos.y = -1;
        }
        else if (EnemyPos.y < characterBase.CurrentPosOnTheMatrix.y)
        {
            EnemyRelPos.y = 1;
        }
        #region

        // Each case lists the hex sides in order of preference, and CheckFleeDirection tries them
        // in that order for both steps.
        if (EnemyRelPos == new Vector2(0, 1))
        {
            fleeDirs.Add(HexSideType.Front);
            fleeDirs.Add(HexSideType.FrontR);
            fleeDirs.Add(HexSideType.FrontL);

            if (CheckFleeDirection(CharHexSS, fleeDirs))
            {
                return true;
            }
        }
        else if (EnemyRelPos == new Vector2(1, 1))
        {
            fleeDirs.Add(HexSideType.FrontR);
            fleeDirs.Add(HexSideType.Front);
            fleeDirs.Add(HexSideType.BackR);

            if (CheckFleeDirection(CharHexSS, fleeDirs))
            {
                return true;
            }

        }
        else if (EnemyRelPos == new Vector2(-1, 1))
        {
            fleeDirs.Add(HexSideType.FrontL);
            fleeDirs.Add(HexSideType.Front);
            fleeDirs.Add(HexSideType.BackL);
            if (CheckFleeDirection(CharHexSS, fleeDirs))
            {
                return true;
            }
        }
        else if (EnemyRelPos == new Vector2(1, -1))
        {
            fleeDirs.Add(HexSideType.BackR);
            fleeDirs.Add(HexSideType.Back);
            fleeDirs.Add(HexSideType.FrontR);
            if (CheckFleeDirection(CharHexSS, fleeDirs))
            {
                return true;
            }
        }
        else if (EnemyRelPos == new Vector2(-1, -1))
        {
            fleeDirs.Add(HexSideType.BackL);
            fleeDirs.Add(HexSideType.Back);
            fleeDirs.Add(HexSideType.FrontL);
            if (CheckFleeDirection(CharHexSS, fleeDirs))
            {
                return true;
            }
        }
        else if (EnemyRelPos == new Vector2(0, -1))
        {
            fleeDirs.Add(HexSideType.Back);
            fleeDirs.Add(HexSideType.BackL);
            fleeDirs.Add(HexSideType.BackR);
            if (CheckFleeDirection(CharHexSS, fleeDirs))
            {
                return true;
            }
        }


        #endregion
        return false;
    }

    /// <summary>
    /// Looks for a walkable hex two steps from singleFloorScript. Each step goes along one of
    /// fleeDirs, and each climb or drop stays within the unit's Jump. The first pair found (in list
    /// order for the first step, then for the second) is queued as a Walk to the second hex, and
    /// true is returned. The middle hex is never the destination. Returns false with nothing queued
    /// when no pair fits.
    /// </summary>
    public bool CheckFleeDirection(SingleFloorScript singleFloorScript, List<HexSideType> fleeDirs)
    {
        SingleFloorScript HexAround, HexAroundAround;

        foreach (HexSideType FleeDir in fleeDirs)
        {
            Vector2 HexAroundPos = singleFloorScript.GetBrotherDir(FleeDir);
            // The neighbour's floor is fetched before the 9x9 bounds test, but it is read only
            // after the position passes that test and the board-shape test.
            HexAround = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(HexAroundPos);
            if (HexAroundPos.x >= 0 && HexAroundPos.x < 9 && HexAroundPos.y >= 0 && HexAroundPos.y < 9)
            {
                if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(HexAroundPos))
                {
                    if (GameManagerScript.CurrentGameManager.GetMatrixElementInPos(HexAroundPos) == MatrixElement.Walkable)
                    {
                        // The height step between the current hex and the neighbour must be
                        // within the unit's Jump value.
                        if (Mathf.Abs(singleFloorScript.HeightType - HexAround.HeightType) <= characterStats.baseCharInfo.Jump)
                        {


                            foreach (HexSideType FleeDirInternal in fleeDirs)
                            {
                                // The second step reuses the same direction list, so the path may
                                // bend between the allowed sides, for example Front and then
                                // FrontR.
                                Vector2 HexAroundAroundPos = HexAround.GetBrotherDir(FleeDirInternal);
                                HexAroundAround = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(HexAroundAroundPos);
                                if (HexAroundAroundPos.x >= 0 && HexAroundAroundPos.x < 9 && HexAroundAroundPos.y >= 0 && HexAroundAroundPos.y < 9)
                                {
                                    if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(HexAroundAroundPos))
                                    {
                                        if (GameManagerScript.CurrentGameManager.GetMatrixElementInPos(HexAroundAroundPos) == MatrixElement.Walkable)
                                        {
                                            if (Mathf.Abs(HexAround.HeightType - HexAroundAround.HeightType) <= characterStats.baseCharInfo.Jump)
                                            {

                                                GMaction.action.Add(new CharacterAction(HexAroundAroundPos, CharacterStateType.Walk));
                                                return true;

                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Entry point of the worker thread. GetNextAction does all the deciding, and the thread ends
    /// when it returns, which Update detects through IsAlive.
    /// </summary>
    void AIStarter()
    {
        LogThread += "CharacterAI Start Thread  ";
        GetNextAction();
    }

    /// <summary>
    /// Chooses a walk when neither decider planned one. Each of the three traits gets a score from
    /// a hit-point percentage: above 70 gives 1, above 50 gives 0.5, anything else gives -0.5.
    /// Bravery uses this unit's PercHP, Comradery the result of
    /// GetAllyAndEnemyAveragePercHP(false), and Strategy the result for true.
    /// </summary>
    private void MoveAction()
    {
        Dictionary<string, float> negNat = new Dictionary<string, float>(CNat);
        float UALT = GameManagerScript.CurrentGameManager.GetAllyAndEnemyAveragePercHP(true);
        float AALT = GameManagerScript.CurrentGameManager.GetAllyAndEnemyAveragePercHP(false);

        // Example: PercHP 80, AALT 60 and UALT 40 give Bravery 1, Comradery 0.5 and Strategy -0.5.
        // Because both tests are strict, exactly 70 scores 0.5 and exactly 50 scores -0.5.
        negNat["Bravery"] = characterStats.PercHP > 70 ? 1f : (characterStats.PercHP > 50 ? 0.5f : -0.5f);
        negNat["Comradery"] = AALT > 70 ? 1f : (AALT > 50 ? 0.5f : -0.5f);
        negNat["Strategy"] = UALT > 70 ? 1f : (UALT > 50 ? 0.5f : -0.5f);

        // Range(0, 101) on ints returns 0 to 100, so 76 of 101 draws sort highest first and the
        // rest lowest first. In the example above, the descending order acts on Bravery and the
        // ascending order on Strategy.
        int Neg = UnityEngine.Random.Range(0, 101);
        Dictionary<string, float> srtedCNat = new Dictionary<string, float>(negNat.Count);
        if (Neg <= 75)
        {

            negNat = negNat.OrderByDescending(r => r.Value).ToDictionary(t => t.Key, t => t.Value);
        }
        else
        {
            negNat = negNat.OrderBy(r => r.Value).ToDictionary(t => t.Key, t => t.Value);
        }
        // Every case returns, so only the first trait in the sorted order is acted on. If its
        // branch finds nothing, no walk is queued and no other trait is tried. OrderBy is stable,
        // so equal scores keep their earlier order.
        foreach (KeyValuePair<string, float> item in negNat)
        {
            switch (item.Key)
            {
                case "Bravery":
                    // Tries enemies beyond reach, nearest first, and walks toward the first one
                    // for which GetBestPosOnMovementRange finds a hex. AttackDistance 0 and the
                    // default possibleTarget of false let that method fall back to a hex partway
                    // along the path.
                    if (EnemyOutRangeList.Count > 0) //Attack always
                    {
                        foreach (EnemyInRange EIRL in EnemyOutRangeList.OrderBy(r => r.Range).ToList())
                        {
                            Vector2 PosMove = GetBestPosOnMovementRange(EIRL, null, null, null, 0);
                            if (PosMove == new Vector2(-1, -1))
                            {
                                continue;
                            }
                            GMaction.action.Add(new CharacterAction(PosMove, CharacterStateType.Walk));
                            break;
                        }
                    }
                    return;

                case "Strategy":
                    // Only the nearest enemy in either reach list is fled from. The loop always
                    // breaks after the first FleeAway call, whether or not a flee walk was queued,
                    // and FleeAway starts from CharHexSS as the last PopulateLists set it.
                    if (EnemyInPhysicalRangeList.Count > 0 || EnemyInMagicalRangeList.Count > 0)
                    {
                        List<EnemyInRange> TotalNearEnemy = new List<EnemyInRange>();
                        TotalNearEnemy.AddRange(EnemyInPhysicalRangeList);
                        TotalNearEnemy.AddRange(EnemyInMagicalRangeList);
                        TotalNearEnemy = TotalNearEnemy.Distinct().ToList();

                        foreach (EnemyInRange EIRAL in TotalNearEnemy.OrderBy(r => r.Range).ToList())
                        {
                            FleeAway(EIRAL.Pos);
                            break;
                        }
                    }
                    return;

                case "Comradery":
                    if (AllyInMagicalRangeList.Count > 0 || AllyInPhysicalRangeList.Count > 0)
                    {
                        List<AllyInRange> TotalAllyNear = new List<AllyInRange>();
                        TotalAllyNear.AddRange(AllyInMagicalRangeList);
                        TotalAllyNear.AddRange(AllyInPhysicalRangeList);
                        TotalAllyNear = TotalAllyNear.Distinct().ToList();
                        // Allies are taken lowest raw HP first, then nearest. AttackDistance 0
                        // below asks for a hex on the way to the ally, not one within skill reach.
                        foreach (AllyInRange ally in TotalAllyNear.OrderBy(a => a.characterBase.characterStats.HP).ThenBy(r => r.Range).ToList())
                        {
                            Vector2 destmoveClosetoAlly = GetBestPosOnMovementRange(null, null, ally, null, 0);
                            // The unit already stands beside an adjacent ally, so it walks only
                            // if a hex was found, and stops looking either way. A farther ally
                            // with no hex, (-1,-1), is skipped.
                            if (ally.Range == 1)
                            {
                                if (destmoveClosetoAlly != new Vector2(-1, -1))
                                    GMaction.action.Add(new CharacterAction(destmoveClosetoAlly, CharacterStateType.Walk));
                                break;
                            }
                            else if (destmoveClosetoAlly == new Vector2(-1, -1))
                                continue;
                            else
                            {
                                GMaction.action.Add(new CharacterAction(destmoveClosetoAlly, CharacterStateType.Walk));
                                break;
                            }

                        }
                    }
                    return;
            }
        }

    }

    /// <summary>
    /// Rebuilds every range list from scratch, so lists from an earlier call never carry over. It
    /// scans rings of radius 0 to 8 around CharHexSS and records each character or death cube with
    /// its radius as Range, then splits them by side and by reach. Reach is the attack range plus
    /// MovingRange: with PhysicalAttackRange 1 and MovingRange 3, Range 0 to 4 is in physical reach
    /// and 5 or more is out.
    /// </summary>
    private void PopulateLists()
    {
        EnemyInPhysicalRangeList = new List<EnemyInRange>();
        SageInPhysicalRangeList = new List<SageInRange>();
        AllyInPhysicalRangeList = new List<AllyInRange>();
        DeadCubeInPhysicalRangeList = new List<CubeInRange>();

        EnemyInMagicalRangeList = new List<EnemyInRange>();
        SageInMagicalRangeList = new List<SageInRange>();
        AllyInMagicalRangeList = new List<AllyInRange>();
        DeadCubeInMagicalRangeList = new List<CubeInRange>();

        EnemyOutRangeList = new List<EnemyInRange>();
        SageOutRangeList = new List<SageInRange>();
        AllyOutRangeList = new List<AllyInRange>();
        DeadCubeOutRangeList = new List<CubeInRange>();

        MovingAndPhysicalAttackRangeHex = new List<MoveHexInRange>();
        MovingAndMagicalAttackRangeHex = new List<MoveHexInRange>();
        MovingRangeHex = new List<MoveHexInRange>();

        CharactersRangeList = new List<CharacterInRange>();

        // When a walk is already planned, ranges are measured from its destination rather than
        // from where the unit stands. GetNextAction relies on this when it calls PopulateLists a
        // second time.
        CharHexSS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(NextHexPos != new Vector2(-1, -1) ? NextHexPos : characterBase.CurrentPosOnTheMatrix);
        for (int i = 0; i < 9; i++)
        {
            List<Vector2> l = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(i, CharHexSS, false, false, false, 1);
            foreach (Vector2 hex in l)
            {
                MatrixElement mE = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(hex);
                CharacterBase cB = null;
                DeadCubeScript dC = null;
                SAGEScript sC = null;

                if (mE == MatrixElement.Sage)
                {
                    sC = GameManagerScript.CurrentGameManager.GetSageFromPos(hex);
                }
                else if (mE == MatrixElement.DeathCube)
                {
                    // First throws if the matrix marks a death cube on a hex where no entry of
                    // DeathCubes has its position.
                    dC = GameManagerScript.CurrentGameManager.DeathCubes.Where(r => r.CurrentPosOnTheMatrix == hex).First();
                    CharactersRangeList.Add(new CubeInRange(i, hex, dC));

                }

                // Every scanned hex within radius MovingRange is kept, whatever stands on it; the
                // radius is the only test here.
                if (i <= characterStats.MovingRange)
                {
                    MovingRangeHex.Add(new MoveHexInRange(i, hex));
                }

                if (mE == MatrixElement.Character)
                {
                    cB = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(hex);
                    // A cube and a character are never both added for the same hex, because the
                    // matrix element is one or the other. A unit fallen under Life keeps its hex
                    // but is off the field (no characterBase) until it comes back.
                    if (cB != null)
                        CharactersRangeList.Add(new CharacterInRange(i, hex, cB));
                }
            }
        }


        // With PhysicalAttackRange 0 the physical lists stay empty, and likewise the magical lists
        // with MagicDistance 0. The scoring methods then see Count 0 for those lists.
        if (characterStats.PhysicalAttackRange > 0)
        {

            // Side is decided by PlayerType alone. Entries without a characterBase are death
            // cubes, because characters are added only with one, so they go to the cube lists
            // instead.
            CharactersRangeList.Where(r => !(r.characterBase == null) && r.characterBase.PlayerType != characterBase.PlayerType && !(r.Range > characterStats.PhysicalAttackRange + characterStats.MovingRange))
                .ToList().ForEach(a => EnemyInPhysicalRangeList.Add(new EnemyInRange(a.Range, a.Pos, a.characterBase)));


            CharactersRangeList.Where(r => !(r.characterBase == null) && r.characterBase.PlayerType == characterBase.PlayerType && !(r.Range > characterStats.PhysicalAttackRange + characterStats.MovingRange))
                .ToList().ForEach(a => AllyInPhysicalRangeList.Add(new AllyInRange(a.Range, a.Pos, a.characterBase)));

            SageInPhysicalRangeList = new List<SageInRange>();

            // The cast is valid because the scan adds entries without a characterBase only as
            // CubeInRange.
            CharactersRangeList.Where(r => r.characterBase == null && !(r.Range > characterStats.PhysicalAttackRange + characterStats.MovingRange))
                .ToList().ForEach(a => DeadCubeInPhysicalRangeList.Add(new CubeInRange(a.Range, a.Pos, ((CubeInRange)a).DeadCube)));


        }
        if (characterStats.MagicDistance > 0)
        {
            CharactersRangeList.Where(r => !(r.characterBase == null) && r.characterBase.PlayerType != characterBase.PlayerType && !(r.Range > characterStats.MagicDistance + characterStats.MovingRange))
                .ToList().ForEach(a => EnemyInMagicalRangeList.Add(new EnemyInRange(a.Range, a.Pos, a.characterBase)));


            CharactersRangeList.Where(r => !(r.characterBase == null) && r.characterBase.PlayerType == characterBase.PlayerType && !(r.Range > characterStats.MagicDistance + characterStats.MovingRange))
                .ToList().ForEach(a => AllyInMagicalRangeList.Add(new AllyInRange(a.Range, a.Pos, a.characterBase)));


            SageInMagicalRangeList = new List<SageInRange>();

            CharactersRangeList.Where(r => r.characterBase == null && !(r.Range > characterStats.MagicDistance + characterStats.MovingRange))
                .ToList().ForEach(a => DeadCubeInMagicalRangeList.Add(new CubeInRange(a.Range, a.Pos, ((CubeInRange)a).DeadCube)));
        }

        //Enemy not in orange range
        CharactersRangeList.Where(r => !(r.characterBase == null) && r.characterBase.PlayerType != characterBase.PlayerType && r.Range > characterStats.PhysicalAttackRange + characterStats.MovingRange)
            .ToList().ForEach(a => EnemyOutRangeList.Add(new EnemyInRange(a.Range, a.Pos, a.characterBase)));


        // The out-of-reach split uses physical reach only, so an enemy can be in
        // EnemyInMagicalRangeList and in EnemyOutRangeList at the same time when MagicDistance
        // exceeds PhysicalAttackRange.
        CharactersRangeList.Where(r => !(r.characterBase == null) && r.characterBase.PlayerType == characterBase.PlayerType && r.Range > characterStats.PhysicalAttackRange + characterStats.MovingRange)
            .ToList().ForEach(a => AllyOutRangeList.Add(new AllyInRange(a.Range, a.Pos, a.characterBase)));

        SageOutRangeList = new List<SageInRange>();

        CharactersRangeList.Where(r => r.characterBase == null && r.Range > characterStats.PhysicalAttackRange + characterStats.MovingRange)
            .ToList().ForEach(a => DeadCubeOutRangeList.Add(new CubeInRange(a.Range, a.Pos, ((CubeInRange)a).DeadCube)));


        // Grouping by Pos keeps one entry per hex. Radii are visited in increasing order, so if a
        // hex came back at more than one radius, the kept entry is the one with the smallest
        // Range.
        EnemyInPhysicalRangeList = EnemyInPhysicalRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();
        SageInPhysicalRangeList = SageInPhysicalRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();
        AllyInPhysicalRangeList = AllyInPhysicalRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();

        LogThread += "CharacterAI Start Decision Maker EnemyInPhysicalRangeList " + EnemyInPhysicalRangeList.Count + Environment.NewLine;
        LogThread += "CharacterAI Start Decision Maker SageInPhysicalRangeList " + SageInPhysicalRangeList.Count + Environment.NewLine;
        LogThread += "CharacterAI Start Decision Maker AllyInPhysicalRangeList " + AllyInPhysicalRangeList.Count + Environment.NewLine;

        EnemyInMagicalRangeList = EnemyInMagicalRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();
        SageInMagicalRangeList = SageInMagicalRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();
        AllyInMagicalRangeList = AllyInMagicalRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();

        LogThread += "CharacterAI Start Decision Maker EnemyInMagicalRangeList " + EnemyInMagicalRangeList.Count + Environment.NewLine;
        LogThread += "CharacterAI Start Decision Maker SageInMagicalRangeList " + SageInMagicalRangeList.Count + Environment.NewLine;
        LogThread += "CharacterAI Start Decision Maker AllyInMagicalRangeList " + AllyInMagicalRangeList.Count + Environment.NewLine;

        EnemyOutRangeList = EnemyOutRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();
        SageOutRangeList = SageOutRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();
        AllyOutRangeList = AllyOutRangeList.GroupBy(r => r.Pos).Select(g => g.First()).ToList();

        LogThread += "CharacterAI Start Decision Maker EnemyOutRangeList " + EnemyOutRangeList.Count + Environment.NewLine;
        LogThread += "CharacterAI Start Decision Maker SageOutRangeList " + SageOutRangeList.Count + Environment.NewLine;
        LogThread += "CharacterAI Start Decision Maker AllyOutRangeList " + AllyOutRangeList.Count + Environment.NewLine;

        // These lists are only deduplicated here; nothing in this class fills the two attack-hex
        // lists.
        MovingAndPhysicalAttackRangeHex = MovingAndPhysicalAttackRangeHex.GroupBy(r => r).Select(g => g.First()).ToList();
        MovingAndMagicalAttackRangeHex = MovingAndMagicalAttackRangeHex.GroupBy(r => r).Select(g => g.First()).ToList();
        MovingRangeHex = MovingRangeHex.GroupBy(r => r).Select(g => g.First()).ToList();

        LogThread += "CharacterAI Start Decision Maker MovingAndPhysicalAttackRangeHex " + MovingAndPhysicalAttackRangeHex.Count + Environment.NewLine;
        LogThread += "CharacterAI Start Decision Maker MovingAndMagicalAttackRangeHex " + MovingAndMagicalAttackRangeHex.Count + Environment.NewLine;

        // Each movable hex is also added to GMaction.WalkArea, which travels to CharacterBase with
        // the action list.
        MovingRangeHex.ForEach(r =>
                        GMaction.WalkArea.Add(r.Pos)
                    );

        LogThread += "CharacterAI Start Decision Maker MovingRangeHex " + MovingRangeHex.Count + Environment.NewLine;
    }

    /// <summary>
    /// Runs on the worker thread. After one PopulateLists it picks at random between attacking
    /// first and using a skill first. Whichever decider runs first may plan a walk and set
    /// NextHexPos. The lists are then rebuilt from that hex, so the second decider measures ranges
    /// from where the unit will stand.
    /// </summary>
    void GetNextAction()
    {
        LogThread += "CharacterAI Start Decision Maker </br>";
        ResD = new Dictionary<CharacterActionType, float>();
        {
            PopulateLists();
            // System.Random works off Unity's main thread, where UnityEngine.Random cannot be
            // called. Next(0, 101) returns 0 to 100, so 0 to 49 (50 of 101 outcomes) attack first.
            int WtA = new System.Random().Next(0, 101);

            if (WtA < 50)//Attack First

            {
                ActionDecider();

                if (NextHexPos != new Vector2(-1, -1))
                {
                    PopulateLists();
                }

                SkillDecider();
            }
            else//Skill First
            {
                SkillDecider();

                // If the skill pass queued exactly one action tagged SkillsType.Frost, the basic
                // attack is skipped for this decision.
                if (GMaction.action.Where(r => r.Skill == SkillsType.Frost).ToList().Count != 1)
                {
                    if (NextHexPos != new Vector2(-1, -1))
                    {
                        PopulateLists();
                    }

                    ActionDecider();
                }
            }
        }
    }

    #region
    /// <summary>
    /// Queues at most one basic attack, plus any walk its helper queues. Magic comes first:
    /// whenever any enemy is in magical reach, the method returns after the magic attempt even if
    /// it found no target. Death cubes are reached only through the helpers, after their enemy loop
    /// yields nothing, so cubes alone in reach draw no attack here.
    /// </summary>
    public virtual void ActionDecider()
    {
        Vector2 TargetPos = new Vector2();
        if (EnemyInMagicalRangeList.Count > 0)
        {
            TargetPos = MagicAttackEnemyDistamce();
            if (TargetPos != new Vector2(-1, -1))
                GMaction.action.Add(new CharacterAction(TargetPos, CharacterStateType.Attack2));
            return;
        }
        else if (EnemyInPhysicalRangeList.Count > 0)
        {
            // Units with melee range 1 use AttackEnemyClose, which adds an adjacency check on the
            // approach hex.
            if (characterStats.PhysicalAttackRange == 1)
            { TargetPos = AttackEnemyClose(); }
            else
            { TargetPos = PhysicalAttackEnemyDistamce(); }


            if (TargetPos != new Vector2(-1, -1))
            {
                GMaction.action.Add(new CharacterAction(TargetPos, CharacterStateType.Attack1));
            }
            return;
        }
    }

    Vector2 GetSage()
    {


        return new Vector2(-1, -1);
    }

    /// <summary>
    /// Returns the hex to hit with magic, or (-1,-1). Enemies are taken lowest PercHP first, then
    /// nearest. An enemy already within MagicDistance is returned at once, with no walk. A farther
    /// one is considered only while no walk is planned, and the chosen approach hex must leave the
    /// enemy within MagicDistance. Cubes are tried afterwards in the same way, in list order.
    /// </summary>
    public Vector2 MagicAttackEnemyDistamce()
    {
        Vector2 HexToReturn = new Vector2(-1, -1);
        if (EnemyInMagicalRangeList.Count > 0)
        {
            foreach (EnemyInRange enemy in EnemyInMagicalRangeList.OrderBy(r => r.characterBase.characterStats.PercHP).ThenBy(r => r.Range))
            {

                if (enemy.Range > characterStats.MagicDistance)
                {
                    if (NextHexPos == new Vector2(-1, -1))
                    {

                        Vector2 destToMove = GetBestPosOnMovementRange(enemy, null, null, null, characterStats.MagicDistance, 2, true);

                        //Controllo che l'hex selezionato sia dentro il mio raggio di attacco per attaccare
                        if (destToMove != new Vector2(-1, -1))
                        {
                            SingleFloorScript ssFofDestHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(destToMove);
                            List<Vector2> enemyInAtkRangeFromNewHex = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(characterStats.MagicDistance, ssFofDestHex, true, false, false, 1);
                            if (enemyInAtkRangeFromNewHex.Contains(enemy.Pos))
                            {
                                GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                                // NextHexPos is set as soon as the walk is queued, so this method
                                // adds at most one walk per decision.
                                NextHexPos = destToMove;
                                return enemy.Pos;
                            }
                            else
                            {
                                // An approach hex that still leaves the target out of reach is
                                // dropped, nothing is queued for it, and the next target is tried.
                                continue;
                            }
                        }
                    }



                }
                else
                {
                    return enemy.Pos;
                }

            }
        }
        if (DeadCubeInMagicalRangeList.Count > 0)
        {

            foreach (CubeInRange cube in DeadCubeInMagicalRangeList)
            {

                if (cube.Range > characterStats.MagicDistance)
                {

                    if (NextHexPos == new Vector2(-1, -1))
                    {
                        Vector2 destToMove = GetBestPosOnMovementRange(null, null, null, cube, characterStats.MagicDistance, 2, true);

                        if (destToMove != new Vector2(-1, -1))
                        {
                            SingleFloorScript ssFofDestHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(destToMove);
                            List<Vector2> enemyInAtkRangeFromNewHex = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(characterStats.MagicDistance, ssFofDestHex, true, false, false, 1);
                            if (enemyInAtkRangeFromNewHex.Contains(cube.Pos))
                            {
                                GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                                NextHexPos = destToMove;
                                return cube.Pos;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }


                }
                else
                {
                    return cube.Pos;
                }
            }

        }
        return HexToReturn;
    }

    /// <summary>
    /// Same order and flow as MagicAttackEnemyDistamce, with PhysicalAttackRange as the reach. The
    /// approach hex from GetBestPosOnMovementRange is accepted without checking again that the
    /// target is in reach from it. ActionDecider uses this method when PhysicalAttackRange is not
    /// 1.
    /// </summary>
    public virtual Vector2 PhysicalAttackEnemyDistamce()
    {
        Vector2 HexToReturn = new Vector2(-1, -1);
        if (EnemyInPhysicalRangeList.Count > 0)
        {
            foreach (EnemyInRange enemy in EnemyInPhysicalRangeList.OrderBy(r => r.characterBase.characterStats.PercHP).ThenBy(r => r.Range))
            {
                if (enemy.Range > characterStats.PhysicalAttackRange)
                {
                    //Mi muovo nella casella ottimale per attaccare
                    if (NextHexPos == new Vector2(-1, -1))
                    {
                        Vector2 destToMove = GetBestPosOnMovementRange(enemy, null, null, null, characterStats.PhysicalAttackRange, 2, true);

                        if (destToMove != new Vector2(-1, -1))
                        {
                            GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                            NextHexPos = destToMove;
                            return enemy.Pos;
                        }
                    }
                }
                else
                {
                    return enemy.Pos;
                }
            }
        }

        if (DeadCubeInPhysicalRangeList.Count > 0)
        {
            foreach (CubeInRange cube in DeadCubeInPhysicalRangeList)
            {
                if (cube.Range > characterStats.PhysicalAttackRange)
                {

                    if (NextHexPos == new Vector2(-1, -1))
                    {
                        Vector2 destToMove = GetBestPosOnMovementRange(null, null, null, cube, characterStats.PhysicalAttackRange, 2, true);
                        if (destToMove != new Vector2(-1, -1))
                        {
                            GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                            NextHexPos = destToMove;
                            return cube.Pos;
                        }
                    }
                }
                else
                {
                    return cube.Pos;
                }
            }

        }

        return HexToReturn;
    }


    /// <summary>
    /// Melee version of the same flow. An approach hex is accepted only when the first hex of the
    /// GetBestNearYouHexagonList result, from the current hex to the approach hex, is a neighbour
    /// of the target within Jump height. Otherwise the next target is tried. Enemies come lowest
    /// PercHP first, then nearest; cubes follow in list order.
    /// </summary>
    public Vector2 AttackEnemyClose()
    {

        Vector2 HexToReturn = new Vector2(-1, -1);

        if (EnemyInPhysicalRangeList.Count > 0)
        {

            foreach (EnemyInRange enemy in EnemyInPhysicalRangeList.OrderBy(r => r.characterBase.characterStats.PercHP).ThenBy(r => r.Range))
            {

                if (enemy.Range > characterStats.PhysicalAttackRange)
                {

                    if (NextHexPos == new Vector2(-1, -1))
                    {
                        Vector2 destToMove = GetBestPosOnMovementRange(enemy, null, null, null, characterStats.PhysicalAttackRange, 2, true);

                        if (destToMove != new Vector2(-1, -1))
                        {

                            // The path starts at CurrentPosOnTheMatrix, not at NextHexPos. The
                            // method only gets here while no walk is planned, so the two positions
                            // are the same.
                            List<Vector2> vectors = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(characterBase.CurrentPosOnTheMatrix, destToMove, characterBase.CurrentPosOnTheMatrix, characterBase.characterStats.baseCharInfo.Jump);
                            if (vectors.Count > 0)
                            {
                                SingleFloorScript ssFofAtkHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(vectors.First());
                                if (ssFofAtkHex.IsABrotherwithHeight(enemy.Pos, characterStats.baseCharInfo.Jump))
                                {
                                    GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                                    NextHexPos = destToMove;
                                    return enemy.Pos;
                                }
                            }


                        }
                    }


                }
                else
                {
                    return enemy.Pos;
                }
            }
        }

        if (DeadCubeInPhysicalRangeList.Count > 0)
        {
            foreach (CubeInRange cube in DeadCubeInPhysicalRangeList)
            {
                if (cube.Range > characterStats.PhysicalAttackRange)
                {

                    if (NextHexPos == new Vector2(-1, -1))
                    {
                        Vector2 destToMove = GetBestPosOnMovementRange(null, null, null, cube, characterStats.PhysicalAttackRange, 2, true);

                        if (destToMove != new Vector2(-1, -1))
                        {

                            List<Vector2> vectors = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(characterBase.CurrentPosOnTheMatrix, destToMove, characterBase.CurrentPosOnTheMatrix, characterBase.characterStats.baseCharInfo.Jump);
                            if (vectors.Count > 0)
                            {
                                SingleFloorScript ssFofAtkHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(vectors.First());
                                if (ssFofAtkHex.IsABrotherwithHeight(cube.Pos, characterStats.baseCharInfo.Jump))
                                {
                                    GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                                    NextHexPos = destToMove;
                                    return cube.Pos;
                                }
                            }
                        }
                    }
                }
                else
                {
                    return cube.Pos;
                }
            }
        }

        return HexToReturn;
    }


    Vector2 FleeAction()
    {
        return new Vector2(-1, -1);
    }
    #endregion

    /// <summary>
    /// Maps a tag string from AISkillClass.Tags to its scoring method. The match is exact and
    /// case-sensitive, and any other tag adds 0. SkillDecider sums these values for each skill.
    /// </summary>
    public float GetTagValue(string tag)
    {
        switch (tag)
        {
            case "AttackSkill":
                return AttackSkill();

            case "HealSkill":
                return HealSkill();

            case "FleeSkill":
                return FleeSkill();


            case "BuffSkill":
                return BuffSkill();

            case "DebuffSkill":
                return DebuffSkill();

            case "Short_RangeSkill":
                return Short_RangeSkill();

            case "Long_RangeSkill":
                return Long_RangeSkill();


            case "IndividualSkill":
                return IndividualSkill();

            case "GroupSkill":
                return GroupSkill();
        }

        return 0;
    }

    /// <summary>
    /// Scores each skill slot, then tries the ready ones from the highest score down. Writing
    /// ResSkill values while enumerating ResSkill itself can invalidate the enumerator, so the
    /// loops walk the copy instead.
    /// </summary>
    public virtual void SkillDecider()
    {

        Dictionary<KeyValuePair<CharUIMode, AISkillClass>, float> tmpResSkill = new Dictionary<KeyValuePair<CharUIMode, AISkillClass>, float>(ResSkill);
        List<CharUIMode> ReadySkills = new List<CharUIMode>();
        // All scores are zeroed first, so a skill that is not ready ends with 0 rather than its
        // score from an earlier turn.
        foreach (KeyValuePair<KeyValuePair<CharUIMode, AISkillClass>, float> RC in tmpResSkill)
        {
            ResSkill[RC.Key] = 0;
        }
        foreach (KeyValuePair<KeyValuePair<CharUIMode, AISkillClass>, float> RS in tmpResSkill)
        {
            float SV = 0f;
            switch (RS.Key.Key)
            {
                case CharUIMode.Skill1:
                    // A skill counts as ready only when its cooldown counter equals the skill's
                    // full cooldown value. Any other value scores 0, and the skill is not tried
                    // below.
                    if (characterBase.Skill1CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == characterBase.SkillsList[0].ToString()).First().SkillCoolDown)
                    {
                        ReadySkills.Add(RS.Key.Key);
                        foreach (string tag in RS.Key.Value.Tags)
                        {
                            SV += GetTagValue(tag);
                        }
                    }
                    break;

                case CharUIMode.Skill2:
                    if (characterBase.Skill2CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == characterBase.SkillsList[1].ToString()).First().SkillCoolDown)
                    {
                        ReadySkills.Add(RS.Key.Key);
                        foreach (string tag in RS.Key.Value.Tags)
                        {
                            SV += GetTagValue(tag);
                        }
                    }
                    break;

                case CharUIMode.Skill3:
                    if (characterBase.Skill3CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == characterBase.SkillsList[2].ToString()).First().SkillCoolDown)
                    {
                        ReadySkills.Add(RS.Key.Key);
                        foreach (string tag in RS.Key.Value.Tags)
                        {
                            SV += GetTagValue(tag);
                        }
                    }
                    break;

                case CharUIMode.Skill4:
                    if (characterBase.Skill4CoolDown == SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == characterBase.SkillsList[3].ToString()).First().SkillCoolDown)
                    {
                        ReadySkills.Add(RS.Key.Key);
                        foreach (string tag in RS.Key.Value.Tags)
                        {
                            SV += GetTagValue(tag);
                        }
                    }
                    break;
            }

            // Example: with Strategy 0.6 and Bravery 0.4, a ready skill tagged AttackSkill with
            // two of its three conditions met scores 1.2. Adding a GroupSkill tag whose first
            // condition holds adds 0.4, for a total of 1.6.
            ResSkill[RS.Key] = SV;
        }

        bool resut = false;
        // Removing entries without a characterBase drops the death cubes, so the skill methods
        // below can read r.characterBase on every entry without a null test. This changes the
        // shared list for the rest of the decision.
        CharactersRangeList.RemoveAll(r => r.characterBase == null);
        // Every ready skill is tried in score order, including those scored 0. The loop stops at
        // the first one whose method returns true.
        foreach (KeyValuePair<KeyValuePair<CharUIMode, AISkillClass>, float> item in ResSkill.OrderByDescending(r => r.Value).Where(r => ReadySkills.Contains(r.Key.Key)).ToList())
        {
            switch (item.Key.Key)
            {
                case CharUIMode.Skill1:
                    // Each skill method returns true when an action for its state is in the queue,
                    // which ends the loop.
                    resut = (bool)MethodSkill1.Invoke(this, new object[] { CharacterStateType.Skill1 });
                    break;
                case CharUIMode.Skill2:
                    resut = (bool)MethodSkill2.Invoke(this, new object[] { CharacterStateType.Skill2 });
                    break;
                case CharUIMode.Skill3:
                    resut = (bool)MethodSkill3.Invoke(this, new object[] { CharacterStateType.Skill3 });
                    break;
                case CharUIMode.Skill4:
                    resut = (bool)MethodSkill4.Invoke(this, new object[] { CharacterStateType.Skill4 });
                    break;
            }
            if (resut) break;

        }

    }



    /// <summary>
    /// Adds Strategy once for each of three facts: an enemy in either reach list has less HP than
    /// this unit; an enemy in magical reach has HP below this unit's MagicDamageHealing, or one in
    /// physical reach has HP below its PhysicalDamage; this unit's HP is above half its BaseHP.
    /// With Strategy 0.5 and all three true, the score is 1.5.
    /// </summary>
    public float AttackSkill()
    {

        float score = 0;



        if (EnemyInMagicalRangeList.Where(r => r.characterBase.characterStats.HP < characterStats.HP).ToList().Count > 0
           || EnemyInPhysicalRangeList.Where(r => r.characterBase.characterStats.HP < characterStats.HP).ToList().Count > 0)
        {
            score += 1f * AIB.Strategy;
        }


        if (EnemyInMagicalRangeList.Where(r => r.characterBase.characterStats.HP < characterStats.MagicDamageHealing).ToList().Count > 0
          || EnemyInPhysicalRangeList.Where(r => r.characterBase.characterStats.HP < characterStats.PhysicalDamage).ToList().Count > 0)
        {
            score += 1f * AIB.Strategy;
        }

        ///IF BASEHP > 50%
        if (characterStats.HP > characterStats.BaseHP / 2)
        {
            score += 1f * AIB.Strategy;
        }


        return score;
    }

    /// <summary>
    /// Adds Comradery when an ally in either list is below 70 percent HP, Comradery again when an
    /// ally carries a status entry whose BuffDebuff is false, and Bravery when an ally has less HP
    /// than this unit.
    /// </summary>
    public float HealSkill()
    {
        float score = 0;
        if (AllyInMagicalRangeList.Where(r => r.characterBase.characterStats.PercHP < 70).ToList().Count > 0 ||
            AllyInPhysicalRangeList.Where(r => r.characterBase.characterStats.PercHP < 70).ToList().Count > 0)
        {
            score += 1f * AIB.Comradery;
        }


        if (AllyInMagicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == false).ToList().Count > 0).ToList().Count > 0
            || AllyInPhysicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == false).ToList().Count > 0).ToList().Count > 0)
        {
            score += 1f * AIB.Comradery;
        }
        if (AllyInMagicalRangeList.Where(r => r.characterBase.characterStats.HP < characterStats.HP).ToList().Count > 0
            || AllyInPhysicalRangeList.Where(r => r.characterBase.characterStats.HP < characterStats.HP).ToList().Count > 0)
        {
            score += 1f * AIB.Bravery;
        }

        return score;
    }

    /// <summary>
    /// Adds Strategy when this unit carries a BuffDebuff-false entry, Strategy when either ally
    /// list has fewer than two entries, and Bravery when HP is below a fifth of BaseHP. The second
    /// test uses OR, so an empty magical list (as for a unit with MagicDistance 0) always passes
    /// it.
    /// </summary>
    public float FleeSkill()
    {
        float score = 0;
        if (characterBase.SEBSList.Where(s => s.BuffDebuff == false).ToList().Count > 0)
        {
            score += 1f * AIB.Strategy;
        }

        if (AllyInMagicalRangeList.Count < 2 || AllyInPhysicalRangeList.Count < 2)
        {
            score += 1f * AIB.Strategy;
        }
        if (characterStats.HP < characterStats.BaseHP / 5)
        {
            score += 1f * AIB.Bravery;
        }

        return score;
    }

    /// <summary>
    /// bool.Parse("true") is simply true. Adds Comradery when an ally has no BuffDebuff-true entry,
    /// Bravery when an enemy is below 70 percent HP, and Comradery when either ally list holds more
    /// than one unit.
    /// </summary>
    public float BuffSkill()
    {
        float score = 0;
        if (AllyInMagicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == bool.Parse("true")).ToList().Count == 0).ToList().Count > 0 ||
            AllyInPhysicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == bool.Parse("true")).ToList().Count == 0).ToList().Count > 0)
        {
            score += 1f * AIB.Comradery;
        }


        if (EnemyInMagicalRangeList.Where(r => r.characterBase.characterStats.PercHP < 70).ToList().Count > 0 ||
            EnemyInPhysicalRangeList.Where(r => r.characterBase.characterStats.PercHP < 70).ToList().Count > 0)
        {
            score += 1f * AIB.Bravery;
        }
        if (AllyInMagicalRangeList.Count > 1 || AllyInPhysicalRangeList.Count > 1)

        {
            score += 1f * AIB.Comradery;
        }

        return score;
    }

    /// <summary>
    /// Adds Comradery when an enemy has no BuffDebuff-true entry, Comradery when an ally is below
    /// 30 percent HP, and Strategy when either enemy list holds more than one unit.
    /// </summary>
    public float DebuffSkill()
    {
        float score = 0;
        if (EnemyInMagicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == bool.Parse("true")).ToList().Count == 0).ToList().Count > 0 ||
            EnemyInPhysicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == bool.Parse("true")).ToList().Count == 0).ToList().Count > 0)
        {
            score += 1f * AIB.Comradery;
        }


        if (AllyInMagicalRangeList.Where(r => r.characterBase.characterStats.PercHP < 30).ToList().Count > 0 ||
            AllyInPhysicalRangeList.Where(r => r.characterBase.characterStats.PercHP < 30).ToList().Count > 0)
        {
            score += 1f * AIB.Comradery;
        }



        if (EnemyInMagicalRangeList.Count > 1 || EnemyInPhysicalRangeList.Count > 1)
        {
            score += 1f * AIB.Strategy;
        }



        return score;
    }

    /// <summary>
    /// Adds Strategy when either enemy list has fewer than three entries, Strategy when an enemy
    /// carries a BuffDebuff-false entry, and Bravery when this unit carries a BuffDebuff-true one.
    /// Example: one enemy in physical reach and none in magical reach passes the first test.
    /// </summary>
    public float Short_RangeSkill()
    {
        float score = 0;
        if (EnemyInMagicalRangeList.Count < 3 || EnemyInPhysicalRangeList.Count < 3)
        {
            score += 1f * AIB.Strategy;
        }

        if (EnemyInMagicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == bool.Parse("false")).ToList().Count > 0).ToList().Count > 0 ||
            EnemyInPhysicalRangeList.Where(r => r.characterBase.SEBSList.Where(s => s.BuffDebuff == bool.Parse("false")).ToList().Count > 0).ToList().Count > 0)
        {
            score += 1f * AIB.Strategy;
        }

        if (characterBase.SEBSList.Where(s => s.BuffDebuff == bool.Parse("true")).ToList().Count > 0)
        {
            score += 1f * AIB.Bravery;
        }

        return score;
    }

    /// <summary>
    /// Looks only at the physical enemy list: Strategy when it is empty, Bravery when some enemy's
    /// AttackPhysicalDamage() exceeds this unit's HP, and Bravery when some enemy has more HP. With
    /// the list empty only the first test can add, so the score is exactly Strategy.
    /// </summary>
    public float Long_RangeSkill()
    {
        float score = 0;
        if (EnemyInPhysicalRangeList.Count == 0)
        {
            score += 1f * AIB.Strategy;
        }

        if (EnemyInPhysicalRangeList.Where(r => r.characterBase.characterStats.AttackPhysicalDamage() > characterStats.HP).ToList().Count > 0)
        {
            score += 1f * AIB.Bravery;
        }

        if (EnemyInPhysicalRangeList.Where(r => r.characterBase.characterStats.HP > characterStats.HP).ToList().Count > 0)
        {
            score += 1f * AIB.Bravery;
        }

        return score;
    }

    /// <summary>
    /// Adds Strategy when either enemy list has under three entries, Bravery when either ally list
    /// has under three, and Bravery when an ally is above 60 percent HP.
    /// </summary>
    public float IndividualSkill()
    {
        float score = 0;
        if (EnemyInMagicalRangeList.Count < 3 || EnemyInPhysicalRangeList.Count < 3)
        {
            score += 1f * AIB.Strategy;
        }

        if (AllyInMagicalRangeList.Count < 3 || AllyInPhysicalRangeList.Count < 3)
        {
            score += 1f * AIB.Bravery;
        }

        if (AllyInMagicalRangeList.Where(r => r.characterBase.characterStats.PercHP > 60).ToList().Count > 0 ||
            AllyInPhysicalRangeList.Where(r => r.characterBase.characterStats.PercHP > 60).ToList().Count > 0)
        {
            score += 1f * AIB.Bravery;
        }

        return score;
    }

    /// <summary>
    /// Adds Bravery when either enemy list has more than two entries, Comradery when either ally
    /// list has more than two, and Comradery when HP is below four fifths of BaseHP. For example,
    /// BaseHP 100 gives a threshold of 80.
    /// </summary>
    public float GroupSkill()
    {
        float score = 0;
        ///Gang union is strength
        if (EnemyInMagicalRangeList.Count > 2 || EnemyInPhysicalRangeList.Count > 2)
        {
            score += 1f * AIB.Bravery;
        }

        if (AllyInMagicalRangeList.Count > 2 || AllyInPhysicalRangeList.Count > 2)
        {
            score += 1f * AIB.Comradery;
        }

        if (characterStats.HP < characterStats.BaseHP / 5 * 4)
        {
            score += 1f * AIB.Comradery;
        }

        return score;
    }

    public virtual void GetStrategySkill()
    {
    }

    public virtual void GetBraverySkill()
    {
    }

    public virtual void GetComraderySkill()
    {
    }



    /// <summary>
    /// Targets allies (by PlayerType) with Range below MovingRange + 2, no Shadow status and PercHP
    /// under 80, at skill distance 2. With MovingRange 3 that means Range 0 to 4. They are sorted
    /// nearest first, so any ally already within 2 is tried before any walk.
    /// </summary>
    public bool Heal(CharacterStateType skillNum)
    {
        List<CharacterInRange> TotalAllyInMagicalRange = CharactersRangeList.Where(r => r.characterBase.PlayerType == characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2
        && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0
        && r.characterBase.characterStats.PercHP < 80).ToList();

        if (TotalAllyInMagicalRange.Count > 0)
        {
            return SkillOnSingleHex(TotalAllyInMagicalRange.OrderBy(r => r.Range).ToList(), skillNum, false, 2);
        }
        return false;
    }

    /// <summary>
    /// Needs at least one ally and one enemy with Range below MovingRange + 2, neither under
    /// Shadow. It then targets the nearest enemies at skill distance 2; allies only gate the cast.
    /// </summary>
    public bool Justice(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemiesInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        List<CharacterInRange> AlliesInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType == characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();


        if (AlliesInRange.Count > 0 && EnemiesInRange.Count > 0)
        {
            return SkillOnSingleHex(EnemiesInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 2);
        }
        return false;
    }
    /// <summary>
    /// Keeps only allies whose entry in the game manager's GMActionList sits at index 5 or later.
    /// First throws InvalidOperationException when a unit has no entry there.
    /// </summary>
    public bool Haste(CharacterStateType skillNum)
    {
        List<CharacterInRange> AlliesInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType == characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        AlliesInRange = AlliesInRange.Where(r => GameManagerScript.CurrentGameManager.GMActionList.IndexOf(
            GameManagerScript.CurrentGameManager.GMActionList.Where(a => a.CB == r.characterBase).First()) > 4).ToList();
        if (AlliesInRange.Count > 0)
        {
            return SkillOnSingleHex(AlliesInRange.OrderBy(r => r.Range).ToList(), skillNum, false, 2);
        }
        return false;
    }
    /// <summary>
    /// Self-cast on the unit's own hex. It is queued only when some ally in reach is above 80
    /// percent HP and no enemy outside Shadow is in reach. It bypasses SkillOnSingleHex, so no walk
    /// is planned and no duplicate check is made.
    /// </summary>
    public bool Holy(CharacterStateType skillNum)
    {
        List<CharacterInRange> GoodInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType == characterBase.PlayerType
            && r.Range < characterStats.MovingRange + 2
            && r.characterBase.characterStats.PercHP > 80
            && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0
            ).ToList();

        List<CharacterInRange> EvilInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
            && r.Range < characterStats.MovingRange + 2
            && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0
            ).ToList();

        if (GoodInRange.Count > 0 && EvilInRange.Count == 0)
        {
            GMaction.action.Add(new CharacterAction(characterBase.CurrentPosOnTheMatrix, skillNum, SkillsType.Holy));
            return true;
        }
        return false;
    }
    /// <summary>
    /// Targets the nearest enemy not under Shadow with Range below MovingRange + 2, at skill
    /// distance 2.
    /// </summary>
    public bool Poison(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemiesInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();

        if (EnemiesInRange.Count > 0)
        {
            return SkillOnSingleHex(EnemiesInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 2);
        }
        return false;
    }
    /// <summary>
    /// Like Poison, but only enemies whose GMActionList entry has index 0 to 3. The First lookup
    /// throws if an enemy has no entry.
    /// </summary>
    public bool Slow(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemiesInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        EnemiesInRange = EnemiesInRange.Where(r => GameManagerScript.CurrentGameManager.GMActionList.IndexOf(
            GameManagerScript.CurrentGameManager.GMActionList.Where(a => a.CB == r.characterBase).First()) < 4).ToList();
        if (EnemiesInRange.Count > 0)
        {
            return SkillOnSingleHex(EnemiesInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 2);
        }
        return false;
    }
    /// <summary>
    /// Melee reach: Range below MovingRange + 1, so at most MovingRange, with skill distance 1.
    /// </summary>
    public bool Trap(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyNearInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 1 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        if (EnemyNearInRange.Count > 0)
        {
            return SkillOnSingleHex(EnemyNearInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 1);
        }
        return false;
    }
    /// <summary>
    /// Same selection and distance as Poison. It casts through SkillOnSingleHex on a single enemy,
    /// not through SkillOnArea.
    /// </summary>
    public bool Vanish(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemiesInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        if (EnemiesInRange.Count > 0)
            return SkillOnSingleHex(EnemiesInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 2);
        return false;
    }

    /// <summary>
    /// Needs more than one enemy with Range below MovingRange + 2, counting those under Shadow. It
    /// then searches around each enemy in magical reach for an area cast. The action it queues
    /// carries SkillsType.Frost, which GetNextAction counts to decide whether to skip the basic
    /// attack.
    /// </summary>
    public bool Frost(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyArea = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 2)
            .ToList();
        if (EnemyArea.Count > 1)
            return SkillOnArea(EnemyInMagicalRangeList.ToList().Cast<CharacterInRange>().ToList(), SkillsType.Frost, skillNum);
        return false;
    }
    /// <summary>
    /// Melee single target: enemies within MovingRange and not under Shadow, with skill distance 1.
    /// </summary>
    public bool Wound(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyNearInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 1 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        if (EnemyNearInRange.Count > 0)
        {
            return SkillOnSingleHex(EnemyNearInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 1);
        }
        return false;
    }
    /// <summary>
    /// Longest single-target reach here: Range below MovingRange + 3 and skill distance 3. With
    /// MovingRange 3, Range 0 to 5 qualifies.
    /// </summary>
    public bool Trick(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyInDistanceRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 3 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        if (EnemyInDistanceRange.Count > 0)
        {
            return SkillOnSingleHex(EnemyInDistanceRange.OrderBy(r => r.Range).ToList(), skillNum, true, 3);
        }
        return false;
    }
    /// <summary>
    /// Self-cast when more than one enemy (under Shadow or not) is within MovingRange and this unit
    /// is not already under Shadow. No walk is planned.
    /// </summary>
    public bool Shadow(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyAround = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 1)
            .ToList();
        if (EnemyAround.Count > 1)
        {
            if (characterBase.SEBSList.Where(r => r.SType == SkillsType.Shadow).ToList().Count == 0)
            {
                GMaction.action.Add(new CharacterAction(characterBase.CurrentPosOnTheMatrix, skillNum, SkillsType.Shadow));
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same selection and distance as Wound.
    /// </summary>
    public bool Bash(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyNearInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 1 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        if (EnemyNearInRange.Count > 0)
            return SkillOnSingleHex(EnemyNearInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 1);
        return false;
    }
    /// <summary>
    /// Melee like Wound, limited to enemies at GMActionList index 0 to 3.
    /// </summary>
    public bool Cripple(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyNearInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
            && r.Range < characterStats.MovingRange + 1 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        EnemyNearInRange = EnemyNearInRange.Where(r => GameManagerScript.CurrentGameManager.GMActionList.IndexOf(
            GameManagerScript.CurrentGameManager.GMActionList.Where(a => a.CB == r.characterBase).First()) < 4).ToList();
        if (EnemyNearInRange.Count > 0)
        {
            return SkillOnSingleHex(EnemyNearInRange.OrderBy(r => r.Range).ToList(), skillNum, true, 1);
        }
        return false;
    }
    /// <summary>
    /// Selects enemies within MovingRange, like Wound, but casts at PhysicalAttackRange as the
    /// skill distance.
    /// </summary>
    public bool Pain(CharacterStateType skillNum)
    {
        List<CharacterInRange> EnemyNearInRange = CharactersRangeList.Where(r => r.characterBase.PlayerType != characterBase.PlayerType
        && r.Range < characterStats.MovingRange + 1 && r.characterBase.SEBSList.Where(a => a.SType == SkillsType.Shadow).ToList().Count == 0)
            .ToList();
        if (EnemyNearInRange.Count > 0)
        {
            return SkillOnSingleHex(EnemyNearInRange.OrderBy(r => r.Range).ToList(), skillNum, true, characterStats.PhysicalAttackRange);
        }
        return false;
    }
    /// <summary>
    /// Uses the physical reach list from PopulateLists directly, without the Shadow filter the
    /// other skills apply, and casts at PhysicalAttackRange.
    /// </summary>
    public bool Glory(CharacterStateType skillNum)
    {
        if (EnemyInPhysicalRangeList.Count > 0)
        {
            return SkillOnSingleHex(EnemyInPhysicalRangeList.OrderBy(r => r.Range).ToList().Cast<CharacterInRange>().ToList(), skillNum, true, characterStats.PhysicalAttackRange);
        }
        return false;
    }
    /// <summary>
    /// Like Glory, but only when this unit does not already carry an Honour status.
    /// </summary>
    public bool Honour(CharacterStateType skillNum)
    {
        if (EnemyInPhysicalRangeList.Count > 0)
        {
            if (characterBase.SEBSList.Where(r => r.SType == SkillsType.Honour).ToList().Count == 0)
            {
                return SkillOnSingleHex(EnemyInPhysicalRangeList.OrderBy(r => r.Range).ToList().Cast<CharacterInRange>().ToList(), skillNum, true, characterStats.PhysicalAttackRange);
            }
        }
        return false;
    }
    /// <summary>
    /// Queues one Charge, to the far end of the first line that holds an enemy and ends on a free
    /// hex, and returns true; returns false when no line fits.
    /// </summary>
    public bool Charge(CharacterStateType skillNum)
    {
        List<HexSideType> dirs = new List<HexSideType>();
        dirs.Add(HexSideType.Back);
        dirs.Add(HexSideType.BackR);
        dirs.Add(HexSideType.BackL);
        dirs.Add(HexSideType.Front);
        dirs.Add(HexSideType.FrontL);
        dirs.Add(HexSideType.FrontR);
        int realCnt;

        foreach (HexSideType dir in dirs)
        {
            // One line per direction, with the hexes that hold units, so the enemies on it are seen.
            List<Vector2> CastArea = GameManagerScript.CurrentGameManager.GetHexagonsInLine(3, CharHexSS, new List<HexSideType> { dir }, new Vector2(-1, -1), out realCnt, true, 0, true);
            List<CharacterBase> ToAttackInCastArea = new List<CharacterBase>();
            foreach (Vector2 pos in CastArea)
            {
                if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(pos))
                {
                    // Matrix elements above DeathCube are treated as characters, as in the Frost
                    // branch of SkillOnAreaResearch.
                    if (GameManagerScript.CurrentGameManager.GetMatrixElementInPos(pos) > MatrixElement.DeathCube)
                    {
                        CharacterBase cb = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(pos);
                        // A unit fallen under Life holds its hex with no characterBase until it
                        // comes back.
                        if (cb != null && cb.PlayerType != characterBase.PlayerType)
                        {
                            ToAttackInCastArea.Add(cb);
                        }
                    }
                }
                // This test runs after each hex, so the first enemy seen on the line is enough.
                // The destination is always the line's last hex, which must be walkable, never the
                // enemy's own hex.
                if (ToAttackInCastArea.Count >= 1 && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(CastArea.Last()) == MatrixElement.Walkable)
                {
                    GMaction.action.Add(new CharacterAction(CastArea.Last(), skillNum, SkillsType.Charge));
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Counts other allies across the whole field, not just those in reach. The self-cast is queued
    /// when this unit is above 80 percent of BaseHP and at least two of them are below 30 percent
    /// HP.
    /// </summary>
    public bool Protect(CharacterStateType skillNum)
    {
        List<CharacterBase> OtherAllies = GameManagerScript.CurrentGameManager.ListOfCharacters.Where(
            r => r.PlayerType == characterBase.PlayerType && r != characterBase).ToList();

        if (characterStats.HP > characterStats.BaseHP * 0.80f)
        {
            if (OtherAllies.Where(r => r.characterStats.PercHP < 30).ToList().Count > 1)
            {
                GMaction.action.Add(new CharacterAction(characterBase.CurrentPosOnTheMatrix, skillNum, SkillsType.Protect));
                return true;
            }
        }
        return false;
    }


    public virtual bool Skill1()
    {

        return true;
    }

    public virtual bool Skill2()
    {

        return true;
    }

    public virtual bool Skill3()
    {

        return true;
    }

    public virtual bool Skill4()
    {

        return true;
    }



    /// <summary>
    /// Tries ListTocheck in order and returns true when an action with state SkillToDo is in the
    /// queue afterwards, including one queued before the call. A target already within
    /// AttackDistance gets the skill directly. Otherwise, if no walk and no such skill is queued
    /// yet, it looks for an approach hex and queues the walk plus the skill only when that hex is a
    /// direct neighbour of the target. isEnemyOrAlly picks which argument of
    /// GetBestPosOnMovementRange carries the target.
    /// </summary>
    public bool SkillOnSingleHex(List<CharacterInRange> ListTocheck, CharacterStateType SkillToDo, bool isEnemyOrAlly, int AttackDistance)
    {
        bool found = false;
        ListTocheck.ForEach(r =>
        {
            // Once a skill with this state is queued, both branches below refuse, so later entries
            // add nothing, even though found is set only on the walk path. Example with
            // AttackDistance 2: A at Range 1 and B at Range 4 give a cast on A, and B is skipped.
            if (!found)
            {
                if (r.Range <= AttackDistance
                && GMaction.action.Where(a => a.CharState == SkillToDo).ToList().Count == 0)
                {
                    GMaction.action.Add(new CharacterAction(r.Pos, SkillToDo));
                }
                else if (GMaction.action.Where(a => a.CharState == CharacterStateType.Walk).ToList().Count == 0 &&
                GMaction.action.Where(a => a.CharState == SkillToDo).ToList().Count == 0)
                {
                    Vector2 destToMove = new Vector2(-1, -1);
                    if (isEnemyOrAlly)
                    {
                        EnemyInRange EIR = new EnemyInRange(r.Range, r.Pos, r.characterBase);

                        destToMove = GetBestPosOnMovementRange(EIR, null, null, null, AttackDistance, 2, true);
                    }
                    else
                    {
                        AllyInRange AIR = new AllyInRange(r.Range, r.Pos, r.characterBase);

                        destToMove = GetBestPosOnMovementRange(null, null, AIR, null, AttackDistance, 2, true);
                    }

                    if (destToMove == new Vector2(-1, -1))
                    {
                        // return leaves only this lambda call; ForEach moves on to the next
                        // target.
                        return;
                    }
                    SingleFloorScript ssFofDestHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(destToMove);
                    SingleFloorScript ssFofEnemyHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(r.Pos);
                    // The neighbour test applies for every AttackDistance, so even a distance-3
                    // skill walks up beside its target.
                    if (ssFofDestHex.IsABrotherwithHeight(r.Pos, characterStats.baseCharInfo.Jump))
                    {
                        GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                        NextHexPos = destToMove;
                        GMaction.action.Add(new CharacterAction(r.Pos, SkillToDo));
                        found = true;
                    }
                }
            }
        });

        if (GMaction.action.Where(a => a.CharState == SkillToDo).ToList().Count == 0)
            return false;
        return true;
    }

    /// <summary>
    /// Looks around each listed unit's hex, first at the hexes in its UpNearestHexagon list and
    /// then at DownNearestHexagon, skipping any outside the 9x9 matrix or the board shape. The
    /// first neighbour for which SkillOnAreaResearch queues the skill ends the search with true;
    /// otherwise the method returns false.
    /// </summary>
    public bool SkillOnArea(List<CharacterInRange> ListTocheck, SkillsType Skill, CharacterStateType skillT)
    {

        foreach (CharacterInRange CTC in ListTocheck)//Enemy origin of skill
        {
            SingleFloorScript ssFatSkill = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(CTC.Pos);
            foreach (Vector2 Up in ssFatSkill.UpNearestHexagon)//UP
            {
                if (Up.x >= 0 && Up.x < 9 && Up.y >= 0 && Up.y < 9)
                {
                    if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(Up))
                    {
                        if (SkillOnAreaResearch(CTC, Up, Skill, skillT))
                            return true;
                    }
                }
            }
            foreach (Vector2 Down in ssFatSkill.DownNearestHexagon)//Down
            {
                if (Down.x >= 0 && Down.x < 9 && Down.y >= 0 && Down.y < 9)
                {
                    if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(Down))
                    {
                        if (SkillOnAreaResearch(CTC, Down, Skill, skillT))
                            return true;
                    }
                }
            }

        }
        return false;
    }

    /// <summary>
    /// Decides whether the skill can be placed on CiR, given what stands on the neighbouring hex
    /// Pos. Only Vanish and Frost are handled, and any other skill returns false. Every queued
    /// skill targets CiR.Pos, never Pos.
    /// </summary>
    public bool SkillOnAreaResearch(CharacterInRange CiR, Vector2 Pos, SkillsType Skill, CharacterStateType skillT)
    {
        MatrixElement ME = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(Pos);

        if (Skill == SkillsType.Vanish)
        {
            // Vanish: a sage on the neighbour allows the cast. When CiR is beyond MagicDistance
            // and no walk is queued yet, the unit walks first, using PhysicalAttackRange as the
            // reach. Without a sage, the neighbour must hold this unit itself.
            if (ME == MatrixElement.Sage)//sage
            {
                if (CiR.Range > characterStats.MagicDistance)
                {
                    if (GMaction.action.Where(r => r.CharState == CharacterStateType.Walk).ToList().Count == 0)
                    {
                        Vector2 destToMove;
                        EnemyInRange NewCiR = new EnemyInRange(CiR.Range, CiR.Pos, CiR.characterBase);

                        destToMove = GetBestPosOnMovementRange(NewCiR, null, null, null, characterStats.PhysicalAttackRange, 2, true);

                        if (destToMove == new Vector2(-1, -1))
                        {
                            return false;
                        }
                        GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                        NextHexPos = destToMove;
                        GMaction.action.Add(new CharacterAction(CiR.Pos, skillT));
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    GMaction.action.Add(new CharacterAction(CiR.Pos, skillT));
                    return true;
                }
            }
            else//self
            {
                if (GameManagerScript.CurrentGameManager.GetCharBaseFromPos(Pos) == characterBase)
                {
                    GMaction.action.Add(new CharacterAction(CiR.Pos, skillT));
                    return true;
                }
                else
                {
                    return false;
                }

            }

        }
        else if (Skill == SkillsType.Frost)//frost
        {
            if (ME > MatrixElement.DeathCube)//character
            {
                CharacterBase cb = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(Pos);
                // Frost is cast only when the neighbour is on the field (not fallen under Life)
                // and on the same side as the origin character, and only if no walk is queued yet.
                if (cb != null && cb.PlayerType == CiR.characterBase.PlayerType)//Allies
                {
                    // A walk toward CiR is planned with MagicDistance as the reach. It is accepted
                    // only if the path list from the current hex to the destination contains the
                    // destination, and the skill is then queued with its SkillsType.
                    if (GMaction.action.Where(r => r.CharState == CharacterStateType.Walk).ToList().Count == 0)
                    {
                        Vector2 destToMove;
                        EnemyInRange NewCiR = new EnemyInRange(CiR.Range, CiR.Pos, CiR.characterBase);

                        destToMove = GetBestPosOnMovementRange(NewCiR, null, null, null, characterStats.MagicDistance, 2, true);

                        if (destToMove == new Vector2(-1, -1))
                        {
                            return false;
                        }

                        List<Vector2> AttackRange = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(characterBase.CurrentPosOnTheMatrix, destToMove, characterBase.CurrentPosOnTheMatrix, characterBase.characterStats.baseCharInfo.Jump);
                        if (AttackRange.Contains(destToMove))
                        {
                            GMaction.action.Add(new CharacterAction(destToMove, CharacterStateType.Walk));
                            NextHexPos = destToMove;
                            GMaction.action.Add(new CharacterAction(CiR.Pos, skillT, Skill));
                            return true;
                        }

                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }


            }
            else
            { return false; }
        }
        return false;
    }

    /// <summary>
    /// Picks a hex to walk to so that the target comes within AttackDistance, or returns (-1,-1).
    /// The target is the first non-null of enemy, sage, deadCube and ally, and at least one must be
    /// given. Unless possibleTarget is true, it may fall back to a hex partway along the path. The
    /// MovingRange parameter (default 2) is how many path hexes are tested; it is separate from
    /// characterStats.MovingRange, which caps the path length.
    /// </summary>
    public Vector2 GetBestPosOnMovementRange(EnemyInRange enemy = null, SageInRange sage = null,
        AllyInRange ally = null, CubeInRange deadCube = null, int AttackDistance = 0, int MovingRange = 2, bool possibleTarget = false)
    {
        Vector2 NullPos = new Vector2(-1, -1);

        #region Distances

        Vector2 ToDefeatPos = enemy != null ? enemy.Pos : (sage != null ? sage.Pos : (deadCube != null ? deadCube.Pos : ally.Pos));
        // A queued action tagged SkillsType.Trick moves the starting point to that action's
        // Position; otherwise the start is the unit's current hex.
        Vector2 MyPos = GMaction.action.Where(r => r.Skill == SkillsType.Trick).ToList().Count > 0 ? GMaction.action.Where(r => r.Skill == SkillsType.Trick).First().Position : characterBase.CurrentPosOnTheMatrix;

        #endregion

        #region HeightRange Check

        // l is centred on CharHexSS, which is the planned hex when a walk already exists.
        List<Vector2> l = GameManagerScript.CurrentGameManager
                                .GetHexagonsInRadius(AttackDistance, CharHexSS, false, false, false, 1);
        SingleFloorScript ToDefeatSSFofCB = GameManagerScript.CurrentGameManager
            .GetSingleFloorScriptOfExagonFromXY(enemy != null ? enemy.Pos : (sage != null ? sage.Pos : (deadCube != null ? deadCube.Pos : ally.Pos)));
        // A target more than two Jumps above or below the unit's current floor is given up at
        // once. With Jump 1, a height gap of 2 passes and 3 fails.
        if (Mathf.Abs(ToDefeatSSFofCB.HeightType
                    - GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.CurrentPosOnTheMatrix).HeightType) > 2 * characterStats.baseCharInfo.Jump)
            return NullPos;


        #endregion

        #region Attack from behind or near enemy
        //Check if you can attack enemy near by attack distance
        if (AttackDistance == 1)
        {
            // Melee case: when the target is already within radius 1, the start position itself is
            // returned rather than a new hex.
            if (l.Contains(enemy != null ? enemy.Pos : (sage != null ? sage.Pos : (deadCube != null ? deadCube.Pos : ally.Pos))))
            {
                return MyPos;
            }
        }
        #endregion

        // MovingRangeHex is filled by PopulateLists, so PopulateLists must have run for the
        // current position first.
        if (MovingRangeHex.Count == 0)//If not available hex to move return null
        {
            return new Vector2(-1, -1);
        }


        List<Vector2> Hwalk = new List<Vector2>();
        List<Vector2> AttackFromBehindReachableHexs = new List<Vector2>();
        // First pass, only for reach above 1: the path from start to target with both ends
        // removed. A single free hex on that path is returned as is.
        if (AttackDistance > 1)
        {
            Hwalk = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(MyPos, ToDefeatPos, MyPos, characterStats.baseCharInfo.Jump);
            Hwalk.Remove(MyPos);
            Hwalk.Remove(ToDefeatPos);
            if (Hwalk.Count > 0)
            {
                if (Hwalk.Count == 1 && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(Hwalk.First()) == MatrixElement.Walkable)
                {
                    return Hwalk.First();
                }
                else if (Hwalk.Count > 1)
                {
                    // GetRange takes the first MovingRange hexes of the path. Count is at least 2
                    // here, so the default of 2 stays within the list.
                    AttackFromBehindReachableHexs = Hwalk.GetRange(0, MovingRange);
                    foreach (Vector2 AttackFromBehindReachableHex in AttackFromBehindReachableHexs)
                    {
                        SingleFloorScript ssFofAtkHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(AttackFromBehindReachableHex);
                        List<Vector2> AttackRange = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(AttackDistance, ssFofAtkHex, true, false, false, 1);
                        if (AttackRange.Contains(enemy != null ? enemy.Pos : (ally != null ? ally.Pos : (deadCube != null ? deadCube.Pos : sage.Pos))))
                        {
                            // The hex must be free and reachable by a path whose list holds at
                            // most characterStats.MovingRange + 1 entries; with MovingRange 3 that
                            // is up to 4 entries.
                            if (GameManagerScript.CurrentGameManager.GetMatrixElementInPos(AttackFromBehindReachableHex) == MatrixElement.Walkable
                                && GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(MyPos, AttackFromBehindReachableHex, MyPos, characterStats.baseCharInfo.Jump).Count <= characterStats.MovingRange + 1)
                            {
                                return AttackFromBehindReachableHex;
                            }
                        }
                    }
                }
            }
        }

        // Second pass, for every reach: the path is requested with the extra false argument, its
        // ends are removed, and it is reversed, so the GetRange below takes the last hexes of the
        // path as returned.
        Hwalk = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(MyPos, ToDefeatPos, MyPos, characterStats.baseCharInfo.Jump, false);
        Hwalk.Remove(MyPos);
        Hwalk.Remove(ToDefeatPos);
        Hwalk.Reverse();
        // A way through units that holds a taken cell is traded for the way round them, so every
        // hex examined below is free and the list stays a path.
        if (Hwalk.Any(r => GameManagerScript.CurrentGameManager.GetMatrixElementInPos(r) != MatrixElement.Walkable))
            Hwalk = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(MyPos, ToDefeatPos, MyPos, characterStats.baseCharInfo.Jump).Where(r => r != MyPos && r != ToDefeatPos).Reverse().ToList();

        if (Hwalk.Count > 0)
        {
            if (Hwalk.Count == 1 && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(Hwalk.First()) == MatrixElement.Walkable)//1step and walkable
            {
                return Hwalk.First();
            }
            else if (Hwalk.Count == 1 && GameManagerScript.CurrentGameManager.GetMatrixElementInPos(Hwalk.First()) == MatrixElement.Character)
            {
                // A single hex that holds a character: the ordinary path is fetched again, and its
                // first hex is returned when one or two hexes remain after removing the ends.
                // Longer or empty paths give (-1,-1).
                List<Vector2> AllyAttackReachableHex = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(MyPos, ToDefeatPos, MyPos, characterStats.baseCharInfo.Jump);
                AllyAttackReachableHex.Remove(MyPos);
                AllyAttackReachableHex.Remove(ToDefeatPos);
                if (AllyAttackReachableHex.Count > 0 && AllyAttackReachableHex.Count <= 2)
                {
                    return AllyAttackReachableHex.First();
                }
                else
                {
                    return NullPos;
                }
            }
            else if (Hwalk.Count > 1)//more step possible
            {
                // Each of these hexes must put the target within AttackDistance, and the path to
                // it must stay within the characterStats.MovingRange + 1 cap.
                AttackFromBehindReachableHexs = Hwalk.GetRange(0, MovingRange);
                foreach (Vector2 AttackFromBehindReachableHex in AttackFromBehindReachableHexs)
                {
                    SingleFloorScript ssFofAtkHex = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(AttackFromBehindReachableHex);
                    List<Vector2> AttackRange = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(AttackDistance, ssFofAtkHex, true, false, false, 1);

                    if (AttackRange.Contains(enemy != null ? enemy.Pos : (ally != null ? ally.Pos : (deadCube != null ? deadCube.Pos : sage.Pos))))
                    {
                        List<Vector2> AllyAttackReachableHex = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(MyPos, AttackFromBehindReachableHex, MyPos, characterBase.characterStats.baseCharInfo.Jump);
                        if (AllyAttackReachableHex.Count <= characterBase.characterStats.MovingRange + 1)
                        {
                            return AttackFromBehindReachableHex;
                        }
                    }
                }
            }
        }

        //Reaching hex near to target, not best but possible move
        if (!possibleTarget)
        {
            // Fallback for callers that leave possibleTarget false, such as MoveAction. When the
            // most recent GetRange above produced at least two hexes, the last of them is taken
            // even though the target is not in reach from it. The attack and skill helpers pass
            // true and get (-1,-1) instead.
            if (AttackFromBehindReachableHexs.Count > 1)
            {
                return AttackFromBehindReachableHexs.Last();
            }
        }
        return NullPos;
    }
    #endregion

}
