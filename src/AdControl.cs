/*
 * Loads and immediately plays full-screen and rewarded video ads through the ad SDK, and raises a
 * reward event when a rewarded video finishes. Start builds the ad client and the settings for
 * both ad slots. ShowFullScreenVideoAd and ShowRewardVideoAd only request a load, with this object
 * as the listener, and the SDK's load callbacks then start playback. Rewarded ads send their
 * interaction callbacks back here, so OnVideoComplete runs the actions collected by
 * AddRewardAction.
 */
using UnityEngine;
using ByteDance.Union;
using UnityEngine.Events;

public class AdControl : MonoBehaviour, IFullScreenVideoAdListener, IRewardVideoAdListener, IRewardAdInteractionListener
{
    AdNative adNative;
    AdSlot fullScreenVideoAdSlot;
    AdSlot rewardVideoAdSlot;

    /// <summary>
    /// Listeners added through AddRewardAction accumulate, and nothing in this class removes them,
    /// so each one runs on every completed rewarded video.
    /// </summary>
    UnityEvent rewardEvent = new UnityEvent();

    void Start()
    {
	    SDK.RequestPermissionIfNecessary();
	    adNative = SDK.CreateAdNative();

        fullScreenVideoAdSlot = new AdSlot.Builder()
            .SetCodeId("YOUR_FULLSCREEN_VIDEO_CODE_ID")
            .SetImageAcceptedSize(Screen.width, Screen.height)
            .SetSupportDeepLink(true)
            .SetOrientation(AdOrientation.Vertical)
            .Build();

        rewardVideoAdSlot = new AdSlot.Builder()
            .SetCodeId("YOUR_REWARD_VIDEO_CODE_ID")
            .SetImageAcceptedSize(Screen.width, Screen.height)
            .SetSupportDeepLink(true)
            .SetOrientation(AdOrientation.Vertical)
            .Build();
    }


    void Update()
    {
        
    }



    #region 必须实现的接口
    public void OnError(int code, string message)
    {
    }

    public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
    {
        ad.ShowFullScreenVideoAd();
    }

    public void OnFullScreenVideoCached()
    {
    }

    public void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad)
    {
    }

    public void OnRewardVideoAdLoad(RewardVideoAd ad)
    {
        // Registering this object before showing is what makes OnVideoComplete fire for rewarded
        // videos; the full-screen path registers no interaction listener.
        ad.SetRewardAdInteractionListener(this);
        ad.ShowRewardVideoAd();
    }

    public void OnRewardVideoCached()
    {
    }

    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
    {
    }

    public void OnAdShow()
    {
    }

    public void OnAdVideoBarClick()
    {
    }

    public void OnAdClose()
    {
    }

    public void OnVideoComplete()
    {
        if (rewardEvent != null)
        {
            rewardEvent.Invoke();
        }
    }

    public void OnVideoError()
    {
    }

    public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
    {
    }
    #endregion


    public void ShowFullScreenVideoAd()
    {
        // Does nothing when called before Start has created adNative.
        if (adNative != null)
        {
            adNative.LoadFullScreenVideoAd(fullScreenVideoAdSlot, this);
        }
    }


    public void ShowRewardVideoAd()
    {
        if (adNative != null)
        {
            adNative.LoadRewardVideoAd(rewardVideoAdSlot, this);
        }
    }


    public void AddRewardAction(UnityAction rewardAction)
    {
        if (rewardEvent != null)
        {
            rewardEvent.AddListener(rewardAction);
        }
    }

}
