/*
 * Adds no members to CharacterAI, so it behaves as the base class does.
 */
using UnityEngine;

public class MageAI : CharacterAI {

    #region private functions

    #endregion
}
