/*
 * Groups several Gift entries and stores the list it is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiGift
{
    public List<Gift> myGifts;

    public MultiGift(List<Gift> _myGifts)
    {
        myGifts = _myGifts;
    }
}
