using System.Collections.Generic;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class SpecialsLoadoutTests : EngineTest
    {
        static PlayerActionNodeVariable SelectedVar => Resources.Load<PlayerActionNodeVariable>("Variables/Game/SelectedSpecial");

        /// <summary>The gameplay scene, and special items whose actions live in one action graph.</summary>
        static SpecialAttackItem[] Specials(int count)
        {
            // The gameplay scene is built and stepped once before the items are made.
            PlayerRig.Scene();
            Engine.Step();
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            var items = new SpecialAttackItem[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = ScriptableObject.CreateInstance<SpecialAttackItem>();
                // All special actions are nodes of the same graph.
                items[i].action = graph.AddNode<SpecialAttackActionNode>();
            }
            return items;
        }

        [Fact]
        public void P14_EquipTwoThenSelectNextSelectsTheSecond()
        {
            var ab = Specials(2);
            var (a, b) = (ab[0], ab[1]);
            var specials = BloodlessGameStateManager.Instance.SpecialsWardrobe;
            var selected = new List<SpecialAttackItem>();
            // SelectionChanged records every selection the wardrobe makes.
            specials.SelectionChanged += selected.Add;

            BloodlessUtils.Pickup(a);
            BloodlessUtils.Pickup(b);
            specials.SelectNext();

            Assert.Equal(new[] { a, b }, specials.EquipedSpecials);
            // The first equip selects a by itself. The second equip leaves the selection alone,
            // and SelectNext moves it to b.
            Assert.Equal(new[] { a, b }, selected);
            Assert.Same(b, specials.SelectedSpecial);
            Assert.Same(b.action, SelectedVar.Value);
        }

        [Fact]
        public void FullSlotsOnlyCountANewSpecial_SelectionWrapsBothWays_AndFollowsUnequips()
        {
            var s = Specials(3);
            var specials = BloodlessGameStateManager.Instance.SpecialsWardrobe;
            foreach (var item in s) BloodlessUtils.Pickup(item);

            // Only two slots exist. The third pickup still counts as unlocked but is not equipped.
            Assert.Equal(new[] { s[0], s[1] }, specials.EquipedSpecials);
            Assert.False(specials.CanEquip(s[2]));
            Assert.Equal(3, Resources.Load<IntegerVariable>("Variables/Game/UnlockedSpecialsCount").Value);
            Assert.True(Resources.Load<FlagVariable>("Variables/Game/HasSpecials").IsUp);

            // Going back from the first equipped special wraps to the last one. Going forward from
            // the last wraps to the first.
            specials.SelectPrevious();
            Assert.Same(s[1], specials.SelectedSpecial);
            specials.SelectNext();
            Assert.Same(s[0], specials.SelectedSpecial);

            specials.SelectNext();
            // Unequipping the selected special moves the selection to the one left.
            specials.UnequipSpecial(s[1]);
            Assert.Same(s[0], specials.SelectedSpecial);
            specials.UnequipSpecial(s[0]);
            // Unequipping the last special clears both the selection and the shared variable.
            Assert.Null(specials.SelectedSpecial);
            Assert.Null(SelectedVar.Value);
        }
    }
}
