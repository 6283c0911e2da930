/*
 * Thin holders for tree view data. MNTreeData stores nothing of its own: it exposes a TreeNode's
 * text, image index, selected image index and Tag through its own properties. MNTreeViewNodeTag
 * holds a payload object, a disabled flag and three lists of extra image indices, one each for the
 * normal, selected and selected-without-focus appearances.
 */
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
	/// <summary>
	/// TreeNodeクラスへのアクセスインターフェイスと使用するデータを実装します
	/// </summary>
	public class MNTreeData 
	{
		/// <summary>
		/// Public, so callers can reach or replace the node directly; each property reads and
		/// writes through whichever node is stored here.
		/// </summary>
		public TreeNode	treeNode;
		public	MNTreeData()
		{
			treeNode	=	new TreeNode();
		}
		/// <summary>
		/// Wraps an existing node without making a new one, so changes made through this object
		/// show on that node.
		/// </summary>
		public	MNTreeData(TreeNode tn)
		{
			treeNode	=	tn;
		}
		public	MNTreeData(string n, int  icon, int selIcon, object dat)
		{
			// The node must exist before the property setters run, since each of them forwards to
			// it.
			treeNode	=	new TreeNode();
			name	=	n;
			iconIdx	=icon;
			selectedIconIdx	=	selIcon;
			// The data object is stored on the node's Tag, not in this class.
			Tag	=	dat;
		}
		//nodeの名前
		public string name
		{
			get
			{
				return	treeNode.Text;
			}
			set
			{
				treeNode.Text	=	value;
			}
		}
		//アイコン
		public int iconIdx
		{
			get
			{
				return	treeNode.ImageIndex;
			}
			set
			{
				treeNode.ImageIndex	=	value;
			}
		}
		//アイコン
		public int selectedIconIdx
		{
			get
			{
				return	treeNode.SelectedImageIndex;
			}
			set
			{
				treeNode.SelectedImageIndex	=	value;
			}
		}
		/// Tag
		public object Tag
		{
			get
			{
				return	treeNode.Tag;
			}
			set
			{
				treeNode.Tag	=	value;
			}
		}
	}

	public class MNTreeViewNodeTag
	{
		protected	object				P_Tag;
		protected	bool				P_DesableStatus;
		/// <summary>
		/// Each list starts empty rather than null, so callers can add indices at once; the setters
		/// can replace a list, including with null.
		/// </summary>
		protected	System.Collections.ArrayList	P_SuffixImageIndexArray = new System.Collections.ArrayList();
		protected	System.Collections.ArrayList	P_SuffixImageIndexArraySelected = new System.Collections.ArrayList();
		protected	System.Collections.ArrayList	P_SuffixImageIndexArraySelectedNoneFocus = new System.Collections.ArrayList();
		public MNTreeViewNodeTag()
		{
		}
		public object Tag
		{
			get
			{
				return P_Tag;
			}
			set
			{
				P_Tag	=	value;
			}
		}
		public System.Collections.ArrayList SuffixImageIndexArray
		{
			get
			{
				return P_SuffixImageIndexArray;
			}
			set
			{
				P_SuffixImageIndexArray	=	value;
			}
		}
		public System.Collections.ArrayList SuffixImageIndexArraySelected
		{
			get
			{
				return P_SuffixImageIndexArraySelected;
			}
			set
			{
				P_SuffixImageIndexArraySelected	=	value;
			}
		}
		public System.Collections.ArrayList SuffixImageIndexArraySelectedNoneFocus
		{
			get
			{
				return P_SuffixImageIndexArraySelectedNoneFocus;
			}
			set
			{
				P_SuffixImageIndexArraySelectedNoneFocus	=	value;
			}
		}
		public bool	DesableStatus
		{
			get
			{
				return	P_DesableStatus;
			}
			set
			{
				P_DesableStatus	=	value;
			}
		}
		public void	DesableStatus_Clear()
		{
			// Only resets the flag to false; the tag and the image lists are left as they are.
			P_DesableStatus	=	false;
		}
	}
}
