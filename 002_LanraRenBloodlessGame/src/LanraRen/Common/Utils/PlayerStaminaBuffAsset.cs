/*
 * A buff that raises the player body's stamina infinity condition on activation and lowers it on
 * deactivation, so each Activate needs a matching Deactivate to restore normal stamina.
 */
using LanraRen.BloodlessGame;
using UnityEngine;

namespace LanraRen.Common.Utils {
  [CreateAssetMenu(menuName = "Bloodless/Buffs/Stamina")]
  public class PlayerStaminaBuffAsset:BuffAsset<PlayerStaminaBuffAsset, PlayerCharacter> {
    protected override BuffInstance<PlayerStaminaBuffAsset, PlayerCharacter> BuildInstance() {
      return new Instance();
    }

    public class Instance:BuffInstance<PlayerStaminaBuffAsset, PlayerCharacter> {
      protected override void Init() {
      }

      public override void Activate() {
        target.impl.Body.stamina.InfinityConditionUp();
      }

      public override void Deactivate() {
        target.impl.Body.stamina.InfinityConditionDown();
      }
    }
  }
}
