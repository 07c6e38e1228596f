using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Effects
{
    /// <summary>
    /// An object that breaks once; BrokenEvent lets its owner react (play the break, save the
    /// state). SetToBroken can be wired to a hit event or called from content.
    /// </summary>
    public class Breakable : MonoBehaviour
    {
        public UnityEvent BrokenEvent = new UnityEvent();

        public bool IsBroken { get; private set; }

        /// <summary>
        /// Breaks the object and raises BrokenEvent; an object already broken stays as it is.
        /// </summary>
        public void SetToBroken()
        {
            if (IsBroken)
                return;
            IsBroken = true;
            BrokenEvent.Invoke();
        }
    }
}
