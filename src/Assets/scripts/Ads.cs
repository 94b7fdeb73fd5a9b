/*
 * Shows Unity Ads: interstitials paced by a call count, and a rewarded video whose result decides
 * whether Manager doubles the run's coins and which message the AdText object shows.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Ads : MonoBehaviour
{
    [SerializeField] private GameObject AdText;
    [SerializeField] private GameObject AdButton;
    /// <summary>
    /// Static, so the count survives scene reloads. Starting at 2, the first call only raises it to
    /// 3, the second shows an ad and leaves it at 1, and after that every third call shows one.
    /// </summary>
    private static int adtrys = 2;


    public void ShowAd()
    {
        if (adtrys >= 3)
        {
            Advertisement.Show();
            adtrys = 0;
        }
        adtrys++;
    }

    public void ShowRewardedAd()
    {
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show("rewardedVideo", options);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:              
                GetComponent<Manager>().Doublecoins();
                AdText.GetComponent<Text>().text = "Your collected coins were doubled!";
                break;
            case ShowResult.Skipped:
                AdText.GetComponent<Text>().text = "The ad was skipped before reaching the end, no reward :_-(";
                break;
            case ShowResult.Failed:
                AdText.GetComponent<Text>().text = "The ad failed to be shown, no reward - maybe retry later";
                break;
        }
        // Runs for every result, so the reward button is hidden after a single try whatever the
        // outcome.
        AdText.SetActive(true);
        AdButton.SetActive(false);
    }
}
