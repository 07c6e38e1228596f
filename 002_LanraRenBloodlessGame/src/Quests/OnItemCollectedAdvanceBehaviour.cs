/*
 * Quest step behaviour that finishes its step once the inventory holding the configured item
 * reports a pickup that brings that item's balance to requiredCount or more. It can also finish
 * right away when the count is already met. The handler is attached at step begin and detached at
 * step completion.
 */
using JammerTools.Common;

using LanraRen.Common.ItemSystem;

using LanraRen.Common.Quests;

using XNode;



namespace LanraRen.BloodlessGame.Quests

{

    public class OnItemCollectedAdvanceBehaviour : QuestStepBehaviourNode<OnItemCollectedAdvanceBehaviour, OnItemCollectedAdvanceBehaviour.Instance>

    {

        public InventoryItemBase item;

        public bool fireIfAlreadyHas;

        public int requiredCount = 1;



        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);



        public class Instance : QuestStepBehaviourInstance<OnItemCollectedAdvanceBehaviour, Instance>

        {

            public Instance(QuestStepInstance step, OnItemCollectedAdvanceBehaviour node) : base(step, node) { }



            public override void OnStepBegin()

            {

                var inventory = BloodlessUtils.GetInventory(this.node.item);

                inventory.ItemPickedUp += this.OnItemPickedUp;

                if (this.node.fireIfAlreadyHas)

                {

                    // Finishing is deferred through Wait.OneFrameThenDo instead of being called
                    // inside OnStepBegin.
                    if(inventory.GetItemCount(node.item) >= node.requiredCount)

                        Wait.OneFrameThenDo(step.OnFinishCondition);

                }

            }



            private void OnItemPickedUp(InventoryEventArgs args)

            {

                // With requiredCount 3, a pickup that takes the balance from 2 to 3 finishes the
                // step; pickups of other items are ignored.
                if (args.item == this.node.item && args.finalBalance >= node.requiredCount)

                {

                    this.step.OnFinishCondition();

                }

            }



            public override void OnStepComplete()

            {

                var inventory = BloodlessUtils.GetInventory(this.node.item);

                inventory.ItemPickedUp -= this.OnItemPickedUp;

            }

        }

    }

}
