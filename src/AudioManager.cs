using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class AudioManager : MonoBehaviour
{
    #region GameplaySounds
    [Header("Gameplay Sounds")]
    [FMODUnity.EventRef]
    public string startingMist = null;
    [FMODUnity.EventRef]
    public string shardHit = null;
    [FMODUnity.EventRef]
    public string shardDestroyed = null;
    [FMODUnity.EventRef]
    public string death = null;
    [FMODUnity.EventRef]
    public string dodge = null;
    [FMODUnity.EventRef]
    public string defend = null;
    [FMODUnity.EventRef]
    public string criticalHit = null;
    #endregion

    #region UIsounds
    [Header("UI Sounds")]
    [FMODUnity.EventRef]
    public string confirm = null;
    [FMODUnity.EventRef]
    public string sequentialConfirm = null;
    [FMODUnity.EventRef]
    public string doIt = null;
    [FMODUnity.EventRef]
    public string back = null;
    [FMODUnity.EventRef]
    public string error = null;
    #endregion

    //FMOD EventInstance Storage.
    EventInstance eventInstance;
    //Tracking how many times the confirm button was clicked this turn, to pitch up the new audio event.
    int sequentialConfirmNumber = 0;
    /// <summary>
    /// Cleared after the first musical play. That play sends the count without advancing it.
    /// </summary>
    bool isFirstClickOfTurn = true;
    
    public void GameplayStartingMist()
    {
        if (startingMist != null && startingMist != string.Empty)
        {
            SetMusicalValueThenPlayAndForget(startingMist);
            Debug.Log("Sequential Confirm: " + startingMist);
        }
        else PrintEventNotSet("Starting Mist");
    }

    #region MenuSounds
    public void UiConfirmAudio()
    {
        if (confirm != null && confirm != string.Empty)
        {
            RuntimeManager.PlayOneShot(confirm);
        }
        else PrintEventNotSet("Confirm");
    }

    public void UiSequentialConfirmAudio()
    {
        if (sequentialConfirm != null && sequentialConfirm != string.Empty)
        {
            SetMusicalValueThenPlayAndForget(sequentialConfirm);
            Debug.Log("Sequential Confirm: " + sequentialConfirmNumber);
        }
        else PrintEventNotSet("Sequential Confirm");
    }

    public void UiDoItAudio()
    {
        if (doIt != null && doIt != string.Empty)
        {
            SetMusicalValueThenPlayAndForget(doIt);
            // Do It ends a sequence, so the next sequential confirm starts again from zero.
            sequentialConfirmNumber = 0;
        }
        else PrintEventNotSet("Do It");
    }

    public void UiBackAudio()
    {
        if (back != null && back != string.Empty)
        {
            SetValueThenPlayAndForget(out eventInstance, back, "DPC_Character", 0.0f);
            // Back steps the confirm count down by one and never goes below zero.
            sequentialConfirmNumber = sequentialConfirmNumber > 0 ? --sequentialConfirmNumber : 0;
            Debug.Log(sequentialConfirmNumber);
        }
        else PrintEventNotSet("Back");
    }

    public void UiErrorAudio()
    {
        if (error != null && error != string.Empty)
        {
            RuntimeManager.PlayOneShot(error);
        }
        else PrintEventNotSet("Error");
    }
    #endregion

    //Helper functions used to minimize typos and debug audio calls
    
    /// <summary>
    /// Helper function to create an instance of a FMOD Event, set Parameter, play the event, then clear the event instance handle.
    /// </summary>
    /// <param name="instance">The Event Instance we want to update with the newly created instance.</param>
    /// <param name="instanceName">The Event Sound Key. SImmilar to a file name, this is what your audio file is called in FMOD Studio.</param>
    /// <param name="parameterName">The name of the global parameter to set. This can be found in your music arranger or music node window to the left of the sliders.</param>
    /// <param name="parameterValue">The value to set the parameter to. This can be seen on the timeline insrument when your mouse is hovering over the sliders.</param>
    void SetValueThenPlayAndForget(out EventInstance instance, string instanceName, string parameterName, float parameterValue)
    {
        // The out parameter overwrites the caller's field. After clearHandle that field no longer
        // refers to the playing sound, so the sound cannot be changed or stopped through it.
        instance = RuntimeManager.CreateInstance(instanceName);
        instance.setParameterValue(parameterName, parameterValue);
        instance.start();
        instance.release();
        instance.clearHandle();
    }

    
    /// <summary>
    /// Click sequence from a zero count: the first play sends 0, then later plays send 0, 1, 2, 2.
    /// The value is sent before the post-increment, and the increment stops at 2.
    /// </summary>
    void SetMusicalValueThenPlayAndForget(string eventName)
    {
        if (eventName != null && eventName != string.Empty)
        {
            eventInstance = RuntimeManager.CreateInstance(eventName);

            if (isFirstClickOfTurn)
            {
                eventInstance.setParameterValue("DPC_UiSequentialConfirm", sequentialConfirmNumber < 2 ? sequentialConfirmNumber : sequentialConfirmNumber);
                isFirstClickOfTurn = false;
            }
            else eventInstance.setParameterValue("DPC_UiSequentialConfirm", sequentialConfirmNumber < 2 ? sequentialConfirmNumber++ : sequentialConfirmNumber);

            // Key note and scale come from the current track's key map at the current music tier.
            // They are sent as whole numbers.
            eventInstance.setParameterValue("DPC_MusicKey_BaseNote", GetMusicKeyNote());
            eventInstance.setParameterValue("DPC_MusicKey_Scale", GetMusicKeyScale());

            eventInstance.start();
            eventInstance.release();
            eventInstance.clearHandle();
        }
        else PrintEventNotSet(eventName);
    }

    int GetMusicKeyNote()
    {
        // musicTier indexes the key map, so the map needs an entry for every tier that can be set.
        int letter = (int)MusicManager.instance.currentMusic.musicKeyMap[MusicManager.instance.musicTier].note;
        Debug.LogFormat("Note: {0}, Number: {1}", MusicManager.instance.currentMusic.musicKeyMap[MusicManager.instance.musicTier].note, letter);
        return letter;
    }

    int GetMusicKeyScale() 
    {
        int scale = (int)MusicManager.instance.currentMusic.musicKeyMap[MusicManager.instance.musicTier].scale;
        Debug.LogFormat("Scale: {0}, Number: {1}", MusicManager.instance.currentMusic.musicKeyMap[MusicManager.instance.musicTier].scale, scale);
        return scale;

    }

    /// <summary>
    /// The argument is only a label for the log.
    /// </summary>
    void PrintEventNotSet(string eventName)
    {
        Debug.LogFormat("<color=red>{0}</color> Event Sound not set", eventName);
    }
}
