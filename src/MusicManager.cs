using UnityEngine;
using FMODUnity;

/// <summary>
/// Keeps a single music manager alive across scenes and owns the two FMOD music instances that
/// alternate on each track change.
/// </summary>
public class MusicManager : MonoBehaviour
{

    public static MusicManager instance = null;

    [Header("Events")]
    [SerializeField]
    MusicPiece startingMusic;                               //this is the music that will be loaded at the beginning of the game
    [SerializeField]
    MusicPiece mainMenuMusic;                               //this is the music that will be loaded in the main menu
    public MusicPiece battle1Music;
    public MusicPiece battle2Music;

    public MusicPiece thisStageMusic;
    public MusicPiece currentMusic;

    [SerializeField]
    private static FMOD.Studio.Bus bus;                                                     //since the Bus is made up of an ID and a Handle I just need one Bus cause the ID won't change, at the beginning of the awake the Bus is assigned to the object, every class can use the same Bus variable 
    FMOD.Studio.EventInstance musicEventInstance1 = new FMOD.Studio.EventInstance();        //The first channel could be considered main so if something will end this one, we want to have it point to  the main music piece that will be playing beck at the first state 
    FMOD.Studio.EventInstance musicEventInstance2 = new FMOD.Studio.EventInstance();        //used in a dual processing system where swapping music from one event instance to another
    FMOD.Studio.PLAYBACK_STATE playbackState;                                               //used to see if an event is currently playing.
    
    public bool debugMode;                                                                  //in this mode Input 0 stops all events on the bus, 1 the starting music, 2 the battle1 music and 3 the battle2 music 
    
    
    [Header("Debug")]
    public bool canShardGainAudioPlay = true;
    
    float startingTotalPlayerLife;                                                          //this variable holds the combined hp of the player's character at the beginning of the level, to be used in MusicTierCalculation
    float playerTotalLife;                                                                  //In order to calculate the percentage of hp remaining on the player's team, we need also the remaining life 
    float percPlayerTotalLife;                                                              //the obtained perc of life, useful in order to assign the music tier class
    int playerMusicTier;

    float startingTotalEnemyLife;
    float enemyTotalLife;
    float percEnemyTotalLife;
    int enemyMusicTier;

    bool hasStartingLifeBeenCalculated;
    [HideInInspector]
    public int musicTier; //в зависимости от того, как проходит бой, меняется эта переменная. Эта переменная передается синтезатору, для увеличения/уменьшения громкости инструментов.
    [HideInInspector]
    public int musicKeyNote;
    [HideInInspector]
    public int musicKeyScale;


    [HideInInspector]
    public float TIER1 = 100f; //STRONG PLAYER, WEAK ENEMY
    [HideInInspector]
    public float TIER2 = 80f; // PLAYER DISCOMFORTH OR EQUAL TO 50% LIFE ENEMY
    [HideInInspector]
    public float TIER3 = 50f; // STRONG ENEMY, WEAK PLAYER

