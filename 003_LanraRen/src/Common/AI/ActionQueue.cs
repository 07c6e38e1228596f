/*
 * A fixed number of slots decides which queued actors may act. Enqueue stores an entry with a
 * context from the setup graph, and whenever every slot is locked the waiting entries are
 * re-sorted by score, highest first. Each Update recomputes the blocked flag from the setup's
 * block condition and the time since the last started action, then fills free slots whose cooldown
 * is over with the first entries that have no slot. A slotted actor calls OnActionStart, which
 * locks its slot and drops its entry, then OnActionPerformed or OnActionCanceled, which frees the
 * slot and starts that slot's cooldown. Initialize, run from Start or called directly, must come
 * before any other call, because it creates the entry list and the slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Common.Timers;
using LanraRen.Common.Xnode;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LanraRen.Common.AI
{
    public class ActionQueue : MonoBehaviour, IContext<ActionQueue>
    {
        public ActionQueueSetup setup;

        private Slot[] Slots;
        
        /// <summary>
        /// Waiting entries in pick order; an entry leaves this list when its action starts or it is
        /// removed.
        /// </summary>
        private List<Entry> entries;
        
        /// <summary>
        /// Set by every change of actors so the next Update reassigns slots.
        /// </summary>
        private bool dirty = false;

        public FloatVariable lastActionTimeGlobalVariable;

        public IntegerVariable globalActionsCountVariable;

        private Stopwatch lastActionTimer;

        private bool initialized;

        public void Enqueue(ActionQueueActor actor)
        {
            entries.Add(new Entry
            {
                actor = actor,
                context = setup.GetContextFor(actor)
            });
            OnActorsChanged();
        }

        public void Remove(ActionQueueActor actor)
        {
            // Frees the slot at once, so it can be refilled with no cooldown.
            Slot slotFor = GetSlotFor(actor);
            if (slotFor != null)
            {
                slotFor.locked = false;
                slotFor.entry = null;
            }

            // The slot's entry was just cleared, so the entry is found in the list by actor; if
            // there is none, Remove(null) leaves the list unchanged.
            Entry entry = slotFor?.entry ?? entries.Where(e => e.actor == actor).FirstOrDefault();
            entries.Remove(entry);
            OnActorsChanged();
        }

        public bool IsInTurn(ActionQueueActor actor)
        {
            return GetSlotFor(actor) != null;
        }

        public void OnActionStart(ActionQueueActor actor)
        {
            // The actor must hold a slot here, or the next line throws a NullReferenceException.
            Slot slotFor = GetSlotFor(actor);
            
            slotFor.locked = true;
            // The entry now lives only in the locked slot until the action ends.
            entries.Remove(slotFor.entry);
            OnActorsChanged();
            // Restarting this timer blocks the whole queue for actionStartedInterval seconds.
            lastActionTimer.Restart();
            
            if (globalActionsCountVariable != null)
            {
                // Raised here and lowered when an action is performed or canceled, so it counts
                // actions in progress.
                globalActionsCountVariable.Value++;
            }

            if (lastActionTimeGlobalVariable != null)
            {
                lastActionTimeGlobalVariable.Value = Time.time;
            }
        }
        
        public void OnActionPerformed(ActionQueueActor actor)
        {
            Slot slotFor = GetSlotFor(actor);
            if (slotFor != null)
            {
                slotFor.locked = false;
                slotFor.entry = null;
                // RefreshSlots skips this slot until the countdown ends.
                slotFor.intervalTimer.StartCountdown(setup.SetupNode.actionPerformedInterval);
            }

            if (globalActionsCountVariable != null)
            {
                globalActionsCountVariable.Value--;
            }

            OnActorsChanged();
        }

        public void OnActionCanceled(ActionQueueActor actor)
        {
            Slot slotFor = GetSlotFor(actor);
            if (slotFor != null)
            {
                slotFor.locked = false;
                slotFor.entry = null;
                slotFor.intervalTimer.StartCountdown(setup.SetupNode.actionCancelInterval);
            }

            if (globalActionsCountVariable != null)
            {
                globalActionsCountVariable.Value--;
            }
            
            OnActorsChanged();
        }

        private void OnActorsChanged()
        {
            // With zero slots All is true, so every change sorts while no slot is ever filled.
            bool noFreeSlot = Slots.All(s => s.locked);

            if (noFreeSlot)
            {
                // Entries keep insertion order while a slot is free; sorting only matters once
                // they compete for slots.
                entries = entries.OrderByDescending(e=>setup.GetScore(e.context)).ToList();
            }

            dirty = true;
        }
        
        private Slot GetSlotFor(ActionQueueActor actor)
        {
            // Actors are compared by reference; null means the actor holds no slot.
            return Slots.Where(s => s.entry?.actor == actor).FirstOrDefault();
        }

        private void Start()
        {
            if (!initialized) Initialize();
        }
        
        public void Initialize()
        {
            if (initialized) return;
            initialized = true;
            entries = new List<Entry>();
            // Slot count is read once, so later edits to slotCount do not resize the queue.
            Slots = new Slot[setup.SetupNode.slotCount];
            lastActionTimer = Stopwatch.CreateWithInfiniteElapsed();
            for (int i = 0; i < Slots.Length; i++)
            {
                Slots[i] = new Slot
                {
                    index = i,
                    intervalTimer = Stopwatch.CreateWithInfiniteElapsed()
                };
            }
        }

        private void Update()
        {
            RefreshBlocked();

            // A free slot whose cooldown is over is filled without waiting for a change of actors.
            if (dirty || Slots.Any(s => s.entry == null && s.intervalTimer.CountdownOver)) RefreshSlots();
        }

        public bool IsBlocked => _isBlocked;

        private bool _isBlocked;
        
        private void RefreshBlocked()
        {
            // Example: with actionStartedInterval 0.5 and an action started 0.3 s ago, 0.3 < 0.5
            // and the queue is blocked.
            bool lastActionTimeBlock = TimeSinceLastAction < setup.SetupNode.actionStartedInterval;
            // The non-short-circuit | always evaluates the block node, which gets this queue as
            // its context.
            _isBlocked =  setup.GetIsBlocked(this) | lastActionTimeBlock;
        }

        /// <summary>
        /// Lets context-reading nodes get this queue back from the context.
        /// </summary>
        ActionQueue IContext<ActionQueue>.item => this;

        public float TimeSinceLastAction => lastActionTimer.ElapsedSeconds;

        private void RefreshSlots()
        {
            // Cleared first, so a change during the loop triggers another pass.
            dirty = false;
            foreach (Slot slot in Slots)
            {
                // if the slot is locked, or still on cooldown
                if (slot.locked || !slot.intervalTimer.CountdownOver) continue;

                // Taking the first unassigned entry gives slots to the highest scores after a
                // sort, otherwise to the earliest requests.
                Entry entryWithoutSlot = entries.Find(a => !a.slot.HasValue);
                if (entryWithoutSlot == null) break;
                // we are here if we have a slot where the countdown is over but earlier one
                if (slot.entry != null)
                {
                    // Clearing the old entry's index puts it back among unassigned entries, so a
                    // later slot in this loop can take it.
                    slot.entry.slot = null;
                }

                slot.entry = entryWithoutSlot;
                entryWithoutSlot.slot = slot.index;

            }
        }

        public class Entry
        {
            public ActionQueueActor actor;

            /// <summary>
            /// Index of the assigned slot, or null while the entry waits.
            /// </summary>
            public int? slot;
            
            public object context;
        }
        
        public class Slot
        {
            public Entry entry;
            public int index;
            
            public Stopwatch intervalTimer;
            
            /// <summary>
            /// True while the slot's actor is performing an action; a locked slot is never
            /// reassigned.
            /// </summary>
            public bool locked = false;
            
        }
    }
}
