/*
 * Component holding a serialized object id that is hidden from the Inspector; GUIDRepeatTable
 * reads this id.
 */
using UnityEngine;

namespace LanraRen.Common.Ids
{
    public class GuidObject : MonoBehaviour
    {
        [HideInInspector]
        public string objID;

        private void OnValidate()
        {
            var go = gameObject;
        }
    }
}
