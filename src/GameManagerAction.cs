/*
 * Holds one actor, either a CharacterBase or a SAGEScript, with an event object, its queued
 * character actions and the grid points it may walk to. Each constructor fills only its own fields
 * and leaves the other references null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManagerAction
{
    public CharacterBase CB;
    public EventBaseScript EventBase;
    public SAGEScript S4GE;
    public List<CharacterAction> _action = new List<CharacterAction>();
    public List<Vector2> WalkArea = new List<Vector2>();

    public GameManagerAction() { }

    public GameManagerAction(SAGEScript S4GEParent, EventBaseScript eventBase)
    {
        S4GE = S4GEParent;
        this.EventBase = eventBase;
    }

    public GameManagerAction(CharacterBase cb, EventBaseScript eventBase)
    {
        CB = cb;
        this.EventBase = eventBase;
    }

    public GameManagerAction(CharacterBase cb, List<CharacterAction> actions, List<Vector2> walkArea)
    {
        CB = cb;
        this.action = actions;
        WalkArea = walkArea;
    }

    /// <summary>
    /// Wraps _action without copying, so setting it, as the third constructor does, swaps in the
    /// caller's list.
    /// </summary>
    public List<CharacterAction> action
    {
        get { return _action; }
        set { _action = value; }
    }
}
