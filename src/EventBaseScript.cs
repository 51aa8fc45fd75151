/*
 * Holds an event's action name, delay, icon, integer position and hex coordinate. The
 * five-argument constructor sets them all together; the empty constructor leaves them at their
 * defaults.
 */
using UnityEngine;
using UnityEngine.UI;
public class EventBaseScript   {
    public string ActionToDo;
    public float Delay;
    public Sprite Icon;
    public int Pos;
    public Vector2 HexPos;
    public EventBaseScript()
    {

    }
    public  EventBaseScript(string TodoAction, float delay, Sprite icon, int pos, Vector2 hexpos)
    {
        ActionToDo = TodoAction;
        Delay = delay;
        Icon = icon;
        Pos = pos;
        HexPos = hexpos;
    }
}
