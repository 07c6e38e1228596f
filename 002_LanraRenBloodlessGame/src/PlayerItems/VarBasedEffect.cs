/*
 * Effect node that switches its connected output effects on and off with a flag variable while it
 * is applied to a player. ApplyToPlayer records the flag, applies the outputs at once if it is
 * already up, and subscribes to blackboard changes. OnVariableChanged acts only when IsUp really
 * changes, applying the outputs on a rise and removing them on a fall. RemoveFromPlayer
 * unsubscribes and removes any outputs still applied.
 */
using LanraRen.Blackboards;
using LanraRen.Common.Xnode;

namespace LanraRen.BloodlessGame.PlayerItems
{
    public class VarBasedEffect : EffectNode
    {
        public FlagVariable trackedVariable;

        /// <summary>
        /// Kept between apply and remove so change callbacks can pass the player on to the output
        /// effects.
        /// </summary>
        [System.NonSerialized] private PlayerCharacter player;

        /// <summary>
        /// Last seen flag state, compared with IsUp so notifications that change nothing are
        /// ignored.
        /// </summary>
        [System.NonSerialized] private bool trackedValue;

        /// <summary>
        /// Stops the outputs being applied twice, and tells RemoveFromPlayer whether they still
        /// need removing.
        /// </summary>
        [System.NonSerialized] private bool resultsApplied;

        [Output]
        public EffectAsset.GraphConnection.Effect result;

        protected override void Init()
        {
            
        }

        public override void ApplyToWorld()
        {
            
        }

        public override void RemoveFromWorld()
        {
            
        }

        public override void ApplyToPlayer(PlayerCharacter player)
        {

            // Without a variable nothing subscribes, and RemoveFromPlayer's matching check skips
            // unsubscribing.
            if (!trackedVariable)
            {
                UnityEngine.Debug.LogWarning("VarBasedEffect node without variable!");
                return;
            }

            this.player = player;
            // Records the state at apply time; a flag already up applies the outputs now, unless
            // they are applied already, and later changes fire through the listener.
            this.trackedValue = trackedVariable.IsUp;
            if (trackedValue && !resultsApplied) OnVariableTrue();
            BlackboardManager.Instance.AddListener(trackedVariable, OnVariableChanged);
        }

        public override void RemoveFromPlayer(PlayerCharacter player)
        {
            if (!trackedVariable)
            {
                return;
            }

            BlackboardManager.Instance.RemoveListener(trackedVariable, OnVariableChanged);
            // Results applied by a rise of the flag are taken off, as no later drop can reach them.
            if (resultsApplied)
                OnVariableFalse();
            this.player = null;
        }

        private void OnVariableChanged(object obj)
        {
            // Repeated notifications while IsUp stays the same are dropped, so the outputs are
            // applied once per rise.
            if (trackedValue != trackedVariable.IsUp)
            {
                trackedValue = trackedVariable.IsUp;
                if (trackedValue)
                {
                    OnVariableTrue();
                    return;
                }
                OnVariableFalse();
            }
        }

        private void OnVariableTrue()
        {
            resultsApplied = true;
            // Each output gets its world part before its player part.
            foreach (EffectNode outEffect in this.GetOutputsEnumerable<EffectNode>(nameof(result)))
            {
                outEffect.ApplyToWorld();
                outEffect.ApplyToPlayer(player);
            }
        }
        
        private void OnVariableFalse()
        {
            resultsApplied = false;
            foreach (EffectNode outEffect in this.GetOutputsEnumerable<EffectNode>(nameof(result)))
            {
                // Reverses OnVariableTrue's order: player first, then world.
                outEffect.RemoveFromPlayer(player);
                outEffect.RemoveFromWorld();
            }
        }
    }

}
