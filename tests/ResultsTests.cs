using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NoDupe.Tests
{
    public class ResultsTests
    {
        /// <summary>
        /// A window that has searched a folder holding a1.txt with sub/a2.txt, and b1.txt with
        /// b2.txt, the second of each pair newer and the b pair larger.
        /// </summary>
        static NoDupeMainDlg SearchedWindow(out string folder)
        {
            folder = TestFolders.Create("results");
            File.SetLastWriteTime(TestFolders.Write(folder, "a1.txt", "aaaa"), new DateTime(2020, 1, 1));
            File.SetLastWriteTime(TestFolders.Write(folder, "sub/a2.txt", "aaaa"), new DateTime(2021, 1, 1));
            File.SetLastWriteTime(TestFolders.Write(folder, "b1.txt", "bbbbbbbb"), new DateTime(2020, 1, 1));
            File.SetLastWriteTime(TestFolders.Write(folder, "b2.txt", "bbbbbbbb"), new DateTime(2021, 1, 1));
            var dlg = new NoDupeMainDlg(new[] { folder });
            TestFolders.Search(dlg);
            return dlg;
        }

        static ListViewItem Row(NoDupeMainDlg dlg, string name)
        {
            return dlg.listViewDuplicates.Items.Cast<ListViewItem>().SingleOrDefault(row => row.SubItems[1].Text == name);
        }

        static string[] Marked(NoDupeMainDlg dlg)
        {
            return dlg.listViewDuplicates.CheckedItems.Cast<ListViewItem>().Select(row => row.SubItems[1].Text).OrderBy(name => name).ToArray();
        }

        [Fact]
        public void MarkingShowsCountAndSize()
        {
            string folder;
            using (NoDupeMainDlg dlg = SearchedWindow(out folder))
            {
                Row(dlg, "a1.txt").Checked = true;
                Row(dlg, "b2.txt").Checked = true;
                Assert.Equal("2 marked, 12 bytes", dlg.toolStripStatusLabel.Text);

                dlg.listViewDuplicates.IgnoreMessages = true;
                Row(dlg, "b2.txt").Checked = false;
                Assert.Equal("2 marked, 12 bytes", dlg.toolStripStatusLabel.Text);
            }
        }

        static void AutoMark(NoDupeMainDlg dlg, string option, string folderToTick = null, string folderToUntick = null)
        {
            foreach (ListViewItem row in dlg.listViewDuplicates.Items)
                row.Checked = false;
            using (var autoMark = new AutoMarkDlg(dlg.listViewDuplicates, dlg))
            {
                autoMark.Show();
                if (option != null)
                    ((RadioButton)autoMark.Controls.Find(option, true)[0]).Checked = true;
                if (folderToTick != null)
                {
                    var tree = (TreeView)autoMark.Controls.Find("treeViewDuplicates", true)[0];
                    tree.Nodes.Find(Path.GetFileName(folderToTick), true)[0].Checked = true;
                    if (folderToUntick != null)
                        tree.Nodes.Find(Path.GetFileName(folderToUntick), true)[0].Checked = false;
                }
                dlg.toolStripStatusLabel.Text = "";
                ((Button)autoMark.Controls.Find("buttonMark", true)[0]).PerformClick();
                for (int wait = 0; wait < 1000 && dlg.toolStripStatusLabel.Text == ""; wait++)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
            }
        }

        [Fact]
        public void AutoMarkTicksRowsByDateSizeAndPath()
        {
            string folder;
            using (NoDupeMainDlg dlg = SearchedWindow(out folder))
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                AutoMark(dlg, "radioButtonNewest");
                Assert.Equal(new[] { "a2.txt", "b2.txt" }, Marked(dlg));
                AutoMark(dlg, "radioButtonOldest");
                Assert.Equal(new[] { "a1.txt", "b1.txt" }, Marked(dlg));

                AutoMark(dlg, null, Path.Combine(folder, "sub"));
                Assert.Equal(new[] { "a2.txt" }, Marked(dlg));
            }

            // A folder's node stands for its own rows, though a deeper folder's path made it.
            folder = TestFolders.Create("automark-path");
            foreach (string file in new[] { "p/zz.txt", "p/a/yy.txt", "q/zz-copy.txt", "q/a/yy-copy.txt" })
                TestFolders.Write(folder, file, Path.GetFileName(file).Substring(0, 2));
            using (var dlg = new NoDupeMainDlg(new[] { folder }))
            {
                TestFolders.Search(dlg);
                AutoMark(dlg, null, Path.Combine(folder, "p"));
                Assert.Equal(new[] { "yy.txt", "zz.txt" }, Marked(dlg));
                AutoMark(dlg, null, Path.Combine(folder, "p"), Path.Combine(folder, "p", "a"));
                Assert.Equal(new[] { "zz.txt" }, Marked(dlg));
            }

            // Copies of one size differ only where music tags make them.
            folder = TestFolders.Create("automark-size");
            TestFolders.Write(folder, "small.mp3", TestFolders.Mp3("Title", 20));
            TestFolders.Write(folder, "large.mp3", TestFolders.Mp3("Title", 60));
            using (var dlg = new NoDupeMainDlg(new[] { folder }))
            {
                dlg.comboBoxSearchTypes.Text = "Music";
                TestFolders.Search(dlg);
                AutoMark(dlg, "radioButtonSmallest");
                Assert.Equal(new[] { "small.mp3" }, Marked(dlg));
                AutoMark(dlg, "radioButtonLargest");
                Assert.Equal(new[] { "large.mp3" }, Marked(dlg));
            }
        }

        [Fact]
        public void DeleteMarkedRemovesTheMarkedFilesAndOrphanedGroups()
        {
            string folder;
            using (NoDupeMainDlg dlg = SearchedWindow(out folder))
            {
                NoDupeMainDlg._options.DeleteEmptyDirectories = false;
                Row(dlg, "a2.txt").Checked = true;
                Row(dlg, "b2.txt").Checked = true;
                dlg.toolStripMenuItemDeleteMarked_Click(null, EventArgs.Empty);

                Assert.False(File.Exists(Path.Combine(folder, "sub", "a2.txt")));
                Assert.False(File.Exists(Path.Combine(folder, "b2.txt")));
                Assert.True(File.Exists(Path.Combine(folder, "a1.txt")));
                Assert.True(Directory.Exists(Path.Combine(folder, "sub")));
                // Each group is left with one row, which Remove orphaned items drops.
                Assert.Equal(0, dlg.listViewDuplicates.Items.Count);
            }
        }

        [Fact]
        public void DeleteMarkedLeavesShortcutOrLinkToTheKeptCopyAndRemovesEmptyFolder()
        {
            string folder;
            using (NoDupeMainDlg dlg = SearchedWindow(out folder))
            {
                NoDupeMainDlg._options.CreateShortcuts = true;
                NoDupeMainDlg._options.RemoveOrphanedItems = false;
                Row(dlg, "b2.txt").Checked = true;
                dlg.toolStripMenuItemDeleteMarked_Click(null, EventArgs.Empty);
                Assert.False(File.Exists(Path.Combine(folder, "b2.txt")));
                Assert.Contains("URL=" + new Uri(Path.Combine(folder, "b1.txt")).AbsoluteUri, File.ReadAllText(Path.Combine(folder, "b2.txt.desktop")));
                Assert.Equal(new[] { "b1.txt" }, dlg.listViewDuplicates.Items.Cast<ListViewItem>().Where(row => row.Text == Row(dlg, "b1.txt").Text).Select(row => row.SubItems[1].Text));

                NoDupeMainDlg._options.CreateShortcuts = false;
                NoDupeMainDlg._options.CreateLinks = true;
                Row(dlg, "a1.txt").Checked = true;
                dlg.toolStripMenuItemDeleteMarked_Click(null, EventArgs.Empty);
                var link = new FileInfo(Path.Combine(folder, "a1.txt"));
                Assert.True((link.Attributes & FileAttributes.ReparsePoint) != 0);
                Assert.Equal("aaaa", File.ReadAllText(link.FullName));

                NoDupeMainDlg._options.CreateLinks = false;
                NoDupeMainDlg._options.WarnIfEntireGroupSelected = false;
                File.Delete(link.FullName);
                Row(dlg, "a2.txt").Checked = true;
                dlg.toolStripMenuItemDeleteMarked_Click(null, EventArgs.Empty);
                Assert.False(Directory.Exists(Path.Combine(folder, "sub")));
            }
        }

        [Fact]
        public void ResultsAreSavedAsCsv()
        {
            string folder;
            using (NoDupeMainDlg dlg = SearchedWindow(out folder))
            {
                string csv = Path.Combine(folder, "results.csv");
                dlg.SaveResults(csv);
                string[] lines = File.ReadAllText(csv, Encoding.Unicode).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                Assert.Equal("\"Group\", \"Name\", \"Folder\", \"Size\", \"Modified\"", lines[0]);
                Assert.Equal(5, lines.Length);
                Assert.Contains(lines, line => line.StartsWith("\"" + Row(dlg, "a2.txt").Text + "\", \"a2.txt\", \"" + Path.Combine(folder, "sub") + "\", \"4\", "));
            }
        }

        [Fact]
        public void RowMenuPreviewsTextAndPictures()
        {
            string folder;
            using (NoDupeMainDlg dlg = SearchedWindow(out folder))
            {
                dlg.Show();
                Program.MainDlg = dlg;
                Row(dlg, "a1.txt").Selected = true;
                ContextMenuStrip menu = dlg.listViewDuplicates.ContextMenuStrip;
                // Mono sets the menu's source control when the list is right-clicked.
                typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { dlg.listViewDuplicates });
                menu.Show(dlg.listViewDuplicates, new Point(5, 5));
                Assert.Equal(new[] { "Preview File...", "", "Open File...", "Open Location...", "", "File Properties..." }, menu.Items.Cast<ToolStripItem>().Select(item => item.Text));
                menu.Items[0].PerformClick();
                Form preview = Application.OpenForms.Cast<Form>().Single(form => form.Text == Path.Combine(folder, "a1.txt"));
                Assert.Equal("aaaa", preview.Controls.OfType<TextBox>().Single().Text);
                preview.Close();

                string picture = Path.Combine(folder, "picture.png");
                using (var bitmap = new Bitmap(4, 3))
                    bitmap.Save(picture, ImageFormat.Png);
                using (Form form = dlg.PreviewFile(new NoDupeFile(new PriraRexControlLibrary.IO.FileInfo(picture))))
                    Assert.Equal(new Size(4, 3), form.Controls.OfType<PictureBox>().Single().Image.Size);
                Program.MainDlg = null;
            }
        }
    }
}
