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
            // Rows sharing the first column's text form one group, and the name column is sorted,
            // so the result doesn't depend on row order. For example, rows a2.txt and a1.txt of
            // one group give "a1.txt a2.txt".
            return dlg.listViewDuplicates.Items.Cast<ListViewItem>().GroupBy(row => row.Text)
                .Select(group => string.Join(" ", group.Select(row => row.SubItems[1].Text).OrderBy(name => name, StringComparer.Ordinal)))
                .OrderBy(group => group, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The setting holds routine only while the window is built. The finally block puts
        /// Experimental back even if construction throws, so later tests start from it.
        /// </summary>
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
            // Every file but d.txt is 13 bytes long. c.txt has no twin in content, so a routine
            // that grouped by size alone would list it.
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
                // The third column holds the containing folder, not the full path.
                Assert.Equal(Path.Combine(folder, "sub"), row.SubItems[2].Text);
                Assert.Equal("13", row.SubItems[3].Text);
                Assert.IsType<NoDupeFile>(row.Tag);

                // A second search replaces the list.
                File.Delete(Path.Combine(folder, "b1.txt"));
                // With b1.txt gone, b2.txt has no partner and its group must vanish rather than
                // linger from the first search.
                TestFolders.Search(dlg);
                Assert.Equal(new[] { "a1.txt a2.txt" }, Groups(dlg));
            }
        }

        [Fact]
        public void FolderTypeFindsFoldersWithTheSameFiles()
        {
            // x and y/inner hold the same names and contents. z differs in two.txt, so only the
            // first two match.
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
                // Groups list the folders' own names, so y/inner appears as "inner".
                Assert.Equal(new[] { "inner x" }, Groups(dlg));
                Assert.All(dlg.listViewDuplicates.Items.Cast<ListViewItem>(), row => Assert.IsType<NoDupeDir>(row.Tag));
            }
        }

        [Fact]
        public void SearchTakesExactlyTheTickedFolders()
        {
            string folder = TestFolders.Create("ticked");
            foreach (string file in new[] { "x.txt", "sub1/y.txt", "sub1/deep/w.txt", "sub2/z.txt" })
                TestFolders.Write(folder, file, "same");

            using (NoDupeMainDlg dlg = Window(folder))
            {
                // The selected node is the folder argument. After Expand its first child is sub1,
                // as children come in name order.
                TreeNode sub1 = dlg.treeViewFolders.SelectedNode;
                sub1.Expand();
                sub1 = sub1.Nodes[0];
                // Unticking sub1 drops y.txt, while ticking its child deep keeps w.txt in the
                // search.
                sub1.Checked = false;
                sub1.Expand();
                sub1.Nodes[0].Checked = true;
                TestFolders.Search(dlg);
                Assert.Equal(new[] { "w.txt x.txt z.txt" }, Groups(dlg));
            }
        }

        /// <summary>
        /// Files built with the same audio differ only in their metadata block. For example,
        /// Flac(1) and Flac(2) differ only in those 34 bytes.
        /// </summary>
        static byte[] Flac(byte streamInfoFill, int audio = 3)
        {
            var file = new List<byte>(Encoding.ASCII.GetBytes("fLaC"));
            // One metadata block, marked last by the high bit of its type byte, 34 bytes long.
            file.AddRange(new byte[] { 0x80, 0, 0, 34 });
            file.AddRange(Enumerable.Repeat(streamInfoFill, 34));
            file.AddRange(new byte[] { 0xFF, 0xF8 });
            // The first 10 audio bytes match for any multiplier. From there on they differ: byte
            // 10 is 30 with audio 3 and 50 with audio 5.
            file.AddRange(Enumerable.Range(0, 1000).Select(i => (byte)(i < 10 ? i : i * audio)));
            return file.ToArray();
        }

        [Fact]
        public void MusicTypeIgnoresTags()
        {
            string folder = TestFolders.Create("music");
            // Both MP3s carry the same audio, but their ID3v2 tags and titles differ. The
            // uppercase extension must still count as music.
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

                // With tags compared, no two files match, and the list is empty.
                dlg.checkBoxIgnoreMusicTags.Checked = false;
                TestFolders.Search(dlg);
                Assert.Empty(Groups(dlg));
            }
        }

        [Fact]
        public void UnregisteredSearchStopsAtTheTrialLimit()
        {
            string folder = TestFolders.Create("trial");
            // All files are equal, so without the limit every one of them would be listed.
            for (int i = 0; i < NoDupeMainDlg.TrialFileCount + 5; i++)
                TestFolders.Write(folder, i + ".txt", "x");

            using (NoDupeMainDlg dlg = Window(folder, Options.CompareWith.BitCompare))
            {
                TestFolders.Search(dlg);
                Assert.Equal(NoDupeMainDlg.TrialFileCount, dlg.listViewDuplicates.Items.Count);
            }
        }

        [Fact]
        public void BitMatchingComparesEachFileFromItsStart()
        {
            // b and c differ, though c's second chunk equals b's last: a row that read a file on
            // from where an earlier row left it matched them. c and its copy are the one group.
            const int chunk = 4096;
            string folder = TestFolders.Create("bitmatching");
            // Each file is three chunks of 4096 bytes, each chunk filled with one byte value.
            Func<byte, byte, byte, byte[]> file = (first, second, third) => new[] { first, second, third }.SelectMany(fill => Enumerable.Repeat(fill, chunk)).ToArray();
            TestFolders.Write(folder, "a.bin", file(0, 0, 1));
            TestFolders.Write(folder, "zz/b.bin", file(0, 0, 2));
            TestFolders.Write(folder, "zz/zzz/c.bin", file(0, 2, 0));
            TestFolders.Write(folder, "zz/zzz/zzzz/copy.bin", file(0, 2, 0));
            // More than 25 files, so each is read in chunks of 4 KB.
            for (byte i = 0; i < 24; i++)
                TestFolders.Write(folder, "zz/zzz/zzzz/other" + i + ".bin", file((byte)(i + 3), 0, 0));

            using (NoDupeMainDlg dlg = Window(folder))
            {
                TestFolders.Search(dlg);
                Assert.Equal(new[] { "c.bin copy.bin" }, Groups(dlg));
            }
        }

        [Fact]
        public void ModifiedColumnSortsByDate()
        {
            string folder = TestFolders.Create("sort");
            File.SetLastWriteTime(TestFolders.Write(folder, "new.txt", "same"), new DateTime(2026, 1, 15));
            File.SetLastWriteTime(TestFolders.Write(folder, "old.txt", "same"), new DateTime(2022, 2, 2));

            using (NoDupeMainDlg dlg = Window(folder))
            {
                dlg.Show();
                TestFolders.Search(dlg);
                // Column 4 is the modified date. The expected order is the reverse of name order,
                // so it comes from the dates alone.
                dlg.listViewDuplicates.OwnerDrawListView_ColumnHeaderClick(dlg.listViewDuplicates, new ColumnClickEventArgs(4));
                Assert.Equal(new[] { "old.txt", "new.txt" }, dlg.listViewDuplicates.Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text));
            }
        }

        [Theory]
        [InlineData(Options.CompareWith.Classic)]
        [InlineData(Options.CompareWith.BitCompare)]
        [InlineData(Options.CompareWith.Experimental)]
        public void CancelStopsTheSearchWhileTheLastFilesAreCompared(Options.CompareWith routine)
        {
            // One batch of files of one size, all different, which takes each routine a while.
            string folder = TestFolders.Create("cancel");
            // 600 files of 131076 bytes each, about 78 MB, all of one size and differing only in
            // their first 4 bytes.
            for (int i = 0; i < 600; i++)
                TestFolders.Write(folder, i + ".bin", BitConverter.GetBytes(i).Concat(new byte[131072]).ToArray());

            using (NoDupeMainDlg dlg = Window(folder, routine))
            {
                // The worker posts its progress and completion to this context, and DoEvents runs
                // them here.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                dlg.buttonSearch_Click(null, EventArgs.Empty);
                // Cancel is sent only once the comparing phase has begun. The loop also ends if
                // the search finishes first.
                while (dlg.backgroundWorkerSearch.IsBusy && !dlg.toolStripStatusLabel.Text.StartsWith("Comparing"))
                    Application.DoEvents();
                dlg.backgroundWorkerSearch.CancelAsync();
                var watch = System.Diagnostics.Stopwatch.StartNew();
                TestFolders.WaitWhileBusy(dlg);
                Assert.Equal("The search was cancelled.", dlg.toolStripStatusLabel.Text);
                // No further pair is opened and no further file hashed.
                Assert.InRange(watch.ElapsedMilliseconds, 0, 2000);
            }
            // The folder is deleted here because of its size.
            Directory.Delete(folder, true);
        }
    }
}
