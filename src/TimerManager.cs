/*
 * Each registered TimerInfo adds frame time to its elapsed value in Update and calls its target's
 * TimerUpdate each time a full second has built up, carrying the remainder over. Stopping only
 * sets a flag that freezes elapsed, and the entry stays in the list until RemoveTimerEvent.
 */
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.Manager.Interface;
using UnityEngine;

/// <summary>
/// 计时器：每个 TimerInfo 每秒调用一次其目标的 TimerUpdate，直到被停止或移除
/// </summary>
public class TimerInfo
{
    public ITimerBehaviour target;
    public bool stop;
    public float elapsed;

    public TimerInfo(ITimerBehaviour target)
    {
        this.target = target;
    }
}

public class TimerManager : Manager
{
    private const float interval = 1f;
    private readonly List<TimerInfo> timerList = new List<TimerInfo>();

    public void AddTimerEvent(TimerInfo info)
    {
        // Adding the same TimerInfo object twice has no effect.
        if (!timerList.Contains(info))
        {
            timerList.Add(info);
        }
    }

    public void StopTimerEvent(TimerInfo info)
    {
        if (info != null)
        {
            info.stop = true;
        }
    }

    public void RemoveTimerEvent(TimerInfo info)
    {
        timerList.Remove(info);
    }

    void Update()
    {
        // Iterating a copy lets a TimerUpdate add or remove timers without breaking the loop.
        foreach (TimerInfo info in timerList.ToArray())
        {
            if (info.stop)
            {
                continue;
            }
            info.elapsed += Time.deltaTime;
            if (info.elapsed >= interval)
            {
                // At most one call is made per frame. After a long frame with elapsed at 2.5, one
                // call leaves 1.5, so the next frame calls again.
                info.elapsed -= interval;
                info.target.TimerUpdate();
            }
        }
    }
}
