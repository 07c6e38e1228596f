/*
 * Serializable dash tuning values: trigger and tag names, distance, velocities and timings, with
 * inspector defaults such as distance 3 and recover time 1.2.
 */
using System;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [Serializable]
    public class DashConfigs
    {
        public string[] startTriggers;

        public string[] tags;
        public float dashDistance = 3;
        public float recoverInvicibility = 0.3f;
        public float recoverTime = 1.2f;
        public float dashVel = 10;
        public float driftVel = 2;
        public float stillDashTime = 0.2f;
    }
}
