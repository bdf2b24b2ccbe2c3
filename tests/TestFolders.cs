using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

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

        internal static string Write(string root, string file, string text)
        {
            return Write(root, file, Encoding.ASCII.GetBytes(text));
        }

        internal static string Write(string root, string file, byte[] bytes)
        {
            string path = Path.Combine(root, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// An MP3 file: an ID3v2 tag of id3v2Size bytes after its header, 1000 bytes of audio and an
        /// ID3v1 tag holding title.
        /// </summary>
        internal static byte[] Mp3(string title, int id3v2Size)
        {
            var file = new List<byte>(Encoding.ASCII.GetBytes("ID3"));
            file.AddRange(new byte[] { 3, 0, 0, 0, 0, 0, (byte)id3v2Size });
            file.AddRange(new byte[id3v2Size]);
            file.AddRange(Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)));
            file.AddRange(Encoding.ASCII.GetBytes(("TAG" + title).PadRight(128)));
            return file.ToArray();
        }

        /// <summary>
        /// Presses Search and handles the window's messages until the search has finished.
        /// </summary>
        internal static void Search(NoDupeMainDlg dlg)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            dlg.buttonSearch_Click(null, EventArgs.Empty);
            WaitWhileBusy(dlg);
        }

        internal static void WaitWhileBusy(NoDupeMainDlg dlg)
        {
            while (dlg.backgroundWorkerSearch.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }
    }
}
