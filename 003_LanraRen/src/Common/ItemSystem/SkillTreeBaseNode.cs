/*
 * Settings node for a whole tree: its icon, the fallback currency for entries, the flag set on
 * completion, and the unlock condition port.
 */
using LanraRen.Blackboards;
using LanraRen.Common.Debugging;
using LanraRen.Common.Ids;
using LanraRen.Common.Xnode;
using static LanraRen.Common.Xnode.GenericConnection;
using UnityEngine;
using XNode;

namespace LanraRen.Common.ItemSystem
{
    public class SkillTreeBaseNode : Node
    {
        public Sprite icon;
        public ShopCurrency defaultCurrency;
        public FlagVariable completionFlag;
        public Boolean unlockCondition;
    }
}
