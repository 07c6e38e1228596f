/*
 * One on-screen prompt pairing an input action's glyph or text with a localized result label. Show
 * stores the action and result, then Refresh asks the active control scheme's display set to call
 * back into one of the SetupAction overloads; the same Refresh reruns whenever the input manager
 * reports a scheme change. Every content change rebuilds the layout and fires RefreshedEvent so a
 * parent panel can re-lay itself out.
 */
using JetBrains.Annotations;
using LanraRen.Basics;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Input
{

    public class InputInstructionElement : MonoBehaviour
    {
        [SerializeField] private Image img;
        [SerializeField] private GameObject textContainer;
        [SerializeField] private TextMeshProUGUI textBox;
        [SerializeField] private TextMeshProUGUI resultTextBox;
        [SerializeField] private LocalizeStringEvent localizeEvent;
        
        [SerializeField] private bool autoSetup;
        [SerializeField] private InputActionReference autoSetupAction;
        [SerializeField] private LocalizedString autoSetupResult;

        public UnityEvent RefreshedEvent;

        private BloodlessInputManager inputManager;
        private RectTransform rectTransf;
        
        public InputActionReference InputActionRef { get; private set; }

        void Awake()
        {
            rectTransf = GetComponent<RectTransform>();

            // Needs the input manager singleton to exist by Awake; the subscription is removed in
            // OnDestroy.
            inputManager = MonoSingleton<BloodlessInputManager>.Instance;
            inputManager.ControlSchemeChanged += Refresh;
            localizeEvent.OnUpdateString.AddListener(OnStringUpdate);
        }

        void Start()
        {
            if (autoSetup)
            {
                Show(autoSetupAction, autoSetupResult); 
            }
        }

        void OnDestroy()
        {
            if (inputManager != null)
            {
                inputManager.ControlSchemeChanged -= Refresh;
            }
        }

        public void Show(InputActionReference inputActionRef, LocalizedString localizedString)
        {
            InputActionRef = inputActionRef;

            // An empty result string clears the label directly and still runs the string-update
            // path so layout and listeners refresh.
            if (localizedString.IsEmpty)
            {
                resultTextBox.text = "";
                OnStringUpdate("");
            }
            else
            {
                localizeEvent.StringReference = localizedString;
                localizeEvent.RefreshString();
            }

            Refresh();
        }

        void Refresh()
        {
            // Until Show sets an action, scheme changes are ignored.
            if (InputActionRef == null)
                return;

            inputManager.ActiveInputDisplaySet.Setup(this);

            RefreshedEvent.Invoke();
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);
        }
        
        private void OnStringUpdate(string a)
        {
            // Rebuilding before invoking lets listeners measure the updated size.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);
            RefreshedEvent.Invoke();
        }

        /// <summary>
        /// The two SetupAction overloads are exclusive: the icon hides the text container, and text
        /// hides the image.
        /// </summary>
        public void SetupAction(Sprite icon)
        {
            textContainer.gameObject.SetActive(false);
            img.gameObject.SetActive(true);
            img.sprite = icon;
        }

        public void SetupAction(string value)
        {
            textContainer.gameObject.SetActive(true);
            img.gameObject.SetActive(false);
            textBox.text = value;
        }
    }

}
