/*
 * Fills one save slot button from the persistence manager's slot info: labels, roguelike progress,
 * and either the scene preview or the empty-slot view. Refresh runs once in OnStart and again on
 * each later enable. While the button is selected and the slot holds a save, a tracked flag raises
 * a shared delete-button flag. The delete input then opens a confirmation popup, and accepting it
 * deletes the save and refreshes the slot.
 */
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using LanraRen.Blackboards;

namespace LanraRen.BloodlessGame {
    public class SaveSlotButton : SelectionEffect {
        public int slotIndex;

        public GenericLabelSet labels;

        public LocalizeStringEvent sceneName;
        public TextMeshProUGUI debugSceneNameText;
        public Image sceneScreenImg;

        public RoguelikeSaveSlotProgressDisplay roguelikeProgressDisplay;

        public SaveSlotButtonSceneDatabase sceneDatabase;

        public Transform RegularInfo;
        public Transform EmptySlotInfo;

        public InputActionReference deleteInput;
        [SerializeField] private FlagVariable displayDeleteButton;
        public GenericConfirmationPopup.LocalizedMesage deleteMessage;
        public UnityEvent onDeleteEvent;

        /// <summary>
        /// Set at the end of OnStart, so AfterOnEnable and OnDestroy touch only state that OnStart
        /// has created.
        /// </summary>
        bool initialized;
        BloodlessSaveSlotInfo slotInfo;
        public bool Selected { get; private set; }
        PersistenceManager persistenceManager;

        TrackedVariable<bool> showDeleteInput;

        protected override void OnStart() {
            showDeleteInput = new TrackedVariable<bool>(false, ShowDeleteRefreshed);
            persistenceManager = MonoSingleton<PersistenceManager>.Instance;

            Refresh();
            deleteInput.action.performed += OnDeleteInput;

            initialized = true;
        }

        protected override void AfterOnEnable() {
            if(initialized) {
                Refresh();
            }
        }

        private void Refresh() {
            slotInfo = persistenceManager.GetSaveSlotInfo(slotIndex);
            labels.Refresh(slotInfo);

            if(roguelikeProgressDisplay)
                roguelikeProgressDisplay.Refresh(slotInfo);

            // A slot counts as empty when it has no current scene or no save; either case shows
            // the empty-slot view.
            var empty = string.IsNullOrEmpty(slotInfo.currentScene) || !slotInfo.hasSave;
            RegularInfo.gameObject.SetActive(!empty);
            EmptySlotInfo.gameObject.SetActive(empty);

            if(!empty) {
                SetupSceneData();
            }
            
            // Runs after slotInfo is reloaded, so the delete flag follows the slot's current save
            // state.
            RefreshDeleteStatus();
        }
        
        private void OnDestroy() {
            if(initialized)
            {
                deleteInput.action.performed -= OnDeleteInput;
                // Resets the delete indicator to false when this button goes away.
                showDeleteInput.Value = false;
            }
        }

        private void OnDeleteInput(InputAction.CallbackContext obj) {
            // Every slot button subscribes to the same action, so only the selected button whose
            // slot has a save reacts.
            if(!Selected || !slotInfo.hasSave)
                return;

            Popup.Spawn<GenericConfirmationPopup>().Setup(deleteMessage, (accepted) => {
                if (accepted) {
                    // Deletes the save for the active mode; ActiveGameMode.Value requires that a
                    // mode is set.
                    persistenceManager.DeleteSave(slotIndex, persistenceManager.ActiveGameMode.Value);
                    onDeleteEvent.Invoke();
                    Refresh();
                }
            });
        }

        protected override void OnApply(bool selected) {
            Selected = selected;
            RefreshDeleteStatus();
        }

        private void RefreshDeleteStatus() {
            // The delete prompt is shown only when this button is selected and its slot holds a
            // save.
            showDeleteInput.Value = Selected && slotInfo.hasSave;
        }

        private void ShowDeleteRefreshed(bool a, bool value) {
            // Raises the shared flag when value is true and lowers it otherwise.
            if(value) {
                displayDeleteButton.Raise();
                return;
            }
            displayDeleteButton.Lower();
        }

        private void SetupSceneData() {
            Debug.Log($"[SAVE SLOT BUTTON] Setup Scene Data for {slotIndex}, Game Mode is {slotInfo.gameMode}");
            // Regular saves look up their current scene and fall back to the database default;
            // every other mode uses the single roguelike entry.
            var sceneData = slotInfo.gameMode == BloodlessGameMode.Regular ? sceneDatabase.GetSceneData(slotInfo.currentScene) : sceneDatabase.roguelikeSceneData;

            sceneScreenImg.sprite = sceneData.img;
            // The translation is used only when the localized string has a reference and resolves
            // to non-empty text. Otherwise the raw scene name is shown in brackets, for example
            // [SceneName].
            var shouldDisplayTranslation = !sceneData.areaName.IsEmpty && !string.IsNullOrEmpty(sceneData.areaName.GetLocalizedString());
            sceneName.gameObject.SetActive(shouldDisplayTranslation);
            debugSceneNameText.gameObject.SetActive(!shouldDisplayTranslation);

            if(shouldDisplayTranslation)
                sceneName.StringReference = sceneData.areaName;
            else
                debugSceneNameText.text = $"[{slotInfo.currentScene}]";
        }
    }
}
