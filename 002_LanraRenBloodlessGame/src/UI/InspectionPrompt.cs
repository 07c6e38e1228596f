/*
 * Toggles this object's visibility from its parent inspectable's events: shown while targeted,
 * hidden when untargeted or inspecting, and shown again after inspection only if still targeted.
 */
using LanraRen.Common.ObjectInspection;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    public class InspectionPrompt : MonoBehaviour
    {
        MonoInspectableBase owner;

        void Awake()
        {
            owner = GetComponentInParent<MonoInspectableBase>();
            owner.OnTargeted.AddListener(Show);
            owner.OnNotTargeted.AddListener(Hide);

            owner.InspectStarted.AddListener(Hide);
            owner.InspectFinished.AddListener(OnInspectFinished);

            // Starts hidden so the prompt appears only after a targeting event.
            Hide();
        }

        void OnInspectFinished()
        {
            if (owner.IsBeingTargeted)
                Show();
        }

        void Hide() => gameObject.SetActive(false);
        void Show() => gameObject.SetActive(true);
    }
}
