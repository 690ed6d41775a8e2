// Stand-in for the Tapdaq ad network: ads load on the next frame (a rewarded one also at start) and "show" as a printed line; no real ads.
using System;
using UnityEngine;

public class TapdaqManager : MonoBehaviour
{
    bool interstitialLoading, rewardedLoading;

    public bool IsRewardedAdLoaded { get; private set; }
    public bool IsInterstitialLoaded { get; private set; }
    public event Action RewardedAvailabilityChanged;

    // Like the network's SDK, a rewarded video is fetched at start.
    void Start()
    {
        LoadRewardedVideo();
    }

    public void LoadInterstitial()
    {
        interstitialLoading = true;
    }

    public void ShowInterstitial()
    {
        if (IsInterstitialLoaded)
        {
            IsInterstitialLoaded = false;
            Debug.Log("Ad: interstitial shown");
        }
    }

    public void LoadRewardedVideo()
    {
        rewardedLoading = true;
    }

    public void ShowRewardedVideo(Action onRewarded)
    {
        if (IsRewardedAdLoaded)
        {
            Debug.Log("Ad: rewarded video shown");
            SetRewarded(false);
            onRewarded?.Invoke();
        }
    }

    void Update()
    {
        if (interstitialLoading)
        {
            interstitialLoading = false;
            IsInterstitialLoaded = true;
        }
        if (rewardedLoading)
        {
            rewardedLoading = false;
            SetRewarded(true);
        }
    }

    void SetRewarded(bool loaded)
    {
        if (IsRewardedAdLoaded != loaded)
        {
            IsRewardedAdLoaded = loaded;
            RewardedAvailabilityChanged?.Invoke();
        }
    }
}

public class TapdaqListener : MonoBehaviour
{
    public static TapdaqListener instance;

    void Awake()
    {
        instance = this;
    }

    public void GameStateChanged()
    {
    }
}
