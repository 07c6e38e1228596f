/*
 * Base class for visual reactions to UI selection. Subclasses implement OnApply and may hook
 * OnAwake, OnStart and AfterOnEnable. Mode picks what drives the effect: EventSystem follows
 * select and deselect events plus enable and disable, Enable applies selected on every enable, and
 * Manual waits for SetSelected. Apply keeps the last state and filters out repeats, an optional
 * swallowed first select, and selects that arrive during a focus change or right after enabling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace LanraRen.Common.UI
{
    public abstract class SelectionEffect : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public Mode mode;
        [FormerlySerializedAs("ignoreFirst")]
        public bool ignoreFirstSelect;
        public bool ignoreUpOnFocusFrame;

        private bool started = false;
        /// <summary>
        /// Null until a value is first applied, so the first Apply always passes the repeat check.
        /// </summary>
        private bool? state;
        private int enableFrameIndex;
        private FocusTarget focusParent;

        private const int FrameTolerance = 1;

        private void Awake()
        {
            OnAwake();
        }

        protected abstract void OnApply(bool selected);

        private void Start()
        {
            started = true;
            if (ignoreUpOnFocusFrame)
                focusParent = GetComponentInParent<FocusTarget>();
            // Manual mode applies the deselected look at Start unless SetSelected has already run.
            if (mode == Mode.EventSystem)
                Apply(EventSystem.current.currentSelectedGameObject == gameObject);
            else if (mode == Mode.Enable)
                OnApply(true);
            else if (!state.HasValue)
                OnApply(false);
            OnStart();
        }

        protected virtual void OnStart()
        {
                
        }

        private void OnEnable()
        {
            // Recorded even before Start, so the enable-frame tolerance also covers the first
            // enable.
            enableFrameIndex = Time.frameCount;
            if (!started)
                return;

            // These paths call OnApply directly, so state is not updated and the ignore flags do
            // not filter them.
            if (mode == Mode.EventSystem)
                OnApply(EventSystem.current.currentSelectedGameObject == gameObject);
            if (mode == Mode.Enable)
                OnApply(true);
            AfterOnEnable();
        }

        protected virtual void AfterOnEnable()
        {
                
        }

        private void OnDisable()
        {
            if (!started)
                return;

            if (mode == Mode.EventSystem)
                OnApply(false);
        }

        public enum Mode
        {
            EventSystem,
            Manual,
            Enable
        }

        public bool IsSelected()
        {
            return state.HasValue && state.Value;
        }

        public void SetSelected(bool selected)
        {
            Apply(selected);
        }

        private void Apply(bool value)
        {
            if (value == state)
                return;

            if (value && ignoreUpOnFocusFrame && FocusOnThisFrameCheck())
                return;

            // The first select is recorded as state but not shown. A first deselect goes through
            // normally.
            if (ignoreFirstSelect && !state.HasValue)
            {
                if (value)
                {
                    state = true;
                    return;
                }
            }

            state = value;
            OnApply(value);
        }

        private bool FocusOnThisFrameCheck()
        {
            if (focusParent != null)
            {
                if (focusParent.FocusedOnThisFrame || !focusParent.IsFocused)
                    return true; //ignore only up on focus frame
            }

            // Only reached for selects. If the object was enabled on frame 100, selects on frames
            // 100 and 101 are swallowed and one on frame 102 passes.
            if (Time.frameCount - enableFrameIndex <= FrameTolerance)
                return true; //ignore both up and down until the frame tolerance

            return false;
        }

        protected virtual void OnAwake()
        {
            
        }

        /// <summary>
        /// Event-driven selection bypasses Apply, as the enable and disable paths do.
        /// </summary>
        void ISelectHandler.OnSelect(BaseEventData eventData)
        {
            if (mode == Mode.EventSystem)
                OnApply(true);
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {
            if (mode == Mode.EventSystem)
                OnApply(false);
        }
    }
}
