/*
 * Drives the game's canvas. Panels are switched directly with SetActive or through triggers and
 * bools on the canvas Animator, and the in-game texts for points, rounds and lives are written
 * here. Score values come from GameManager.Instance, so that singleton must exist before Start
 * calls LoadStartPanel. Start also caches the Animator on this object and the Image on the first
 * child of reticleGame, so any method using them must run after Start. The reticle fill rises at
 * once but falls through a single decay coroutine tracked in _reticleCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Controls the UI transitions (activate and deactivate panels) of the Game
public class UIManager : MonoBehaviour
{
    [Header("Start Panel")]
    public GameObject startPanel;
    public Text highScoreStartPanel;
    public Text lastScoreStartPanel;

    [Header("Game Over Panel")]
    public GameObject losePanel;
    public Text ships;
    public Text ghosts;
    public Text crows;
    public Text score;
    public Text highScoreEndPanel;
    public Text lastScoreEndPanel;
    public float timeToMainMenu;

    [Header("Try Again Panel")]
    public GameObject tryAgainPanel;
    public Text lifesCount;

    [Header("Ingame Canvas")]
    public Text pointsGame;
    public Text pointsDisplayGame;
    public Text xGame;

    public Text roundsGame;
    public GameObject lifesGame;
    public GameObject reticleGame;
    /// <summary>
    /// Fill image of the reticle, taken from the first child of reticleGame in Start.
    /// </summary>
    Image _reticleFill;

    /// <summary>
    /// Non-null while DecreaseAmountR runs; DecreaseAmount checks it so that only one decay runs at
    /// a time.
    /// </summary>
    Coroutine _reticleCoroutine;
    public AudioClipWrapper pirateLaugh;
    Animator _canvasAnimator;
    void Start()
    {
        _canvasAnimator = GetComponent<Animator>();
        _reticleFill = reticleGame.transform.GetChild(0).GetComponent<Image>();
        LoadStartPanel();
    }

    /// <summary>
    /// Restarts the UI when the level Retry
    /// </summary>
    public void Reset()
    {

        // Each child of lifesGame must carry an Animator; clearing "dead" brings every life icon
        // back. Unity also calls a parameterless Reset in the editor when the component is added
        // or reset.
        for (int i = 0; i < lifesGame.transform.childCount; i++)
        {
            lifesGame.transform.GetChild(i).GetComponent<Animator>().SetBool("dead", false);
        }
        pointsGame.text = "0";
        pointsDisplayGame.text = "0";
        roundsGame.text = "0";
    }

    /// <summary>
    /// Same as Reset() but puts in the given points and round counts instead of zeros.
    /// </summary>
    public void Reset(int points, int rounds)
    {

        for (int i = 0; i < lifesGame.transform.childCount; i++)
        {
            lifesGame.transform.GetChild(i).GetComponent<Animator>().SetBool("dead", false);
        }

        pointsGame.text = points.ToString();
        pointsDisplayGame.text = points.ToString();
        roundsGame.text = rounds.ToString();
    }
    /// <summary>
    /// This Method Deactivate some UI panels
    /// </summary>
    public void StartGame()
    {
        // Besides firing the animator trigger, shows the lives and points and zeroes both point
        // texts, so a new run never shows the last score.
        _canvasAnimator.SetTrigger("gameStart");
        ShowLifes(true);
        ShowPoints(true);
        pointsGame.text = "0";
        pointsDisplayGame.text = "0";
    }
    /// <summary>
    /// Enables or Disables the StartPanel
    /// </summary>
    public void EnableMainMenu(int enable)
    {
        startPanel.SetActive(enable > 0);
    }

    /// <summary>
    /// Enables or Disables the GameOver (LosePanel)
    /// </summary>
    public void EnableGameOver(int enable)
    {
        // Lives are hidden before the lose panel is shown; disabling only hides the panel and
        // leaves the lives as they are.
        if (enable > 0)
        {
            ShowLifes(false);
            losePanel.SetActive(true);
        }
        else
        {
            losePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Enables or Disables the TryAgainPanel
    /// </summary>
    public void EnableTryAgainMenu(int enable)
    {
        tryAgainPanel.SetActive(enable > 0);
    }

    public void ShowTryAgainPanel(bool enabled)
    {
        _canvasAnimator.SetBool("tryAgain", enabled);
    }



    IEnumerator DisablePanel()
    {
        yield return new WaitForSeconds(1f);
        startPanel.SetActive(false);
    }
    /// <summary>
    /// This method Load de UIElements of the startPanel
    /// </summary>
    public void LoadStartPanel()
    {
        // Reads the current values from GameManager, so the texts are only correct after
        // GameManager has updated its scores.
        highScoreStartPanel.text = GameManager.Instance.GetHighScore().ToString();
        lastScoreStartPanel.text = GameManager.Instance.GetLastScore().ToString();
    }
    /// <summary>
    /// This method controls the UI on del level when the player Lose (enable o disable the LosePanel)
    /// </summary>
    public void UILose(bool active, float points, bool tryAgain)
    {
        // Refreshes the end panel and also the start panel's texts, so returning to the main menu
        // shows the new high and last scores without calling LoadStartPanel.
        ships.text = GameManager.Instance.GetBoatsSaved().ToString();
        ghosts.text = GameManager.Instance.Ghosts.ToString();
        crows.text = GameManager.Instance.Crows.ToString();
        score.text = GameManager.Instance.GetLastScore().ToString();
        highScoreEndPanel.text = GameManager.Instance.GetHighScore().ToString();
        lastScoreEndPanel.text = GameManager.Instance.GetPrevScore().ToString();
        highScoreStartPanel.text = GameManager.Instance.GetHighScore().ToString();
        lastScoreStartPanel.text = GameManager.Instance.GetLastScore().ToString();

        ShowPoints(false);
        ShowLifes(false);


        // The tryAgain bool is set before the gameOver trigger so the value is already in place
        // when the Animator takes the trigger.
        _canvasAnimator.SetBool("tryAgain", tryAgain);
        _canvasAnimator.SetTrigger("gameOver");
    }
    public void ShowMainMenu()
    {
        _canvasAnimator.SetTrigger("mainMenu");
    }


    /// <summary>
    /// This method Update de points on UIManager
    /// </summary>
    public void SetPoints(float points)
    {
        // Only pointsDisplayGame's text changes; the bounce runs on pointsGame's Animator.
        pointsDisplayGame.text = points.ToString();
        pointsGame.GetComponent<Animator>().SetTrigger("bounce");
    }
    public void SetPointsWithoutBounce(float points)
    {
        pointsDisplayGame.text = points.ToString();
    }

    public void SetLifes(int lifes)
    {
        lifesCount.text = lifes.ToString();
    }

    /// <summary>
    /// This method Update the round number on UIManager
    /// </summary>
    public void SetRound(int savedBoats)
    {
        // Both the round number and xGame play their bounce trigger together.
        roundsGame.text = savedBoats.ToString();
        roundsGame.GetComponent<Animator>().SetTrigger("bounce");
        xGame.GetComponent<Animator>().SetTrigger("bounce");
    }

    /// <summary>
    /// This method show or hide the pirate lifes
    /// </summary>
    public void ShowLifes(bool show)
    {
        for (int i = 0; i < lifesGame.transform.childCount; i++)
        {
            // Sets the "in" bool on every life icon's Animator, just as Reset does for "dead".
            lifesGame.transform.GetChild(i).GetComponent<Animator>().SetBool("in", show);
        }
    }
    public void ShowPoints(bool show)
    {

        pointsGame.GetComponent<Animator>().SetBool("enable", show);
    }

    public void ShowReticle(bool show)
    {
        reticleGame.SetActive(show);
        // Hiding passes 0, which is never above the current fill, so it starts the decay coroutine
        // rather than clearing the fill at once.
        if (!show)
        {
            SetReticle(0);
        }
    }

    public void SetReticle(float amount)
    {
        // A higher value shows at once, but any value at or below the current fill starts the
        // decay to zero and does not stop at the given value: with fill 0.6, SetReticle(0.4) fades
        // the fill to 0. A rise while the decay is running is still pulled down by that coroutine.
        if (amount > _reticleFill.fillAmount)
        {
            _reticleFill.fillAmount = amount;
        }
        else
        {
            DecreaseAmount(); 
        }
    }

    public void DecreaseAmount()
    {
        if (_reticleCoroutine == null)
        {
            _reticleCoroutine = StartCoroutine(DecreaseAmountR()); 
        }
    }

    IEnumerator DecreaseAmountR()
    {

        // Each frame moves the fill a share of deltaTime*2.5 toward zero; at 60 fps that is about
        // 4%, so 1.0 becomes about 0.958. The loop ends below 0.02, because the lerp alone would
        // only creep toward zero.
        while (_reticleFill.fillAmount > 0.02f)
        {
            _reticleFill.fillAmount = Mathf.Lerp(_reticleFill.fillAmount, 0f, Time.deltaTime * 2.5f);
            yield return new WaitForEndOfFrame();
        }
        // Snaps the remaining fill to zero and clears the handle so a later DecreaseAmount can
        // start a new decay.
        _reticleFill.fillAmount = 0;
        _reticleCoroutine = null;

    }

    public void PlayPirate()
    {
        // Plays pirateLaugh through the shared sound manager reached through Comp.MainGame.
        Comp.MainGame.soundManager.PlayDialog(pirateLaugh, true, false);
    }
}
