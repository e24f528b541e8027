using System.Collections.Generic;
using UnityEngine;
using System;


public class Broadcaster : Singleton<Broadcaster>
{
    public interface IListener
    {
        void Receive(Notification message);
    }

    public List<IListener> Listeners = new List<IListener>();

    /// <summary>
    ///  添加订阅者  支持热拔插
    /// </summary>
    /// <param name="receiver"></param>
    public void AddListener(IListener receiver)
    {
        // The Contains check keeps each listener registered once, so one Notify never calls it
        // twice.
        if (!Listeners.Contains(receiver))
        {
            Listeners.Add(receiver);
        }
    }

    /// <summary>
    ///  移除订阅者  支持热拔插
    /// </summary>
    /// <param name="receiver"></param>
    public void RemoveListener(IListener receiver)
    {
        if (Listeners.Contains(receiver))
        {
            Listeners.Remove(receiver);
        }
    }

    /// <summary>
    /// 清空订阅者
    /// </summary>
    public void ClearListeners()
    {
        Listeners.Clear();
    }

    public void Notify(Notification message)
    {
        // Count is re-read on every pass, so listeners added during Notify are called too; null
        // entries are skipped. A listener that removes itself (or an earlier one) shifts the list
        // down, so the same index is read again.
        for (int i = 0; i < Listeners.Count; i++)
        {
            var listener = Listeners[i];
            if (listener != null)
            {
                listener.Receive(message);
                if (i < Listeners.Count && Listeners[i] != listener) i--;
            }
        }
    }

}
