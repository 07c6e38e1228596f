/*
 * Node graph asset for encounters, creatable from the Bloodless asset menu, with no behaviour of
 * its own.
 */
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.Encounters
{
    [CreateAssetMenu(menuName = "Bloodless/Encounter")]
    public class NodeCombatAsset : NodeGraph
    {
    }


}
