/*
 * Tea item that restores energy scaled by the player's RecoveryModifier stat, and is usable only
 * while energy is not full.
 */
using LanraRen.Basics;

using LanraRen.BloodlessGame.PlayerLogic;

using UnityEngine;

using UnityEngine.Serialization;



namespace LanraRen.BloodlessGame.PlayerItems

{

    [CreateAssetMenu(menuName = "Bloodless/Items/Consumable/Energy")]

    public class EnergyConsumable : TeaItem

    {

        [SerializeField]

        private int healAmount;



        public override bool CanUseOn(PlayerController player) => !player.Body.energy.IsFull;



        public override void UseOn(PlayerController player)

        {

            var recovery = player.Body.stats["RecoveryModifier"];

            // Rounds down: a healAmount of 3 with a modifier of 1.5 gives 4.5, so 4 energy is
            // recovered.
            var finalAmount =  Mathf.FloorToInt(recovery.Value * healAmount);

            player.Body.energy.Recover(finalAmount);

        }

    }

}
