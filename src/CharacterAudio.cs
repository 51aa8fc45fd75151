using System.Collections.Generic;
using UnityEngine;

public class CharacterAudio : MonoBehaviour
{
    #region Fields
    public List<GameAudioEvent> gameAudioEventList;

    [HideInInspector]
    public Dictionary<string, string> gameAudioEventDictionary;
    #endregion

    #region Unity Methods
    private void Awake()
    {
        ListToDictionary(ref gameAudioEventDictionary, gameAudioEventList);
    }
    #endregion

    #region Methods

    /// <summary>
    ///     This method converts a list of key, name pairs. Where the key is a State or Event and the name is the name of
    ///     the corresponding.
    /// </summary>
    /// <param name="dictionary">The dictionary to fill with values from the list. Passed by reference.</param>
    /// <param name="list">The list with key value pairs of names. The key is a state or event.</param>
    private void ListToDictionary(ref Dictionary<string, string> dictionary, List<GameAudioEvent> list)
    {
        // A new dictionary is built on each call, so nothing from a previous fill is kept.
        dictionary = new Dictionary<string, string>();

        foreach (GameAudioEvent gameAudioEvent in list)
        {
            // The key is the override when it is non-empty, otherwise the enum name. A duplicate
            // key makes Add throw and stops the fill partway.
            dictionary.Add(gameAudioEvent.gameEventNameOverride == string.Empty ?
            gameAudioEvent.gameEventName.ToString() : gameAudioEvent.gameEventNameOverride,
            gameAudioEvent.fmodEventName);

            // This logs gameEventName even when an override is the stored key.
            Debug.LogFormat("key: <color=red>{0}</color> || value: <color=red>{1}</color>", gameAudioEvent.gameEventName.ToString(), gameAudioEvent.fmodEventName);
        }
    }
#endregion
}
