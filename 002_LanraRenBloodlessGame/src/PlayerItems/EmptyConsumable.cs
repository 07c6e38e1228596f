/*
 * Placeholder tea item type that reports itself as not a valid type, can never be used, and does
 * nothing if UseOn is called anyway.
 */
using LanraRen.BloodlessGame.PlayerLogic;

using UnityEngine;



namespace LanraRen.BloodlessGame.PlayerItems

{

    [CreateAssetMenu(menuName="Bloodless/Items/Consumable/Empty")]

    public class EmptyConsumable : TeaItem

    {

        public override bool IsValidType => false;



        public override bool CanUseOn(PlayerController player)

        {

            return false;

        }



        public override void UseOn(PlayerController player)

        {

        }

    }

}
