/*
 * Scores candidate enemy attacks. PlanningScoreFactorDescription.Generate turns a serialized type
 * and weight into a live factor bound to an EnemyImpl. AttackPlan sums the weighted scores of its
 * factors, builds the attack's behaviour tree on request, and tells every factor when it is chosen
 * so the non-repeating factor can record the moment. HitboxPropertyCheck separately tests a hitbox
 * action value against a required one, either exactly or as a bit mask.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [Serializable]
    public class HitboxPropertyCheck
    {
        public enum Comparison
        {
            AllMatch, Contains
        }
        
        public Combat.CounterableHitbox.Action parameter;
        public Comparison comparison;

        /// <summary>
        /// Both values are compared as ints. AllMatch needs them equal, while Contains needs every
        /// bit of parameter set in target: needed 0b0101 passes for 0b0111 but fails for 0b0110.
        /// </summary>
        public bool Perform(Combat.CounterableHitbox.Action target)
        {
            int needed = (int) parameter;
            int actual = (int) target;

            bool pass;
            switch (comparison)
            {
                case Comparison.AllMatch:
                    pass = actual == needed;
                    break;
                
                case Comparison.Contains:
                    pass = (actual & needed) == needed;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return pass;
        }
    }
    

    /// <summary>
    /// An attack go, ready to be executed.
    /// </summary>
    public class AttackPlan
    {
        private EnemyAttackGraph attack;
        private PlanningScoreFactor[] scoreFactors;
        private EnemyImpl user;

        public AttackPlan(EnemyAttackGraph attack, PlanningScoreFactor[] scoreFactors, EnemyImpl user)
        {
            this.attack = attack;
            this.scoreFactors = scoreFactors;
            this.user = user;
        }

        /// <summary>
        /// Higher numbers mean better choice. 1 is the default effectiveness.
        /// </summary>
        public float Score
        {
            get
            {
                // Factors are evaluated anew on every read, so a Random factor gives a different
                // total each time. For example, Fixed weight 1 plus Random weight 0.5 rolling 0.4
                // gives 1.2, and no factors give 0. Each read also logs.
                float score = scoreFactors.Sum(f => f.Score);
                Debug.LogFormat("Attack {0} had score {1}", attack.name, score);
                return score;
            }
        }

        public string Name => attack.name;

        public NPBehave.Root GenerateAction()
        {
            return attack.GenerateBehaviourTree(user);
        }

        /// <summary>
        /// Meant to run once this plan is picked, so factors record the stance's current ActionId.
        /// </summary>
        public void OnChosen()
        {
            foreach (var scoreFactor in scoreFactors)
            {
                scoreFactor.OnActionChosen();
            }
        }
    }

    [Serializable]
    public class AttackPlanDescription
    {
        public PlanningScoreFactorDescription[] scoreFactors;
        public EnemyAttackAsset attack;
    }

    public abstract class PlanningScoreFactor
    {
        protected EnemyImpl user;
        private float weight;

        protected abstract float GenerateScore();

        /// <summary>
        /// Starts at -1, so a factor that was never chosen treats any ActionId above -1 as new.
        /// </summary>
        protected int lastUsageId = -1;
        
        
        protected PlanningScoreFactor(EnemyImpl user, float weight)
        {
            this.user = user;
            this.weight = weight;
        }

        /// <summary>
        /// Weight scales the raw score: a raw 1 with weight 2 gives 2, and weight 0 mutes the
        /// factor.
        /// </summary>
        public float Score => GenerateScore() * weight;
        
        
        public void OnActionChosen()
        {
            lastUsageId = user.CurrentStance.ActionId;
        }
    }

    [Serializable]
    public class PlanningScoreFactorDescription
    {
        public enum Type
        {
            NotRepeating, // Want an attack that wasn't the last one that was executed
            Random, // Want a random attack
            Fixed // We want to use the attack because we like it.
        }
        /// <summary>
        /// Each call returns a new factor instance, so every user keeps its own lastUsageId.
        /// </summary>
        public PlanningScoreFactor Generate(EnemyImpl user)
        {
            switch (type)
            {
                case Type.NotRepeating:
                    return new NotRepeatingScoreFactor(user, this);
                case Type.Random:
                    return new RandomScoreFactor(user, this);
                case Type.Fixed:
                    return new FixedScoreFactor(user, this);
                default:
                    throw new NotImplementedException();
            }
        }

        public Type type;
        public float weight;

        #region Factory

        public static PlanningScoreFactorDescription Fixed(float weight)
        {
            return new PlanningScoreFactorDescription()
            {
                type = Type.Fixed,
                weight = weight
            };

        }

        public static PlanningScoreFactorDescription Random(float weight)
        {
            return new PlanningScoreFactorDescription()
            {
                type = Type.Random,
                weight = weight
            };
        }

        public static PlanningScoreFactorDescription NotRepeating(float weight)
        {
            return new PlanningScoreFactorDescription()
            {
                type = Type.NotRepeating,
                weight = weight
            };
        }
        #endregion

    }

    public class FixedScoreFactor : PlanningScoreFactor
    {
        public FixedScoreFactor(EnemyImpl user, PlanningScoreFactorDescription description) : base(user, description.weight)
        { }
        
        protected override float GenerateScore()
        {
            return 1f;
        }

    }

    public class NotRepeatingScoreFactor : PlanningScoreFactor
    {
        
     
        public NotRepeatingScoreFactor(EnemyImpl user, PlanningScoreFactorDescription description) : base(user, description.weight)
        {
        }

        protected override float GenerateScore()
        {
            // Scores 1 until the attack is chosen, then 0 until the stance's ActionId passes the
            // recorded value. With 5 recorded, ActionId 5 scores 0 and 6 scores 1.
            return user.CurrentStance.ActionId > lastUsageId ? 1f : 0;            
        }

      
    }

    class RandomScoreFactor : PlanningScoreFactor
    {
        public RandomScoreFactor(EnemyImpl user, PlanningScoreFactorDescription description) : base(user, description.weight)
        {
        }

        protected override float GenerateScore()
        {
            // Uniform value from 0 to 1, re-rolled on every Score read.
            return Random.value;
        }
    }
    
    
}
