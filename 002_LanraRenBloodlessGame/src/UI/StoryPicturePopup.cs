/*
 * Popup that instantiates a story picture from its library by id and drives it through a state
 * machine starting with EntryState. The pan input and close inputs are enabled or subscribed on
 * Awake and released on close. Update and close input are forwarded to whichever state is current.
 */
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame.UI
{
    public class StoryPicturePopup : Popup
    {
        public CanvasGroup canvasGroup;
        public InputActionReference[] closeInputs;
        public InputActionReference panInput;
        public StoryPictureLibrary library;

        public float panSpeed = 0.25f;
        
        private readonly StoryPictureStateMachine _stateMachine = new StoryPictureStateMachine();

        private StoryPicture _picture;

        public StoryPicture Picture => _picture;

        private void Awake()
        {
            panInput.action.Enable();

            foreach (var action in closeInputs)
            {
                action.action.performed += OnCloseInput;
            }
        }

        protected override void OnClose()
        {
            panInput.action.Disable();
            
            foreach (var action in closeInputs)
            {
                action.action.performed -= OnCloseInput;
            }
        }

        private void Update()
        {
            _stateMachine.CurrentState.Update();
        }

        private void OnCloseInput(InputAction.CallbackContext obj)
        {
            _stateMachine?.CurrentState?.OnCloseInput();
        }

        public void Show(string id)
        {
            var picture = library.GetPicture(id);
            if (!picture)
            {
                // An unknown id closes the popup at once instead of showing anything.
                Close();
                return;
            }
            _picture = Instantiate(picture, transform);
            
            // Begin comes after instantiation because the states read Picture through their
            // context.
            _stateMachine.Begin(this);
        }
    }
}
