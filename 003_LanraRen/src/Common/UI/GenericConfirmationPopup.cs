/*
 * Confirm-or-cancel popup that shows a title and message, either plain or localized, and reports
 * the outcome through the callback passed to Setup. Pressing the bound input action confirms the
 * popup and closes it. Destroying the popup any other way before a confirm counts as cancel. Setup
 * should run before the user can answer, because the callback is stored only there.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace LanraRen.Common.UI
{

    public class GenericConfirmationPopup : Popup
    {
        [System.Serializable]
        public class LocalizedMesage
        {
            public LocalizedString title;
            [FormerlySerializedAs("message")]
            public LocalizedString content;
        }

        public TMPro.TextMeshProUGUI title;
        public TMPro.TextMeshProUGUI content;

        public InputActionReference confirmInput;
        public UnityEngine.Events.UnityEvent ConfirmEvent;
        public UnityEngine.Events.UnityEvent CancelEvent;

        private Action<bool> callback;

        private bool firedCallback = false;

        private void Awake()
        {
            // The handler stays subscribed for the object's lifetime, and OnDestroy removes it.
            confirmInput.action.performed += OnConfirmInput;
        }
        public void Setup(string titleText, string contentText, Action<bool> resultCallback)
        {
            title.text = titleText;
            content.text = contentText;
            callback = resultCallback;
        }
        public void Setup(LocalizedMesage message, Action<bool> resultCallback)
        {
            // The strings are resolved once here, so a later locale change does not update the
            // text already shown.
            title.text = message.title.GetLocalizedString();
            content.text = message.content.GetLocalizedString();
            callback = resultCallback;
        }

        private void OnDestroy()
        {
            // Closing without a confirm still reports false, so a caller waiting for an answer
            // gets one.
            if (!firedCallback)
            {
                Cancel();
            }
            confirmInput.action.performed -= OnConfirmInput;
        }

        private void OnConfirmInput(InputAction.CallbackContext obj)
        {
            Confirm();
        }

        private void Cancel()
        {
            CancelEvent.Invoke();
            FireCallback(false);
        }

        private void Confirm()
        {
            ConfirmEvent.Invoke();
            FireCallback(true);
            // The callback fires before Close, so OnDestroy then finds firedCallback set and skips
            // Cancel.
            Close();
        }

        private void FireCallback(bool success)
        {
            firedCallback = true;
            // The callback is cleared before it is invoked, so a re-entrant Confirm or Cancel from
            // inside it cannot invoke it a second time.
            Action<bool> localCb = callback;
            callback = null;
            localCb?.Invoke(success);
        }
    }
}
