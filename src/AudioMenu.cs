using UnityEngine;

public class AudioMenu : MonoBehaviour
{    
    AudioManager audioManager;
    
    /// <summary>
    /// Tries to get the instance of the Audio Manager to call from the UI in the Editor
    /// </summary>
    void Start()
    {
        // Caches the scene's AudioManager once. Every button method below calls through this
        // field.
        if ((audioManager = GameObject.FindObjectOfType<AudioManager>()) != null)
            audioManager = GameObject.FindObjectOfType<AudioManager>();
        else
            print("AudioManager not instantiated");
    }

    /// <summary>
    /// Public so that UI buttons can call these methods from the editor.
    /// </summary>
    public void AudioMenuSequentialConfirm()
    {
        audioManager.UiSequentialConfirmAudio();
    }

    public void AudioMenuBack()
    {
        audioManager.UiBackAudio();
    }

    public void AudioMenuError()
    {
        audioManager.UiErrorAudio();
    }

    public void AudioMenuConfirm()
    {
        audioManager.UiConfirmAudio();
    }

    public void AudioMenuDoIt()
    {
        audioManager.UiDoItAudio();
    }
}
