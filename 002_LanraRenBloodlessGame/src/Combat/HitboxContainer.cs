/*
 * Indexes every CounterableHitbox below this object, including inactive ones, by id, and picks a
 * display material from a hitbox's action flags.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Combat
{
    using UnityEngine;

    public class HitboxContainer : MonoBehaviour
    {
        private CounterableHitbox[] allHitboxes;
        private Dictionary<string, CounterableHitbox> byId;
        public Material redMaterial;
        public Material whiteMaterial;

        public CounterableHitbox GetHitbox(string id)
        {
            // An unknown id makes the dictionary throw KeyNotFoundException.
            return byId[id];
        }

        private void Awake()
        {
            allHitboxes = GetComponentsInChildren<CounterableHitbox>(true);
            // Hitboxes with empty ids are left out; two hitboxes sharing an id make ToDictionary
            // throw in Awake.
            byId = allHitboxes
                .Where(h => !string.IsNullOrEmpty(h.id))
                .ToDictionary(h => h.id);
        }

        public Material GetMaterial(CounterableHitbox.Action hitboxActions)
        {
            // Any hitbox that can take a counter shows white, even if it can also hit. For
            // example, Hit|TakeCounter gives white and Hit alone gives red.
            if ((hitboxActions & CounterableHitbox.Action.TakeCounter) != 0)
            {
                return whiteMaterial;
            }

            return redMaterial;
        }

    }
}
