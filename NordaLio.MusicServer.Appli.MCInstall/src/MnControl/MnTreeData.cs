/*
 * Wraps a WinForms TreeNode so callers can set its text, image indexes and tag through plain
 * properties; every property reads and writes the wrapped node, so the wrapper keeps no state of
 * its own.
 */
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MNTreeData 
	{
		public TreeNode	treeNode;
    public MNTreeData()
		{
			this.treeNode = new TreeNode();
		}
		/// <summary>
		/// Wraps an existing node without copying it.
		/// </summary>
		public MNTreeData(TreeNode tn)
		{
			treeNode = tn;
		}
    public MNTreeData(string n, int icon, int selIcon, object dat)
		{
			this.treeNode = new TreeNode();
			this.name = n;
			this.iconIdx = icon;
			this.selectedIconIdx = selIcon;
			this.Tag = dat;
		}
		public string name {
			get {
				return this.treeNode.Text;
			}
			set {
				this.treeNode.Text = value;
			}
		}
		public int iconIdx {
			get {
				return this.treeNode.ImageIndex;
			}
			set {
				this.treeNode.ImageIndex = value;
			}
		}
		public int selectedIconIdx {
			get {
				return this.treeNode.SelectedImageIndex;
			}
			set {
				this.treeNode.SelectedImageIndex = value;
			}
		}
		public object Tag {
			get {
				return this.treeNode.Tag;
			}
			set {
				this.treeNode.Tag = value;
			}
		}
	}

}
