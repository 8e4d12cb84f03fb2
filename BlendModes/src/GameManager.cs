/*
 * Runs the match loop of a VR-capable game and decides when interstitial and rewarded ads
 * interrupt it. StartPlay or StartPlayVR counts down a persisted ad counter and either starts the
 * match or fades to black and shows an ad. The ad's completion notifications then start a fresh
 * match or continue the current one with a life spent. Time.timeScale acts as the shared pause
 * switch: ads and the VR wear-glasses transition hold it at 0 and set it back to 1 when play
 * resumes. Match and session totals feed analytics events, and scores persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.XR;
using System;
using Alrafen;
using Alrafen.Ads;
using Alrafen.Analytics;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance;
    public static GameManager Instance { get { return _instance; } }

    /// <summary>
    /// When true, ShowAd applies a rewarded continue without playing an ad, and
    /// StartPlay/StartPlayVR never show an interstitial; Start sets it to false.
    /// </summary>
    private bool _skipAds;

    public UIManager ui;

    //Lives
    public int maxLives;
    /// <summary>
    /// Lives left in the current play: refilled to maxLives by Start, StartPlay and StartPlayVR,
    /// and reduced by one on each rewarded continue (WatchRewardedAd or the skip branch of ShowAd).
    /// </summary>
    private int _lives;

    //Game length
    public float minsToWin;
    /// <summary>
    /// Scaled seconds of play, accumulated only while gameStarted; StartGame zeroes it through
    /// Reset, while StartAdditionalGame leaves it running.
    /// </summary>
    private float _timePlayed;

    public float timeEarn1Point;
    private float _elapsedTime1Point;

    public bool gameStarted;

    public GameObject reticle;
    public GameObject oculusVRMenu;

    private float _points;
    private int _boatsSaved;
    private int _crowsDefeated;
    private int _ghostsDefeated;
    private int _enemiesDestroyed;

    /// <summary>
    /// _matches counts every GameOver, including rounds later continued; _matchAdsSeen is cleared
    /// on each play request, while the two session ad counters are cleared only when the app
    /// returns from pause.
    /// </summary>
    private int _matches;
    private int _matchAdsSeen;
    private int _sessionAdsSeen;
    private int _sessionRewardedAdsSeen;

    [Header("Audio")]
    public AudioClipWrapper music;
    public AudioClipWrapper seaLoop;
    public AudioClipWrapper endSound;

    private float _timeBelowFPS;
    private float _timeAboveFPS;


    /// <summary>
    /// timeToWearGlasses is the unscaled countdown in ShowPanelToGameplayR; the two default rates
    /// are the fallbacks used when remote settings lack their keys.
    /// </summary>
    [Header("Ads")]
    public float timeToWearGlasses;
    /// <summary>
    /// Plays left before the next interstitial, persisted under AdsCounter; it is seeded from
    /// AdsFirstRateFactor and later reset to AdsNextRateFactor.
    /// </summary>
    private int _counterForAds;
    public int defaultAdsFirstRate;
    public int defaultAdsNextRate;

    [Header("Wear VR Panel")]
    public CanvasGroup wearVR;
    public CanvasGroup dontWearVR;
    public CanvasGroup blackPanel;
    public Text countdownText;
    /// <summary>
    /// Chooses how play resumes after an ad: the VR countdown transition when true, or an immediate
    /// fade-out with time restored when false.
    /// </summary>
    private bool _vrMatch;

    public CameraSwipe camSwipe;
    public GameObject circleBar;

    /// <summary>
    /// Static so the interstitial rates can be read without the instance; set in Start and
    /// refreshed on each remote settings update.
    /// </summary>
    public static int AdsFirstRateFactor { get; private set; }
    public static int AdsNextRateFactor { get; private set; }


    /// <summary>
    /// Registered once in Start and updated in place: the session totals on pause or quit, the
    /// match totals in SendMatchEvent.
    /// </summary>
    private Session sessionEvent;
    private Match matchEvent;

    public int Crows { get { return _crowsDefeated; } }
    public int Ghosts { get { return _ghostsDefeated; } }

    /// <summary>
    /// Singleton guard: a second instance destroys its own GameObject and leaves the first one as
    /// the static reference.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        // Quality index 2 of the project's quality list; only the surviving instance reaches this
        // line, because a duplicate returns earlier.
        QualitySettings.SetQualityLevel(2);
    }
   

    // Use this for initialization
    void Start()
    {
        _lives = maxLives;
        ui.SetLifes(_lives);

        Comp.MainGame.soundManager.PlayFX(seaLoop, true);
        
        // The loaded XR device name picks the eye texture scale: 1.0 for Oculus (which also sets
        // the Oculus CPU and GPU levels and shows its menu), 0.9 for Cardboard, and 0.7 otherwise,
        // including when no device is loaded and the name is empty.
        if (XRSettings.loadedDeviceName.CompareTo("Oculus") == 0)
        {
            XRSettings.eyeTextureResolutionScale = 1.0f;
            OVRPlugin.cpuLevel = 0;
            OVRPlugin.gpuLevel = 1;
            oculusVRMenu.SetActive(true);

        }
         else if (XRSettings.loadedDeviceName.CompareTo("Cardboard") == 0)
        {
            XRSettings.eyeTextureResolutionScale = 0.9f;

        } else
        {
            XRSettings.eyeTextureResolutionScale = 0.7f;
        }

        matchEvent = new Match();
        Comp.MainGame.analyticsManager.RegisterEvent(matchEvent);

        sessionEvent = new Session();
        Comp.MainGame.analyticsManager.RegisterEvent(sessionEvent);

        // Ad completion reaches this class only through these notifications, so
        // OnRewardedAdFinished and OnAdFinished resume play after every ad that actually plays.
        Notifications<bool>.AddListener(AdsManager.Event_RewardedAdCompleted, OnRewardedAdFinished);
        Notifications<bool>.AddListener(AdsManager.Event_AdCompleted, OnAdFinished);

        _skipAds = false;

        // Remote values override the inspector defaults. On a fresh install with first rate 3 and
        // next rate 5, the first interstitial comes on the fourth play and later ones on every
        // sixth.
        AdsFirstRateFactor = RemoteSettings.GetInt("First_Interstitial", defaultAdsFirstRate);
        AdsNextRateFactor = RemoteSettings.GetInt("Next_Interstitial", defaultAdsNextRate);

        RemoteSettings.Updated += HandleRemoteUpdate;

        // A saved counter takes precedence over the first-rate factor, so the first-interstitial
        // delay applies only when no AdsCounter has ever been stored.
        _counterForAds = PlayerPrefs.GetInt("AdsCounter", AdsFirstRateFactor);
    }

    /// <summary>
    /// Updates change only the rates; the running _counterForAds keeps its value until StartPlay or
    /// StartPlayVR next resets it.
    /// </summary>
    void HandleRemoteUpdate()
    {
        AdsFirstRateFactor = RemoteSettings.GetInt("First_Interstitial", defaultAdsFirstRate);
        AdsNextRateFactor = RemoteSettings.GetInt("Next_Interstitial", defaultAdsNextRate);
    }

    void OnDestroy()
    {
        // Unsubscribes the session event from the SessionEnded notification it joined in its
        // constructor.
        sessionEvent.Destroy();
    }

    /// <summary>
    /// Calls to Conditional methods compile only when one of the listed symbols is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void StartVREditor()
    {
        XRSettings.eyeTextureResolutionScale = 3.5f;

    }

    [System.Diagnostics.Conditional("UNITY_IPHONE")]
    private void StartVRiOS()
    {
        XRSettings.eyeTextureResolutionScale = 1.0f;

    }

    /// <summary>
    /// Unity also reports the Android back button as Escape; the call in Update is compiled only
    /// for iPhone and Android builds.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_IPHONE")]
    [System.Diagnostics.Conditional("UNITY_ANDROID")]
    void CheckQuitCardboard()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }


    void Update()
    {
        CheckQuitCardboard();

        if (gameStarted)
        {
            // Both timers use scaled time, so they stop while an ad or the VR transition holds
            // timeScale at 0.
            _timePlayed += Time.deltaTime;
            _elapsedTime1Point += Time.deltaTime;
            // Subtracting rather than zeroing keeps the overshoot: with timeEarn1Point 2 and 2.1 s
            // accumulated, 0.1 s carries over. At most one point is awarded per frame.
            if (_elapsedTime1Point > timeEarn1Point)
            {
                _elapsedTime1Point -= timeEarn1Point;
                AddPointsWithoutBounce(1);
            }
        }

        // H or J raises the rewarded or interstitial completion notification with viewed true,
        // running the same handlers a finished ad would.
        if (Input.GetKeyDown(KeyCode.H))
        {
            Notifications<bool>.Invoke(AdsManager.Event_RewardedAdCompleted, true);
        }
        else if (Input.GetKeyDown(KeyCode.J))
        {
            Notifications<bool>.Invoke(AdsManager.Event_AdCompleted, true);
        }
    }

    [System.Diagnostics.Conditional("UNITY_ANDROID")]
    [System.Diagnostics.Conditional("UNITY_IOS")]
    void OnApplicationPause(bool paused)
    {
        EndSession(paused);
    }

    void OnApplicationQuit()
    {
        EndSession(true);
    }


    void EndSession(bool paused)
    {
        // If pauses the game, saves every session analytic. The session is considered finished.
        //If it returns from pause, it resets the session stats, as return to it rather than finish it.

        if (paused)
        {
            // FirstSession is registered and filled only once per install; the PlayerPrefs flag
            // blocks it on every later pause.
            if (PlayerPrefs.GetInt("FirstSession",0)==0)
            {
                FirstSession firstSession = new FirstSession();
                Comp.MainGame.analyticsManager.RegisterEvent(firstSession);
                firstSession.Matches = _matches;
                firstSession.AdsSeen = _sessionAdsSeen;
                firstSession.RewardedAdsSeen = _sessionRewardedAdsSeen;
                PlayerPrefs.SetInt("FirstSession", 1);
            }
           
            sessionEvent.Matches = _matches;
            sessionEvent.AdsSeen = _sessionAdsSeen;
            sessionEvent.RewardedAdsSeen = _sessionRewardedAdsSeen;
        }
        else
        {
            _matches = 0;
            _sessionAdsSeen = 0;
            _sessionRewardedAdsSeen = 0;
        }
    }


    /// <summary>
    /// Zeroes the per-match tallies and resets enemies, boats and UI. Lives, the ad counters and
    /// _matches are left alone, and StartGame relies on this running before it applies its
    /// arguments.
    /// </summary>
    public void Reset()
    {
        _timePlayed = 0;
        _elapsedTime1Point = 0;
        _points = 0;
        _boatsSaved = 0;
        _enemiesDestroyed = 0;
        _crowsDefeated = 0;
        _ghostsDefeated = 0;

        EnemiesManager.Instance.Reset();
        BoatSpawner.Instance.Reset();
        ui.Reset();
    }

    

    public void ResetEnemies()
    {
        EnemiesManager.Instance.Reset();
    }

    public void ResetBoats()
    {
        BoatSpawner.Instance.Reset();
    }

    /// <summary>
    /// Hands the UI the final points as an int, plus the boats saved. In GameOver's last-life path
    /// Reset has already run, so both values are 0.
    /// </summary>
    public void ClearEndGame()
    {

        EnemiesManager.Instance.Reset();
        
        ui.Reset((int)_points, _boatsSaved);
    }


    /// <summary>
    /// Every ad shown through here adds to _sessionAdsSeen, and a rewarded one is also counted in
    /// WatchRewardedAd. The else branch applies a rewarded continue with no ad: one life is spent
    /// and the match resumes with its current score, boats and kills.
    /// </summary>
    public void ShowAd(bool isRewardedAd)
    {
        if (!_skipAds)
        {
            // Time is frozen before the fade starts; the fade uses unscaled time, so it still
            // advances.
            Time.timeScale = 0;
            _sessionAdsSeen++;
            StartCoroutine(ShowPanelAndAd(isRewardedAd));
        }
        else
        {
            _lives--;
            ui.SetLifes(_lives);
            ui.SetRound(_boatsSaved);
            StartAdditionalGame((int)_points, _boatsSaved, _ghostsDefeated, _crowsDefeated);
            ui.SetPoints(_points);
        }

    }

    /// <summary>
    /// VR is switched off only once the panel is fully black, so the display change happens out of
    /// sight before the panel fades back out.
    /// </summary>
    public IEnumerator FadeAndDeactivateVR()
    {
        yield return StartCoroutine(FadeInBlackPanel());
        EnableVR(false);
        StartCoroutine(FadeOutBlackPanel());
    }

    /// <summary>
    /// Unscaled time lets this advance while timeScale is 0. The final assignment is needed because
    /// the last loop step stops short of full alpha: at t 0.48 of 0.5, alpha is 0.96.
    /// </summary>
    public IEnumerator FadeInBlackPanel()
    {
        float t = 0;
        float timeToFade = 0.5f;
        while (t < timeToFade)
        {
            blackPanel.alpha = Mathf.Lerp(0, 1, t / timeToFade);
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        blackPanel.alpha = 1;
    }

    /// <summary>
    /// Advances on scaled time; callers in the ad paths set timeScale to 1 before starting it.
    /// </summary>
    public IEnumerator FadeOutBlackPanel()
    {
        float t = 0;
        float timeToFade = 0.5f;
        while (t < timeToFade)
        {
            blackPanel.alpha = Mathf.Lerp(1, 0, t / timeToFade);
            yield return null;
            t += Time.deltaTime;
        }
        blackPanel.alpha = 0;
    }

    /// <summary>
    /// Fades to black over 0.5 unscaled seconds and switches VR off. Rewarded ads then go through
    /// WatchRewardedAd, a loaded interstitial plays at once, and otherwise WaitForInterstitialAd
    /// polls for one. Play resumes only through the completion handlers or a wait timeout.
    /// </summary>
    public IEnumerator ShowPanelAndAd(bool isRewardedAd)
    {
        float t = 0;
        float timeToFade = 0.5f;
        while (t < timeToFade)
        {
            blackPanel.alpha = Mathf.Lerp(0, 1, t / timeToFade);
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        EnableVR(false);
        if (isRewardedAd)
        {
            WatchRewardedAd();
        }
        else if (Comp.MainGame.adsManager.GetAdMobProvider().IsAdLoaded())
        {
            Comp.MainGame.adsManager.PlayAd();
            Time.timeScale = 0;
        }
        else
        {
            StartCoroutine(WaitForInterstitialAd());
        }
        }

    public void ShowPanelToGameplay()
    {
        StartCoroutine(ShowPanelToGameplayR());
    }

    /// <summary>
    /// Shows the wear-VR prompt over black and counts down, then fades the prompt over 1.5 s,
    /// enables VR and fades the black panel over 1 s. timeScale returns to 1 only at the end, so
    /// the match stays frozen throughout.
    /// </summary>
    public IEnumerator ShowPanelToGameplayR()
    {
        wearVR.alpha = 1 ;
        dontWearVR.alpha = 0;
        blackPanel.alpha = 1;
        
        float t = 0;
        float timeToFade = 1.5f;
       
        while (t < timeToWearGlasses)
        {
            yield return null;
            t += Time.unscaledDeltaTime;
            // Shows the whole seconds remaining: with timeToWearGlasses 3 it reads 3 until t
            // reaches 1, then 2, then 1, and 0 on the final frame once t passes 3.
            countdownText.text = (timeToWearGlasses - (int)t).ToString();
        }
        t = 0;
        while (t < timeToFade)
        {
            wearVR.alpha = Mathf.Lerp(1, 0, t / timeToFade);
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        wearVR.alpha = 0;
        EnableVR(true);

        t = 0;
        float tBlackPanel = 1f;
        while (t < tBlackPanel)
        {
            blackPanel.alpha = Mathf.Lerp(1, 0, t / tBlackPanel);
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        blackPanel.alpha = 0;
        Time.timeScale = 1;


    }



    /// <summary>
    /// With the counter at 0 or below, it is reset to the next rate, saved, and an interstitial
    /// starts; that ad's completion then starts the match. Otherwise the counter is decremented and
    /// saved, and the match starts at once.
    /// </summary>
    public void StartPlay()
    {
        _lives = maxLives;
        ui.SetLifes(_lives);
        _matchAdsSeen = 0;
        _vrMatch = false;


        if (!_skipAds && _counterForAds <= 0)
        {
            _counterForAds = AdsNextRateFactor;
            PlayerPrefs.SetInt("AdsCounter", _counterForAds);
            ShowAd(false);
        }
        else
        {
            _counterForAds--;
            PlayerPrefs.SetInt("AdsCounter", _counterForAds);
            Time.timeScale = 1;
            StartGame();
        }
    }

    /// <summary>
    /// Same counter rule as StartPlay. Without an ad, the match is spawned and then frozen at
    /// timeScale 0, so ShowPanelToGameplayR can run the wear-VR countdown before anything moves.
    /// </summary>
    public void StartPlayVR()
    {
        _lives = maxLives;
        ui.SetLifes(_lives);
        _matchAdsSeen = 0;
        _vrMatch = true;


        if (!_skipAds && _counterForAds <= 0)
        {
            _counterForAds = AdsNextRateFactor;
            PlayerPrefs.SetInt("AdsCounter", _counterForAds);
            ShowAd(false);
        }
        else
        {
            _counterForAds--;
            PlayerPrefs.SetInt("AdsCounter", _counterForAds);
            StartGame();
            Time.timeScale = 0;

            StartCoroutine(ShowPanelToGameplayR());
        }
    }


    /// <summary>
    /// Runs when an interstitial completes, viewed or not, and either way starts a fresh match. In
    /// VR the transition coroutine restores time itself, so only the flat path sets timeScale to 1
    /// here.
    /// </summary>
    public void OnAdFinished(bool viewed)
    {
        if (_vrMatch)
        {
            ShowPanelToGameplay();
        }
        else
        {
            Time.timeScale = 1;
            StartCoroutine(FadeOutBlackPanel());
        }

        StartGame();
    }


    /// <summary>
    /// Reset runs first because it zeroes the tallies that the arguments then restore; with no
    /// arguments the match starts from zero. The method also spawns boats and enemies and starts
    /// loading a rewarded ad.
    /// </summary>
    public void StartGame(int points = 0, int boats = 0, int ghosts = 0, int crows = 0)
    {
        Reset();
        _points = points;
        _boatsSaved = boats;
        _ghostsDefeated = ghosts;
        _crowsDefeated = crows;

        Comp.MainGame.soundManager.PlayMusic(music, true);
        gameStarted = true;
        ui.StartGame();
        ui.ShowReticle(false);
        BoatSpawner.Instance.SpawnBigBoats();
        EnemiesManager.Instance.SpawnEnemies();
        Comp.MainGame.adsManager.GetAdMobProvider().LoadRewardedAd();
    }

    /// <summary>
    /// Continuation after a spent life. Unlike StartGame it resets only enemies, so boats are not
    /// reset and _timePlayed and the point timer keep running; score, boats and kill counts come
    /// from the arguments.
    /// </summary>
    public void StartAdditionalGame(int points = 0, int boats = 0, int ghosts = 0, int crows = 0)
    {
        ResetEnemies();
        _points = points;
        _boatsSaved = boats;
        _ghostsDefeated = ghosts;
        _crowsDefeated = crows;

        Comp.MainGame.soundManager.PlayMusic(music, true);
        gameStarted = true;
        ui.StartGame();
        ui.ShowReticle(false);
        EnemiesManager.Instance.SpawnEnemies();
        BoatSpawner.Instance.SpawnBigBoats();
        Comp.MainGame.adsManager.GetAdMobProvider().LoadRewardedAd();
    }


    /// <summary>
    /// The life is taken and the UI updated before the ad plays, whatever its outcome. The ad plays
    /// now if loaded, otherwise after WaitForRewardedAd finds it.
    /// </summary>
    public void WatchRewardedAd()
    {
        _sessionRewardedAdsSeen++;
        _matchAdsSeen++;
        _lives--;
        ui.SetLifes(_lives);
        ui.SetRound(_boatsSaved);

        Time.timeScale = 0;
        if (Comp.MainGame.adsManager.GetAdMobProvider().IsRewardedAdLoaded())
        {
            Comp.MainGame.adsManager.PlayRewardedAd();
        }
        else
        {
            StartCoroutine(WaitForRewardedAd());
        }
    }

    IEnumerator WaitForInterstitialAd()
    {
        bool loaded = false;
        float t = 0;
        circleBar.SetActive(true);
        // Waits up to 12 unscaled seconds for the ad to load; if it loads in time it is played, and
        // its end starts the match.
        while (t < 12)
        {
            if (Comp.MainGame.adsManager.GetAdMobProvider().IsAdLoaded())
            {
                loaded = true;
                break;
            }
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        // On timeout, play resumes exactly as in OnAdFinished; the loading indicator is hidden on
        // both outcomes.
        if (!loaded)
        {
            if (_vrMatch)
            {
                ShowPanelToGameplay();
            }
            else
            {
                Time.timeScale = 1;
                StartCoroutine(FadeOutBlackPanel());
            }
            circleBar.SetActive(false);
            StartGame();
        }
        else
        {
            circleBar.SetActive(false);
            Comp.MainGame.adsManager.PlayAd();
        }
    }

    IEnumerator WaitForRewardedAd()
    {
        bool loaded = false;
        float t = 0;
        circleBar.SetActive(true);
        // Polls each frame for up to 12 unscaled seconds, like WaitForInterstitialAd.
        while (t < 12)
        {
            if (Comp.MainGame.adsManager.GetAdMobProvider().IsRewardedAdLoaded())
            {
                loaded = true;
                break;
            }
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        // On timeout, a fresh match starts through StartGame rather than a continuation, and the
        // life taken in WatchRewardedAd stays spent.
        if (!loaded)
        {
            if (_vrMatch)
            {
                ShowPanelToGameplay();
            }
            else
            {
                Time.timeScale = 1;
                StartCoroutine(FadeOutBlackPanel());
            }
            circleBar.SetActive(false);
            StartGame();
        }
        else
        {
            circleBar.SetActive(false);
            Comp.MainGame.adsManager.PlayRewardedAd();
        }
    }


    /// <summary>
    /// viewed true continues the match with the kept score, boats and kills, and re-sends the score
    /// to the UI after ui.StartGame has run. viewed false starts a fresh match. Both resume play
    /// the way OnAdFinished does.
    /// </summary>
    public void OnRewardedAdFinished(bool viewed)
    {
        if (viewed)
        {

            if (_vrMatch)
            {
                ShowPanelToGameplay();
            }
            else
            {
                Time.timeScale = 1;
                StartCoroutine(FadeOutBlackPanel());
            }
            StartAdditionalGame((int)_points, _boatsSaved, _ghostsDefeated, _crowsDefeated);
            ui.SetPoints(_points);
        }
        else
        {
            if (_vrMatch)
            {
                ShowPanelToGameplay();
            }
            else
            {
                Time.timeScale = 1;
                StartCoroutine(FadeOutBlackPanel());
            }
            StartGame();
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the 1.2 s delay passes only while timeScale is nonzero.
    /// Scores are saved and _matches counted on every game over. With lives left, the lose UI is
    /// told a continue is possible; the last life sends match analytics and resets the tallies.
    /// </summary>
    public IEnumerator GameOver(bool win)
    {
        yield return new WaitForSeconds(1.2f);
        CheckScores();
        gameStarted = false;
        ui.ShowReticle(true);
        Comp.MainGame.soundManager.StopMusic(true);
        Comp.MainGame.soundManager.PlayFX(endSound, true);
        _matches++;

        if (win)
        {
        }
        else
        {
            if (_lives > 0)
            {
                ui.UILose(true, _points, true);
            }
            else
            {
                ui.UILose(true, _points, false);
                SendMatchEvent();
                Reset();
            }
        }
     
        ClearEndGame();
    }

    /// <summary>
    /// Fills the match event and marks it DataReady. The FirstMatch copy is registered and filled
    /// only on the first call per install, guarded by a PlayerPrefs flag.
    /// </summary>
    public void SendMatchEvent()
    {


        if (PlayerPrefs.GetInt("FirstMatch", 0) == 0)
        {
            FirstMatch firstMatch = new FirstMatch();
            Comp.MainGame.analyticsManager.RegisterEvent(firstMatch);
            firstMatch.SetProperty("Score", _points);
            firstMatch.SetProperty("TimePlayed", _timePlayed);
            firstMatch.SetProperty("BoatsSaved", _boatsSaved);
            firstMatch.SetProperty("GhostsDestroyed", _ghostsDefeated);
            firstMatch.SetProperty("CrowsDestroyed", _crowsDefeated);
            firstMatch.SetProperty("AdsSeen", _matchAdsSeen);
            firstMatch.DataReady = true;
            PlayerPrefs.SetInt("FirstMatch", 1);
        }

        matchEvent.SetProperty("Score", _points);
        matchEvent.SetProperty("TimePlayed", _timePlayed);
        matchEvent.SetProperty("BoatsSaved", _boatsSaved);
        matchEvent.SetProperty("GhostsDestroyed", _ghostsDefeated);
        matchEvent.SetProperty("CrowsDestroyed", _crowsDefeated);
        matchEvent.SetProperty("AdsSeen", _matchAdsSeen);
        matchEvent.DataReady = true;
    }


    public void CloseGameOver()
    {
        ui.ShowMainMenu();
        ResetBoats();
    }

    /// <summary>
    /// Declining a continue ends the match: analytics are sent, boats reset and an interstitial
    /// starts loading, and a VR match also fades out of VR.
    /// </summary>
    public void CloseTryAgain()
    {
        ui.ShowTryAgainPanel(false);
        SendMatchEvent();
        ResetBoats();
        Comp.MainGame.adsManager.GetAdMobProvider().LoadAd();

        if (_vrMatch)
        {
            StartCoroutine(FadeAndDeactivateVR());
        }
        
    }

    public void ShowTryAgainPanel(bool enabled)
    {
        ui.ShowTryAgainPanel(enabled);
    }

    /// <summary>
    /// damageSource is not read; any lost boat ends the round as a loss.
    /// </summary>
    public void LoseBoat(String damageSource)
    {
        StartCoroutine(GameOver(false));
    }

    public float TimePlayed()
    {
        return _timePlayed;
    }

    /// <summary>
    /// The clamp keeps the score at zero or above: with 3 points, AddPoints(-5) leaves 0.
    /// </summary>
    public void AddPoints(int amount)
    {
        _points += amount;
        _points = Mathf.Max(0, _points);
        ui.SetPoints(_points);
    }

    /// <summary>
    /// Same clamp as AddPoints, with a different UI call; Update awards the passive point through
    /// this one.
    /// </summary>
    public void AddPointsWithoutBounce(int amount)
    {
        _points += amount;
        _points = Mathf.Max(0, _points);
        ui.SetPointsWithoutBounce(_points);
    }

    public void BoatSaved()
    {
        _boatsSaved++;
        ui.SetRound(_boatsSaved);
    }

    public int GetBoatsSaved()
    {
        return _boatsSaved;
    }

    /// <summary>
    /// Any type other than GHOST counts as a crow.
    /// </summary>
    public void EnemyDestroyed(LifeComponent.EnemyType enemyType)
    {
        _enemiesDestroyed++;
        if (enemyType == LifeComponent.EnemyType.GHOST)
        {
            _ghostsDefeated++;
        }
        else
        {
            _crowsDefeated++;
        }

    }

    public int GetEnemiesDestroyed()
    {
        return _enemiesDestroyed;
    }

    /// <summary>
    /// Shifts the score history: the stored last score moves to PrevScore before the new one is
    /// saved. For example, LastScore 40 followed by a 55-point match gives PrevScore 40 and
    /// LastScore 55, and HighScore becomes 55 if it was lower.
    /// </summary>
    public void CheckScores()
    {
        if (_points > PlayerPrefs.GetFloat("HighScore", 0))
        {
            PlayerPrefs.SetFloat("HighScore", _points);
        }
        float lastScore = PlayerPrefs.GetFloat("LastScore", 0);
        PlayerPrefs.SetFloat("PrevScore", lastScore);
        PlayerPrefs.SetFloat("LastScore", _points);
    }

    public float GetHighScore()
    {
        return PlayerPrefs.GetFloat("HighScore", 0);
    }

    public float GetLastScore()
    {
        return PlayerPrefs.GetFloat("LastScore", 0);
    }

    public float GetPrevScore()
    {
        return PlayerPrefs.GetFloat("PrevScore", 0);
    }

    public void SetUIReticle(float amount)
    {
        ui.SetReticle(amount);
    }

    public void EnableVR(bool enable)
    {
        StartCoroutine(R_EnableVR(enable));
    }

    /// <summary>
    /// A device load takes effect at the end of the frame, hence the yield before loadedDeviceName
    /// is checked. If Cardboard did not load, the code falls back to no device. XRSettings.enabled
    /// is set last, after the device change.
    /// </summary>
    public IEnumerator R_EnableVR(bool enable)
    {
        if (enable)
        {
            XRSettings.LoadDeviceByName("cardboard");
            yield return null;
            if (string.IsNullOrEmpty(XRSettings.loadedDeviceName))
            {
                XRSettings.LoadDeviceByName("none");
                yield return null;
            }
        }
        else
        {
            XRSettings.LoadDeviceByName("none");
            yield return null;
        }
        XRSettings.enabled = enable;
    }

    /// <summary>
    /// Joins the SessionEnded notification on construction; the time it receives sets TotalTime and
    /// marks the event DataReady, so Destroy is needed to unsubscribe. The int getters return 0 for
    /// properties never set.
    /// </summary>
    public class Session : CustomEvent
    {

        public Session() : base("Session")
        {
            Notifications<string>.AddListener("SessionEnded", SetTime);
        }

        public void Destroy()
        {
            Notifications<string>.RemoveListener("SessionEnded", SetTime);
        }

        public void SetTime(string time)
        {
            TotalTime = time;
        }

        public string TotalTime
        {
            get
            {
                return GetProperty("TotalTime") as string;
            }
            set
            {
                SetProperty("TotalTime", value);
                DataReady = true;
            }
        }

        public int Matches
        {
            get
            {
                int value = 0;
                if (GetProperty("Matches") != null)
                    value = (int)GetProperty("Matches");

                return value;
            }
            set
            {
                SetProperty("Matches", value);
            }
        }

        public int AdsSeen
        {
            get
            {
                int value = 0;
                if (GetProperty("AdsSeen") != null)
                    value = (int)GetProperty("AdsSeen");

                return value;
            }
            set
            {
                SetProperty("AdsSeen", value);
            }
        }

        public int RewardedAdsSeen
        {
            get
            {
                int value = 0;
                if (GetProperty("RewardedAdsSeen") != null)
                    value = (int)GetProperty("RewardedAdsSeen");

                return value;
            }
            set
            {
                SetProperty("RewardedAdsSeen", value);
            }
        }
    }

    /// <summary>
    /// Same shape as Session under its own event name; EndSession creates it once per install.
    /// </summary>
    public class FirstSession : CustomEvent
    {

        public FirstSession() : base("FirstSession")
        {
            Notifications<string>.AddListener("SessionEnded", SetTime);
        }

        public void Destroy()
        {
            Notifications<string>.RemoveListener("SessionEnded", SetTime);
        }

        public void SetTime(string time)
        {
            TotalTime = time;
        }

        public string TotalTime
        {
            get
            {
                return GetProperty("TotalTime") as string;
            }
            set
            {
                SetProperty("TotalTime", value);
                DataReady = true;
            }
        }

        public int Matches
        {
            get
            {
                int value = 0;
                if (GetProperty("Matches") != null)
                    value = (int)GetProperty("Matches");

                return value;
            }
            set
            {
                SetProperty("Matches", value);
            }
        }

        public int AdsSeen
        {
            get
            {
                int value = 0;
                if (GetProperty("AdsSeen") != null)
                    value = (int)GetProperty("AdsSeen");

                return value;
            }
            set
            {
                SetProperty("AdsSeen", value);
            }
        }
        public int RewardedAdsSeen
        {
            get
            {
                int value = 0;
                if (GetProperty("RewardedAdsSeen") != null)
                    value = (int)GetProperty("RewardedAdsSeen");

                return value;
            }
            set
            {
                SetProperty("RewardedAdsSeen", value);
            }
        }
    }

    /// <summary>
    /// Typed accessors over the event's properties, each returning 0 when unset; SendMatchEvent
    /// writes the values directly through SetProperty.
    /// </summary>
    public class Match : CustomEvent
    {
      
        public Match() : base("Match")
        {
        }

        public int Score
        {
            get
            {
                int value = 0;
                if (GetProperty("Score") != null)
                    value = (int)GetProperty("Score");

                return value;
            }
            set
            {
                SetProperty("Score", value);
            }
        }

        public int TimePlayed
        {
            get
            {
                int value = 0;
                if (GetProperty("TimePlayed") != null)
                    value = (int)GetProperty("TimePlayed");

                return value;
            }
            set
            {
                SetProperty("TimePlayed", value);
            }
        }

        public int BoatsSaved
        {
            get
            {
                int value = 0;
                if (GetProperty("BoatsSaved") != null)
                    value = (int)GetProperty("BoatsSaved");

                return value;
            }
            set
            {
                SetProperty("BoatsSaved", value);
            }
        }

        public int EnemiesDestroyed
        {
            get
            {
                int value = 0;
                if (GetProperty("EnemiesDestroyed") != null)
                    value = (int)GetProperty("EnemiesDestroyed");

                return value;
            }
            set
            {
                SetProperty("EnemiesDestroyed", value);
            }
        }

        public int AdsSeen
        {
            get
            {
                int value = 0;
                if (GetProperty("AdsSeen") != null)
                    value = (int)GetProperty("AdsSeen");

                return value;
            }
            set
            {
                SetProperty("AdsSeen", value);
            }
        }
    }

    /// <summary>
    /// Same accessors as Match under the FirstMatch event name; SendMatchEvent fills it once per
    /// install.
    /// </summary>
    public class FirstMatch : CustomEvent
    {
        public FirstMatch() : base("FirstMatch")
        {
        }

        public int Score
        {
            get
            {
                int value = 0;
                if (GetProperty("Score") != null)
                    value = (int)GetProperty("Score");

                return value;
            }
            set
            {
                SetProperty("Score", value);
            }
        }

        public int TimePlayed
        {
            get
            {
                int value = 0;
                if (GetProperty("TimePlayed") != null)
                    value = (int)GetProperty("TimePlayed");

                return value;
            }
            set
            {
                SetProperty("TimePlayed", value);
            }
        }

        public int BoatsSaved
        {
            get
            {
                int value = 0;
                if (GetProperty("BoatsSaved") != null)
                    value = (int)GetProperty("BoatsSaved");

                return value;
            }
            set
            {
                SetProperty("BoatsSaved", value);
            }
        }
        public int EnemiesDestroyed
        {
            get
            {
                int value = 0;
                if (GetProperty("EnemiesDestroyed") != null)
                    value = (int)GetProperty("EnemiesDestroyed");

                return value;
            }
            set
            {
                SetProperty("EnemiesDestroyed", value);
            }
        }

        public int AdsSeen
        {
            get
            {
                int value = 0;
                if (GetProperty("AdsSeen") != null)
                    value = (int)GetProperty("AdsSeen");

                return value;
            }
            set
            {
                SetProperty("AdsSeen", value);
            }
        }
    }
}
