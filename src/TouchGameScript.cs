/*
 * Runs a poke-the-belt prize mini game. Start builds a shuffled list of fourteen prizes,
 * SpawnSequence drops them onto a belt in that order at random intervals, and Update scrolls the
 * belt and the spawned items downward. A "PokeGameGo" event calls PokeGameGo, which swaps the idle
 * arm wiggle for a poke tween. Win, given a prize, accepts only the first call after a poke has
 * begun and hands off to WinSequence, which awards the prize. Shared flags decide which coroutine
 * and which tween callback may move the arm or the belt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TouchGameScript : MonoBehaviour
{
    //set up singelton
    public static TouchGameScript instance;
    /// <summary>
    /// Destroyed by CloseGame to end the game.
    /// </summary>
    public GameObject miniGameObject;
    
    public Canvas myCanvas;
    public RectTransform armTransform;
    public BeltScript belt;

    /// <summary>
    /// Arm x positions on the canvas: the idle wiggle swings between armInPos and armOutPos, and a
    /// poke drives to armPokePos and then returns to armInPos.
    /// </summary>
    float armInPos = -585f;
    float armOutPos = -535f;
    float armPokePos = -100f;

    public Transform spawnParent;
    public Text completeSetText;
    public Text setTitle;

    GameObject grindablePrefab;
    GameObject prizePrefab;

    /// <summary>
    /// Kept so PokeSequence can stop the idle wiggle and restart it after a poke that did not win.
    /// </summary>
    Coroutine wiggleRoutine;
    /// <summary>
    /// hasPoked blocks a second poke until PokeSequence finishes. inStartAnimation lets the wiggle
    /// callback move the arm. movingBelt drives both Update and SpawnSequence. armCanMove freezes
    /// the arm once Win succeeds.
    /// </summary>
    bool hasPoked = false;
    bool inStartAnimation = true;
    bool movingBelt = true;
    bool armCanMove = true;
    float beltY;

    List<RectTransform> prizeTransforms;
    List<string> lockedGrindables;


    /// <summary>
    /// Index of the next prizeList entry to spawn; it wraps to 0, so the shuffled order repeats.
    /// </summary>
    int prizeIndex = 0;

    bool hasWon = false;

    /// <summary>
    /// Becomes true at the first poke and is not reset in this class, so Win rejects touches only
    /// before that first poke.
    /// </summary>
    bool canTouch = false;

    List<PrizeType> prizeTypeList;
    List<GamePrize> prizeList;

    void Start()
    {
        // Stays hidden until StartUpSequence has covered the screen with the transition.
        myCanvas.enabled = false;

        instance = this;

        lockedGrindables = GrindablePages.GetLockedCharacters(GrindableType.Common);
        LD.ShuffleList(lockedGrindables);

        prizeTransforms = new List<RectTransform>();

        //Load in all resources
        grindablePrefab = Resources.Load<GameObject>("Prefabs/Customise/Grindable UI");
        prizePrefab = Resources.Load<GameObject>("Prefabs/Customise/GamePrize");

        // Paired with StopListening in OnDestroy.
        EventManager.StartListening("PokeGameGo", PokeGameGo);
        wiggleRoutine = StartCoroutine(Wiggle());
        StartCoroutine(SpawnSequence());


        CharacterCategory currentCategory = Series.GetCategory(GameVars.activeCharacterData.categoryID);

        setTitle.text = currentCategory.name;

        // Chooses the header text from the set's unlocked count; only a count of exactly 4 shows
        // the completed text.
        if (Series.GetSetStat(currentCategory.id).unlocked == 4)
        {
            completeSetText.text = "Set completed!";
        }
        else
        {
            completeSetText.text = "Complete this set!";
        }

        // Music is paused here and restarted with the mini game track at the end of
        // StartUpSequence.
        MusicManager.instance.Pause();
        GameVars.gamePrompt = 5;

        //Prizes for this game plays

        List<string> specialPrizes = new List<string>();

        //Check if any of the characters are locked from this set. If so, add them in
        for (int i = 0; i < currentCategory.characters.Length; i++)
        {
            // Collects the id of each character in the active category that the inventory still
            // has locked.
            if (!InventoryManager.instance.IsGrindableUnlocked(currentCategory.characters[i].id))
            {
                specialPrizes.Add(currentCategory.characters[i].id);
            }
        }

        // When exactly one character of the set is still locked, it is remembered so that
        // WinSequence can treat winning it as completing the set.
        if (specialPrizes.Count == 1)
        {
            lastInSetId = specialPrizes[0];
        }

        //Add random tiered prizes onto the rest
        for (int i = specialPrizes.Count; i < 3; i++)
        {
            // Pads the list to three ids with random characters. For example, one locked character
            // gives 1 + 2 random ids, while three or more locked characters add none.
            specialPrizes.Add(GrindablePages.GetRandomCharacterByChance());
        }

		// Fourteen slots: six SC, five HC and three Grindable.
		prizeTypeList = new List<PrizeType>();

		prizeTypeList.Add (PrizeType.SC);
		prizeTypeList.Add (PrizeType.SC);
		prizeTypeList.Add (PrizeType.SC);
		prizeTypeList.Add (PrizeType.SC);
		prizeTypeList.Add (PrizeType.SC);
		prizeTypeList.Add (PrizeType.SC);
		prizeTypeList.Add (PrizeType.HC);
		prizeTypeList.Add (PrizeType.HC);
		prizeTypeList.Add (PrizeType.HC);
		prizeTypeList.Add (PrizeType.HC);
		prizeTypeList.Add (PrizeType.HC);
		prizeTypeList.Add (PrizeType.Grindable);
		prizeTypeList.Add (PrizeType.Grindable);
		prizeTypeList.Add (PrizeType.Grindable);

        prizeList = new List<GamePrize>(); ;

        for (int i = 0; i < prizeTypeList.Count; i++)
        {
            PrizeType prizeTypeSelected = prizeTypeList[i];

            if(prizeTypeSelected == PrizeType.Dud)
            {
                prizeList.Add(new GamePrize());
                continue;
            }

            if(prizeTypeSelected == PrizeType.HC)
            {
				// HC prizes are a fixed 25, while SC prizes take their amount from
				// GameManager.GetCoinReward.
				int hcReward = 25;
                prizeList.Add(new GamePrize(GameCurrency.HC, hcReward));
                continue;
            }

            if (prizeTypeSelected == PrizeType.SC)
            {
                UnityEngine.Random.Range(100, 1000);
                prizeList.Add(new GamePrize(GameCurrency.SC, GameManager.instance.GetCoinReward()));
                continue;
            }

            if (prizeTypeSelected == PrizeType.Grindable)
            {
                // The three Grindable slots take ids from the front of specialPrizes in turn, so
                // only its first three entries are used. A "-1" at the front becomes a coin prize
                // instead and is not removed.
                if (specialPrizes[0] == "-1")
                {
					int coinValue = GameManager.instance.GetCoinReward();
                    prizeList.Add(new GamePrize(GameCurrency.SC, coinValue));
                }
                else
                {
                    prizeList.Add(new GamePrize(specialPrizes[0]));
                    specialPrizes.RemoveAt(0);
                }
                continue;
            }
        }

        // The belt order is random for each play, but SpawnPrize repeats that order once it wraps.
        LD.ShuffleList(prizeList);

        StartCoroutine(StartUpSequence());
    }

    /// <summary>
    /// DoTransitionIn keeps the cover on screen, so the canvas is enabled behind it after 0.5 s and
    /// revealed by the explicit DoTransitionOut. Music starts once the cover has moved off.
    /// </summary>
    IEnumerator StartUpSequence()
    {
        TransitionManager.instance.DoTransitionIn();
        yield return new WaitForSeconds(0.5f);
        myCanvas.enabled = true;
        TransitionManager.instance.DoTransitionOut();
        yield return new WaitForSeconds(0.5f);
        MusicManager.instance.PlayLoop(MusicTrack.MiniGame);
    }

    public void PokeGameGo()
    {
        // Repeat events are ignored until PokeSequence ends without a win.
        if (!hasPoked)
        {
            hasPoked = true;
            // Clearing inStartAnimation turns ChangeArmPos into a no-op, so a wiggle tween that is
            // still running cannot fight the poke tween.
            inStartAnimation = false;
            StartCoroutine(PokeSequence());
        }
    }

    IEnumerator SpawnSequence()
    {
        // Keeps waiting while the belt is stopped but spawns nothing, and resumes spawning when
        // movingBelt is true again.
        while (true)
        {
            // The gap between spawns is 0.01 to 0.5 s.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.5f));
			if (movingBelt) {
				SpawnPrize ();
			}
        }
    }

    void SpawnPrize()
    {
        GameObject newItem = Instantiate(prizePrefab);

        newItem.transform.SetParent(spawnParent);
        // Items are scaled to 70–90 % and placed within ±130 x and ±10 y of spawnParent.
        newItem.transform.localScale = Vector2.one * UnityEngine.Random.Range(0.7f, 0.9f);

        // Registered so that Update can move it. Update nulls the slot when it destroys the item,
        // so the list only grows.
        prizeTransforms.Add(newItem.GetComponent<RectTransform>());

        newItem.GetComponent<GamePrizeObject>().Init(prizeList[prizeIndex]);

        Vector2 spawnPos = new Vector2(UnityEngine.Random.Range(-130f, 130f), UnityEngine.Random.Range(-10f, 10f));

        newItem.transform.localPosition = spawnPos;

        prizeIndex++;

        // With fourteen prizes, the fifteenth spawn shows prizeList[0] again.
        if(prizeIndex == prizeList.Count)
        {
            prizeIndex = 0;
        }
    }

    IEnumerator PokeSequence()
    {
        // From here on, Win can accept a touch.
        canTouch = true;
        AudioManager.instance.Play("swoosh01");
        AudioManager.instance.Play("boing");
        // The poke tween uses ChangeArmPos2, which ignores inStartAnimation, and starts from the
        // arm's current x so that a half-finished wiggle does not make the arm jump.
        LD.ValueTo(ChangeArmPos2, iTween.Hash("time", 0.4f, "from", armTransform.anchoredPosition.x, "to", armPokePos, "onupdate", "ChangeArmPos2", "easetype", iTween.EaseType.easeInOutQuad));

        if (wiggleRoutine != null)
        {
            StopCoroutine(wiggleRoutine);
        }

        // Waits out the 0.4 s outward tween before starting the 1 s return to armInPos.
        yield return new WaitForSeconds(0.4f);

        LD.ValueTo(ChangeArmPos2, iTween.Hash("time", 1f, "from", armTransform.anchoredPosition.x, "to", armInPos, "onupdate", "ChangeArmPos2", "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(1f);

        // After a win, the arm and belt stay stopped; otherwise the idle state is restored and
        // another poke is allowed.
        if (!hasWon)
        {
            movingBelt = true;
            inStartAnimation = true;

            hasPoked = false;

            wiggleRoutine = StartCoroutine(Wiggle());
        }
    }

    /// <summary>
    /// Plays boo or cheer, stops the music and waits 1 s, then awards by type. Coins go straight to
    /// GameManager.GivePrize, with no transition or CloseGame in this branch. The set's last locked
    /// character is unlocked, selected and shown with the CompletedSet prefab. Any other grindable
    /// opens the GrindableScreen before GivePrize. Both grindable branches award while the
    /// transition covers the screen, then close the game.
    /// </summary>
    IEnumerator WinSequence(GamePrize _prize)
    {
        if (_prize.myType == PrizeType.Dud)
        {
            AudioManager.instance.Play("boo");
        }
        else
        {
            AudioManager.instance.Play("cheer");
        }

        MusicManager.instance.StopLoop();

        yield return new WaitForSeconds(1f);

        //If winning coins, just give coins
        if(_prize.myType == PrizeType.HC || _prize.myType == PrizeType.SC)
        {
            GameManager.instance.GivePrize(_prize);
        }
        //elif you won the last piece of the puzzle, go straight to end sequence
        else if (_prize.grindableID == lastInSetId)
        {
            TransitionManager.instance.DoTransitionIn();
            yield return new WaitForSeconds(1f);
            InventoryManager.instance.UnlockGrindable(lastInSetId);
            InventoryManager.instance.SelectGrindable(lastInSetId);
            Instantiate(Resources.Load<GameObject>("Prefabs/CompletedSet"));
            yield return new WaitForSeconds(0.2f);
            TransitionManager.instance.DoTransitionOut();
            CloseGame();
        }
        //else open up the page, get the reward and fade out
        else
        {
            TransitionManager.instance.DoTransitionIn();
            yield return new WaitForSeconds(1f);
            GrindableScreen.instance.contentContainer.gameObject.SetActive(true);
            GrindableScreen.instance.SetUpGame(false);
            GameManager.instance.GivePrize(_prize);
            yield return new WaitForSeconds(0.2f);
            TransitionManager.instance.DoTransitionOut();
            CloseGame();
        }
        GameVars.justWonAGame = 1;
    }

    /// <summary>
    /// Returns true only for the first call after a poke has begun. That call stops the belt and
    /// spawning and freezes the arm before WinSequence runs; later calls return false.
    /// </summary>
    public bool Win(GamePrize _prize)
    {
        if (!canTouch)
        {
            return false;
        }

        bool finalResult = false;

        if (!hasWon)
        {
            armCanMove = false;
            finalResult = true;
            hasWon = true;
            movingBelt = false;
            StartCoroutine(WinSequence(_prize));
        }

        return finalResult;
    }

    IEnumerator Wiggle()
    {
        // Each half-swing takes 0.5 s, so one full wiggle between armInPos and armOutPos lasts 1
        // s.
        float time = 0.5f;

        while (true)
        {
            LD.ValueTo(ChangeArmPos, iTween.Hash("time", time, "from", armInPos, "to", armOutPos, "onupdate", "ChangeArmPos", "easetype", iTween.EaseType.easeInOutQuad));

            yield return new WaitForSeconds(time);

            LD.ValueTo(ChangeArmPos, iTween.Hash("time", time, "from", armOutPos, "to", armInPos, "onupdate", "ChangeArmPos", "easetype", iTween.EaseType.easeInOutQuad));

            yield return new WaitForSeconds(time);
        }
    }

    void ChangeArmPos(float _x)
    {
        // Skipped while a poke is under way or after a win.
        if (inStartAnimation && armCanMove)
        {
            armTransform.anchoredPosition = new Vector2(_x, 20f);
        }
    }

    void ChangeArmPos2(float _x)
    {
        if (armCanMove)
        {
            armTransform.anchoredPosition = new Vector2(_x, 20f);
        }
    }

    void Update()
    {
        if (movingBelt)
        {
            // The belt moves 1500 units per second, and SetBeltPos receives beltY * 0.004, for
            // example 6 after one second.
            float moveAmount = 1500f * Time.deltaTime;

            beltY += moveAmount;

            belt.SetBeltPos(beltY * 0.004f);

            for (int i = 0; i < prizeTransforms.Count; i++)
            {
				// Slots of items that have already left are null and are skipped.
				if (prizeTransforms [i] != null) {
					Vector2 pos = prizeTransforms [i].anchoredPosition;

					float angleMove = UnityEngine.Random.Range (0.5f, 1.1f);

					Vector3 eulerAngles = prizeTransforms [i].localEulerAngles;
					// Even-indexed items turn one way and odd ones the other way, by a small
					// random amount each frame.
					eulerAngles.z += LD.NormailiseAngle (angleMove * UnityEngine.Random.Range (0.1f, 0.4f) * (i % 2 == 0 ? 1 : -1));
					prizeTransforms [i].localEulerAngles = eulerAngles;

					// Each item falls 50–110 % of the belt's distance this frame, so items drift
					// apart.
					pos.y -= moveAmount * UnityEngine.Random.Range (0.5f, 1.1f);
					prizeTransforms [i].anchoredPosition = pos;

					// Below -3000 the item is destroyed and its slot is kept as null, so the
					// indices of later items do not shift.
					if (pos.y < -3000f) {
						Destroy (prizeTransforms [i].gameObject);
						prizeTransforms [i] = null;
					}
				}
            }
        }
    }

	/// <summary>
	/// Stays "-1" unless exactly one character of the set was locked at Start.
	/// </summary>
	string lastInSetId = "-1";

    public void CloseGame()
    {
        Destroy (miniGameObject);
    }
    //---------------------------------------------------
    private void OnDestroy()
    {
        // Clears the singleton and detaches the event handler registered in Start.
        instance = null;
        EventManager.StopListening("PokeGameGo", PokeGameGo);
    }
}
