using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the Unity Ads banners, interstitials and rewarded ads. The result of a rewarded ad goes
/// to MenuManager.HandleShowAdResult as "Finished", "Skipped" or "Failed".
/// </summary>
public class UnityAdsApi : MonoBehaviour
{
    // Placeholder ids, set in the inspector for a real ads account.
    public string _gameId = "0000000";
    public bool _testMode = true;
    public string _interstitialPlacementId = "video";
    public string _rewardedPlacementId = "rewardedVideo";
    // Banner placements by banner number (LoadBanners' argument).
    public string[] _bannerPlacementIds = { "banner", "waitingBanner" };

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(_gameId, _testMode);
        }
    }

    /// <summary>
    /// Loads and shows the banner of that number.
    /// </summary>
    public void LoadBanners(int bannerNumber)
    {
        Initialize();
        string placementId = _bannerPlacementIds[bannerNumber];
        Advertisement.Banner.Load(placementId);
        Advertisement.Banner.Show(placementId);
    }

    public void DestroyBanner()
    {
        Advertisement.Banner.Hide(true);
    }

    public void ShowInterstitial()
    {
        if (Advertisement.IsReady(_interstitialPlacementId))
        {
            Advertisement.Show(_interstitialPlacementId, new ShowOptions());
        }
    }

    /// <summary>
    /// Shows the rewarded ad; an ad that is not ready counts as failed.
    /// </summary>
    public void StartReward()
    {
        if (Advertisement.IsReady(_rewardedPlacementId))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(_rewardedPlacementId, options);
        }
        else
        {
            HandleShowResult(ShowResult.Failed);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        MenuManager.Instance.HandleShowAdResult(result.ToString());
    }
}
