/*
 * Asset describing credits as a list of entries, each a layout format with optional text, sprite,
 * scale or custom prefab. Entries come from three arrays, start, imported and end, and are
 * returned in that order. The middle array is filled from a CSV text asset, and Test splits a
 * single line so the CSV splitter can be checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.UI
{
    [CreateAssetMenu(menuName = "Common/UI/Credits/Info")]
    public class CreditsInfo : ScriptableObject
    {
        [Serializable]
        public class Entry
        {
            public enum Format
            {
                SectionBig,
                SectionSmall,
                PersonTitle,
                PersonName,
                SpaceBig,
                SpaceSmall,
                SpaceScreen,
                Sprite,
                Custom,
                TextArea,
            }

            public Format format;
            public string text;

            public Sprite sprite;

            /// <summary>
            /// Multiplier applied to the sprite's native size when it is shown.
            /// </summary>
            public float spriteScale = 1;
            public GameObject customPrefab;

            public static Entry ScreenSpace()
            {
                return new Entry
                {
                    format = Format.SpaceScreen,
                    text = ""
                };
            }
        }

        public TextAsset import;

        [SerializeField]
        private Entry[] startEntries;

        [SerializeField]
        private Entry[] importedEntries;

        [SerializeField]
        private Entry[] endEntries;
        
        public string splitTest;
        public string[] result;

        public void Test()
        {
            result = CSVReader.SplitLine(splitTest);
        }

        public IEnumerable<Entry> GetEntries()
        {
            return startEntries.Concat(importedEntries).Concat(endEntries);
        }

        public void ImportFromCsv()
        {
            var read = CSVReader.ReadCsv(import,",");
            // Rows whose second column is empty are skipped, and the result replaces any earlier
            // import.
            importedEntries = read.Where(e => !string.IsNullOrEmpty(e[1])).Select(ReadEntry).ToArray();
        }
        
        
        /// <summary>
        /// Column 0 is the text and column 1 the Format name, so a row "Art,SectionBig" becomes a
        /// SectionBig entry with text "Art"; Enum.Parse throws on a name that is not in Format.
        /// </summary>
        private Entry ReadEntry(string[] arg)
        {
            return new Entry()
            {
                format = Enum.Parse<Entry.Format>(arg[1]),
                text = arg[0],
            };
        }
    }
}
