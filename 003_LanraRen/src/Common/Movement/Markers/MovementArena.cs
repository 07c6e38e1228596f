/*
 * Gathers the ArenaArea markers beneath it, grouped by area type, as they register in their Awake
 * calls. Desired and required areas are exposed as the first one registered of each type, or null
 * when none has been.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.Movement.Markers
{
    public class MovementArena : MonoBehaviour
    {
        public ArenaArea DesiredArea
        {
            get
            {
                if (!areas.ContainsKey(ArenaArea.AreaType.DesiredArea))
                    return null;

                // With several areas of a type, only the first registered one is returned; the
                // order follows Awake order.
                return areas[ArenaArea.AreaType.DesiredArea].FirstOrDefault();
            }
        }

        public ArenaArea RequiredArea
        {
            get
            {
                if (!areas.ContainsKey(ArenaArea.AreaType.RequiredArea))
                    return null;

                return areas[ArenaArea.AreaType.RequiredArea].FirstOrDefault();
            }
        }

        private Dictionary<ArenaArea.AreaType, List<ArenaArea>> areas = new Dictionary<ArenaArea.AreaType, List<ArenaArea>>();

        /// <summary>
        /// Duplicates are not filtered: registering the same area twice lists it twice.
        /// </summary>
        public void RegisterArea(ArenaArea area)
        {
            if (!areas.ContainsKey(area.type))
            {
                areas.Add(area.type, new List<ArenaArea>());
            }

            areas[area.type].Add(area);
        }
    }
}
