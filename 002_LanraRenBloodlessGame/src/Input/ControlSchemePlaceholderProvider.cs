/*
 * Exposes control-scheme-dependent texts to Smart Format strings as a group of persistent
 * variables. The variable set is built once, lazily, from defaultMap's keys; RefreshStrings then
 * rewrites each variable's text from the active scheme's map, falling back to defaultMap. Each
 * ControlSchemeText raises ValueChanged only when its string actually changes, so unchanged
 * placeholders do not trigger string updates.
 */
using System.Collections.Generic;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace LanraRen.BloodlessGame.Input
{
    internal class ControlSchemeText: IVariable, IVariableValueChanged
    {
        public string _value;
        
        public object Value
        {
            get => _value;
            set
            {
                // Non-string values become null through the as cast; assigning the same text again
                // is ignored.
                if (value as string != _value)
                {
                    _value = value as string;
                    ValueChanged?.Invoke(this);
                }
            }
        }

        public event System.Action<IVariable> ValueChanged;

        public object GetSourceValue(ISelectorInfo _)
        {
            return Value;
        }
    }
    
    [CreateAssetMenu(menuName = "Bloodless/Input/Control Scheme Provider")]
    public class ControlSchemePlaceholderProvider : ScriptableObject, IVariableGroup
    {
        private Dictionary<string, ControlSchemeText> _variableDict;
        private Dictionary<string, ControlSchemeText> variableDict
        {
            get
            {
                if (_variableDict == null)
                    GenerateVariableDict();
                return _variableDict;
            }
        }

        public ControlSchemePlaceholderMap defaultMap;

        public GenericDictionary<ControlSchemeId, ControlSchemePlaceholderMap> controlSchemeMaps;

        /// <summary>
        /// The group is its own source value, so nested selectors resolve through TryGetValue.
        /// </summary>
        public object GetSourceValue(ISelectorInfo _)
        {
            return this;
        }

        /// <summary>
        /// A key not built from defaultMap throws NotImplementedException, so a format string
        /// naming a placeholder absent from defaultMap fails during formatting.
        /// </summary>
        public bool TryGetValue(string key, out IVariable value)
        {
            if (variableDict.ContainsKey(key))
            {
                value = variableDict[key];
                return true;
            }
            
            throw new System.NotImplementedException($"Control Scheme Placeholder for \"{key}\" not implemented yet"); 
        }

        public void RefreshStrings(ControlSchemeId current)
        {
            ControlSchemePlaceholderMap map;
            // A scheme without its own map uses defaultMap for every key.
            if (controlSchemeMaps.ContainsKey(current))
            {
                map = controlSchemeMaps[current];
            }
            else
            {
                map = defaultMap;
            }
            
            // The update scope batches the value changes so dependent localized strings are
            // refreshed together when it is disposed at the end of the method.
            using var updatedScope = PersistentVariablesSource.UpdateScope();
            foreach (var key in variableDict.Keys)
            {
                // Only keys from defaultMap are filled in; if the
                // scheme map lacks a key, defaultMap's text is used in its place.
                variableDict[key].Value = map.Get(key, defaultMap.Get(key));
            }
        }
        
        private void GenerateVariableDict()
        {
            // _variableDict is assigned before the loop, so writing through the variableDict
            // property below does not re-enter this method.
            _variableDict = new();
            foreach (var key in defaultMap.Keys)
            {
                variableDict[key] = new ControlSchemeText{Value = defaultMap.Get(key)};
            }
        }
    }
}
