// Stand-in for the ByteDance.Union ad SDK and the Umeng analytics SDK: no ad network and no
// analytics service, no network at all. A load answers at once with an ad for its slot; showing
// prints a line; a rewarded video plays through to its listener. Analytics prints each report.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public enum AdOrientation { Vertical, Horizontal }

    public static class SDK
    {
        /// <summary>
        /// The body is empty, so no permission is ever asked for, unlike the SDK, which asks the
        /// Android user for the permissions it needs.
        /// </summary>
        public static void RequestPermissionIfNecessary() { }
        public static AdNative CreateAdNative() => new AdNative();
    }

    public sealed class AdSlot
    {
        internal string codeId;

        public sealed class Builder
        {
            readonly AdSlot slot = new AdSlot();
            public Builder SetCodeId(string codeId) { slot.codeId = codeId; return this; }
            /// <summary>
            /// These setters ignore their arguments, so only the code id reaches the slot, whereas
            /// the SDK's builder keeps each setting for the ad request.
            /// </summary>
            public Builder SetImageAcceptedSize(int width, int height) => this;
            public Builder SetSupportDeepLink(bool support) => this;
            public Builder SetOrientation(AdOrientation orientation) => this;
            public AdSlot Build() => slot;
        }
    }

    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);
        void OnFullScreenVideoCached();
        void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad);
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnRewardVideoCached();
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface IDislikeInteractionListener { }

    /// <summary>Wraps the listener for the ad's Java side.</summary>
    public sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        readonly IDislikeInteractionListener listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener)
            : base("DislikeInteractionCallback")
        {
            this.listener = listener;
        }
    }

    public sealed class AdNative
    {
        /// <summary>
        /// The listener is called before this method returns and never gets OnError, unlike the
        /// SDK, which loads over the network and answers later.
        /// </summary>
        public void LoadFullScreenVideoAd(AdSlot adSlot, IFullScreenVideoAdListener listener) =>
            listener.OnFullScreenVideoAdLoad(new FullScreenVideoAd(adSlot.codeId));

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener) =>
            listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot.codeId));
    }

    public sealed class FullScreenVideoAd
    {
        readonly string codeId;
        internal FullScreenVideoAd(string codeId) { this.codeId = codeId; }
        public void ShowFullScreenVideoAd() => Console.WriteLine("Ad: full-screen video " + codeId);
    }

    public sealed class RewardVideoAd
    {
        readonly string codeId;
        IRewardAdInteractionListener listener;
        internal RewardVideoAd(string codeId) { this.codeId = codeId; }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) => this.listener = listener;

        public void ShowRewardVideoAd()
        {
            Console.WriteLine("Ad: rewarded video " + codeId);
            listener?.OnAdShow();
            // OnRewardVerify is never called here, though the SDK calls it when a reward is
            // granted.
            listener?.OnVideoComplete();
            listener?.OnAdClose();
        }
    }

    public sealed class ExpressFullScreenVideoAd { }

    public sealed class ExpressRewardVideoAd { }
}

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>
        /// Events are printed, not sent to the Umeng service.
        /// </summary>
        public static void Event(string eventId) => Console.WriteLine("Analytics: event " + eventId);
        public static void onPause() => Console.WriteLine("Analytics: pause");
        public static void onResume() => Console.WriteLine("Analytics: resume");
        public static void onKillProcess() => Console.WriteLine("Analytics: kill");
    }
}
