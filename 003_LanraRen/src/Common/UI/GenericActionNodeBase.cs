/*
 * Action node whose Fire just invokes the onFire UnityEvent set in the inspector.
 */
using UnityEngine.Events;

namespace LanraRen.Common.UI
{
    public class GenericActionNodeBase : ActionButtonActionNodeBase
    {
        public UnityEvent onFire;

        public override void Fire()
        {
            onFire.Invoke();
        }
    }
}
