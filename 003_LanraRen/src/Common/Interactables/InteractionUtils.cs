/*
 * Finds a component of type T on an object, falling back to the owner exposed by an IProxyFor<T>
 * on that same object.
 */
using UnityEngine;

namespace LanraRen.Common.Interactables
{
    public static class InteractionUtils
    {
        public static T GetComponentOrOwner<T>(this Component me)
        {
            return me.gameObject.GetComponentOrOwner<T>();
        }

        public static T GetComponentOrOwner<T>(this GameObject me)
        {
            T component = me.GetComponent<T>();
            // Only the same GameObject is searched, never its parents or children.
            if (component == null)
            {
                var proxy = me.GetComponent<IProxyFor<T>>();
                if (proxy != null)
                {
                    component = proxy.Owner;
                }
            }

            return component;
        }
    }
}
