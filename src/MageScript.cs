/*
 * Overrides CharacterBase combat actions against three kinds of target: another character, a SAGE
 * object or a death cube. Each attack first checks that its target is set and active in the
 * hierarchy. It then starts a hit effect through SkillContainer and ParticlesSystemPool, and where
 * it applies, awards level points to characterStats and records kills. The magic attack on a
 * character is a coroutine that waits before dealing damage. The skill slots forward by name to
 * SkillContainer, using the entries of SkillsList as method names. Accessory setup shows one hat,
 * weapon and ring by moving it into place.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
public class MageScript : CharacterBase
{
    [Header("Accessories")]
    public List<Transform> Hats;
    public List<Transform> Weapons;
    public List<Transform> Rings;
    public Transform Container;
    /// <summary>
    /// These are indices into Hats, Weapons and Rings. A shadow reuses whatever values these fields
    /// already hold instead of rolling new ones.
    /// </summary>
    public int Hat;
    public int Weapon;
    public int Ring;

    public override void PhysicalAttack(bool isCAorRevenge = false)
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            GameManagerScript.CurrentGameManager.AnimActionDisplay("ATTACK");
            CharacterBase TCB = TargetT.GetComponent<CharacterBase>();
            characterStats.SetLevelPoint(LevelPointsType.PhysicAttack, TCB.characterStats.SOC.Level);
            // Damage rises 30% while any entry in SEBSList has the Glory type, and the next line
            // scales it by floor height. With a base of 100, Glory and higher ground give 100 *
            // 1.3 * 1.1 = 143. Without Glory, on equal or lower ground, the same base gives 90.
            float damage = SEBSList.Where(r => r.SType == SkillsType.Glory).ToList().Count > 0 ? characterStats.AttackPhysicalDamage() * 1.3f : characterStats.AttackPhysicalDamage();
            // The height test is strictly greater, so equal floor height also gets the 0.9 factor.
            bool isEnemyDead = TCB.UnderPhysicalAttack(transform, CurrentSFS.HeightType > TCB.CurrentSFS.HeightType ? damage * 1.1f : damage * 0.9f, CurrentSide, isCAorRevenge);
            // The base action runs only after damage has already been dealt to the target.
            base.PhysicalAttack(isCAorRevenge);
            List<Vector2> Tiles = new List<Vector2>();
            Tiles.Add(TargetT.GetComponent<CharacterBase>().CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tiles, 3));
            if (isEnemyDead)
            {
                // When the killed target carries a Life status, the animator Delay is set to 6;
                // otherwise Delay keeps its value.
                if (TCB.SEBSList.Where(r => r.SType == SkillsType.Life).ToList().Count > 0)
                {
                    CurrentAnimator.Delay = 6;
                }
                characterStats.SetLevelPoint(LevelPointsType.Kill, TCB.characterStats.SOC.Level);
            }
        }
    }
    public override IEnumerator MagicalAttack()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            GameManagerScript.CurrentGameManager.AnimActionDisplay("ATTACK");
            CharacterBase TCB = TargetT.GetComponent<CharacterBase>();

            // Delay is set to 1 before the effect starts. A kill against a Life-status target
            // below can still raise it to 6.
            CurrentAnimator.Delay = 1;
            characterStats.SetLevelPoint(LevelPointsType.MagicAttack, TCB.characterStats.SOC.Level);
            List<ParticleSystem> particles = new List<ParticleSystem>();
            // First picks an inactive pooled particle and throws InvalidOperationException when
            // every one is active. The particle is given the target, so MagicalAttackMovement
            // turns it toward that target.
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = TCB.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles,CurrentPosOnTheMatrix, 4));
            // Damage lands 1.5 seconds after the effect starts. The amount comes from
            // MagicHealing, with no Glory or height factor.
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
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack",Tiles, 3));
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
            List<ParticleSystem> particles = new List<ParticleSystem>();
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = CloseSAGE.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));
            if(CloseSAGE.MayIGetTheSAGE(characterStats.MagicHealing(), this))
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
            List<ParticleSystem> particles = new List<ParticleSystem>();
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => r.gameObject.activeInHierarchy == false).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = TargetT.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4));
            DeadCubeScript dc = TargetT.GetComponent<DeadCubeScript>();
            // Unlike the magic attack on a character, the cube dies at once, with no 1.5-second
            // wait, while its effect is only starting.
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
    #region Behaviour

    public override void SetUpAccrssories()
    {
        // Non-shadows with at least one hat pick random indices. Random.Range with int arguments
        // excludes its upper bound, so three hats yield 0, 1 or 2. Weapons and Rings must also be
        // non-empty here, or the indexing throws.
        if(Hats.Count > 0 && AmIAShadow == false)
        {
            Hat = Random.Range(0, Hats.Count);
            Weapon = Random.Range(0, Weapons.Count);
            Ring = Random.Range(0, Rings.Count);
            Hats[Hat].transform.localPosition = Vector3.zero;
            Weapons[Weapon].transform.localPosition = Vector3.zero;
            // The ring sits 0.2 units along local z, while the hat and weapon sit at the origin.
            Rings[Ring].transform.localPosition = new Vector3(0, 0, 0.2f);
        }
        // A shadow skips the random pick and shows the accessories at its current indices.
        if(AmIAShadow)
        {
            Hats[Hat].transform.localPosition = Vector3.zero;
            Weapons[Weapon].transform.localPosition = Vector3.zero;
            Rings[Ring].transform.localPosition = new Vector3(0, 0, 0.2f);
        }
        base.SetUpAccrssories();
    }
    #endregion
}
