/*
 * Base state for a unit's animation state machine, driven by a UnitStateManager. begin plays the
 * unit's act by name when one is set, otherwise by ID, and stores the returned duration. resume
 * replays the act. A state stays until popped, unless autoPopState gives it a lifetime; update
 * then counts that lifetime down while the state is playing and pops the state when it runs out.
 */
using System;
using UnityEngine;
using GameFramework;

public abstract class UnitState:GameState
{
    public UnitTB owner;
    protected int actID;
    protected float actDuration;
    /// <summary>
    /// Infinity means the state never pops itself.
    /// </summary>
    private float livetime = float.PositiveInfinity;
    protected UnitStateManager manager; 

    public string actName;
    //------------------------------------

    public UnitState(String name,UnitTB unit,int id,UnitStateManager man)
    : base(name)
    {
        owner = unit;
        actID = id;
        manager = man;
    }

    public void autoPopState(float time)
    {
        livetime = time;
    }

    //-----------------------------------
    public override void begin()
    {
        if(String.IsNullOrEmpty(actName))
        {
            actDuration = owner.playActData(actID);
        }
        else
        {
            actDuration = owner.playActData(actName);
        }
    }
    public override void end() { }
    public override void suspend() { }
    public override void resume()
    {
        if(!String.IsNullOrEmpty(actName))
        {
            actDuration = owner.playActData(actName);
        }
        else if(actID>0)
        {
            actDuration = owner.playActData(actID);
        }
    }
    public override void onGUI() { }
    public override void update()
    {
        if (!isPlaying)return;
        if(float.IsPositiveInfinity(livetime))return;
        livetime -= Time.deltaTime;
        if (livetime <= 0.0f)
        {
            manager.popState();
        }
    }

    //--------------------------
    public void setActID(int act)
    {
        // The two setters exclude each other: setting an ID clears the name, and setting a name
        // sets the ID to -1.
        actID = act;
        actName = string.Empty;
    }

    public void setActName(string name)
    {
        actName = name;
        actID = -1;
    }

    public float getDuration()
    {
        return actDuration;
    }
}
