using XNode;

namespace LanraRen.BloodlessGame.StanceNodes
{
    /// <summary>
    /// Base node of a stance graph; the responses and basic attacks of the stance are the nodes
    /// wired to its two outputs.
    /// </summary>
    public class EnemyStanceNode : Node
    {
        /// <summary>
        /// Empty marker types; they only give the stance ports a type to connect by.
        /// </summary>
        [System.Serializable]
        public class ResponseConnection { }

        [System.Serializable]
        public class BasicAttackConnection { }

        [Output(ShowBackingValue.Never)]
        public ResponseConnection responses;

        [Output(ShowBackingValue.Never)]
        public BasicAttackConnection basicAttacks;
    }
}
