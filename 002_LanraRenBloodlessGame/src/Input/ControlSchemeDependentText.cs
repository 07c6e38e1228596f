using LanraRen.Basics;
using TMPro;
using UnityEngine;
using LanraRen.BloodlessGame;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame.Input
{
    /// <summary>
    /// Shows the textTable entry for the active scheme and updates on every scheme change.
    /// </summary>
    public class ControlSchemeDependentText : MonoBehaviour
    {
        public TextMeshProUGUI targetOverride;
        public bool fixLineSkips = true;
        
        public GenericDictionary<ControlSchemeId, string> textTable; 
        
        /// <summary>
        /// A serialized field left unassigned may not compare as null with ??, so the override
        /// is tested with Unity's null comparison before falling back to the own component.
        /// </summary>
        TextMeshProUGUI target => targetOverride != null ? targetOverride : myComponent;

        TextMeshProUGUI myComponent;
        BloodlessInputManager inputManager;

        void Start()
        {
            inputManager = MonoSingleton<BloodlessInputManager>.Instance;
            inputManager.ControlSchemeChanged += Refresh;
            myComponent = GetComponent<TextMeshProUGUI>();

            Refresh();
        }

        void OnDestroy()
        {
            if (inputManager != null)
            {
                inputManager.ControlSchemeChanged -= Refresh;
            }
        }

        void Refresh()
        {
            // Every scheme that can become active needs an entry, or the lookup throws.
            var rawText = textTable[inputManager.ActiveControlScheme];
            // Turns typed backslash-n pairs from the inspector into real line breaks.
            var text = fixLineSkips ? rawText.Replace(@"\n", "\n") : rawText;
            target.text = text;
        }
    }
}
