/*
 * Holds a stage's saved difficulty states and switches a difficulty button's images to match a
 * given state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfoSave
{
    public string Name;
    public int WaveScore;
    public WorldMapButtonState Easy;
    public WorldMapButtonState Hard;
    public WorldMapButtonState Waves;
}
public class WorldMapButtonScript : MonoBehaviour
{
    public Image Off;
    public Image On;
    public Image Selected;
    public WorldMapButtonState Offset;

    public void SetButton(WorldMapButtonState wmbs)
    {
        // When Offset is on, On stays lit whatever state is passed.
        On.enabled = (wmbs >= WorldMapButtonState.on) || Offset == WorldMapButtonState.on ? true : false;
        Selected.enabled = wmbs == WorldMapButtonState.Selected ? true : false;
    }
}
