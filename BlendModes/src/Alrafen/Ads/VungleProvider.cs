/*
 * Wraps the Vungle plugin as a Manager that implements IAdProvider, using one placement for
 * standard ads and one for rewarded ads. InitVungleManager must be called before any other
 * IAdProvider method, because it fills placementIDs and the placements dictionary that those
 * methods index. The dictionary holds a playable flag per placement, starting at false. Vungle's
 * adPlayableEvent then updates those flags. Finished-ad callbacks are sent out as AdsManager
 * notifications, split by whether the rewarded placement finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alrafen.Ads
{
    public class VungleProvider : Manager, IAdProvider
    {
        /// <summary>
        /// Placement names in config order; index 0 is the standard ad and index rewardedAd is the
        /// rewarded ad, which may be the same entry.
        /// </summary>
        private string[] placementIDs;
        private int rewardedAd;
        /// <summary>
        /// Maps each placement name to whether Vungle last reported it as playable.
        /// </summary>
        Dictionary<string, bool> placements;
        string appID = string.Empty;
        string iosAppID = string.Empty;
        string androidAppID = string.Empty;
        string windowsAppID = string.Empty;

        public override void Initialize(params object[] parameters)
        {
            Debug.Log ("VungleProvider::Initialize()");

            base.Initialize(parameters);
        }


        public override void DeInitialize()
        {
            Debug.Log("VungleProvider::DeInitialize()");

            base.DeInitialize();
        }

        /// <summary>
        /// Forwards the application pause state to the Vungle SDK before the base Manager handles
        /// it.
        /// </summary>
        protected override void ManagerPause(bool pauseStatus)
        {
            if (pauseStatus)
                Vungle.onPause();
            else
                Vungle.onResume();

            base.ManagerPause(pauseStatus);
        }

        public void InitVungleManager(VungleConfig config)
        {
            iosAppID = config.iosAppID;
            androidAppID = config.androidAppID;
            windowsAppID = config.windowsAppID;
            placementIDs = config.placementIDs;
            rewardedAd = config.rewardedAd;
            // Every placement starts as not playable; a duplicate name in placementIDs makes Add
            // throw.
            placements = new Dictionary<string, bool>(placementIDs.Length);

            for (int i = 0; i < placementIDs.Length; i++)
            {
                placements.Add(placementIDs[i], false);
            }
            // The Android app ID is the one passed to Vungle.init.
            appID = androidAppID;

            string[] placeKey = new string[placements.Keys.Count];
            placements.Keys.CopyTo(placeKey, 0);
            Vungle.init(appID, placeKey);

            // Each call subscribes another full set of handlers, so calling this twice makes every
            // callback fire twice.
            InitHandlers();
        }

        protected void InitHandlers()
        {
            Vungle.onAdStartedEvent += (placementID) =>
            {
                Notifications.Invoke(AdsManager.Event_AdStarted);
            };

            // The notification carries args.IsCompletedView, so listeners can tell a watched ad
            // from one that was skipped.
            Vungle.onAdFinishedEvent += (placementID, args) =>
            {
                if (placementID == placementIDs[rewardedAd])
                    Notifications<bool>.Invoke(AdsManager.Event_RewardedAdCompleted, args.IsCompletedView);
                else Notifications<bool>.Invoke(AdsManager.Event_AdCompleted, args.IsCompletedView);
            };

            Vungle.adPlayableEvent += (placementID, adPlayable) =>
            {
                // The indexer assignment also adds an entry if Vungle reports a placement that was
                // not configured.
                placements[placementID] = adPlayable;
            };

            Vungle.onLogEvent += (log) =>
            {
            };
            // The rewarded ad starts loading as soon as the SDK finishes initialising, so
            // IsRewardedAdLoaded can turn true without an explicit LoadRewardedAd call.
            Vungle.onInitializeEvent += () =>
            {
                
                LoadRewardedAd();

            };
        }

        public bool IsAdLoaded()
        {
            return placements[placementIDs[0]];
        }

        public void LoadAd()
        {
            Vungle.loadAd(placementIDs[0]);
        }

        public void PlayAd()
        {
            // Loading starts again right after play is requested, so the next standard ad is
            // prepared.
            Vungle.playAd(placementIDs[0]);
            Vungle.loadAd(placementIDs[0]);
        }

        public bool IsRewardedAdLoaded()
        {
            return placements[placementIDs[rewardedAd]];
        }

        public void LoadRewardedAd()
        {
            Vungle.loadAd(placementIDs[rewardedAd]);
        }

        public void PlayRewardedAd()
        {

            Vungle.playAd(placementIDs[rewardedAd]);
            LoadRewardedAd();
        }

        /// <summary>
        /// Holds the app IDs and placements handed to InitVungleManager; rewardedAd is an index
        /// into placementIDs.
        /// </summary>
        public class VungleConfig
        {
            public string iosAppID;
            public string androidAppID;
            public string windowsAppID;
            public string[] placementIDs;
            public int rewardedAd;

            /// <summary>
            /// Each placement argument is turned into a string with ToString, for example
            /// ("i","a","w",1,"P0","P1") gives placementIDs ["P0","P1"] with "P1" as the rewarded
            /// placement; a null argument throws.
            /// </summary>
            public VungleConfig(string ios, string android, string windows, int rewarded, params object[] placementsName)
            {
                iosAppID = ios;
                androidAppID = android;
                windowsAppID = windows;
                placementIDs = new string[placementsName.Length];
                for (int i = 0; i < placementIDs.Length; i++)
                {
                    placementIDs[i] = placementsName[i].ToString();
                }
                rewardedAd = rewarded;
            }
        }

    }

}
