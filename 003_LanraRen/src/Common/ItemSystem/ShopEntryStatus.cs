/*
 * Serializable record of how many times a shop entry has been bought.
 */
using System;
using XNode;

namespace LanraRen.Common.ItemSystem
{
	[Serializable]
	public class ShopEntryStatus
	{
		public int purchased = 0;
	}
}
