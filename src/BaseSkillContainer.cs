/*
 * Returns the skill set for each unit class and faction as a new list on every call, so a caller
 * can change its copy without touching anyone else's. The Vessel and EvilVessel getters for one
 * class return the same four skills in the same order. The Bocaboca and Keru getters return only
 * the first skill of that class's four-skill list. GetNightmare returns Frost alone.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This class Declere the skill for 4 classes soldier, trickser, healer, mistic and the Xiwu side soldier, trickser etc.
/// </summary>
public class BaseSkillContainer
{
    /// <summary>
    /// Lists the four soldier skills in a fixed order, so a caller that reads by index gets Bash at
    /// 0 and Protect at 3.
    /// </summary>
    public List<SkillsType> GetVesselSoldier()
    {
        return new List<SkillsType>
        {
            SkillsType.Bash,
            SkillsType.Cripple,
            SkillsType.Charge,
            SkillsType.Protect
        };
    }
    public List<SkillsType> GetVesselTrickster()
    {
        return new List<SkillsType>
        {
            SkillsType.Wound,
            SkillsType.Trick,
            SkillsType.Trap,
            SkillsType.Shadow
        };
    }
    public List<SkillsType> GetVesselHealer()
    {
        return new List<SkillsType>
        {
            SkillsType.Heal,
            SkillsType.Justice, 
            SkillsType.Haste,
            SkillsType.Holy
        };
    }
    public List<SkillsType> GetVesselMystic()
    {
        return new List<SkillsType>
        {
            SkillsType.Poison,
            SkillsType.Slow,
            SkillsType.Vanish,
            SkillsType.Frost
        };
    }
    /// <summary>
    /// Matches GetVesselTrickster entry for entry, so changing one set leaves the two factions
    /// different.
    /// </summary>
    public List<SkillsType> GetEvilVesselTrickster()
    {
        return new List<SkillsType>
        {
            SkillsType.Wound,
            SkillsType.Trick,
            SkillsType.Trap,
            SkillsType.Shadow
        };
    }
    public List<SkillsType> GetEvilVesselHealer()
    {
        return new List<SkillsType>
        {
            SkillsType.Heal,
            SkillsType.Justice,
            SkillsType.Haste,
            SkillsType.Holy
        };
    }
    public List<SkillsType> GetEvilVesselMystic()
    {
        return new List<SkillsType>
        {
            SkillsType.Poison,
            SkillsType.Slow,
            SkillsType.Vanish,
            SkillsType.Frost
        };
    }
    public List<SkillsType> GetEvilVesselSoldier()
    {
        return new List<SkillsType>
        {
            SkillsType.Bash,
            SkillsType.Cripple,
            SkillsType.Charge,
            SkillsType.Protect
        };
    }

    /// <summary>
    /// These one-skill sets have only index 0, so a caller that reads index 1 to 3 gets an
    /// ArgumentOutOfRangeException.
    /// </summary>
    public List<SkillsType> GetBocabocaSoldier()
    {
        return new List<SkillsType>
        {
            SkillsType.Bash

        };
    }
    public List<SkillsType> GetBocabocaTrickster()
    {
        return new List<SkillsType>
        {
            SkillsType.Wound
        };
    }
    public List<SkillsType> GetBocabocaHealer()
    {
        return new List<SkillsType>
        {
            SkillsType.Heal
        };
    }
    public List<SkillsType> GetBocabocaMystic()
    {
        return new List<SkillsType>
        {
            SkillsType.Poison

        };
    }

    /// <summary>
    /// Keru uses the same single skills as Bocaboca for each class: Bash, Wound, Heal and Poison.
    /// </summary>
    public List<SkillsType> GetKeruSoldier()
    {
        return new List<SkillsType>
        {
            SkillsType.Bash

        };
    }
    public List<SkillsType> GetKeruTrickster()
    {
        return new List<SkillsType>
        {
            SkillsType.Wound

        };
    }
    public List<SkillsType> GetKeruHealer()
    {
        return new List<SkillsType>
        {
            SkillsType.Heal
        };
    }
    public List<SkillsType> GetKeruMystic()
    {
        return new List<SkillsType>
        {
            SkillsType.Poison
        };
    }

    /// <summary>
    /// Frost is the last skill of the Mystic set, given here on its own.
    /// </summary>
    public List<SkillsType> GetNightmare()
    {
        return new List<SkillsType>
        {
            SkillsType.Frost
        };
    }

}
