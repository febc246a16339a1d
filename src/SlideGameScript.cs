/*
 * Runs a slot-picking minigame. Start fills each container with a randomly chosen locked uncommon
 * character and gives it a trigger collider. Update swings an arm up and down with eased ping-pong
 * motion and enlarges the slot it points at. The SlideGameGo event makes the arm slow to a stop,
 * after which PokeSequence pushes it sideways. When a container's trigger is touched, it calls
 * Win: the first call freezes the arm and runs the unlock sequence, and later calls are refused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlideGameScript : MonoBehaviour {

	/// <summary>
	/// Set in Start so that containers can report a touch through Win.
	/// </summary>
	public static SlideGameScript instance;

	public RectTransform armTransform;
	public List <GameObject> grindableContainers;
	public GameObject grindablePrefab;

	private bool armCanMove = true;

	private float armTop = 350;
	private float armBottom = -300;
	private float slotHeight;
	private float _y;
	private float armInX = -690;
	private float speed = 2;
	private bool sliding = true;
	private bool slowDown = false;
	private bool hasStopped = false;
	private bool hasWon = false;

	private float pos = 0;
	private float armPokePos = 0;

	private List<string> lockedGrindables;
	private int selectedNum = 0;

	private void Start () {
		
		instance = this;

		// 350 - (-300) gives a travel range of 650 units.
		slotHeight = armTop - armBottom;

		EventManager.StartListening ("SlideGameGo", SlideGameGo);

		lockedGrindables = GrindablePages.GetLockedCharacters(GrindableType.Uncommon);
		LD.ShuffleList<string> (lockedGrindables);

		for (int i = 0; i < grindableContainers.Count; i++) {

			// Ids wrap around when there are fewer locked characters than containers: two shuffled
			// ids over four slots give A, B, A, B. With none locked, each slot gets a random
			// uncommon character.
			var thisID = lockedGrindables.Count > 0 ? lockedGrindables[i % lockedGrindables.Count] : GrindablePages.GetRandomCharacterFromType(GrindableType.Uncommon);

			// A dynamic body with zero gravity lets the trigger collider below raise trigger
			// events without the container falling.
			Rigidbody2D rb = grindableContainers[i].AddComponent<Rigidbody2D> ();
			rb.bodyType = RigidbodyType2D.Dynamic;
			rb.gravityScale = 0;

			BoxCollider2D boxy = grindableContainers[i].AddComponent<BoxCollider2D> ();
			boxy.size = new Vector2 (100, 100);
			boxy.isTrigger = true;

			SliderGameGrindableContainer thisContainer = grindableContainers[i].AddComponent<SliderGameGrindableContainer> ();
			thisContainer.myID = thisID;

			GameObject grindable = Instantiate<GameObject> (grindablePrefab);
			grindable.transform.SetParent (grindableContainers [i].transform);
			grindable.transform.localScale = Vector2.one * 0.7f;
			grindable.transform.localPosition = Vector2.zero;

			Wobble wobbly = grindable.AddComponent<Wobble> ();
			// Even-numbered slots wobble in the opposite direction to odd ones.
			if (i % 2 == 0) {
				wobbly.reverse = true;
			}

			CharacterData user = Series.GetCharacterById (thisID);
			grindable.GetComponent<GrindableUI> ().Init (user, true);

			thisContainer.myGrindable = grindable;
		}

	}

	/// <summary>
	/// Only the first call returns true and starts the win sequence; every later call returns
	/// false.
	/// </summary>
	public bool Win (string _winningID) {

		bool didWin = false;

		if (!hasWon) {
			armCanMove = false;
			didWin = true;
			hasWon = true;
			StartCoroutine (WinSequence (_winningID));
		}

		return didWin;
	}

	/// <summary>
	/// Cheers and stops the music, waits a second, unlocks the winner, sets justWonAGame to 2 and
	/// removes the minigame.
	/// </summary>
	private IEnumerator WinSequence (string _winningID) {
		AudioManager.instance.Play ("cheer");
		MusicManager.instance.StopLoop();

		yield return new WaitForSeconds (1f);

		GrindableScreen.instance.UnlockFromGame (_winningID);
		GameVars.justWonAGame = 2;
		Destroy (gameObject);
	}

	private void Update () {

		// PingPong keeps t between 0 and 1, and SmoothStep eases the ends. At speed 2, one sweep
		// from top to bottom takes 0.5 seconds. For example, t=0.5 gives y = 350 - 325 = 25, which
		// is slot 1.
		pos += speed * Time.deltaTime;
		float t = Mathf.SmoothStep(0.0f, 1.0f, Mathf.PingPong(pos, 1.0f)); // ping pong with ease in/out
		_y = armTop - (t * slotHeight);


		int newNum = 0;

		// Bands are above 200, 200 to 0, 0 to -200, and below -200. A y of exactly 200, 0 or -200
		// matches no band and leaves newNum at 0.
		if (_y > 200) {
			newNum = 0;
		} else if (_y < 200 && _y > 0) {
			newNum = 1;
		} else if (_y < 0 && _y > -200) {
			newNum = 2;
		} else if (_y < -200) {
			newNum = 3;
		}

		// The sound and scaling happen only when the slot changes, not every frame.
		if (newNum != selectedNum) {
			selectedNum = newNum;
			ShowSelection ();
		}

			// Cleared by PokeSequence, so the arm stops following _y once the poke begins.
			if (sliding) {
				armTransform.anchoredPosition = new Vector2(armInX, _y);
			}

			// The decay is per frame: going from 2 below 0.01 takes about 292 frames, roughly 4.9
			// seconds at 60 fps.
			if (slowDown) {
				speed *= 0.982f;
			}

			// hasStopped makes sure the poke starts only once.
			if (speed < 0.01f && !hasStopped) {
				hasStopped = true;
				speed = 0f;
				StopArm ();
				StartCoroutine (PokeSequence ());
			}

	}

	private void ShowSelection () {
		// Slot 0 plays slideSelect3 and slot 3 plays slideSelect0. The selected container is
		// scaled to 1.5 and the rest to 1.
		AudioManager.instance.Play ("slideSelect" + (3 - selectedNum), 0.25f);
		for (int i = 0; i < grindableContainers.Count; i++) {
			float thisScale = (i == selectedNum) ? 1.5f : 1f;
			grindableContainers [i].transform.localScale = Vector3.one * thisScale;
		}
	}

	/// <summary>
	/// Waits 0.25 seconds, then tweens the arm's x from where it is to 0 over 0.25 seconds with a
	/// quad ease.
	/// </summary>
	private IEnumerator PokeSequence () {

		print ("POKE");
	
		sliding = false;

		yield return new WaitForSeconds (0.25f);

		AudioManager.instance.Play ("swoosh01");

		AudioManager.instance.Play ("boing");
		LD.ValueTo(ChangeArmPos2, iTween.Hash ("time", 0.25f,
			"from", armTransform.anchoredPosition.x,
			"to", armPokePos,
			"onupdate", "ChangeArmPos2",
			"easetype", iTween.EaseType.easeInOutQuad
		));

		yield return new WaitForSeconds (1f);

	}

	/// <summary>
	/// Ignored once armCanMove is false, so the arm freezes as soon as Win succeeds.
	/// </summary>
	private void ChangeArmPos2 (float _x) {
		if (armCanMove) {
			armTransform.anchoredPosition = new Vector2 (_x, armTransform.anchoredPosition.y);
		}
	}

	private void StopArm () {

	}

	/// <summary>
	/// Triggered by the SlideGameGo event; it only starts the slowdown, and Update handles the
	/// stop.
	/// </summary>
	private void SlideGameGo () {
		slowDown = true;
	}

	/// <summary>
	/// Removes the listener so the event no longer calls into a destroyed object.
	/// </summary>
	private void OnDestroy() {
		EventManager.StopListening("SlideGameGo", SlideGameGo);
	}

}
