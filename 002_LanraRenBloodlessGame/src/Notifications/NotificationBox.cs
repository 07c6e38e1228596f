/*
 * Shows one text notification in a child text box and closes it on an input press, but only after
 * the text has finished typing. Awake finds the text box and subscribes to the input, so Setup
 * must come after Awake. On close, the caller's callback runs first, then the box hides and the
 * whole object is destroyed.
 */
using System;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame.Notifications
{
    public class NotificationBox : MonoBehaviour
    {
        private SimpleTextBox textbox;
        private Action callback;
        public InputActionReference input;

        /// <summary>
        /// Stays false until the text box reports it has finished typing, so presses made while
        /// typing are ignored.
        /// </summary>
        private bool typed;

        private void Awake()
        {
            textbox = GetComponentInChildren<SimpleTextBox>();
            
            input.action.Enable();
            input.action.performed += OnNextPressed;
        }

        private void OnDestroy()
        {
            input.action.performed -= OnNextPressed;
        }

        private void OnNextPressed(InputAction.CallbackContext obj)
        {
            if (typed)
            {
                Hide();
            }
        }

        void Hide()
        {
            // The callback is cleared before it is invoked, so a second press during the hide
            // animation finds it null and cannot run it again.
            var cb = callback;
            callback = null;
            cb?.Invoke();
            textbox.Hide(0, Close);
        }

        private void Close()
        {
            Destroy(gameObject);
        }
        public void Setup(string text, Action callback)
        {        
            textbox.onFinishedTyping.AddListener(FinishedTyping);
            textbox.ShowTextIndefinetly(text, false);
            this.callback = callback;
        }

        void FinishedTyping()
        {
            typed = true;
        }
    }
    
    
}
