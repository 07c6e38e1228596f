/*
 * Score properties that each build a FuncScoreProvider, so the lambda runs at every query rather
 * than once when the tree is built. The blackboard-based scores read the blackboard of the owner
 * node that GenerateScoreProvider passes in.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class HitOrMissScore : ActionScorePropertyNodeBase
    {
        public int HitScore = -99;
        public int MissScore = 0;

        public override IScoreProvider CreateScoreProvider(EnemyImpl user, NPBehave.Node owner)
        {
            // With the defaults, an action that has already landed a hit scores -99, and otherwise
            // 0.
            return new FuncScoreProvider(() => owner.Blackboard.Get<bool>("attack-has-hit") ? HitScore : MissScore);
        }
    }

    public class PlayerRangeScore : ActionScorePropertyNodeBase
    {
        public float startRange = 3f;
        public float endRange = 5f;

        public float startScore = 0f;
        public float endScore = 1.0f;

        public override IScoreProvider CreateScoreProvider(EnemyImpl user, NPBehave.Node owner)
        {
            return new FuncScoreProvider(() => 
        {
            // The distance is measured from the enemy body to LastValidTarget.
            var distance = (user.LastValidTarget.transform.position - user.Body.transform.position).magnitude;
            // InverseLerp and Lerp both clamp. With the defaults, a distance of 2 scores 0, a
            // distance of 4 scores 0.5, and a distance of 7 scores 1.0.
            var normal = Mathf.InverseLerp(startRange, endRange, distance);
            return Mathf.Lerp(startScore, endScore, normal);
        });
        }
    }

    public class RandomScore : ActionScorePropertyNodeBase
    {
        public float Min = 0.0f;
        public float Max = 1.0f;

        public override IScoreProvider CreateScoreProvider(EnemyImpl user, NPBehave.Node owner)
        {
            // Uses Unity's float Random.Range, drawn anew on each query.
            return new FuncScoreProvider(()=> Random.Range(Min, Max));
        }
    }

    public class WasCounteredScore : ActionScorePropertyNodeBase
    {
        public int CounteredScore = 99;
        public int RegularScore = -99;

        public override IScoreProvider CreateScoreProvider(EnemyImpl user, NPBehave.Node owner)
        {
            // The default scores are 99 after a counter hit and -99 otherwise.
            return new FuncScoreProvider(()=> owner.Blackboard.Get<bool>("counter-hit")? CounteredScore : RegularScore);
        }
    }
}
