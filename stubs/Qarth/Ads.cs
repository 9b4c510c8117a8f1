// Stand-ins for the ad, analytics and Facebook services, which are not rebuilt here. An ad is
// ready unless GAME_NO_ADS is set or a test says otherwise; a shown ad prints "[ad] placement tag"
// and reports a shown, rewarded view. Facebook is never logged in.
using System;
using UnityEngine;

namespace Qarth
{
    public class AdInterface
    {
        public bool isAdReady { get; internal set; }
    }

    public class AdsMgr : TSingleton<AdsMgr>
    {
        public bool adReady = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_NO_ADS"));
        public bool adRewarded = true;

        public AdInterface GetAdInterface(string name) => new AdInterface { isAdReady = adReady };
    }

    public class AdDisplayer
    {
        private string m_PlacementID;
        private Action<bool, bool, string> m_OnResult;

        public static AdDisplayer Builder() => new AdDisplayer();

        public AdDisplayer SetPlacementID(string id)
        {
            m_PlacementID = id;
            return this;
        }

        public AdDisplayer SetOnAdShowResultCallback(Action<bool, bool, string> onResult)
        {
            m_OnResult = onResult;
            return this;
        }

        public AdDisplayer SetForceShow(bool force) => this;

        public void Show(string tag)
        {
            Console.WriteLine($"[ad] {m_PlacementID} {tag}");
            bool rewarded = AdsMgr.S.adRewarded;
            m_OnResult?.Invoke(rewarded, rewarded, tag);
        }
    }

    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string name, string value) => Console.WriteLine($"[analytics] {name} {value}");
    }

    public class FacebookUserInfo
    {
        public string userName;
    }

    public class FacebookSocialAdapter : TSingleton<FacebookSocialAdapter>
    {
        public bool isLoggedIn => false;
        public FacebookUserInfo selfUserInfo => null;
    }

    public class FBPhotoView : MonoBehaviour
    {
        public FacebookUserInfo userBase { get; set; }
    }
}
