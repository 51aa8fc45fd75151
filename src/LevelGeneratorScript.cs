using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the stage chosen on the world map (its units, shards, number and difficulty) into the
/// battle scene, where MatrixManagerScript takes them. One instance lives across scene loads.
/// </summary>
public class LevelGeneratorScript : MonoBehaviour
{
	public static LevelGeneratorScript Instance;

	public List<CharacterOnField> CharactersOnField = new List<CharacterOnField>();

	public List<S4GEOnField> S4GEsOnField = new List<S4GEOnField>();

	public int Level;

	public WorldMapDifficultyState Difficulty;

	/// <summary>
	/// The first instance stays for good; one that comes with a later load of its scene removes itself.
	/// </summary>
	private void Awake()
	{
		if (Instance && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
