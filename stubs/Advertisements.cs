// Stand-in for the ad service (UnityEngine.Advertisements): always ready, shows nothing, reports the ad watched.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished, Skipped, Failed }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>
        /// placementId is ignored here; the ad service answers for that placement's ad.
        /// </summary>
        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement " + placementId + ": shown");
            EngineHost.NextFrame(() =>
            {
                if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
            });
        }
    }
}
