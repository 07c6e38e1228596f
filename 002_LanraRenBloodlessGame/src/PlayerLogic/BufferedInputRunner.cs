/*
 * Turns button events from the game's input actions into ComboInputs, keeps them briefly in a
 * buffer alongside the commands currently held, and offers them to the PlayerCharacter every
 * frame. Start maps each action to an InputCommand and subscribes to its performed and canceled
 * events, and OnDestroy removes the same subscriptions. Each Update first drops expired presses,
 * then refreshes held commands, then sends. Directly handled actions skip the buffer and go
 * straight to the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JammerTools.Common;
using LanraRen.BloodlessGame.Input;
using UnityEngine;
using UnityEngine.InputSystem;
using Timer = JammerTools.Common.Timer;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [RequireComponent(typeof(PlayerCharacter))]
    public class BufferedInputRunner : MonoBehaviour
    {
        public InputActionReference[] directActions;
        /// <summary>
        /// A press counts as WaitAndPress only while the time since the last action keyframe lies
        /// strictly between pauseIntervalMin and pauseIntervalMax. For example, a press 0.7 s after
        /// a keyframe gives WaitAndPress, while one at 0.3 s or 1.2 s gives Press.
        /// </summary>
        public float pauseIntervalMin = 0.5f;
        public float pauseIntervalMax = 1f;
        /// <summary>
        /// Buffered presses and releases older than this many seconds are dropped at the start of
        /// each Update.
        /// </summary>
        public float inputQueueMaxTime = 0.3f;
        
        private PlayerCharacter player;
        private BloodlessInput BloodlessInput;
        private List<ComboInput> inputBuffer;
        private Dictionary<InputCommand, ComboInput> holdCommands;
        
        private Timer pauseTimer;
        
        private Dictionary<InputAction, InputCommand> actionsTable;
        /// <summary>
        /// Set by ConsumeInput and cleared at the start of each TrySendInput, so sending stops
        /// after the first consumed input.
        /// </summary>
        private bool consumedAny;

        public bool hasPauseTime => pauseTimer.ElapsedSeconds > pauseIntervalMin && pauseTimer.ElapsedSeconds < pauseIntervalMax;

        // Start is called before the first frame update
        void Start()
        {
            inputBuffer = new List<ComboInput>();
            holdCommands = new Dictionary<InputCommand, ComboInput>();
            // Starting with infinite elapsed time keeps hasPauseTime false until the first
            // OnActionKeyframe.
            pauseTimer = Timer.CreateWithInfiniteElapsed();
            player = GetComponent<PlayerCharacter>();

            BloodlessInput = BloodlessInputManager.Instance.Input;

            actionsTable = new Dictionary<InputAction, InputCommand>();
            actionsTable.Add(BloodlessInput.Ingame.Attack, InputCommand.Attack);
            actionsTable.Add(BloodlessInput.Ingame.SimpleDash, InputCommand.Dash);
            actionsTable.Add(BloodlessInput.Ingame.Sprint, InputCommand.Sprint);
            actionsTable.Add(BloodlessInput.Ingame.UseItem, InputCommand.Item);
            actionsTable.Add(BloodlessInput.Ingame.SpecialUse, InputCommand.Special);
            actionsTable.Add(BloodlessInput.Ingame.SwitchSpecialDown, InputCommand.Special_Down);
            actionsTable.Add(BloodlessInput.Ingame.SwitchSpecialUp, InputCommand.Special_Up);
            actionsTable.Add(BloodlessInput.Ingame.SwitchItemDown, InputCommand.Item_Down);
            actionsTable.Add(BloodlessInput.Ingame.SwitchItemUp, InputCommand.Item_Up);
            actionsTable.Add(BloodlessInput.Ingame.Inspect, InputCommand.Inspect);


            foreach (var action in actionsTable.Keys)
            {
                RegisterAction(action);
            }

            foreach (var action in directActions)
            {
                RegisterDirectAction(action);
            }
        }

        public bool IsHeld(InputCommand value)
        {
            return holdCommands.ContainsKey(value);
        }

        public void ClearBuffer()
        {
            // Does nothing if Start has not yet created the buffer.
            inputBuffer?.Clear();
        }

        private void OnDestroy()
        {
            foreach (var action in actionsTable.Keys)
            {
                UnregisterAction(action);
            }
            foreach (var action in directActions)
            {
                UnregisterDirectAction(action);
            }
        }

        void Update()
        {
            inputBuffer.RemoveAll(i => i.inputTime.ElapsedSeconds > inputQueueMaxTime);

            RefreshHoldEvents();

            TrySendInput();
        }

        private void OnActionInput(InputAction.CallbackContext obj)
        {

            // Events that arrive while the component is disabled are dropped, not buffered.
            if(!enabled)
                return;
            if(obj.performed)
                OnInputPerform(actionsTable[obj.action]);
            if (obj.canceled)
                OnInputCancel(actionsTable[obj.action]);
        }

        public void RefreshHoldEvents()
        {
            foreach (var pair in actionsTable)
            {
                var actionInput = pair.Key;
                var command = pair.Value;
                
                // Holds are polled rather than event-driven. A hold entry is created once, when
                // first seen pressed, so its timer runs from then, and afterwards only its
                // direction is refreshed. Hold entries carry no modifiers.
                if (actionInput.IsPressed())
                {
                    if (!holdCommands.ContainsKey(command))
                    {
                        holdCommands.Add(command, new ComboInput(command, InputMode.Hold, ReadDirection()));                        
                    }
                    else
                    {
                        holdCommands[command].direction = ReadDirection();
                    }
                }
                else
                {
                    holdCommands.Remove(command);
                }
            }
        }

        private void OnDirectActionInput(InputAction.CallbackContext obj)
        {
            player.OnDirectInput(obj);
        } 

        private void OnInputPerform(InputCommand command)
        {
            // modifiers is a snapshot of the commands held at this moment, which Matches later
            // checks against a description's required modifiers.
            var mode = hasPauseTime ? InputMode.WaitAndPress : InputMode.Press;
            var modifiers = holdCommands.Keys.ToArray();
            inputBuffer.Add(new ComboInput(command, mode, ReadDirection(), modifiers));
        }

        private void OnInputCancel(InputCommand command)
        {
            var modifiers = holdCommands.Keys.ToArray();
            inputBuffer.Add(new ComboInput(command, InputMode.Release, ReadDirection(), modifiers));

        }

        Vector2 ReadDirection()
        {
            return BloodlessInput.Ingame.Move.ReadValue<Vector2>();
        }
        
        void TrySendInput()
        {
            consumedAny = false;

            // Oldest buffered input first; holds are offered only if no buffered input was
            // consumed.
            for (int i = 0; i < inputBuffer.Count; i++)
            {
                player.TryReceiveComboInput(inputBuffer[i]);
                if (consumedAny)
                    return;
            }

            foreach (var holdInput in holdCommands.Values)
            {
                player.TryReceiveComboInput(holdInput);
                if (consumedAny)
                    return;
            }
        }

        public void ConsumeInput(ComboInput input)
        {
            consumedAny = true;
            // Removes the consumed input and everything buffered before it, so [A, B, C] consuming
            // B leaves [C]. An input not in the buffer, such as a hold entry, gives an index of
            // -1, so nothing is removed, yet consumedAny is still set.
            var lastIndex = inputBuffer.IndexOf(input);
            inputBuffer.RemoveRange(0, lastIndex + 1);
        }

        public void OnActionKeyframe()
        {
            pauseTimer.Restart();
        }

        private void UnregisterAction(InputAction action)
        {
            action.performed -= OnActionInput;
            action.canceled -= OnActionInput;
        }


        private void RegisterAction(InputAction action)
        {
            action.performed += OnActionInput;
            action.canceled += OnActionInput;
        }
        
        private void RegisterDirectAction(InputActionReference actionRef)
        {
            // The referenced action is enabled here before subscribing, and only its performed
            // events are forwarded.
            actionRef.action.Enable();
            actionRef.action.performed += OnDirectActionInput;
        }
        
        private void UnregisterDirectAction(InputActionReference actionRef)
        {
            actionRef.action.performed -= OnDirectActionInput;
        }
    }
}
