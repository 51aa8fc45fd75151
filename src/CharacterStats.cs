using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Type of StatsEffect
/// </summary>
public enum StatsEffectedType
{
    Damage,
    MagicalDamage,
    Heal,
    MagicalHeath,
    Frozen,
    Full,
    Power,
    Spirit,
    Intelligence,
    Deffence,
    AP,
    PhysicalAbsortion,
    MagicAbsortion,
    Vanish,
    Slow,
    None,
    HP,
    HPPerc,
    Agility,
    Defence,
    MagicDamageHealing,
    ActionTiming,
    MovingRange,
    PhysicalDamage,
    Bleed,
    Material,
    Death,
    Positioning,
    Queue
}

/// <summary>
/// One timed stat change applied to a character by a skill; Value and OldValue are untyped, so
/// readers must cast them to whatever the setter stored.
/// </summary>
public class StatsEffectBySkill
{

    public int Turns;
    public object Value;
    public StatsEffectedType SEType;
    public object OldValue;
    public SkillsType SType;

    /// <summary>
    /// If set to true this is a BUFF, a DEBUFF otherwise
    /// </summary>
    public bool BuffDebuff;

    public StatsEffectBySkill() { }

    /// <summary>
    /// BuffDebuff true marks a buff, false a debuff; the argument order differs from the field
    /// order (setype before oldvalue).
    /// </summary>
    public StatsEffectBySkill(int turns, object value, StatsEffectedType setype, object oldvalue, SkillsType stype, bool buffDebuff = false)
    {
        Turns = turns;
        Value = value;
        OldValue = oldvalue;
        SEType = setype;
        SType = stype;
        BuffDebuff = buffDebuff;
    }
}
/// <summary>
/// Declares the characters status
/// </summary>
public class CharacterStats : MonoBehaviour
{

    [Header("Stats")]
    /// <summary>
    /// The name of the character.
    /// </summary>
    public string CharacterName;



    /// <summary>
    /// HP The hit points of character, if it reaches 0 that soldier dies
    /// </summary>
    public float _HP;

    /// <summary>
    /// The recovery speed and range of AP. V1.1
    /// </summary>
    public float APRecoveryRate;

    /// <summary>
    /// The damage absortion in each physical attack
    /// </summary>
    public float PhysicalAbsortion;

    /// <summary>
    /// The allowed physical attack range. By default every character has 1
    /// </summary>
    public int PhysicalAttackRange;

    /// <summary>
    /// The damage or healding of magical attack,
    /// </summary>
    public float MagicDamageHealing;

    /// <summary>
    /// The damage of magical absortion.
    /// </summary>
    public float MagicAbsortion;

    /// <summary>
    /// The distance, in hexes, in wich each character can attack. V1.1
    /// </summary>
    public int MagicDistance;

    /// <summary>
    /// The damage or healing of a character in each physical atack. V1.1
    /// </summary>
    public float PhysicalDamage;
    /// <summary>
    /// Initial HP of the character
    /// </summary>
    public float BaseHP;
    public float OffSetHP;

    /// <summary>
    /// The power Stat.
    /// </summary>
    public float Power;

    /// <summary>
    /// The deffence status
    /// </summary>
    public float Defence;

    /// <summary>
    /// The spirit status
    /// </summary>
    public float Spirit;

    /// <summary>
    /// The intelligence status
    /// </summary>
    public float Intelligence;

    /// <summary>
    /// The distance in cells that can move, the yellow range.
    /// </summary>
    public int MovingRange;
    /// <summary>
    /// The Character Base component.
    /// </summary>
    CharacterBase CB;

    /// <summary>
    /// The character base info. This is the base status of every kind of character
    /// </summary>
    public CharBaseBaseInfo baseCharInfo;

    /// <summary>
    /// To know if it's damaged in order to change its  material.
    /// </summary>
    public Material Damage;

    /// <summary>
    /// To know if it's damaged in order to change its  material.
    /// </summary>
    public Material Heal;

    /// <summary>
    /// The SaveClassObject to save the data of this character persistently.
    /// </summary>
    public SaveClassObject SOC;

    /// <summary>
    /// The skinned mesh renderer to changes its material
    /// </summary>
    SkinnedMeshRenderer SMR;

    /// <summary>
    /// The original mat.
    /// </summary>
    Material[] OriginalMat;

    /// <summary>
    /// Gets the HP of the character as a percentage of its base HP.
    /// </summary>
    /// <value>The hp. Float</value>
    /// 
    public float PercHP
    {
        get
        {
            // Divides by BaseHP, so this is infinite or NaN until StatsSetup has set BaseHP above
            // zero. Example: HP 45 of BaseHP 60 gives 75.
            return (HP * 100) / BaseHP;
        }
    }
    public float HP
    {
        get
        {
            return _HP;
        }

        set
        {
            if (value == 0)
            {

            }
            _HP = value;

        }
    }

