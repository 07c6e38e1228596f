/*
 * Debug label for an Enemy that shows one chosen piece of its state, picked by the info field:
 * whether it is open to a Ki critical, its current action style, or its movement style. GetText
 * builds the string and GetColor tints it, and both read the enemy's Impl through the enemy
 * property.
 */
using System;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Debugging
{
    public class EnemyDebugLabel : DebugLabel<Enemy>
    {
        public Info info;

        EnemyImpl enemy => target.Impl;

        protected override string GetText()
        {
            switch (info)
            {
                case Info.KiCritical:
                    return enemy.IsVulnerableToKiCritical ? "On" : "Off";
                case Info.ActionStyle:
                    // Shows the part of the action style's name between the first and second dash,
                    // e.g. "x-guard-2" gives "guard"; shows "-" when there is no stance.
                    return enemy.CurrentStance != null
                        ? enemy.CurrentStance.styleSelector.ActionStyle.name.Split('-')[1]
                        : "-";
                case Info.MovementStyle:
                    // Tests CurrentStance but reads the name from the body's seeker.
                    return enemy.CurrentStance != null
                        ? enemy.Body.seeker.ActiveMovementStyle.name
                        : "-";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override Color? GetColor()
        {
            switch (info)
            {
                case Info.KiCritical:
                    // Only KiCritical changes colour: white when vulnerable, gray when not.
                    return enemy.IsVulnerableToKiCritical ? Color.white : Color.gray;
                default:
                    return Color.white;
            }
        }

        public enum Info
        {
            KiCritical,
            ActionStyle,
            MovementStyle
        }
    }
}
