/*
 * Relays the player's heal event to a UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Content
{
    public class FireOnPlayerHealed : MonoBehaviour
    {
        public UnityEvent HealedEvent;

        public bool justOnce = true;

        PlayerCharacter player;

        void Start()
        {
            player = FindObjectOfType<PlayerCharacter>();
            player.Health.OnHealed.AddListener(OnHealed);
        }

        void OnHealed()
        {
            // The listener is removed before invoking, so with justOnce the HealedEvent fires only
            // for the first heal.
            if (justOnce)
            {
                player.Health.OnHealed.RemoveListener(OnHealed);
            }

            HealedEvent.Invoke();
        }
    }
}
