/*
 * Inventory and progression tuning asset from the Bloodless/Settings/Inventory menu, holding
 * wardrobe setups, starting health, health-up and banner counts, lose-streak settings and a
 * trinkets path.
 */
using UnityEngine;



namespace LanraRen.BloodlessGame.PlayerItems

{

    [CreateAssetMenu (menuName="Bloodless/Settings/Inventory")]

    public class InventoryConfigs : ScriptableObject

    {

        public TeaWardrobe.Setup teaInventorySetup;

        public SpecialsWardrobe.Setup specialsSetup;

        public int startingHealth = 3;



        public int healthUpRequirement = 2;

        public int totalBanners = 10;

        public int healthShardBannerRequirement = 5;



        public bool loseStreakEnabled = true;

        public int loseStreakRequirement = 4;



        public string TrinketsPath = "Trinkets/";

    }

}
