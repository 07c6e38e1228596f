/*
 * Creates and hands out shared canvases by string id. Each canvas is spawned from one prefab under
 * the manager and gets the sorting order configured for its id. A default canvas is built at
 * Awake, and other ids are created the first time they are requested. Static helpers keep a cached
 * id list read from the first config asset under Resources, and refresh it when that asset is
 * validated.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.UI
{
    [CreateAssetMenu(menuName = "Common/Settings/Global Canvas")]
    public class GlobalCanvasConfigs : ScriptableObject
    {
        public Canvas canvasPrefab;
        public CanvasConfigs defaultCanvasConfigs;
        public CanvasConfigs[] canvasConfigs;
        
        [System.Serializable]
        public class CanvasConfigs
        {
            public string id;
            public int order;
        }

        private void OnValidate()
        {
            // Keeps the static id cache in step with edits to this asset.
            GlobalCanvasManager._OnConfigsRefreshEditor(this);
        }
    }

    
    public class GlobalCanvasManager : ConfigurableSingleton<GlobalCanvasManager, GlobalCanvasConfigs>
    {
        public Canvas DefaultCanvas { get; private set; }
        protected override Mode InstanceMode => Mode.Scene;
        
        private Dictionary<string, Canvas> canvasTable;
        private Dictionary<string, GlobalCanvasConfigs.CanvasConfigs> configsTable;
        private static GlobalCanvasConfigs _staticConfigsCache;
        private static string[] _canvasIdsStaticCache;

        protected override void OnAwake()
        {
            canvasTable = new Dictionary<string, Canvas>();
            // ToDictionary throws if two configs share an id.
            configsTable = config.canvasConfigs.ToDictionary(c => c.id);
            DefaultCanvas = GenerateCanvas(config.defaultCanvasConfigs);
            // With an empty id, the default canvas still exists but cannot be fetched through
            // GetById.
            if (!string.IsNullOrEmpty(config.defaultCanvasConfigs.id))
                canvasTable.Add(config.defaultCanvasConfigs.id, DefaultCanvas);
        }

        public Canvas GetById(string id)
        {
            // Creates the canvas on demand, so any id works. An id without a config gets a canvas
            // with the prefab's own sorting order.
            MakeSureCanvasExists(id);
            return canvasTable[id];
        }

        private Canvas GenerateCanvas(GlobalCanvasConfigs.CanvasConfigs canvasConfigs = null)
        {
            var canvas = Instantiate(config.canvasPrefab, transform);
            if(canvasConfigs!=null)
                canvas.sortingOrder = canvasConfigs.order;
            return canvas;
        }

        private void MakeSureCanvasExists(string id)
        {
            if (!canvasTable.ContainsKey(id))
                canvasTable.Add(id, GenerateCanvas(GetConfigFor(id)));
        }
        
        private GlobalCanvasConfigs.CanvasConfigs GetConfigFor(string id)
        {
            if (!configsTable.ContainsKey(id))
                return null;
            return configsTable[id];
        }

        public static string[] _GetCanvasIdsStatic()
        {
            if (_staticConfigsCache == null)
                _FindStaticCanvasConfigs();
            return _canvasIdsStaticCache;
        }

        public static void _OnConfigsRefreshEditor(GlobalCanvasConfigs configs)
        {
            // Only the asset that filled the cache triggers a rebuild.
            if (_staticConfigsCache == configs)
                _RefreshStaticIds();
        }
        
        private static void _FindStaticCanvasConfigs()
        {
            // First throws when no config asset exists under any Resources folder.
            _staticConfigsCache = Resources.LoadAll<GlobalCanvasConfigs>("").First();
            _RefreshStaticIds();
        }

        private static void _RefreshStaticIds()
        {
            // The default id comes first: a default "Main" with configs "Popup" and "Overlay"
            // yields Main, Popup, Overlay.
            _canvasIdsStaticCache = new[]{_staticConfigsCache.defaultCanvasConfigs}
                .Concat(_staticConfigsCache.canvasConfigs).Select(c=>c.id).ToArray();
        }
    }
}
