/*
 * Blackboard variable holding the active ControlSchemeId, defaulting to Keyboard, with a status
 * check that passes when the stored id equals the check's id.
 */
using System;
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.BloodlessGame.Input
{
    [CreateAssetMenu(menuName = "Bloodless/Input/Control Scheme Id Var")]
    public class ControlSchemeIdVar : BlackboardVariable<ControlSchemeId>
    {
        public override object DefaultValue => ControlSchemeId.Keyboard;
        public ControlSchemeId Value
        {
            // RawValue is cast back to ControlSchemeId on read; a write stores the enum in
            // RawValue.
            get => (ControlSchemeId)RawValue;
            set => RawValue = value;
        }

        public override Type CheckType => typeof(Check);

        public override StatusCheckBase GenerateCheck()
            => new Check();
        
        public class Check : StatusCheckBase<ControlSchemeId>
        {
            public enum Mode
            {
                Matches
            }

            public Mode mode;
            public ControlSchemeId id;
            
            /// <summary>
            /// Only equality is tested; mode is not read here, so Matches is the sole behaviour.
            /// </summary>
            protected override bool Perform(ControlSchemeId value)
            {
                return id == value;
            }
        }
    }
}
