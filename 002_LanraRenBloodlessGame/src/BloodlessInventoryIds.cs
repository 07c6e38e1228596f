/*
 * String ids of the inventories in InventorySet. Keys matches the literal that the dialogue keys
 * updater looks up.
 */
namespace LanraRen.BloodlessGame
{
	public class BloodlessInventoryIds
	{
		public const string Keys = "keys";
		public const string Materials = "materials";
		public const string Idols = "idols";
		public const string Specials = "specials";
		public const string Trinkets = "trinkets";

		public const string Upgrades = "upgrades";
		public const string Skills = "skills";
	}
}
