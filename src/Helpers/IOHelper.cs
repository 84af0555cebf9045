/*
 * Makes a path relative to a base folder by calling the Windows shell function PathRelativePathTo.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Intromat.Helpers
{
    public static class IOHelper
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern bool PathRelativePathTo(
            StringBuilder lpszDst,
            string from,
            uint attrFrom,
            string to,
            uint attrTo);

        public static string GetRelativePath(string basePath, string fullPath)
        {
            if (string.IsNullOrEmpty(basePath)) return fullPath ?? "";

            if (string.IsNullOrEmpty(fullPath)) return "";

            // A trailing separator makes the API treat the base as a folder; with attribute flags
            // of 0, its last part would otherwise be read as a file name.
            if (!basePath.Last().Equals(Path.DirectorySeparatorChar)) basePath += Path.DirectorySeparatorChar;

            var sb = new StringBuilder(4096);
            if (!PathRelativePathTo(sb, basePath, 0, fullPath, 0)) return fullPath;
            var sbstr = sb.ToString();

            // Drops a leading .\ so that, for example, base C:\a and path C:\a\b.txt give b.txt.
            return sbstr.StartsWith(".\\") ? sbstr.Substring(2, sbstr.Length - 2) : sbstr;
        }
    }
}
