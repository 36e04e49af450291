/*
 * Accumulates the items, gold and hero experience of an exploration reward; Reset empties it for
 * reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExploreDungeonReward 
{
	public List<Item> mItemList;
	public int miGold;
	public int miHeroExp;

	public ExploreDungeonReward()
	{
		mItemList = new List<Item>();
		miGold = 0;
		miHeroExp = 0;
	}

	public void Reset()
	{
		mItemList.Clear();
		miGold = 0;
		miHeroExp = 0;
	}
}
