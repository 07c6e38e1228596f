/*
 * Serializable settings for a projectile attack, with a shallow Copy that shares the projectile
 * reference.
 */
using System;
using LanraRen.BloodlessGame.Combat;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [Serializable]
    public  class ShootingAttackConfigs
    {
        public string pivot = "throw";
        public ProjectileBase projectile;
        public int projectileCount = 1;
        /// <summary>
        /// Integer division, so the default arc is 60.
        /// </summary>
        public float arc = 360 / 6;
        public float directionOffset;
        public string sharedHitsTable;
        public ShootingAttackConfigs Copy()
        {
            return (ShootingAttackConfigs) this.MemberwiseClone();
        }
    }
}
