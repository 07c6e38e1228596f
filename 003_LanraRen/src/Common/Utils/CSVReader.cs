using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Reads comma (or other separator) separated values. A field may be quoted to hold the
    /// separator or line breaks; a doubled quote inside quotes is one quote.
    /// </summary>
    public static class CSVReader {
        public static string[] SplitLine(string line, string separator = ",") {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int i = 0;
            while (i < line.Length) {
                char c = line[i];
                if (quoted) {
                    if (c == '"') {
                        if (i + 1 < line.Length && line[i + 1] == '"') {
                            field.Append('"');
                            i += 2;
                            continue;
                        }

                        quoted = false;
                    }
                    else {
                        field.Append(c);
                    }

                    i++;
                }
                else if (c == '"') {
                    quoted = true;
                    i++;
                }
                else if (string.CompareOrdinal(line, i, separator, 0, separator.Length) == 0) {
                    fields.Add(field.ToString());
                    field.Clear();
                    i += separator.Length;
                }
                else {
                    field.Append(c);
                    i++;
                }
            }

            fields.Add(field.ToString());
            return fields.ToArray();
        }

        /// <summary>
        /// One array of fields per row, every row included; blank rows are skipped.
        /// </summary>
        public static IEnumerable<string[]> ReadCsv(TextAsset asset, string separator) {
            foreach (var row in SplitRows(asset.text)) {
                if (string.IsNullOrWhiteSpace(row))
                    continue;

                yield return SplitLine(row, separator);
            }
        }

        /// <summary>
        /// Splits on line breaks outside quotes, so a quoted field may span rows.
        /// </summary>
        private static IEnumerable<string> SplitRows(string text) {
            var row = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if (c == '"') {
                    quoted = !quoted;
                }
                else if (!quoted && (c == '\n' || c == '\r')) {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    yield return row.ToString();
                    row.Clear();
                    continue;
                }

                row.Append(c);
            }

            if (row.Length > 0)
                yield return row.ToString();
        }
    }
}
