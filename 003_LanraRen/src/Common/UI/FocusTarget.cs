/*
 * Registers a UI region with FocusManager and reacts when it gains or loses the top of the focus
 * stack. Start and re-enabling push it, and disabling pops it. The manager then calls OnFocused or
 * OnUnfocused, which switch interactivity on a canvas group, raise events, enable or activate the
 * listed objects, and remember or restore the selected object. Selection changes are delayed a
 * frame through Wait.OneFrameThenDo, and each delayed callback first checks whether this component
 * has been destroyed.
 */
using System;
using JammerTools.Common;
using LanraRen.Common.Debugging;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class FocusTarget : MonoBehaviour, IFocusTarget
    {
        public bool focusOnStart = true;
        public bool focusOnReenable = true;
        public bool reselectOnFocus = true;
        public CanvasGroup interactiveToggleCanvasGroup;
        public bool resetFocusWhenPopped = true;
        public UnityEvent FocusedEvent;
        public UnityEvent UnfocusedEvent;
        public MonoBehaviour[] enableWhileFocused;
        public GameObject[] activateWhileFocused;

        /// <summary>
        /// FocusedOnThisFrame stays true on the focus frame and the one after: a target focused on
        /// frame 100 reports true on frames 100 and 101.
        /// </summary>
        private const int FrameTolerance = 1;
        private FocusManager focusManager;
        /// <summary>
        /// This flag guards OnEnable and OnDisable, because Unity calls OnEnable before Start while
        /// focusManager is still unset; the first push comes from Start instead.
        /// </summary>
        private bool started;
        /// <summary>
        /// Holds the object that was selected at the last unfocus; GetFocusSelection and
        /// TrySelectLastTarget reuse it only while it still belongs to this target.
        /// </summary>
        private GameObject latestTarget;
        private int focusedFrame;
        private IFocusTargetProvider targetProvider;
        public event Action<FocusChangeContextImpl> Focused;
        public event Action<FocusChangeContextImpl> Unfocused;

        public bool IsFocused { get; private set; }
        public bool FocusedOnThisFrame => (Time.frameCount - focusedFrame) <= FrameTolerance;

        private void Awake()
        {
            // An optional component on the same object that can choose the selection on focus;
            // GetFocusSelection asks it first.
            targetProvider = GetComponent<IFocusTargetProvider>();
        }

        private void Start()
        {
            focusManager = FocusManager.Instance;
            if (focusOnStart)
            {
                RequestFocus();
            }

            started = true;
        }

        private void OnEnable()
        {
            if (started && focusOnReenable)
            {
                RequestFocus();
            }
        }

        private void OnDisable()
        {
            if (started)
            {
                // Popping hands focus back to whatever target was pushed before this one.
                focusManager.Pop(this);

                if (resetFocusWhenPopped)
                {
                    // Clearing it makes the next focus fall back to the provider or the first
                    // Selectable instead of the last selection.
                    latestTarget = null;
                }
            }
        }

        public void RequestFocus()
        {
            focusManager.Push(this);
        }

        public void OnUnfocused(FocusChangeContextImpl context)
        {
            IsFocused = false;

            if (interactiveToggleCanvasGroup != null)
            {
                interactiveToggleCanvasGroup.interactable = false;
            }

            // Errors from listeners are logged rather than thrown, so FocusManager's handler still
            // goes on to focus the next target and set the flag.
            try
            {
                UnfocusedEvent.Invoke();
                Unfocused?.Invoke(context);
                // This is read before focus leaves, so a reselect after refocusing can return to
                // the same object.
                latestTarget = EventSystem.current.currentSelectedGameObject;
                RefreshActivations();
            }
            catch (Exception e)
            {
                PnSDebugging.LogError("Error while UI Losing focus:\n " + e.Message, gameObject);
            }
        }

        public void OnFocused(FocusChangeContextImpl context)
        {
            IsFocused = true;
            focusedFrame = Time.frameCount;
            if (interactiveToggleCanvasGroup != null)
            {
                interactiveToggleCanvasGroup.interactable = true;
            }

            try
            {
                FocusedEvent.Invoke();
                Focused?.Invoke(context);
                RefreshActivations();

                // The check this != null catches a destroyed component, since Unity overrides
                // equality for destroyed objects.
                if (reselectOnFocus && enabled && this != null)
                {
                    TriggerReselect();
                }
            }
            catch (Exception e)
            {
                PnSDebugging.LogError("Error while UI Gaining focus:\n " + e.Message, gameObject);
            }
        }

        public void TriggerReselect()
        {
            // Clearing first means the chosen object is set anew a frame later, even if it was the
            // one already selected.
            EventSystem.current.SetSelectedGameObject(null);
            Wait.OneFrameThenDo(() =>
            {
                if (this == null)
                {
                    return;
                }
                
                var target = GetFocusSelection();
                EventSystem.current.SetSelectedGameObject(target);
            });
        }

        /// <summary>
        /// Picks the selection in priority order: the provider's answer if not null, then
        /// latestTarget if its nearest FocusTarget parent is this one, then the first Selectable
        /// child, or null when there is none.
        /// </summary>
        private GameObject GetFocusSelection()
        {
            if (targetProvider != null)
            {
                var provided = targetProvider.GetFocusSelection();
                if (provided != null)
                {
                    return provided;
                }
            }
            
            if (latestTarget != null)
            {
                // Rejects a remembered object that now sits under a nested or different
                // FocusTarget.
                if (latestTarget.GetComponentInParent<FocusTarget>() == this)
                {
                    return latestTarget;
                }
            }
            
            return GetComponentInChildren<Selectable>()?.gameObject;
        }

        /// <summary>
        /// Returns true when a delayed reselect of latestTarget was scheduled; unlike
        /// TriggerReselect, it neither clears the current selection nor asks the provider.
        /// </summary>
        private bool TrySelectLastTarget()
        {
            if (latestTarget == null)
            {
                return false;
            }

            if (latestTarget.GetComponentInParent<FocusTarget>() != this)
            {
                return false;
            }

            Wait.OneFrameThenDo(() =>
            {
                if (this == null)
                {
                    return;
                }
                
                EventSystem.current.SetSelectedGameObject(latestTarget.gameObject);
            });
            return true;
        }

        private void RefreshActivations()
        {
            // Both arrays follow IsFocused, so the objects listed here are on only while this
            // target holds focus.
            foreach (var en in enableWhileFocused)
            {
                en.enabled = IsFocused;
            }

            foreach (var ac in activateWhileFocused)
            {
                ac.SetActive(IsFocused);
            }
        }

        /// <summary>
        /// Ignores the provider and latestTarget and goes straight to the first Selectable child.
        /// </summary>
        public void ReselectFirstTarget()
        {
            EventSystem.current.SetSelectedGameObject(null);
            Wait.OneFrameThenDo(() =>
            {
                if (this == null)
                {
                    return;
                }
                
                var selectable = GetComponentInChildren<Selectable>();
                EventSystem.current.SetSelectedGameObject(selectable?.gameObject);
            });
        }

        public void ReselectLatestTarget()
        {
            TrySelectLastTarget();
        }
    }
}