    IEnumerator _MaterialChangeCo;
    /// <summary>
    /// Assigning a new coroutine stops the previous one first, so only one material change runs at
    /// a time; assigning null also stops the running one.
    /// </summary>
    public IEnumerator MaterialChangeCo
    {
        get
        {
            return _MaterialChangeCo;
        }

        set
        {
            if (_MaterialChangeCo != null)
                StopCoroutine(_MaterialChangeCo);
            _MaterialChangeCo = value;
        }
    }



    // Use this for initialization
    void Start()
    {
        CB = GetComponent<CharacterBase>();

        CharacterName = CB.characterType.ToString();
        string SaveObj = PlayerPrefs.GetString(CharacterName);
        // Only a player unit reads the save; an enemy of the same class starts afresh.
        if (!string.IsNullOrEmpty(SaveObj) && CB.PlayerType == Players.p1)
        {
            SOC = Utils.DeserializeFromString<SaveClassObject>(SaveObj);
            // The character type is overwritten after loading, so the stored type never overrides
            // the component's own.
            SOC.CT = CB.characterType;
        }
        else
        {
            SOC = new SaveClassObject(baseCharInfo.LevelUpFactor, CB.characterType);
            SOC.Level = 1;
        }

        SMR = GetComponentInChildren<SkinnedMeshRenderer>();
        // Kept so damage or heal materials can later be swapped back to the original set.
        OriginalMat = SMR.materials;

        // Must run after SOC is assigned, because StatsSetup reads and raises SOC.Level.
        StatsSetup();
    }


    // Update is called once per frame
    void Update()
    {
        // HP is clamped to the range 0 to BaseHP every frame, both before and after OffSetHP is
        // synced.
        if (HP > BaseHP)
        {
            HP = BaseHP;
        }
        // OffSetHP holds last frame's HP, so a difference means HP changed since then and the
        // battle music is refreshed; it is then set equal to HP.
        if (OffSetHP != HP && GameManagerScript.CurrentGameManager.IsGameStarted)
        {
            DataDrivenAudio.CurrentDataDrivenAudio.SetCharacterLife(CB.characterType, HP, (int)PercHP);
            MusicManager.instance.UpdateBattleMusic();

        }
        if (OffSetHP > HP)
        {
            OffSetHP = HP;
        }
        else if (OffSetHP < HP)
        {
            OffSetHP = HP;
        }
        if (HP < 0)
        {
            HP = 0;
        }
        if (HP > BaseHP)
        {
            HP = BaseHP;
        }
    }

    /// <summary>
    /// Set the character status to default
    /// </summary>
    public void StatsSetup()
    {
        // The saved level where it is higher than the line-up's (CharacterBase.InitialLevel).
        SOC.Level = Mathf.Max(SOC.Level, CB.InitialLevel);

        // Each stat grows linearly with level above 1. Example: Power 10, PowerFactor 2, level 4
        // gives 10 + 2*3 = 16.
        Power = baseCharInfo.Power + (baseCharInfo.PowerFactor * (SOC.Level - 1));
        Defence = baseCharInfo.Defence + (baseCharInfo.DefenceFactor * (SOC.Level - 1));
        Spirit = baseCharInfo.Spirit + (baseCharInfo.SpiritFactor * (SOC.Level - 1));
        Intelligence = baseCharInfo.Intelligence + (baseCharInfo.IntelligenceFactor * (SOC.Level - 1));
        MovingRange = baseCharInfo.MovingRange;
        HP = baseCharInfo.BaseHP;
        if (HP == 0)
        {
        }
        // For each level above 1, HP gains Defence + DefenceFactor*i + PowerFactor +
        // DefenceFactor. Example: BaseHP 50, Defence 5, DefenceFactor 1, PowerFactor 2, level 3
        // gives 50 + (5+1+2+1) + (5+2+2+1) = 69.
        for (int i = 1; i < SOC.Level; i++)
        {
            HP += baseCharInfo.Defence + (baseCharInfo.DefenceFactor * i) + baseCharInfo.PowerFactor + baseCharInfo.DefenceFactor;
        }
        // BaseHP is the level-scaled maximum; PercHP and the per-frame clamp both use it.
        BaseHP = HP;

        // Example: Power 16, PowerFactor 2 gives 34 physical damage before the random spread.
        PhysicalDamage = Power * 2 + (baseCharInfo.PowerFactor);
        // Used as a percentage in DefendPhysicalDamage. Example: DefenceFactor 1 at level 5 gives
        // 2.5, so a 2.5% reduction.
        PhysicalAbsortion = baseCharInfo.DefenceFactor + SOC.Level * 0.3f;
        PhysicalAttackRange = baseCharInfo.PhysicalAttackRange;

        MagicDistance = baseCharInfo.MagicDistance;
        MagicDamageHealing = Intelligence * 2 + (baseCharInfo.IntelligenceFactor);
        // Subtracted flat from magic damage, unlike physical absorption, which is a percentage.
        MagicAbsortion = baseCharInfo.SpiritFactor * SOC.Level;

        // Must run after BaseHP is set, since PercHP divides by it.
        DataDrivenAudio.CurrentDataDrivenAudio.SetCharacterLife(CB.characterType, HP, (int)PercHP);
    }


