/*
 * Animator state behaviour that raises the shard-gain music cue when the state is entered.
 */
using UnityEngine;

public class ShardCollectionAudio : StateMachineBehaviour
{

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MusicManager.instance.ShardGainAudio();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Resetting on exit re-arms the cue for the next shard.
        MusicManager.instance.ShardGainAudioReset();
    }
}
