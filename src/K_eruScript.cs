/*
 * Runs a character's combat: physical and magical attacks against another character, the nearby
 * SAGE or a death cube, plus four skill slots that SkillContainer resolves by method name.
 * Character attacks record level points, scale damage and send it to the target, whose
 * UnderPhysicalAttack or UnderMagicAttack result signals a kill. Effects are drawn from
 * ParticlesSystemPool and played through coroutines. SetUpAccrssories sets the shared Weapon index
 * that BaseValues reads one second later to adjust attack ranges.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
public class K_eruScript : CharacterBase
{
    [Header("Accessories")]
    public List<Transform> WeaponsL;
    public List<Transform> WeaponsR;
    public List<Transform> Hats;
    /// <summary>
    /// Derived from characterType for non-shadows; shadows keep the stored value. Index 2 is the
    /// melee-mage case with no left weapon.
    /// </summary>
    public int Weapon;

    #region Attack
    /// <summary>
    /// Skipped when the target is missing or inactive; level points are recorded before damage, and
    /// the base attack and hit effect follow the damage call.
    /// </summary>
    public override void PhysicalAttack(bool isCAorRevenge = false)
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            GameManagerScript.CurrentGameManager.AnimActionDisplay("ATTACK");
            var TCB = TargetT.GetComponent<CharacterBase>();

            characterStats.SetLevelPoint(LevelPointsType.PhysicAttack, TCB.characterStats.SOC.Level);
            // Example: base damage 80 with a Glory effect gives 104; the height check then yields
            // 114.4 from higher ground or 93.6 otherwise.
            var Damage = (SEBSList.Where(r => r.SType == SkillsType.Glory).ToList().Count > 0) ? (characterStats.AttackPhysicalDamage() * 1.3f) : characterStats.AttackPhysicalDamage();

            // A strictly higher HeightType multiplies damage by 1.1; an equal or lower one
            // multiplies it by 0.9.
            bool isEnemyDead = TCB.
             UnderPhysicalAttack(transform, CurrentSFS.HeightType > TCB.CurrentSFS.HeightType ? Damage * 1.1f : Damage * .9f, CurrentSide, isCAorRevenge);
            base.PhysicalAttack(isCAorRevenge);
            List<Vector2> Tposes = new List<Vector2>();
            Tposes.Add(TargetT.GetComponent<CharacterBase>().CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tposes, 3));

            // A kill credits kill level points at the target's level, and a remaining Life effect
            // on the target sets the animator Delay to 6.
            if (isEnemyDead)
            {
                var lifeEffects = TCB.SEBSList.Where(r => r.SType == SkillsType.Life).ToList();
                if (lifeEffects.Count > 0)
                {
                    CurrentAnimator.Delay = 6.0f;
                }
                characterStats.SetLevelPoint(LevelPointsType.Kill, TCB.characterStats.SOC.Level);

            }
        }
    }
    /// <summary>
    /// Coroutine: starts the projectile, waits 1.5 seconds, then applies MagicHealing to the target
    /// captured before the wait, not to whatever TargetT holds afterwards.
    /// </summary>
    public override IEnumerator MagicalAttack()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            var TCB = TargetT.GetComponent<CharacterBase>();
            characterStats.SetLevelPoint(LevelPointsType.MagicAttack, TCB.characterStats.SOC.Level);
            List<ParticleSystem> particles = new List<ParticleSystem>();
            // Picks the first pooled Magical_Attack effect that is inactive in the hierarchy and
            // aims its MagicalAttackMovement at the target.
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => !r.gameObject.activeInHierarchy).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = TCB.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4.0f));

            yield return new WaitForSeconds(1.5f);
            bool isEnemyDead = TCB.UnderMagicAttack(transform, characterStats.MagicHealing());
            if (isEnemyDead)
            {
                var lifeEffects = TCB.SEBSList.Where(r => r.SType == SkillsType.Life).ToList();
                if (lifeEffects.Count > 0)
                {
                    CurrentAnimator.Delay = 6.0f;
                }
                characterStats.SetLevelPoint(LevelPointsType.Kill, TCB.characterStats.SOC.Level);
            }
        }
    }
    /// <summary>
    /// Unlike the character attack, SAGE damage is the raw AttackPhysicalDamage, with no Glory or
    /// height factor.
    /// </summary>
    public override void PhysicalAttackSAGE()
    {
        if (CloseSAGE != null && CloseSAGE.gameObject.activeInHierarchy)
        {
            base.PhysicalAttackSAGE();
            List<Vector2> Tposes = new List<Vector2>();
            Tposes.Add(CloseSAGE.GetComponent<SAGEScript>().CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tposes, 3));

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
            List<ParticleSystem> particles = new List<ParticleSystem>();
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => !r.gameObject.activeInHierarchy).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = CloseSAGE.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4.0f));

            if (CloseSAGE.MayIGetTheSAGE(characterStats.MagicHealing(), this))
            {
            }
        }
    }
    /// <summary>
    /// Death cubes skip any damage calculation: Die is called right after the effect starts.
    /// </summary>
    public override void PhysicalAttackDeathCube()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            base.PhysicalAttackDeathCube();
            DeadCubeScript TCB = TargetT.GetComponent<DeadCubeScript>();
            List<Vector2> Tposes = new List<Vector2>();
            Tposes.Add(TCB.CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tposes, 3));
            TCB.Die();
        }
    }

    public override void MagicalAttackDeathCube()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            base.MagicalAttackDeathCube();
            List<ParticleSystem> particles = new List<ParticleSystem>();
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => !r.gameObject.activeInHierarchy).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = TargetT.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4.0f));
            DeadCubeScript TCB = TargetT.GetComponent<DeadCubeScript>();
            TCB.Die();
        }

    }
    #endregion
    #region Skill
    /// <summary>
    /// Each slot calls the base method, then SkillContainer invokes the method named by SkillsList
    /// at index slot minus one, with zero delay, so SkillsList needs at least four entries for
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
    /// SkillContainer must declare a coroutine named exactly the entry's text followed by Action,
    /// since StartCoroutine is given a string.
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
    /// BaseValues is always scheduled and base setup always runs; accessories move only for a
    /// shadow or when WeaponsR has entries.
    /// </summary>
    public override void SetUpAccrssories()
    {
        if (WeaponsR.Count > 0 && !AmIAShadow)
        {
            // Example: characterType with integer value 2 gives Weapon 1, showing both weapons and
            // the hat; value 3 gives 2, which sets Mage_Melee and shows no left weapon.
            Weapon = (int)characterType - 1;
            if (Weapon < 2)
            {
                WeaponsL[Weapon].transform.localPosition = Vector3.zero;
            }
            else
            {
                CurrentAnimator.CAnimator.SetBool("Mage_Melee", true);

            }
            WeaponsR[Weapon].transform.localPosition = Vector3.zero;
            Hats[Weapon].transform.localPosition = Vector3.zero;
        }
        // A shadow does not recompute Weapon and shows weapons without a hat.
        if (AmIAShadow)
        {
            if (Weapon < 2)
            {
                WeaponsL[Weapon].transform.localPosition = Vector3.zero;
            }
            WeaponsR[Weapon].transform.localPosition = Vector3.zero;
        }
        // BaseValues runs by name on this object one second later, so its range values overwrite
        // whatever those stats hold at that time.
        Invoke("BaseValues", 1);
        base.SetUpAccrssories();
    }
    /// <summary>
    /// Only Weapon 2 changes stats, setting MagicDistance to 3 and PhysicalAttackRange to 0.
    /// </summary>
    public void BaseValues()
    {
        if (Weapon == 2)
        {
            characterStats.MagicDistance = 3;
            characterStats.PhysicalAttackRange = 0;

        }
    }
}
