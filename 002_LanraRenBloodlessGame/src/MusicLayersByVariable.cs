/*
 * Keeps an FMOD Studio global parameter in step with an integer blackboard variable. On Start it
 * subscribes to the variable and applies the current value once. Each change maps the integer
 * through a threshold table to a parameter value. The listener is removed on destroy if the
 * manager still exists.
 */
using System.Linq;
using FMODUnity;
using LanraRen.Basics;
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class MusicLayersByVariable : MonoBehaviour
    {
        [System.Serializable]
        public class Entry
        {
            public int threshold;
            public float value;
        }
        
        public string parameterId;
        public float defaultValue;
        public IntegerVariable targetVariable;
        
        public Entry[] entries;
        
        private BlackboardManager blackboardManager;
        
        void Start()
        {
            blackboardManager = MonoSingleton<BlackboardManager>.Instance;
            blackboardManager.AddListener(targetVariable, Refresh);
            // Applies the value the variable already holds, so the parameter is set without
            // waiting for a change.
            Refresh(targetVariable.Value);
        }

        void OnDestroy()
        {
            if(blackboardManager != null)
                blackboardManager.RemoveListener(targetVariable, Refresh);
        }

        void Refresh(object obj)
        {
            // The listener passes the value boxed as object, and the cast expects an int inside.
            var value = (int)obj;
            
            Debug.Log($"Refreshing Music Layer, variable value is {value}");
            
            // LastOrDefault takes the last listed entry whose threshold is at or below the value,
            // so it picks the highest threshold only when entries are in ascending order; with
            // thresholds 0, 3 and 6, a value of 4 picks the entry at 3.
            var match = entries.LastOrDefault(e => e.threshold <= value);
            if(match != null)
            {
                RuntimeManager.StudioSystem.setParameterByName(parameterId, match.value);
                Debug.Log($"Music Layer Changed to {match.value} (threshold {match.threshold})");
            }
            else
            {
                // Reached when no threshold is at or below the value or the table is empty.
                RuntimeManager.StudioSystem.setParameterByName(parameterId, defaultValue);
                Debug.Log($"Music Layer Changed to default value: {defaultValue}");
            }
        }
    }
}
