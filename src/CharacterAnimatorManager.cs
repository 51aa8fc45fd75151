/*
 * Drives a character's Animator through one integer parameter, AnimState, and turns animation
 * events back into gameplay calls on the parent CharacterBase. SetAnimation waits, sets the state
 * and, for one-shot clips, schedules a return to Idle (or to Walk after Jump) 0.3 seconds later,
 * choosing hurt variants at 30 percent HP or less. The attack events check what occupies the
 * target hex, call the matching CharacterBase attack and set Delay. DoAction later waits that
 * Delay, then hands control back through CharacterBase.DoAction with SkipEndAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CharacterAnimatorManager : MonoBehaviour {

    #region components

    /// <summary>
    /// Last state passed to SetAnimation; the Invoke callbacks change the Animator without updating
    /// this field.
    /// </summary>
    [SerializeField] private AnimationStateType CurrentAnim;
    private CharacterBase characterBase;
    public Animator CAnimator;
    #endregion

    #region variables
    /// <summary>
    /// Forwarded to CharacterBase.PhysicalAttack and DoAction; reset to false only after DoActionCo
    /// runs the action on a living character.
    /// </summary>
    public bool SkipEndAction;
    /// <summary>
    /// Seconds DoActionCo waits; the attack events set it to 2 after targeting a SAGE or death cube
    /// and to 0 otherwise.
    /// </summary>
    public float Delay;
    #endregion

    #region unity_functions

    /// <summary>
    /// The Animator must be on this same GameObject.
    /// </summary>
    private void Awake() {
        CAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// GetComponentInParent also checks this object, so CharacterBase may sit here or on any
    /// ancestor.
    /// </summary>
    void Start() {

        characterBase = GetComponentInParent<CharacterBase>();

    }
    #endregion

    #region custom_functions

    /// <summary>
    /// Must be run with StartCoroutine. The enum value is written directly as the AnimState
    /// integer, so the Animator's transitions must match the enum's numeric values. Idle, Walk, the
    /// hurt variants, Die, Win and none have no timed reset and stay until the next call.
    /// </summary>
    public IEnumerator SetAnimation(AnimationStateType AT, float delay) {
        yield return new WaitForSeconds(delay);
        CurrentAnim = AT;

        switch (CurrentAnim) {
            case AnimationStateType.none:
                DoAnim((int)CurrentAnim);
                break;
            case AnimationStateType.Idle:
                DoAnim((int)CurrentAnim);
                break;
            case AnimationStateType.Walk:
                DoAnim((int)CurrentAnim);
                break;
            case AnimationStateType.Attack1:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.Attack2:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.WalkHurt:
                DoAnim((int)CurrentAnim);
                break;
            case AnimationStateType.IdleHurt:
                DoAnim((int)CurrentAnim);
                break;
            case AnimationStateType.Jump:
                DoAnim((int)CurrentAnim);
                // Only Jump falls back to the walk state instead of idle.
                Invoke("SetAnimToWalk", 0.3f);
                break;
            case AnimationStateType.Hit:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.HealBuff:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.UseItem:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.GainSage:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.Die:
                DoAnim((int)CurrentAnim);
                break;
            case AnimationStateType.Win:
                DoAnim((int)CurrentAnim);
                break;
            case AnimationStateType.Skill1:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.Skill2:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.Skill3:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            case AnimationStateType.Skill4:
                DoAnim((int)CurrentAnim);
                Invoke("SetAnimToNone", 0.3f);
                break;
            default:
                break;
        }
    }

    void DoAnim(int Anim) {
        Debug.Log("is starting the anim ---------------" + Anim);

        CAnimator.SetInteger("AnimState", Anim);
    }

    /// <summary>
    /// Invoke calls this by its string name, so renaming it breaks those calls without a compile
    /// error. PercHP above 30 gives Idle; exactly 30 or less gives IdleHurt.
    /// </summary>
    void SetAnimToNone() {
        Debug.Log("is setting to idle the anim ---------------");
        CAnimator.SetInteger("AnimState",
            characterBase.characterStats.PercHP > 30 ? (int)AnimationStateType.Idle : (int)AnimationStateType.IdleHurt);
    }
    void SetAnimToWalk() {
        CAnimator.SetInteger("AnimState",
            characterBase.characterStats.PercHP > 30 ? (int)AnimationStateType.Walk : (int)AnimationStateType.WalkHurt);
    }

    #endregion

    #region Animation_Events

    /// <summary>
    /// Animation event fired by the clip, so its name must match the event. It reads the target hex
    /// from characterAction.Position and turns the character toward it before resolving the hit.
    /// </summary>
    public void PhysicalAttack() {
        MatrixElement targetElement =
            GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        Delay = 0f;
        characterBase.CurrentSide = GameManagerScript.CurrentGameManager.GetHexDirection(characterBase.characterAction.Position,
            characterBase.CurrentPosOnTheMatrix);
        // An empty hex only plays a miss at that hex's world position, and Delay stays 0.
        if (targetElement == MatrixElement.Empty)
            characterBase.Miss(
                GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        if (targetElement == MatrixElement.Sage) {
            Delay = 2f;
            characterBase.CloseSAGE = GameManagerScript.CurrentGameManager.GetSageFromPos(characterBase.characterAction.Position);
            characterBase.PhysicalAttackSAGE();
        } else if (targetElement == MatrixElement.DeathCube) {
            Delay = 2f;
            // First throws if no death cube in the list has that position.
            characterBase.TargetT = GameManagerScript.CurrentGameManager.DeathCubes
                .Where(r => r.CurrentPosOnTheMatrix == characterBase.characterAction.Position).First().transform;
            characterBase.PhysicalAttackDeathCube();
        } else if (targetElement == MatrixElement.Character) {
            var CB = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);
            // A target with isSkill4Shadow set counts as a miss instead of taking the hit.
            if (!CB.isSkill4Shadow) {
                characterBase.TargetT = CB.transform;
                characterBase.PhysicalAttack(SkipEndAction);
            } else {
                //se č in ombra missa
                characterBase.Miss(
                    GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
        }
    }

    /// <summary>
    /// Resolves targets the same way as PhysicalAttack, but a character target is hit through the
    /// MagicalAttack coroutine. That coroutine runs on this component and stops if this GameObject
    /// is deactivated.
    /// </summary>
    public void MagicalAttack() {
        Delay = 0f;
        MatrixElement targetElement =
            GameManagerScript.CurrentGameManager.GetMatrixElementInPos(characterBase.characterAction.Position);
        characterBase.CurrentSide = GameManagerScript.CurrentGameManager.GetHexDirection(characterBase.characterAction.Position,
            characterBase.CurrentPosOnTheMatrix);
        if (targetElement == MatrixElement.Empty)
            characterBase.Miss(
                GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
        if (targetElement == MatrixElement.Sage) {
            Delay = 2f;
            characterBase.CloseSAGE = GameManagerScript.CurrentGameManager.GetSageFromPos(characterBase.characterAction.Position);
            characterBase.MagicalAttackSAGE();
        } else if (targetElement == MatrixElement.DeathCube) {
            Delay = 2f;
            characterBase.TargetT = GameManagerScript.CurrentGameManager.DeathCubes
                .Where(r => r.CurrentPosOnTheMatrix == characterBase.characterAction.Position).First().transform;
            characterBase.MagicalAttackDeathCube();
        } else if (targetElement == MatrixElement.Character) {
            CharacterBase CB = GameManagerScript.CurrentGameManager.GetCharBaseFromPos(characterBase.characterAction.Position);
            if (!CB.isSkill4Shadow) {
                characterBase.TargetT = CB.transform;
                StartCoroutine(characterBase.MagicalAttack());
            } else {
                //se č in ombra missa
                characterBase.Miss(
                    GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(characterBase.characterAction.Position).position);
            }
        }
    }

    /// <summary>
    /// These empty handlers give clips that fire events of these names a receiver; they do nothing.
    /// </summary>
    public void Heal() {

    }

    public void GainSage() {

    }

    public void Hit() {

    }

    public void GetHeal() {

    }

    public void Jump() {

    }

    /// <summary>
    /// Each skill event forwards straight to the matching CharacterBase skill attack.
    /// </summary>
    public void Skill1() {
        characterBase.Skill1Attack();
    }

    public void Skill2() {
        characterBase.Skill2Attack();
    }

    public void Skill3() {
        characterBase.Skill3Attack();
    }

    public void Skill4() {
        characterBase.Skill4Attack();
    }



    public void Sound() {
        //required to avoid errors
    }

    /// <summary>
    /// Lerp with t of 1 returns the target rotation, so this snaps the character upright, keeping
    /// only its yaw, before the action coroutine starts.
    /// </summary>
    public void DoAction() {
        characterBase.transform.rotation = Quaternion.Lerp(characterBase.transform.rotation,
            Quaternion.Euler(0f, characterBase.transform.rotation.eulerAngles.y, 0f), 1f);
        StartCoroutine(DoActionCo());

    }

    /// <summary>
    /// A character at 0 HP or less skips the action, which also leaves SkipEndAction set for the
    /// next call.
    /// </summary>
    public IEnumerator DoActionCo() {
        Debug.Log("DoAction:     Delay:" + Delay + " Skip action: " + SkipEndAction);
        yield return new WaitForSeconds(Delay);
        Utils.WriteLog("animator  " + Delay + characterBase.characterType, Color.black);
        // Cleared before the HP check so a later DoAction never reuses this wait.
        Delay = 0f;
        if (characterBase.characterStats.HP > 0) {
            characterBase.DoAction(SkipEndAction);
            SkipEndAction = false;
        }
    }
    #endregion
}
