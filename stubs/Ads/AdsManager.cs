// Stand-in for the CyreLor ads SDK (an ad service, not rebuilt): no video is shown and every
// rewarded video reports back as watched.
using System;
using UnityEngine;

namespace CyreLor
{
    public interface IADS
    {
        void ShowAds(string placement, Action<bool> onComplete);
    }

    internal class NoVideoAds : IADS
    {
        public void ShowAds(string placement, Action<bool> onComplete)
        {
            Debug.Log("Ads: " + placement + " watched");
            onComplete(true);
        }
    }
}

namespace CyreLor.StaticType
{
    public static class AdsManager
    {
        private static readonly IADS ads = new NoVideoAds();

        public static T Instance<T>() where T : class => ads as T;
    }
}
