/*
 * The end-of-run score panel. ShowEndScore shows the distance and whether it is a new high score.
 * AddBonus pays the bonus into the run's coin counter: the distance bonus (GameVars.runEarnings,
 * worked out by GameManager.GetEarnings) plus what the Multiplier upgrade ("Earn coins quicker")
 * adds to all the run's coins, which it multiplies by 1 + (level - 1) × coinMultiplierPerLevel,
 * the value its tab shows. Once the score and any key have been shown, it opens the earnings
 * panel through GameManager.AfterEndDelay. The wait follows
 * GameVars.endSequenceTimeMultiplier, so skipping the end shortens it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndScoreScript : MonoBehaviour
{
    //Singleton
    public static EndScoreScript instance;
    public GameObject myPanel;
    public Text scoreText;
    public Text highScoreText;
    public Text bonusText;

    int score;
    bool isHighScore;
    Coroutine endRoutine;

    void Start()
    {
        instance = this;
        myPanel.SetActive(false);
    }

    public void ShowEndScore(int _score, bool _isHighScore)
    {
        score = _score;
        isHighScore = _isHighScore;

        myPanel.SetActive(true);
        scoreText.text = LanguageManager.instance.MetreSuffix(_score);
        LD.ScalePop(scoreText.gameObject);

        highScoreText.enabled = _isHighScore;
        bonusText.enabled = false;

        if (_isHighScore)
        {
            highScoreText.text = LanguageManager.instance.Get("NEW HIGHSCORE!");
            LD.ScalePop(highScoreText.gameObject);
            AudioManager.instance.Play("highscore");
        }
    }

    public void AddBonus()
    {
        int coins = DestructionScript.instance.GetScore();
        int level = InventoryManager.instance.GetGrindStat(GrindStat.Multiplier);
        float multiplier = 1f + (level - 1f) * GameSettings.instance.coinMultiplierPerLevel;
        int bonus = Mathf.RoundToInt((coins + GameVars.runEarnings) * multiplier) - coins;

        DestructionScript.instance.AddToScore(bonus, null, true);

        bonusText.enabled = true;
        LD.ValueTo(ChangeBonus, iTween.Hash("time", 0.5f * GameVars.endSequenceTimeMultiplier, "from", 0f, "to", (float)bonus, "onupdate", "ChangeBonus"));
        AudioManager.instance.PlayCurrencyTick();

        int gems = InventoryManager.instance.GetCurrency(GameCurrency.HC) - GameVars.hcAtStartOfRun;
        AnalyticsManager.instance.LogRunEnd(score, DestructionScript.instance.GetScore(), gems, isHighScore, GameVars.gotKeyInRun);

        if (endRoutine != null)
        {
            StopCoroutine(endRoutine);
        }
        endRoutine = StartCoroutine(EarningsAfterDelay());
    }

    void ChangeBonus(float _amount)
    {
        bonusText.text = string.Format(LanguageManager.instance.Get("plus amount"), LanguageManager.instance.FormatNumber(Mathf.RoundToInt(_amount)));
    }

    /// <summary>
    /// 1.5 s for the score; a key won in the run adds the time GameManager and NewKey take to fly
    /// it to the corner (one more second after a high score).
    /// </summary>
    IEnumerator EarningsAfterDelay()
    {
        float delay = 1.5f;
        if (GameVars.gotKeyInRun)
        {
            delay += isHighScore ? 4f : 3f;
        }

        float waited = 0;
        while (waited < delay * GameVars.endSequenceTimeMultiplier)
        {
            waited += Time.deltaTime;
            yield return null;
        }

        endRoutine = null;
        GameManager.instance.AfterEndDelay();
    }

    public void HideEndScore()
    {
        if (endRoutine != null)
        {
            StopCoroutine(endRoutine);
            endRoutine = null;
        }
        myPanel.SetActive(false);
    }
}
