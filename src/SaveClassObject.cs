using System;

/// <summary>
/// The saved progress of one character class, stored as XML in PlayerPrefs under the class name.
/// </summary>
[Serializable]
public class SaveClassObject
{
	public CharacterType CT;
	public int Level;

	/// <summary>
	/// The points earned toward the next level (CharacterStats.SetLevelPoint).
	/// </summary>
	public float LevelPoints;

	/// <summary>
	/// The points the next level needs; each level gained multiplies it by LevelUpFactor.
	/// </summary>
	public float NextLevelPoints;

	/// <summary>
	/// The class's level-up factor, from its base info.
	/// </summary>
	public float LevelUpFactor;

	/// <summary>
	/// Parameterless constructor for XmlSerializer.
	/// </summary>
	public SaveClassObject()
	{
	}

	/// <summary>
	/// A fresh save at level 1 for the class, its first level-up needing LevelUpFactor points.
	/// </summary>
	public SaveClassObject(float levelUpFactor, CharacterType ct)
	{
		CT = ct;
		Level = 1;
		LevelUpFactor = levelUpFactor;
		NextLevelPoints = levelUpFactor;
	}
}
