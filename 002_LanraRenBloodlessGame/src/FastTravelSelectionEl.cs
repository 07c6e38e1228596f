/*
 * Button entry for one fast travel destination in the selection popup. Awake wires the click
 * handler, and Init then fills the entry from a FastTravelSceneInfo. Clicking opens a confirmation
 * popup, and a confirmed result is passed back to the owning popup through OnSelectionConfirmed.
 * The entry's selection effect component also reports it as the popup's current target.
 */
using LanraRen.Common.Debugging;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame
{
    [RequireComponent(typeof(FastTravelSelectionElSelectionEffects))]
    public class FastTravelSelectionEl : MonoBehaviour
    {
        private Button bttn;
        public TextMeshProUGUI nameText;
        public LocalizedString undiscoveredFastTravelName;
        public LocalizedString fastTravelPopupTitle;
        public LocalizedString fastTravelPopupContent;
        public GameObject currentLocationIndicator;
        [FormerlySerializedAs("interactableToggles")]
        public SelectionEffect[] bttnDisabledEffects;

        private BloodlessMapProgress mapProgress;

        public FastTravelSelectionPopup owner { get; private set; }
        public FastTravelSceneInfo Item { get; set; }

        private void Awake()
        {
            bttn = GetComponent<Button>();
            bttn.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Init relies on bttn, which Awake fetches; Instantiate runs Awake on an active prefab
        /// before Init is called.
        /// </summary>
        public void Init(FastTravelSelectionPopup fastTravelSelectionPopup, FastTravelSceneInfo item)
        {
            mapProgress = BloodlessGameStateManager.Instance.MapProgress;
            owner = fastTravelSelectionPopup;
            Item = item;
            // Locked scenes and the scene the player is in cannot be picked.
            bttn.interactable = item.IsUnlocked && !item.IsActiveScene;
            // The real name is shown only for visited scenes, so an unlocked but unvisited scene
            // reads "???".
            nameText.text = mapProgress.HasVisitedScene(item.SceneId) ? item.SceneDisplayName : "???";
            currentLocationIndicator.SetActive(item.IsActiveScene);
            foreach (var effect in bttnDisabledEffects)
                effect.SetSelected(!bttn.interactable);
        }

        private void OnClick()
        {
            PnSDebugging.Assert(Item.IsUnlocked, "Using Fast Travel to Invalid Location", gameObject);
            // Guards against confirming travel to the current scene.
            if (Item.IsActiveScene)
                return;

            // The localized content is used as a format string, with the scene's display name as
            // argument {0}.
            Popup.Spawn<GenericConfirmationPopup>().Setup(fastTravelPopupTitle.GetLocalizedString(),
                string.Format(fastTravelPopupContent.GetLocalizedString(), Item.SceneDisplayName), OnResult);
        }

        private void OnResult(bool result)
        {
            if (result)
                owner.OnSelectionConfirmed(Item);
        }
    }
}
