/*
 * Static wrappers over System.IO and Application for the Drive-access code: file checks, text
 * reads and writes, modification times, emptying a folder and finding an asset's file on disk.
 */
using System;
using System.IO;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public static class FileHelper
    {
        public static bool IsEditor()
        {
            return Application.isEditor;
        }

        public static bool DoesFileExist(string path)
        {
            return File.Exists(path);
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public static void WriteAllText(string path, string text, bool refresh)
        {
            // Creates any missing folders first, so writing to a new location does not throw.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public static DateTime ReadModifiedTime(string path)
        {
            return File.GetLastWriteTime(path);
        }

        public static void ClearDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                // Only top-level files are deleted; subfolders stay, and a missing folder is
                // skipped.
                foreach (var file in Directory.GetFiles(path))
                {
                    File.Delete(file);
                }
            }
        }

        public static string GetEditorAssetPath(UnityEngine.Object asset)
        {
            // Searches recursively under Application.dataPath for the asset's name with any
            // extension; the first hit inside a Resources folder wins, with forward slashes, else
            // null.
            foreach (var path in Directory.GetFiles(Application.dataPath, asset.name + ".*", SearchOption.AllDirectories))
            {
                string assetPath = path.Replace('\\', '/');
                if (assetPath.Contains("/Resources/"))
                {
                    return assetPath;
                }
            }
            return null;
        }

        public static void RefreshIfEditor(string path)
        {
            // Resources are read from disk on each load, so there is nothing to re-import.
        }
    }
}
