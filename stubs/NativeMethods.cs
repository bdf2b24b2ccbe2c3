// Stand-in for PriraRexControlLibrary.IO.NativeMethods, a control library that can't be had.
// CreateShortcut, CreateSymbolicLink and ShowFileProperties stand in for the Windows shell: a
// shortcut is a small desktop link file, a symbolic link is a real one made through libc, and
// the properties sheet is a message box.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace PriraRexControlLibrary.IO
{
    public static class NativeMethods
    {
        /// <summary>
        /// Compares the first count bytes: 0 when equal, else the sign of the first difference.
        /// </summary>
        public static int CompareMemory(byte[] buffer1, byte[] buffer2, long count)
        {
            for (long i = 0; i < count; i++)
            {
                if (buffer1[i] != buffer2[i])
                    return buffer1[i] < buffer2[i] ? -1 : 1;
            }
            return 0;
        }

        /// <summary>
        /// Writes a desktop link file beside location, named after it, that points at target.
        /// </summary>
        public static void CreateShortcut(string target, string location, bool isDirectory)
        {
            var link = new StringBuilder();
            link.AppendLine("[Desktop Entry]");
            link.AppendLine("Type=Link");
            link.AppendLine("Name=" + Path.GetFileName(location));
            link.AppendLine("Icon=" + (isDirectory ? "folder" : "text-x-generic"));
            link.AppendLine("URL=" + new Uri(target).AbsoluteUri);
            File.WriteAllText(location + ".desktop", link.ToString());
        }

        [DllImport("libc", EntryPoint = "symlink", SetLastError = true)]
        static extern int symlink(string target, string linkPath);

        /// <summary>
        /// Makes symlinkFileName a symbolic link to targetFileName; false when that fails.
        /// </summary>
        public static bool CreateSymbolicLink(string symlinkFileName, string targetFileName, bool isDirectory)
        {
            return symlink(targetFileName, symlinkFileName) == 0;
        }

        public static void ShowFileProperties(string path)
        {
            FileSystemInfo info = Directory.Exists(path) ? (FileSystemInfo)new System.IO.DirectoryInfo(path) : new System.IO.FileInfo(path);
            var text = new StringBuilder();
            text.AppendLine("Location: " + info.FullName);
            if (info is System.IO.FileInfo)
                text.AppendLine("Size: " + ((System.IO.FileInfo)info).Length + " bytes");
            text.AppendLine("Created: " + info.CreationTime);
            text.AppendLine("Modified: " + info.LastWriteTime);
            text.AppendLine("Accessed: " + info.LastAccessTime);
            text.AppendLine("Attributes: " + info.Attributes);
            MessageBox.Show(text.ToString(), info.Name + " Properties");
        }
    }
}
