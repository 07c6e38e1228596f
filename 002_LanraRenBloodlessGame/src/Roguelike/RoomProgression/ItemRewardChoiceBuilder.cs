/*
 * Builds item reward choices. It yields nothing when any condition fails; otherwise it draws the
 * configured number of items from the pool and wraps each one as a choice option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.BakuEngine.Utils;
using LanraRen.Common.ChoiceSelection;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [Serializable]
    public class ItemRewardChoiceBuilder : IChoiceBuilder
    {
        public ItemPoolAsset pool;
        public int amount = 1;
        [SerializeReference] public IConditionCheck[] conditions = Array.Empty<IConditionCheck>();

        public IEnumerable<IChoiceOption> BuildOptions(CallbackContext context)
        {
            if (conditions != null)
            {
                // A null conditions array skips the check, and an empty array passes.
                if (conditions.Any(c => !c.Perform())) return Array.Empty<IChoiceOption>();
            }

            // The pool draw happens now, but the option objects are created only when the result
            // is enumerated.
            return pool.GetRandom(amount).Select(a => new ItemRewardChoiceOption(a));
        }
    }
}