    /// <summary>
    /// Gets the physical damage the character.
    /// </summary>
    /// <returns>The physical damage.</returns>
    public float AttackPhysicalDamage()
    {
        float PD = PhysicalDamage;
        // Adds or subtracts, with equal odds, Level percent of the damage. Example: 34 at level 5
        // gives 35.7 or 32.3.
        PD += Random.value > 0.5f ? PD / 100 * SOC.Level : -(PD / 100 * SOC.Level);
        return PD;
    }

    /// <summary>
    /// Defends the physical damage.
    /// </summary>
    /// <returns>The physical damage.</returns>
    /// <param name="AttackDamage">Attack damage.</param>
    public float DefendPhysicalDamage(float AttackDamage)
    {
        float DefDam = AttackDamage - (AttackDamage / 100) * PhysicalAbsortion;
        // Any hit whose result is zero or below still deals exactly 1.
        float Final = DefDam > 0 ? DefDam : 1;
        Utils.WriteLog("CharacterBase Under physical attack DefendPhysicalDamage:" + Final, Color.green);

        HP -= Final;

        // Both tips can be queued by one hit, since below 20% is also below 50%; neither is queued
        // once HP reaches zero or below.
        if (PercHP < 20 && HP > 0)
        {
            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.DEFEATED));
        }
        if (PercHP < 50 && HP > 0)
        {

            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.HPBAR));
        }
        // Returned negative so callers get the HP change, not the damage amount.
        return -Final;

    }


    /// <summary>
    /// Defends the magic damage.
    /// </summary>
    /// <returns>The magic damage.</returns>
    /// <param name="AttackDamage">Attack damage.</param>
    public float DefendMagicDamage(float AttackDamage)
    {
        // Flat subtraction. Example: 20 damage against MagicAbsortion 6 deals 14; 5 damage still
        // deals 1.
        float DefDam = AttackDamage - MagicAbsortion;
        float Final = DefDam > 0 ? DefDam : 1;

        HP -= Final;
        return -Final;

    }


    /// <summary>
    /// Gets the magic healing/attack.
    /// </summary>
    /// <returns>The magic healing.</returns>
    public float MagicHealing()
    {
        float PD = MagicDamageHealing;
        // Same Level-percent random spread as AttackPhysicalDamage.
        PD += Random.value > 0.5f ? PD / 100 * SOC.Level : -(PD / 100 * SOC.Level);
        return PD;
    }

    /// <summary>
    /// Saves the character level in the PlayerPrefab in order to use it in next battles
    /// </summary>
    public void SaveCharLevel()
    {
        // Keyed by CharacterName, which Start sets to the character type name, so characters of
        // the same type share one saved entry.
        PlayerPrefs.SetString(CharacterName, Utils.SerializeToString<SaveClassObject>(SOC));
    }

    /// <summary>
    /// Assign the level point value in order to know the level up of each character: each attack
    /// and each kill earns the enemy's level in points; a level is gained when they reach
    /// SOC.NextLevelPoints, which then grows by SOC.LevelUpFactor
    /// </summary>
    /// <param name="LPT">Lpt.</param>
    /// <param name="EnemyLevel">Enemy level.</param>
    public void SetLevelPoint(LevelPointsType LPT, int EnemyLevel)
    {
        SOC.LevelPoints += EnemyLevel;
        if (SOC.LevelPoints >= SOC.NextLevelPoints)
        {
            SOC.LevelPoints -= SOC.NextLevelPoints;
            SOC.NextLevelPoints *= SOC.LevelUpFactor;
            SOC.Level++;
        }
    }

}

/// <summary>
/// Per-type base stats and per-level growth factors read by StatsSetup.
/// </summary>
public class CharBaseBaseInfo
{
    public string CharacterName;
    public CharacterType CType;
    public CharacterBreed CBreed;
    public float Power;
    public float Defence;
    public float Spirit;
    public float Intelligence;
    public float BaseHP;
    public int Jump;
    public int MovingRange;
    public int MagicDistance;

    public int PhysicalAttackRange;
    public int PowerFactor;
    public int DefenceFactor;
    public int SpiritFactor;
    public int IntelligenceFactor;
    public float LevelUpFactor;

    /// <summary>
    /// The char desc to see in the weapon window.
    /// </summary>
    public string Desc;
}
