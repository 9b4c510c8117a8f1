// Stand-in for the Qarth framework's singletons and Timer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Qarth
{
    /// <summary>A plain singleton, made on first use.</summary>
    public class TSingleton<T> where T : class, new()
    {
        private static T s_Instance;

        static TSingleton()
        {
            Engine.onReset += () => s_Instance = null;
        }

        public static T S => s_Instance ??= new T();
    }

    public class MonoSingleton : MonoBehaviour
    {
        public static bool isApplicationQuit => Engine.isQuitting;
    }

    /// <summary>The live instance, else one built from the prefab named after T, else a new object with T.</summary>
    public class TMonoSingleton<T> : MonoSingleton where T : TMonoSingleton<T>
    {
        private static T s_Instance;

        public static T S
        {
            get
            {
                if (s_Instance == null) s_Instance = FindObjectOfType<T>();
                if (s_Instance == null)
                {
                    var prefab = Resources.Load<GameObject>("Prefabs/" + typeof(T).Name);
                    s_Instance = prefab != null ? Instantiate(prefab).GetComponent<T>() : new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_Instance;
            }
        }
    }

    /// <summary>Calls back after an interval, count times; ids start at 1.</summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class Item
        {
            public int id;
            public Action<int> callback;
            public float interval;
            public int count;
            public int tick;
            public double next;
        }

        private readonly List<Item> m_Items = new List<Item>();
        private int m_NextId = 1;

        public int Post2Scale(Action<int> callback, float interval, int count = 1)
        {
            var item = new Item { id = m_NextId++, callback = callback, interval = interval, count = count, next = Time.timeAsDouble + interval };
            m_Items.Add(item);
            return item.id;
        }

        /// <summary>Unscaled time: the same as game time here, which is never scaled.</summary>
        public int Post2Really(Action<int> callback, float interval, int count = 1) => Post2Scale(callback, interval, count);

        public void Cancel(int id) => m_Items.RemoveAll(i => i.id == id);

        private void Update()
        {
            foreach (var item in m_Items.ToList())
            {
                while (m_Items.Contains(item) && Time.timeAsDouble + 1e-6 >= item.next)
                {
                    item.tick++;
                    item.next += item.interval;
                    if (item.tick >= item.count) m_Items.Remove(item);
                    item.callback(item.tick);
                }
            }
        }
    }
}
