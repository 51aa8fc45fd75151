/*
 * Serializable record of one character's setup on the field: player side, breed, skills, level,
 * optional fixed hex and queue positions, and AI settings. Several fields carry attributes that
 * name another field through nameof.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterOnField
{
    public Players PlayerType;
    [ConditionalHide(nameof(PlayerType), true)]
    public CharacterBreed Breed;
    [ConditionalHide(nameof(Breed), true)]
    public CharacterType Ct;
    public List<SkillsType> SkillsList;
    public int Level;
    public bool FixedPos;
    [ConditionalHide(nameof(FixedPos), true)]
    public Vector2 HexPos;
    public bool FixedQueuePos;
    [ConditionalHide(nameof(FixedQueuePos), true)]
    public int PosOnQueue;
    [ConditionalCheckFromEnum(nameof(PlayerType), "2" )]
    public bool AI;
    [ConditionalHide(nameof(AI), true)]
    public AIBehaviourType AIB;
}
