using System;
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
