using LanraRen.Blackboards;

namespace LanraRen.BakuEngine.Utils
{
    public static class BlackboardExtensions
    {
        /// <summary>
        /// The value under id cast to T; throws when id is missing or holds another type.
        /// </summary>
        public static T Get<T>(this Blackboard blackboard, string id)
        {
            return (T) blackboard[id];
        }
    }
}
