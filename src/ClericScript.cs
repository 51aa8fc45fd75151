/*
 * Gives the cleric its own attacks, skills and accessories on top of CharacterBase. Each attack
 * first checks that its target exists and is active. It then calls the base hook and applies the
 * result. A hit on a character earns level points on every attack and again on a kill. SAGE
 * targets get their damage through MayIGetTheSAGE. A death cube is removed by any hit. Skills are
 * dispatched by name to SkillContainer, so each SkillsType name must match a method or coroutine
 * there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class manages the Cleric class specific
/// </summary>
public class ClericScript : CharacterBase
{
    /// <summary>
    /// Coroutine that rolls on the healing process of a character
    /// </summary>
    IEnumerator HealCo;


    /// <summary>
    /// Accessory meshes for this model; SetUpAccrssories shows one of each by moving it to local
    /// zero.
    /// </summary>
    [Header("Accessories")]
    public List<Transform> Hats;
    public List<Transform> Weapons;
    public List<Transform> Potions;

    /// <summary>
    /// Indices into Hats and Weapons, rolled at random unless this unit is a shadow.
    /// </summary>
    public int Hat;
    public int Weapon;

    public override void PhysicalAttack(bool isCAorRevenge = false)
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            base.PhysicalAttack(isCAorRevenge);
            GameManagerScript.CurrentGameManager.AnimActionDisplay("ATTACK", false);
            CharacterBase TCB = TargetT.GetComponent<CharacterBase>();
            // Points are granted before damage is dealt, so an attack earns the target's level
            // even if it kills nothing.
            characterStats.SetLevelPoint(LevelPointsType.PhysicAttack, TCB.characterStats.SOC.Level);

            // An active Glory effect multiplies the rolled damage by 1.3; for example a roll of 20
            // becomes 26.
            float AttackPyhsicalDamage = SEBSList.Where(r => r.SType == SkillsType.Glory).ToList().Count > 0 ? characterStats.AttackPhysicalDamage() * 1.3f : characterStats.AttackPhysicalDamage();

            // Standing strictly higher than the target gives ×1.1; equal or lower height gives
            // ×0.9. So 26 becomes 28.6 from above, or 23.4 otherwise.
            bool isEnemyDead = TCB.UnderPhysicalAttack(transform, CurrentSFS.HeightType > TCB.CurrentSFS.HeightType ? AttackPyhsicalDamage * 1.1f : AttackPyhsicalDamage * 0.9f, CurrentSide, isCAorRevenge);
            List<Vector2> Tiles = new List<Vector2>();
            Tiles.Add(TargetT.GetComponent<CharacterBase>().CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tiles, 3));

            if (isEnemyDead)
            {
                // A target with a Life effect sets this unit's animator Delay to 6 when it dies.
                if (TCB.SEBSList.Where(r => r.SType == SkillsType.Life).ToList().Count > 0)
                {
                    CurrentAnimator.Delay = 6;
                }

                // A kill earns the target's level in points a second time, on top of the points
                // given for the attack.
                characterStats.SetLevelPoint(LevelPointsType.Kill, TCB.characterStats.SOC.Level);
            }



        }
    }

    /// <summary>
    /// Runs as a coroutine, so the damage lands 1.5 seconds after the call. Level points are added
    /// before that wait.
    /// </summary>
    public override IEnumerator MagicalAttack()
    {
        if (TargetT != null && TargetT.gameObject.activeInHierarchy)
        {
            CharacterBase TCB = TargetT.GetComponent<CharacterBase>();
            characterStats.SetLevelPoint(LevelPointsType.MagicAttack, TCB.characterStats.SOC.Level);

            List<ParticleSystem> particles = new List<ParticleSystem>();
            // Takes the first inactive pooled Magical_Attack particle. First throws an
            // InvalidOperationException if every particle in the pool is active.
            particles.Add(ParticlesSystemPool.Instance.GetEffectParticleByName("Magical_Attack").Where(r => !r.gameObject.activeInHierarchy).First());
            particles[0].GetComponent<MagicalAttackMovement>().Target = TCB.transform;
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4f, 0f));
            // Waits for the projectile to fly before damage is applied. The target is not checked
            // again after the wait.
            yield return new WaitForSeconds(1.5f);
            // MagicHealing rolls MagicDamageHealing up or down by Level percent. There is no Glory
            // or height factor here, unlike the physical attack.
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


            // The raw physical roll goes to the SAGE, with no Glory or height factor.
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
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4f, 0f));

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
            DeadCubeScript DCUBE = TargetT.GetComponent<DeadCubeScript>();
            List<Vector2> Tiles = new List<Vector2>();
            Tiles.Add(DCUBE.CurrentPosOnTheMatrix);
            StartCoroutine(SkillContainer.Instance.SkillParticleSystemOnMultipleTargetHex("Physical_Attack", Tiles, 3));
            // Die clears the cube's cell on the matrix and deactivates the cube after 0.5 s, so
            // one hit removes it whatever its HP.
            DCUBE.Die();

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
            StartCoroutine(SkillContainer.Instance.StartEffectWithOneTarget(particles, CurrentPosOnTheMatrix, 4f, 0f));

            DeadCubeScript DCUBE = TargetT.GetComponent<DeadCubeScript>();

            DCUBE.Die();

        }
    }

    /// <summary>
    /// Calls the SkillContainer method whose name equals the first skill's enum name. Skill1 to
    /// Skill4 read indices 0 to 3, so SkillsList needs four entries.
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
    /// Starts the coroutine named after the skill plus "Action", for example "HealAction", on
    /// SkillContainer. The coroutine runs there, not on this unit.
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

    public override void SetUpAccrssories()
    {
        // Random.Range with ints excludes the upper bound, so Hat falls in 0 to Hats.Count-1.
        // Weapons is indexed without its own count check.
        if (Hats.Count > 0 && !AmIAShadow)
        {
            Hat = Random.Range(0, Hats.Count);
            Weapon = Random.Range(0, Weapons.Count);
            Hats[Hat].transform.localPosition = Vector3.zero;
            Weapons[Weapon].transform.localPosition = Vector3.zero;
        }

        // A shadow rolls nothing and shows the accessories at whatever Hat and Weapon indices its
        // fields already hold.
        if (AmIAShadow)
        {
            Hats[Hat].transform.localPosition = Vector3.zero;
            Weapons[Weapon].transform.localPosition = Vector3.zero;
        }
        base.SetUpAccrssories();
    }

}
