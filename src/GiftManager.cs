/*
 * Queues gifts and shows them one at a time in a gift canvas, with multigifts ahead of single
 * gifts. GiveGifts displays the head of a list without removing it. RecievedGift then removes that
 * head and calls GiveGifts again, so gifts chain until both lists are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftManager : MonoBehaviour {

	public static GiftManager instance;

	private GameObject giftPrefab;

	private bool givingGifts;

	private List<Gift> giftList;
	private List<MultiGift> multiGiftList;

	/// <summary>
	/// Must run before any other method, because the lists and the prefab are only created here.
	/// </summary>
	public void Init()
	{
		instance = this;

		giftPrefab = Resources.Load<GameObject>("Prefabs/Gift Canvas");
		giftList = new List<Gift>();
		multiGiftList = new List<MultiGift>();

	}

	public void AddGift(MultiGift _multiGift)
    {
		multiGiftList.Add(_multiGift);
    }

	public void AddGift(Gift _gift)
	{		
		giftList.Add(_gift);
	}

	public bool IsGivingGifts()
	{
		givingGifts = giftList.Count > 0 || multiGiftList.Count > 0;
		return givingGifts;
	}

	public void GiveGifts()
	{
		if (giftList.Count == 0 && multiGiftList.Count == 0) {
			return;
		}
		givingGifts = true;
		GameObject gi = Instantiate(giftPrefab);

		if (multiGiftList.Count > 0)
        {
			// if there is an available multigift, dole it out

            MultiGift gift = multiGiftList[0];
            gi.GetComponent<GiftModalManager>().Init(gift);
        }
		else if (giftList.Count > 0){		
			Gift gift = giftList[0];	
			gi.GetComponent<GiftModalManager>().Init(gift);	
		}
	}

	/// <summary>
	/// Removes from the multigift list whenever it has entries, matching the order GiveGifts uses.
	/// With both lists empty, RemoveAt(0) throws ArgumentOutOfRangeException.
	/// </summary>
	public void RecievedGift()
    {
		if (multiGiftList.Count > 0)
        {
			multiGiftList.RemoveAt(0);
		} else
        {
			giftList.RemoveAt(0);
		}
		
		GiveGifts();	//TRY TO GIVE MORE GIFTS
	}
}
