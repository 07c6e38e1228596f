/*
 * Serializable tuning data for one attack, with an asset wrapper so it can be created from the
 * editor menu.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [Serializable]
    public  class KiAttack
    {
        public float dashDelay;
        public float dashVel = 10f;
        public string animation;
        public bool waitForAnimation;
        public float recoverTime = 1.2f;
        public float recoverCancelTime = 0.1f;
        public float keyframeTime = 0.5f;
        public string keyframeId;
        
        public bool useDashCurve;
        public AnimationCurve dashCurve = AnimationCurve.Linear(0f, 0f, 1, 1);
        public float dashDistance = 3;
        public bool stopOnHit = true;
        public bool requireDirection = true;

        public bool isFinisher;
        public float finisherValue;

        public string startId;
        public string hitId;

        public KiAttack Copy()
        {
            // Shallow copy: the fields are copied, but the dashCurve AnimationCurve is shared
            // between the original and the copy, so editing the curve's keys through one affects
            // both.
            return (KiAttack) this.MemberwiseClone();
        }
    }
    
    [CreateAssetMenu(menuName = "Bloodless/Player/Ki Attack")]
    public class KiAttackAsset : ScriptableObject
    {
        public KiAttack attack;
    }
}
