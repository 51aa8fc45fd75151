/*
 * Adds no members to CharacterAI, so it behaves as the base class does.
 */
using UnityEngine;

public class WarriorAI : CharacterAI {

    #region private functions

    #endregion
}
