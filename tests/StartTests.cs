using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NoDupe.Tests
{
    public class StartTests
    {
        [Fact]
        public void FolderArgumentIsShownTicked()
        {
            string folder = TestFolders.Create("start");
            using (var dlg = new NoDupeMainDlg(new[] { folder }))
            {
                // The node's tag holds the folder's path.
                Assert.Equal(folder, (string)dlg.treeViewFolders.SelectedNode.Tag);
                Assert.True(dlg.treeViewFolders.SelectedNode.Checked);
                Assert.Equal("All Files", dlg.comboBoxSearchTypes.Text);
            }
        }

        [Fact]
        public void TreeLoadsChildrenOnExpandAndHidesHiddenFolders()
        {
            string folder = TestFolders.Create("tree", "visible/inner", ".hidden");
            using (var dlg = new NoDupeMainDlg(new[] { folder }))
            {
                // Tree roots are drives, and the first drive must be among them.
                Assert.Contains(dlg.treeViewFolders.Nodes.Cast<TreeNode>(), root => root.Text == DriveInfo.GetDrives()[0].Name);
                TreeNode node = dlg.treeViewFolders.SelectedNode;
                node.Expand();
                Assert.Equal(new[] { "visible" }, node.Nodes.Cast<TreeNode>().Select(child => child.Text));
                // A child of a ticked folder is ticked.
                Assert.True(node.Nodes[0].Checked);
            }

            // The finally block restores the default, so other tests still hide hidden folders.
            Properties.Settings.Default.HideHiddenFolders = false;
            try
            {
                using (var dlg = new NoDupeMainDlg(new[] { folder }))
                {
                    dlg.treeViewFolders.SelectedNode.Expand();
                    // Children come in name order, so .hidden comes before visible.
                    Assert.Equal(new[] { ".hidden", "visible" }, dlg.treeViewFolders.SelectedNode.Nodes.Cast<TreeNode>().Select(child => child.Text));
                }
            }
            finally
            {
                Properties.Settings.Default.HideHiddenFolders = true;
            }
        }
    }
}
