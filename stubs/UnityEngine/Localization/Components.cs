// Plain stand-in of the Unity Localization API (Components, Events): LocalizeStringEvent sends its string through OnUpdateString when enabled, when its reference is set, on RefreshString and on a locale change.
using System;
using UnityEngine.Events;
using UnityEngine.Localization.Events;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization.Events
{
    [Serializable]
    public class UnityEventString : UnityEvent<string> { }
}

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        [SerializeField] LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] UnityEventString m_UpdateString = new UnityEventString();
        [NonSerialized] bool m_Subscribed;

        public LocalizedString StringReference
        {
            get => m_StringReference;
            set
            {
                m_StringReference = value;
                if (isActiveAndEnabled) RefreshString();
            }
        }

        public UnityEventString OnUpdateString { get => m_UpdateString; set => m_UpdateString = value; }

        /// <summary>Sends the current text to OnUpdateString; an empty reference sends nothing, as in Unity.</summary>
        public void RefreshString()
        {
            if (m_StringReference == null || m_StringReference.IsEmpty) return;
            UpdateString(m_StringReference.GetLocalizedString());
        }

        protected virtual void UpdateString(string value) => m_UpdateString?.Invoke(value);

        void OnLocaleChanged(Locale locale) => RefreshString();

        protected virtual void OnEnable()
        {
            if (!m_Subscribed) { LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged; m_Subscribed = true; }
            RefreshString();
        }

        protected virtual void OnDisable()
        {
            if (m_Subscribed) { LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged; m_Subscribed = false; }
        }
    }
}
