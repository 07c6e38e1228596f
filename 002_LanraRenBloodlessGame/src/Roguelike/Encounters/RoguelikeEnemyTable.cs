/*
 * Picks concrete enemy prefabs for each roguelike role from designer-authored sets. A caller
 * passes how many distinct enemies each role needs, and each role gets that many enemies drawn at
 * random from the sets whose conditions currently pass.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Encounters
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Encounters/Enemy Table")]
    public class RoguelikeEnemyTable : ScriptableObject
    {
        public GenericDictionary<EnemyRoguelikeRole, List<EnemySet>> enemySets;

        public Dictionary<EnemyRoguelikeRole, List<Enemy>> BuildEnemySet(Dictionary<EnemyRoguelikeRole, int> requirements)
        {
            // Sorting by a random key shuffles the candidates, and Take keeps the first few. For
            // example, a requirement of {role: 2} yields two random enemies. If fewer candidates
            // exist, the list is simply shorter.
            return requirements.ToDictionary(kvp => kvp.Key,
                kvp => GetEnemies(kvp.Key).OrderByDescending(t => Random.value).Take(kvp.Value).ToList());
        }

        private IEnumerable<Enemy> GetEnemies(EnemyRoguelikeRole key)
        {
            // A set counts only when every condition is non-null and passes, so a set with no
            // conditions always counts. The enemies of all qualifying sets are flattened in set
            // order, so an enemy listed in two sets can appear twice.
            return enemySets[key].Where(e => e.conditions.All(c => c != null && c.Perform())).SelectMany(s=>s.enemies);
        }

        [System.Serializable]
        public class EnemySet
        {
            public List<Enemy> enemies;

            [SerializeReference]
            public IConditionCheck[] conditions = System.Array.Empty<IConditionCheck>();
        }
    }
}
