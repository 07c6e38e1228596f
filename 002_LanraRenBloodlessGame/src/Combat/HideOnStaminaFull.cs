/*
 * Fades a CanvasGroup out after a delay when stamina is full, and back in when it is not, polling
 * the stamina every frame. A tracked bool turns the poll into change callbacks. Each change kills
 * the running tween before starting the next one.
 */
using LanraRen.Basics.Utils;

namespace LanraRen.BloodlessGame.Combat
{
    using DG.Tweening;
    using UnityEngine;

    [RequireComponent(typeof(CanvasGroup))]
    public class HideOnStaminaFull : MonoBehaviour
    {
        [SerializeField] private Stamina stamina;
        [SerializeField] private float hideDelay = 0.5f;
        [SerializeField] private float hideTime = 0.25f;

        private CanvasGroup group;
        private TrackedVariable<bool> isFull;
        private Tween tween;

        // Start is called before the first frame update
        void Start()
        {
            group = GetComponent<CanvasGroup>();
            isFull = new TrackedVariable<bool>(true, FullChanged);
            // Starts invisible, with stamina assumed full.
            group.alpha = 0;
        }

        private void OnEnable()
        {
            // The group is null on the first enable, because OnEnable runs before Start.
            if (group != null)
            {
                // Marked not full without a callback, so a later full reading can raise the hide
                // again.
                isFull.SetValueWithoutCallback(false);
            }
        }

        private void OnDisable()
        {
            tween?.Kill();
            group.alpha = 1;
        }

        // Update is called once per frame
        void Update()
        {
            isFull.Value = stamina.IsFull;
        }

        private void FullChanged(bool a, bool isFull)
        {
            tween?.Kill();

            if (isFull)
            {
                StartHiding();
            }
            else
            {
                StartShowing();
            }
        }
        
        private void StartShowing()
        {
            tween = group.DOFade(1, hideTime);   
        }
        private void StartHiding()
        {
            // Hiding waits hideDelay before fading; showing starts at once.
            tween = group.DOFade(0, hideTime).SetDelay(hideDelay);
        }
    }
}
