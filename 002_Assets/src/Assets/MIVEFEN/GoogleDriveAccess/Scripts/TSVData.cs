using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// Parsed tab-separated table. One header row, chosen by a 1-based row number, supplies the
    /// keys, and each line below it becomes a Row keyed by those headers.
    /// </summary>
    public class TSVData : IEnumerable<TSVData.Row>
    {
        /// <summary>
        /// This is 1-based. With 2, matrix[1] holds the headers and matrix[0] is never read.
        /// </summary>
        private const int DefaultDescriptorRowNumber = 2; // The default row that contains the column headers for the json values
        /// <summary>
        /// Both endings are split on so that CRLF text leaves no trailing '\r' in the last cell of
        /// each line.
        /// </summary>
        private static readonly string[] newlineChars = new[] { "\r\n", "\n" };
        /// <summary>
        /// Starts empty so GetDebugString still works on a table that returned before reading any
        /// headers.
        /// </summary>
        private string[] keys = new string[0];
        private readonly List<Row> rows = new List<Row>();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns the row at the specified index.
        /// </summary>
        /// <param name="rowIndex">The index of the row to retrieve</param>
        public Row this[int rowIndex]
        {
            // rowIndex counts data rows only, from 0. Header rows, rows above them and #IGNORE
            // rows are not counted. An index past the end throws from the underlying list.
            get
            {
                if (rowIndex >= rows.Count)
                {
                }
                return rows[rowIndex];
            }
        }

        /// <summary>
        /// Gets the number of rows in the TSV
        /// </summary>
        public int Count { get { return rows.Count; } }

        private void Add(Row rowDict)
        {
            rows.Add(rowDict);
        }

        /// <summary>
        /// Iterates through rows, returning the first row matching the condition specified
        /// </summary>
        /// <param name="predicate">The condition to search for</param>
        /// <returns>The first row that matches the specified condition</returns>
        public Row FindRow(Predicate<Row> predicate)
        {
            foreach (var row in rows)
            {
                if (predicate(row))
                {
                    return row;
                }
            }
            // Also returned for an empty table.
            return null;
        }

        /// <summary>
        /// Get the enumerator for the TSV data
        /// </summary>
        public IEnumerator<Row> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        /// <summary>
        /// Creates a TSV from a file
        /// </summary>
        /// <param name="filePath">The file path to create the asset</param>
        /// <param name="descriptorRowNumber">
        /// The row that contains the column headers for values,
        /// if this row is set to -1, will use the predefined descriptor row
        /// </param>
        /// <returns>The asset that was created</returns>
        public static TSVData GetDataFromTSVFile(string filePath, int descriptorRowNumber = -1)
        {
            TSVData data;
            using (StreamReader reader = File.OpenText(filePath))
            {
                data = GetDataFromTSVText(reader.ReadToEnd(), descriptorRowNumber);
            }
            return data;
        }

        /// <summary>
        /// Creates a TSV from text in TSV format
        /// </summary>
        public static TSVData GetDataFromTSVText(string text, int descriptorRowNumber = -1)
        {
            // Any value other than -1 is taken as a 1-based row number and must be at least 1.
            int descriptorRow = descriptorRowNumber != -1 ? descriptorRowNumber : DefaultDescriptorRowNumber;
            TSVData tsvData = new TSVData();
            string[][] matrix = GetMatrixFromTSVText(text);
            // Empty text still splits into one line, so with the default row 2 it returns here.
            if (matrix.Length < descriptorRow) // Cant be, not enough data rows for keys.
            {
                return tsvData;
            }
            // Keys stay empty here even though a header row exists.
            if (matrix.Length == descriptorRow) // No actual data, only headers
            {
                return tsvData;
            }
            string[] headers = matrix[descriptorRow - 1];
            for (int i = 0; i < headers.Length; i++)
            {
                headers[i] = headers[i].Trim();
            }
            // 0 means not yet decided and -1 means the column is dropped. A kept column maps to
            // its own index. Blank headers are dropped, and for duplicates only the first
            // occurrence is kept. Example: headers ["id","","id","name"] give [0,-1,-1,3] and keys
            // ["id","name"].
            int[] indexTransform = new int[headers.Length];
            List<string> namedValsList = new List<string>();

            for (int i = 0; i < headers.Length; i++)
            {
                // A later duplicate was already marked -1 by an earlier pass.
                if (indexTransform[i] == -1)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(headers[i]))
                {
                    indexTransform[i] = -1;
                    continue;
                }
                for (int j = i + 1; j < headers.Length; j++)
                {
                    if (headers[i] == headers[j])
                    {
                        indexTransform[j] = -1;
                    }
                }

                if (indexTransform[i] != -1)
                {
                    indexTransform[i] = i;
                    namedValsList.Add(headers[i]);
                }
            }
            
            tsvData.keys = namedValsList.ToArray();

            // Data starts on the line right after the header row.
            for (int i = descriptorRow; i < matrix.Length; i++)
            {
                string[] cells = matrix[i];
                // Markers must be the exact, untrimmed, case-sensitive first cell. #EOF drops
                // every later line.
                if (cells[0] == "#IGNORE")
                {
                    continue;
                }
                if (cells[0] == "#EOF")
                {
                    break;
                }
                // Values line up with keys because both walk the headers in order, skipping -1.
                string[] values = new string[namedValsList.Count];
                int valueIndex = 0;
                for (int j = 0; j < headers.Length; j++)
                {
                    if (indexTransform[j] == -1)
                    {
                        continue;
                    }
                    // Every matrix row is padded to the first line's column count, so this index
                    // is always within cells.
                    values[valueIndex] = cells[indexTransform[j]];
                    valueIndex++;
                }
                Row row = new Row();
                // All rows share the same keys array.
                row.Init(tsvData.keys, values);
                tsvData.Add(row);
            }

            return tsvData;
        }

        /// <summary>
        /// Creates a TSV from a file
        /// </summary>
        /// <param name="filePath">The file path to create the asset</param>
        /// <returns>The asset that was created</returns>
        public static string[][] GetMatrixFromTSVFile(string filePath)
        {
            string[][] data;
            using (StreamReader reader = File.OpenText(filePath))
            {
                data = GetMatrixFromTSVText(reader.ReadToEnd());
            }
            return data;
        }

        /// <summary>
        /// Creates a TSV from text in TSV format
        /// </summary>
        public static string[][] GetMatrixFromTSVText(string text)
        {
            // Trailing newlines are trimmed so a final newline does not add an empty row.
            string[] lines = text.TrimEnd('\r', '\n').Split(newlineChars, StringSplitOptions.None);

            string[][] matrix = new string[lines.Length][];
            if (lines.Length > 0)
            {
                // The first line fixes the column count for every row. If the first line is
                // "a\tb\tc", then "x" becomes ["x","",""], and in "x\ty\tz\tw" the "w" is dropped.
                int columnCount = lines[0].Split('\t').Length;
                for (int i = 0; i < matrix.Length; i++)
                {
                    matrix[i] = new string[columnCount];
                }
                for (int i = 0; i < matrix.Length; i++)
                {
                    string[] lineVals = lines[i].Split('\t');
                    for (int j = 0; j < columnCount; j++)
                    {
                        matrix[i][j] = j < lineVals.Length ? lineVals[j] : string.Empty;
                    }
                }
            }

            return matrix;
        }

        public string GetDebugString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join("\t", keys));
            foreach (var row in rows)
            {
                sb.AppendLine(row.DebugValsString());
            }
            return sb.ToString();
        }

        private static string GetTag()
        {
            return "[TSVData] ";
        }

        /// <summary>
        /// A row containing a list of named values
        /// </summary>
        public class Row : IEnumerable<KeyValuePair<string, string>>
        {
            /// <summary>
            /// Keys are shared across all rows of one table, and values is parallel to keys.
            /// </summary>
            private string[] keys;
            private string[] values;

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Gets the value of the key specified
            /// </summary>
            /// <param name="key">The key to retrieve the value for</param>
            /// <returns>The value that belongs to the specified key</returns>
            public string this[string key]
            {
                // Lookup is exact and case-sensitive against trimmed headers. A missing key gives
                // index -1, and reading values[-1] throws IndexOutOfRangeException. Use
                // TryGetValue when the key may be absent.
                get
                {
                    var index = Array.IndexOf(keys, key);
                    if (index == -1)
                    {
                    }
                    return values[index];
                }
            }

            /// <summary>
            /// Both arrays are stored by reference and must be the same length.
            /// </summary>
            public void Init(string[] keys, string[] values)
            {
                this.keys = keys;
                this.values = values;
            }

            /// <summary>
            /// Checks to see if the row contains the value specified
            /// </summary>
            public bool ContainsKey(string key)
            {
                return Array.IndexOf(keys, key) != -1;
            }

            public bool TryGetValue(string key, out string val)
            {
                var index = Array.IndexOf(keys, key);
                if (index != -1)
                {
                    val = values[index];
                    return true;
                }
                // Null on a miss, so null cannot be told apart from a missing key without the
                // return value.
                val = null;
                return false;
            }

            /// <summary>
            /// Gets the number of values in this row
            /// </summary>
            public int Count { get { return values.Length; } }

            /// <summary>
            /// Get the enumerator for an individual row
            /// </summary>
            public IEnumerator<KeyValuePair<string,string>> GetEnumerator()
            {
                // Pairs come back in header column order.
                for (int i = 0; i < keys.Length; i++)
                {
                    yield return new KeyValuePair<string, string>(keys[i],values[i]);
                }
            }


            public string DebugKeysString()
            {
                return string.Join(", ", keys);
            }
            public string DebugValsString()
            {
                return string.Join(", ", values);
            }
            public string ToDebugString()
            {
                string s = "{";
                for (int i = 0; i < keys.Length; i++)
                {
                    s += "\n\t" + keys[i] + ": " + values[i];
                }
                s += "\n}";
                return s;
            }
        }
    }
}
