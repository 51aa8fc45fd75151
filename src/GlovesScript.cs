/*
 * Declares public parameterless methods for attacks, four skills, healing, sage gain, hits, jumps
 * and actions. Every body is empty, so calling any of them does nothing.
 */
using UnityEngine;

public class GlovesScript : MonoBehaviour
{
    public void PhysicalAttack()
    {
    }
    public void MagicalAttack()
    {
    }

    public void Heal()
    {
    }
    public void Skill1()
    {
    }
    public void Skill2()
    {
    }
    public void Skill3()
    {
    }
    public void Skill4()
    {
    }

    public void GainSage()
    {
    }
    public void Hit()
    {
    }
    public void Jump()
    {
    }
    public void DoAction()
    {
    }
    public void GetHeal()
    {
    }
    public void PlayAction()
    {
    }
}
