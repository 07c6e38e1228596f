/*
 * Asset holding action-menu prefabs: a label, a basic frame, and element prefabs keyed by string
 * id.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.UI
{
    [CreateAssetMenu(menuName = "Common/UI/Action Menu/Element Set")]
    public class ActionMenuElementSet : ScriptableObject
    {
        public GameObject label;
        public GameObject basicFrame;
        public GenericDictionary<string, GameObject> elements;
    }
}
