/*
 * Relays a named trigger from the player's body to a UnityEvent, registering in Start and
 * unregistering on destroy.
 */
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Effects
{
    public class ListenToPlayerTrigger : MonoBehaviour
    {
        public string id = "throw";
        public UnityEvent onTrigger;

        private PlayerCharacter player;

        private void Start()
        {
            player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            player.impl.Body.idTrigger.Register(id, onTrigger.Invoke);
        }

        private void OnDestroy()
        {
            // Null if destroyed before Start ran; Remove matches the registration because both use
            // the same id and method group.
            if (player != null)
            {
                player.impl.Body.idTrigger.Remove(id, onTrigger.Invoke);
            }
        }
    }
}
