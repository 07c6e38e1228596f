using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class TeaLoadoutTests : EngineTest
    {
        /// <summary>A heal tea and its herb, as the item assets hold them.</summary>
        static HealConsumable HealTea(int healAmount)
        {
            var tea = ScriptableObject.CreateInstance<HealConsumable>();
            PlayerRig.Set(tea, "healAmount", healAmount);
            tea.herbItem = ScriptableObject.CreateInstance<TeaHerbItem>();
            // Herb and tea refer to each other. Filling looks up herbs through the tea type.
            tea.herbItem.teaType = tea;
            return tea;
        }

        [Fact]
        public void P12_UnlockedSlotTakesATypeAndFillsFromHerbs_UsingItHeals()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            var drink = PlayerRig.Action(graph.info, InputCommand.Item, InputMode.Press, out UseItemResultNode _);
            // The HasTea condition gates the drink action, so it needs a filled slot.
            drink.GetOutputPort("conditions").Connect(graph.AddNode<HasTeaConditionNode>().GetInputPort("parent"));
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            Engine.Step();
            var wardrobe = BloodlessGameStateManager.Instance.TeaWardrobe;
            var tea = HealTea(2);
            BloodlessUtils.Pickup(tea.herbItem, 5);

            // The unlocked slot holds 3 teas.
            var slot = wardrobe.UnlockSlot(3);
            var amountChanges = 0;
            slot.AmountChanged += () => amountChanges++;
            wardrobe.ChangeSlotType(slot.Index, tea);
            // Filling uses 3 of the 5 herbs and leaves 2. The amount event fires once for the
            // whole fill, not once per tea.
            wardrobe.FillSlotWithCurrentType(slot.Index);

            Assert.Equal(3, slot.Amount);
            Assert.Equal(2, wardrobe.GetHerbCount(tea));
            Assert.Equal(1, amountChanges);

            // The player is hurt first, since drinking is refused at full health.
            player.Health.TakeDamage(2);
            var hurt = player.Health.Current;
            wardrobe.SetSlot(slot.Index);
            var useItem = BloodlessInputManager.Instance.Input.Ingame.UseItem;
            useItem.Press();
            Engine.Step();
            useItem.Release();
            Assert.Equal("UsingItemState", player.ActionState);
            // 1.1 s covers the drinking animation.
            Run(1.1f);

            // One drink heals the tea's 2 points and uses one tea from the slot.
            Assert.Equal(hurt + 2, player.Health.Current);
            Assert.Equal(2, slot.Amount);
        }

        [Fact]
        public void FewHerbsFillPartly_TypeChangeDropsTheTea_FullHealthCannotDrink_LastDrinkEmptiesTheSlot()
        {
            var player = PlayerRig.Scene();
            Engine.Step();
            var wardrobe = BloodlessGameStateManager.Instance.TeaWardrobe;
            var (tea, other) = (HealTea(1), HealTea(1));
            BloodlessUtils.Pickup(tea.herbItem, 1);
            BloodlessUtils.Pickup(other.herbItem, 3);
            var slot = wardrobe.ActiveSlot;

            wardrobe.ChangeSlotType(slot.Index, other);
            wardrobe.FillSlotWithCurrentType(slot.Index);
            // Changing the type drops the teas already in the slot. The herbs used for them do not
            // come back.
            wardrobe.ChangeSlotType(slot.Index, tea);
            wardrobe.FillSlotWithCurrentType(slot.Index);
            // A single herb fills a single tea.
            Assert.Equal(1, slot.Amount);
            Assert.Equal(0, wardrobe.GetHerbCount(other));
            Assert.Equal(0, wardrobe.GetHerbCount(tea));

            // At full health the player cannot drink.
            Assert.False(player.impl.CanUseItem);
            player.Health.TakeDamage(1);
            Assert.True(player.impl.CanUseItem);
            slot.UseOn(player.impl);

            Assert.Equal(0, slot.Amount);
            // The last drink resets the slot's type to the empty tea.
            Assert.Same(Resources.Load<TeaItem>("Items/Tea/EmptyTea"), slot.TeaType);
            Assert.False(player.impl.CanUseItem);

            // A save with fewer slots than the wardrobe holds loads that many.
            var save = wardrobe.GetSaveData();
            // Unlocking after taking the save makes the wardrobe larger than the save.
            wardrobe.UnlockSlot(1);
            wardrobe.LoadSaveData(save, Resources.Load<TeaItemRefs>("Refs/TeaItems"));
            Assert.Equal(save.slots.Length, wardrobe.UnlockedSlotsAmount);
        }
    }
}
