/*
 * Lets the user tick folders in a folder tree that is filled as nodes open, pick or edit a search
 * type stored in the SearchTypes section of the executable's configuration, and then run a
 * duplicate search on a BackgroundWorker. buttonSearch_Click copies the ticked folders and the
 * type fields into a SearchArguments on the UI thread. DoWork then walks the folders breadth
 * first, building a NoDupeDir for each one. It either groups files by DataSize or groups folders
 * by a name-and-size key, and compares their contents with the routine chosen in the static
 * _options. The SearchResult comes back to RunWorkerCompleted, which fills the list with numbered
 * groups. Delete Marked and orphan removal later regroup the rows by that number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OTISSoftControlLibrary;
using PriraRexControlLibrary.IO;
using DirectoryInfo = PriraRexControlLibrary.IO.DirectoryInfo;

namespace NoDupe
{
    /// <summary>
    /// The main window: the folder tree, the search types, the search and its results.
    /// </summary>
    internal class NoDupeMainDlg : Form
    {
        /// <summary>
        /// Unregistered, a search stops after this many files.
        /// </summary>
        internal const long TrialFileCount = 1000;

        /// <summary>
        /// The options in force, read by the directory scan.
        /// </summary>
        internal static Options _options;

        /// <summary>
        /// Opened once in the constructor; SaveSearchTypes writes changes made through
        /// _searchTypesSection back to disk only through this object.
        /// </summary>
        Configuration _config;
        /// <summary>
        /// A live section of _config, so Add, Copy and Remove on its Types change what the next
        /// Save writes.
        /// </summary>
        SearchTypesConfigSection _searchTypesSection;

        /// <summary>
        /// Each folder in args is shown ticked in the tree.
        /// </summary>
        internal NoDupeMainDlg(string[] args)
        {
            LogError.Init();
            // Each run's log starts over with the program's name and version.
            var program = GetType().Assembly.GetName();
            LogError.Log(program.Name + " " + program.Version, true);
            // Must exist before FillTree and IsHiddenFolder run, because both read it; the static
            // compare methods on the worker thread read it too.
            _options = new Options();

            // Creates treeViewFolders and comboBoxSearchTypes, which FillTree and LoadSearchTypes
            // below need.
            InitializeComponent();

            FillTree();
            // Runs after the drive roots exist, so each argument folder can be found under its
            // drive; a folder whose drive isn't listed is silently skipped.
            foreach (string folder in args)
                ShowFolderTicked(folder);

            // With ConfigurationUserLevel.None this is the configuration file beside the
            // executable, not a per-user file.
            _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            _searchTypesSection = (SearchTypesConfigSection)_config.GetSection("SearchTypes");
            // Passing null selects the SystemDefault type; the selection raises
            // SelectedIndexChanged, which fills the fields.
            LoadSearchTypes(null);
        }

        /// <summary>
        /// Checks for a new version when the option is on and the last check is a week old.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The constructor may have selected the node of an argument folder; it can only be
            // scrolled into view once the window is shown.
            if (treeViewFolders.SelectedNode != null)
                treeViewFolders.SelectedNode.EnsureVisible();
            // Example: with the option on and the last check 8 days ago, 8 ≥ 7, so the check runs;
            // false is passed here, true from the menu item.
            if (_options.CheckForNewVersion && DateTime.Now - Properties.Settings.Default.LastVersionCheck >= TimeSpan.FromDays(7))
                CheckForNewVersion.DoCheck(false);
        }

        #region Folder tree

        /// <summary>
        /// Drives are the roots; network drives only with Show network devices.
        /// </summary>
        void FillTree()
        {
            // Stops the tree repainting once per drive added; EndUpdate below draws it once.
            treeViewFolders.BeginUpdate();
            // Refilling drops all expanded folders and ticks, which is why Options refills only
            // when asked.
            treeViewFolders.Nodes.Clear();
            // A drive that isn't ready is left out; a network drive appears only with
            // ShowNetworkDevices on.
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(drive => drive.IsReady && (drive.DriveType != DriveType.Network || _options.ShowNetworkDevices)))
                AddFolderNode(treeViewFolders.Nodes, drive.Name, drive.Name);
            treeViewFolders.EndUpdate();
        }

        /// <summary>
        /// A folder node's Tag is its path. It gets an empty child, so it can be expanded before
        /// its folders are read.
        /// </summary>
        static TreeNode AddFolderNode(TreeNodeCollection nodes, string text, string path)
        {
            // The path is both the node's key and its Tag; the shown text is the drive or folder
            // name.
            TreeNode node = nodes.Add(path, text);
            node.Tag = path;
            // The placeholder has no Tag; ChildrenLoaded and TickedFolders tell it from a real
            // folder by that null Tag.
            node.Nodes.Add("");
            return node;
        }

        /// <summary>
        /// True once the empty child has given way to the folder's own folders.
        /// </summary>
        static bool ChildrenLoaded(TreeNode node)
        {
            // Example: one child with a null Tag means not loaded; after loading, a folder with
            // one subfolder has one child with a Tag, and a folder with none has zero children,
            // and both count as loaded.
            return node.Nodes.Count != 1 || node.Nodes[0].Tag != null;
        }

        /// <summary>
        /// Replaces the empty child with the folder's own folders, leaving out those the Hide
        /// options hide. A child of a ticked folder is ticked.
        /// </summary>
        void LoadChildren(TreeNode node)
        {
            // Guards against reading the folder again on every expand.
            if (ChildrenLoaded(node))
                return;

            // Clearing before the read means a folder that can't be read ends with no children and
            // counts as loaded, so it isn't retried.
            node.Nodes.Clear();
            try
            {
                // Sorted by name ignoring case, so the order doesn't depend on the file system;
                // each child copies its parent's tick.
                foreach (DirectoryInfo dir in new DirectoryInfo((string)node.Tag).GetDirectories().Where(dir => !IsHiddenFolder(dir)).OrderBy(dir => dir.Name, StringComparer.OrdinalIgnoreCase))
                    AddFolderNode(node.Nodes, dir.Name, dir.FullName).Checked = node.Checked;
            }
            catch (UnauthorizedAccessException ex)
            {
                // An unreadable folder is logged and shown empty instead of stopping the expand.
                LogError.Log(ex);
            }
            catch (IOException ex)
            {
                LogError.Log(ex);
            }
        }

        /// <summary>
        /// True for a folder that the Hide System, Windows or Hidden options leave out of the tree
        /// and the search.
        /// </summary>
        static bool IsHiddenFolder(DirectoryInfo dir)
        {
            FileAttributes attributes = dir.Attributes;
            // When no Windows path comes back, its Length is 0 and the Windows test below is
            // skipped.
            string windowsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            // Each test counts only with its option on; the Windows test matches only the folder
            // with exactly that path, ignoring case.
            return (_options.HideSystemFolders && (attributes & FileAttributes.System) != 0) ||
                   (_options.HideHiddenFolders && (attributes & FileAttributes.Hidden) != 0) ||
                   (_options.HideWindowsFolders && windowsFolder.Length > 0 && string.Equals(dir.FullName, windowsFolder, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Opens the tree down to folder and ticks it.
        /// </summary>
        void ShowFolderTicked(string folder)
        {
            // Makes a relative argument absolute against the current directory, so it can be
            // matched against the drive roots.
            string path = Path.GetFullPath(folder);
            // Folder names are compared as the file system does: ignoring case on Windows only.
            StringComparison comparison = Environment.OSVersion.Platform == PlatformID.Unix ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // Takes the longest root Tag the path starts with, e.g. "C:\" for "C:\Data\Photos"; if
            // no root matches, nothing is ticked.
            TreeNode node = treeViewFolders.Nodes.Cast<TreeNode>()
                .Where(root => path.StartsWith((string)root.Tag, comparison))
                .OrderByDescending(root => ((string)root.Tag).Length).FirstOrDefault();
            if (node == null)
                return;

            // The rest after the root is split on both separators with empty parts dropped, so
            // "C:\Data\\Photos\" yields "Data" then "Photos".
            foreach (string part in path.Substring(((string)node.Tag).Length).Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Children are loaded before expanding, so the lookup below sees real folders and
                // not the placeholder.
                LoadChildren(node);
                node.Expand();
                // Matches on the shown text, which AddFolderNode sets to the folder's own name.
                node = node.Nodes.Cast<TreeNode>().FirstOrDefault(child => string.Equals(child.Text, part, comparison));
                if (node == null)
                {
                    LogError.Log("Folder not shown in the tree: " + path);
                    return;
                }
            }
            // Only the last folder of the path is ticked; the nodes above it are merely expanded.
            node.Checked = true;
            treeViewFolders.SelectedNode = node;
        }

        void treeViewFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Folders are read only when a node first opens, so startup reads only the drive list.
            LoadChildren(e.Node);
        }

        #endregion Folder tree

        #region Search types

        /// <summary>
        /// Lists the config's search types and chooses selectName, or the SystemDefault.
        /// </summary>
        void LoadSearchTypes(string selectName)
        {
            // Rebuilt after each save, so the combo shows what the config now holds.
            comboBoxSearchTypes.Items.Clear();
            foreach (TypeElement element in _searchTypesSection.Types)
            {
                var searchType = new SearchType(element);
                comboBoxSearchTypes.Items.Add(searchType);
                // If several types match, the last one stays selected, since each match reassigns
                // SelectedItem; if none matches, nothing is selected.
                if (selectName == null ? searchType.SystemDefault : searchType.Name == selectName)
                    comboBoxSearchTypes.SelectedItem = searchType;
            }
        }

        void comboBoxSearchTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null when nothing is selected, e.g. right after Items.Clear in LoadSearchTypes.
            var searchType = comboBoxSearchTypes.SelectedItem as SearchType;
            if (searchType == null)
                return;

            // Joined with commas, which is the text SearchTypeFromFields stores back when saving.
            textBoxExtensions.Text = string.Join(",", searchType.Extensions);
            textBoxMinimumSize.Text = searchType.MinimumFileSize.ToString();
            textBoxMaximumSize.Text = searchType.MaximumFileSize.ToString();
            checkBoxIgnoreMusicTags.Checked = searchType.IgnoreMusicTags;
            checkBoxMatchDirectories.Checked = searchType.MatchDirectories;
            // The built-in types can't be changed.
            buttonSaveType.Enabled = !searchType.SystemType;
            buttonDeleteType.Enabled = !searchType.SystemType;
        }

        /// <summary>
        /// The search type as the fields show it.
        /// </summary>
        TypeElement SearchTypeFromFields(string name)
        {
            long minimumSize;
            long maximumSize;
            // TryParse leaves 0 when it fails, so an empty box gives a size of 0.
            long.TryParse(textBoxMinimumSize.Text, out minimumSize);
            long.TryParse(textBoxMaximumSize.Text, out maximumSize);
            // The extensions go in as the raw text typed, commas included.
            return new TypeElement
            {
                Name = name,
                Extensions = textBoxExtensions.Text,
                IgnoreMusicTags = checkBoxIgnoreMusicTags.Checked,
                MatchDirectories = checkBoxMatchDirectories.Checked,
                MinimumFileSize = minimumSize,
                MaximumFileSize = maximumSize
            };
        }

        /// <summary>
        /// Adds the fields as a new search type named name, and saves the config.
        /// </summary>
        internal void AddSearchType(string name)
        {
            // If the collection refuses the new element, the message is shown and nothing is
            // saved.
            try
            {
                _searchTypesSection.Types.Add(SearchTypeFromFields(name));
            }
            catch (ConfigurationErrorsException ex)
            {
                LogError.Log(ex);
                MessageBox.Show(ex.Message);
                return;
            }
            // Saves, then reloads with the new name selected.
            SaveSearchTypes(name);
        }

        void SaveSearchTypes(string selectName)
        {
            // Modified mode writes only the sections that changed.
            _config.Save(ConfigurationSaveMode.Modified);
            // Rebuilds the SearchType items from the saved elements, so the combo matches the
            // file.
            LoadSearchTypes(selectName);
        }

        void buttonNewType_Click(object sender, EventArgs e)
        {
            string name = "";
            // Cancel, or a blank or whitespace-only name, adds nothing.
            if (InputBox.Show("New Search Type", "Name of the new search type:", ref name) == DialogResult.OK && !string.IsNullOrWhiteSpace(name))
                AddSearchType(name);
        }

        internal void buttonSaveType_Click(object sender, EventArgs e)
        {
            var searchType = comboBoxSearchTypes.SelectedItem as SearchType;
            // Repeats the disabled-button rule, because this handler is internal and can be called
            // directly.
            if (searchType == null || searchType.SystemType)
                return;

            // Looked up by name and overwritten in place, so the type keeps its position in the
            // section.
            _searchTypesSection.Types[searchType.Name].Copy(SearchTypeFromFields(searchType.Name));
            SaveSearchTypes(searchType.Name);
        }

        internal void buttonDeleteType_Click(object sender, EventArgs e)
        {
            var searchType = comboBoxSearchTypes.SelectedItem as SearchType;
            if (searchType == null || searchType.SystemType)
                return;

            _searchTypesSection.Types.Remove(searchType.Name);
            // Null reselects the default, since the removed type can no longer be chosen.
            SaveSearchTypes(null);
        }

        void textBoxSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            OptionsDlg.VerifyKeyPressIsNumber(e);
        }

        #endregion Search types

        #region Search

        /// <summary>
        /// What a search runs on, read from the window before it starts.
        /// </summary>
        class SearchArguments
        {
            /// <summary>
            /// The path of each ticked folder; these are the folders the walk starts from.
            /// </summary>
            internal List<string> Folders;
            /// <summary>
            /// The ticked folders whose folders the tree shows: their own files are taken, and the
            /// tree tells which of their folders are searched.
            /// </summary>
            internal HashSet<string> OwnFilesOnly;
            internal SearchType SearchType;
        }

        class SearchResult
        {
            /// <summary>
            /// Each inner list is one set of equal files or folders, with at least two members.
            /// </summary>
            internal List<List<INoDupeFileDirInterface>> Groups;
            /// <summary>
            /// The sum of TotalFileCount over every folder scanned.
            /// </summary>
            internal long FileCount;
        }

        /// <summary>
        /// The ticked folders at any depth of the tree.
        /// </summary>
        static IEnumerable<TreeNode> TickedFolders(TreeNodeCollection nodes)
        {
            // Visits every level, including below ticked nodes, so a ticked C:\Data under a ticked
            // C:\ yields both.
            foreach (TreeNode node in nodes)
            {
                // Skips the placeholder child, whose Tag is null.
                if (node.Tag == null)
                    continue;
                if (node.Checked)
                    yield return node;
                foreach (TreeNode folder in TickedFolders(node.Nodes))
                    yield return folder;
            }
        }

        internal void buttonSearch_Click(object sender, EventArgs e)
        {
            // Read on the UI thread, because the worker must not touch controls.
            List<TreeNode> ticked = TickedFolders(treeViewFolders.Nodes).ToList();
            var arguments = new SearchArguments
            {
                Folders = ticked.Select(node => (string)node.Tag).ToList(),
                OwnFilesOnly = new HashSet<string>(ticked.Where(ChildrenLoaded).Select(node => (string)node.Tag)),
                SearchType = new SearchType(SearchTypeFromFields(comboBoxSearchTypes.Text))
            };
            if (!arguments.Folders.Any())
            {
                MessageBox.Show("Tick the folders to search in the tree.");
                return;
            }
            // Disabled while the worker runs, since RunWorkerAsync throws when the worker is busy.
            buttonSearch.Enabled = false;
            buttonCancel.Enabled = true;
            backgroundWorkerSearch.RunWorkerAsync(arguments);
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            // Only sets CancellationPending; the scan and the compare loops check it and set
            // e.Cancel.
            backgroundWorkerSearch.CancelAsync();
        }

        /// <summary>
        /// Every ticked folder and the folders below it become NoDupeDirs holding the files that
        /// fit the search type; then the duplicates among them are found.
        /// </summary>
        void backgroundWorkerSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; it reads only the arguments and _options, and reports
            // through ReportProgress.
            var worker = (BackgroundWorker)sender;
            var arguments = (SearchArguments)e.Argument;
            // The type holds the extensions as written in the config, without their dot.
            var extensions = new HashSet<string>(arguments.SearchType.Extensions.Select(extension => "." + extension), StringComparer.OrdinalIgnoreCase);
            var dirs = new List<NoDupeDir>();
            long fileCount = 0;
            // A queue gives a breadth-first walk: all start folders first, then their subfolders
            // in the order found.
            var folders = new Queue<DirectoryInfo>(arguments.Folders.Select(folder => new DirectoryInfo(folder)));
            while (folders.Count > 0)
            {
                DirectoryInfo dir = folders.Dequeue();
                // The percentage stays 0 while scanning; only the label text changes.
                worker.ReportProgress(0, "Searching " + dir.FullName);
                var noDupeDir = new NoDupeDir(dir);
                // The running fileCount, the worker and e go with each folder; e.Cancel is checked
                // right after.
                noDupeDir.EnumerateFilesInDirectory(arguments.SearchType, extensions, arguments.SearchType.IgnoreMusicTags, _options.DetailedLogging, fileCount, worker, e);
                // Leaves Result unset; the completed handler then sees Cancelled.
                if (e.Cancel)
                    return;
                // Added after the folder is scanned, so the next folder receives the larger total.
                fileCount += noDupeDir.TotalFileCount();
                dirs.Add(noDupeDir);
                // The folder was already added to dirs, so its files count even if its subfolders
                // can't be read.
                try
                {
                    // Links are not followed, so a link to a folder above can't make the search
                    // go round for ever. Where the tree shows a folder's folders, it tells which
                    // of them are searched.
                    if (!arguments.OwnFilesOnly.Contains(dir.FullName))
                        foreach (DirectoryInfo child in dir.GetDirectories().Where(child => (child.Attributes & FileAttributes.ReparsePoint) == 0 && !IsHiddenFolder(child)))
                            folders.Enqueue(child);
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Logged, and the walk goes on with the folders still queued.
                    LogError.Log(ex);
                }
                catch (IOException ex)
                {
                    LogError.Log(ex);
                }
            }

            // Folder matching and file matching are exclusive; MatchDirectories picks one.
            List<List<INoDupeFileDirInterface>> groups = arguments.SearchType.MatchDirectories ? FindDuplicateFolders(dirs, worker, e) : FindDuplicateFiles(dirs, worker, e);
            // The matchers set e.Cancel on a cancel, in which case Result stays unset.
            if (!e.Cancel)
                e.Result = new SearchResult { Groups = groups, FileCount = fileCount };
        }

        /// <summary>
        /// Files of equal DataSize are compared with the routine chosen in the Options.
        /// </summary>
        static List<List<INoDupeFileDirInterface>> FindDuplicateFiles(List<NoDupeDir> dirs, BackgroundWorker worker, DoWorkEventArgs e)
        {
            var groups = new List<List<INoDupeFileDirInterface>>();
            // Merges every folder's size table by key. Example: three 1,024-byte files in two
            // folders form one list of 3, while a size held by a single file is dropped because it
            // can't have a duplicate.
            List<List<NoDupeFile>> sameSizes = dirs.Where(dir => dir.AllFilesBySize != null).SelectMany(dir => dir.AllFilesBySize)
                .GroupBy(size => size.Key, size => size.Value).Select(size => size.SelectMany(files => files).ToList())
                .Where(files => files.Count > 1).ToList();
            for (int i = 0; i < sameSizes.Count; i++)
            {
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return null;
                }
                // Example: i = 5 of 20 lists gives 25%; the size shown is the first file's, since
                // all in the list share it.
                worker.ReportProgress(100 * i / sameSizes.Count, string.Format("Comparing {0} files of {1:N0} bytes", sameSizes[i].Count, sameSizes[i][0].DataSize));
                // Only groups of two or more are kept, cast to the interface the result list uses.
                groups.AddRange(CompareFiles(sameSizes[i], worker, e).Where(group => group.Count > 1).Select(group => group.Cast<INoDupeFileDirInterface>().ToList()));
                // Catches a cancel requested during the comparison; returning null then drops all
                // groups found so far.
                e.Cancel |= worker.CancellationPending;
                if (e.Cancel)
                    return null;
            }
            return groups;
        }

        static IEnumerable<List<NoDupeFile>> CompareFiles(List<NoDupeFile> files, BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Any value other than Classic and BitCompare uses bit matching.
            switch ((Options.CompareWith)_options.ComparisonRoutine)
            {
                case Options.CompareWith.Classic:
                    // Pairwise comparison of content: n files that all differ cost n(n-1)/2
                    // comparisons.
                    return GroupEqual(files, (file1, file2) => AreFilesEqual(file1, file2, worker, e));
                case Options.CompareWith.BitCompare:
                    // TakeWhile stops taking files once cancel is requested; files whose hash
                    // can't be got (null) are dropped, and GetHashValue runs before HashValue is
                    // read.
                    return files.TakeWhile(file => !worker.CancellationPending).Where(file => file.GetHashValue() != null).GroupBy(file => file.HashValue).Select(group => group.ToList());
                default:
                    return CompareWithBitMatching(files, worker, e);
            }
        }

        /// <summary>
        /// Puts each item in the first group whose first item it equals, or in a new group.
        /// </summary>
        static List<List<T>> GroupEqual<T>(IEnumerable<T> items, Func<T, T, bool> areEqual)
        {
            var groups = new List<List<T>>();
            foreach (T item in items)
            {
                // Example: for A, B, C where A equals C, A starts group 1, B starts group 2, and C
                // joins group 1; only each group's first item is compared.
                List<T> group = groups.FirstOrDefault(candidate => areEqual(candidate[0], item));
                if (group != null)
                    group.Add(item);
                else
                    groups.Add(new List<T> { item });
            }
            return groups;
        }

        static bool AreFilesEqual(NoDupeFile file1, NoDupeFile file2, BackgroundWorker worker, DoWorkEventArgs e)
        {
            // A cancelled pair returns false, counting as unequal; the callers then check
            // e.Cancel.
            e.Cancel |= worker.CancellationPending;
            if (e.Cancel)
                return false;
            // Each stream covers only StartPos to EndPos of its file, and both are closed by the
            // using blocks.
            using (var stream1 = new PartialFileStream(file1.FullName, file1.StartPos, file1.EndPos))
            using (var stream2 = new PartialFileStream(file2.FullName, file2.StartPos, file2.EndPos))
                return stream1.Stream != null && stream2.Stream != null &&
                       NoDupeFile.AreStreamContentsEqual(stream1, stream2, file1.DataSize, worker, e);
        }

        /// <summary>
        /// Compares all the files at once: bit j of row i says files i and j may still be equal.
        /// Each row left with a bit set is a group.
        /// </summary>
        static IEnumerable<List<NoDupeFile>> CompareWithBitMatching(List<NoDupeFile> files, BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Example with three files: the rows start as 011, 101 and 110.
            var matchingFiles = new BitArray[files.Count];
            var streams = new PartialFileStream[files.Count];
            for (int i = 0; i < files.Count; i++)
            {
                // Clearing its own bit keeps a file from matching itself, so a row with any bit
                // left means at least one other file.
                matchingFiles[i] = new BitArray(files.Count, true) { [i] = false };
                // All streams are opened before comparing and are closed in the finally block even
                // if the comparison throws.
                streams[i] = new PartialFileStream(files[i].FullName, files[i].StartPos, files[i].EndPos);
            }
            try
            {
                // Unopened streams are passed as null, and the first file's DataSize is used
                // because all files share it.
                NoDupeFile.CompareStreamContents(matchingFiles, streams.Select(stream => stream.Stream != null ? stream : null).ToArray(), files[0].DataSize, worker, e);
            }
            finally
            {
                foreach (PartialFileStream stream in streams)
                    stream.Close();
            }
            var groups = new List<List<NoDupeFile>>();
            for (int i = 0; i < files.Count; i++)
            {
                // Example: with files 0 and 2 equal, row 0 ends as 001 and gives the group of file
                // 0 and file 2.
                if (matchingFiles[i].Cast<bool>().Contains(true))
                    groups.Add(new[] { files[i] }.Concat(files.Where((file, j) => matchingFiles[i][j])).ToList());
            }
            return groups;
        }

        /// <summary>
        /// Folders holding files of the same names and contents form the groups.
        /// </summary>
        static List<List<INoDupeFileDirInterface>> FindDuplicateFolders(List<NoDupeDir> dirs, BackgroundWorker worker, DoWorkEventArgs e)
        {
            // A folder's key is its sorted "name:size" list, e.g. "a.txt:5|b.txt:10" whatever the
            // file order. Folders with no files are skipped, and keys held by a single folder are
            // dropped.
            var groups = new List<List<INoDupeFileDirInterface>>();
            // Only folders with the same names and sizes can be the same.
            foreach (List<NoDupeDir> sameNames in dirs.Where(dir => dir.TotalFileCount() > 0)
                .GroupBy(dir => string.Join("|", dir.AllFiles.Select(file => file.mFile.Name + ":" + file.DataSize).OrderBy(name => name, StringComparer.Ordinal)))
                .Select(group => group.ToList()).Where(group => group.Count > 1))
            {
                // The percentage stays 0 during folder matching.
                worker.ReportProgress(0, "Comparing folders like " + sameNames[0].FullName);
                // Two folders are equal when each file of the first equals the same-named file of
                // the second; All stops at the first unequal file.
                groups.AddRange(GroupEqual(sameNames, (dir1, dir2) => dir1.AllFiles.All(file => AreFilesEqual(file, dir2.AllFiles.First(other => other.mFile.Name == file.mFile.Name), worker, e)))
                    .Where(group => group.Count > 1).Select(group => group.Cast<INoDupeFileDirInterface>().ToList()));
                // AreFilesEqual sets e.Cancel when a cancel is pending.
                if (e.Cancel)
                    return null;
            }
            return groups;
        }

        void backgroundWorkerSearch_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread with the 0–100 value given to ReportProgress.
            toolStripProgressBar.Value = e.ProgressPercentage;
            // Each ReportProgress call here passes a string as its state.
            toolStripStatusLabel.Text = (string)e.UserState;
        }

        void backgroundWorkerSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The buttons are reset first, so the window is usable however the search ended.
            buttonSearch.Enabled = true;
            buttonCancel.Enabled = false;
            toolStripProgressBar.Value = 0;
            // Error is checked first, because reading e.Result after a DoWork exception would
            // rethrow it.
            if (e.Error != null)
            {
                LogError.Log(e.Error);
                toolStripStatusLabel.Text = "The search failed: " + e.Error.Message;
                return;
            }
            // Set when DoWork returned with e.Cancel true.
            if (e.Cancelled)
            {
                toolStripStatusLabel.Text = "The search was cancelled.";
                return;
            }

            var result = (SearchResult)e.Result;
            ShowResults(result.Groups);
            toolStripStatusLabel.Text = string.Format("{0} groups of duplicates in {1} files.", result.Groups.Count, result.FileCount);
            // Example: unregistered with FileCount 1,000, the trial notice is added.
            if (!_options.IsRegistered && result.FileCount >= TrialFileCount)
                toolStripStatusLabel.Text += string.Format(" Unregistered, the search stops at {0} files.", TrialFileCount);
        }

        /// <summary>
        /// Fills the list with the groups, numbered from 1, in place of what it held.
        /// </summary>
        void ShowResults(List<List<INoDupeFileDirInterface>> groups)
        {
            // All rows are built first and then added in one AddRange between BeginUpdate and
            // EndUpdate.
            var rows = new List<OwnerDrawListViewItem>();
            for (int group = 0; group < groups.Count; group++)
            {
                foreach (INoDupeFileDirInterface item in groups[group])
                {
                    var file = item as NoDupeFile;
                    // The Group text, numbered from 1, is what Delete Marked and orphan removal
                    // group rows by; Tag holds the file or folder.
                    var row = new OwnerDrawListViewItem { Text = (group + 1).ToString(), Tag = item };
                    // A NoDupeFile shows its file name; any other item is cast to NoDupeDir.
                    row.SubItems.Add(file != null ? file.mFile.Name : ((NoDupeDir)item).DiDir.Name);
                    // Files show DirectoryNameClean; folders show the interface's DirectoryName.
                    row.SubItems.Add(file != null ? file.DirectoryNameClean : item.DirectoryName);
                    row.SubItems.Add(item.Length.ToString());
                    // Written so that the column's text order is the date order.
                    row.SubItems.Add(item.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    rows.Add(row);
                }
            }
            listViewDuplicates.BeginUpdate();
            listViewDuplicates.Items.Clear();
            listViewDuplicates.Items.AddRange(rows.ToArray());
            listViewDuplicates.EndUpdate();
            listViewDuplicates.PaintAllRows();
        }

        #endregion Search

        #region Results

        /// <summary>
        /// Shows how many rows are marked and their size in the status strip.
        /// </summary>
        internal void UpdateSelectionDetails()
        {
            // Only rows whose Tag is an INoDupeFileDirInterface are counted.
            var marked = listViewDuplicates.CheckedItems.Cast<ListViewItem>().Select(item => item.Tag).OfType<INoDupeFileDirInterface>().ToList();
            // Example: two marked 1,500-byte files show "2 marked, 3,000 bytes".
            toolStripStatusLabel.Text = string.Format("{0} marked, {1:N0} bytes", marked.Count, marked.Sum(item => item.Length));
        }

        /// <summary>
        /// Logs each row of the comparison matrix as 0s and 1s, with Detailed logging on.
        /// </summary>
        internal static void DisplayBitArray(BitArray[] bitArrays)
        {
            // The null check lets this be called before the constructor creates _options.
            if (_options == null || !_options.DetailedLogging)
                return;
            foreach (BitArray row in bitArrays)
                LogError.Log(string.Concat(row.Cast<bool>().Select(bit => bit ? '1' : '0')));
        }

        /// <summary>
        /// Shows the file in a window of its own: a picture when it is one, else the text of its
        /// first 4 KB.
        /// </summary>
        internal Form PreviewFile(NoDupeFile file)
        {
            var preview = new Form { Text = file.FullName, Size = new Size(640, 480) };
            Control view;
            try
            {
                // Image.FromFile keeps the file open until the image is disposed, so it is
                // disposed when the window closes.
                var picture = new PictureBox { Image = Image.FromFile(file.FullName), SizeMode = PictureBoxSizeMode.Zoom };
                preview.FormClosed += (sender, e) => picture.Image.Dispose();
                view = picture;
            }
            catch (Exception ex) when (ex is OutOfMemoryException || ex is ArgumentException)
            {
                // Image.FromFile throws these for a file that is not a picture.
                var buffer = new byte[4096];
                int count;
                // A single Read may return fewer than 4,096 bytes, so count is used when decoding.
                using (FileStream stream = file.mFile.OpenRead())
                    count = stream.Read(buffer, 0, buffer.Length);
                // NUL characters, common in binary files, become spaces so they can't end the
                // shown text early.
                view = new TextBox
                {
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Both,
                    Text = Encoding.Default.GetString(buffer, 0, count).Replace('\0', ' ')
                };
            }
            view.Dock = DockStyle.Fill;
            preview.Controls.Add(view);
            // Modeless and owned by this window; returned so the caller can close it.
            preview.Show(this);
            return preview;
        }

        #endregion Results

        #region Marking and deleting

        void listViewDuplicates_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The list sets IgnoreMessages while it changes ticks itself, so those changes don't
            // update the status.
            if (!listViewDuplicates.IgnoreMessages)
                UpdateSelectionDetails();
        }

        void listViewDuplicates_MouseUp(object sender, MouseEventArgs e)
        {
            // The list puts back ticks that a click changed by mistake, ignoring their messages.
            UpdateSelectionDetails();
        }

        void toolStripMenuItemAutoMark_Click(object sender, EventArgs e)
        {
            // The dialog receives the list and this window, and is disposed once it closes.
            using (var dlg = new AutoMarkDlg(listViewDuplicates, this))
                dlg.ShowDialog(this);
        }

        static bool Confirm(string question)
        {
            return MessageBox.Show(question, "Delete Marked", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>
        /// Deletes each marked row's file or folder, leaving a shortcut or a link to the group's
        /// first unmarked copy when the Options say so, and drops the deleted rows.
        /// </summary>
        internal void toolStripMenuItemDeleteMarked_Click(object sender, EventArgs e)
        {
            // Taken as a copy, so rows removed in the loop below don't disturb the enumeration.
            List<OwnerDrawListViewItem> rows = listViewDuplicates.Items.Cast<OwnerDrawListViewItem>().ToList();
            List<OwnerDrawListViewItem> marked = rows.Where(row => row.Checked).ToList();
            if (marked.Count == 0)
            {
                MessageBox.Show("No items are marked.", "Delete Marked");
                return;
            }
            // Rows are grouped by their Group text; asked only with the option on and only when
            // some group has every row marked.
            if (_options.WarnIfEntireGroupSelected && rows.GroupBy(row => row.Text).Any(group => group.All(row => row.Checked)) &&
                !Confirm("Every item of a group is marked, so none of its copies will be kept. Delete them anyway?"))
                return;
            // Example: with WarnDeletingSize 10, the limit is 10 × 1024 × 1024 = 10,485,760 bytes;
            // going over it or over WarnDeletingFiles items asks first.
            long markedSize = marked.Sum(row => ((INoDupeFileDirInterface)row.Tag).Length);
            if ((marked.Count > _options.WarnDeletingFiles || markedSize > _options.WarnDeletingSize * 1024 * 1024) &&
                !Confirm(string.Format("Delete {0} items of {1:N0} bytes?", marked.Count, markedSize)))
                return;

            // The copy each group keeps: its first unmarked row.
            Dictionary<string, INoDupeFileDirInterface> keptCopies = rows.Where(row => !row.Checked).GroupBy(row => row.Text)
                .ToDictionary(group => group.Key, group => (INoDupeFileDirInterface)group.First().Tag);
            var errors = new List<string>();
            foreach (OwnerDrawListViewItem row in marked)
            {
                var item = (INoDupeFileDirInterface)row.Tag;
                INoDupeFileDirInterface kept;
                // A group with every row marked has no entry, so kept stays null and no shortcut
                // or link is made.
                keptCopies.TryGetValue(row.Text, out kept);
                bool cancelled;
                string error;
                // A shortcut target is passed only with CreateShortcuts and a kept copy; false
                // asks for a full delete, not an empty-folders-only one.
                item.Delete(_options.PermanentlyDeleteFiles, false, _options.CreateShortcuts && kept != null ? kept.FullName : null, out cancelled, out error);
                // A cancel stops the loop, and the rows not yet reached stay in the list.
                if (cancelled)
                    break;
                if (error != null)
                {
                    errors.Add(item.FullName + ": " + error);
                    // A failed row stays in the list and its error is shown at the end.
                    continue;
                }
                // A link is made only once the item is gone, as a folder link for a NoDupeDir.
                if (_options.CreateLinks && kept != null && !item.Exists && !NativeMethods.CreateSymbolicLink(item.FullName, kept.FullName, item is NoDupeDir))
                    errors.Add(item.FullName + ": the symbolic link could not be made");
                if (_options.DeleteEmptyDirectories)
                    new NoDupeDir(new DirectoryInfo(Path.GetDirectoryName(item.FullName))).Delete(_options.PermanentlyDeleteFiles, true, null, out cancelled, out error);
                // A row is removed only after its item was deleted without error.
                listViewDuplicates.Items.Remove(row);
            }

            if (_options.RemoveOrphanedItems)
            {
                // A group left with one row has nothing to compare against; ToList finishes the
                // grouping before rows are removed.
                foreach (var group in listViewDuplicates.Items.Cast<OwnerDrawListViewItem>().GroupBy(row => row.Text).Where(group => group.Count() == 1).ToList())
                    listViewDuplicates.Items.Remove(group.Single());
            }
            listViewDuplicates.PaintAllRows();
            UpdateSelectionDetails();
            if (errors.Any())
                MessageBox.Show(string.Join(Environment.NewLine, errors), "Delete Marked");
        }

        void toolStripMenuItemSaveResults_Click(object sender, EventArgs e)
        {
            // DefaultExt adds ".csv" when the name typed has no extension.
            using (var dialog = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*", DefaultExt = "csv" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveResults(dialog.FileName);
            }
        }

        internal void SaveResults(string fileName)
        {
            // FileMode.Create overwrites an existing file.
            using (var stream = new FileStream(fileName, FileMode.Create))
                listViewDuplicates.SaveToCSV(stream);
        }

        #endregion Marking and deleting

        /// <summary>
        /// Opens the Options dialog on the options in force; the tree is drawn again when the
        /// dialog asks for it.
        /// </summary>
        internal void toolStripMenuItemOptions_Click(object sender, EventArgs e)
        {
            using (var dlg = new OptionsDlg())
            {
                dlg.SetOptions(_options);
                dlg.ShowDialog(this);
                // Refilled only on request, because FillTree drops expanded folders and ticks.
                if (dlg.WantRedrawTree)
                    FillTree();
            }
        }

        internal void toolStripMenuItemCheckForNewVersion_Click(object sender, EventArgs e)
        {
            // True marks a check the user asked for, against false from OnShown.
            CheckForNewVersion.DoCheck(true);
        }

        internal void toolStripMenuItemViewLog_Click(object sender, EventArgs e)
        {
            LogError.View();
        }

        void toolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Designer

        private IContainer components;
        private MenuStrip menuStrip;
        private ToolStripMenuItem toolStripMenuItemFile;
        private ToolStripMenuItem toolStripMenuItemSaveResults;
        private ToolStripMenuItem toolStripMenuItemExit;
        private ToolStripMenuItem toolStripMenuItemTools;
        private ToolStripMenuItem toolStripMenuItemAutoMark;
        private ToolStripMenuItem toolStripMenuItemDeleteMarked;
        private ToolStripMenuItem toolStripMenuItemOptions;
        private ToolStripMenuItem toolStripMenuItemHelp;
        private ToolStripMenuItem toolStripMenuItemCheckForNewVersion;
        private ToolStripMenuItem toolStripMenuItemViewLog;
        private SplitContainer splitContainer;
        internal TriStateTreeView treeViewFolders;
        private Panel panelSearch;
        internal ComboBox comboBoxSearchTypes;
        private Label labelExtensions;
        internal TextBox textBoxExtensions;
        private Label labelMinimumSize;
        internal TextBox textBoxMinimumSize;
        private Label labelMaximumSize;
        internal TextBox textBoxMaximumSize;
        internal CheckBox checkBoxIgnoreMusicTags;
        internal CheckBox checkBoxMatchDirectories;
        private Button buttonNewType;
        internal Button buttonSaveType;
        internal Button buttonDeleteType;
        private Button buttonSearch;
        private Button buttonCancel;
        internal OwnerDrawListView listViewDuplicates;
        private ColumnHeader columnHeaderGroup;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderFolder;
        private ColumnHeader columnHeaderSize;
        private ColumnHeader columnHeaderModified;
        private StatusStrip statusStrip;
        internal ToolStripStatusLabel toolStripStatusLabel;
        private ToolStripProgressBar toolStripProgressBar;
        internal BackgroundWorker backgroundWorkerSearch;

        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the items registered in that container.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Suspends layout before setting up the controls and resumes it at the end, so they aren't
        /// laid out one by one; each event handler above is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            menuStrip = new MenuStrip();
            toolStripMenuItemFile = new ToolStripMenuItem();
            toolStripMenuItemSaveResults = new ToolStripMenuItem();
            toolStripMenuItemExit = new ToolStripMenuItem();
            toolStripMenuItemTools = new ToolStripMenuItem();
            toolStripMenuItemAutoMark = new ToolStripMenuItem();
            toolStripMenuItemDeleteMarked = new ToolStripMenuItem();
            toolStripMenuItemOptions = new ToolStripMenuItem();
            toolStripMenuItemHelp = new ToolStripMenuItem();
            toolStripMenuItemCheckForNewVersion = new ToolStripMenuItem();
            toolStripMenuItemViewLog = new ToolStripMenuItem();
            splitContainer = new SplitContainer();
            treeViewFolders = new TriStateTreeView();
            panelSearch = new Panel();
            comboBoxSearchTypes = new ComboBox();
            labelExtensions = new Label();
            textBoxExtensions = new TextBox();
            labelMinimumSize = new Label();
            textBoxMinimumSize = new TextBox();
            labelMaximumSize = new Label();
            textBoxMaximumSize = new TextBox();
            checkBoxIgnoreMusicTags = new CheckBox();
            checkBoxMatchDirectories = new CheckBox();
            buttonNewType = new Button();
            buttonSaveType = new Button();
            buttonDeleteType = new Button();
            buttonSearch = new Button();
            buttonCancel = new Button();
            listViewDuplicates = new OwnerDrawListView();
            columnHeaderGroup = new ColumnHeader();
            columnHeaderName = new ColumnHeader();
            columnHeaderFolder = new ColumnHeader();
            columnHeaderSize = new ColumnHeader();
            columnHeaderModified = new ColumnHeader();
            statusStrip = new StatusStrip();
            toolStripStatusLabel = new ToolStripStatusLabel();
            toolStripProgressBar = new ToolStripProgressBar();
            backgroundWorkerSearch = new BackgroundWorker();
            menuStrip.SuspendLayout();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            panelSearch.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip
            // 
            menuStrip.Items.AddRange(new ToolStripItem[] { toolStripMenuItemFile, toolStripMenuItemTools, toolStripMenuItemHelp });
            menuStrip.Location = new Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new Size(884, 24);
            menuStrip.TabIndex = 0;
            // 
            // toolStripMenuItemFile
            // 
            toolStripMenuItemFile.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItemSaveResults, new ToolStripSeparator(), toolStripMenuItemExit });
            toolStripMenuItemFile.Name = "toolStripMenuItemFile";
            toolStripMenuItemFile.Text = "&File";
            // 
            // toolStripMenuItemSaveResults
            // 
            toolStripMenuItemSaveResults.Name = "toolStripMenuItemSaveResults";
            toolStripMenuItemSaveResults.Text = "&Save Results As CSV...";
            toolStripMenuItemSaveResults.Click += toolStripMenuItemSaveResults_Click;
            // 
            // toolStripMenuItemExit
            // 
            toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            toolStripMenuItemExit.Text = "E&xit";
            toolStripMenuItemExit.Click += toolStripMenuItemExit_Click;
            // 
            // toolStripMenuItemTools
            // 
            toolStripMenuItemTools.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItemAutoMark, toolStripMenuItemDeleteMarked, new ToolStripSeparator(), toolStripMenuItemOptions });
            toolStripMenuItemTools.Name = "toolStripMenuItemTools";
            toolStripMenuItemTools.Text = "&Tools";
            // 
            // toolStripMenuItemAutoMark
            // 
            toolStripMenuItemAutoMark.Name = "toolStripMenuItemAutoMark";
            toolStripMenuItemAutoMark.Text = "&Auto Mark...";
            toolStripMenuItemAutoMark.Click += toolStripMenuItemAutoMark_Click;
            // 
            // toolStripMenuItemDeleteMarked
            // 
            toolStripMenuItemDeleteMarked.Name = "toolStripMenuItemDeleteMarked";
            toolStripMenuItemDeleteMarked.Text = "&Delete Marked";
            toolStripMenuItemDeleteMarked.Click += toolStripMenuItemDeleteMarked_Click;
            // 
            // toolStripMenuItemOptions
            // 
            toolStripMenuItemOptions.Name = "toolStripMenuItemOptions";
            toolStripMenuItemOptions.Text = "&Options...";
            toolStripMenuItemOptions.Click += toolStripMenuItemOptions_Click;
            // 
            // toolStripMenuItemHelp
            // 
            toolStripMenuItemHelp.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItemCheckForNewVersion, toolStripMenuItemViewLog });
            toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            toolStripMenuItemHelp.Text = "&Help";
            // 
            // toolStripMenuItemCheckForNewVersion
            // 
            toolStripMenuItemCheckForNewVersion.Name = "toolStripMenuItemCheckForNewVersion";
            toolStripMenuItemCheckForNewVersion.Text = "&Check for New Version";
            toolStripMenuItemCheckForNewVersion.Click += toolStripMenuItemCheckForNewVersion_Click;
            // 
            // toolStripMenuItemViewLog
            // 
            toolStripMenuItemViewLog.Name = "toolStripMenuItemViewLog";
            toolStripMenuItemViewLog.Text = "View &Log";
            toolStripMenuItemViewLog.Click += toolStripMenuItemViewLog_Click;
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Location = new Point(0, 24);
            splitContainer.Name = "splitContainer";
            splitContainer.Panel1.Controls.Add(treeViewFolders);
            splitContainer.Panel1.Controls.Add(panelSearch);
            splitContainer.Panel2.Controls.Add(listViewDuplicates);
            splitContainer.Size = new Size(884, 515);
            splitContainer.SplitterDistance = 290;
            splitContainer.TabIndex = 1;
            // 
            // treeViewFolders
            // 
            treeViewFolders.Dock = DockStyle.Fill;
            treeViewFolders.Name = "treeViewFolders";
            treeViewFolders.TabIndex = 0;
            treeViewFolders.TriStateStyleProperty = TriStateTreeView.TriStateStyles.Standard;
            treeViewFolders.BeforeExpand += treeViewFolders_BeforeExpand;
            // 
            // panelSearch
            // 
            panelSearch.Controls.Add(comboBoxSearchTypes);
            panelSearch.Controls.Add(labelExtensions);
            panelSearch.Controls.Add(textBoxExtensions);
            panelSearch.Controls.Add(labelMinimumSize);
            panelSearch.Controls.Add(textBoxMinimumSize);
            panelSearch.Controls.Add(labelMaximumSize);
            panelSearch.Controls.Add(textBoxMaximumSize);
            panelSearch.Controls.Add(checkBoxIgnoreMusicTags);
            panelSearch.Controls.Add(checkBoxMatchDirectories);
            panelSearch.Controls.Add(buttonNewType);
            panelSearch.Controls.Add(buttonSaveType);
            panelSearch.Controls.Add(buttonDeleteType);
            panelSearch.Controls.Add(buttonSearch);
            panelSearch.Controls.Add(buttonCancel);
            panelSearch.Dock = DockStyle.Bottom;
            panelSearch.Name = "panelSearch";
            panelSearch.Size = new Size(290, 200);
            panelSearch.TabIndex = 1;
            // 
            // comboBoxSearchTypes
            // 
            comboBoxSearchTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxSearchTypes.Location = new Point(6, 6);
            comboBoxSearchTypes.Name = "comboBoxSearchTypes";
            comboBoxSearchTypes.Size = new Size(278, 21);
            comboBoxSearchTypes.TabIndex = 0;
            comboBoxSearchTypes.SelectedIndexChanged += comboBoxSearchTypes_SelectedIndexChanged;
            // 
            // labelExtensions
            // 
            labelExtensions.AutoSize = true;
            labelExtensions.Location = new Point(6, 36);
            labelExtensions.Name = "labelExtensions";
            labelExtensions.Text = "Extensions";
            // 
            // textBoxExtensions
            // 
            textBoxExtensions.Location = new Point(90, 33);
            textBoxExtensions.Name = "textBoxExtensions";
            textBoxExtensions.Size = new Size(194, 20);
            textBoxExtensions.TabIndex = 1;
            // 
            // labelMinimumSize
            // 
            labelMinimumSize.AutoSize = true;
            labelMinimumSize.Location = new Point(6, 62);
            labelMinimumSize.Name = "labelMinimumSize";
            labelMinimumSize.Text = "Min size (KB)";
            // 
            // textBoxMinimumSize
            // 
            textBoxMinimumSize.Location = new Point(90, 59);
            textBoxMinimumSize.Name = "textBoxMinimumSize";
            textBoxMinimumSize.Size = new Size(60, 20);
            textBoxMinimumSize.TabIndex = 2;
            textBoxMinimumSize.KeyPress += textBoxSize_KeyPress;
            // 
            // labelMaximumSize
            // 
            labelMaximumSize.AutoSize = true;
            labelMaximumSize.Location = new Point(6, 88);
            labelMaximumSize.Name = "labelMaximumSize";
            labelMaximumSize.Text = "Max size (KB)";
            // 
            // textBoxMaximumSize
            // 
            textBoxMaximumSize.Location = new Point(90, 85);
            textBoxMaximumSize.Name = "textBoxMaximumSize";
            textBoxMaximumSize.Size = new Size(60, 20);
            textBoxMaximumSize.TabIndex = 3;
            textBoxMaximumSize.KeyPress += textBoxSize_KeyPress;
            // 
            // checkBoxIgnoreMusicTags
            // 
            checkBoxIgnoreMusicTags.AutoSize = true;
            checkBoxIgnoreMusicTags.Location = new Point(6, 112);
            checkBoxIgnoreMusicTags.Name = "checkBoxIgnoreMusicTags";
            checkBoxIgnoreMusicTags.TabIndex = 4;
            checkBoxIgnoreMusicTags.Text = "Ignore music tags";
            checkBoxIgnoreMusicTags.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchDirectories
            // 
            checkBoxMatchDirectories.AutoSize = true;
            checkBoxMatchDirectories.Location = new Point(150, 112);
            checkBoxMatchDirectories.Name = "checkBoxMatchDirectories";
            checkBoxMatchDirectories.TabIndex = 5;
            checkBoxMatchDirectories.Text = "Match directories";
            checkBoxMatchDirectories.UseVisualStyleBackColor = true;
            // 
            // buttonNewType
            // 
            buttonNewType.Location = new Point(6, 138);
            buttonNewType.Name = "buttonNewType";
            buttonNewType.Size = new Size(75, 23);
            buttonNewType.TabIndex = 6;
            buttonNewType.Text = "New...";
            buttonNewType.UseVisualStyleBackColor = true;
            buttonNewType.Click += buttonNewType_Click;
            // 
            // buttonSaveType
            // 
            buttonSaveType.Location = new Point(87, 138);
            buttonSaveType.Name = "buttonSaveType";
            buttonSaveType.Size = new Size(75, 23);
            buttonSaveType.TabIndex = 7;
            buttonSaveType.Text = "Save";
            buttonSaveType.UseVisualStyleBackColor = true;
            buttonSaveType.Click += buttonSaveType_Click;
            // 
            // buttonDeleteType
            // 
            buttonDeleteType.Location = new Point(168, 138);
            buttonDeleteType.Name = "buttonDeleteType";
            buttonDeleteType.Size = new Size(75, 23);
            buttonDeleteType.TabIndex = 8;
            buttonDeleteType.Text = "Delete";
            buttonDeleteType.UseVisualStyleBackColor = true;
            buttonDeleteType.Click += buttonDeleteType_Click;
            // 
            // buttonSearch
            // 
            buttonSearch.Location = new Point(6, 170);
            buttonSearch.Name = "buttonSearch";
            buttonSearch.Size = new Size(75, 23);
            buttonSearch.TabIndex = 9;
            buttonSearch.Text = "Search";
            buttonSearch.UseVisualStyleBackColor = true;
            buttonSearch.Click += buttonSearch_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Enabled = false;
            buttonCancel.Location = new Point(87, 170);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 10;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // listViewDuplicates
            // 
            listViewDuplicates.CheckBoxes = true;
            listViewDuplicates.Columns.AddRange(new[] { columnHeaderGroup, columnHeaderName, columnHeaderFolder, columnHeaderSize, columnHeaderModified });
            listViewDuplicates.Dock = DockStyle.Fill;
            listViewDuplicates.Name = "listViewDuplicates";
            listViewDuplicates.TabIndex = 0;
            listViewDuplicates.UseCompatibleStateImageBehavior = false;
            listViewDuplicates.ItemChecked += listViewDuplicates_ItemChecked;
            listViewDuplicates.MouseUp += listViewDuplicates_MouseUp;
            // Sorted by group from the start, so each group's rows stay together.
            listViewDuplicates.ListViewItemSorter = new ListViewColumnSorter { OrderOfSort = SortOrder.Ascending };
            // 
            // columnHeaderGroup
            // 
            columnHeaderGroup.Text = "Group";
            columnHeaderGroup.Width = 50;
            // 
            // columnHeaderName
            // 
            columnHeaderName.Text = "Name";
            columnHeaderName.Width = 150;
            // 
            // columnHeaderFolder
            // 
            columnHeaderFolder.Text = "Folder";
            columnHeaderFolder.Width = 200;
            // 
            // columnHeaderSize
            // 
            columnHeaderSize.Text = "Size";
            columnHeaderSize.TextAlign = HorizontalAlignment.Right;
            columnHeaderSize.Width = 80;
            // 
            // columnHeaderModified
            // 
            columnHeaderModified.Text = "Modified";
            columnHeaderModified.Width = 110;
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel, toolStripProgressBar });
            statusStrip.Location = new Point(0, 539);
            statusStrip.Name = "statusStrip";
            statusStrip.Size = new Size(884, 22);
            statusStrip.TabIndex = 2;
            // 
            // toolStripStatusLabel
            // 
            toolStripStatusLabel.Name = "toolStripStatusLabel";
            toolStripStatusLabel.Spring = true;
            toolStripStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripProgressBar
            // 
            toolStripProgressBar.Name = "toolStripProgressBar";
            toolStripProgressBar.Size = new Size(150, 16);
            // 
            // backgroundWorkerSearch
            // 
            backgroundWorkerSearch.WorkerReportsProgress = true;
            backgroundWorkerSearch.WorkerSupportsCancellation = true;
            backgroundWorkerSearch.DoWork += backgroundWorkerSearch_DoWork;
            backgroundWorkerSearch.ProgressChanged += backgroundWorkerSearch_ProgressChanged;
            backgroundWorkerSearch.RunWorkerCompleted += backgroundWorkerSearch_RunWorkerCompleted;
            // 
            // NoDupeMainDlg
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(884, 561);
            Controls.Add(splitContainer);
            Controls.Add(statusStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            Name = "NoDupeMainDlg";
            Text = "NoDupe";
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.ResumeLayout(false);
            panelSearch.ResumeLayout(false);
            panelSearch.PerformLayout();
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Designer
    }
}
