/*
 * Reports whether today's sign-in is still open by comparing the date saved under LastSignDate in
 * PlayerPrefs with today's local date written as yyyy-MM-dd; SignSystem holds one WeekSignState
 * for this.
 */
using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class SignSystem : TSingleton<SignSystem>
    {
        public WeekSignState weekSignState = new WeekSignState();
    }

    public class WeekSignState
    {
        private const string SIGN_DATE_SAVEKEY = "LastSignDate";

        /// <summary>True until today's sign-in is kept.</summary>
        public bool isSignAble
        {
            get { return PlayerPrefs.GetString(SIGN_DATE_SAVEKEY) != DateTime.Now.ToString("yyyy-MM-dd"); }
        }
    }
}
