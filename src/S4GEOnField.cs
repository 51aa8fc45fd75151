using UnityEngine;

[System.Serializable]
public class S4GEOnField
{
    public ShardsType St;
    public int Level;
    public float Power;
    public float Defence;
    public float Spirit;
    public float Intelligence;
    public int PowerFactor;
    public int DefenceFactor;
    public int SpiritFactor;
    public int IntelligenceFactor;
    public Vector2 HexPos;
    /// <summary>
    /// When set, the shard is given a random free cell, which is written to HexPos.
    /// </summary>
    public bool RandomPos;
}
