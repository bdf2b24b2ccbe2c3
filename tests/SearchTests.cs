using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace NoDupe.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Each group as its names joined by spaces, in name order.
        /// </summary>
        static string[] Groups(NoDupeMainDlg dlg)
        {
            return dlg.listViewDuplicates.Items.Cast<ListViewItem>().GroupBy(row => row.Text)
                .Select(group => string.Join(" ", group.Select(row => row.SubItems[1].Text).OrderBy(name => name, StringComparer.Ordinal)))
                .OrderBy(group => group, StringComparer.Ordinal).ToArray();
        }

        static NoDupeMainDlg Window(string folder, Options.CompareWith routine = Options.CompareWith.Experimental)
        {
            Properties.Settings.Default.ComparisonRoutine = (uint)routine;
            try
            {
                return new NoDupeMainDlg(new[] { folder });
            }
            finally
            {
                Properties.Settings.Default.ComparisonRoutine = (uint)Options.CompareWith.Experimental;
            }
        }

        [Theory]
        [InlineData(Options.CompareWith.Classic)]
        [InlineData(Options.CompareWith.BitCompare)]
        [InlineData(Options.CompareWith.Experimental)]
        public void EachRoutineFindsExactlyTheDuplicateFiles(Options.CompareWith routine)
        {
            string folder = TestFolders.Create("search");
            TestFolders.Write(folder, "a1.txt", "aaaaaaaa-same");
            TestFolders.Write(folder, "sub/a2.txt", "aaaaaaaa-same");
            TestFolders.Write(folder, "b1.txt", "bbbbbbbb-same");
            TestFolders.Write(folder, "sub/deeper/b2.txt", "bbbbbbbb-same");
            TestFolders.Write(folder, "c.txt", "cccccccc-same");
            TestFolders.Write(folder, "d.txt", "only one of this size");

            using (NoDupeMainDlg dlg = Window(folder, routine))
            {
                TestFolders.Search(dlg);
                Assert.Equal(new[] { "a1.txt a2.txt", "b1.txt b2.txt" }, Groups(dlg));
                var row = dlg.listViewDuplicates.Items.Cast<ListViewItem>().First(item => item.SubItems[1].Text == "a2.txt");
                Assert.Equal(Path.Combine(folder, "sub"), row.SubItems[2].Text);
                Assert.Equal("13", row.SubItems[3].Text);
                Assert.IsType<NoDupeFile>(row.Tag);

                // A second search replaces the list.
                File.Delete(Path.Combine(folder, "b1.txt"));
                TestFolders.Search(dlg);
                Assert.Equal(new[] { "a1.txt a2.txt" }, Groups(dlg));
            }
        }

        [Fact]
        public void FolderTypeFindsFoldersWithTheSameFiles()
        {
            string folder = TestFolders.Create("folders");
            foreach (string copy in new[] { "x", "y/inner", "z" })
            {
                TestFolders.Write(folder, copy + "/one.txt", "first file");
                TestFolders.Write(folder, copy + "/two.txt", copy == "z" ? "other file" : "second one");
            }
            // The same contents under other names don't make a folder a copy.
            TestFolders.Write(folder, "w/uno.txt", "first file");
            TestFolders.Write(folder, "w/two.txt", "second one");

            using (NoDupeMainDlg dlg = Window(folder))
            {
                dlg.comboBoxSearchTypes.Text = "Folders";
                TestFolders.Search(dlg);
                Assert.Equal(new[] { "inner x" }, Groups(dlg));
                Assert.All(dlg.listViewDuplicates.Items.Cast<ListViewItem>(), row => Assert.IsType<NoDupeDir>(row.Tag));
            }
        }

        static byte[] Flac(byte streamInfoFill, int audio = 3)
        {
            var file = new List<byte>(Encoding.ASCII.GetBytes("fLaC"));
            // One metadata block, marked last by the high bit of its type byte, 34 bytes long.
            file.AddRange(new byte[] { 0x80, 0, 0, 34 });
            file.AddRange(Enumerable.Repeat(streamInfoFill, 34));
            file.AddRange(new byte[] { 0xFF, 0xF8 });
            file.AddRange(Enumerable.Range(0, 1000).Select(i => (byte)(i < 10 ? i : i * audio)));
            return file.ToArray();
        }

        [Fact]
        public void MusicTypeIgnoresTags()
        {
            string folder = TestFolders.Create("music");
            TestFolders.Write(folder, "song.mp3", TestFolders.Mp3("First title", 20));
            TestFolders.Write(folder, "copy.MP3", TestFolders.Mp3("Another title", 60));
            TestFolders.Write(folder, "track.flac", Flac(1));
            TestFolders.Write(folder, "retagged.flac", Flac(2));
            TestFolders.Write(folder, "other.flac", Flac(1, 5));

            using (NoDupeMainDlg dlg = Window(folder))
            {
                dlg.comboBoxSearchTypes.Text = "Music";
                TestFolders.Search(dlg);
                Assert.Equal(new[] { "copy.MP3 song.mp3", "retagged.flac track.flac" }, Groups(dlg));

                dlg.checkBoxIgnoreMusicTags.Checked = false;
                TestFolders.Search(dlg);
                Assert.Empty(Groups(dlg));
            }
        }

        [Fact]
        public void UnregisteredSearchStopsAtTheTrialLimit()
        {
            string folder = TestFolders.Create("trial");
            for (int i = 0; i < NoDupeMainDlg.TrialFileCount + 5; i++)
                TestFolders.Write(folder, i + ".txt", "x");

            using (NoDupeMainDlg dlg = Window(folder, Options.CompareWith.BitCompare))
            {
                TestFolders.Search(dlg);
                Assert.Equal(NoDupeMainDlg.TrialFileCount, dlg.listViewDuplicates.Items.Count);
            }
        }

        [Fact]
        public void CancelStopsTheSearch()
        {
            string folder = TestFolders.Create("cancel");
            for (int i = 0; i < 200; i++)
                TestFolders.Write(folder, i + ".txt", "x");

            using (NoDupeMainDlg dlg = Window(folder))
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                dlg.buttonSearch_Click(null, EventArgs.Empty);
                dlg.backgroundWorkerSearch.CancelAsync();
                TestFolders.WaitWhileBusy(dlg);
                Assert.Empty(Groups(dlg));
                Assert.Equal("The search was cancelled.", dlg.toolStripStatusLabel.Text);
            }
        }
    }
}
