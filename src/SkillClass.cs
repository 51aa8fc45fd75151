/*
 * Plain data holder for a skill's name, description text and cooldown value.
 */
using UnityEngine;

public class SkillClass
{
    //Attributs
    public string SkillName;
    public string SkillInfo;
    public int SkillCoolDown;
}
