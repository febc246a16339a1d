/*
 * Header text showing the current series' unlocked and total counts as "(unlocked/total)", e.g.
 * "(3/12)". It is refreshed on every "ChangeSeries" broadcast, with the grindables tab shown
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

// Script attached to the top header on the customise screen
public class CustomiseTopScript : MonoBehaviour
{
	public Text count;
	public LDButton grindablesButton;
	public LDButton batsButton;

	void Start()
	{
		grindablesButton.ShowDown();
		EventManager.StartListening("ChangeSeries", ChangeSeries);
		ChangeSeries();
	}

	void ChangeSeries()
	{
		var stat = Series.GetSeriesStat(GameVars.currentSeries);
		count.text = "(" + stat.unlocked + "/" + stat.total + ")";
	}

	void OnDestroy()
	{
		EventManager.StopListening("ChangeSeries", ChangeSeries);
	}
}
