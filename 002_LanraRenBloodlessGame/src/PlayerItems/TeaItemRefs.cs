/*
 * GUID-keyed asset database of TeaItem assets, made from the Consumable Refs menu.
 */
using LanraRen.Common.Ids;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerItems
{
    [CreateAssetMenu(menuName = "Bloodless/Items/Consumable Refs")]
    public class TeaItemRefs : GUIDAssetDatabase<TeaItem>
    {

    }
}
