/*
 * Non-generic price label for skill tree entries, so Unity can attach it.
 */
namespace LanraRen.Common.ItemSystem
{
    public class SkillTreePriceLabel : PriceLabelBase<SkillTreeUIElement, SkillTreeEntryNode>
    {
    }
}
