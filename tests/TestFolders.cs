using System;
using System.IO;

namespace NoDupe.Tests
{
    static class TestFolders
    {
        /// <summary>
        /// A new folder under the temporary folder, holding the given folders.
        /// </summary>
        internal static string Create(string name, params string[] folders)
        {
            string root = Path.Combine(Path.GetTempPath(), "nodupe-" + name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            foreach (string folder in folders)
                Directory.CreateDirectory(Path.Combine(root, folder));
            return root;
        }
    }
}
