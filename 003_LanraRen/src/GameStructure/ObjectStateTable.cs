/*
 * Typed get-or-create storage for per-object state keyed by a guid string.
 */
using System.Collections.Generic;

namespace LanraRen.GameStructure
{
    public class ObjectStateTable
    {
        Dictionary<string, object> stateTable = new Dictionary<string, object>();

        public T GetOrCreateDefault<T>(string guid, T defaultValue)
        {
            if (!stateTable.ContainsKey(guid))
            {
                // Only a missing key takes the default; a stored null is kept, and a stored value
                // of another type makes the cast throw.
                stateTable[guid] = defaultValue;
            }

            return (T) stateTable[guid];
        }

        public T GetState<T>(string guid)
        {
            return (T)stateTable[guid];
        }
        
        public void SetState<T>(string guid, T value)
        {
            stateTable[guid] = value;
        }
    }
}
