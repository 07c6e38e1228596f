/*
 * Tea item whose use adds the configured buff asset to the player's body buffs.
 */
using LanraRen.BloodlessGame.PlayerLogic;

using LanraRen.Common.Utils;

using UnityEngine;



namespace LanraRen.BloodlessGame.PlayerItems

{

    [CreateAssetMenu(menuName="Bloodless/Items/Consumable/Buff")]

    public class BuffConsumable : TeaItem

    {

        public BuffAsset buff;



        public override bool CanUseOn(PlayerController player)

        {

            // Usable in every state, even when the same buff is already active.
            return true;

        }



        public override void UseOn(PlayerController player)

        {

            player.Body.buffs.AddBuff(this.buff);

        }

    }

}
