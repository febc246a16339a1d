/*
 * Detects sequences of 1, 2 and 3 button presses and turns on cheat flags in GameVars. Three
 * public handlers feed EnterCode, which appends the digit to a rolling history and checks whether
 * its tail matches any of five fixed sequences. A match sets that flag and runs a short feedback
 * sequence that raises CheckCheats and closes the settings screen. DisableCheats clears all five
 * flags and raises the same event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;


public class Cheats : MonoBehaviour {

	public TextMeshProUGUI cheatsText;

	/// <summary>
	/// Rolling history of pressed digits; CheckCode drops the oldest entry once the count passes
	/// 20, so after each check it holds at most 20, which is enough for the 13-digit backwardsCode.
	/// </summary>
	private List<int> inputedCode;
	private List<int> bigGrindableCode;
	private List<int> smallGrindableCode;
	private List<int> pixelCode;
	private List<int> spaceCode;
	private List<int> backwardsCode;

	void Start ()
	{
		inputedCode = new List<int> ();

		bigGrindableCode = new List <int> ();
		bigGrindableCode.Add (1);
		bigGrindableCode.Add (2);
		bigGrindableCode.Add (3);
		bigGrindableCode.Add (3);
		bigGrindableCode.Add (2);
		bigGrindableCode.Add (1);

		smallGrindableCode = new List <int> ();
		smallGrindableCode.Add (3);
		smallGrindableCode.Add (2);
		smallGrindableCode.Add (1);
		smallGrindableCode.Add (1);
		smallGrindableCode.Add (2);
		smallGrindableCode.Add (3);

		pixelCode = new List <int> ();
		pixelCode.Add (3);
		pixelCode.Add (3);
		pixelCode.Add (3);
		pixelCode.Add (1);
		pixelCode.Add (1);
		pixelCode.Add (1);
		pixelCode.Add (2);
		pixelCode.Add (2);
		pixelCode.Add (2);

		spaceCode = new List <int> ();
		spaceCode.Add (1);
		spaceCode.Add (3);
		spaceCode.Add (1);
		spaceCode.Add (3);
		spaceCode.Add (2);
		spaceCode.Add (2);
		spaceCode.Add (2);

		backwardsCode = new List <int> ();
		backwardsCode.Add (3);
		backwardsCode.Add (2);
		backwardsCode.Add (1);
		backwardsCode.Add (3);
		backwardsCode.Add (2);
		backwardsCode.Add (1);
		backwardsCode.Add (3);
		backwardsCode.Add (2);
		backwardsCode.Add (1);
		backwardsCode.Add (3);
		backwardsCode.Add (2);
		backwardsCode.Add (1);
		backwardsCode.Add (1);
	}

	/// <summary>
	/// Each button handler sends one digit through EnterCode, which stores it and then checks it.
	/// </summary>
	public void Code1 ()
	{
		EnterCode (1);
	}

	public void Code2 ()
	{
		EnterCode (2);
	}

	public void Code3 ()
	{
		EnterCode (3);
	}

	void EnterCode (int _num)
	{
		inputedCode.Add (_num);
		CheckCode ();
	}

	/// <summary>
	/// True when the last _reference.Count entries of _input equal _reference in order, whatever
	/// came earlier. For example, input 3,1,2,3,3,2,1 against bigGrindableCode 1,2,3,3,2,1 compares
	/// indices 1 to 6 and matches. Input shorter than the reference never matches.
	/// </summary>
	bool CompareCodes (List<int> _input, List<int> _reference)
	{
		bool result = true;

		if (_input.Count >= _reference.Count) {
			int num = 0;
			for (int i = _input.Count - _reference.Count; i < _input.Count; i++) {
				if (_input [i] != _reference [num]) {
					result = false;
				}
				num++;
			}
		} else {
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Hides the cheats text and clears every flag, then raises CheckCheats in the same way
	/// activation does.
	/// </summary>
	public void DisableCheats ()
	{
		cheatsText.enabled = false;
		GameVars.bigGrindable = false;
		GameVars.smallGrindable = false;
		GameVars.pixel = false;
		GameVars.intoSpace = false;
		GameVars.backwards = false;
		EventManager.TriggerEvent ("CheckCheats");
	}

	/// <summary>
	/// An unknown id sets no flag but still runs the feedback sequence.
	/// </summary>
	void ActivateCheat (string _cheatID)
	{
		switch (_cheatID) {
		case "bigGrindableCode":
			GameVars.bigGrindable = true;
			break;
		case "smallGrindableCode":
			GameVars.smallGrindable = true;
			break;
		case "pixelCode":
			GameVars.pixel = true;
			break;
		case "spaceCode":
			GameVars.intoSpace = true;
			break;
		case "backwardsCode":
			GameVars.backwards = true;
			break;
		default:
			break;
		}
		StartCoroutine (ActivateSequence ());

	}
	/// <summary>
	/// Plays a sound, shows the text and pops it twice 0.1 s apart, then 1.2 s after starting
	/// raises CheckCheats and closes the settings screen.
	/// </summary>
	IEnumerator ActivateSequence ()
	{
		AudioManager.instance.Play ("shortHighScore");
		cheatsText.enabled = true;
		LD.ScalePop (cheatsText.gameObject);
		yield return new WaitForSeconds (.1f);
		LD.ScalePop (cheatsText.gameObject);
		yield return new WaitForSeconds (.1f);
		yield return new WaitForSeconds (1f);
		EventManager.TriggerEvent ("CheckCheats");
		SettingsScreen.instance.CloseSettingsScreen ();
	}

	/// <summary>
	/// Every code is tested after each press, with no stop at the first match. A matched tail
	/// shifts out on the next press, so the same cheat does not fire again until its sequence is
	/// entered again.
	/// </summary>
	void CheckCode ()
	{
		if (CompareCodes (inputedCode, bigGrindableCode)) {
			ActivateCheat ("bigGrindableCode");
		}
		if (CompareCodes (inputedCode, smallGrindableCode)) {
			ActivateCheat ("smallGrindableCode");
		}
		if (CompareCodes (inputedCode, pixelCode)) {
			ActivateCheat ("pixelCode");
		}
		if (CompareCodes (inputedCode, spaceCode)) {
			ActivateCheat ("spaceCode");
		}
		if (CompareCodes (inputedCode, backwardsCode)) {
			ActivateCheat ("backwardsCode");
		}

		// Trims the history from the front so the tail used for matching is kept.
		if (inputedCode.Count > 20) {
			inputedCode.RemoveAt (0);
		}
	}

	void Update ()
	{

	}

}
