/*
 * Runs named callbacks on a timer that the caller drives. Each update reads the clock once and
 * passes that time to every Schedule. A schedule fires on the first update after its delay has
 * passed, then whenever at least intervalSec seconds have passed since it last fired. Finite
 * schedules are removed in the update where they reach their count. UNLIMITED_TIME ones stay until
 * removeSchedule is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TimeScheduleSystem
{
    public static int UNLIMITED_TIME = -1;
    public delegate void UpdateScheduleDelegate(string scheName, long intervalSec, int currentTimes);

    Dictionary<string, Schedule> schedules;

    public TimeScheduleSystem()
    {
        this.schedules = new Dictionary<string, Schedule>();
    }


    /// <summary>
    /// If the name is already in use, the call is logged and the new schedule is ignored, so the
    /// existing one keeps running.
    /// </summary>
    public void addSchedule(string name, long intervalSec, long delayTime, int times, UpdateScheduleDelegate updateScheduleHandler)
    {
        if (!this.schedules.ContainsKey(name))
        {
            Schedule schedule = new Schedule(name, intervalSec, delayTime, times, updateScheduleHandler);
            this.schedules.Add(name, schedule);
        }
        else
        {
            Debug.Log("Schedule has duplicate name " + name);
        }
    }

    public void removeSchedule(string name)
    {
        if (this.schedules.ContainsKey(name))
        {
            this.schedules.Remove(name);
        }
    }

    public void update()
    {
        // Finished names are collected first and removed after the loop, and the loop walks a copy,
        // because a Dictionary cannot be changed while it is being enumerated and a callback may add
        // or remove schedules. One that a callback removed does not run again.
        List<string> removeSchedules = new List<string>();
        DateTime nowTime = DateTime.Now;

        foreach (Schedule schedule in new List<Schedule>(this.schedules.Values))
        {
            if (!this.schedules.ContainsValue(schedule))
            {
                continue;
            }

            schedule.run(nowTime);

            if (schedule.isFinishSchedule())
            {
                removeSchedules.Add(schedule.name);
            }
        }

        //完成的schedule 从list删除
        foreach (string schName in removeSchedules)
        {
            if (this.schedules.ContainsKey(schName))
            {
                this.schedules.Remove(schName);
            }
        }
    }

    class Schedule
    {
        /// <summary>
        /// A DateTime tick is 100 ns, so this many ticks make one second; it turns the second-based
        /// settings into tick counts.
        /// </summary>
        const long ONE_SECOND_TOTAL_TICKS = 10000000;
        long intervalSec;   //执行的时间间隔
        long delayTimeSec;  //延时时间
        DateTime startTime; //schedule开始时间
        int totalTimes;     //执行总次数
        int currentTimes;    //当前执行的总次数
        DateTime lastTime;   //lastTime上一次schedule执行的时间
        UpdateScheduleDelegate updateScheduleHandler;  //回调方法

        public string name
        {
            get;
            private set;
        }


        public Schedule(string name, long intervalSec, long delayTimeSec, int times, UpdateScheduleDelegate updateScheduleHandler)
        {
            this.name = name;
            this.intervalSec = intervalSec;
            this.totalTimes = times;
            this.delayTimeSec = delayTimeSec;
            this.updateScheduleHandler = updateScheduleHandler;
            // The delay counts from construction, which happens inside addSchedule, not from the
            // first update.
            this.startTime = DateTime.Now;
            this.lastTime = this.startTime;

        }

        /// <summary>
        /// 外部调用update的入口
        /// </summary>
        /// <param name="nowTime"></param>
        public void run(DateTime nowTime)
        {
            // Example with delay 3, interval 2, times 2: updates in the first 3 s do nothing. The
            // first update after that fires with currentTimes 1. The first update at least 2 s
            // later fires with 2, and the schedule then counts as finished.
            if (nowTime.Ticks < this.startTime.Ticks + (this.delayTimeSec * ONE_SECOND_TOTAL_TICKS))
            {
                return;
            }

            if ((this.totalTimes != TimeScheduleSystem.UNLIMITED_TIME) && (this.currentTimes > this.totalTimes))
            {
                return;
            }

            //执行第一次或时间间隔到了执行
            if (this.currentTimes == 0 || nowTime.Ticks - this.lastTime.Ticks >= this.intervalSec * ONE_SECOND_TOTAL_TICKS)
            {
                this.currentTimes++;
                // lastTime takes the update's time, not the due time, so a late frame pushes every
                // later firing back.
                this.lastTime = nowTime;

                if (this.updateScheduleHandler != null)
                {
                    this.updateScheduleHandler(this.name, this.intervalSec, this.currentTimes);
                }
            }
        }

        public bool isFinishSchedule()
        {
            return this.currentTimes == this.totalTimes;
        }
    }
}
