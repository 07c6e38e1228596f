/*
 * Singleton that loads every popup prefab under the configured Resources path when it wakes, keyed
 * by the prefab's exact type. On request, it instantiates the matching prefab onto the global
 * canvas named by that prefab's canvasID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class PopupManager : ConfigurableSingleton<PopupManager, PopupConfigs>
    {
        protected override Mode InstanceMode => Mode.Inter_Scene;
        GlobalCanvasManager canvas;

        Dictionary<System.Type, Popup> globalPopups;

        protected override void OnAwake()
        {
            canvas = MonoSingleton<GlobalCanvasManager>.Instance;
            // ToDictionary throws if two prefabs share a type, so each popup type needs exactly
            // one prefab in that folder.
            globalPopups = Resources.LoadAll<Popup>(config.globalsPath).ToDictionary(p => p.GetType());
        }

        public T SpawnPopup<T>() where T : Popup
        {
            return SpawnPopup<T>(false);
        }

        public T SpawnPopup<T>(bool startEnabled) where T : Popup
        {
            // Lookup is by exact type, so a subclass needs its own prefab, and a type with no
            // prefab throws KeyNotFoundException.
            var prefab = (T)globalPopups[typeof(T)];
            Canvas canvas = this.canvas.GetById(prefab.canvasID);
            T popup = Instantiate(prefab, canvas.transform);
            if (!startEnabled)
            {
                // A hidden popup appears at the end of its first frame; see Popup.Start.
                popup.HidePopup();
            }
            return popup;
        }
    }
}
