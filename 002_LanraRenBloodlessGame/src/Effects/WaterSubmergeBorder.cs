/*
 * Shows a border object only while a floor-placed object stands in deep water, placing it above a
 * pivot by the water's depth. At runtime updates come from the placed object's CurrentAreaChanged
 * event, subscribed in Awake, plus an initial call in Start; in the editor OnValidate and
 * OnEditorRefresh only toggle visibility. With dynamicPosition the position is recomputed every
 * LateUpdate to follow the pivot.
 */
using LanraRen.BloodlessGame.Floor;
using LanraRen.Common.Debugging;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Effects
{
    public class WaterSubmergeBorder : MonoBehaviour, IFloorEditorRefreshTarget
    {
        private const float OffsetScale = 2;
        public FloorPlacedObject floorPlacedObject;
        public GameObject borderObject;

        public Transform pivotPosRef;

        [FormerlySerializedAs("baseOffset")] public Vector3 localOffset;

        // Optionally follow
        public bool dynamicPosition;

        private FloorArea floorArea;

        private void Awake()
        {
            if (!enabled)
            {
                return;
            }

            // Get area
            if (floorPlacedObject == null)
            {
                TalsaVikDebugging.LogWarning("Submerged Border Issue. Broken Object reference", gameObject);
                // Disabling here means Start and LateUpdate never run for this component.
                enabled = false;
                return;
            }

            floorPlacedObject.CurrentAreaChanged += AreaChanged;
        }

        private void OnValidate()
        {
            // Check in case of object removal
            if (floorPlacedObject == null)
            {
                return;
            }

            if (enabled)
            {
                // Visibility is synced only when the object's scene has root objects and the
                // placed object checks its area statically.
                if (gameObject.scene.rootCount > 0)
                {
                    if (floorPlacedObject.mode == FloorPlacedObject.Mode.StaticCheck)
                    {
                        var area = floorPlacedObject != null ? floorPlacedObject.StaticFloorArea : null;
                        borderObject.gameObject.SetActive(area != null && area.Type == FloorType.WaterDeep);
                    }
                }
            }
        }

        private void Start()
        {
            // Since within edit mode the other script may not be initialized
            AreaChanged(null, floorPlacedObject.CurrentArea);
        }

        private void LateUpdate()
        {
            if (dynamicPosition)
            {
                RefreshBorderPos();
            }
        }

        private void AreaChanged(FloorArea a, FloorArea area)
        {
            floorArea = area;
            // The first argument is ignored; only the new area matters.
            var en = area != null && area.Type == FloorType.WaterDeep;
            borderObject.gameObject.SetActive(en);
            RefreshBorderPos();
        }

        private void RefreshBorderPos()
        {
            // With no current area the border keeps its last position.
            if (floorArea != null)
            {
                // Set in world space, then shifted by localOffset in local space; e.g. a depth of
                // 0.5 puts the border 1 unit above the pivot before the offset.
                borderObject.transform.position =
                    pivotPosRef.transform.position + Vector3.up * (floorArea.Depth * OffsetScale);
                borderObject.transform.localPosition += localOffset;
            }
        }

        void IFloorEditorRefreshTarget.OnEditorRefresh(FloorArea area)
        {
            var en = area != null && area.Type == FloorType.WaterDeep;
            borderObject.gameObject.SetActive(en);
        }
    }
}
