// Stand-in for the TJ ads/analytics SDK's TJ.DevKit core: the SDK GameObject (TJDK), component
// singletons (KBI<T>), ad event callbacks (EventType, CallbackInfo) and the channel manager.
// Written from the game's calls; no ad provider is registered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TJ.DevKit
{
    public static class TJDK
    {
        static GameObject go;

        /// <summary>The SDK's GameObject "TJDK", made on first use (and again if it was destroyed).</summary>
        public static GameObject GO
        {
            get
            {
                if (go == null)
                {
                    go = new GameObject("TJDK");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                }
                return go;
            }
        }

        /// <summary>The components of type T (subclasses included) on the SDK's GameObject.</summary>
        public static T[] GetComponentsWithInit<T>()
        {
            return GO.GetComponents<T>();
        }
    }

    /// <summary>A component singleton: the T on TJDK.GO, added on first use.</summary>
    public class KBI<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T inst;

        public static T instance
        {
            get
            {
                if ((UnityEngine.Object)inst == null)
                {
                    inst = TJDK.GO.GetComponent<T>();
                    if ((UnityEngine.Object)inst == null) inst = TJDK.GO.AddComponent<T>();
                }
                return inst;
            }
        }
    }

    public enum EventType
    {
        发放奖励,
        没有广告,
        曝光,
        关闭,
    }

    /// <summary>Actions per ad event, run in the order they were added.</summary>
    public class CallbackInfo
    {
        readonly Dictionary<EventType, List<Action>> map = new Dictionary<EventType, List<Action>>();

        public void Add(EventType type, Action action)
        {
            List<Action> list;
            if (!map.TryGetValue(type, out list))
            {
                list = new List<Action>();
                map[type] = list;
            }
            list.Add(action);
        }

        /// <summary>Replaces every action of that type with this one.</summary>
        public void Set(EventType type, Action action)
        {
            map[type] = new List<Action> { action };
        }

        public void Run(EventType type)
        {
            List<Action> list;
            if (!map.TryGetValue(type, out list)) return;
            // A copy: an action may Add or Set on this same object while it runs.
            foreach (Action a in list.ToArray())
            {
                if (a != null) a();
            }
        }

        public CallbackInfo Clone()
        {
            CallbackInfo c = new CallbackInfo();
            foreach (KeyValuePair<EventType, List<Action>> kv in map)
                c.map[kv.Key] = new List<Action>(kv.Value);
            return c;
        }
    }
}

namespace TJ.DevKit.APP
{
    /// <summary>The app manager; channel is the store channel the host may set (empty by default).</summary>
    public class Manager : KBI<Manager>
    {
        public string channel = "";
    }
}
