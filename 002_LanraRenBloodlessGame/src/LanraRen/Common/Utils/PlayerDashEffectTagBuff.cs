/*
 * A buff asset holding a requirement string and a tag for the player's dash effect. Its instance
 * does nothing on init, activation or deactivation and only exposes the asset through Asset.
 */
using LanraRen.BloodlessGame;
using UnityEngine;

namespace LanraRen.Common.Utils {
  [CreateAssetMenu(menuName = "Bloodless/Buffs/DashEffectTag")]
  public class PlayerDashEffectTagBuff:BuffAsset<PlayerDashEffectTagBuff, PlayerCharacter> {
    public string requirement;
    public string tag;

    protected override BuffInstance<PlayerDashEffectTagBuff, PlayerCharacter> BuildInstance() {
      return new Instance();
    }

    public class Instance:BuffInstance<PlayerDashEffectTagBuff, PlayerCharacter> {
      public PlayerDashEffectTagBuff Asset => asset;

      protected override void Init() {
      }

      public override void Activate() {
      }

      public override void Deactivate() {
      }
    }
  }
}
