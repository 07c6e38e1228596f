/*
 * Moves a marker over whichever counterable hitbox of the parent enemy is active and takes
 * counters, and hides the marker when none is. Awake gathers the hitboxes once, inactive ones
 * included, because activation is checked each frame.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Tutorial
{
    public class RoguelikeTutorialHitboxPin : MonoBehaviour
    {
        private List<CounterableHitbox> hitboxes;
        public GameObject pin;
        private Enemy root;

        private void Awake()
        {
            root = GetComponentInParent<Enemy>();
            hitboxes = root.GetComponentsInChildren<CounterableHitbox>(true).ToList();
        }

        private void LateUpdate()
        {
            // When several hitboxes qualify, Find returns the first in the gathered list.
            var hitbox = hitboxes.Find(h => h.gameObject.activeInHierarchy && h.HasAction(CounterableHitbox.Action.TakeCounter));
            //Counter Hitboxes are enabled during attacks, so we can check gameObject activation.
            if (hitbox != null)
            {
                pin.transform.position = hitbox.CenterPosition;
                pin.SetActive(true);
            }
            else
            {
                pin.SetActive(false);
            }
        }
    }
}
