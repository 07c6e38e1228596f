// Plain stand-in of the Yarn Spinner library (Yarn.Unity): variable storage; the in-memory storage keeps what is set and gives it back.
using System.Collections.Generic;
using UnityEngine;

namespace Yarn.Unity
{
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        public abstract bool TryGetValue<T>(string variableName, out T result);
        /// <summary>
        /// Only a bool overload is declared in this stub; Yarn Spinner's VariableStorageBehaviour
        /// also declares abstract SetValue overloads for string and float, so here float and string
        /// entries can come only from SetAllVariables.
        /// </summary>
        public abstract void SetValue(string variableName, bool boolValue);
        public abstract (Dictionary<string, float> FloatVariables, Dictionary<string, string> StringVariables, Dictionary<string, bool> BoolVariables) GetAllVariables();
        public abstract void SetAllVariables(Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools, bool clear = true);
    }

    public class InMemoryVariableStorage : VariableStorageBehaviour
    {
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public override bool TryGetValue<T>(string variableName, out T result)
        {
            if (variables.TryGetValue(variableName, out var value) && value is T typed)
            {
                result = typed;
                return true;
            }
            result = default;
            return false;
        }

        public override void SetValue(string variableName, bool boolValue) => variables[variableName] = boolValue;

        public override (Dictionary<string, float> FloatVariables, Dictionary<string, string> StringVariables, Dictionary<string, bool> BoolVariables) GetAllVariables()
        {
            var floats = new Dictionary<string, float>();
            var strings = new Dictionary<string, string>();
            var bools = new Dictionary<string, bool>();
            foreach (var pair in variables)
            {
                switch (pair.Value)
                {
                    case float f: floats[pair.Key] = f; break;
                    case string s: strings[pair.Key] = s; break;
                    case bool b: bools[pair.Key] = b; break;
                }
            }
            return (floats, strings, bools);
        }

        public override void SetAllVariables(Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools, bool clear = true)
        {
            if (clear) variables.Clear();
            foreach (var pair in floats) variables[pair.Key] = pair.Value;
            foreach (var pair in strings) variables[pair.Key] = pair.Value;
            foreach (var pair in bools) variables[pair.Key] = pair.Value;
        }
    }
}
