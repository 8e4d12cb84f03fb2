using UnityEngine;
using Alrafen;
using Alrafen.Sound;
using Alrafen.Analytics;
using Alrafen.Ads;
using Alrafen.I18n;

namespace Comp
{
	[AddComponentMenu ("Alrafen/Components/MainGame")]
	public class MainGame : Game
	{
		public static SoundManager soundManager;
		public static AnalyticsManager analyticsManager;
		public static AdsManager adsManager;
		public static LocalizationManager localizationManager;

		public MainGame ()
		{
		}
		protected override void Initialize ()
		{
			Debug.Log ("Game::Initialize()");

			// Unsubscribed in DeInitialize.
			Instance.OnLevelLoaded += LevelLoaded;

			//All Alrafen managers MUST BE INITIALIZED always. If your project is a 3D project, call AddManager<Raycast3DManager>();
			AddManager<Alrafen.Timer.TimerManager> ();
			// Stored in a static field so other scripts reach it through MainGame.
			localizationManager = AddManager<LocalizationManager> ("Localization", string.Empty);
			AddManager<AI.AIManager> ();
			AddManager<Data.DataManager> ();
			AddManager<SceneLoader.SceneLoaderManager> ();

			//Init the SoundManager with your AudioMap in your Resources folder.
			soundManager = AddManager<SoundManager> ();

			//Init Analytics System
			analyticsManager = AddManager<AnalyticsManager> ("UnityAnalytics", "Mobile");

			//Init AdsManager
			adsManager = AddManager<AdsManager> ();

			// Identifiers are passed here to the ads manager.
			adsManager.SetAdMobConfig ("ca-app-pub-0000000000000000~0000000000", 1, "ca-app-pub-0000000000000000/0000000000", "ca-app-pub-0000000000000000/1111111111");
			//Set the current language.
			localizationManager.LoadLanguage (Application.systemLanguage.ToString ());
			if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
				// si el lenguaje es mandarin o chino o algo relacionado se carga ese idioma...
				localizationManager.LoadLanguage ( "Chinese" );


			} 
		}

		protected override void DeInitialize ()
		{
			Debug.Log ("PelroroGame::DeInitialize()");

			//Destroy all managers when the application is finished.
			RemoveManager<Alrafen.Timer.TimerManager> ();
			RemoveManager<LocalizationManager> ();
			RemoveManager<AI.AIManager> ();
			// Unlike the others, MenuManager is not added in Initialize. The sound, analytics and
			// ads managers are never removed here.
			RemoveManager<Menu.MenuManager> ();
			RemoveManager<Data.DataManager> ();
			RemoveManager<SceneLoader.SceneLoaderManager> ();

			Instance.OnLevelLoaded -= LevelLoaded;

		}

		/// <summary>
		/// Stores the level and then passes it to every OnLevelLoaded listener.
		/// </summary>
		private void LevelLoaded (int level)
		{
			//Save the loaded level in Blackboard
			Game.Blackboard.SetVariable ("loadedlevel", level, true);

			//Call all functions that have inherit from the "OnLevelLoaded" interface.
			Notifications<int>.Invoke ("OnLevelLoaded", level);
		}
	}
}
