// Working replacement of the JammerTools library (GetRandomItem): a uniform pick with UnityEngine.Random. In the global namespace, as a caller uses it without importing JammerTools.Common.
using System.Collections.Generic;
using System.Linq;

public static class JammerToolsRandomItemExtensions
{
    // Empty: default(T).
    public static T GetRandomItem<T>(this IEnumerable<T> source)
    {
        var list = source as IList<T> ?? source.ToList();
        if (list.Count == 0) return default;
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
