using System.Collections.Generic;
using System.Linq;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Up while it holds any key. Add and Remove report only the first key in and the last key out.
    /// Keys form a set, so a key added twice needs one Remove: Add(a) true, Add(a) false, Remove(a)
    /// true.
    /// </summary>
    public class KeyedCount {
        readonly HashSet<object> keys = new HashSet<object>();

        public bool IsUp => keys.Any();
        
        public bool Add(object key) {
            bool wasUp = IsUp;
            keys.Add(key);
            return !wasUp && IsUp;
        }

        public bool Remove(object key) {
            bool wasUp = IsUp;
            keys.Remove(key);
            return wasUp && !IsUp;
        }
        
    }
}
