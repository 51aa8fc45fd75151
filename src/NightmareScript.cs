/*
 * Overrides CharacterBase combat actions so that the physical attack strikes every living
 * character on hexes within range around this one, not only the target. Here the target check only
 * decides whether the attack happens. The magical, SAGE and death-cube attacks each verify their
 * target is active, then start pooled effects through SkillContainer. Magical and kill outcomes
 * award level points through characterStats. The skill slots forward by name to SkillContainer,
 * using the entries of SkillsList as method names.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System;

public class NightmareScript : CharacterBase
{
    public override void PhysicalAttack(bool isCAorRevenge = false)
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            GameManagerScript.CurrentGameManager.AnimActionDisplay("ATTACK");
            SingleFloorScript ss = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(CurrentPosOnTheMatrix);
            // Hexes within PhysicalAttackRange of the current floor are gathered, then the
            // character's own hex is removed so it is never hit.
            List<Vector2> hexaslist = GameManagerScript.CurrentGameManager.GetHexagonsInRadius(characterStats.PhysicalAttackRange, ss, true, false, false, 1);
            bool isEnemyDead = false;
            List<CharacterBase> TargetCBList = new List<CharacterBase>();
            hexaslist.Remove(CurrentPosOnTheMatrix);
            foreach (Vector2 Hex in hexaslist)
            {
                // On each hex, the first character there with HP above zero becomes a target, so a
                // hex contributes at most one. Hexes that are empty or hold only dead characters
                // are skipped.
                if(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.CurrentPosOnTheMatrix == Hex && r.characterStats.HP > 0).ToList().Count > 0)
                TargetCBList.Add(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.CurrentPosOnTheMatrix == Hex && r.characterStats.HP > 0).First());
            }
            // The base action runs before any damage is dealt.
            base.PhysicalAttack(isCAorRevenge);
            List<Vector2> Tiles = new List<Vector2>();
            foreach (CharacterBase TargetCB in TargetCBList)
            {
                // Every target takes the unmodified AttackPhysicalDamage value, with no status or
                // height factor. isEnemyDead is overwritten for each target.
                isEnemyDead = TargetCB.UnderPhysicalAttack(transform, characterStats.AttackPhysicalDamage(), CurrentSide, isCAorRevenge);
                if (isEnemyDead)
                {
                    if (TargetCB.SEBSList.Where(r => r.SType == SkillsType.Life).ToList().Count > 0)
                    {
                        // A killed target carrying a Life status sets the animator Delay to 6, and
                        // any later kill in the loop keeps it there.
                        CurrentAnimator.Delay = 6;
                    }
                    // Kill points are awarded once per target killed, using that target's level.
                    characterStats.SetLevelPoint(LevelPointsType.Kill, TargetCB.characterStats.SOC.Level);
                }
                // Every target's hex goes into Tiles, killed or not. When there are no targets,
                // the effect gets an empty list.
                Tiles.Add(TargetCB.CurrentPosOnTheMatrix);
            }
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tiles, 3));
        }
    }
    public override IEnumerator MagicalAttack()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            // No AnimActionDisplay is shown here, unlike in the physical attack.
            CharacterBase TCB = TargetT.GetComponent<CharacterBase>();
            characterStats.SetLevelPoint(LevelPointsType.MagicAttack, TCB.characterStats.SOC.Level);
            // All inactive pooled particles are collected, but only the first is aimed at the
            // target, and the whole list goes to StartEffectWithOneTarget. particles[0] throws
            // ArgumentOutOfRangeException when no particle is inactive.
            List<ParticleSystem> particles = ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).ToList();
            particles[0].GetComponent<MagicalAttackMovement>().Target = TCB.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));
            // Damage lands 1.5 seconds after the effect starts, using MagicHealing as the amount
            // with no other factor.
            yield return new WaitForSeconds(1.5f);
            bool isEnemyDead = TCB.UnderMagicAttack(transform, characterStats.MagicHealing());
            if (isEnemyDead)
            {
                if (TCB.SEBSList.Where(r => r.SType == SkillsType.Life).ToList().Count > 0)
                {
                    CurrentAnimator.Delay = 6;
                }
                characterStats.SetLevelPoint(LevelPointsType.Kill, TCB.characterStats.SOC.Level);
            }
        }
    }
    public override void PhysicalAttackSAGE()
    {
        if (CloseSAGE != null && CloseSAGE.gameObject.activeInHierarchy)
        {
            base.PhysicalAttackSAGE();
            List<Vector2> Tiles = new List<Vector2>();
            Tiles.Add(CloseSAGE.GetComponent<SAGEScript>().CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tiles, 3));
            // The physical hit amount and this character are passed to the SAGE object's
            // MayIGetTheSAGE.
            if (CloseSAGE.MayIGetTheSAGE(characterStats.AttackPhysicalDamage(), this))
            {
            }
        }
    }
    public override void MagicalAttackSAGE()
    {
        if (CloseSAGE != null && CloseSAGE.gameObject.activeInHierarchy)
        {
            base.MagicalAttackSAGE();
            // As in the magical attack, only the first inactive particle is aimed, here at the
            // SAGE object; the whole list is still handed on.
            List<ParticleSystem> particles = ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).ToList();
            particles[0].GetComponent<MagicalAttackMovement>().Target = CloseSAGE.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));
            if (CloseSAGE.MayIGetTheSAGE(characterStats.MagicHealing(), this))
            {
            }
        }
    }
    public override void PhysicalAttackDeathCube()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            base.PhysicalAttackDeathCube();
            DeadCubeScript dc = TargetT.GetComponent<DeadCubeScript>();
            List<Vector2> Tiles = new List<Vector2>();
            Tiles.Add(dc.CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tiles, 3));
            // A death cube is removed outright with Die; no damage amount or level points are
            // involved.
            dc.Die();
        }
    }
    public override void MagicalAttackDeathCube()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            base.MagicalAttackDeathCube();
            List<ParticleSystem> particles = ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).ToList();
            particles[0].GetComponent<MagicalAttackMovement>().Target = TargetT.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));
            DeadCubeScript dc = TargetT.GetComponent<DeadCubeScript>();
            // The cube dies at once, with no wait, while its effect is only starting.
            dc.Die();
        }
    }
    #region Skill

    /// <summary>
    /// After the base call, each slot invokes the SkillContainer method whose name is the text of
    /// the SkillsList entry at that index. SkillsList therefore needs at least four entries for
    /// Skill4.
    /// </summary>
    public override void Skill1()
    {
        base.Skill1();
        SkillContainer.Instance.Invoke(SkillsList[0].ToString(), 0);
    }
    public override void Skill2()
    {
        base.Skill2();
        SkillContainer.Instance.Invoke(SkillsList[1].ToString(), 0);
    }
    public override void Skill3()
    {
        base.Skill3();
        SkillContainer.Instance.Invoke(SkillsList[2].ToString(), 0);
    }
    public override void Skill4()
    {
        base.Skill4();
        SkillContainer.Instance.Invoke(SkillsList[3].ToString(), 0);
    }

    /// <summary>
    /// The attack variants start the SkillContainer coroutine named by the entry plus "Action"; for
    /// example, an entry X starts XAction.
    /// </summary>
    public override void Skill1Attack()
    {
        SkillContainer.Instance.StartCoroutine(SkillsList[0].ToString() + "Action");
    }
    public override void Skill2Attack()
    {
        SkillContainer.Instance.StartCoroutine(SkillsList[1].ToString() + "Action");
    }
    public override void Skill3Attack()
    {
        SkillContainer.Instance.StartCoroutine(SkillsList[2].ToString() + "Action");
    }
    public override void Skill4Attack()
    {
        SkillContainer.Instance.StartCoroutine(SkillsList[3].ToString() + "Action");
    }
    #endregion
    /// <summary>
    /// Only the base setup runs; no accessory is picked or moved here.
    /// </summary>
    public override void SetUpAccrssories()
    {
       base.SetUpAccrssories();
    }
}
