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
            // Children set here raise AfterCheck with an Unknown action, so only the user's own
            // tick is passed down.
            if (e.Action != TreeViewAction.Unknown)
                CheckChildren(e.Node.Nodes, e.Node.Checked);
            base.OnAfterCheck(e);
        }

        static void CheckChildren(TreeNodeCollection nodes, bool isChecked)
        {
            foreach (TreeNode node in nodes)
            {
                node.Checked = isChecked;
                CheckChildren(node.Nodes, isChecked);
            }
        }
    }
}
