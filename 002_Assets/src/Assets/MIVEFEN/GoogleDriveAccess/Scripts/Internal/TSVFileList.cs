/*
 * A list of sheet file entries looked up by internalName, with JSON round-tripping through
 * Newtonsoft. Lookups scan the list and take the first match, Add does not reject a repeated name,
 * and enumeration yields name-entry pairs in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    /// <summary>
    /// JsonObject makes Json.NET write the fields as an object instead of treating this IEnumerable
    /// as an array.
    /// </summary>
    [Serializable, JsonObject]
    public class TSVFileList : IEnumerable<KeyValuePair<string, TSVFile>>
    {
        public string spreadsheetId;
        public string editorTSVStorageOverride;
        public List<TSVFile> files = new List<TSVFile>();

        public TSVFile this[string internalName]
        {
            get
            {
                TSVFile file;
                // A missing name leaves file null, so the indexer returns null instead of
                // throwing.
                TryGetValue(internalName, out file);
                return file;
            }
        }

        public bool TryGetValue(string internalName, out TSVFile file)
        {
            file = files.Find(f => f.internalName == internalName);
            return file != null;
        }

        public void Add(TSVFile file)
        {
            files.Add(file);
        }

        public void Remove(TSVFile file)
        {
            files.Remove(file);
        }

        public IEnumerator<KeyValuePair<string, TSVFile>> GetEnumerator()
        {
            foreach (var file in files)
            {
                yield return new KeyValuePair<string, TSVFile>(file.internalName, file);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static TSVFileList FromJson(string json)
        {
            return JsonConvert.DeserializeObject<TSVFileList>(json);
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
