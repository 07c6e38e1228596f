/*
 * Describes combo inputs as configured (ComboInputDescription) and as they occur (ComboInput), and
 * decides whether an occurring input satisfies a description. Each ComboInput starts a timer when
 * constructed, and that age drives both buffer expiry and the ignoreBufferedInput rule.
 */
using System;
using System.Linq;
using JammerTools.Common;
using UnityEngine;
using Timer = JammerTools.Common.Timer;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [Serializable]
    public class ComboInputDescription
    {
        public InputCommand command;
        public InputMode mode;
        public bool ignoreBufferedInput;
        public InputCommand[] modifiers;
    }
    
    [Serializable]
    public class ComboInput
    {
        public InputCommand command;
        public InputMode mode;
        public Vector2 direction;
        
        private InputCommand[] modifiers;
        public Timer inputTime;

        private ComboInput()
        {
            inputTime = Timer.CreateAndStart();
        }

        /// <summary>
        /// Hold inputs never count as buffered; any other input counts once its timer shows any
        /// elapsed time.
        /// </summary>
        public bool WasBuffered => inputTime.ElapsedSeconds > 0 && mode != InputMode.Hold;

        public ComboInput(InputCommand command, InputMode mode, Vector2 direction) : this(command, mode, direction, new InputCommand[]{}){}

        public ComboInput(InputCommand command, InputMode mode, Vector2 direction, InputCommand[] modifiers) : this()
        {
            this.command = command;
            this.mode = mode;
            this.direction = direction;
            this.modifiers = modifiers;
        }

        public bool HasModifier(InputCommand m) => modifiers.Contains(m);
    }

    public static class ComboInputHelpers
    {
        public static bool ButtonPressedOrHeld(this InputMode mode)
        {
            return mode == InputMode.Press || mode == InputMode.WaitAndPress || mode == InputMode.Hold;
        }
        
        public static bool ButtonPressed(this InputMode mode)
        {
            return mode == InputMode.Press || mode == InputMode.WaitAndPress;
        }

        /// <summary>
        /// One-directional: a Press description accepts a WaitAndPress input, but a WaitAndPress
        /// description does not accept a Press.
        /// </summary>
        public static bool IsPartialMatch(this InputMode mode, InputMode other)
        {
            return mode == InputMode.Press && other == InputMode.WaitAndPress;
        }

        public static bool Matches(this ComboInputDescription description, ComboInput input)
        {
            // Extra modifiers on the input are allowed, and an empty modifier list matches
            // anything. For example, a description requiring Sprint matches an input whose
            // modifiers are Sprint and Item.
            return description.command == input.command &&
                   (input.mode == description.mode || description.mode.IsPartialMatch(input.mode)) &&
                   description.modifiers.All(m => input.HasModifier(m)) &&
                   (!description.ignoreBufferedInput || !input.WasBuffered);
        }
        
    }
}
