/*
 * Serializable settings for one enemy response: the trigger type it reacts to, an optional
 * distance test, timing gates such as the miss timer, first-attack wait, edge triggering, hold
 * time and cooldown, the attack asset to run, and a priority.
 */
using System;
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using Action = NPBehave.Action;
using Random = NPBehave.Random;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [Serializable]
    public class ResponseActionDescription
    {
        public enum TriggerType
        {
            ShoveArea,
            RangeCheck,
            NoStamina,
            Knockback,
            AttackMissed
        }
        
        public enum DistanceMode
        {
            FurtherThan,
            CloserThan
        }

        public DistanceMode distanceMode;
        public float distance;

        public TriggerType trigger;
        public bool disable;
        public bool requireShove = true;
        public float missTimer = 0.3f;
        public bool waitForFirstAttack;
        public bool triggerOnChangeOnly;
        public float requiredTime;
        public float cooldown;

        public EnemyAttackAsset action;

        [Tooltip("Lower number is higher priority")]
        public int priority;
    }
}
