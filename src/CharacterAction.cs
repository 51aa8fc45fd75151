/*
 * Records one queued character action: the target hex, the state to enter and, optionally, a
 * skill, which the two-argument constructor leaves at its enum default.
 */
using UnityEngine;

public class CharacterAction {
    public Vector2 Position;
    public CharacterStateType CharState;
    public SkillsType Skill;

    public CharacterAction() {

    }

    public CharacterAction(Vector2 position, CharacterStateType charState, SkillsType skill) {
        Position = position;
        CharState = charState;
        Skill = skill;
    }

    public CharacterAction(Vector2 position, CharacterStateType charState) {
        Position = position;
        CharState = charState;
    }
}
