// Stands in for Unity Ads (UnityEngine.Advertisements), which can't be had here: no ad is played.
// A rewarded ad ends at once as the host has set, Finished unless the player or a test says otherwise.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>How the next rewarded ad ends.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static void Show()
        {
            Console.WriteLine("ad: an ad is shown");
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = NextResult;
            NextResult = ShowResult.Finished;
            Console.WriteLine($"ad: {placementId} {result}");
            // The callback runs at once, inside Show and with NextResult, then NextResult goes
            // back to Finished; Unity Ads calls it only after the ad has played.
            showOptions.resultCallback(result);
        }
    }
}
