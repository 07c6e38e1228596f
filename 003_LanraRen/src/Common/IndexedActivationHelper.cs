/*
 * Keeps a prefix of a list active: every item at or below the current index is on and the rest are
 * off. SetActiveIndex compares the wanted prefix with the current one and calls setActive only for
 * items whose state changes. The second class works the same way but forwards an extra argument to
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraRen.Common
{
    public class IndexedActivationHelper<T>
    {
        private readonly IList<T> items;
        
        private readonly Action<T, bool> setActive;

        /// <summary>
        /// -1 means no item is active. Construction never calls setActive, so the items are assumed
        /// to start inactive.
        /// </summary>
        private int currentIndex;

        public IndexedActivationHelper(IEnumerable<T> items, Action<T, bool> setActive)
        {
            currentIndex = -1;
            // The items are copied into a list once, so later changes to the source are not seen.
            this.items = items.ToList();
            this.setActive = setActive ?? throw new ArgumentNullException(nameof(setActive));
        }

        public int CurrentIndex => currentIndex;

        public void SetActiveIndex(int newIndex)
        {
            // With no items, the index stays where it was.
            if(items.Count == 0) return;

            // Out-of-range requests are clamped. For example, 10 on five items becomes 4, and -5
            // becomes -1.
            newIndex = Math.Clamp(newIndex, -1, items.Count - 1);
            
            for(var i = 0; i < items.Count; i++)
            {
                // For example, with five items, current 1 and new 3, items 2 and 3 turn on. A
                // following call with new 0 turns items 1, 2 and 3 off.
                var shouldBeActive = i <= newIndex;
                var isActive = i <= currentIndex;
                
                if(shouldBeActive != isActive)
                    setActive.Invoke(items[i], shouldBeActive);
            }

            currentIndex = newIndex;
        }

        public void Reset()
        {
            // Deactivates every item that is currently active.
            SetActiveIndex(-1);
        }
    }
    
    public class IndexedActivationHelper<T, TParam>
    {
        private readonly IList<T> items;
        private readonly Action<T, bool, TParam> setActive;
        private int currentIndex;

        public IndexedActivationHelper(IEnumerable<T> items, Action<T, bool, TParam> setActive)
        {
            currentIndex = -1;
            this.items = items.ToList();
            this.setActive = setActive ?? throw new ArgumentNullException(nameof(setActive));
        }

        public int CurrentIndex => currentIndex;

        /// <summary>
        /// param is passed to every setActive call that this change makes.
        /// </summary>
        public void SetActiveIndex(int newIndex, TParam param)
        {
            if (items.Count == 0) return;

            newIndex = Math.Clamp(newIndex, -1, items.Count - 1);

            for (var i = 0; i < items.Count; i++)
            {
                var shouldBeActive = i <= newIndex;
                var isActive = i <= currentIndex;

                if (shouldBeActive != isActive)
                    setActive.Invoke(items[i], shouldBeActive, param);
            }

            currentIndex = newIndex;
        }

        public void Reset(TParam param)
        {
            SetActiveIndex(-1, param);
        }
    }
}
