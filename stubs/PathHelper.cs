// Stand-in for PriraRexControlLibrary.IO.PathHelper, a control library that can't be had.
namespace PriraRexControlLibrary.IO
{
    public static class PathHelper
    {
        const string LongPathPrefix = @"\\?\";

        /// <summary>
        /// The extension with its dot, or null when the name has none.
        /// </summary>
        public static string GetExtension(string path)
        {
            string extension = System.IO.Path.GetExtension(path);
            return string.IsNullOrEmpty(extension) ? null : extension;
        }

        public static string Combine(string path1, string path2)
        {
            return System.IO.Path.Combine(path1, path2);
        }

        internal static string RemoveLongPathPrefix(string path)
        {
            return path != null && path.StartsWith(LongPathPrefix) ? path.Substring(LongPathPrefix.Length) : path;
        }
    }
}
