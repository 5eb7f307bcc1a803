/*
 * The contract the game calls for ads and events: readiness flags for each ad kind, calls that
 * show interstitial, rewarded and native ads, events of one to five string parts, and delayed
 * actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
	/// <summary>
	/// The ads and events API that the game reaches through <see cref="DordevelLocator.getPlugin"/>.
	/// </summary>
	public interface IDordevel
	{
		bool IsInterstitialLoaded { get; }
		bool IsRewardedVideoLoaded { get; }
		bool IsRewardedVideoShowing { get; }
		bool CanShowPersonalizedAds { get; }

		GameObject GetGameObject();
		void Init();
		void DisableAds();
		void ShowInterstitial();
		/// <summary>
		/// onComplete is called when the reward is granted, onClose when the video closes.
		/// </summary>
		void ShowRewardedVideoAd(Action onComplete, Action onClose);
		/// <summary>
		/// Returns the click action for the shown ad; callers must allow for null.
		/// </summary>
		Action ShowNativeOn(Image icon, Text label);

		void SendEvent(string p1);
		void SendEvent(string p1, string p2);
		void SendEvent(string p1, string p2, string p3);
		void SendEvent(string p1, string p2, string p3, string p4);
		void SendEvent(string p1, string p2, string p3, string p4, string p5);
		string GetUserIds();

		void ExecuteWithDelay(float seconds, Action action);
	}
}
