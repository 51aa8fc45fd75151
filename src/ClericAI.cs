/// <summary>
/// Adds no members to CharacterAI, so it behaves as the base class does.
/// </summary>
public class ClericAI : CharacterAI {

    #region private functions

    #endregion
}
