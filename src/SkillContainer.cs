/*
 * Runs the character skills of a hex-board battle. Each public skill method, such as Heal or
 * Charge, is the selection step: it sets the action menu's UI mode from the skill's slot, then
 * either highlights the hexes the player may pick or, for self-targeted skills, queues the action
 * at once. A matching coroutine, such as HealAction, later resolves the action of the character at
 * the head of GameManagerScript.CurrentGameManager.GMActionList, reading the aimed hex from its
 * characterAction.Position. It applies status effects through AddSEBListElement and shows pooled
 * particles, which shared helpers switch off after real-time waits. Awake fills DictionaryOfSkills
 * before Start assigns the static Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FMODUnity;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the skill selection methods and the coroutines that resolve them. The coroutines are
/// public IEnumerators, so calling one directly does nothing until it is passed to StartCoroutine.
/// </summary>
public class SkillContainer : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start and used by the Shard coroutines to start particle routines. It stays null
    /// until this component's Start has run, and a second SkillContainer would overwrite it.
    /// </summary>
    public static SkillContainer Instance;
    private Vector3 LocalPos;
    /// <summary>
    /// Filled in the inspector. During Awake each entry's SkillName becomes a key in
    /// DictionaryOfSkills and its SkillPath becomes the value.
    /// </summary>
    public List<AudioSkill> AudioSkillsList = new List<AudioSkill>();
    public List<SkillClass> ListOfSkills = new List<SkillClass>();
    /// <summary>
    /// Built from AudioSkillsList in Awake. Keys must be unique, because Dictionary.Add throws
    /// ArgumentException on a repeated SkillName.
    /// </summary>
    public Dictionary<SkillsType, string> DictionaryOfSkills= new Dictionary<SkillsType, string>();

    void Start()
    {
        // Instance is assigned before loading, so it is set even if the deserialization below
        // throws.
        Instance = this;
        // Replaces whatever the inspector held in ListOfSkills with the result Utils.Deserialize
        // returns for the key "SkillList".
        ListOfSkills = Utils.Deserialize<List<SkillClass>>("SkillList");

    }

    /// <summary>
    /// Maps a skill name to the UI mode of the slot it sits in. It compares each enum's ToString
    /// with skillName, so names must match the enum member's spelling and case exactly. Indexes 0,
    /// 1 and 2 give Skill1 to Skill3, any later index gives Skill4, and a name not found falls back
    /// to Skill1. Example: for skills [Heal, Poison, Slow], "Slow" matches at i = 2 and returns
    /// Skill3; an entry at i = 4 would also return Skill4.
    /// </summary>
    public CharUIMode GetSkillUIMode(List<SkillsType> skills,string skillName)
    {
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].ToString() == skillName)
            {
                return i == 0 ? CharUIMode.Skill1 : i == 1 ? CharUIMode.Skill2 : i == 2 ? CharUIMode.Skill3 : CharUIMode.Skill4;
            }
        }
        return CharUIMode.Skill1;
    }
    /// <summary>
    /// Same slot lookup as GetSkillUIMode, but it yields the CharacterStateType stored in a queued
    /// action. The two stay in step only while both ternary chains keep the same order, and an
    /// unknown name here also falls back to Skill1.
    /// </summary>
    public CharacterStateType GetSkillState(List<SkillsType> skills,string skillName)
    {
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].ToString() == skillName)
            {
                return i == 0 ? CharacterStateType.Skill1 : i == 1 ? CharacterStateType.Skill2 : i == 2 ? CharacterStateType.Skill3 : CharacterStateType.Skill4;
            }
        }
        return CharacterStateType.Skill1;
    }

    /// <summary>
    /// Selection step for Heal. Like every skill method through Protect, it takes the acting
    /// character from GMActionList[0].CB, so that list must hold the caster first when it is
    /// called. Range 2 with onHimSelf true keeps the caster's own hex selectable.
    /// </summary>
    public void Heal()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList,"Heal");

        //HighHexOnYourFront/HighHexOnYourBack      
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB,2,false,true,true,true);

    }
    /// <summary>
    /// Same range and flags as Heal, so the caster's own hex remains a valid target for Life.
    /// </summary>
    public void Life()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Life");

        //HighHexOnYourFront/HighHexOnYourBack
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 2, false, true, true, true);
    }
    /// <summary>
    /// onHimSelf false removes the caster's hex, and the hex of an active shadow, from the range-2
    /// set before highlighting.
    /// </summary>
    public void Justice()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Justice");

        //HighHexOnYourFront/HighHexOnYourBach
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 2, false, true, true, false);

    }
    /// <summary>
    /// Highlights the range-2 area without the caster's own hex. HasteAction later applies the
    /// Queue effect to whoever stands on the chosen hex.
    /// </summary>
    public void Haste()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Haste");

        //HighHexOnYourFront/HighHexOnYourBach
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 2, false, true, true, false);
    }
    /// <summary>
    /// Self-targeted, so no hex is highlighted. MakeSkillsOnYou queues the action at once with the
    /// state of Holy's slot, and HolyAction later finds its targets in radius 2 around the caster.
    /// </summary>
    public void Holy()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Holy");
        MakeSkillsOnYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, GetSkillState(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Holy"));
    }
    /// <summary>
    /// Range 2 including the caster's own hex. The actual target is only known when PoisonAction
    /// reads characterAction.Position.
    /// </summary>
    public void Poison()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Poison");

        //HighHexOnYourFront/HighHexOnYourBack
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 2, false, true, true, true);
    }
    public void Slow()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Slow");

        //HighHexOnYourFront/HighHexOnYourBach
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 2, false, true, true, false);
    }
    /// <summary>
    /// Range 1 with onHimSelf false, so only the hexes next to the caster light up.
    /// </summary>
    public void Trap()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Trap");

        //HighHexOnYourFront
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 1, false, true, true, false);
    }
    /// <summary>
    /// Range 2 including the caster's own hex, so Vanish can also be aimed at the caster's
    /// position.
    /// </summary>
    public void Vanish()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Vanish");

        //HighHexOnYourFront/HighHexOnYourBach/HighHexOnYourHim
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 2, false, true, true, true);
    }
    /// <summary>
    /// Same area and flags as Vanish. The chosen hex later becomes the centre of the radius-1 frost
    /// area in FrostAction and Skill4Damage.
    /// </summary>
    public void Frost()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Frost");

        //HighHexOnYourFront/HighHexOnYourBach/HighHexOnYourHim
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 2, false, true, true, true);
    }
    /// <summary>
    /// Range 1 without the caster's own hex, the same area used by Trap, Bash and Cripple.
    /// </summary>
    public void Wound()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Wound");

        //HighHexOnYourFront
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 1, false, true, true, false);
    }
    /// <summary>
    /// Range 3 without the caster's own hex. TrickAction later swaps places with the character on
    /// the chosen hex.
    /// </summary>
    public void Trick()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Trick");

        //Highlight around you,diference with moveChars,the Ally are in RED !
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 3, false, true, true, false);
    }
    /// <summary>
    /// Self-targeted through MakeSkillsOnYou. ShadowAction later applies the Material-type effect
    /// to the caster itself.
    /// </summary>
    public void Shadow()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Shadow");
        MakeSkillsOnYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, GetSkillState(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Shadow"));
    }
    public void Bash()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Bash");

        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 1, false, true, true, false);
    }
    public void Cripple()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Cripple");

        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 1, false, true, true, false);
    }
    /// <summary>
    /// Range 1 without the caster's own hex. PainAction later hits the chosen hex with 1.5 times
    /// the caster's AttackPhysicalDamage().
    /// </summary>
    public void Pain()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Pain");

        //HighHexOnYourFront/HighHexOnYourBach
        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 1, false, true, true, false);
    }
    /// <summary>
    /// Self-targeted. GloryAction later buffs same-team characters on the caster's neighbouring
    /// hexes, and the caster too.
    /// </summary>
    public void Glory()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Glory");
        MakeSkillsOnYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, GetSkillState(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Glory"));
    }
    /// <summary>
    /// Range 9 is passed both to GetHexagonsInRadius and to SetCamera, as every highlighting helper
    /// does with its range.
    /// </summary>
    public void Honour()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Honour");

        HighLightActionAroundYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, 9, false, true, true, false);
    }
    /// <summary>
    /// Lists all six hex sides, so HighlightInDirections offers straight lines up to 3 hexes long
    /// in every direction from the caster.
    /// </summary>
    public void Charge()
    {
        List<HexSideType> ListOfSides = new List<HexSideType>();
        ListOfSides.Add(HexSideType.Back);
        ListOfSides.Add(HexSideType.BackR);
        ListOfSides.Add(HexSideType.BackL);
        ListOfSides.Add(HexSideType.Front);
        ListOfSides.Add(HexSideType.FrontL);
        ListOfSides.Add(HexSideType.FrontR);
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Charge");

        // The final true is passed as onDifferentHeights, overriding that parameter's default,
        // which is also true.
        HighlightInDirections(GameManagerScript.CurrentGameManager.GMActionList[0].CB,ListOfSides,3,false, true, true, false,true);
    }
    /// <summary>
    /// Self-targeted. ProtectAction later covers every active ally other than the caster, wherever
    /// they stand on the board.
    /// </summary>
    public void Protect()
    {
        GameManagerScript.CurrentGameManager.charUIMode = GetSkillUIMode(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Protect");
        MakeSkillsOnYou(GameManagerScript.CurrentGameManager.GMActionList[0].CB, GetSkillState(GameManagerScript.CurrentGameManager.GMActionList[0].CB.SkillsList, "Protect"));
    }

    /// <summary>
    /// Highlights every hex within range of the acting position. The centre is the matrix position
    /// of CurrentCharShadow when a shadow object exists, and the caster's otherwise. Each hex is
    /// handed to HighLightHexAndBrothers with the same flags, so what happens on a click is decided
    /// there and not per hex.
    /// </summary>
    private void HighLightActionAroundYou(CharacterBase characterBase,int range,bool isMovement,bool isSkill,bool attackCharOnIt,bool onHimSelf)
    {
        // Clears earlier highlights before new ones are painted. Without this, hexes from a
        // previous skill or move would stay coloured.
        GameManagerScript.CurrentGameManager.SetHexToOffsetColor();

        // The camera follows the shadow only when it exists and is active in the hierarchy;
        // otherwise it frames the caster.
        if (GameManagerScript.CurrentGameManager.CurrentCharShadow != null && GameManagerScript.CurrentGameManager.CurrentCharShadow.gameObject.activeInHierarchy)
        {
            GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().SetCamera(range);
        }
        else
        {
            characterBase.SetCamera(range);
        }

        // This test checks the shadow only for null, not for activeInHierarchy, so an inactive
        // shadow object still supplies the centre hex.
        SingleFloorScript Main = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(GameManagerScript.CurrentGameManager.CurrentCharShadow != null ? GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix : characterBase.CurrentPosOnTheMatrix);

        //get list of  Hex in the range
        List<Vector2> ListOfPos = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(range,Main,true,false,false,1);
        // When a skill may not target its caster, the hex of an active shadow and the real
        // character's hex are both taken out. List.Remove drops one matching entry and does
        // nothing when the hex is absent.
        if (!onHimSelf)
        {
            if (GameManagerScript.CurrentGameManager.CurrentCharShadow != null && GameManagerScript.CurrentGameManager.CurrentCharShadow.gameObject.activeInHierarchy)
            {
                ListOfPos.Remove(GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix);
            }
            ListOfPos.Remove(characterBase.CurrentPosOnTheMatrix);
        }

        //Highlight Those hex in Area color
        foreach (var Hex in ListOfPos)
        {
            // Every hex in the list must resolve to a SingleFloorScript through
            // GetSingleFloorScriptOfExagonFromXY before it can be highlighted.
            GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Hex).HighLightHexAndBrothers(true,isMovement,characterBase,isSkill,attackCharOnIt,onHimSelf);
        }
    }
    /// <summary>
    /// Used by self-targeted skills in place of a highlight: the action is queued at once on
    /// characterBase. The order is fixed. The DoIt button is enabled and the hex colours reset,
    /// then the menu goes back from the skills page. The action is added at the shadow's position
    /// when a shadow object exists (null check only), or else at the caster's. Last, the skill menu
    /// state becomes MoveToAct.
    /// </summary>
    private void MakeSkillsOnYou(CharacterBase characterBase, CharacterStateType skillType)
    {

        ActionMenuScript.CurrentActionMenu.SetDoItStatus(UIActMenuStatus.Active);
        GameManagerScript.CurrentGameManager.SetHexToOffsetColor();

        ActionMenuScript.CurrentActionMenu.BackFromSkillsToFirstMenu();
        characterBase.AddActionToList(new CharacterAction(GameManagerScript.CurrentGameManager.CurrentCharShadow != null ? GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix : characterBase.CurrentPosOnTheMatrix, skillType));
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct);

    }
    //For Bash & Charge 
    private void HighlightInDirections(CharacterBase characterBase, List<HexSideType> hexSides,int range, bool isMovement, bool isSkill, bool attackCharOnIt, bool onHimSelf,bool onDifferentHeights=true)
    {

        // Same reset-then-paint order as HighLightActionAroundYou, so lines from an earlier
        // selection do not stay lit.
        GameManagerScript.CurrentGameManager.SetHexToOffsetColor();

        //get back element          
        SingleFloorScript Main = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(GameManagerScript.CurrentGameManager.CurrentCharShadow != null ? GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix : characterBase.CurrentPosOnTheMatrix);

        // Unlike HighLightActionAroundYou, this camera choice checks the shadow only for null, not
        // whether it is active.
        if (GameManagerScript.CurrentGameManager.CurrentCharShadow != null)
        {
            GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>().SetCamera(range);
        }
        else
        {
            characterBase.SetCamera(range);
        }

        // GetHexagonsInLine needs an out argument here. The reach it returns is not used after
        // the call.
        int reach;
        // Walks up to range hexes from Main along each listed side. Vector2(-1, -1) goes where
        // ChargeAction passes its target hex, and every hex returned is highlighted below with the
        // same flags.
        List<Vector2> ListOfPos=GameManagerScript.CurrentGameManager.GetHexagonsInLine(range,Main,hexSides, new Vector2(-1, -1), out reach, onDifferentHeights);
        foreach (var Hex in ListOfPos)
        {
            GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(Hex).HighLightHexAndBrothers(true, isMovement, characterBase, isSkill, attackCharOnIt, onHimSelf);
        }
    }


    /// <summary>
    /// Resolves Poison for the character at GMActionList[0]. The zero-second wait defers the work
    /// to a later frame. The cast plays at the caster while the outcome is read from the aimed hex.
    /// A shadow target shows Miss. A real character receives the Poison effect after a one-second
    /// real-time pause. An element ordered below Character in MatrixElement makes the caster show
    /// Miss.
    /// </summary>
    public IEnumerator PoisonAction()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        characterBase.CurrentAnimator.Delay = 2.0f;
        yield return new WaitForSeconds(0.0f);
        StartCoroutine(StartCast("Poison", characterBase.CurrentPosOnTheMatrix, 2.5f));

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("POISON", false);
        // Elements ordered after Character in MatrixElement match neither branch, so no miss is
        // shown for them.
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {

                yield return new WaitForSecondsRealtime(1.0f);
                // The effect particles and the status are both added after the real-time pause, so
                // they start together rather than with the cast.
                StartCoroutine(StartEffectWithOneTarget(ParticlesSystemPool.Instance.GetEffectParticleByName("Poison"), characterBase.characterAction.Position, 2.5f));

                target.AddSEBListElement(new StatsEffectBySkill(4,-10.0f, StatsEffectedType.HPPerc, target.characterStats.HP, SkillsType.Poison));
            }

        }
        else if (EType < MatrixElement.Character)
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }

    }

    /// <summary>
    /// Same target pattern as PoisonAction but without a cast particle. Here every element other
    /// than Character, not only lower ones, makes the caster show Miss.
    /// </summary>
    public IEnumerator WeakAction()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        characterBase.CurrentAnimator.Delay = 2.0f;
        yield return new WaitForSeconds(0.0f);

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("WEAK", false);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill(3, 0, StatsEffectedType.PhysicalAbsortion, target.characterStats.PhysicalAbsortion, SkillsType.Weak));
            }
        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }

    }
    /// <summary>
    /// Delay starts at 2 and grows by 2 on a real hit. A landed Slow therefore leaves 4, while a
    /// miss or a shadow target leaves 2.
    /// </summary>
    public IEnumerator SlowAction()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        characterBase.CurrentAnimator.Delay = 2.0f;
        yield return new WaitForSeconds(0.0f);
        StartCoroutine(StartCast("Slow", characterBase.CurrentPosOnTheMatrix, 2.5f));

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("SLOW", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                //2: Add Slow
                target.AddSEBListElement(new StatsEffectBySkill(0, 2, StatsEffectedType.Queue, 0, SkillsType.Slow));
                StartCoroutine(StartEffectWithOneTarget(ParticlesSystemPool.Instance.GetEffectParticleByName("Slow"), characterBase.characterAction.Position, 2.5f));
                characterBase.CurrentAnimator.Delay += 2.0f;
            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// Moves a non-shadow target to a random free hex. Effect[0] marks the old hex and Effect[1]
    /// the new one, so the pooled Vanish list needs at least two entries. There is no yield before
    /// the target check, so that part runs as soon as the routine is started.
    /// </summary>
    public IEnumerator VanishAction()
    {
        List<ParticleSystem> Effect=new List<ParticleSystem>();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        StartCoroutine(StartCast("Vanish", characterBase.CurrentPosOnTheMatrix, 2.5f));

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("VANISH", false);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                //Move Him Somewhere else
                Vector2 newPosition = GameManagerScript.CurrentGameManager.GetRandomFreePos();
                // Runs in parallel: the transform moves after 2 scaled seconds, while this routine
                // waits 2.5 real seconds before hiding both effects.
                StartCoroutine(MoveVanishTarget(target, newPosition));

                //Add Effect !
                Effect = ParticlesSystemPool.Instance.GetEffectParticleByName("Vanish");
                Effect[0].transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position;
                Effect[0].gameObject.SetActive(true);
                Effect[1].transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(newPosition).position;
                Effect[1].gameObject.SetActive(true);

                target.AddSEBListElement(new StatsEffectBySkill( 0, 100, StatsEffectedType.None,target.characterStats.HP, SkillsType.Vanish));
                // Delay is set to 1.5 only on a real hit; a miss or a shadow target leaves it
                // unchanged.
                characterBase.CurrentAnimator.Delay = 1.5f;
                yield return new WaitForSecondsRealtime(2.5f);
                Effect[0].gameObject.SetActive(false);
                Effect[1].gameObject.SetActive(false);
            }


        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }

    }
    /// <summary>
    /// Waits 2 seconds of scaled time, then snaps the target's transform to the hex transform. In
    /// the scene named "Tutorial_03" the destination is always the hex (6, 5), and newPosition is
    /// ignored.
    /// </summary>
    public IEnumerator MoveVanishTarget(CharacterBase characterB,Vector2 newPosition)
    {
        yield return new WaitForSeconds(2.0f);

        if (SceneManager.GetActiveScene().name == "Tutorial_03")
        {
            characterB.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(new Vector2(6, 5)).position;

            yield break;
        }
        characterB.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(newPosition).position;
    }
    /// <summary>
    /// Starts the Frost sequence on the aimed hex: a 5-second cast at characterAction.Position, a
    /// one-shot FMOD event at the world origin, and Delay 4. Damage is deferred through Invoke with
    /// the method name as a string, so renaming Skill4Damage breaks this call without a compiler
    /// error. Invoke runs on scaled time, while the cast uses real time.
    /// </summary>
    public IEnumerator Frost_Event()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        yield return new WaitForSeconds(0.0f);
        SingleFloorScript SS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.characterAction.Position);
        StartCoroutine(StartCast("Frost_Event", characterBase.characterAction.Position, 5.0f));
        FMODUnity.RuntimeManager.PlayOneShot("event:/Skills/Frost/Frost", new Vector3(0, 0, 0));
        GameManagerScript.CurrentGameManager.AnimActionDisplay("FROST", false);
        characterBase.CurrentAnimator.Delay = 4.0f;

        // Skill4Damage runs 3 scaled seconds later and reads GMActionList[0] again at that moment,
        // so the list head must still be this caster.
        Invoke("Skill4Damage", 3.0f);
    }
    /// <summary>
    /// Places a pooled Frost effect on each hex within radius 1 of the aimed hex, on the aimed hex
    /// itself and on the caster's hex, plus a cast particle at the caster for 3 real seconds. Each
    /// effect takes the first inactive system in the pool. The pool therefore needs at least as
    /// many inactive Frost systems as listed hexes, or First throws InvalidOperationException. The
    /// effects are not switched off here.
    /// </summary>
    public IEnumerator FrostAction()
    {
        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        SingleFloorScript SS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.characterAction.Position);
        ParticleSystem Cast = ParticlesSystemPool.Instance.GetCastParticleByName("Frost");
        Cast.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.CurrentPosOnTheMatrix).position ;
        Cast.gameObject.SetActive(true);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("FROST", false);

        List<Vector2> targetHex=GameManagerScript.CurrentGameManager.GetHexagonsInRadius(1,SS,true,false,false,1);
        targetHex.Add(characterBase.characterAction.Position);
        targetHex.Add(characterBase.CurrentPosOnTheMatrix);

        List<Vector3> ParticlesPos=new List<Vector3>();
        List<ParticleSystem> ListPs = ParticlesSystemPool.Instance.GetEffectParticleByName("Frost");
        foreach (Vector2 item in targetHex)
        {
            ParticleSystem ps = ListPs.Where(r => !r.gameObject.activeInHierarchy).First();
            ps.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(item).position;
            ps.gameObject.SetActive(true);
        }
        yield return new WaitForSecondsRealtime(3.0f);         
        Cast.gameObject.SetActive(false);

    }
    /// <summary>
    /// Called through Invoke from Frost_Event. Collects characters and sages on the down and up
    /// neighbours of the aimed hex, then on the aimed hex itself. Characters that are not shadows
    /// take magic damage of 1.5 times the caster's MagicDamageHealing (for example, 20 gives 30),
    /// and a kill awards level points from the victim's SOC.Level. Sages get MayIGetTheSAGE with
    /// the unscaled value.
    /// </summary>
    public void Skill4Damage()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //List of Char to Damage
        List< CharacterBase > ListOfCharForFrost= new List<CharacterBase>();

        List<SAGEScript> ListOfSage = new List<SAGEScript>();

        //Get the SignleFloorScript of the caster
        SingleFloorScript SS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.characterAction.Position);

        //loop all the lower neighbore
        foreach(var item in SS.DownNearestHexagon)
        {
            //if x and y are inside the board then go
            if ( item.x >=0 && item.x<9 && item.y>=0 && item.y< 9)
            {
                // The 0 to 8 coordinate check runs first, so IsPosInsideTheHex only ever sees
                // positions inside the 9 by 9 range.
                if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(item))
                {
                    MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(item);
                    if (EType == MatrixElement.Character)
                    {
                        ListOfCharForFrost.Add(GameManagerScript.CurrentGameManager.GetCharBaseFromPos(item));
                    }
                     // This is a plain if rather than else-if, but both tests compare the same
                     // EType, so at most one list grows per hex.
                     if (EType == MatrixElement.Sage)
                    {
                        ListOfSage.Add(GameManagerScript.CurrentGameManager.GetSageFromPos(item));
                    }
                }
            }

        }
        //loop all the upper neighbore
        foreach (var item in SS.UpNearestHexagon)
        {
            //if x and y are inside the board then go
            if (item.x >= 0 && item.x < 9 && item.y >= 0 && item.y < 9)
            {
                if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(item))
                {
                    MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(item);
                    if (EType == MatrixElement.Character)
                    {
                        ListOfCharForFrost.Add(GameManagerScript.CurrentGameManager.GetCharBaseFromPos(item));
                    }
                    if (EType == MatrixElement.Sage)
                    {
                        ListOfSage.Add(GameManagerScript.CurrentGameManager.GetSageFromPos(item));
                    }
                }
            }
        }
        //get the Mid one.
        MatrixElement EType2 = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        // The aimed hex is added after the neighbour loops, so its character or sage is handled
        // last in each list.
        if (EType2 == MatrixElement.Character)
        {
            ListOfCharForFrost.Add(GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position));
        }
        if (EType2 == MatrixElement.Sage)
        {
            ListOfSage.Add(GameManagerScript.CurrentGameManager.GetSageFromPos(characterBase.characterAction.Position));
        }
        foreach (CharacterBase CharB in ListOfCharForFrost)
        {
            //If the target  is shadow then = miss
            if (CharB.isSkill4Shadow)
            {
                CharB.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(CharB.CurrentPosOnTheMatrix).position);

            }
            else
            {
                // UnderMagicAttack receives this container's transform as its first argument, not
                // the caster's transform.
                bool IsDead =CharB.UnderMagicAttack(transform, characterBase.characterStats.MagicDamageHealing * 1.5f);
                if (IsDead)
                {
                    characterBase.characterStats.SetLevelPoint(LevelPointsType.Kill, CharB.characterStats.SOC.Level);
                }
            }
        }
        foreach (SAGEScript sageScript in ListOfSage)
        {
            sageScript.MayIGetTheSAGE(characterBase.characterStats.MagicDamageHealing,characterBase);
        }
        // Only characters count here: if the area held sages but no characters, the caster still
        // shows Miss at the aimed hex.
        if (ListOfCharForFrost.Count == 0)
        {
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }
        // The frost effects are cleared as soon as damage is resolved, using the aimed hex and the
        // caster's FrostCharPos.
        FrostDeletePs(characterBase,SS);

    }
    /// <summary>
    /// For each hex within radius 1 of SS, plus the aimed hex and characterBase.FrostCharPos, finds
    /// the active pooled Frost system whose position maps back to that hex through GetV2FromV3 and
    /// disables it. Each listed hex must hold such a system, since First throws when none matches.
    /// A hex listed twice needs two active systems on it.
    /// </summary>
    public void FrostDeletePs(CharacterBase characterBase, SingleFloorScript SS)
    {

        List<Vector2> targetHex = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(1, SS, true, false, false, 1);
        targetHex.Add(characterBase.characterAction.Position);
        targetHex.Add(characterBase.FrostCharPos);

        List<ParticleSystem> ListPs = ParticlesSystemPool.Instance.GetEffectParticleByName("Frost");
        foreach (Vector2 item in targetHex)
        {
            ParticleSystem ps = ListPs.Where(r => GameManagerScript.CurrentGameManager.GetV2FromV3(r.transform.position) == item && r.gameObject.activeInHierarchy).First();
            ps.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Heals a non-shadow character on the aimed hex by the caster's MagicDamageHealing. The last
    /// argument to AddSEBListElement is 1 when target and caster share characterType and 0
    /// otherwise. Delay is set to 1 before the outcome is known, so it is 1 on every branch.
    /// </summary>
    public IEnumerator HealAction()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        yield return new WaitForSeconds(0.0f);
        StartCoroutine(StartCast("Heal", characterBase.CurrentPosOnTheMatrix, 2.5f));

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        characterBase.CurrentAnimator.Delay = 1;
        GameManagerScript.CurrentGameManager.AnimActionDisplay("HEAL", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill(0, characterBase.characterStats.MagicDamageHealing, StatsEffectedType.HP, 0, SkillsType.Heal, true), AnimationStateType.HealBuff, target.characterType == characterBase.characterType ? 1 : 0);
                StartCoroutine(StartEffectWithOneTarget(ParticlesSystemPool.Instance.GetEffectParticleByName("Heal"), characterBase.characterAction.Position, 2.5f));

            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// Works like HealAction, but with arguments 5 and 5, a fixed last argument of 0, no cast or
    /// effect particles and no Delay change.
    /// </summary>
    public IEnumerator RegenAction()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        yield return new WaitForSeconds(0.0f);

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("REGEN", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill(5, 5, StatsEffectedType.HP, target.characterStats.HP, SkillsType.Regen, true), AnimationStateType.HealBuff, 0);

            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);

        }
    }
    /// <summary>
    /// Damages a non-shadow target by the caster's MagicDamageHealing, then heals allies within
    /// radius 2 of the caster that share its PlayerType, excluding the caster. Each ally gets the
    /// target's MagicDamageHealing divided by 2 and then by the ally count; for example, 40 with
    /// two allies gives 40 / 2 / 2 = 10 each. The last Justice effect in the pool marks the target.
    /// </summary>
    public IEnumerator JusticeAction()
    {
        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        yield return new WaitForSeconds(0.0f);

        characterBase.CurrentAnimator.Delay = 2;
        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("JUSTICE", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                List<ParticleSystem> ListPs = ParticlesSystemPool.Instance.GetEffectParticleByName(SkillsType.Justice.ToString());
                ListPs.Last().transform.position = target.transform.position;
                ListPs.Last().gameObject.SetActive(true);
                target.AddSEBListElement(new StatsEffectBySkill(0, -characterBase.characterStats.MagicDamageHealing, StatsEffectedType.HP, target.characterStats.HP, SkillsType.Justice));

                //His close Allies are healed 
                SingleFloorScript CharHexSS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.CurrentPosOnTheMatrix);
                // The search is centred on the caster's hex, not the target's, and the second flag
                // is true here, unlike the other radius calls in these skills.
                List<Vector2> LV2 = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(2, CharHexSS, true, true, false, 1);
                List<CharacterBase> ListOfCLoseAlly = new List<CharacterBase>();

                foreach (Vector2 v2 in LV2)
                {
                    MatrixElement ME = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(v2);
                    if (ME == MatrixElement.Character)
                    {
                        CharacterBase checkThisChar = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(v2);
                        if (checkThisChar.PlayerType == characterBase.PlayerType && checkThisChar != characterBase)
                        {
                            ListOfCLoseAlly.Add(checkThisChar);
                        }
                    }
                }
                if (ListOfCLoseAlly.Count > 0)
                {
                    // The one-second real pause happens only when at least one ally was found, so
                    // a lone caster reaches the final wait sooner.
                    yield return new WaitForSecondsRealtime(1.0f);
                    List<Vector2> targetHex = new List<Vector2>();
                    ListOfCLoseAlly.ForEach(r => targetHex.Add(r.CurrentPosOnTheMatrix));

                    StartCoroutine(SkillParticleSystemOnMultipleTargetHex(SkillsType.Justice.ToString(), targetHex, 3));

                    foreach (CharacterBase item in ListOfCLoseAlly)
                    {
                        item.AddSEBListElement(new StatsEffectBySkill( 0, target.characterStats.MagicDamageHealing / 2 / ListOfCLoseAlly.Count, StatsEffectedType.HP, 0, SkillsType.Justice, true), AnimationStateType.HealBuff);
                    }

                }
                // This wait uses scaled time, so the Justice marker stays on while Time.timeScale
                // is 0.
                yield return new WaitForSeconds(3.0f);
                ListPs.Last().gameObject.SetActive(false);
            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// Applies the Reflect effect with arguments 10000 and 100 to a non-shadow character on the
    /// aimed hex. This routine adds no particles and changes no Delay.
    /// </summary>
    public IEnumerator ReflectAction()
    {
        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("REFLECT", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill( 10000, 100, StatsEffectedType.None, target.characterStats.HP, SkillsType.Reflect, true), AnimationStateType.HealBuff);
            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// A landed Haste sets Delay to 2 and shows effect particles for 4 real seconds; a miss leaves
    /// Delay as it was. Its -2 for Queue is the opposite sign of the 2 used by Slow and Cripple.
    /// </summary>
    public IEnumerator HasteAction()
    {
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        yield return new WaitForSeconds(0.0f);
        StartCoroutine(StartCast("Haste", characterBase.CurrentPosOnTheMatrix, 3.0f));
        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("HASTE", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                //-2 For Queue "<0" is higher than "<2"
                target.AddSEBListElement(new StatsEffectBySkill(0, -2, StatsEffectedType.Queue, 0, SkillsType.Haste, true), AnimationStateType.HealBuff);
                StartCoroutine(StartEffectWithOneTarget(ParticlesSystemPool.Instance.GetEffectParticleByName("Haste"), characterBase.characterAction.Position, 4.0f));
                characterBase.CurrentAnimator.Delay = 2;
            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// Applies the Death-typed Life effect to a non-shadow character on the aimed hex. No
    /// PlayerType check is made, so the target can be on either side.
    /// </summary>
    public IEnumerator LifeAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("LIFE", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                //"100%" it 's redundant
                target.AddSEBListElement(new StatsEffectBySkill(5, 100, StatsEffectedType.Death, target.characterStats.HP, SkillsType.Life, true), AnimationStateType.HealBuff);
            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }
    }
    /// <summary>
    /// Self-centred area skill. Characters within radius 2 of the caster, inside the 0 to 8 bounds
    /// and not on the caster's hex, are collected once. Enemies get Holy particles and later damage
    /// of twice MagicDamageHealing; allies get Heal particles and a heal of MagicDamageHealing. The
    /// caster takes an HP effect of one minus its current HP; for example, HP 30 passes -29.
    /// </summary>
    public IEnumerator HolyAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        StartCoroutine(StartCast("Holy", characterBase.CurrentPosOnTheMatrix, 5.0f));

        List<CharacterBase> CharsInArea = new List<CharacterBase>();
        SingleFloorScript SS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.CurrentPosOnTheMatrix);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("HOLY", true);
        List<Vector2> LV2 = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(2, SS, true, false, false, 1);
        foreach (Vector2 v2 in LV2)
        {
            if (v2.x >= 0 && v2.x < 9 && v2.y >= 0 && v2.y < 9)
            {
                if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(v2))
                {
                    MatrixElement ME = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(v2);
                    if (ME == MatrixElement.Character && v2 != GameManagerScript.CurrentGameManager.GMActionList[0].CB.CurrentPosOnTheMatrix)
                    {
                        CharsInArea.Add(GameManagerScript.CurrentGameManager.GetCharBaseFromPos(v2));
                    }
                }
            }
        }
        // 6.5 when anyone is in range and 4.5 otherwise. CharsInArea is complete at this point and
        // is not changed afterwards.
        characterBase.CurrentAnimator.Delay = CharsInArea.Count>0 ?  6.5f : 4.5f;
        List<Vector2> targetHex = new List<Vector2>();
        CharsInArea.Where(r => r.PlayerType != characterBase.PlayerType).ToList().ForEach(r => targetHex.Add(r.CurrentPosOnTheMatrix));

        StartCoroutine(SkillParticleSystemOnMultipleTargetHex(SkillsType.Holy.ToString(), targetHex, 9));

        // The caster's own hit comes 3.5 real seconds in, and enemy damage 1.5 seconds after that.
        // The order seen is: enemy particles, caster hit, then damage.
        yield return new WaitForSecondsRealtime(3.5f);
        characterBase.AddSEBListElement(new StatsEffectBySkill(0, -characterBase.characterStats.HP + 1, StatsEffectedType.HP, 0, SkillsType.Holy, true), AnimationStateType.Hit);
        yield return new WaitForSecondsRealtime(1.5f);

        foreach (var target in CharsInArea.Where(r => r.PlayerType != characterBase.PlayerType))
        {

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                // Miss is shown at the aimed hex held in characterAction.Position, not at the
                // shadow's own position.
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill(0, -characterBase.characterStats.MagicDamageHealing * 2, StatsEffectedType.HP, 0, SkillsType.Holy ));
                
            }
        }

        // Ally particles and heals start only after both waits, at the same moment as the enemy
        // damage.
        targetHex = new List<Vector2>();
        CharsInArea.Where(r => r.PlayerType == characterBase.PlayerType).ToList().ForEach(r => targetHex.Add(r.CurrentPosOnTheMatrix));
        StartCoroutine(SkillParticleSystemOnMultipleTargetHex(SkillsType.Heal.ToString(), targetHex, 9));
        foreach (var target in CharsInArea.Where(r => r.PlayerType == characterBase.PlayerType))
        {

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill( 0, characterBase.characterStats.MagicDamageHealing, StatsEffectedType.HP, 0, SkillsType.Holy, true), AnimationStateType.HealBuff);

            }
        }
        if (CharsInArea.Count == 0)
        {
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }
    }
    /// <summary>
    /// A non-shadow target gets an HP effect of minus one third of the caster's PhysicalDamage (for
    /// example, 30 gives -10), with cast and effect particles on the aimed hex. Delay is set to 1
    /// after every branch.
    /// </summary>
    public IEnumerator WoundAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //Check out !
        GameManagerScript.CurrentGameManager.AnimActionDisplay("WOUND", false);

        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill(4, -characterBase.characterStats.PhysicalDamage / 3, StatsEffectedType.HP, target.characterStats.HP, SkillsType.Wound));
                StartCoroutine(StartCast("Wound", characterBase.characterAction.Position, 3.0f));
                StartCoroutine(StartEffectWithOneTarget(ParticlesSystemPool.Instance.GetEffectParticleByName("Wound"), characterBase.characterAction.Position, 4.0f));

            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }
        characterBase.CurrentAnimator.Delay = 1;

    }
    public IEnumerator TrapAction()
    {
        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        // The cast copies the caster's transform position and forward direction, not the aimed
        // hex's position.
        ParticleSystem Cast = ParticlesSystemPool.Instance.GetCastParticleByName("Trap");
        Cast.transform.position = characterBase.transform.position;
        Cast.transform.forward = characterBase.transform.forward;

        Cast.gameObject.SetActive(true);
        characterBase.CurrentAnimator.Delay =1.5f;
        GameManagerScript.CurrentGameManager.AnimActionDisplay("TRAP", false);

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                // The MovingRange effect is added first; the Trap effect particles start one real
                // second later, on the aimed hex.
                target.AddSEBListElement(new StatsEffectBySkill( 2, 0,StatsEffectedType.MovingRange, target.characterStats.MovingRange, SkillsType.Trap));

                yield return new WaitForSecondsRealtime(1.0f);

                StartCoroutine(StartEffectWithOneTarget(ParticlesSystemPool.Instance.GetEffectParticleByName("Trap"), characterBase.characterAction.Position, 2.0f));

            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }
        // The Trap cast is turned off on a hit, on a shadow and on a miss alike.
        yield return new WaitForSecondsRealtime(3.0f);
        Cast.gameObject.SetActive(false);


    }
    /// <summary>
    /// Swaps a non-shadow character on the aimed hex with the caster by exchanging transform
    /// positions after 1.2 real seconds. trickPS[0] marks the target and trickPS[1] the caster, so
    /// the pooled Trick list needs two entries. Both stay on for 3 more seconds. No matrix
    /// positions are written in this routine.
    /// </summary>
    public IEnumerator TrickAction()
    {
        yield return new WaitForEndOfFrame();

        //Check out !
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        StartCoroutine(StartCast("Trick", characterBase.CurrentPosOnTheMatrix, 5.0f));
        characterBase.CurrentAnimator.Delay = 1.5f;

        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);

        GameManagerScript.CurrentGameManager.AnimActionDisplay("TRICK", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                //Display TrickEffect
                List<ParticleSystem> trickPS = ParticlesSystemPool.Instance.GetEffectParticleByName("Trick");
                trickPS[0].transform.position = target.transform.position;
                trickPS[0].gameObject.SetActive(true);

                trickPS[1].transform.position = characterBase.transform.position;
                trickPS[1].gameObject.SetActive(true);

                yield return new WaitForSecondsRealtime(1.2f);

                //Swap the place
                Vector3 newpos = target.transform.position;
                target.transform.position= characterBase.transform.position;
                characterBase.transform.position = newpos;
                target.AddSEBListElement(new StatsEffectBySkill(0,100, StatsEffectedType.None,target.characterStats.HP, SkillsType.Trick));
                yield return new WaitForSecondsRealtime(3.0f);

                //Hide TrickEffect
                trickPS[0].gameObject.SetActive(false);
                trickPS[1].gameObject.SetActive(false);

            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// Sets Delay 3, then applies the Material-type Shadow effect to the caster. After 1.5 real
    /// seconds, SetMaterialForShadow swaps in the shadow material.
    /// </summary>
    public IEnumerator ShadowAction()
    {

        yield return new WaitForEndOfFrame();

        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        characterBase.CurrentAnimator.Delay = 3;

        StartCoroutine(StartCast("Shadow", characterBase.CurrentPosOnTheMatrix, 5.0f));
        GameManagerScript.CurrentGameManager.AnimActionDisplay("SHADOW", true);
        characterBase.AddSEBListElement(new StatsEffectBySkill(2,100,StatsEffectedType.Material, characterBase.characterStats.HP, SkillsType.Shadow, true), AnimationStateType.HealBuff);

        yield return new WaitForSecondsRealtime(1.5f);
        characterBase.SetMaterialForShadow();

    }
    /// <summary>
    /// Shadows and targets of the Nightmare breed count as misses. Otherwise characterBase.MoveBack
    /// is asked for a position for the aimed hex. A result of (-1, -1) ends the skill with no cast,
    /// no effect and no miss shown. For any other result, the cast plays at the caster, and after
    /// 0.5 real seconds the target receives a Positioning effect carrying that position.
    /// </summary>
    public IEnumerator BashAction()
    {

        yield return new WaitForEndOfFrame();

        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("BASH", false);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow || target.Breed == CharacterBreed.Nightmare)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                Vector2 Res = characterBase.MoveBack(characterBase.characterAction.Position);
                if (Res!=new Vector2(-1,-1))
                {
                    ParticleSystem Cast = ParticlesSystemPool.Instance.GetCastParticleByName("Bash");
                    Cast.transform.position = characterBase.transform.position;
                    Cast.transform.forward = characterBase.transform.forward;
                    Cast.gameObject.SetActive(true);
                    yield return new WaitForSecondsRealtime(0.5f);
                    target.AddSEBListElement(new StatsEffectBySkill(0, Res, StatsEffectedType.Positioning, 0, SkillsType.Bash, true), AnimationStateType.Hit);
                    // The cast stays on 3 more real seconds after the effect is added, 3.5 seconds
                    // in all.
                    yield return new WaitForSecondsRealtime(3);
                    Cast.gameObject.SetActive(false);
                }
           }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// Uses SkillsType.Slow with the same Queue value 2 as SlowAction, so the status it adds is a
    /// Slow. Only the cast name "Cripple" and Delay 2 differ.
    /// </summary>
    public IEnumerator CrippleAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("CRIPPLE", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill(0, 2, StatsEffectedType.Queue, 0, SkillsType.Slow));
                StartCoroutine(StartCast("Cripple", characterBase.characterAction.Position, 3.0f));
                characterBase.CurrentAnimator.Delay = 2;
            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);    
        }

    }
    /// <summary>
    /// An immediate physical hit for 1.5 times the caster's AttackPhysicalDamage() (for example, 20
    /// gives 30), passing the caster's CurrentSide and false. A kill awards level points from the
    /// victim's SOC.Level. No Delay is set here.
    /// </summary>
    public IEnumerator PainAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //Check out !
        GameManagerScript.CurrentGameManager.AnimActionDisplay("PAIN", false);

        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else
            {
                bool IsTargetDead = target.UnderPhysicalAttack(characterBase.transform, characterBase.characterStats.AttackPhysicalDamage() * 1.5f, characterBase.CurrentSide,false);

                if (IsTargetDead)
                {
                   characterBase.characterStats.SetLevelPoint(LevelPointsType.Kill, target.characterStats.SOC.Level);
                }
            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);


        }

    }
    /// <summary>
    /// Collects characters on the caster's down and up neighbour hexes, within 0 to 8 and
    /// IsPosInsideTheHex, adds the caster, then buffs those that share the caster's PlayerType. The
    /// value passed is the stat plus the stat divided by 100, times 20; with a float PhysicalDamage
    /// of 50 this is 50 + 0.5 * 20 = 60.
    /// </summary>
    public IEnumerator GloryAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        List<Vector3> GloryLocalPos = new List<Vector3>();
        List<CharacterBase> CharsInArea = new List<CharacterBase>();
        SingleFloorScript SS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.CurrentPosOnTheMatrix);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("GLORY", true);

        foreach (var item in SS.DownNearestHexagon)
        {
            //if x and y are inside the board then go
            if (item.x >= 0 && item.x < 9 && item.y >= 0 && item.y < 9)
            {
                if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(item))
                {
                    MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(item);
                    if (EType == MatrixElement.Character)
                    {
                        CharsInArea.Add(GameManagerScript.CurrentGameManager.GetCharBaseFromPos(item));
                    }
                }
            }

        }
        //loop all the upper neighbore
        foreach (var item in SS.UpNearestHexagon)
        {
            //if x and y are inside the board then go
            if (item.x >= 0 && item.x < 9 && item.y >= 0 && item.y < 9)
            {
                if (GameManagerScript.CurrentGameManager.IsPosInsideTheHex(item))
                {
                    MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(item);
                    if (EType == MatrixElement.Character)
                    {
                        CharsInArea.Add(GameManagerScript.CurrentGameManager.GetCharBaseFromPos(item));
                    }
                }
            }
        }
        // The caster is added to the area itself, so it receives the buff unless it is a shadow.
        CharsInArea.Add(characterBase);
        foreach (CharacterBase AllyChar in CharsInArea.Where(r=>r.PlayerType==characterBase.PlayerType))
        {
            //If the target  is shadow then = miss
            if (AllyChar.isSkill4Shadow)
            {
                AllyChar.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);

            }
            else
            {
                //Add 20% for now
                AllyChar.AddSEBListElement(new StatsEffectBySkill(3, AllyChar.characterStats.PhysicalDamage + AllyChar.characterStats.PhysicalDamage / 100 * 20, StatsEffectedType.PhysicalDamage, AllyChar.characterStats.PhysicalDamage, SkillsType.Glory, true), AnimationStateType.HealBuff);
            }
        }
        if (CharsInArea.Count == 0)
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }
        // The string must match TurnOffAllGloryPS exactly, and the delay runs on scaled time; a
        // rename stops this cleanup without a compiler error.
        Invoke("TurnOffAllGloryPS", 2.0f);
    }
    /// <summary>
    /// Invoked by GloryAction: switches off every pooled Glory effect that is still on.
    /// </summary>
    private void TurnOffAllGloryPS()
    {
        // Matches pool entries by GameObject name equal to "Glory", so the pooled objects must
        // carry exactly that name. Entries that are already inactive are simply set inactive
        // again.
        ParticlesSystemPool.Instance.EffectParticles.Where(r => r.gameObject.name == SkillsType.Glory.ToString()).ToList().ForEach(r => r.gameObject.SetActive(false));
    }
    /// <summary>
    /// Only a non-shadow enemy on the aimed hex triggers the effect. The target receives Honour
    /// with type None, and the caster receives Honour with arguments 3 and 100. An ally or a
    /// non-character hex makes the caster show Miss.
    /// </summary>
    public IEnumerator HonourAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //Check out !
        MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("HONOUR", true);
        if (EType == MatrixElement.Character)
        {
            //Get the target
            CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);

            //if he is an shadow then Destroy it
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
            else if (target.PlayerType != characterBase.PlayerType)
            {
                //Kill the target !
                target.AddSEBListElement(new StatsEffectBySkill( 0, 100, StatsEffectedType.None, target.characterStats.HP, SkillsType.Honour));

                //Move the caster on it
                characterBase.AddSEBListElement(new StatsEffectBySkill(3, 100, StatsEffectedType.None, characterBase.characterStats.HP, SkillsType.Honour, true), AnimationStateType.HealBuff);
            }
            else
            {
                //Add Miss  Animation
                characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);

            }

        }
        else
        {
            //Add Miss  Animation
            characterBase.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        }

    }
    /// <summary>
    /// Gets one side from GetHexDirection, called with the aimed hex first and the caster's hex
    /// second. GetHexagonsInLine then returns up to 3 hexes from the caster along that side, ending
    /// at the aimed hex, and reports Range through out. Range 0, 1 or 2 lights the matching pooled
    /// Charge effect, so the pool needs three entries; any other value lights none.
    /// </summary>
    public IEnumerator ChargeAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //Check out !
        StartCoroutine(StartCast("Charge", characterBase.CurrentPosOnTheMatrix, 4.0f));
        GameManagerScript.CurrentGameManager.AnimActionDisplay("CHARGE", true);
        List<HexSideType> DirToCharge = new List<HexSideType>();
        characterBase.CurrentAnimator.Delay = 1.0f;
        DirToCharge.Add(GameManagerScript.CurrentGameManager.GetHexDirection(characterBase.characterAction.Position, characterBase.CurrentPosOnTheMatrix));
        int Range;
        List<Vector2> LV2=GameManagerScript.CurrentGameManager.GetHexagonsInLine(3, GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(characterBase.CurrentPosOnTheMatrix), DirToCharge, characterBase.characterAction.Position,out Range,true,0,true);

        List<ParticleSystem> ListPs = ParticlesSystemPool.Instance.GetEffectParticleByName(SkillsType.Charge.ToString());
        switch (Range)
        {
            case 0:
                {
                    ListPs[0].transform.position = characterBase.transform.position;
                    ListPs[0].transform.forward = characterBase.transform.forward;
                    ListPs[0].gameObject.SetActive(true);
                    break;
                }
            case 1:
                {
                    ListPs[1].transform.position = characterBase.transform.position;
                    ListPs[1].transform.forward = characterBase.transform.forward;
                    ListPs[1].gameObject.SetActive(true);
                    break;
                }            
            case 2:
                {
                    ListPs[2].transform.position = characterBase.transform.position;
                    ListPs[2].transform.forward = characterBase.transform.forward;
                    ListPs[2].gameObject.SetActive(true);
                    break;
                }
        }

        foreach (Vector2 targetPos in LV2)
        {
            MatrixElement EType = GameManagerScript.CurrentGameManager.GetMatrixElementInPos(targetPos);
            // Non-shadow characters on the line take minus PhysicalDamage. Shadows fall into the
            // empty branch and are passed over without a Miss.
            if (EType == MatrixElement.Character)
            {
                //Get the target
                CharacterBase target = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(targetPos);

                //if he is an shadow then Destroy it
                if (target.isSkill4Shadow)
                {
                }
                else
                {
                    target.AddSEBListElement(new StatsEffectBySkill(0, -characterBase.characterStats.PhysicalDamage, StatsEffectedType.HP, 0, SkillsType.Charge, true), AnimationStateType.Hit);
                }

            }
            else if (EType == MatrixElement.DeathCube)
            {
                // First throws if no cube in DeathCubes has this position, so the cube list must
                // agree with the matrix.
                DeadCubeScript DCS = GameManagerScript.CurrentGameManager.DeathCubes.Where(r => r.CurrentPosOnTheMatrix == targetPos).First();
                DCS.Die();
            }
        }
        yield return new WaitForSecondsRealtime(0.5f);
        // After half a real second the caster's transform jumps to the aimed hex. Only the
        // transform is set in this routine.
        characterBase.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position;
        yield return new WaitForSecondsRealtime(0.5f);
        // All three effects are switched off, whichever one was lit.
        ListPs[0].gameObject.SetActive(false);
        ListPs[1].gameObject.SetActive(false);
        ListPs[2].gameObject.SetActive(false);

    }
    /// <summary>
    /// Gives every active ally other than the caster the Protect effect and stores the caster in
    /// its ProtectCaster; shadow allies show Miss at their own hex. Shield particles are chosen by
    /// team alone, without the activeInHierarchy filter, and each one still needs a free pooled
    /// ProtectShield system. Delay 2 is set last.
    /// </summary>
    public IEnumerator ProtectAction()
    {

        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;

        //get Allies !
        StartCoroutine(StartCast("Protect", characterBase.CurrentPosOnTheMatrix, 4.0f));
        foreach (CharacterBase AllyChar in GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=> r.gameObject.activeInHierarchy && r.PlayerType == characterBase.PlayerType && r!=characterBase))
        {
            //If the target  is shadow then = miss
            if (AllyChar.isSkill4Shadow)
            {
                AllyChar.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(AllyChar.CurrentPosOnTheMatrix).position);

            }
            else
            {
                AllyChar.AddSEBListElement(new StatsEffectBySkill(3, 100, StatsEffectedType.None, AllyChar.characterStats.HP, SkillsType.Protect, true), AnimationStateType.HealBuff);
                AllyChar.ProtectCaster = characterBase;
            }
        }

        List<Vector2> targetHex = new List<Vector2>();
        GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.PlayerType == characterBase.PlayerType && r != characterBase).ToList().ForEach(r => targetHex.Add(r.CurrentPosOnTheMatrix));
        StartCoroutine(SkillParticleSystemOnMultipleTargetHex("ProtectShield", targetHex, 2.0f));
        GameManagerScript.CurrentGameManager.AnimActionDisplay("PROTECT", true);

        characterBase.CurrentAnimator.Delay = 2;

    }
    /// <summary>
    /// Sets AttackUnderRevenge on the caster before adding the Revenge effect to it. No target hex
    /// is read, and no Delay is set.
    /// </summary>
    public IEnumerator RevengeAction()
    {
        yield return new WaitForEndOfFrame();
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        //await Self Attack
        characterBase.AttackUnderRevenge = true;
        characterBase.AddSEBListElement(new StatsEffectBySkill(3, 100, StatsEffectedType.None, characterBase.characterStats.HP, SkillsType.Revenge, true), AnimationStateType.HealBuff);
        GameManagerScript.CurrentGameManager.AnimActionDisplay("REVENGE", true);
    }
    /// <summary>
    /// Takes one inactive pooled system per hex, places and enables it, and records it in UsedPs,
    /// so that only those systems are disabled after timeToDisable real seconds. The pool under
    /// skillsType must hold at least as many inactive systems as there are hexes, or First throws.
    /// An empty hex list only waits. Example: Holy with three enemies enables three Holy systems
    /// for 9 seconds.
    /// </summary>
    public IEnumerator SkillParticleSystemOnMultipleTargetHex(string skillsType,List<Vector2 >targetHexs,float timeToDisable)
    {

        List<Vector3> ParticlesPos = new List<Vector3>();
        List<ParticleSystem> ListPs = ParticlesSystemPool.Instance.GetEffectParticleByName(skillsType);
        List<ParticleSystem> UsedPs = new List<ParticleSystem>();

        foreach (Vector2 item in targetHexs)
        {
            ParticleSystem ps = ListPs.Where(r => !r.gameObject.activeInHierarchy).First();
            ps.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(item).position;
            ps.gameObject.SetActive(true);
            UsedPs.Add(ps);
        }
        yield return new WaitForSecondsRealtime(timeToDisable);

        foreach (ParticleSystem ps in UsedPs)
        {
            ps.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places the cast system returned by GetCastParticleByName on the hex's transform, shows it
    /// for timeToDisable real seconds, then hides it.
    /// </summary>
    public IEnumerator StartCast(string castName, Vector2 currentPosOnTheMatrix, float timeToDisable)
    {
        ParticleSystem Cast = ParticlesSystemPool.Instance.GetCastParticleByName(castName);
        Cast.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(currentPosOnTheMatrix).position ;
        Cast.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(timeToDisable);
        Cast.gameObject.SetActive(false);
    }
    /// <summary>
    /// Puts every system in Effect on the same hex after an optional real-time start delay, then
    /// disables them all after timeToDisable real seconds.
    /// </summary>
    public IEnumerator StartEffectWithOneTarget(List<ParticleSystem> Effect, Vector2 position, float timeToDisable, float startDelat = 0.0f)
    {
        yield return new WaitForSecondsRealtime(startDelat);
        foreach (ParticleSystem ef in Effect)
        {
            ef.transform.position = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(position).position;
            ef.gameObject.SetActive(true);
        }

        yield return new WaitForSecondsRealtime(timeToDisable);

        foreach (ParticleSystem ef in Effect)
        {
            ef.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Awake runs before Start, so DictionaryOfSkills is filled before Instance is set and before
    /// ListOfSkills is replaced.
    /// </summary>
    private void Awake()
    {
        SkillListToDictionary();
    }
    /// <summary>
    /// Adds each AudioSkillsList entry in order and prints its name. A duplicate SkillName throws
    /// on Add and leaves the later entries out, and running this again on a filled dictionary would
    /// throw on the first entry.
    /// </summary>
    private void SkillListToDictionary()
    {
        for (int i = 0; i < AudioSkillsList.Count; i++)
        {
            DictionaryOfSkills.Add(AudioSkillsList[i].SkillName, AudioSkillsList[i].SkillPath);
            print("Skill: " + AudioSkillsList[i].SkillName);
        }
        
    }

    /// <summary>
    /// Applies Haste to targets supplied by the caller instead of reading an aimed hex; the cast
    /// plays at ShardPos. Shadow targets show Miss at their own hex but still get a Haste particle,
    /// since every position goes into Tl. The acting character's Delay grows by 2.
    /// </summary>
    public IEnumerator ShardHasteAction(List<CharacterBase> targets, Vector2 ShardPos)
    {
        yield return new WaitForEndOfFrame();
        StartCoroutine(StartCast("Haste", ShardPos, 3.0f));
        GameManagerScript.CurrentGameManager.AnimActionDisplay("HASTE", true);
        List<Vector2> Tl = new List<Vector2>();
        foreach (CharacterBase  target in targets)
        {
            Tl.Add(target.CurrentPosOnTheMatrix);
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(target.CurrentPosOnTheMatrix).position);
            }
            else
            {
                //-2 For Queue "<0" is higher than "<2"
                target.AddSEBListElement(new StatsEffectBySkill(0, -2, StatsEffectedType.Queue, 0, SkillsType.Haste, true), AnimationStateType.HealBuff);
            }
        }
        // Started on this component, but the routine comes from Instance. While Instance is this
        // component, they are the same object.
        StartCoroutine(Instance.SkillParticleSystemOnMultipleTargetHex("Haste", Tl, 3.0f));
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        characterBase.CurrentAnimator.Delay += 2;

        yield break;
    }

    /// <summary>
    /// Damages each target directly through UnderMagicAttack with no shadow check, and ignores its
    /// return value, so no level points are awarded. With flare true the acting character's Delay
    /// is left alone; otherwise it grows by 1.
    /// </summary>
    public IEnumerator ShardDamageAction(List<CharacterBase> targets, float damage,Vector2 shardPos, bool flare = false)
    {
        yield return new WaitForEndOfFrame();
        GameManagerScript.CurrentGameManager.AnimActionDisplay("ATTACK", false);
        List<Vector2> Tl = new List<Vector2>();
        foreach (CharacterBase target in targets)
        {
            Tl.Add(target.CurrentPosOnTheMatrix);

            target.UnderMagicAttack(transform,damage);
        }
        // Every target hex gets a pooled "Magical_Attack" system for 3 real seconds, so that pool
        // needs one free system per target.
        StartCoroutine(Instance.SkillParticleSystemOnMultipleTargetHex("Magical_Attack", Tl, 3.0f));
        if (!flare)
        {
            CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
            characterBase.CurrentAnimator.Delay++;
        }
        yield break;
    }

    /// <summary>
    /// Gives each non-shadow target the same Queue effect as SlowAction. AnimActionDisplay sits
    /// inside the loop, so it is called once per target and not at all for an empty list. The
    /// acting character's Delay grows by 2.
    /// </summary>
    public IEnumerator ShardSlowAction(List<CharacterBase> targets, Vector2 ShardPos)
    {
        yield return new WaitForEndOfFrame();
        StartCoroutine(StartCast("Slow", ShardPos, 2.5f));
        List<Vector2> Tl = new List<Vector2>();
        foreach (CharacterBase target in targets)
        {
            Tl.Add(target.CurrentPosOnTheMatrix);
            //Check out !
            GameManagerScript.CurrentGameManager.AnimActionDisplay("SLOW", true);
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(target.CurrentPosOnTheMatrix).position);
            }
            else
            {
                //2: Add Slow
                target.AddSEBListElement(new StatsEffectBySkill(0, 2, StatsEffectedType.Queue, 0, SkillsType.Slow));
            }
        }
        StartCoroutine(Instance.SkillParticleSystemOnMultipleTargetHex("Slow", Tl, 3.0f));
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        characterBase.CurrentAnimator.Delay += 2;
        yield break;
    }
    /// <summary>
    /// Heals every non-shadow target by heal and adds 1 to the acting character's Delay. Unlike
    /// HealAction, no final argument is passed to AddSEBListElement.
    /// </summary>
    public IEnumerator ShardHealAction(List<CharacterBase> targets, float heal, Vector2 ShardPos)
    {
        yield return new WaitForEndOfFrame();
        GameManagerScript.CurrentGameManager.AnimActionDisplay("HEAL", true);
        StartCoroutine(StartCast("Heal", ShardPos, 2.5f));
        List<Vector2> Tl = new List<Vector2>();
        foreach (CharacterBase target in targets)
        {
            Tl.Add(target.CurrentPosOnTheMatrix);
            //Check out !
            if (target.isSkill4Shadow)
            {
                target.Miss(GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(target.CurrentPosOnTheMatrix).position);
            }
            else
            {
                target.AddSEBListElement(new StatsEffectBySkill(0, heal, StatsEffectedType.HP, 0, SkillsType.Heal, true), AnimationStateType.HealBuff);
            }            
        }
        StartCoroutine(Instance.SkillParticleSystemOnMultipleTargetHex("Heal", Tl, 3.0f));
        CharacterBase characterBase = GameManagerScript.CurrentGameManager.GMActionList[0].CB;
        characterBase.CurrentAnimator.Delay ++;
        yield break;
    }
}
