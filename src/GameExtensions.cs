using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>Timestamps are Unix seconds kept as strings.</summary>
    public static class GameExtensions
    {
        public static string GetTimeStamp()
        {
            return GetTimeStamp(DateTime.Now);
        }

        public static string GetTimeStamp(DateTime time)
        {
            return new DateTimeOffset(time).ToUnixTimeSeconds().ToString();
        }

        public static string GetTimeStampAfterSec(string timeStamp, int sec)
        {
            return (long.Parse(timeStamp) + sec).ToString();
        }

        /// <summary>Seconds from now until the stamp; below 0 once it has passed.</summary>
        public static long GetLeftFromTimestamp(this string timeStamp)
        {
            return long.Parse(timeStamp) - long.Parse(GetTimeStamp());
        }

        /// <summary>Seconds from the stamp until now.</summary>
        public static long GetSecFromTimestamps(string timeStamp)
        {
            return long.Parse(GetTimeStamp()) - long.Parse(timeStamp);
        }

        public static Sprite FindSprite(ResLoader loader, string atlasName, string spriteName)
        {
            return loader.LoadSprite(atlasName, spriteName);
        }
    }
}
