/*
 * When triggered, rewinds the director to zero, stops it and evaluates once at that time.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.BloodlessGame.Content {
public class TimelineResetTrigger : MonoTrigger {
    public PlayableDirector p;

    protected override void OnTriggered() {
        p.time = 0;
        p.Stop();
        p.Evaluate();
    }
}
}
