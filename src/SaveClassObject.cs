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
	/// Parameterless constructor for XmlSerializer.
	/// </summary>
	public SaveClassObject()
	{
	}

	/// <summary>
	/// A fresh save at level 1 for the class. The level-up factor stays in the class's base info,
	/// where CharacterStats reads it.
	/// </summary>
	public SaveClassObject(float levelUpFactor, CharacterType ct)
	{
		CT = ct;
		Level = 1;
	}
}
