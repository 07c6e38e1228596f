/*
 * Forwards its own 2D trigger enter and exit events as C# events; ObjectCheck subscribes to them
 * to count ignores for objects inside the area.
 */
using System;
using UnityEngine;

namespace LanraRen.Common.Interactables
{
    public class ReverseCheckArea : MonoBehaviour
    {
        public event Action<Collider2D> entered;
        public event Action<Collider2D> left;
        
        private void OnTriggerEnter2D(Collider2D col)
        {
            entered?.Invoke(col);        
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            left?.Invoke(col);        
        }
    }
}
