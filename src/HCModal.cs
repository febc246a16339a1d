/*
 * Modal offering 50 hard currency for watching a rewarded video. Start fills in the amount text
 * and hides the safe area, which pops in after 0.25 s with a sound. WatchAdForGems stops the music
 * and shows the video if one is ready, and otherwise shows the no-ads notice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HCModal : MonoBehaviour
{
	public Text hcText;

	public GameObject safeArea;

	public NoAds noAdsGO;

	private void Start()
	{
		hcText.text = string.Format(LanguageManager.instance.Get("plus amount"), 50);
		safeArea.SetActive(false);
		StartCoroutine(SpawnSequence());
	}

	private IEnumerator SpawnSequence()
	{
		yield return new WaitForSeconds(0.25f);
		safeArea.SetActive(true);
		LD.ScalePop(safeArea);
		AudioManager.instance.Play("pop01");
	}

	/// <summary>
	/// Music resumes on every outcome. Only a successful view logs, counts a free grabber ad,
	/// credits 50 HC and closes the modal; on any other state the modal stays open.
	/// </summary>
	private void RewardGems(Yodo1AdvertState _state)
	{
		MusicManager.instance.ResumeLoop();
		if (_state == Yodo1AdvertState.SUCCESSFUL)
		{
			AnalyticsManager.instance.LogAdvertComplete("Extra HC in grabber");
			SaveData.instance.myData.freeGrabberAds++;
			InventoryManager.instance.IncrementCurrency(GameCurrency.HC, 50);
			Object.Destroy(base.gameObject);
		}
	}

	public void WatchAdForGems()
	{
		if (Yodo1U3dAdvert.VideoIsReady())
		{
			MusicManager.instance.StopLoop();
			AdvertManager.instance.ShowRewardedVideo(RewardGems);
		}
		else
		{
			noAdsGO.Show();
		}
	}

	public void CloseModal()
	{
		// Closing from inside the grabber game also closes that game when the player cannot afford
		// another mini-game.
		if (GrabberGame.instance != null && !GameManager.instance.CanAffordItem(ItemValue.MiniGame))
		{
			GrabberGame.instance.CloseButton();
		}
		Object.Destroy(base.gameObject);
	}
}
