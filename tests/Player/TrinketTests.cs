/*
 * Engine tests for trinkets and effect assets acting on the player's RecoveryModifier stat, which
 * reads 1 without the healing charm buff and 1.5 with it. Each test builds the gameplay rig with a
 * buffs panel. It then drives the game state manager's trinket wardrobe or effect runner and
 * checks the stat, the panel icons and blackboard flags. Equipping requires the trinket to be
 * picked up first and a free slot to be available.
 */
using System.Linq;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class TrinketTests : EngineTest
    {
        /// <summary>The gameplay scene with its HUD buffs panel, whose icon prefab is a plain image.</summary>
        static (PlayerCharacter player, PlayerBuffsUIPanel panel) SceneWithBuffsPanel()
        {
            var player = PlayerRig.Scene();
            var panel = new GameObject("BuffsPanel").AddComponent<PlayerBuffsUIPanel>();
            panel.iconPrefab = new GameObject("BuffIcon").AddComponent<Image>();
            // One step lets the new panel go through a frame before any buff is applied.
            Engine.Step();
            return (player, panel);
        }

        [Fact]
        public void P13_EquippedTrinketAppliesItsBuffShownOnThePanel_UnequipRemovesIt()
        {
            var (player, panel) = SceneWithBuffsPanel();
            var trinkets = BloodlessGameStateManager.Instance.TrinketWardrobe;
            var charm = trinkets.AllItems.Single(t => t.Id == "trinket-healing-charm");
            var buff = Resources.Load<StatBuffAsset>("Buffs/HealingCharm");
            var recovery = player.impl.Body.stats["RecoveryModifier"];
            // Pickup grants ownership; without it CanEquip refuses the charm, as the last test
            // shows.
            BloodlessUtils.Pickup(charm);

            trinkets.Equip(charm);

            // Equip applies the buff and shows exactly one icon at once, with no step in between.
            Assert.Equal(1.5f, recovery.Value);
            Assert.Equal(buff.Icon, panel.GetComponentsInChildren<Image>().Single().sprite);

            trinkets.Unequip(charm);
            // Unity destroys objects only at the end of a frame, so a step is taken before
            // checking that the icon is gone.
            Engine.Step();

            Assert.Equal(1f, recovery.Value);
            Assert.Empty(panel.GetComponentsInChildren<Image>());
        }

        [Fact]
        public void AFlagBasedEffectAppliesAtOnceWhileItsFlagIsUp()
        {
            var (player, _) = SceneWithBuffsPanel();
            var flag = ScriptableObject.CreateInstance<LanraRen.Blackboards.FlagVariable>();
            // FromJsonOverwrite sets the serialized _id field directly, naming the flag in-combat.
            // The flag is raised before the effect exists.
            JsonUtility.FromJsonOverwrite("{\"_id\":\"in-combat\"}", flag);
            flag.Raise();
            var effect = ScriptableObject.CreateInstance<EffectAsset>();
            var whileUp = effect.AddNode<VarBasedEffect>();
            whileUp.trackedVariable = flag;
            var addBuff = effect.AddNode<AddBuffEffect>();
            addBuff.buff = Resources.Load<StatBuffAsset>("Buffs/HealingCharm");
            // The effect already holds exactly one base node. Wiring its effects output to the
            // VarBasedEffect, and that node's result to AddBuffEffect, makes the buff depend on
            // the flag.
            effect.nodes.OfType<EffectBaseNode>().Single().GetOutputPort("effects").Connect(whileUp.GetInputPort("parent"));
            whileUp.GetOutputPort("result").Connect(addBuff.GetInputPort("parent"));
            Engine.LoadAsAssets(effect.nodes.Cast<ScriptableObject>().Append(effect).ToArray());
            var recovery = player.impl.Body.stats["RecoveryModifier"];

            // Because the flag is already up, activation applies the buff immediately. Lowering
            // the flag removes the buff synchronously, without a step.
            BloodlessGameStateManager.Instance.EffectRunner.Activate(effect);
            Assert.Equal(1.5f, recovery.Value);
            flag.Lower();
            Assert.Equal(1f, recovery.Value);
        }

        [Fact]
        public void TrinketNeedsOwnershipAndFreeSlots_PickupRaisesFlags_AndItsBuffFollowsIntoTheNextScene()
        {
            SceneWithBuffsPanel();
            var trinkets = BloodlessGameStateManager.Instance.TrinketWardrobe;
            var charm = trinkets.AllItems.Single(t => t.Id == "trinket-healing-charm");
            Assert.False(trinkets.CanEquip(charm));

            BloodlessUtils.Pickup(charm);
            Assert.True(Resources.Load<LanraRen.Blackboards.FlagVariable>("Variables/Game/HasTrinket").IsUp);
            // HasAllTrinkets rises on this pickup only if the charm is the sole trinket, so the
            // expected value follows the item count.
            Assert.Equal(trinkets.AllItems.Count() == 1, Resources.Load<LanraRen.Blackboards.FlagVariable>("Variables/Game/HasAllTrinkets").IsUp);
            trinkets.SetMaxSlots(0);
            Assert.False(trinkets.CanEquip(charm));
            trinkets.SetMaxSlots(1);
            trinkets.Equip(charm);
            // Once equipped, CanEquip turns false again for the same charm.
            Assert.False(trinkets.CanEquip(charm));

            // Equipped state outlives the scene load: the player rig built in Next reads 1.5
            // recovery after one step.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
            Engine.Step();
            var next = PlayerRig.Scene();
            Engine.Step();
            Assert.Equal(1.5f, next.impl.Body.stats["RecoveryModifier"].Value);
        }
    }
}
