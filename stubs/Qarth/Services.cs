// Stand-in for the Qarth framework's services: events, the object pool, audio, resources, logs,
// tables, floating messages, number and time formats, and MonoBehaviour/Transform extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Qarth
{
    public class EventSystem : TSingleton<EventSystem>
    {
        public delegate void OnEvent(int key, params object[] param);

        private readonly Dictionary<Enum, OnEvent> m_Handlers = new Dictionary<Enum, OnEvent>();

        public void Register(Enum key, OnEvent handler)
        {
            m_Handlers[key] = m_Handlers.TryGetValue(key, out var h) ? h + handler : handler;
        }

        public void UnRegister(Enum key, OnEvent handler)
        {
            if (m_Handlers.TryGetValue(key, out var h)) m_Handlers[key] = h - handler;
        }

        public void Send(Enum key, params object[] param)
        {
            if (m_Handlers.TryGetValue(key, out var h)) h?.Invoke(Convert.ToInt32(key), param);
        }
    }

    /// <summary>Reuses a recycled object of the name asked for, else builds that prefab.</summary>
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        private readonly List<GameObject> m_Recycled = new List<GameObject>();

        public GameObject Allocate(string name)
        {
            var go = m_Recycled.FirstOrDefault(g => g != null && g.name == name);
            if (go == null) return Instantiate(Resources.Load<GameObject>("Prefabs/" + name));
            m_Recycled.Remove(go);
            go.SetActive(true);
            return go;
        }

        public void Recycle(GameObject go)
        {
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            if (!m_Recycled.Contains(go)) m_Recycled.Add(go);
        }
    }

    /// <summary>Prints what plays while it is enabled; the settings are kept in PlayerPrefs.</summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        public bool isMusicEnable
        {
            get => PlayerPrefs.GetInt("music_enable", 1) == 1;
            set => PlayerPrefs.SetInt("music_enable", value ? 1 : 0);
        }

        public bool isSoundEnable
        {
            get => PlayerPrefs.GetInt("sound_enable", 1) == 1;
            set => PlayerPrefs.SetInt("sound_enable", value ? 1 : 0);
        }

        public void PlaySound(string name)
        {
            if (isSoundEnable) Console.WriteLine("[sound] " + name);
        }

        public void PlayBg(string name)
        {
            if (isMusicEnable) Console.WriteLine("[music] " + name);
        }
    }

    public static class SoundButton
    {
        public static string defaultClickSound = "effect_click";
    }

    /// <summary>Sprites are placeholders named after the sprite asked for.</summary>
    public class ResLoader
    {
        public static ResLoader Allocate() => new ResLoader();

        public Sprite LoadSprite(string atlasName, string spriteName) => new Sprite(spriteName);
    }

    public static class Log
    {
        public static void w(object msg) => Console.WriteLine(msg);

        public static void e(object msg) => Console.WriteLine("[error] " + msg);
    }

    public static class RandomHelper
    {
        public static int Range(int min, int max) => UnityEngine.Random.Range(min, max);

        public static float Range(float min, float max) => UnityEngine.Random.Range(min, max);
    }

    /// <summary>Rows of Resources/Config/NAME.txt: tab-separated, a header line of column names.</summary>
    public static class TDTableReader
    {
        public static List<Dictionary<string, string>> Read(string name)
        {
            var lines = Resources.Load<TextAsset>("Config/" + name).text.Split('\n')
                .Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
            var header = lines[0].Split('\t');
            return lines.Skip(1).Select(l => l.Split('\t'))
                .Select(cells => header.Select((h, i) => (h, cell: i < cells.Length ? cells[i] : ""))
                .ToDictionary(p => p.h, p => p.cell)).ToList();
        }
    }

    public static class TDLanguageTable
    {
        private static Dictionary<string, string> s_Texts;

        public static string Get(string key)
        {
            s_Texts ??= TDTableReader.Read("Language").ToDictionary(r => r["key"], r => r["text"]);
            return s_Texts.TryGetValue(key, out var text) ? text : key;
        }
    }

    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg) => Console.WriteLine("[msg] " + msg);
    }

    public static class BigIntHelper
    {
        /// <summary>Digits grouped from the right: ("2000", 3) gives "2,000".</summary>
        public static string Convert2CurrencyFormat(string number, int group)
        {
            var sb = new StringBuilder(number);
            for (int i = number.Length - group; i > 0; i -= group) sb.Insert(i, ',');
            return sb.ToString();
        }
    }

    public static class DateFormatHelper
    {
        public static string FormatRemainTime(long seconds)
        {
            var time = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return $"{(int)time.TotalHours:00}:{time.Minutes:00}:{time.Seconds:00}";
        }
    }

    public static class MonoExtensions
    {
        public static Coroutine CallWithDelay(this MonoBehaviour mb, Action action, float delay)
        {
            return mb.StartCoroutine(Delay(action, delay));
        }

        private static IEnumerator Delay(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        public static void SetLocalX(this Transform t, float x)
        {
            var p = t.localPosition;
            p.x = x;
            t.localPosition = p;
        }
    }
}
