using System.Linq;

namespace LanraRen.BloodlessGame
{
    public partial class BloodlessMapProgress
    {
        /// <summary>
        /// An area counts as visited once every one of its scenes is, so an area with no scenes is
        /// always visited.
        /// </summary>
        public bool IsAreaVisited(Setup.AreaSetup area) => area.scenes.All(HasVisitedScene);
    }
}
