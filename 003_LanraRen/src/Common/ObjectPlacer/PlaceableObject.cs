/*
 * Component that links a placed object back to its PlaceableObjectSet.
 */
using UnityEngine;

namespace LanraRen.Common.ObjectPlacer
{
    public class PlaceableObject : MonoBehaviour
    {
        public PlaceableObjectSet set;
    }
}
