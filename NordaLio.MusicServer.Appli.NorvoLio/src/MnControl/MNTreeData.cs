/*
 * Wraps WinForms tree nodes and carries extra per-node data for the tree control. MNTreeData keeps
 * no state of its own: name, icon indexes and Tag read and write the wrapped TreeNode directly.
 * MNTreeViewNodeTag holds data that cannot be assigned to a TreeNode directly, in separate fields:
 * a tag object, suffix image index lists for normal, selected and unfocused-selected display, and
 * a disabled flag. ScrollChangeEventArgs carries no data beyond EventArgs.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// Implements a straightforward node of a MnTreeView.
	/// </summary>
	public class MNTreeData
	{
		// --------------------------------------------------
		// 表示データ
		// --------------------------------------------------
		
		// 表示データ
		public TreeNode treeNode;

		// --------------------------------------------------
		// メソッド
		// --------------------------------------------------
		public MNTreeData()
			: base()
		{
			treeNode = new TreeNode();
		}
		public MNTreeData( TreeNode tn )
			: base()
		{
			// Keeps the given node itself rather than a copy, so property writes change that node.
			// A null node makes every property throw.
			treeNode = tn;
		}
		public MNTreeData(string n, int icon, int selIcon, object dat)
			: base()
		{
			// The node must exist before the setters below run, because each one writes through
			// treeNode.
			treeNode = new TreeNode();
			name = n;
			iconIdx = icon;
			selectedIconIdx = selIcon;
			Tag = dat;
		}

		// --------------------------------------------------
		// プロパティ
		// --------------------------------------------------
		public string name
		{
			get
			{
				return treeNode.Text;
			}
			set
			{
				treeNode.Text = value;
			}
		}
		public int iconIdx
		{
			get
			{
				return treeNode.ImageIndex;
			}
			set
			{
				treeNode.ImageIndex = value;
			}
		}
		public int selectedIconIdx
		{
			get
			{
				return treeNode.SelectedImageIndex;
			}
			set
			{
				treeNode.SelectedImageIndex = value;
			}
		}
		public object Tag
		{ 
			get
			{
				return treeNode.Tag;
			}
			set
			{
				treeNode.Tag = value;
			}
		}
	}

	/// <summary>
	/// MnTreeViewNodeの直接代入できないデータをまとめたクラス
	/// </summary>
	public class MNTreeViewNodeTag
	{
		// --------------------------------------------
		// 表示データ
		// --------------------------------------------
		protected object	P_Tag;
		// Suffixアイコン
		protected ArrayList	P_SuffixImageIndexArray = new ArrayList();
		/// <summary>
		/// All three lists start empty, so callers can add to them without creating a list first; a
		/// setter may replace one with any list, including null.
		/// </summary>
		protected ArrayList	P_SuffixImageIndexArraySelected = new ArrayList();
		protected ArrayList	P_SuffixImageIndexArraySelectedNoneFocus = new ArrayList();
		// ステータス
		protected bool		P_DesableStatus = false;

		public MNTreeViewNodeTag()
		{
		}

		// --------------------------------------------
		// プロパティ
		// --------------------------------------------
		public object Tag
		{
			get
			{
				return P_Tag;
			}
			set
			{
				P_Tag = value;
			}
		}
		public ArrayList SuffixImageIndexArray
		{
			get
			{
				return P_SuffixImageIndexArray;				
			}
			set
			{
				P_SuffixImageIndexArray = value;
			}
		}
		public ArrayList SuffixImageIndexArraySelected
		{
			get
			{
				return P_SuffixImageIndexArraySelected;				
			}
			set
			{
				P_SuffixImageIndexArraySelected = value;
			}
		}
		public ArrayList SuffixImageIndexArraySelectedNoneFocus
		{
			get
			{
				return P_SuffixImageIndexArraySelectedNoneFocus;
			}
			set
			{
				P_SuffixImageIndexArraySelectedNoneFocus = value;
			}
		}
		public bool DesableStatus
		{
			get
			{
				return P_DesableStatus;
			}
			set
			{
				P_DesableStatus = value;
			}
		}

		/// <summary>
		/// Same effect as assigning false to DesableStatus.
		/// </summary>
		public void DesableStatus_Clear()
		{
			P_DesableStatus = false;
		}

	}

	/// <summary>
	/// スクロールチェンジイベント引数
	/// </summary>
	public class ScrollChangeEventArgs : EventArgs
	{
        /// <summary>
        /// Carries no fields; a handler learns only that a scroll change happened.
        /// </summary>
        public ScrollChangeEventArgs()
		{
		}
	}

}
