/*
 * A composite that, on each start, asks every score provider for a score, logs the scores, and
 * starts only the child with the best score that meets the requirement. If no score qualifies, it
 * fails at once. Once a child runs, its result becomes this node's result. Scores are matched to
 * children by index. The file also provides score providers that sum other providers, wrap a
 * function, or return a random value up to a maximum.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using System;
    using System.Linq;
    using NPBehave;
    using UnityEngine;

    public class ScoreSelectNode : Composite
    {
        private readonly IScoreProvider[] funcs;
        private readonly float scoreRequirement;

        /// <summary>
        /// -1 means no child was chosen, so stopping does nothing.
        /// </summary>
        private int chosenIndex = -1;

        public ScoreSelectNode(Func<float>[] scoreFunctions, Node[] children, float scoreRequirement) : base(
            "Score Selector",
            children)
        {
            // Each function is wrapped so both constructors store the same provider type.
            funcs = scoreFunctions.Select(f => new FuncScoreProvider(f)).ToArray();
            this.scoreRequirement = scoreRequirement;
        }

        public ScoreSelectNode(IScoreProvider[] scoreFunctions, Node[] children, float scoreRequirement) : base(
            "Score Selector",
            children)
        {
            funcs = scoreFunctions;
            this.scoreRequirement = scoreRequirement;
        }

        protected override void DoStart()
        {
            Debug.Log("ATTACK SELECTION");
            var ratings = funcs.Select(f => f.GetScore()).ToArray();
            Debug.Log($"SCORES ({ratings.Aggregate("", (str, sc) => $"{str}, {sc}")})");

            chosenIndex = GetBestScoreIndex(ratings);

            Debug.Log(string.Format("CHOSEN INDEX {0}", chosenIndex));
            if (chosenIndex != -1)
                Children[chosenIndex].Start();
            else
                Stopped(false);
        }

        /// <summary>
        /// `&gt;=` lets a later equal score win. For example, with requirement 0.5 and scores [0.7,
        /// 0.3, 0.7], index 2 is chosen. A NaN score fails the comparison and is skipped, and an
        /// empty array gives -1.
        /// </summary>
        private int GetBestScoreIndex(float[] scores)
        {
            var highestScoreIndex = -1;
            var scoreToBeat = scoreRequirement;
            for (var i = 0; i < scores.Length; i++)
            {
                if (!(scores[i] >= scoreToBeat))
                    continue;
                highestScoreIndex = i;
                scoreToBeat = scores[i];
            }

            return highestScoreIndex;
        }

        protected override void DoStop()
        {
            // Only the chosen child can be running, so only it is stopped.
            if (chosenIndex != -1)
                Children[chosenIndex].Stop();
        }

        protected override void DoChildStopped(Node child, bool result)
        {
            Stopped(result);
        }

        /// <summary>
        /// Counts the children before `abortForChild` in i, then stops the first active child after
        /// it and sets `chosenIndex` to i - 1 on immediate restart or to the child count otherwise.
        /// For example, aborting for child 2 of 4 while child 3 is active gives 1 or 4.
        /// </summary>
        public override void StopLowerPriorityChildrenForChild(Node abortForChild, bool immediateRestart)
        {
            var i = 0;
            var activatedChild = false;
            foreach (var childNode in Children)
            {
                if (childNode == abortForChild)
                {
                    activatedChild = true;
                }
                else if (!activatedChild)
                {
                    i++;
                }
                else if (activatedChild && childNode.IsActive)
                {
                    if (immediateRestart)
                        chosenIndex = i - 1;
                    else
                        chosenIndex = Children.Length;
                    childNode.Stop();
                    break;
                }
            }
        }

        public override string ToString()
        {
            // Appends the chosen index, with -1 shown when none is chosen.
            return base.ToString() + "[" + chosenIndex + "]";
        }
    }

    /// <summary>
    /// Adds up its children's scores; with no children the score is 0.
    /// </summary>
    public class SumScoreProvider : IScoreProvider
    {
        private IScoreProvider[] children;

        public SumScoreProvider(params IScoreProvider[] children)
        {
            this.children = children;
        }

        public float GetScore()
        {
            return children.Sum(c => c.GetScore());
        }
    }

    public class FuncScoreProvider : IScoreProvider
    {
        private Func<float> func;

        public FuncScoreProvider(Func<float> func)
        {
            this.func = func;
        }

        public float GetScore()
        {
            return func.Invoke();
        }
    }

    /// <summary>
    /// Returns a random value from 0 to `max`, because Unity's `Random.value` lies between 0 and 1
    /// inclusive.
    /// </summary>
    public class RandomScoreProvider : IScoreProvider
    {
        private float max;

        public RandomScoreProvider(float max = 1)
        {
            this.max = max;
        }

        public float GetScore()
        {
            return UnityEngine.Random.value * max;
        }
    }
}
