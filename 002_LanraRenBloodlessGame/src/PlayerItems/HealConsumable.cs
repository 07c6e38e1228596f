/*
 * Tea item that heals by healAmount adjusted first by the global BaseHealModifier stat and then by
 * the player's RecoveryModifier, and is usable only while health is not full.
 */
using LanraRen.Basics;

using LanraRen.BloodlessGame.PlayerLogic;

using LanraRen.Common.Utils;

using UnityEngine;

using UnityEngine.Serialization;



namespace LanraRen.BloodlessGame.PlayerItems

{

    [CreateAssetMenu(menuName = "Bloodless/Items/Consumable/Heal")]

    public class HealConsumable : TeaItem

    {

        [SerializeField]

        private int healAmount;



        public override bool CanUseOn(PlayerController player) => !player.Body.health.IsFull;



        public override void UseOn(PlayerController player)

        {

            var baseModifier = MonoSingleton<BloodlessGlobalGameParameters>.Instance.GetStat("BaseHealModifier");

            var recovery = player.Body.stats["RecoveryModifier"];

            var final = baseModifier.ApplyAsModifiers(healAmount);

            final *= recovery.Value;

            // Floored after both scalings: a value of 5 after the base modifier, times a recovery
            // of 0.5, gives 2.5 and heals 2.
            var finalAmount =  Mathf.FloorToInt(final);

            player.Body.health.Heal(finalAmount);

        }

    }

}
