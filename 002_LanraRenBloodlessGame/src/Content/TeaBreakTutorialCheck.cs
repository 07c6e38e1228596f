/*
 * Invokes result each time any Foliage child found at Start is looted, so several looted children
 * fire it several times.
 */
using LanraRen.BloodlessGame.Effects;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Content
{
public class TeaBreakTutorialCheck : MonoBehaviour {
    public UnityEvent result;
    private Foliage[] targets;
    
    private void Start() {
        targets = GetComponentsInChildren<Foliage>();
        foreach (var target in targets) {
            target.lootedEvent.AddListener(result.Invoke);
        }
    }
}
}
