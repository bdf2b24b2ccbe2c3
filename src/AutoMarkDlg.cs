/*
 * Builds a dialog that picks which entries of the main duplicate list to check (mark)
 * automatically. The constructor collects each distinct folder among the list's entries and grows
 * a checkable folder tree from their paths. Pressing Mark copies the list items and hands them to
 * a background worker. The worker chooses targets by group, keeping one item per group by date or
 * size, and by the folders checked in the tree. The completion handler then checks every target
 * item in the shared list view on the UI thread and asks the main dialog to refresh; marks are
 * only ever added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OTISSoftControlLibrary;

namespace NoDupe
{
    /// <summary>
    /// Dialog for automatically marking duplicates
    /// </summary>
    // ReSharper disable once InconsistentNaming - class name mirrors name of source file
    internal class AutoMarkDlg : Form
    {
        /// <summary>
        /// Replaced by a new worker on each Mark click; InitializeBackgroundWorkerForMark wires its
        /// handlers.
        /// </summary>
        BackgroundWorker _backgroundWorkerMark;
        /// <summary>
        /// The main window's list view, shared with it: read to build the tree and the work list,
        /// and written in the completion handler, which checks items.
        /// </summary>
        private readonly OwnerDrawListView _listViewDuplicates;
        /// <summary>
        /// Told to refresh its selection details once marks are applied.
        /// </summary>
        private readonly NoDupeMainDlg _mainDlg;

        internal AutoMarkDlg(OwnerDrawListView listViewDuplicates, NoDupeMainDlg mainDlg)
        {
            InitializeComponent();

            // Clears the designer's placeholder status text.
            SetTooltip("");

            _listViewDuplicates = listViewDuplicates;
            _mainDlg = mainDlg;

            var dirs = new List<INoDupeFileDirInterface>();

            var mapKnownDirectories = new HashSet<string>();
            // ReSharper disable once InconsistentNaming - bad ReSharper
            bool isNotKnownDirectory(INoDupeFileDirInterface iNoDupe) => !mapKnownDirectories.Contains(iNoDupe.DirectoryName);
            // Keeps only the first item seen for each directory name, so each folder enters the
            // tree once; OfType skips items whose Tag is not an INoDupeFileDirInterface.
            foreach (var dir in _listViewDuplicates.Items.Cast<OwnerDrawListViewItem>().Select(lvi => lvi.Tag).OfType<INoDupeFileDirInterface>().Where(isNotKnownDirectory))
            {
                mapKnownDirectories.Add(dir.DirectoryName);
                dirs.Add(dir);
            }
            var sorter = new INoDupeFileDirInterfaceSorter {OrderOfSort = SortOrder.Ascending};
            // Nodes are appended in insertion order, so sibling folders appear in the order the
            // sorter gives.
            dirs.Sort(sorter.Compare);
            foreach (var dir in dirs)
            {
                ShowDirectoryInTree(dir, treeViewDuplicates);
            }
            mapKnownDirectories.Clear();
        }

        /// <summary>
        /// Walks or grows the tree one path segment per level, reusing nodes found by key, and tags
        /// the node of the last segment with the entry. For example, "C:\Data\Photos" splits into
        /// "C:", "Data" and "Photos", giving root "C:\", then "Data", then "Photos", which gets the
        /// Tag. A later entry "C:\Data" reuses both nodes and tags "Data".
        /// </summary>
        void ShowDirectoryInTree(INoDupeFileDirInterface iNoDupe, TreeView treeView)
        {
            // Splitting on both separator kinds lets paths written with either form share nodes.
            var queue = new Queue<string>(iNoDupe.DirectoryName.Split(new[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar }));

            // get the TreeView's top nodes to start searching down from
            var firstTime = true;
            var nodes = treeView.Nodes;

            while (queue.Any())
            {
                var nodeText = queue.Dequeue();
                if (firstTime)
                {
                    // Only the root segment gets a separator appended, so a drive "C:" is shown
                    // and keyed as "C:\".
                    nodeText = nodeText + Path.DirectorySeparatorChar;
                    firstTime = false;
                }
                // Searches the current level only (searchAllChildren false), by node key, which
                // Add sets equal to the text.
                var results = nodes.Find(nodeText, false);
                if (!results.Any() || results[0] == null)
                {
                    // A node's Tag is the item of the folder it stands for, the last part of the
                    // item's own path, set also when a deeper path made the node first. A node
                    // that only leads to deeper folders has no item.
                    var node = nodes.Add(nodeText, nodeText);
                    if (!queue.Any())
                        node.Tag = iNoDupe;
                    nodes = node.Nodes;
                }
                // Otherwise the current level already contains this node, so just save it as the new parent and loop around again
                else
                {
                    if (!queue.Any())
                        results[0].Tag = iNoDupe;
                    // Descends into the existing node; its Tag is replaced only when this path
                    // ends here.
                    nodes = results[0].Nodes;
                }
            }
        }

        /// <summary>
        /// Shows the progress bar as a marquee; it sits over the tree's top edge, hence
        /// BringToFront. Any earlier worker is replaced by a new one wired to the handlers below,
        /// with progress enabled because DoWork sends status text through ReportProgress.
        /// </summary>
        private void InitializeBackgroundWorkerForMark()
        {
            progressBar1.Show();
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.BringToFront();
            if (_backgroundWorkerMark != null)
            {
                _backgroundWorkerMark.Dispose();
                _backgroundWorkerMark = null;
            }
            try
            {
                _backgroundWorkerMark = new BackgroundWorker
                    {
                        WorkerReportsProgress = true,
                        WorkerSupportsCancellation = true
                    };
                _backgroundWorkerMark.DoWork += backgroundWorkerAutoMark_DoWorkForMark;
                _backgroundWorkerMark.RunWorkerCompleted += backgroundWorkerAutoMark_RunWorkerCompletedForMark;
                _backgroundWorkerMark.ProgressChanged += backgroundWorkerAutoMark_ProgressChanged;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                LogError.Log(ex);
                // Logged, then rethrown to the caller of the click handler.
                throw; // just have it bubble up to end user
            }
            finally
            {
                if (_backgroundWorkerMark != null) _backgroundWorkerMark.Dispose();
            }
        }

        /// <summary>
        /// Runs on the worker thread and computes the items to mark without changing any item; the
        /// list reaches the completion handler through e.Result. Both passes append to the same
        /// list, so an item picked by both appears twice, which only sets Checked twice.
        /// </summary>
        private void backgroundWorkerAutoMark_DoWorkForMark(object sender, DoWorkEventArgs e)
        {
            // Stays null on the early returns, which the completion handler treats as nothing to
            // mark.
            e.Result = null;

            var w = sender as BackgroundWorker;
            if (w == null) return;

            var list = e.Argument as List<OwnerDrawListViewItem>;
            if (list == null) return;

            var targetItems = new List<OwnerDrawListViewItem>();

            // Reports of 0 or less don't move the bar; -1 is used below only to carry status text.
            w.ReportProgress(0);
            // Cancellation is polled only here and after the result is set.
            if (w.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            w.ReportProgress(-1, "Finding included folders");

            // For each group, map holds the one item that stays unmarked, and every other item of
            // list becomes a target. Entries whose Tag is missing or no longer exists are never
            // stored, so they are marked too; a group with one existing file keeps it.
            if (checkBoxMarkByDate.Checked ||
                checkBoxMarkBySize.Checked)
            {
                var map = new Dictionary<long, OwnerDrawListViewItem>();
                foreach (var item in list)
                {
                    // An item's text is its group number; text that doesn't parse throws, which
                    // reaches the completion handler as e.Error.
                    var groupNumber = long.Parse(item.Text);
                    var entry = item.Tag as INoDupeFileDirInterface;
                    if (entry == null || !entry.Exists) continue;

                    OwnerDrawListViewItem savedItem;
                    if (!map.TryGetValue(groupNumber, out savedItem))
                    {
                        // The first existing entry of a group starts as its keeper.
                        savedItem = item;
                    }
                    else
                    {
                        // 2 entries (or more) in the same group
                        var savedEntry = savedItem.Tag as INoDupeFileDirInterface;
                        if (savedEntry == null) continue;

                        // Both tests compare with savedEntry, the keeper before this item, so when
                        // both boxes are checked the current item is kept if either test prefers
                        // it.
                        if (checkBoxMarkByDate.Checked)
                        {
                            // if current item is older than what has been saved, 
                            // then make it the saved item
                            if (radioButtonNewest.Checked)
                            {
                                // Newest selected: an older item becomes keeper, so the oldest
                                // stays and newer copies are marked. Example: A written at time 5,
                                // B at 9; B is not older, so A stays and B is marked. Ties keep
                                // the earlier item.
                                if (entry.LastWriteTime < savedEntry.LastWriteTime)
                                    savedItem = item;
                            }
                            else // radioButtonOldest.Checked
                            {
                                // Also taken when neither date radio is checked; the newest is
                                // kept and older copies are marked.
                                if (entry.LastWriteTime > savedEntry.LastWriteTime)
                                    savedItem = item;
                            }
                        }
                        if (checkBoxMarkBySize.Checked)
                        {
                            // if current item is the largest of what has been saved, 
                            // then make it the saved item
                            if (radioButtonSmallest.Checked)
                            {
                                // Smallest selected: a larger item becomes keeper, so the largest
                                // stays and smaller copies are marked.
                                if (entry.Length > savedEntry.Length)
                                    savedItem = item;
                            }
                            else // radioButtonLargest.Checked
                            {
                                // Also taken when neither size radio is checked; the smallest is
                                // kept.
                                if (entry.Length < savedEntry.Length)
                                    savedItem = item;
                            }
                        }
                    }
                    // Stored on every pass, including the first item of a group.
                    map[groupNumber] = savedItem;
                }
                var keptItems = new HashSet<OwnerDrawListViewItem>();
                foreach (var kvp in map)
                {
                    keptItems.Add(kvp.Value);
                }
                // Keeps the order of list.
                targetItems.AddRange(list.Where(lvi => !keptItems.Contains(lvi)));
            }
            
            // Matches items whose own directory equals a checked tree folder exactly; items in
            // subfolders match only if their own folder node is checked.
            if (checkBoxMarkByPath.Checked)
            {
                LogError.Log("Mark by Path starting");
                w.ReportProgress(-1, "Marking by path");
                var mapKnownDirectories = new HashSet<string>();

                // first find all checked directories in the TreeView
                FindMarkedDirectories(treeViewDuplicates.Nodes, ref mapKnownDirectories);
                LogError.Log("There are " + mapKnownDirectories.Count + " directories to mark");
                // With no checked, tagged folder nodes, path marking adds nothing.
                if (mapKnownDirectories.Count > 0)
                {
                    try
                    {
                        w.ReportProgress(-1, String.Format("Searching for {0} path(s) in {1} items.", mapKnownDirectories.Count, list.Count));
                        // ItemDirPair carries each item with its Tag cast once; pairs whose dir is
                        // null are dropped.
                        targetItems.AddRange(from lvi in list select new ItemDirPair<OwnerDrawListViewItem, INoDupeFileDirInterface>(lvi, lvi.Tag as INoDupeFileDirInterface) into ct where ((ct.dir != null) && mapKnownDirectories.Contains(ct.dir.DirectoryName)) select ct.lvi);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        LogError.Log(ex);
                        throw;
                    }
                }

                mapKnownDirectories.Clear();
                LogError.Log("Mark by Path complete");
            }
            // Set before the cancel check; when cancelled, the completion handler doesn't read it.
            e.Result = targetItems; // report the list as the result

            // Longer operations may poll to see whether
            // the operation is canceled.
            if (w.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread under a wait cursor and handles exactly one of error, cancel or
        /// success, hiding the progress bar in each case.
        /// </summary>
        private void backgroundWorkerAutoMark_RunWorkerCompletedForMark(object sender, RunWorkerCompletedEventArgs e)
        {
            using (var wc = new WaitCursor())
            {
                // First, handle the case where an exception was thrown.
                if (e.Error != null)
                {
                    LogError.Log(String.Format("AutoMark completed with error: \"{0}\"", e.Error.Message));
                    LogError.Log("Exception details follow");
                    LogError.Log(e.Error);
                    MessageBox.Show(e.Error.Message);
                }
                else if (e.Cancelled)
                {
                    // Next, handle the case where the user cancelled 
                    // the operation.
                    // Note that due to a race condition in 
                    // the DoWork event handler, the Cancelled
                    // flag may not have been set, even though
                    // CancelAsync was called.
                    LogError.Log("AutoMark cancelled by user");
                    SetTooltip("Cancelled.");
                }
                else
                {
                    SetTooltip("Updating list with results", true);
                    var list = e.Result as List<OwnerDrawListViewItem>;
                    if (list != null)
                    {
                        // Batches the checkbox changes into one redraw, with IgnoreMessages set on
                        // the list while they are made; both are reset after the loop, and the
                        // main dialog is refreshed once afterwards.
                        _listViewDuplicates.BeginUpdate();
                        _listViewDuplicates.IgnoreMessages = true;
                        foreach (var item in list)
                        {
                            // Only sets Checked; items outside the result keep whatever state they
                            // had.
                            item.Checked = true;
                        }
                        _listViewDuplicates.EndUpdate();
                        _listViewDuplicates.IgnoreMessages = false;
                        _mainDlg.UpdateSelectionDetails();
                    }
                    LogError.Log("AutoMark completed successfully");
                    SetTooltip("", true);
                }
                progressBar1.Hide();
            }
        }

        /// <summary>
        /// Runs on the UI thread. Only positive percentages move the bar, so the 0 and -1 reports
        /// from DoWork leave the marquee alone; any non-empty state string goes to the status
        /// label.
        /// </summary>
        private void backgroundWorkerAutoMark_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage > 0)
            {
                progressBar1.Value = e.ProgressPercentage;
            }
            if (e.UserState != null && !String.IsNullOrEmpty(e.UserState.ToString()))
            {
                SetTooltip(e.UserState.ToString(), true);
            }
        }

        /// <summary>
        /// Writes the status-strip label; updateNow repaints the strip at once, so the text shows
        /// even while the UI thread stays busy in the same handler.
        /// </summary>
        void SetTooltip(string text, bool updateNow = false)
        {
            toolStripStatusLabel1.Text = text;
            if (updateNow)
            {
                statusStrip.Update();
            }
        }

        #region UI

        /// <summary>
        /// Copies the items into a new list on the UI thread, so the worker enumerates that copy
        /// rather than the list view's collection.
        /// </summary>
        private void ButtonMarkClick(object sender, EventArgs e)
        {
            _backgroundWorkerMark = new BackgroundWorker();
            InitializeBackgroundWorkerForMark();

            var list = _listViewDuplicates.Items.Cast<OwnerDrawListViewItem>().ToList();

            _backgroundWorkerMark.RunWorkerAsync(list);
        }

        /// <summary>
        /// Recursively collects directory names of checked nodes at any depth; checked nodes
        /// without a Tag add nothing, and children of unchecked nodes are still searched.
        /// </summary>
        private static void FindMarkedDirectories(IEnumerable nodes, ref HashSet<string> mapKnownDirectories)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked)
                {
                    var dir = node.Tag as INoDupeFileDirInterface;
                    if (dir != null)
                    {
                        mapKnownDirectories.Add(dir.DirectoryName);
                    }
                }
                if (node.Nodes.Count > 0)
                {
                    FindMarkedDirectories(node.Nodes, ref mapKnownDirectories);
                }
            }
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checking any folder node turns on Mark by Path; unchecking never turns it off.
        /// </summary>
        private void TreeViewDuplicatesAfterCheck(object sender, TreeViewEventArgs e)
        {
            var node = e.Node;
            if (node == null) return;

            if (node.Checked)
            {
                checkBoxMarkByPath.Checked = true;
            }
        }

        /// <summary>
        /// Picking Oldest turns on Mark by Date; DoWork then keeps the newest of each group.
        /// </summary>
        private void RadioButtonOldestCheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null) return;

            if (rb.Checked)
            {
                checkBoxMarkByDate.Checked = true;
            }
        }

        /// <summary>
        /// Picking Newest turns on Mark by Date; the oldest of each group is kept.
        /// </summary>
        private void RadioButtonNewestCheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null) return;

            if (rb.Checked)
            {
                checkBoxMarkByDate.Checked = true;
            }
        }

        /// <summary>
        /// Picking Largest turns on Mark by Size; the smallest of each group is kept.
        /// </summary>
        private void RadioButtonLargestCheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null) return;

            if (rb.Checked)
            {
                checkBoxMarkBySize.Checked = true;
            }
        }

        /// <summary>
        /// Picking Smallest turns on Mark by Size; the largest of each group is kept.
        /// </summary>
        private void RadioButtonSmallestCheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null) return;

            if (rb.Checked)
            {
                checkBoxMarkBySize.Checked = true;
            }
        }

        #endregion UI

        #region Designer

        private IContainer components;
        private Button buttonMark;
        private TriStateTreeView treeViewDuplicates;
        private RadioButton radioButtonOldest;
        private RadioButton radioButtonNewest;
        private RadioButton radioButtonLargest;
        private RadioButton radioButtonSmallest;
        private CheckBox checkBoxMarkByPath;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private CheckBox checkBoxMarkByDate;
        private CheckBox checkBoxMarkBySize;
        private Button buttonClose;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ProgressBar progressBar1;

        /// <summary>
        /// Releases the designer's components before the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the progress bar is placed over the tree's top edge and starts hidden,
        /// and the radio and tree events are wired to the handlers that switch on the matching
        /// check box.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AutoMarkDlg));
            buttonMark = new Button();
            radioButtonOldest = new RadioButton();
            radioButtonNewest = new RadioButton();
            radioButtonLargest = new RadioButton();
            radioButtonSmallest = new RadioButton();
            checkBoxMarkByPath = new CheckBox();
            groupBox1 = new GroupBox();
            groupBox2 = new GroupBox();
            checkBoxMarkByDate = new CheckBox();
            checkBoxMarkBySize = new CheckBox();
            buttonClose = new Button();
            treeViewDuplicates = new TriStateTreeView();
            statusStrip = new StatusStrip();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            progressBar1 = new ProgressBar();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // buttonMark
            // 
            buttonMark.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonMark.Location = new Point(397, 73);
            buttonMark.Name = "buttonMark";
            buttonMark.Size = new Size(75, 23);
            buttonMark.TabIndex = 0;
            buttonMark.Text = "Mark";
            buttonMark.UseVisualStyleBackColor = true;
            buttonMark.Click += ButtonMarkClick;
            // 
            // radioButtonOldest
            // 
            radioButtonOldest.AutoSize = true;
            radioButtonOldest.Location = new Point(6, 19);
            radioButtonOldest.Name = "radioButtonOldest";
            radioButtonOldest.Size = new Size(55, 17);
            radioButtonOldest.TabIndex = 13;
            radioButtonOldest.TabStop = true;
            radioButtonOldest.Text = "Oldest";
            radioButtonOldest.UseVisualStyleBackColor = true;
            radioButtonOldest.CheckedChanged += RadioButtonOldestCheckedChanged;
            // 
            // radioButtonNewest
            // 
            radioButtonNewest.AutoSize = true;
            radioButtonNewest.Location = new Point(6, 42);
            radioButtonNewest.Name = "radioButtonNewest";
            radioButtonNewest.Size = new Size(61, 17);
            radioButtonNewest.TabIndex = 14;
            radioButtonNewest.TabStop = true;
            radioButtonNewest.Text = "Newest";
            radioButtonNewest.UseVisualStyleBackColor = true;
            radioButtonNewest.CheckedChanged += RadioButtonNewestCheckedChanged;
            // 
            // radioButtonLargest
            // 
            radioButtonLargest.AutoSize = true;
            radioButtonLargest.Location = new Point(6, 19);
            radioButtonLargest.Name = "radioButtonLargest";
            radioButtonLargest.Size = new Size(60, 17);
            radioButtonLargest.TabIndex = 15;
            radioButtonLargest.TabStop = true;
            radioButtonLargest.Text = "Largest";
            radioButtonLargest.UseVisualStyleBackColor = true;
            radioButtonLargest.CheckedChanged += RadioButtonLargestCheckedChanged;
            // 
            // radioButtonSmallest
            // 
            radioButtonSmallest.AutoSize = true;
            radioButtonSmallest.Location = new Point(6, 42);
            radioButtonSmallest.Name = "radioButtonSmallest";
            radioButtonSmallest.Size = new Size(64, 17);
            radioButtonSmallest.TabIndex = 16;
            radioButtonSmallest.TabStop = true;
            radioButtonSmallest.Text = "Smallest";
            radioButtonSmallest.UseVisualStyleBackColor = true;
            radioButtonSmallest.CheckedChanged += RadioButtonSmallestCheckedChanged;
            // 
            // checkBoxMarkByPath
            // 
            checkBoxMarkByPath.AutoSize = true;
            checkBoxMarkByPath.Location = new Point(12, 144);
            checkBoxMarkByPath.Name = "checkBoxMarkByPath";
            checkBoxMarkByPath.Size = new Size(89, 17);
            checkBoxMarkByPath.TabIndex = 17;
            checkBoxMarkByPath.Text = "Mark by Path";
            checkBoxMarkByPath.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(radioButtonOldest);
            groupBox1.Controls.Add(radioButtonNewest);
            groupBox1.Location = new Point(108, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(89, 61);
            groupBox1.TabIndex = 18;
            groupBox1.TabStop = false;
            groupBox1.Text = "Mark by Date";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(radioButtonLargest);
            groupBox2.Controls.Add(radioButtonSmallest);
            groupBox2.Location = new Point(108, 79);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(84, 61);
            groupBox2.TabIndex = 19;
            groupBox2.TabStop = false;
            groupBox2.Text = "Mark by Size";
            // 
            // checkBoxMarkByDate
            // 
            checkBoxMarkByDate.AutoSize = true;
            checkBoxMarkByDate.Location = new Point(12, 12);
            checkBoxMarkByDate.Name = "checkBoxMarkByDate";
            checkBoxMarkByDate.Size = new Size(90, 17);
            checkBoxMarkByDate.TabIndex = 20;
            checkBoxMarkByDate.Text = "Mark by Date";
            checkBoxMarkByDate.UseVisualStyleBackColor = true;
            // 
            // checkBoxMarkBySize
            // 
            checkBoxMarkBySize.AutoSize = true;
            checkBoxMarkBySize.Location = new Point(15, 79);
            checkBoxMarkBySize.Name = "checkBoxMarkBySize";
            checkBoxMarkBySize.Size = new Size(87, 17);
            checkBoxMarkBySize.TabIndex = 21;
            checkBoxMarkBySize.Text = "Mark by Size";
            checkBoxMarkBySize.UseVisualStyleBackColor = true;
            // 
            // buttonClose
            // 
            buttonClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonClose.Location = new Point(397, 138);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(75, 23);
            buttonClose.TabIndex = 22;
            buttonClose.Text = "Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += ButtonCloseClick;
            // 
            // treeViewDuplicates
            // 
            treeViewDuplicates.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            treeViewDuplicates.Location = new Point(12, 167);
            treeViewDuplicates.Name = "treeViewDuplicates";
            treeViewDuplicates.ShowLines = false;
            treeViewDuplicates.Size = new Size(460, 183);
            treeViewDuplicates.TabIndex = 12;
            treeViewDuplicates.TriStateStyleProperty = TriStateTreeView.TriStateStyles.Standard;
            treeViewDuplicates.AfterCheck += TreeViewDuplicatesAfterCheck;
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1 });
            statusStrip.Location = new Point(0, 340);
            statusStrip.Name = "statusStrip";
            statusStrip.Size = new Size(484, 22);
            statusStrip.TabIndex = 24;
            statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new Size(118, 17);
            toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(12, 170);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(460, 23);
            progressBar1.TabIndex = 25;
            progressBar1.Visible = false;
            // 
            // AutoMarkDlg
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(484, 362);
            Controls.Add(statusStrip);
            Controls.Add(buttonClose);
            Controls.Add(checkBoxMarkBySize);
            Controls.Add(checkBoxMarkByDate);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(checkBoxMarkByPath);
            Controls.Add(treeViewDuplicates);
            Controls.Add(buttonMark);
            Controls.Add(progressBar1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(300, 300);
            Name = "AutoMarkDlg";
            SizeGripStyle = SizeGripStyle.Show;
            Text = "Auto Mark";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Designer
    }

    /// <summary>
    /// Pairs a list view item with the directory entry it holds
    /// </summary>
    internal class ItemDirPair<TLvi, TDir>
    {
        /// <summary>
        /// The list view item.
        /// </summary>
        public TLvi lvi;
        /// <summary>
        /// The item's Tag cast to the directory type; null when the Tag is of another kind.
        /// </summary>
        public TDir dir;

        public ItemDirPair(TLvi lvi, TDir dir)
        {
            this.lvi = lvi;
            this.dir = dir;
        }
    }
}
