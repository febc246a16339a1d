/*
 * Drives a hard-currency purchase button. Each Init rebuilds the click handler, reloads the price
 * for myItem and covers the button when the balance is short. A coroutine pulses the button while
 * the player can pay, and Init reruns on enable and on every UpdateCurrency event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;
using UnityEngine.Purchasing;

public class UnlockRandomButton : MonoBehaviour {

	 public Text myValueText;

	 public Button myButton;
	 public Image myCover;

	 public ItemValue myItem;
	 bool canAfford;
	 int availableCurrency;

	 int myPrice;
	 

	 void OnEnable() {

		 Init();
	 }

	 void Start () {
		 EventManager.StartListening("UpdateCurrency",  Init);
		 Init();
	 }

	 void Init () {

		 myButton = GetComponent<Button>();
		 // Clearing first keeps repeated Init calls from stacking duplicate click handlers.
		 myButton.onClick.RemoveAllListeners();
		 myButton.onClick.AddListener(  ()  => {
			 // myPrice is read at click time, so the handler uses the price set later in this
			 // method.
			 if (InventoryManager.instance.GetCurrency(GameCurrency.HC) >= myPrice) {
				 if (myItem == ItemValue.CommonGrindable)
					EventManager.TriggerEvent("ShowGame1");
				else if (myItem == ItemValue.UncommonGrindable)
					EventManager.TriggerEvent("ShowGame2");

				AudioManager.instance.Play("cash");
			 	// The price is deducted after the event fires, and items other than the two
			 	// grindable values only play the sound and spend currency.
			 	InventoryManager.instance.IncrementCurrency(GameCurrency.HC, -myPrice);
			    	
			 }
			 else
			 	print("NOT ENOUGH");
		 } );

		 if (gameObject.activeInHierarchy) {
			 if (pulseRoutine != null)
			 	StopCoroutine(pulseRoutine);

			 pulseRoutine = StartCoroutine(PulseButtonSequence());
		 }

			myPrice = GameManager.instance.GetPrice(myItem).amount;

			myValueText.text = myPrice.ToString();
			availableCurrency = InventoryManager.instance.GetCurrency(GameCurrency.HC);
			canAfford = availableCurrency >= myPrice;
			myCover.enabled = !canAfford;
	 }

	 Coroutine pulseRoutine;
	 IEnumerator PulseButtonSequence () {
		// Waiting one frame lets Init finish setting myPrice and canAfford before the loop
		// condition is first read.
		yield return null;
		while (canAfford) {
			LD.ScalePop(myButton.gameObject);
			
			yield return new WaitForSeconds(0.15f);

			LD.ScalePop(myButton.gameObject);

			yield return new WaitForSeconds(0.65f);

			// Each cycle makes two LD.ScalePop calls and lasts 0.8 s, then rechecks the balance.
			// The loop ends once the balance drops below the price.
			availableCurrency = InventoryManager.instance.GetCurrency(GameCurrency.HC);
			canAfford = availableCurrency >= myPrice;
		}
	 }

	 void OnDestroy () {
		 EventManager.StopListening("UpdateCurrency",  Init);
	 }


}
