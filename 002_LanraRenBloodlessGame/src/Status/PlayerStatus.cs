/*
 * Serializable pair of player health and special values.
 */
using System;

namespace LanraRen.BloodlessGame.Status
{
    [Serializable]
    public class PlayerStatus
    {
        public int Health;
        public float Special;
    }
}
