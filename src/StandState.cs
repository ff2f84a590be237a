/*
 * Standing state that waits a random time drawn by Random.Range over its two constants, then
 * pushes an idle animation onto the manager. The wait is drawn again on begin and on every resume,
 * so coming back from idle restarts the countdown.
 */
using System;
using UnityEngine;
using GameFramework;

public class StandState:UnitState
{
    const float minDuration = 30.0f;
    const float maxDuration = 10.0f;
    private float remainTime;


    //-----------------------------------
    public StandState(string name, UnitTB unit, int id, UnitStateManager man)
    : base(name, unit, id, man)
    {
          
    }

    //-----------------------------------
    public override void begin()
    {
        base.begin();
        remainTime = randomToIdleState();
    }

    public override void update()
    {
        base.update();
        if(isPlaying)
        {
            remainTime -= Time.deltaTime;
            // Pushing idle suspends this state until idle pops.
            if(remainTime<=0.0f)// 時間到轉入浪漫逼逼站立模式
            {
               manager.pushIdle();
            }
        }
    }

    float randomToIdleState()
    {
        return UnityEngine.Random.Range(minDuration, maxDuration);
    }

    public override void resume()
    {
        base.resume();
        remainTime = randomToIdleState(); 
    }
}
