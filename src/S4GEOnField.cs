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
    /// When set, HexPos is presumably not used; the shard's place is picked at random.
    /// </summary>
    public bool RandomPos;
}
