/*
 * Plays an FMOD event while an Animator state runs: a one-shot fires on entry, while a looping
 * event gets its own instance, started on entry and stopped on exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FMODUnity;
using FMOD.Studio;

public class AudioBehaviours : StateMachineBehaviour
{
  [EventRef]
  public string eventName;
  /// <summary>
  /// Holds the loop's handle from PlayLoop until StopLoop clears it.
  /// </summary>
  EventInstance instance;
  public bool isLoop;


  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    if(string.IsNullOrEmpty(eventName))
    {
      Debug.Log("FMOD Event Not Set");
    return;
    }
    if (isLoop) PlayLoop();
    else PlayOneShot();
    DebugAudioMessage("play", eventName);
  }

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    if (isLoop) StopLoop();
  }

  void PlayLoop()
  {
    instance = RuntimeManager.CreateInstance(eventName);
    instance.start();
  }

  void PlayOneShot()
  {
    RuntimeManager.PlayOneShot(eventName);
  }

  void StopLoop()
  {
    // Fade-out lets the event finish its tail, release frees it once stopped, and clearHandle
    // drops the local reference.
    instance.stop(STOP_MODE.ALLOWFADEOUT);
    instance.release();
    instance.clearHandle();
  }

  void DebugAudioMessage(string action, string eventName)
  {
    Debug.LogFormat(action + " <color=red>{0}</color>", eventName);
  }
}
