/*
 * Quest step behaviour that, when its step completes, grants each listed item once and skips any
 * item its inventory already holds; nothing happens at step begin.
 */
using LanraRen.Common.ItemSystem;

using LanraRen.Common.Quests;

using LanraRen.Common.Utils;

using XNode;



namespace LanraRen.BloodlessGame.Quests

{

    public class GiveUniqueItemsBehaviour : QuestStepBehaviourNode<GiveUniqueItemsBehaviour, GiveUniqueItemsBehaviour.Instance>

    {

        public InventoryItemBase[] items;



        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);



        public class Instance : QuestStepBehaviourInstance<GiveUniqueItemsBehaviour, Instance>

        {

            public Instance(QuestStepInstance step, GiveUniqueItemsBehaviour node) : base(step, node) { }



            public override void OnStepBegin()

            {
            }



            public override void OnStepComplete()

            {

                foreach (var item in this.node.items)

                {

                    var inventory = BloodlessUtils.GetInventory(item);

                    // Adds exactly one, and only when the item is absent, so an already owned item
                    // keeps its current count.
                    if (!inventory.HasItem(item))

                        inventory.Add(item, 1);

                }

            }

        }

    }

}
