/*
 * Mirrors three inspector sliders into MusicManager's tier values, sending a value only in the
 * frame it changes rather than every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using FMOD;
using FMODUnity;
using FMOD.Studio;

public class AudioController : MonoBehaviour
{
    // Makes an editor slider for tier
    [Range(0, 100)]
    public float Tier_01 = 100;
    /// <summary>
    /// Each offset field holds the last value sent; starting them equal to the defaults means
    /// nothing is sent until a slider moves.
    /// </summary>
    float Tier_01_offset = 100;
    [Range(0, 100)]
    public float Tier_02 = 80;
    float Tier_02_offset = 80;
    [Range(0, 100)]
    public float Tier_03 = 50;
    float Tier_03_offset = 50;

    // Update is called once per frame
    void Update()
    {
        if(Tier_01 != Tier_01_offset)
        {
            Tier_01_offset = Tier_01;
            MusicManager.instance.TIER1 = Tier_01;
        }
        if(Tier_02 != Tier_02_offset)
        {
            Tier_02_offset = Tier_02;
            MusicManager.instance.TIER2 = Tier_02;
        }
        if(Tier_03 != Tier_03_offset)
        {
            Tier_03_offset = Tier_03;
            MusicManager.instance.TIER3 = Tier_03;
        }
    }
}
