/*
 * Asset for a combo enemy attack: a tree of steps, each with a hit, score factors, a score needed
 * to go on and the steps that may follow. GetAllSteps flattens that tree for two uses: the id
 * cache rebuilt on validation and the Copy lookup by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [CreateAssetMenu(menuName = "Bloodless/EnemyAttacks/Combo Attack")]
    public class ComboAttackAsset : EnemyAttackAsset
    {
        [SerializeField] private ComboAttackStep firstStep;

        private string[] allIds;
        public string id;

        private void OnValidate()
        {
             allIds = GetAllSteps().Select(s => s.hit.id).ToArray();
        }

        void Copy()
        {
            // FirstOrDefault yields null when no step's hit id equals id, and then nothing is
            // copied.
            var n = GetAllSteps().Where(n => n.hit.id == id).FirstOrDefault();

            if (n is not null)
            {
                n.hit.CopyToClipboard();
            }
        }

        /// <summary>
        /// Walks breadth-first from firstStep: firstStep, then its nextOptions in order, then their
        /// options. No visited set is kept, so an instance reached twice is listed twice.
        /// </summary>
        private IEnumerable<ComboAttackStep> GetAllSteps()
        {
            var result = new List<ComboAttackStep>();
            var queue = new Queue<ComboAttackStep>();
            
            queue.Enqueue(firstStep);

            while (queue.Any())
            {
                var c = queue.Dequeue();
                result.Add(c);

                foreach (var c2 in c.nextOptions)
                {
                    queue.Enqueue(c2);
                }
            }

            return result;
        }
    }

    [Serializable]
    public class ComboAttackStep
    {
        public AttackHit hit;
        public ComboOptionScoreFactor[] myScoreFactors;
        public float nextScoreRequirement;
        public ComboAttackStep[] nextOptions;
    }
}
