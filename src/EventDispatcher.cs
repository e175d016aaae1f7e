/*
 * Keeps a map from event-type strings to lists of callbacks. Listeners are appended per type,
 * duplicates included, and removal takes out the first matching entry. Dispatching builds a single
 * GameEvent that carries two typed values and hands that same object to every listener registered
 * for the type. Dispatching a type that has no list returns without creating an event.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 简单的事件派发器：按事件类型保存监听
/// </summary>
public class EventDispatcher
{
    private Dictionary<string, List<Action<GameEvent>>> listenerDict = new Dictionary<string, List<Action<GameEvent>>>();

    /// <summary>
    /// 添加监听
    /// </summary>
    public void AddEventListener(string type, Action<GameEvent> listener)
    {
        List<Action<GameEvent>> listeners;
        if (!listenerDict.TryGetValue(type, out listeners))
        {
            listeners = new List<Action<GameEvent>>();
            // Lists are created on first registration and stay in the dictionary even after
            // removals empty them.
            listenerDict.Add(type, listeners);
        }
        listeners.Add(listener);
    }

    /// <summary>
    /// 移除监听，没有注册过的监听忽略
    /// </summary>
    public void RemoveEventListener(string type, Action<GameEvent> listener)
    {
        List<Action<GameEvent>> listeners;
        if (listenerDict.TryGetValue(type, out listeners))
        {
            listeners.Remove(listener);
        }
    }

    /// <summary>
    /// 派发带两个数据的事件给该类型的每个监听
    /// </summary>
    public void DispatchEventWith<T, U>(string type, T first, U second)
    {
        List<Action<GameEvent>> listeners;
        if (!listenerDict.TryGetValue(type, out listeners))
        {
            return;
        }

        GameEvent<T, U> gameEvent = new GameEvent<T, U>(type, first, second);

        // 复制一份，监听在回调中增删也不影响本次派发
        Action<GameEvent>[] temp = listeners.ToArray();
        for (int i = 0; i < temp.Length; i++)
        {
            // If a listener throws, the loop stops and the remaining listeners for this dispatch
            // are not called.
            temp[i](gameEvent);
        }
    }
}
