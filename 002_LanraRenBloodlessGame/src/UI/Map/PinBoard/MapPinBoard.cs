/*
 * Stores every pin spot by id and instantiates pin prefabs, chosen by style id, at those spots.
 * Spots register themselves during their Awake, and Dictionary.Add throws if two spots share an
 * id. SpawnPin logs an error instead of throwing when an id is missing: a missing style is
 * reported when no pin was created, and a missing spot when the pin already exists.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.UI.Map.Nodes;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI.Map.PinBoard
{
    public class MapPinBoard : MonoBehaviour
    {
        [SerializeField]
        private RectTransform content;
        
        [SerializeField]
        private GenericDictionary<string, GameObject> pinStyles;

        private readonly Dictionary<string, MapPinSpotBase> pinSpots = new Dictionary<string, MapPinSpotBase>();
        
        private readonly List<GameObject> allPins = new List<GameObject>();

        public MapPinSpotBase this[string id] => pinSpots[id];
        
        public void RegisterPinSpot(MapPinSpotBase mapPinSpot)
        {
            pinSpots.Add(mapPinSpot.Id, mapPinSpot);
        }

        public void SpawnPin(string spotID, string styleID)
        {
            GameObject pin = null;
            
            try
            {
                pin = Instantiate(pinStyles[styleID], content);
                pin.transform.position = pinSpots[spotID].PinPosition;
                allPins.Add(pin);
            }
            catch (KeyNotFoundException)
            {
                Debug.LogError(pin == null ? $"Tried to create a pin of style {styleID}, but the Id was not found" :
                    $"Tried to create a pin at spot {spotID}, but the Id was not found");
                
            }
        }

        public MapNode GetMapNodeFor(string sceneId)
        {
            // Keyed by spot id, so a bell spot is reachable only through its prefixed id.
            return pinSpots[sceneId].Node;
        }
        
        private void Clear()
        {
            foreach (var pin in allPins)
            {
                Destroy(pin.gameObject);
            }
            
            allPins.Clear();
        }
    }
}
