/*
 * Registers ad providers in a list and routes play requests to them. Each Set config method builds
 * the provider's config, creates the provider through Game.AddManager, initializes it and appends
 * it to the list. The Vungle setters carry Conditional attributes, so their calls are compiled in
 * only on the matching platform. Play methods pick a starting provider, by weights or uniformly,
 * then walk the list in order past providers with no loaded ad. The event name constants are the
 * keys that providers raise through Notifications.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alrafen.Ads {
	public class AdsManager : Manager {

		/// <summary>
		/// Event names that providers send through Notifications, which listeners subscribe to.
		/// </summary>
		public static string Event_AdStarted					= "Ads_AdStarted";
		public static string Event_AdCompleted					= "Ads_AdCompleted";
		public static string Event_RewardedAdCompleted			= "Ads_RewardedAdCompleted";
		public static string Event_FailedAdLoad					= "Ads_LoadFailed";

		private VungleProvider _vungle;
		private VungleProvider.VungleConfig _vungleConfig;

		private AdMobProvider _admob;
		private AdMobProvider.AdMobConfig _admobConfig;

		/// <summary>
		/// The order of the Set calls fixes each provider's index, and the probability arrays are
		/// matched to that order.
		/// </summary>
		List<IAdProvider> _services = new List<IAdProvider>(4);

		public AdsManager() {



		}

		//Functions to be implemented -------------------------------------------------------------

		public override void Initialize(params object[] parameters) {

			DebugLog.Log("AdsManager::Initialize()");

			base.Initialize(parameters);

		}

		public override void DeInitialize() {

			DebugLog.Log("AdsManager::DeInitialize()");

			base.DeInitialize();

		}

		//Public functions -------------------------------------------------------------
		[System.Diagnostics.Conditional("UNITY_IOS")]
		public void SetVungleConfig_iOS(string id, int rewarded, params object[] placementsName) {

			_vungleConfig = new VungleProvider.VungleConfig(id, null, null, rewarded, placementsName);
			_vungle = Game.AddManager<VungleProvider>();
			_vungle.InitVungleManager(_vungleConfig);

			_services.Add(_vungle);
		}

		[System.Diagnostics.Conditional("UNITY_ANDROID")]
		public void SetVungleConfig_Android(string id, int rewarded, params object[] placementsName) {

			_vungleConfig = new VungleProvider.VungleConfig(null, id, null, rewarded, placementsName);
			_vungle = Game.AddManager<VungleProvider>();
			_vungle.InitVungleManager(_vungleConfig);

			_services.Add(_vungle);
		}

		[System.Diagnostics.Conditional("UNITY_WSA")]
		public void SetVungleConfig_Windows(string id, int rewarded, params object[] placementsName) {

			_vungleConfig = new VungleProvider.VungleConfig(null, null, id, rewarded, placementsName);
			_vungle = Game.AddManager<VungleProvider>();
			_vungle.InitVungleManager(_vungleConfig);

			_services.Add(_vungle);
		}

		public void SetAdMobConfig(string id, int rewarded, params object[] placementsName) {

			_admobConfig = new AdMobProvider.AdMobConfig(id, rewarded, placementsName);
			_admob = Game.AddManager<AdMobProvider>();
			_admob.InitAdMobManager(_admobConfig);

			_services.Add(_admob);
		}

		/// <summary>
		/// Registers nothing, so it adds no provider to the list.
		/// </summary>
		public void SetUnityAdsConfig(string id) {

		}

		/// <summary>
		/// probArray needs at least one entry per registered provider; extra entries are ignored.
		/// Example: weights {3, 1} give a total of 4 and normalized values {0.75, 0.25}.
		/// </summary>
		public void PlayAdProbArray(float[] probArray) {

			float[] normalizedProbArray = new float[_services.Count];

			float total = 0;

			for(int i=0;i<_services.Count;i++) {
				total += probArray[i];
			}

			for(int i=0;i<_services.Count;i++) {
				normalizedProbArray[i] = probArray[i] / total;
			}

			int randomServiceIndex = RandomHelper.DiceWithWeights(normalizedProbArray);

			// On a miss, the chosen provider is asked to load and the next one is tried, so the
			// weights only shape the first pick. A load finishes later, so each provider is tried
			// once; if none has an ad, the last one tried is asked to play and shows nothing.
			int misses = 0;
			while(!_services[randomServiceIndex].IsAdLoaded() && misses++ < _services.Count) {
				_services[randomServiceIndex].LoadAd();
				randomServiceIndex = (randomServiceIndex + 1) % _services.Count;
			}
			_services[randomServiceIndex].PlayAd();

		}

		public void PlayRewardedAdProbArray(float[] probArray) {

			float[] normalizedProbArray = new float[_services.Count];

			float total = 0;

			for(int i=0;i<_services.Count;i++) {
				total += probArray[i];
			}

			for(int i=0;i<_services.Count;i++) {
				normalizedProbArray[i] = probArray[i] / total;
			}

			int randomServiceIndex = RandomHelper.DiceWithWeights(normalizedProbArray);

			int misses = 0;
			// Trace with two providers and neither loaded: starting at 0, provider 0 is asked to
			// load and 1 is tried, 1 is asked to load and the loop stops at misses 2, so provider
			// 0 is asked to play.
			while(!_services[randomServiceIndex].IsRewardedAdLoaded() && misses++ < _services.Count) {
				_services[randomServiceIndex].LoadRewardedAd();
				randomServiceIndex = (randomServiceIndex + 1) % _services.Count;
			}
			_services[randomServiceIndex].PlayRewardedAd();

		}

		public void PlayAd() {

			// Range with int bounds excludes the maximum, so the pick is 0 to Count - 1; at least
			// one provider must be registered or the indexing below throws.
			int randomServiceIndex = UnityEngine.Random.Range(0, _services.Count);

			int misses = 0;
			while(!_services[randomServiceIndex].IsAdLoaded() && misses++ < _services.Count) {
				_services[randomServiceIndex].LoadAd();
				randomServiceIndex = (randomServiceIndex + 1) % _services.Count;
			}
			_services[randomServiceIndex].PlayAd();

		}

		public void PlayRewardedAd() {

			int randomServiceIndex = UnityEngine.Random.Range(0, _services.Count);

			int misses = 0;
			while(!_services[randomServiceIndex].IsRewardedAdLoaded() && misses++ < _services.Count) {
				_services[randomServiceIndex].LoadRewardedAd();
				randomServiceIndex = (randomServiceIndex + 1) % _services.Count;
			}
			_services[randomServiceIndex].PlayRewardedAd();

		}

		/// <summary>
		/// Null until SetAdMobConfig has been called.
		/// </summary>
		public AdMobProvider GetAdMobProvider() {
			return _admob;
		}

	}

}
