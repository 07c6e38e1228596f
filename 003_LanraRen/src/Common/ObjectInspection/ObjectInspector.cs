/*
 * Tracks which nearby inspectable object is targeted and runs one inspection at a time. Each
 * Update, CheckForTargetChange picks the closest object in touch that can be inspected, or none
 * while inspecting or disabled. It then notifies the old and new targets. Inspect stores a
 * callback, which keeps the inspector busy until the object calls OnInspectFinished.
 */
using System;
using System.Linq;
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.Common.ObjectInspection
{
    public class ObjectInspector : ObjectCheck<IInspectable>
    {
        public IInspectable Target { get; private set; }
        
        public GameObject ownerOverride;
        public GameObject Owner => ownerOverride != null ? ownerOverride : gameObject;

        public bool IsInspecting => callback != null;

        public bool CanInspect
        {
            get
            {
                // Being busy makes this false, so the target is dropped on the next check during
                // an inspection.
                if (disableInspect || IsInspecting)
                    return false;

                return InTouch.Any(i => i.CanBeInspected);
            }
        }

        public bool disableInspect { get; set; }
        
        private Action callback;

        private IInspectable current;

        public void Inspect(Action callback)
        {
            this.callback = callback;
            // The closest candidate is used without a null check, so CanInspect should be true
            // before calling.
            current = GetClosestWhere(i => i.CanBeInspected);

            current.Inspect(OnInspectFinished);
        }

        private bool started;

        public override void OnAwake()
        {
        }

        void Start()
        {
            started = true;
        }

        void OnEnable()
        {
            // Unity calls OnEnable before Start on the first enable. This flag skips that call, so
            // only later re-enables re-check the target.
            if (!started)
                return;
            
            CheckForTargetChange();
        }

        void OnDisable()
        {
            // Clearing the target here tells it that it is no longer targeted while this inspector
            // is off.
            if (Target != null)
            {
                var from = Target;
                Target = null;
                OnTargetChanged(from, null);
            }
        }

        protected override void OnTriggered(IInspectable obj)
        {

        }

        void Update()
        {
            CheckForTargetChange();
        }

        void CheckForTargetChange()
        {
            var from = Target;
            var to = CanInspect ? GetClosestWhere(t => t.CanBeInspected) : null;

            if (to != from)
            {
                Target = to;
                OnTargetChanged(from, to);
            }
        }

        void OnTargetChanged(IInspectable from, IInspectable to)
        {
            if (from != null)
                from.OnNotTargetedBy(this);

            if (to != null)
                to.OnTargetedBy(this);
        }

        void OnInspectFinished()
        {
            // The callback is cleared before it runs, so IsInspecting is already false and the
            // callback may start a new inspection.
            var original = callback;
            callback = null;
            current = null;

            original();
        }
    }
}
