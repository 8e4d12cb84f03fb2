/*
 * Wraps Google Mobile Ads interstitials and rewarded videos behind the manager interface that
 * AdsManager drives. The SDK handlers only log or set flags, and ManagerUpdate turns those flags
 * into Notifications events on a later update. InitAdMobManager must run first: it stores the
 * config, initializes the SDK with the app ID and starts loading an interstitial. The rewarded
 * video is loaded only on LoadRewardedAd, which subscribes its handlers the first time it is
 * called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;


namespace Alrafen.Ads {

	public class AdMobProvider : Manager, IAdProvider {

		private string appID = string.Empty;
		/// <summary>
		/// Index 0 is always used for the interstitial, and the rewarded placement is picked by
		/// rewardedAd.
		/// </summary>
		private string[] placementIDs;
		/// <summary>
		/// Index into placementIDs of the placement used for rewarded videos.
		/// </summary>
		private int rewardedAd;
		private RewardBasedVideoAd rewardBasedVideo;
		private InterstitialAd interstitial;

		private Dictionary<string, bool> placements;

		/// <summary>
		/// These four flags are set by the ad handlers and are read and cleared only in
		/// ManagerUpdate.
		/// </summary>
		private bool videoFailed = false;
		private bool rewardVideoSeen = false;
		private bool rewardVideoEnded = false;
		private bool videoEnded = false;

		public AdMobProvider() {

		}

		//Functions to be implemented -------------------------------------------------------------

		public override void Initialize(params object[] parameters) {

			Debug.Log("AdMobProvider::Initialize()");

			base.Initialize(parameters);

		}

		public override void DeInitialize() {
			
			Debug.Log("AdMobProvider::DeInitialize()");

			base.DeInitialize();

		}

		protected override void ManagerPause(bool pauseStatus) {

			base.ManagerPause(pauseStatus);

		}

		protected override void ManagerUpdate() {

			base.ManagerUpdate();

			// Only one branch runs per update, with failure first, so a second pending flag is
			// reported on a later update. Each flag is cleared before its event is sent, so each
			// event fires once.
			if(videoFailed) {
				videoFailed = false;
				Notifications.Invoke(AdsManager.Event_FailedAdLoad);
			}
			else if(videoEnded) {
				videoEnded = false;
				Notifications<bool>.Invoke(AdsManager.Event_AdCompleted, true);
			}
			else if(rewardVideoEnded) {
				rewardVideoEnded = false;
				// The rewarded result is true only if HandleRewardBasedVideoRewarded ran before
				// the close, so closing without a reward sends false.
				if(rewardVideoSeen) {
					rewardVideoSeen = false;
					Notifications<bool>.Invoke(AdsManager.Event_RewardedAdCompleted, true);
				}
				else {
					Notifications<bool>.Invoke(AdsManager.Event_RewardedAdCompleted, false);
				}
			}

		}

		//Public functions -------------------------------------------------------------
		public void InitAdMobManager(AdMobConfig config) {

			this.appID = config.appID;
			this.placementIDs = config.placementIDs;
			this.rewardedAd = config.rewardedAd;

			MobileAds.Initialize(appID);

			// Must come after the fields are set, because LoadAd reads placementIDs.
			LoadAd();

		}

		protected void InitHandlers() {

			rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
			rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
			rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
			rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
		}
			
		//InterstitialAd public functions -------------------------------------------------------------

		public bool IsAdLoaded() {
			// Requires InitAdMobManager to have run, since interstitial is created by LoadAd.
			return interstitial.IsLoaded();
		}

		public void LoadAd() {

			// An empty placement array makes this index throw.
			string id = placementIDs[0];

			// The previous interstitial is destroyed before it is replaced, so only one is held at
			// a time.
			if (interstitial != null) {
				interstitial.Destroy();
			}

			interstitial = new InterstitialAd(id);

			// Called when an ad request failed to load.
			interstitial.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
			// Called when an ad is shown.
			interstitial.OnAdOpening += this.HandleOnAdOpened;
			// Called when the ad is closed.
			interstitial.OnAdClosed += this.HandleOnAdClosed;

			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();

			// Load the interstitial with the request.
			interstitial.LoadAd(request);

		}

		/// <summary>
		/// If the ad is not loaded this does nothing, and unlike PlayRewardedAd it sets no failure
		/// flag.
		/// </summary>
		public void PlayAd() {

			if (interstitial.IsLoaded()) {
				interstitial.Show();
			}

		}

		//RewardedAd public functions -------------------------------------------------------------

		public bool IsRewardedAdLoaded() {
			return rewardBasedVideo != null && rewardBasedVideo.IsLoaded();
		}

		public void LoadRewardedAd() {

			string id = placementIDs[rewardedAd];
			// RewardBasedVideoAd.Instance is shared, so every call reuses the same rewarded ad
			// object, and its handlers are subscribed on the first call only.
			if (rewardBasedVideo == null) {
				rewardBasedVideo = RewardBasedVideoAd.Instance;

				InitHandlers();
			}

			AdRequest request = new AdRequest.Builder().Build();
			rewardBasedVideo.LoadAd(request, id);

		}

		public void PlayRewardedAd() {

			if(rewardBasedVideo != null && rewardBasedVideo.IsLoaded()) {
				rewardBasedVideo.Show();
			}
			else {
				// Reported as Event_FailedAdLoad on the next ManagerUpdate, the same event an
				// interstitial load failure raises.
				videoFailed = true;
			}

		}

		//RewardedAd Handler functions -------------------------------------------------------------

		public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
			DebugLog.Log("HandleRewardBasedVideoLoaded event received");
		}

		public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
			DebugLog.Log("HandleRewardBasedVideoFailedToLoad event received with message: "
						 + args.Message);
		}

		public void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
			DebugLog.Log("HandleRewardBasedVideoOpened event received");
		}

		public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
			DebugLog.Log("HandleRewardBasedVideoStarted event received");
		}

		public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
			DebugLog.Log("HandleRewardBasedVideoClosed event received");
			// The reward outcome is decided later in ManagerUpdate from rewardVideoSeen.
			rewardVideoEnded = true;
		}

		public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
			string type = args.Type;
			double amount = args.Amount;
			DebugLog.Log("HandleRewardBasedVideoRewarded event received for "
						+ amount.ToString() + " " + type);
			// Must be set before the close is handled for the player to get a positive result.
			rewardVideoSeen = true;
		}

		public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
			DebugLog.Log("HandleRewardBasedVideoLeftApplication event received");
		}

		//InterstitialAd handler functions -------------------------------------------------------------

		public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
			DebugLog.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
			// Raises the same Event_FailedAdLoad as a failed rewarded play.
			videoFailed = true;
		}

		public void HandleOnAdOpened(object sender, EventArgs args) {
			DebugLog.Log("HandleAdOpened event received");
		}

		public void HandleOnAdClosed(object sender, EventArgs args) {
			DebugLog.Log("HandleAdClosed event received");
			// Reported as Event_AdCompleted with true on the next ManagerUpdate.
			videoEnded = true;
		}


		//AdMob Config class -----------------------------------------------------------------------
		public class AdMobConfig {
			public string appID;
			public string[] placementIDs;
			public int rewardedAd;

			/// <summary>
			/// Each placement is turned into a string with ToString, and rewarded is kept as an
			/// index into the resulting array.
			/// </summary>
			public AdMobConfig(string id, int rewarded, params object[] placementsName) {

				appID = id;
				placementIDs = new string[placementsName.Length];

				for(int i=0;i<placementIDs.Length;i++) {
					placementIDs[i] = placementsName[i].ToString();
				}

				rewardedAd = rewarded;

			}

		}	

	}



}
