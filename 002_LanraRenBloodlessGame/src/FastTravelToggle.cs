/*
 * Shows its GameObject only while the active scene's fast travel is unlocked. It subscribes to the
 * unlock event instead of polling, so a hidden object can show itself again when a station is
 * unlocked. OnDestroy removes the handler, and the null check covers destruction before Start has
 * run.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class FastTravelToggle : MonoBehaviour
    {
        private BloodlessMapProgress.FastTravel fastTravel;
        private void Start()
        {
            fastTravel = BloodlessGameStateManager.Instance.MapProgress.fastTravel;
            fastTravel.AnyFastTravelUnlocked += OnFastTravelUpdate;
            Refresh();
        }

        private void OnDestroy()
        {
            if (fastTravel != null)
                fastTravel.AnyFastTravelUnlocked -= OnFastTravelUpdate;
        }

        private void OnFastTravelUpdate(string obj)
        {
            Refresh();
        }

        private void Refresh()
        {
            gameObject.SetActive(fastTravel.IsActiveSceneUnlocked());
        }
    }
}
