/*
 * Base for UI spinners that step a value left or right. Subclasses implement OnNext and OnPrevious
 * to report whether the value moved, and Next and Previous raise onNext, onPrevious or onFail from
 * that result. Horizontal input from a shared input action, and button clicks, act only while this
 * element is selected. With echo enabled, holding a direction repeats steps after echoDelay, timed
 * in unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using LanraRen.Common.Timers;

namespace LanraRen.BloodlessGame.UI
{
    [RequireComponent(typeof(Button))]
    public abstract class GenericSpinnerElement : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        protected abstract bool OnNext();
        protected abstract bool OnPrevious();

        public bool nextOnClick;

        public float echoDelay;
        public float echoFrequency;
        public InputActionReference changeAmountInput;

        public UnityEvent onNext;
        public UnityEvent onPrevious;
        public UnityEvent onFail;

        public bool enableEcho;

        /// <summary>
        /// Horizontal direction of the held input: 1, -1, or 0 when nothing is held.
        /// </summary>
        private float lastDir;
        /// <summary>
        /// Unscaled time of the next automatic repeat; -1 means no repeat is scheduled.
        /// </summary>
        private float echoTime = -1f;


        public bool Next()
        {
            var result = OnNext();
            
            if  (result)
            {
                onNext.Invoke();
                
                return result;
            }
            else
            {
                onFail.Invoke();
                
                return result;
            }
        }

        public bool Previous()
        {
            var result = OnPrevious();
            
            if  (result)
            {
                onPrevious.Invoke();
                
                return result;
            }
            else
            {
                onFail.Invoke();
                
                return result;
            }
        }

        private bool selected;

        private Stopwatch timer;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
            changeAmountInput.action.performed += OnNavigate;
            changeAmountInput.action.canceled += OnNavigateCanceled;
        }

        private void OnDestroy()
        {
            changeAmountInput.action.performed -= OnNavigate;
            changeAmountInput.action.canceled -= OnNavigateCanceled;
        }

        private void Update()
        {
            // Clearing echoTime here means a new press must go through OnNavigate again to
            // schedule the first delayed repeat.
            if (!enableEcho || lastDir == 0)
            {
                echoTime = -1;
                
                return;
            }

            if (echoTime > 0 && Time.unscaledTime > echoTime)
            {
                // A vertical component above 0.25 means the player is moving to another row, so
                // repeating stops until a fresh horizontal press.
                if (changeAmountInput.action.IsPressed() && Mathf.Abs(changeAmountInput.action.ReadValue<Vector2>().y) > 0.25f)
                {
                    lastDir = 0;
                    echoTime = -1;

                    return;
                }
                
                if (lastDir > 0)
                {
                    Next();
                }
                else
                {
                    Previous();
                }

                // Example: echoFrequency 10 gives a repeat every 0.1 s after the initial
                // echoDelay.
                echoTime = Time.unscaledTime + (1f / echoFrequency);
            }
        }

        private void OnNavigate(InputAction.CallbackContext ctx)
        {
            if  (!selected)
            {
                return;
            }

            var raw = ctx.ReadValue<Vector2>();

            Vector2 dir;

            // Left and Right controls map to unit vectors. Any other control uses its raw value,
            // and only the sign of x matters below.
            if (ctx.control.displayName == "Right")
            {
                dir = Vector2.right;
            }
            else if (ctx.control.displayName == "Left")
            {
                dir = Vector2.left;
            }
            else
            {
                dir = raw;
            }
            
            Debug.Log($"dir = {dir}");

            if (dir.x > 0f)
            {
                dir.x = 1f;
                Next();
            }
            else if (dir.x < 0f)
            {
                dir.x = -1f;
                Previous();
            }

            if (enableEcho)
            {
                // With echo on, any vertical component cancels the repeat and records no
                // horizontal direction, even if a step was already taken above.
                if (raw.y != 0f)
                {
                    echoTime = -1f;
                    dir.x = 0f;
                }
                else if (lastDir == 0f && dir.x != 0f)
                {
                    echoTime = Time.unscaledTime + echoDelay;
                }
            }

            lastDir = dir.x;
        }

        private void OnNavigateCanceled(InputAction.CallbackContext ctx)
        {
            // Releasing the input clears the direction, which makes Update cancel any pending
            // repeat.
            lastDir = 0f;
        }

        private void OnClick()
        {
            if  (!selected)
            {
                return;
            }
            
            if (nextOnClick)
            {
                Next();
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            selected = true;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            selected = false;
        }

        /// <summary>
        /// Disabling clears selection, so input is ignored until a new select event arrives.
        /// </summary>
        public void OnDisable()
        {
            selected = false;
        }
    }
}
