/*
 * Describes one sheet file for update tracking: identifiers and category are serialized, while
 * status and progress are per-run state kept out of serialization; descriptorRow starts at -1.
 */
using System;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public enum FileUpdateStatus
    {
        Ready,
        Working,
        Error,
        Missing
    }

    [Serializable]
    public class TSVFile
    {
        public string internalName;
        public string id;
        public string gid;
        public string category;
        public int descriptorRow = -1;
        public DateTime modifiedDate;
        [NonSerialized]
        public FileUpdateStatus status;
        [NonSerialized]
        public float progress;
    }
}
