/*
 * Keeps a JSON-configured list of spreadsheet-backed TSV files, downloads each one as TSV text,
 * stores it on disk and parses it into TSVData on request. Load reads the config, then rebuilds
 * the category index and file times. Outside the editor Load uses an external copy under the
 * persistent data path when one exists, otherwise the Resources asset. Save writes the config back
 * to whichever location fits the current mode. DownloadTSV sends an authorized request whose
 * success callback runs SaveTSV and marks the file ready. LoadTSV later picks the external file,
 * the Resources asset or an editor file and passes the text to TSVData.GetDataFromTSVText with
 * that file's descriptor row.
 */
using System.Collections.Generic;
using MIVEFEN.GoogleDriveAccess.Internal;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    public class TSVManager : MonoSingleton<TSVManager>
    {
        /// <summary>
        /// Resources.Load name of the config asset, without extension; FindEditorTSVPath also
        /// strips this name plus .json from the asset's file path.
        /// </summary>
        private static readonly string ResourcesConfigPath = "tsvcfg";
        private static readonly string TSVFileExtension = ".txt";

        private static string DefaultEditorConfigPath
        {
            get { return Application.dataPath + "/MIVEFEN/GoogleDriveAccess/Resources/tsvcfg.json"; }
        }
        private static string DefaultEditorTSVPath
        {
            get { return Application.dataPath + "/MIVEFEN/GoogleDriveAccess/Resources/TSV/"; }
        }
        private static string DefaultExternalTSVPath
        {
            get { return Application.persistentDataPath + "/MIVEFEN/GoogleDriveAccess/TSV/"; }
        }

        /// <summary>
        /// When null or empty, ExternalTSVPath falls back to the default folder under the
        /// persistent data path.
        /// </summary>
        private static string externalTSVPath;
        public static string ExternalTSVPath
        {
            get { return !string.IsNullOrEmpty(externalTSVPath) ? externalTSVPath : DefaultExternalTSVPath; }
            private set { externalTSVPath = value; }
        }

        /// <summary>
        /// The external config sits in the same folder that ClearCache clears.
        /// </summary>
        private static string ExternalConfigPath { get { return ExternalTSVPath + "tsvcfg.json"; } }
        
        private bool infoLogsEnabled;
        /// <summary>
        /// Setting this also switches the AuthManager log level through RefreshLogs.
        /// </summary>
        public bool InfoLogsEnabled { get { return infoLogsEnabled; } set { infoLogsEnabled = value; RefreshLogs(); } }

        [SerializeField]
        private TSVFileList files = new TSVFileList();

        /// <summary>
        /// Derived from files and rebuilt by RefreshFilesByCategory after Load and after each add
        /// or remove, so changes made to files by other means show up only after the next rebuild.
        /// </summary>
        private Dictionary<string, List<TSVFile>> filesByCategory = new Dictionary<string, List<TSVFile>>();
        
        protected override void Init()
        {
            base.Init();
            // Load runs first so the file list and category index are filled before the helper
            // singletons are parented to this object.
            Load();

            AuthManager.Instance.SetParent(transform);
            RefreshLogs();
            Requester.Instance.SetParent(transform);
        }

        public TSVFileList Files { get { return files; } }
        public Dictionary<string, List<TSVFile>> FilesByCategory { get { return filesByCategory; } }

        #region TSV IO
        public void SaveTSV(string internalName, string tsvText)
        {
            // Outside the editor the text is written under the external folder, in the editor into
            // the editor TSV folder; the modified date is then stamped and Save persists it with
            // the rest of the config.
            var useExternal = !FileHelper.IsEditor();
            FileHelper.WriteAllText(GetTSVPath(internalName, useExternal), tsvText, true);
            files[internalName].modifiedDate = System.DateTime.Now;
            Save();
        }

        public TSVData LoadTSV(string internalName)
        {
            TSVFile file = files[internalName];
            if (file != null)
            {
                // Outside the editor a downloaded external copy wins. Failing that, a player loads
                // from Resources when the non-external path lies under a Resources folder, which
                // the default path always does because GetTSVPath skips editor settings there. In
                // the editor the file is read from the editor TSV folder.
                var useExternal = !FileHelper.IsEditor() && FileHelper.DoesFileExist(GetTSVPath(internalName, true));
                bool useResources = !useExternal && !FileHelper.IsEditor() && GetTSVPath(internalName, false).Contains("Resources/");
                string tsvText = null;
                if (infoLogsEnabled)
                {
                }
                if (useResources)
                {
                    var resourcesTSVPath = GetResourcesTSVPath(internalName);
                    TextAsset tsvAsset = Resources.Load<TextAsset>(resourcesTSVPath);
                    if (tsvAsset != null)
                    {
                        tsvText = tsvAsset.text;
                    }
                    else
                    {
                        // A missing Resources asset gives null, the same result as a name whose
                        // lookup yields no entry.
                        return null;
                    }
                }
                else
                {
                    tsvText = FileHelper.ReadAllText(GetTSVPath(internalName, useExternal));
                }
                // descriptorRow comes from the file's config entry and tells the parser which row
                // holds the headers.
                return TSVData.GetDataFromTSVText(tsvText, file.descriptorRow);
            }
            return null;
        }

        public void DownloadTSV(string internalName, System.Action onSuccess, System.Action<string> onFailure)
        {
            TSVFile file;
            // Names not in the list are ignored, and neither callback is ever invoked for them.
            if (Files.TryGetValue(internalName, out file))
            {
                file.status = FileUpdateStatus.Working;
                // A per-file id overrides the list-wide spreadsheet id; gid picks the sheet inside
                // that spreadsheet.
                string id = !string.IsNullOrEmpty(file.id) ? file.id : files.spreadsheetId;
                Requester.Instance.StartRequest<AuthorizedRequest>(GetUrlForTSV(id, file.gid),
                    (data) => { OnDownloadSuccess(internalName, data, onSuccess); },
                    (reason) => { OnDownloadFailure(internalName, reason, onFailure); },
                    (progress) => { OnDownloadProgressChange(internalName, progress); });
            }
        }

        void OnDownloadProgressChange(string internalName, float progress)
        {
            Files[internalName].progress = progress;
        }

        void OnDownloadSuccess(string internalName, string data, System.Action finishAction)
        {
            // SaveTSV runs before the status becomes Ready, so the text and modified date are
            // already stored when the caller's success action runs.
            SaveTSV(internalName, data);
            Files[internalName].status = FileUpdateStatus.Ready;
            if (infoLogsEnabled)
            {
            }
            if (finishAction != null) finishAction();
        }

        void OnDownloadFailure(string internalName, string reason, System.Action<string> finishAction)
        {
            // The reason string from the requester is handed to the caller unchanged.
            Files[internalName].status = FileUpdateStatus.Error;
            if (finishAction != null) finishAction(reason);
        }

        public void ClearCache()
        {
            // Acts only outside the editor, and returns without clearing when ExternalTSVPath does
            // not contain the persistent data path, so ClearDirectory never runs on other folders.
            // Load then rereads the config and falls back to the Resources asset if the external
            // copy is gone.
            if (!FileHelper.IsEditor())
            {
                if (!ExternalTSVPath.Contains(Application.persistentDataPath))
                {
                    return;
                }
                FileHelper.ClearDirectory(ExternalTSVPath);
                Load();
            }
        }
        #endregion

        #region Config IO
        public void AddTSVDefinition(TSVFile file)
        {
            TSVFile existing = null;
            // Definitions are keyed by internal name; a second one with an existing name is
            // dropped and the first is kept.
            if (!files.TryGetValue(file.internalName, out existing))
            {
                files.Add(file);
                Save();
                RefreshFilesByCategory();
            }
        }

        public void RemoveTSVDefinition(string internalName)
        {

            TSVFile existing = null;
            if (files.TryGetValue(internalName, out existing))
            {
                files.Remove(existing);
                Save();
                RefreshFilesByCategory();
            }
        }

        public void Save()
        {
            // Outside the editor the config goes to the external path; in the editor it overwrites
            // the file behind the Resources config asset, or the default editor path when that
            // asset cannot be found.
            var isNotEditor = !FileHelper.IsEditor();
            if (isNotEditor)
            {
                FileHelper.WriteAllText(ExternalConfigPath, files.ToJson(), false);
            }
            else if (FileHelper.IsEditor())
            {
                string editorPath = FindEditorConfigPath() ?? DefaultEditorConfigPath;
                FileHelper.WriteAllText(editorPath, files.ToJson(),false);
            }
            else
            {
                if (infoLogsEnabled)
                {
                }
            }
        }

        public void Load()
        {
            // The external config is used only outside the editor and only once it exists, so a
            // fresh install reads the config bundled in Resources.
            var useExternal = !FileHelper.IsEditor() && FileHelper.DoesFileExist(ExternalConfigPath);
            string config = string.Empty;
            if (useExternal)
            {
                config = FileHelper.ReadAllText(ExternalConfigPath);
            }
            else
            {
                TextAsset textAsset = Resources.Load<TextAsset>(ResourcesConfigPath);
                // With no config asset, an empty list is saved, RefreshIfEditor is called and the
                // load is retried; if the asset is still missing the method returns with files
                // empty and without rebuilding the category index or file times.
                if (textAsset == null)
                {
                    files = new TSVFileList();
                    Save();
                    FileHelper.RefreshIfEditor(FindEditorConfigPath());

                    textAsset = Resources.Load<TextAsset>(ResourcesConfigPath);
                    if (textAsset == null)
                    {
                        return;
                    }
                }
                config = textAsset.text;
            }

            // Replaces the whole list, so definitions changed in memory but never saved are
            // discarded.
            files = TSVFileList.FromJson(config);
            RefreshFilesByCategory();
            RefreshFileTimes();
        }

        void RefreshFilesByCategory()
        {
            filesByCategory = new Dictionary<string, List<TSVFile>>();

            List<TSVFile> allFilesWithoutCategory = new List<TSVFile>();
            // Files with an empty category and files whose category is literally uncategorized
            // share one bucket. Example: categories "ui", "" and "ui" give ui with 2 files and
            // uncategorized with 1.
            var uncategorized = "uncategorized";
            
            foreach (var file in files)
            {
                var category = file.Value.category;
                if (string.IsNullOrEmpty(category) || category == uncategorized)
                {
                    allFilesWithoutCategory.Add(file.Value);
                }
                else
                {
                    if (!filesByCategory.ContainsKey(category))
                    {
                        filesByCategory[category] = new List<TSVFile>();
                    }
                    filesByCategory[category].Add(file.Value);
                }
            }

            if (filesByCategory.ContainsKey(uncategorized))
            {
            }
            // Assigned after the loop, so the uncategorized key always exists, even when its list
            // is empty.
            filesByCategory[uncategorized] = allFilesWithoutCategory;
        }

        void RefreshFileTimes()
        {
            foreach (var file in files)
            {
                // Picks the external copy outside the editor when it exists, the same rule LoadTSV
                // applies, otherwise the non-external path; a missing file marks the entry Missing
                // and leaves its date alone.
                string filePath = GetTSVPath(file.Key, !FileHelper.IsEditor() && FileHelper.DoesFileExist(GetTSVPath(file.Key, true)));
                if (FileHelper.DoesFileExist(filePath))
                {
                    file.Value.modifiedDate = FileHelper.ReadModifiedTime(filePath);
                }
                else
                {
                    file.Value.status = FileUpdateStatus.Missing;
                }
            }
        }
        #endregion

        #region TSV Path Logic
        public string FindEditorConfigPath()
        {
            string result = null;
            TextAsset textAsset = Resources.Load<TextAsset>(ResourcesConfigPath);
            if (textAsset == null)
            {
                result = null;
            }
            else
            {
                result = FileHelper.GetEditorAssetPath(textAsset);
            }
            return result;
        }

        public string FindEditorTSVPath()
        {
            // The config's override wins; otherwise the TSV folder sits beside the config asset,
            // for example .../Resources/tsvcfg.json becomes .../Resources/TSV/. Returns null when
            // the config asset cannot be found.
            if (string.IsNullOrEmpty(files.editorTSVStorageOverride))
            {
                string path = FindEditorConfigPath();
                if (path != null)
                {
                    path = path.Replace(ResourcesConfigPath + ".json", string.Empty) + "TSV/";
                }
                return path;
            }
            else
            {
                return files.editorTSVStorageOverride;
            }
        }

        public string GetTSVPath(string name, bool external)
        {
            if (external)
            {
                return ExternalTSVPath + name + TSVFileExtension;
            }

            // Outside the editor the editor settings are skipped and the default folder under
            // Application.dataPath is used.
            string tsvPath = !FileHelper.IsEditor() ? null : FindEditorTSVPath();
            return (tsvPath ?? DefaultEditorTSVPath) + name + TSVFileExtension;

        }
        #endregion

        private string GetResourcesTSVPath(string internalName)
        {
            // Turns the file path into the name Resources.Load expects: the part after the last
            // Resources/ with the .txt extension removed. Example: .../Resources/TSV/Levels.txt
            // gives TSV/Levels.
            var path = GetTSVPath(internalName, false);
            var start = path.LastIndexOf("Resources/") + "Resources/".Length;
            var count = path.Length - start;
            if (path.EndsWith(TSVFileExtension))
            {
                count -= TSVFileExtension.Length;
            }

            path = path.Substring(start, count);

            return path;
        }

        private string GetUrlForTSV(string id, string gid)
        {
            // The spreadsheet id and sheet gid are inserted exactly as given, without URL
            // encoding.
            return "https://docs.google.com/spreadsheets/export?id=" + id + "&gid=" + gid + "&exportFormat=tsv";
        }

        private void RefreshLogs()
        {
            // Info logs on sets AuthManager to Verbose; off leaves only warnings.
            AuthManager.Instance.logLevel = infoLogsEnabled ? AuthManager.LogLevel.Verbose : AuthManager.LogLevel.Warnings;
        }
    }
}
