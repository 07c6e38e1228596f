/*
 * IToggle implementations that map an on/off value to components, an FMOD parameter, the cursor
 * and GameObjects.
 */
using System;
using FMODUnity;
using UnityEngine;

namespace LanraRen.Common.Utils {
    [Serializable]
    public class ComponentToggle : IToggle {
        public bool invert;
        public MonoBehaviour[] targets;

        public void SetOn(bool value) {
            foreach (var behaviour in targets) {
                // XOR with invert: with invert true, SetOn(true) disables every target and
                // SetOn(false) enables them.
                behaviour.enabled = value ^ invert;
            }
        }
    }
    
    [Serializable]
    public class FmodFloatParameterToggle : IToggle {
        public StudioEventEmitter emitter;
        public string id;
        public float upValue;
        public float downValue;

        public bool ignoreSeekerSpeed = false;
        
        public void SetOn(bool value) {
            // ignoreSeekerSpeed is passed to the emitter; when true, the value is set without
            // applying the parameter's seek speed.
            emitter.SetParameter(id, value ? upValue : downValue, ignoreSeekerSpeed);
        }
    }

    [Serializable]
    public class GameCursorToggle : IToggle {
        public void SetOn(bool value) {
            // Sets global cursor visibility, which is not tied to any object.
            Cursor.visible = value;
        }
    }
    
    [Serializable]
    public class GameObjectToggle : IToggle {
        public bool invert;
        public GameObject[] targets; 
        public void SetOn(bool value) {
            foreach (var go in targets) {
                go.SetActive(value ^ invert);
            }
        }
    }
}
