/*
 * Runs a follow-the-pattern memory game on four pads that unlocks the game-3 secrets. InitGame
 * reveals the pads and starts StartSequence, which plays the first currentScore + 1 steps of a
 * fixed sequence and then enables input. RegisterButtonPress checks each press against the
 * sequence and starts the next, longer round after a full correct repeat. Any mistake runs
 * EndGameSequence, which resets the score and brings back the start button. Scores equal to the
 * four targets unlock secrets 3_1 to 3_4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SecretSamGame : MonoBehaviour 
{
    public List<GameObject> buttons;
    public GameObject startButton;
    public Text counterText;

    /// <summary>
    /// Filled in Start in the same order as buttons, so index n in both lists is pad n and matches
    /// the sound pattern{n}.
    /// </summary>
    public List<LDButton> buttonScripts;
    /// <summary>
    /// A fixed pattern of pad indices 0 to 3. Every round replays it from the start, one step
    /// longer than the last.
    /// </summary>
    private List<int> sequence;

    /// <summary>
    /// Number of rounds cleared in the current run; round r shows r + 1 steps.
    /// </summary>
    private int currentScore;
    /// <summary>
    /// Index of the next sequence step the player must press in the current round.
    /// </summary>
    private int inSequence;
    private bool waitingForInput;

    /// <summary>
    /// Scores that unlock secrets 3_1 to 3_4. Start lowers them to 2, 3, 4 and 5 when
    /// easySecretTargets is set.
    /// </summary>
    private int target1 = 4;
    private int target2 = 10;
    private int target3 = 20;
    private int target4 = 40;

    void Start()
    {
        // The pads stay hidden until InitGame reveals them.
        ShowButtons(false);

        buttonScripts = new List<LDButton>();

        for (int i = 0; i < buttons.Count; i++)        
        {
            buttonScripts.Add(buttons[i].GetComponent<LDButton>());
        }

        sequence = new List<int>();
        sequence.Add(0);
        sequence.Add(2);
        sequence.Add(1);
        sequence.Add(3);
        sequence.Add(2);
        sequence.Add(1);
        sequence.Add(1);
        sequence.Add(0);
        sequence.Add(3);
        sequence.Add(0);
        sequence.Add(3);
        sequence.Add(1);
        sequence.Add(3);
        sequence.Add(1);
        sequence.Add(0);
        sequence.Add(1);
        sequence.Add(2);
        sequence.Add(3);
        sequence.Add(0);
        sequence.Add(3);
        sequence.Add(1);
        sequence.Add(3);
        sequence.Add(0);
        sequence.Add(1);
        sequence.Add(2);
        sequence.Add(0);
        sequence.Add(1);
        sequence.Add(1);
        sequence.Add(3);
        sequence.Add(2);
        sequence.Add(1);
        sequence.Add(0);
        sequence.Add(1);
        sequence.Add(0);
        sequence.Add(1);
        sequence.Add(0);
        sequence.Add(2);
        sequence.Add(0);
        sequence.Add(3);
        sequence.Add(0);

        // The listener keeps the counter text current while this object lives, and OnDestroy
        // removes it.
        EventManager.StartListening("UpdateSecretGrindableCount", UpdateSecretGrindableCount);
        UpdateSecretGrindableCount();

        if (GameTests.instance.easySecretTargets == true)
        {
		    target1 = 2;
		    target2 = 3;
		    target3 = 4;
		    target4 = 5;
        }
    }

    private void UpdateSecretGrindableCount()
    {
    	int _count = GrindablePages.GetSecretUnlockCount(3);
    	counterText.text = _count + " / 4";
    }    

    void ShowButtons(bool _cond)
    {
        for (int i = 0; i < buttons.Count; i++)        
        {
            buttons[i].SetActive(_cond);
        }
    }

    void EnableButtons(bool _cond)
    {
        for (int i = 0; i < buttonScripts.Count; i++)
        {
            buttonScripts[i].enabled = _cond;
        }
    }

    void ResetButtons()
    {
        for (int i = 0; i < buttonScripts.Count; i++)
        {
            buttonScripts[i].ShowUp();
        }
    }

    public void InitGame()
    {
        StartCoroutine(InitGameSequence());
    }

    IEnumerator InitGameSequence()
    {
        MusicManager.instance.StopLoop();
        EnableButtons(false);
        startButton.SetActive(false);

        // Shows pads 0 to 3 one every quarter second, each with its own tone. The buttons list
        // needs at least four entries.
        for (int i = 0; i < 4; i++)        
        {
            yield return new WaitForSeconds(0.25f);
            buttons[i].SetActive(true);
            LD.ScalePop(buttons[i]);
            AudioManager.instance.Play("pattern"+i);
        }

        StartCoroutine(StartSequence());
    }

    /// <summary>
    /// Lights (true) or dims all four pads together by setting their colour and re-running Init.
    /// </summary>
    void ShowButtonsOn(bool _cond)
    {
        for (int i = 0; i < 4; i++)
        {
            buttonScripts[i].myColor = _cond == true ? ButtonColor.SecretSimonOn : ButtonColor.SecretSimonOff;
            buttonScripts[i].Init();
        }
    }

    IEnumerator StartSequence()
    {
        // The pad scripts are disabled while the pattern plays and re-enabled only once it has
        // been shown.
        EnableButtons(false);
        yield return new WaitForSeconds(0.1f);
        ResetButtons();
        // Every round is checked again from its first step.
        inSequence = 0;

        // After a cleared round, a short all-pad flash with the correct sound comes before the
        // replay. The first round skips it.
        if (currentScore > 0)
        {
            yield return new WaitForSeconds(0.2f);
            AudioManager.instance.Play("patternCorrect");

            ShowButtonsOn(true);
            yield return new WaitForSeconds(0.25f);
            ShowButtonsOn(false);
        }

        yield return new WaitForSeconds(1);

        //play sequence
        for (int i = 0; i < currentScore + 1; i++)        
        {
            yield return new WaitForSeconds(0.25f);

            // Example: with currentScore 2, this loop shows sequence[0], [1] and [2], which are
            // pads 0, 2 and 1, each lit for a quarter second.
            int thisPatternNumber = sequence[i % sequence.Count];

            //turnOn
            buttonScripts[thisPatternNumber].myColor = ButtonColor.SecretSimonOn;
            buttonScripts[thisPatternNumber].Init();
            AudioManager.instance.Play("pattern" + thisPatternNumber);

            yield return new WaitForSeconds(0.25f);

            //turnOff
            buttonScripts[thisPatternNumber].myColor = ButtonColor.SecretSimonOff;
            buttonScripts[thisPatternNumber].Init();
        }

        //waitForInput
        yield return new WaitForSeconds(0.25f);
        // A final all-pad flash with patternGo marks the start of input.
        ShowButtonsOn(true);
        AudioManager.instance.Play("patternGo");

        yield return new WaitForSeconds(0.25f);

        waitingForInput = true;
        EnableButtons(true);
        ShowButtonsOn(false);
    }

    IEnumerator EndGameSequence()
    {
        EnableButtons(false);
        yield return new WaitForSeconds(0.1f);
        ResetButtons();
        // Resetting here makes the next InitGame start again from a one-step round.
        currentScore = 0;
        inSequence = 0;

        yield return new WaitForSeconds(0.25f);

        // Hides the pads in reverse order, 3 down to 0, each popping with its tone.
        for (int i = 3; i >= 0; i--)        
        {
            yield return new WaitForSeconds(0.1f);
            AudioManager.instance.Play("pattern" + i);
            LD.ScalePop(buttons[i]);
            yield return new WaitForSeconds(0.1f);
            buttons[i].SetActive(false);
        }

        yield return new WaitForSeconds(0.25f);

        startButton.SetActive(true);
        LD.ScalePop(startButton);
        AudioManager.instance.Play("pop01");

        yield return new WaitForSeconds(0.25f);
        MusicManager.instance.ResumeLoop();
    }

    public void RegisterButtonPress(int _num)
    {
        // inSequence goes back to 0 at each round start, so presses are checked from the first
        // step.
        int numToBeat = sequence[inSequence % sequence.Count];

        if (_num == numToBeat)
        {
            inSequence++;
            AudioManager.instance.Play("pattern"+_num);

            // inSequence passes currentScore only after the last step of the round. For example,
            // the third correct press when currentScore is 2 raises the score to 3 and starts the
            // next round.
            if (inSequence > currentScore)
            {
                currentScore++;

		        // The score rises by one at a time, and each target is compared for equality, so
		        // one run unlocks each secret at most once.
		        if (currentScore == target1)
		        {
		        	GameManager.instance.UnlockSecret(3, 1);
		        }

		        if (currentScore == target2)
		        {
		        	GameManager.instance.UnlockSecret(3, 2);
		        }

		        if (currentScore == target3)
		        {
		        	GameManager.instance.UnlockSecret(3, 3);
		        }

		        if (currentScore == target4)
		        {
		        	GameManager.instance.UnlockSecret(3, 4);
		        }

                StartCoroutine(StartSequence());
            }
        }
        else
        {
            // Any wrong press ends the run at once.
            AudioManager.instance.Play("patternWrong");
            StartCoroutine(EndGameSequence());
        }
    }

    private void OnDestroy()
    {
        EventManager.StopListening("UpdateSecretGrindableCount", UpdateSecretGrindableCount);
    }
}
