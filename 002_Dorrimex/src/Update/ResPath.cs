/*
 * Gives the folder for downloaded updates, which is Update under persistentDataPath, and the
 * folder for bundled assets, which is streamingAssetsPath. It also gives the path of the version
 * file and string helpers that turn file paths into resource keys, hashed file names and paths
 * with new extensions. UpdatePath creates its directory when it is missing, so callers can write
 * there at once; AssetBundlePath does so only in the editor, as a build's streaming assets are
 * inside the package or read-only. GetResPath and GetEncryptFilePath finish through
 * FormatAssetPath, so their results use '/' separators.
 */
using System;
using System.IO;

using Dorrimex.Security;
using UnityEngine;


namespace Dorrimex.Update
{
    public static class ResPath
    {
        public static string VersionFileNameWithoutExtrnsion { get { return "Version"; } }
        public static string VersionFileName { get { return VersionFileNameWithoutExtrnsion + Extension; } }
        public static string Extension { get { return ".asset"; } }
        public static string VersionFilePath { get { return Path.Combine(AssetBundlePath, VersionFileName); } }
        public static string UpdatePath
        {
            get
            {
                String path = Path.Combine(UnityEngine.Application.persistentDataPath, "Update");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string AssetBundlePath
        {
            get
            {
                string path = Application.streamingAssetsPath;
#if UNITY_EDITOR
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
#endif
                return path;
            }
        }

        /// <summary>
        /// E.g. UpdatePath + "/ui/main.asset" loses the prefix, then the leading slash, then
        /// ".asset", giving "ui/main".
        /// </summary>
        public static string GetResPath(string fullPath)
        {
            string resPath = fullPath.Replace(UpdatePath, string.Empty);
            resPath = FormatAssetPath(resPath);
            if(resPath.StartsWith("/"))
            {
                resPath = resPath.Substring(1, resPath.Length - 1);
            }
            resPath = resPath.Replace(Extension, string.Empty);
            return resPath;
        }

        public static string GetEncryptFilePath(string path)
        {
            // Only the name without its extension is lowercased and passed to MD5Util.GetMD5. The
            // directory and extension are kept, so "UI/Main.png" becomes "UI/" + hash + ".png".
            var filename = Path.GetFileNameWithoutExtension(path).ToLower();
            var ext = Path.GetExtension(path);
            var dir = Path.GetDirectoryName(path);
            var newfilename = MD5Util.GetMD5(filename) + ext;
            return FormatAssetPath(Path.Combine(dir, newfilename));
        }

        /// <summary>
        /// E.g. "a/b.txt" with ".asset" gives "a/b.asset". A path whose file name has no dot (as
        /// "a.b/c") just gets the extension appended.
        /// </summary>
        public static string ReExtension(string path, string extension)
        {
            var idx = path.LastIndexOf('.');
            if(idx > path.LastIndexOfAny(new[] { '/', '\\' }))
            {
                path = path.Substring(0, idx);
            }
            path += extension; 
            return path;
        }

        public static string FormatAssetPath(string filePath, bool lowerFileName = false)
        {
            if (lowerFileName)
            {
                var fileName = Path.GetFileName(filePath).ToLower();
                var dir = Path.GetDirectoryName(filePath);
                filePath = Path.Combine(dir, fileName);
            }
            // Backslashes become slashes first, so a doubled separator in either style is
            // collapsed by the next step.
            filePath = filePath.Replace(@"\", "/");
            filePath = filePath.Replace("//", "/").Trim();
            return filePath;
        }
    }

}
