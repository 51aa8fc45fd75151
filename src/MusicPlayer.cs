/*
 * On scene start, switches the shared MusicManager to this stage's music, or to battle1Music when
 * the stage's music name is empty.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {

    void Start () {



        if(MusicManager.instance.thisStageMusic.musicName == string.Empty)
        {
            MusicManager.instance.ChangeMusic(MusicManager.instance.battle1Music);
        }
        else
        {
            MusicManager.instance.ChangeMusic(MusicManager.instance.thisStageMusic);
        }
    }
}
