/*
 * Non-generic description panel for skill tree entries, so Unity can attach it.
 */
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public class SkillTreeDescriptionPanel : ItemDescriptionPanelBase<SkillTreeUIElement, SkillTreeEntryNode>
    {
    }
}
