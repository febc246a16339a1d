/*
 * Turns pointer input on a full-screen UI element into EventManager events. Pointer down fires a
 * left or right action by screen half, plus "ActionButton", and resets the drag state. Pointer up
 * fires "ActionButtonUp", sets game time to 1 and fires "CharacterJump" unless the press became a
 * drag. In flight with direction jumps on, the first drag past 50 pixels fires one directional
 * jump. After SetEnabled(false), every handler returns at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FullScreenButtonScript : MonoBehaviour,
IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
	
	
	private float minusTime = 0.65f;
	private float plusTime = 2f;

	private float moveAmount = 250;

	private bool _enabled = true;

	/// <summary>
	/// Set in Start; the most recently started instance replaces any earlier one.
	/// </summary>
	public static FullScreenButtonScript instance;

	// Use this for initialization
	void Start () {

		instance = this;
		
	}

	private float playerMove;

	public void SetEnabled (bool _cond) {
		_enabled = _cond;
	}
	
	public void OnPointerDown (PointerEventData data) {
		if (!_enabled) {
			return;
		}

		// The comparison is strict, so a press exactly at the centre counts as left.
		if (data.position.x - Screen.width * 0.5f > 0) {
			EventManager.TriggerEvent ("ActionButtonRight");
		} else {
			EventManager.TriggerEvent ("ActionButtonLeft");
		}

		EventManager.TriggerEvent("ActionButton");

		dragStart = data.position;
		doneDrag = false;
		wasDrag = false;
	}
	public void OnPointerUp (PointerEventData data) {

		if (!_enabled) {
			return;
		}

		EventManager.TriggerEvent("ActionButtonUp");
		GameManager.instance.SetGameTime(1f);

		if (!wasDrag) {
			EventManager.TriggerEvent ("CharacterJump");
		}
	}

	/// <summary>
	/// wasDrag suppresses the tap jump on pointer up, and doneDrag limits each press to one drag
	/// jump; pointer down resets both.
	/// </summary>
	private bool doneDrag = false;
	private bool wasDrag = false;

	private Vector2 dragStart;
	
	public void OnBeginDrag (PointerEventData eventData) {
		if (!_enabled) {
			return;
		}

		GameState gameState = GameManager.instance.gameState;
	}

	public void OnDrag (PointerEventData eventData) {
		if (!_enabled) {
			return;
		}

		if (GameManager.instance.gameState == GameState.InFlight && GameSettings.instance.directionJumps && !doneDrag) {

			float dist = Vector2.Distance (eventData.position, dragStart);

			if (dist > 50) {
				wasDrag = true;
			}

			if (dist > 50) {
				doneDrag = true;

				Vector2 dragVec = eventData.position - dragStart;
				float angle = LD.NormailiseAngle (LD.AngleOf(dragStart, eventData.position));
				// Snaps to the nearest multiple of 90: 30 becomes 0 and adds "Right", 180 adds
				// "Left", and 90 or 270 fire plain "CharacterJump".
				angle = Mathf.Round (angle / 90) * 90;

				if (angle == 360) {
					angle = 0;
				}

				string event1 = "CharacterJump";
					
				switch (angle) {
					case 0: {
						event1 += "Right";
						break;
					}
					case 180: {
						event1 += "Left";
						break;
					}
				}

				EventManager.TriggerEvent (event1);
			}
		}
	}
	
	public void OnEndDrag (PointerEventData eventData) {
		if (!_enabled) {
			return;
		}

		if (GameManager.instance.gameState == GameState.InFlight) {
			GameManager.instance.SetGameTime(1f);
		}
	}
}
