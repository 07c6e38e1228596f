/*
 * Drinks the tea in the wardrobe's active slot. The use time is the ItemUseTime stat times
 * multipliers from the tea type and from small slots. Once that time elapses, the slot is applied
 * to the player and the state resets. Only dash and system actions are accepted while drinking,
 * and leaving early reports a cancel instead of a finish.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Audio;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class UsingItemState : PlayerActionStateBase
    {
        private List<IStat> extraMultipliers = new List<IStat>();
        /// <summary>
        /// Product of all use-time multipliers. Example: ItemUseTime 1.2, a tea multiplier of 0.5
        /// and a small gourd multiplier of 0.8 give 0.48 seconds.
        /// </summary>
        private float timeMultiplier = 1;

        private TeaWardrobe teaWardrobe;
        private ITeaSlot slot;
        private TeaItem teaType;
        private IStat useTimeStat;
        private Stopwatch stateTimer;
        private bool success;

        public override bool CanAct => true;


        protected override IEnumerable<ActionType> ActionTypeFilter => _ActionTypeDash.Concat(_System);
        protected override void Begin()
        {
            teaWardrobe = MonoSingleton<BloodlessGameStateManager>.Instance.TeaWardrobe;
            slot = teaWardrobe.ActiveSlot;
            teaType = slot.TeaType;
            useTimeStat = Body.stats["ItemUseTime"];

            // Teas without a multiplier id keep the factor at 1.
            if (!string.IsNullOrEmpty(teaType.useTimeMultiplierVarId))
            {
                timeMultiplier *= Body.stats[teaType.useTimeMultiplierVarId].Value;
            }

            if (slot.IsSmall)
            {
                timeMultiplier *= Body.stats["SmallGourdTimeMultiplier"].Value;
            }

            stateTimer = Stopwatch.CreateAndStart();

            Body.triggers.ItemUseStart.Invoke();

            Body.animator.SetTrigger("item-start");
            Body.animator.SetBool("using-item", true);
        }

        public override void Update()
        {
            if (stateTimer.ElapsedSeconds > useTimeStat.Value * timeMultiplier)
            {
                UseItem();
            }
        }

        private void UseItem()
        {
            // success is set before ResetState, so End reports a finish rather than a cancel.
            success = true;
            slot.UseOn(Context);

            var sfx = teaType.usedSfx;
            if (!string.IsNullOrEmpty(sfx))
                RuntimeManager.PlayOneShotAttached(sfx, Context.Body.gameObject);

            ResetState();
        }

        protected override void End()
        {
            Body.animator.SetBool("using-item", false);
            if (success)
            {
                Body.idTrigger.FireTrigger("item-used");
                Body.triggers.ItemUseFinish.Invoke();
            }
            else
                Body.triggers.ItemUseCancel.Invoke();
        }
    }
}
