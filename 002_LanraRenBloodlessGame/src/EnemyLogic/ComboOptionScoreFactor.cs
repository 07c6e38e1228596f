/*
 * Serializable scoring factor for combo options, plus the runtime base that turns it into a score.
 * BuildInstance binds the factor to an enemy according to its Condition; Random produces a
 * RandomComboOptionScoreFactor.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {

[Serializable]
public class ComboOptionScoreFactor {
    public enum ConditionType {
        HasHit,
        Random,
        Distance,
    }
    public ConditionType Condition;
    public float weight = 1f;
    public float idealDistance = 1f;

    public ComboOptionScoreFactorInstance BuildInstance(EnemyImpl user) {
        switch (Condition) {
            case ConditionType.HasHit:
                throw new NotImplementedException();
            case ConditionType.Random:
                return new RandomComboOptionScoreFactor(user, this);
            case ConditionType.Distance:
                throw new NotImplementedException();
        }

        throw new NotImplementedException();
    }
}

public abstract class ComboOptionScoreFactorInstance : IScoreProvider {
    protected readonly ComboOptionScoreFactor asset;
    protected readonly EnemyImpl user;

    protected ComboOptionScoreFactorInstance(EnemyImpl user, ComboOptionScoreFactor asset) {
        this.asset = asset;
        this.user = user;
    }

    protected abstract float Evaluate();

    /// <summary>
    /// Subclasses supply a raw value, and weight scales it; for example, Evaluate 0.5 with weight 2
    /// scores 1.
    /// </summary>
    public float GetScore() {
        return Evaluate() * asset.weight;
    }
}

}
