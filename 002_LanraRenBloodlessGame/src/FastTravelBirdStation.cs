/*
 * Drives the bird animation at a fast travel station from the unlock state of the active scene and
 * from completion of the fast travel quest. Start caches the FastTravel object and the Animator
 * and picks the first animation. A player entering the trigger plays the arrival animation at most
 * once per setup. Disabling the station resets it to "empty", and enabling it again redoes the
 * setup.
 */
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class FastTravelBirdStation : ObjectTrigger<PlayerCharacter>
    {
        private BloodlessMapProgress.FastTravel fastTravel;
        private Animator animator;
        private bool animateArrive;

        public bool alwaysStay;
        
        // Start is called before the first frame update
        void Start()
        {
            fastTravel = BloodlessGameStateManager.Instance.MapProgress.fastTravel;
            animator = GetComponent<Animator>();
            SetupAnimations();
        }

        private void SetupAnimations()
        {
            bool unlocked = fastTravel.IsActiveSceneUnlocked();
            bool complete = fastTravel.FastTravelQuestComplete;

            // Arrival is played only at a station that is not yet unlocked, once the quest is
            // complete, and never for a station that always stays.
            animateArrive = !unlocked && complete && !alwaysStay;


            string initialAnimName = unlocked ? "empty-unlocked" : "empty";
            // alwaysStay overrides the unlocked state and always starts in "idle".
            if (alwaysStay)
                initialAnimName = "idle";

            animator.Play(initialAnimName);
        }

        protected override void OnTriggered(PlayerCharacter obj)
        {
            if (animateArrive)
            {
                // The flag is cleared first, so repeated trigger entries do not replay the
                // arrival.
                animateArrive = false;
                animator.Play("arrive");
            }
        }
        

        private void OnDisable()
        {
            // OnDisable can run before Start has cached the animator, so it is fetched here when
            // needed.
            if (animator == null)
                animator = GetComponent<Animator>();
            
            animator.Play("empty");
        }

        private void OnEnable()
        {
            // Unity calls OnEnable before Start, so on the first enable fastTravel is still null
            // and the setup is left to Start.
            if(fastTravel != null)
                SetupAnimations();
        }
    }
}
