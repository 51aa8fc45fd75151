/*
 * Plays the FMOD event for an animation event name: Skill1 to Skill4 resolve through the
 * character's skill list into the shared skill dictionary, and any other name is looked up in
 * CharacterAudio's event dictionary.
 */
using UnityEngine;

public class AudioOnAnimationHelper : MonoBehaviour
{
    #region Fields
    [SerializeField]
    private CharacterAudio characterAudio = null;

    [SerializeField]
    private CharacterBase characterBase = null;
    #endregion
    #region Methods
    public void PlayAction(string gameEventName)
    {
        if ("Skill1" == gameEventName || "Skill2" == gameEventName || "Skill3" == gameEventName ||
            "Skill4" == gameEventName)
        {
            // Strips "Skill" and subtracts one, so "Skill3" selects SkillsList[2], whose entry is
            // the key into DictionaryOfSkills.
            FMODUnity.RuntimeManager.PlayOneShot(SkillContainer.Instance.DictionaryOfSkills[
                    characterBase.SkillsList[System.Convert.ToInt32(gameEventName.Replace("Skill", string.Empty)) - 1]]);
        }
        else
        {
            try
            {
                // A missing key throws and is only logged, so an unmapped name plays nothing.
                FMODUnity.RuntimeManager.PlayOneShot(characterAudio.gameAudioEventDictionary[gameEventName]);
            }
            catch (System.Exception e)
            {
                Debug.Log("Error: on AudioOnAnimationHelper because was looking for:"+ gameEventName+"   " + e.Message);
            }
        }

        Debug.Log("Play_Action: " + gameEventName);
    }

    public void StopMusic()
    {
        MusicManager.instance.StopMusic();
    }
    #endregion
}