    void MusicManagerSingletonPattern()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            instance.thisStageMusic = thisStageMusic;
            instance.hasStartingLifeBeenCalculated = false;
            Destroy(gameObject);
        }

        // Runs even on a duplicate that was just queued for destruction; Destroy only takes effect
        // at the end of the frame.
        DontDestroyOnLoad(gameObject);
    }


    void Awake()
    {
        MusicManagerSingletonPattern();
        
        // Looked up once in Awake so Update and StopAndReleaseMusicInstances can stop everything
        // on this bus without another lookup.
        bus = RuntimeManager.GetBus("bus:/SFX");
    }

    void Start()
    {
        // With no stage track set, battle1Music is the fallback; MusicPlayer uses the same rule
        // when it starts playback.
        if(thisStageMusic.musicName == string.Empty)
        {
            // The instance is only created here, not started; the first ChangeMusic call starts a
            // fresh one and stops this one.
            musicEventInstance1 = RuntimeManager.CreateInstance(battle1Music.musicName);
            currentMusic = battle1Music;
        }
        else
        {
            musicEventInstance1 = RuntimeManager.CreateInstance(thisStageMusic.musicName);
            currentMusic = thisStageMusic;
        }

        // Leaves the second slot empty so ChangeMusic sees only the first slot as valid and swaps
        // into the second.
        musicEventInstance2.clearHandle();
    }

    void OnDestroy()
    {
        
    }

    void Update()
    {
        if (debugMode)
        {
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {

                bus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
                print("funziona?");
            }
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                ChangeMusic(startingMusic);
                print("ChangeMusic: " + startingMusic.musicName);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                ChangeMusic(battle1Music);
                print("ChangeMusic: " + battle1Music.musicName);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                ChangeMusic(battle2Music);
                print("ChangeMusic: " + battle2Music.musicName);
            }

        }

        // Starting totals are taken once, on the first frame where both teams' life is nonzero, so
        // the data source must already be filled in by then.
        if (DataDrivenAudio.CurrentDataDrivenAudio != null)
        {
            CalculateLife(out playerTotalLife, out enemyTotalLife);
        }
        if (hasStartingLifeBeenCalculated == false && playerTotalLife != 0 && enemyTotalLife != 0)
        {
            CalculateLife(out startingTotalPlayerLife, out startingTotalEnemyLife);
            Debug.Log("Starting Player Life: " + startingTotalPlayerLife + " Starting Enemy Life: " + startingTotalEnemyLife);
            hasStartingLifeBeenCalculated = true;
        }

    }

    public void ShardGainAudio()
    {
        if (canShardGainAudioPlay == true)
        {
            // FMOD applies a parameter at its next update, so the cue stays at 1 until
            // ShardGainAudioReset sets it back to 0; the flag stops it repeating until then.
            ChangeMusicParameter("DPC_ShardGain", 1);
            canShardGainAudioPlay = false;
        }
    }

    public void ShardGainAudioReset()
    {
        ChangeMusicParameter("DPC_ShardGain", 0);
        canShardGainAudioPlay = true;
    }

    /// <summary>
    /// The new instance is started before the old one is stopped, so the valid slot flips each
    /// call: 1 to 2, then 2 to 1.
    /// </summary>
    public void ChangeMusic(MusicPiece newMusic)                                                                //the music rotates between two event instances: the new one is started, the old one is stopped and cleared.
    {

        if (musicEventInstance1.isValid())
        {
            InitializeMusicInstance(out musicEventInstance2, newMusic.musicName);
            ReleaseMusicInstance(ref musicEventInstance1);
            currentMusic = newMusic;
        }

        else if (musicEventInstance2.isValid())
        {
            InitializeMusicInstance(out musicEventInstance1, newMusic.musicName);
            ReleaseMusicInstance(ref musicEventInstance2);
            currentMusic = newMusic;
        }
        else
        {
            // Reached only when both handles are cleared, for example after
            // StopAndReleaseMusicInstances; the new music starts in the first slot.
            InitializeMusicInstance(out musicEventInstance1, newMusic.musicName);
            currentMusic = newMusic;
        }

    }

    // This is another method, playing different pieces of music together made by multiple audio sample players. In this case you communicate with the single events created in the music composition
    public void ChangeMusicParameter(string parameterName, float parameterValue)
    {

        // Only one slot is valid after a swap, so the parameter goes to whichever instance is
        // currently playing.
        if (musicEventInstance1.isValid())
        {
            musicEventInstance1.setParameterValue(parameterName, parameterValue);
        }

        else if (musicEventInstance2.isValid())
        {
            musicEventInstance2.setParameterValue(parameterName, parameterValue);
        }
        else
        {
            Debug.LogError("Music Instantiation Error");
        }

    }


    void InitializeMusicInstance(out FMOD.Studio.EventInstance eventInstance, string eventName)
    {
        eventInstance = RuntimeManager.CreateInstance(eventName);
        eventInstance.start();
    }

    void ReleaseMusicInstance(ref FMOD.Studio.EventInstance eventInstance)
    {
        eventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        eventInstance.release();
        // Clearing the handle makes isValid false, which is what ChangeMusic and
        // ChangeMusicParameter use to pick the active slot.
        eventInstance.clearHandle();
    }

    public void StopMusic()
    {
        musicEventInstance1.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        musicEventInstance2.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    public void StopAndReleaseMusicInstances()
    { //Used when leaving back to the main menu
        // After this both handles are cleared, so the next ChangeMusic starts a new instance.
        bus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        musicEventInstance1.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        musicEventInstance2.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        if (musicEventInstance1.isValid())
        {
            musicEventInstance1.release();
            musicEventInstance1.clearHandle();
        }

        if (musicEventInstance2.isValid())
        {
            musicEventInstance2.release();
            musicEventInstance2.clearHandle();
        }
    }

    void CalculateLife(out float playerLife, out float enemyLife)
    {
        playerLife = DataDrivenAudio.CurrentDataDrivenAudio.HpHealerP1 + DataDrivenAudio.CurrentDataDrivenAudio.HpMysticP1 + DataDrivenAudio.CurrentDataDrivenAudio.HpSoldierP1 + DataDrivenAudio.CurrentDataDrivenAudio.HpTricksterP1;
        enemyLife = DataDrivenAudio.CurrentDataDrivenAudio.HpHealerEnemy + DataDrivenAudio.CurrentDataDrivenAudio.HpMysticEnemy + DataDrivenAudio.CurrentDataDrivenAudio.HpSoldierEnemy + DataDrivenAudio.CurrentDataDrivenAudio.HpTricksterEnemy;
    }

    /// <summary>
    /// Checks run from the lowest threshold up, so for example 65 gives tier 2 and 40 gives tier 3;
    /// anything over 100 logs an error and falls back to tier 1.
    /// </summary>
    int CalculateMusicTier(float percLife)         //There are three thresholds (TIER1,TIER2,TIER3) for the percentage of life remaining on the team, it assigns a tier from 0 (full life) to 3
    {


        int musicTier;

        if (percLife >= 100)
        {
            musicTier = 0;
        }
        else if (percLife <= TIER3)
        {
            musicTier = 3;
        }
        else if (percLife <= TIER2)
        {
            musicTier = 2;
        }
        else if (percLife <= TIER1)
        {
            musicTier = 1;
        }
        else
        {
            musicTier = 1;
            Debug.LogError("life calculation error: " + percLife);
        }

        return musicTier;

    }

    int CalculateMusicHorizontalSequence()
    {

        // Returns 0 until the starting totals are known, which also avoids dividing by zero.
        if (startingTotalPlayerLife == 0 || startingTotalEnemyLife == 0)
        {
            return 0;
        }

        percPlayerTotalLife = (playerTotalLife / startingTotalPlayerLife) * 100;
        percEnemyTotalLife = (enemyTotalLife / startingTotalEnemyLife) * 100;
        print("percPlayerLife: " + percPlayerTotalLife + "|| percEmenyLife: " + percEnemyTotalLife);

        playerMusicTier = CalculateMusicTier(percPlayerTotalLife);
        enemyMusicTier = CalculateMusicTier(percEnemyTotalLife);
        Debug.LogFormat("<color=red>MusicTier:</color> {0}", playerMusicTier + "" + enemyMusicTier);

        // Packs both tiers into two digits, player tens and enemy units: player tier 2 with enemy
        // tier 3 gives 23.
        musicTier = playerMusicTier * 10 + enemyMusicTier;

        // A result of 1 or 10 means one team is still at full health, so it is raised to 11 and
        // treated like both teams in tier 1.
        if (musicTier == 1 || musicTier == 10)
        {
            musicTier = 11;
        }

        return musicTier;
    }

    public void UpdateBattleMusic()
    {
        CalculateLife(out playerTotalLife, out enemyTotalLife);

        // Health is read fresh on every call, so this should run after each change to team health.
        ChangeMusicParameter("DPC_MusicHorizontalSequence", CalculateMusicHorizontalSequence());
    }



}
