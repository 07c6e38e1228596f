/*
 * Abstract asset mapping string ids to ScriptableObjects; its indexer reads allItems directly.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Ids
{
    public abstract class GUIDAssetDatabase<T> : ScriptableObject where T:ScriptableObject
    {
        public GenericDictionary<string, T> allItems;

        public T this[string id] => allItems[id];

    }
}
