/*
 * Stores first-time tutorial progress as an integer step in SaveData and answers feature gates by
 * comparing it with thresholds. Step 1 or more means a first character was had, above 2 allows the
 * free upgrade, 3 or lower shows the jump and spin tutorials, 5 enables ads and 6 the ticker.
 * Several gates return true at every step.
 */
using UnityEngine;

public static class FTUE {

	public static FTUE_STEP GetStep () {
		return (FTUE_STEP)SaveData.instance.myData.ftueStep;
	}

	/// <summary>
	/// Adds one and saves at once after each increment.
	/// </summary>
	public static void IncrementStep () {

		Debug.LogWarning("MoMo FTUE 10086 IncrementStep+++++++");

		Debug.Log("INCREMENT STEP");
		SaveData.instance.myData.ftueStep += 1;
		Debug.Log(SaveData.instance.myData.ftueStep + ": " + GetStep().ToString());
		SaveData.instance.Save ();
	}

	/// <summary>
	/// Both SetStep overloads write the step and save immediately.
	/// </summary>
	public static void SetStep (int _stepNum) {
		SaveData.instance.myData.ftueStep = _stepNum;
		SaveData.instance.Save ();
		Debug.Log (GetStep());
	}

	public static void SetStep (FTUE_STEP _step) {
		SaveData.instance.myData.ftueStep = (int)_step;
		SaveData.instance.Save ();
	}

	public static bool ShowTicker () {
		return SaveData.instance.myData.ftueStep >= 6;
	}

	public static bool ShowAds () {
		int stepNum = SaveData.instance.myData.ftueStep;
		Debug.LogWarning("MoMo FTUE 10086 ShowAds++++++++ stepNum: " + stepNum);
		return stepNum >= 5;
	}

	public static bool HadFirstCharacter () {
		return SaveData.instance.myData.ftueStep >= 1;
	}

	public static bool IsStep (FTUE_STEP _step) {
		return GetStep () == _step;
	}

	public static bool CanJump () {
		return true;
	}

	public static bool ShowJumpIcons () {
		return true;
	}

	public static bool ShowJumpTab () {
		return true;
	}

	public static bool ShowEarningsTab () {
		return true;
	}

	public static bool ShowOfflineTab () {
		return true;
	}

	public static bool ShowJumpAndSpinTutorials () {
		return SaveData.instance.myData.ftueStep <= 3;
	}

	public static bool CanShowFreeUpgrade () {
		return SaveData.instance.myData.ftueStep > 2;
	}
}
