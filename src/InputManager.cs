/*
 * Init sets the static instance and subscribes four handlers to the action-button events;
 * OnDestroy removes the same four.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public static InputManager instance;

	public void Init()
	{
		instance = this;
		EventManager.StartListening("ActionButtonLeft", ActionButtonLeft);
		EventManager.StartListening("ActionButtonRight", ActionButtonRight);
		EventManager.StartListening("ActionButton", ActionButton);
		EventManager.StartListening("ActionButtonUp", ActionButtonUp);
	}

	public void ActionButtonLeft()
	{
	}

	public void ActionButtonRight()
	{
	}

	/// <summary>
	/// Maps the current game state to a single event: AwaitingPower raises SetPower, EndScreen
	/// raises SkipEnd and InFlight raises FlightAction. Any other state ignores the press.
	/// </summary>
	public void ActionButton()
	{
		if (GameManager.instance.gameState == GameState.AwaitingPower)
		{
			EventManager.TriggerEvent("SetPower");
		}
		else if (GameManager.instance.gameState == GameState.EndScreen)
		{
			EventManager.TriggerEvent("SkipEnd");
		}
		else if (GameManager.instance.gameState == GameState.InFlight)
		{
			EventManager.TriggerEvent("FlightAction");
		}
	}

	/// <summary>
	/// On release during flight, game time is set back to 1.
	/// </summary>
	public void ActionButtonUp()
	{
		if (GameManager.instance.gameState == GameState.InFlight)
		{
			GameManager.instance.SetGameTime(1f);
		}
	}

	private void OnDestroy()
	{
		EventManager.StopListening("ActionButtonLeft", ActionButtonLeft);
		EventManager.StopListening("ActionButtonRight", ActionButtonRight);
		EventManager.StopListening("ActionButton", ActionButton);
		EventManager.StopListening("ActionButtonUp", ActionButtonUp);
	}
}
