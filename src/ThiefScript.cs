/*
 * Drives a thief unit's attacks on characters, SAGE objects and death cubes, its skill dispatch
 * and its random accessory setup. Each attack first checks that the current target is set and
 * active, then calls the base implementation, starts a pooled particle effect through
 * SkillContainer and records level points in characterStats. Physical damage against a character
 * is scaled by a Glory entry in SEBSList and by relative terrain height before the target applies
 * it. Magical damage lands 1.5 seconds after the projectile effect starts. Skills are dispatched
 * by name: SkillN invokes the SkillContainer method named by the matching SkillsList entry, and
 * SkillNAttack starts the coroutine with that name plus "Action".
 */
using FMOD;
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pairs a skill type with an FMOD event path so both can be set in the Unity inspector.
/// </summary>
[System.Serializable]
public class AudioSkill
{
    public SkillsType SkillName;

    /// <summary>
    /// The attribute lets the inspector pick this string as an FMOD event reference.
    /// </summary>
    [EventRef]
    public string SkillPath;
}

/// <summary>
/// The attack, skill and accessory hooks are overrides; TargetT, CloseSAGE, SkillsList and SEBSList
/// are inherited state.
/// </summary>
public class ThiefScript : CharacterBase
{
    [Header("Accessories")]
    public List<Transform> WeaponsL;
    /// <summary>
    /// WeaponsR is indexed with the index rolled over WeaponsL, so it needs at least as many
    /// entries.
    /// </summary>
    public List<Transform> WeaponsR;
    public List<Transform> Vests;

    //Var ACCESSORIES
    public int Weapon;

    /// <summary>
    /// Index into Vests, rolled in SetUpAccrssories or kept as is for a shadow.
    /// </summary>
    public int Vest;

    /// <summary>
    /// Does nothing without an active target; isCAorRevenge goes both to the target's
    /// UnderPhysicalAttack and to the base call.
    /// </summary>
    public override void PhysicalAttack(bool isCAorRevenge = false)
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            GameManagerScript.CurrentGameManager.AnimActionDisplay("ATTACK");
            CharacterBase TCB = TargetT.GetComponent<CharacterBase>();

            // Attack points are recorded with the target's level before the hit, so they count
            // whether or not it kills.
            characterStats.SetLevelPoint(LevelPointsType.PhysicAttack, TCB.characterStats.SOC.Level);

            // A Glory entry raises damage by 30%, e.g. a base of 20 becomes 26.
            float damage = SEBSList.Where(r => r.SType == SkillsType.Glory).ToList().Count > 0 ? characterStats.AttackPhysicalDamage() * 1.3f : characterStats.AttackPhysicalDamage();

            // A higher HeightType than the target adds 10%, equal or lower removes 10%: 26 becomes
            // 28.6 or 23.4. The result tells whether the target died.
            bool isEnemyDead = TCB.UnderPhysicalAttack(transform, CurrentSFS.HeightType > TCB.CurrentSFS.HeightType ? (damage * 1.1f) : (damage * 0.9f), CurrentSide, isCAorRevenge);

            base.PhysicalAttack(isCAorRevenge);

            List<Vector2> surfacePos = new List<Vector2>();
            // A one-element list because the particle helper takes a list of matrix positions.
            surfacePos.Add(TargetT.GetComponent<CharacterBase>().CurrentPosOnTheMatrix);

            // The coroutine runs on this character, so Unity stops it if this object is
            // deactivated.
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", surfacePos, 3f));

