/*
 * Plain data holders the AI fills while planning: a chosen action, a skill with its tags and UI
 * mode, a weighted behaviour choice, and things found at a hex distance such as characters, dead
 * cubes, SAGE objects and free move hexes. The enemy, ally and cube variants extend
 * CharacterInRange and differ only in which reference they fill. None of them contain logic beyond
 * constructors that copy their arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIAction {
    public CharacterActionType ActionType;
    public Vector2 TargetPos;
}

public class AISkillClass {

    public SkillsType Skill;
    public CharUIMode SkillType;
    public List<string> Tags = new List<string>();
    public AISkillClass() {

    }

    public AISkillClass(SkillsType s, List<string> tags, CharUIMode skillType) {
        Skill = s;
        // Stores the caller's list reference itself, replacing the default empty list, so later
        // changes through either reference are shared.
        Tags = tags;
        SkillType = skillType;
    }
}

public class AIBehaviourClass {

    public CharacterActionType characterActionType;

    public float Value;

    public AIBehaviourClass() {

    }
    public AIBehaviourClass(CharacterActionType CAT, float value) {
        characterActionType = CAT;
        Value = value;

    }
}

public class EnemyInRange : CharacterInRange {

    public EnemyInRange(int range, Vector2 pos, CharacterBase cb) {

        Range = range;
        Pos = pos;
        characterBase = cb;
    }
}

public class CubeInRange : CharacterInRange {

    public DeadCubeScript DeadCube;

    /// <summary>
    /// Leaves the inherited characterBase null; the cube is reached only through DeadCube.
    /// </summary>
    public CubeInRange(int range, Vector2 pos, DeadCubeScript dc) {

        Range = range;
        Pos = pos;
        DeadCube = dc;
    }
}

public class AllyInRange : CharacterInRange {

    public AllyInRange(int range, Vector2 pos, CharacterBase cb) {

        Range = range;
        Pos = pos;
        characterBase = cb;
    }
}

public class CharacterInRange {

    public int Range;
    public Vector2 Pos;
    public CharacterBase characterBase;

    public CharacterInRange() {

    }

    public CharacterInRange(int range, Vector2 pos, CharacterBase cb) {

        Range = range;
        Pos = pos;
        characterBase = cb;
    }
}

public class SageInRange {

    public int Range;
    public Vector2 Pos;
    public SAGEScript SS;

    public SageInRange() {

    }

    public SageInRange(int range, Vector2 pos, SAGEScript ss) {
        Range = range;
        Pos = pos;
        SS = ss;
    }
}

public class MoveHexInRange {

    public int Range;
    public Vector2 Pos;

    public MoveHexInRange() {

    }

    public MoveHexInRange(int range, Vector2 pos) {

        Range = range;
        Pos = pos;
    }
}
