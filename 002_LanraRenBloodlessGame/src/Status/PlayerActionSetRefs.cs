/*
 * Asset database of player action set graphs by ID, passed in when saved unlocks are loaded.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Ids;
using UnityEngine;

namespace LanraRen.BloodlessGame.Status
{
    [CreateAssetMenu(menuName = "Bloodless/Player/ActionGraph Database")]
    public class PlayerActionSetRefs : GUIDAssetDatabase<PlayerActionSetGraph>
    {

    }
}