            if (isEnemyDead)
            {
                // A killed target holding a Life entry sets this character's animator delay to 6.
                if (TCB.SEBSList.Where(r => r.SType == SkillsType.Life).ToList().Count > 0)
                {
                    CurrentAnimator.Delay = 6;
                }
                // Kill points come on top of the attack points recorded earlier.
                characterStats.SetLevelPoint(LevelPointsType.Kill, TCB.characterStats.SOC.Level);
            }
        }
    }

    /// <summary>
    /// Coroutine that ends at once without an active target; otherwise effect, 1.5-second wait,
    /// then damage.
    /// </summary>
    public override IEnumerator MagicalAttack()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            CharacterBase TCB = TargetT.GetComponent<CharacterBase>();
            characterStats.SetLevelPoint(LevelPointsType.MagicAttack, TCB.characterStats.SOC.Level);
            List<ParticleSystem> particles = new List<ParticleSystem>();
            // Takes the first inactive pooled particle; LINQ First throws
            // InvalidOperationException when every pooled instance is active.
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = TCB.transform;

            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));

            // TCB was captured before the wait and is used as is after it.
            yield return new WaitForSeconds(1.5f);

            // Magic damage comes from MagicHealing, with no Glory or height modifier.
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
        yield break;
    }

    /// <summary>
    /// Targets the nearby SAGE instead of TargetT and places the effect on the SAGE's matrix
    /// position.
    /// </summary>
    public override void PhysicalAttackSAGE()
    {
        if (CloseSAGE != null && CloseSAGE.gameObject.activeInHierarchy)
        {
            base.PhysicalAttackSAGE();

            List<Vector2> surfacePos = new List<Vector2>();
            surfacePos.Add(CloseSAGE.GetComponent<SAGEScript>().CurrentPosOnTheMatrix);

            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", surfacePos, 3f));

            // The SAGE is handed the raw physical damage and this character, with no Glory or
            // height scaling.
            if (CloseSAGE.MayIGetTheSAGE(characterStats.AttackPhysicalDamage(), this))
            {
            }
        }
    }

    /// <summary>
    /// The projectile is aimed at the SAGE and MagicHealing is handed over at once, with no wait.
    /// </summary>
    public override void MagicalAttackSAGE()
    {
        if (CloseSAGE != null && CloseSAGE.gameObject.activeInHierarchy)
        {
            base.MagicalAttackSAGE();

            List<ParticleSystem> particles = new List<ParticleSystem>();
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = CloseSAGE.transform;

            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));

            if (CloseSAGE.MayIGetTheSAGE(characterStats.MagicHealing(), this))
            {
            }
        }
    }

    /// <summary>
    /// A death cube is destroyed by DC.Die right after the effect starts, with no damage applied.
    /// </summary>
    public override void PhysicalAttackDeathCube()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            base.PhysicalAttackDeathCube();
            DeadCubeScript DC = TargetT.GetComponent<DeadCubeScript>();
            List<Vector2> surfacePos = new List<Vector2>();
            surfacePos.Add(DC.CurrentPosOnTheMatrix);

            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", surfacePos, 3f));
            DC.Die();
        }
    }

    /// <summary>
    /// Also destroys the cube immediately, without the 1.5-second wait used against characters.
    /// </summary>
    public override void MagicalAttackDeathCube()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            base.MagicalAttackDeathCube();
            List<ParticleSystem> particles = new List<ParticleSystem>();
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = TargetT.transform;

            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));

            DeadCubeScript DC = TargetT.GetComponent<DeadCubeScript>();
            DC.Die();
        }
    }

    //SKILLS
    public override void Skill1()
    {
        // Base logic runs first, then SkillContainer invokes the method named by the first
        // SkillsList entry with zero delay.
        base.Skill1();
        // Invoke finds methods by name, so each SkillsType value must match a SkillContainer
        // method name.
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
        // Reads the fourth entry, so SkillsList must hold at least four.
        SkillContainer.Instance.Invoke(SkillsList[3].ToString(), 0);
    }

    public override void Skill1Attack()
    {
        // Starts the coroutine on SkillContainer, so it keeps running on that object; a Glory
        // skill would start GloryAction.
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

    public override void SetUpAccrssories()
    {
        // Random.Range with ints excludes the upper bound, so three vests give Vest 0, 1 or 2; an
        // empty Vests skips the roll.
        if (Vests.Count > 0 && AmIAShadow == false)
        {
            Weapon = UnityEngine.Random.Range(0, WeaponsL.Count);
            Vest = UnityEngine.Random.Range(0, Vests.Count);
            // Only the chosen items are moved to local zero; the others keep their positions.
            Vests[Vest].transform.localPosition = Vector3.zero;
            WeaponsL[Weapon].transform.localPosition = Vector3.zero;
            WeaponsR[Weapon].transform.localPosition = Vector3.zero;
        }
        // A shadow skips the roll and reuses Weapon and Vest, so both must already be valid
        // indices.
        if (AmIAShadow)
        {
            Vests[Vest].transform.localPosition = Vector3.zero;
            WeaponsL[Weapon].transform.localPosition = Vector3.zero;
            WeaponsR[Weapon].transform.localPosition = Vector3.zero;
        }
        // Base setup runs after the accessories are placed.
        base.SetUpAccrssories();
    }
}
