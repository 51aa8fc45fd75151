using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This class Declere the skill for 4 classes soldier, trickser, healer, mistic and the Xiwu side soldier, trickser etc.
/// </summary>
public class BaseSkillContainer
{
    /// <summary>
    /// Each getter builds a new list on every call, so callers may change the result without
    /// affecting other callers.
    /// </summary>
    public List<SkillsType> GetVesselSoldier()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Bash,
            SkillsType.Cripple,
            SkillsType.Charge,
            SkillsType.Protect
        };
        return Skills;
    }
    public List<SkillsType> GetVesselTrickster()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Wound,
            SkillsType.Trick,
            SkillsType.Trap,
            SkillsType.Shadow
        };
        return Skills;
    }
    public List<SkillsType> GetVesselHealer()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Heal,
            SkillsType.Justice, 
            SkillsType.Haste,
            SkillsType.Holy
        };
        return Skills;
    }
    public List<SkillsType> GetVesselMystic()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Poison,
            SkillsType.Slow,
            SkillsType.Vanish,
            SkillsType.Frost
        };
        return Skills;
    }
    /// <summary>
    /// The Evil lists currently hold the same skills as the matching Vessel lists.
    /// </summary>
    public List<SkillsType> GetEvilVesselTrickster()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Wound,
            SkillsType.Trick,
            SkillsType.Trap,
            SkillsType.Shadow
        };
        return Skills;
    }
    public List<SkillsType> GetEvilVesselHealer()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Heal,
            SkillsType.Justice,
            SkillsType.Haste,
            SkillsType.Holy
        };
        return Skills;
    }
    public List<SkillsType> GetEvilVesselMystic()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Poison,
            SkillsType.Slow,
            SkillsType.Vanish,
            SkillsType.Frost
        };
        return Skills;
    }
    public List<SkillsType> GetEvilVesselSoldier()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Bash,
            SkillsType.Cripple,
            SkillsType.Charge,
            SkillsType.Protect
        };
        return Skills;
    }

    /// <summary>
    /// Bocaboca and Keru classes get a single skill each, so only index 0 of their list exists.
    /// </summary>
    public List<SkillsType> GetBocabocaSoldier()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Bash

        };
        return Skills;
    }
    public List<SkillsType> GetBocabocaTrickster()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Wound
        };
        return Skills;
    }
    public List<SkillsType> GetBocabocaHealer()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Heal
        };
        return Skills;
    }
    public List<SkillsType> GetBocabocaMystic()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Poison

        };
        return Skills;
    }

    public List<SkillsType> GetKeruSoldier()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Bash

        };
        return Skills;
    }
    public List<SkillsType> GetKeruTrickster()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Wound

        };
        return Skills;
    }
    public List<SkillsType> GetKeruHealer()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Heal
        };
        return Skills;
    }
    public List<SkillsType> GetKeruMystic()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Poison
        };
        return Skills;
    }

    /// <summary>
    /// Nightmare has one list that does not depend on class.
    /// </summary>
    public List<SkillsType> GetNightmare()
    {
        List<SkillsType> Skills = new List<SkillsType>
        {
            SkillsType.Frost
        };
        return Skills;
    }

}
