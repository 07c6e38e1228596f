/*
 * Debug asset that collects guid, scene and object-name records from GuidObject components and
 * reports guids found in more than one scene. AddFrom appends one record per call. Verify then
 * walks the list, keeps the first entry seen for each guid, and logs an error when a later entry
 * with the same guid names a different scene.
 */
using System;
using System.Collections.Generic;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Ids
{
    [CreateAssetMenu(menuName = "Common/Debug/GUID Repeat Table")]
    public class GUIDRepeatTable : ScriptableObject
    {
        [Serializable]
        public class Entry
        {
            public string guid;
            public string scene;
            public string gameObjName;
        }
        public List<Entry> entries = new List<Entry>();

        public void Verify()
        {
            var table = new Dictionary<string, Entry>();
            foreach (var entry in entries)
            {
                if (!table.TryAdd(entry.guid, entry))
                {
                    // Repeats within one scene are not reported; for example, guid A listed in
                    // scenes X, X and Y logs once, for the Y entry.
                    if (table[entry.guid].scene != entry.scene)
                    {
                        Debug.LogError($"Repeat GUID: guid{entry.guid} is in {entry.scene} and {table[entry.guid].scene} (Object Name {entry.gameObjName})".WithColor(Color.red));
                    }
                }
                
            }
        }

        public void AddFrom(GuidObject guidObject)
        {
            var go = guidObject.gameObject;
            entries.Add(new Entry()
            {
                gameObjName = go.name, 
                guid = guidObject.objID,
                scene = go.scene.name
            });
        }
    }
}
