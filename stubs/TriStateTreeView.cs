// Stand-in for OTISSoftControlLibrary.TriStateTreeView, a control library that can't be had: a
// tree with check boxes in which ticking a node ticks every node below it.
using System.Windows.Forms;

namespace OTISSoftControlLibrary
{
    public class TriStateTreeView : TreeView
    {
        public enum TriStateStyles
        {
            Standard
        }

        public TriStateTreeView()
        {
            CheckBoxes = true;
        }

        public TriStateStyles TriStateStyleProperty { get; set; }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            // Each child set here raises AfterCheck in its turn, so a tick, by a click or by the
            // program, reaches every node below.
            foreach (TreeNode node in e.Node.Nodes)
                node.Checked = e.Node.Checked;
            base.OnAfterCheck(e);
        }
    }
}
