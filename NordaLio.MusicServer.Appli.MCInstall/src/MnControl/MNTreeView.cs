/*
 * A custom-drawn tree control that keeps a hidden WinForms TreeView as its data model and paints
 * that model's nodes itself. The displayNodes list holds the visible rows in depth-first order and
 * is rebuilt by UpdateDisplayNode after each insert, removal, expand, collapse or toggle; hit
 * testing, arrow and page keys, drag auto-scroll and the edit box's position all index into it.
 * Scrolling is kept as TopLine, the 1-based number of the first visible row, with DispLine, the
 * visible row count set from outside the class. Selection (the hidden tree's SelectedNode) and
 * keyboard focus (FocusNode) are tracked separately, and renaming uses an edit box added as a
 * child control on F2.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MNTreeView : System.Windows.Forms.Control
	{
		// 基本ID （アプリ側での割り当ての目安）
		public enum ContainerID : int {
			Disc = 0,
			DiscAlbum = Disc + 1,
			Artist = Disc + 2, 
			ArtistArtist = Disc + 3,
			Genre = Disc + 4,
			GenreGenre = Disc + 5,
			AllTracks = Disc + 6,
		};

		/// <summary>
		/// Indexes passed to SystemImages.Draw for the expand glyph slot drawn in front of each
		/// row.
		/// </summary>
		public enum SystemImageID : int {
			ROOT_OPEN = 0,
			ROOT_CLOSE = 1,
			OPEN = 2,
			CLOSE = 3,
			VLINE = 4,
			HLINE = 5,
			LLINE = 6,
			TLINE = 7,
		}

		#region 描画のパラメータ等（Constant）
		/// <summary>
		/// Copied into the hidden tree's ItemHeight in the constructor; all row arithmetic reads
		/// that property afterwards.
		/// </summary>
		private const int ItemHeight_Default = 16;		// アイテムの高さ
		private const int Item_XOffset = 6;						// アイテム表示左位置
		private const int SelectBox_XOffset = 2;			// 選択枠左からの開始位置

		/// <summary>
		/// Both the indent per tree level and the width reserved for the system glyph, e.g. a
		/// level-2 row starts at 6 + 2*16 = 38 and its icon at 54.
		/// </summary>
		private const int ItemLevelShiftX = 16;				// アイテムのレベルシフトピクセル数
		/// <summary>
		/// Milliseconds the pointer must stay on the same row during a drag before DragOver scrolls
		/// or expands.
		/// </summary>
		private const int DragScrollInterval = 500;		//ドラッグオーバー処理でスクロールする間隔
		#endregion

		#region メンバー変数
		private System.ComponentModel.Container components;
		/// <summary>
		/// Index 0 is the first row of the whole list, not the first on screen; it stays null until
		/// UpdateDisplayNode first runs, which is why readers check for null.
		/// </summary>
		private ArrayList displayNodes = null;		//表示中のノードリスト
		/// <summary>
		/// DoubleClick carries no button, so MouseDown records it here and the double-click handler
		/// acts only when it was the left one.
		/// </summary>
		private MouseButtons LastClickButton;			//最後の処理で、クリックされたボタン
		private int PControlKind;
		private MNImageManager PSystemImages;
		private MNImageManager PIconImages;
		private System.Drawing.Color PBoxSelColor;
		private System.Drawing.Color PStrSelColor;
		private System.Windows.Forms.TreeView treeData;
		private System.Drawing.Color PStrColor;
		private MnTrackEditBox TrackEdit;
		/// <summary>
		/// Time the pointer entered the current drop row or last caused an auto-scroll.
		/// </summary>
		private DateTime DragOverPrevTime;
		#endregion

		#region イベントハンドラ
		public delegate void ItemEventHandler(object o, ItemEventArgs td);
		private ItemEventHandler itemSelectHandler;
		private ItemEventHandler itemDoubleClickHandler;
		private ItemEventHandler itemRightClickHandler;
		private ItemEventHandler itemExpandHandler;
		#endregion

		#region パブリックイベント
		/// <summary>
		/// Raised by the SelectedNode setter for every non-null assignment, so mouse clicks and
		/// arrow keys raise it too.
		/// </summary>
		public event ItemEventHandler ItemSelect {
			add {
				lock(this) {
					itemSelectHandler += value;
				}
			}
			remove {
				lock (this) {
					itemSelectHandler -= value;
				}
			}
		}

		public event ItemEventHandler ItemDoubleClick {
			add {
				lock (this) {
					itemDoubleClickHandler += value;
				}
			}
			remove {
				lock (this) {
					itemDoubleClickHandler -= value;
				}
			}
		}

		/// <summary>
		/// Raised from the context menu's Popup handler, after all items are re-enabled, so
		/// subscribers can disable items for the selected node.
		/// </summary>
		public event ItemEventHandler ItemRightClick {
			add {
				lock (this) {
					itemRightClickHandler += value;
				}
			}
			remove {
				lock (this) {
					itemRightClickHandler -= value;
				}
			}
		}
			
		/// <summary>
		/// Raised before a collapsed node expands; children a subscriber adds then are included
		/// when the row list is rebuilt right after.
		/// </summary>
		public event ItemEventHandler ItemExpand {
			add {
				lock (this) {
					itemExpandHandler += value;
				}
			}
			remove {
				lock (this) {
					itemExpandHandler -= value;
				}
			}
		}

		#endregion

		#region コンストラクタ・デストラクタ
		public MNTreeView()
		{
			// Must run first because it creates treeData, which the lines below configure.
			InitializeComponent();

			// WinForms rejects a transparent BackColor unless SupportsTransparentBackColor is set
			// first, so the order of these two lines matters.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;

			// All drawing happens in OnPaint, double-buffered, so the control paints every row
			// itself.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);

			SetStyle(ControlStyles.DoubleBuffer, true);

			// Lets the control take focus, which MouseDown requests and the key handlers need.
			SetStyle(ControlStyles.Selectable, true);

			this.PageMoveNum = 5;
      this.AllowDrop = true;

			this.LostFocus += new EventHandler(CMNTreeView_LostFocut);

			// アイテムのでふぉ高さ。
			this.treeData.ItemHeight = MNTreeView.ItemHeight_Default;
			this.treeData.Visible = false;

			// DrawNode and GetSelectNodeX skip a column whose manager is null, so setting either
			// property to null removes that column.
			this.SystemImages = new MNImageManager();
      this.IconImages = new MNImageManager();

			this.IconImages.AnimChange += new EventHandler(IconImage_AnimChange);
			this.TrackEdit = new MnTrackEditBox();

			// エディットボックスのバックの色を指定
			this.TrackEdit.BackColor = System.Drawing.Color.FromArgb(124,132,172);
			this.TrackEdit.Location = new System.Drawing.Point(0,0);
			// MouseDown calls EditFinish only while this is enabled; EditStart enables it.
			this.TrackEdit.Enabled = false;
			// コンテキストメニューの設定
			this.CtMenu = new ContextMenu();

			// メニューが表示されたら、表示
			this.CtMenu.Popup += new EventHandler(CtMenu_Popup);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region コントロール（Windowオブジェクト）の初期化
		/// <summary>
		/// Attaches the mouse, key, drag, focus and resize handlers to this control's own events.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MNTreeView));
			this.treeData = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			this.treeData.ImageIndex = -1;
			this.treeData.Location = new System.Drawing.Point(17, 17);
			this.treeData.Name = "treeData";
			this.treeData.SelectedImageIndex = -1;
			this.treeData.TabIndex = 0;
			this.AllowDrop = true;
			this.Size = new System.Drawing.Size(288, 280);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(CMNTreeView_KeyPress);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(CMNTreeView_DragEnter);
			this.Resize += new EventHandler(CMNTreeView_Resize);
			this.GotFocus += new EventHandler(CMNTreeView_GotFocus);
			this.DragLeave += new EventHandler(CMNTreeView_DragLeave);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(CMNTreeView_DragDrop);
			this.KeyDown += new KeyEventHandler(CMNTreeView_KeyDown);
			this.DoubleClick += new EventHandler(CMNTreeView_DoubleClick);
			this.DragOver += new System.Windows.Forms.DragEventHandler(CMNTreeView_DragOver);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(CMNTreeView_MouseDown);
			this.ResumeLayout(false);
		}

		#endregion

		#region 描画メソッド
		/// <summary>
		/// The first row is drawn at -(TopLine-1)*ItemHeight, e.g. TopLine 3 with 16-pixel rows
		/// starts at -32 so row index 2 lands at y 0; rows above and below the viewport are still
		/// drawn and fall outside the painted area.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int count = 0;
			int tmp = (this.TopLine - 1) * treeData.ItemHeight;

			this.DrawNodeCollection(g, this.treeData.Nodes, MNTreeView.Item_XOffset, 
				-tmp, 0, ref count);

			base.OnPaint (e);
		}
   
		/// <summary>
		/// Walks the tree in the same depth-first order as AddDisplayNode, so count matches each
		/// node's index in displayNodes; it is passed by ref so nested levels continue the
		/// numbering.
		/// </summary>
		private void DrawNodeCollection(Graphics g, TreeNodeCollection tnc, int x, int y, int level, ref int count)
		{
			for (int i = 0; i < tnc.Count; ++i) {
				DrawNode(g, tnc[i], x, y, level, count);
				++count;
				if (tnc[i].IsExpanded) DrawNodeCollection(g, tnc[i].Nodes, x, y, level + 1, ref count);
			}
		}

		/// <summary>
		/// Lays out one row left to right: highlight, focus rectangle, glyph slot, icon, then text,
		/// advancing x1 after each.
		/// </summary>
		private void DrawNode(Graphics g, TreeNode tn, int x, int y, int level, int count)
		{
			int x1, y1;

			int levelShiftX = MNTreeView.ItemLevelShiftX;
			x1 = x + level * levelShiftX;
			y1 = y + count * treeData.ItemHeight;

			// 選択行の場合背景を表示する
			if(treeData.SelectedNode == tn) {
				// The selected row and the current drop target share BoxSelColor.
				g.FillRectangle(new SolidBrush(this.BoxSelColor), 
					x1, y1, base.Width - 4, treeData.ItemHeight);
			}
			else if(this.DropTarget == tn) {
				g.FillRectangle(new SolidBrush(this.BoxSelColor), 
					x1, y1, base.Width - 4, treeData.ItemHeight);
			}
			// フォーカスしているコントロールで、FocusNodeの場合
			if(this.Focused && this.FocusNode == tn) {
				// Drawn only while the control has focus; the GotFocus and LostFocus handlers
				// repaint so it appears and disappears.
				ControlPaint.DrawFocusRectangle(g, 
					new Rectangle(x1, y1, base.Width - 4, treeData.ItemHeight));
			}
			// ------------ システムアイコンを書く ----------------
			if (this.SystemImages != null) {
				// Root rows show an open or closed glyph only when they have children; a childless
				// root pulls x1 back by one slot so the shared advance below cancels out, e.g. 6 -
				// 16 + 16 = 6.
				if (level == 0) {
					// 根元 +　−の表示
					if (tn.Nodes.Count > 0) {
						if (tn.IsExpanded) {
							this.SystemImages.Draw((int)SystemImageID.ROOT_OPEN, g, x1, y1);
						}
						else {
							this.SystemImages.Draw((int)SystemImageID.ROOT_CLOSE, g, x1, y1);
						}
					}
					else {
						// 子要素がないと実は、ＣＬＯＳＥ描画をしているので 文字の
						// 開始位置調整をしてます。
						x1 -= levelShiftX;
					}
				}
				else {
					// Rows below the root always fill the glyph slot: OPEN or CLOSE with children,
					// HLINE for a leaf.
					if (tn.Nodes.Count > 0) {
						if (tn.IsExpanded) {
							this.SystemImages.Draw((int)SystemImageID.OPEN, g, x1, y1);
						}
						else {
							this.SystemImages.Draw((int)SystemImageID.CLOSE, g, x1, y1);
						}
					}
					else {
						this.SystemImages.Draw((int)SystemImageID.HLINE, g, x1, y1);
					}
				}
				x1 += levelShiftX;
			}
			// ------------ アイコンを描画 ----------------
			if(this.IconImages != null) {
				CMNImageNode icon = null;
				// The selected row uses the node's SelectedImageIndex; when no image node comes
				// back, the text starts right after the glyph slot.
				if(treeData.SelectedNode == tn) {
					icon = this.IconImages.GetMNImageNode(tn.SelectedImageIndex);
				}
				else {
					icon = this.IconImages.GetMNImageNode(tn.ImageIndex);
				}
				if(icon != null) {
					icon.Draw(g, x1, y1 + 1);
					x1 += icon.Rect.Width;
				}
			}
			// テキストの描画
			if(treeData.SelectedNode == tn) {
				g.DrawString(tn.Text, this.Font, 
					new SolidBrush(this.StrSelColor), x1, y1 + 2);
			}
			else {
				g.DrawString(tn.Text, this.Font, 
					new SolidBrush(this.StrColor), x1, y1 + 2);
			}
		}		
		#endregion

		#region Event　ハンドラ
		// サイズ変更のハンドラ
		private void CMNTreeView_Resize(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		// アイコンイメージのアニメ変更ハンドラ
		private void IconImage_AnimChange(object o, EventArgs e)
		{
			this.Invalidate();
		}

		// コンテキストメニューの状態が変わるのでイベント発生
		private void CtMenu_Popup(object sender, EventArgs e)
		{
			// Items are re-enabled before the event so a subscriber's disabling from an earlier
			// popup does not carry over.
			for(int i = 0; i < this.CtMenu.MenuItems.Count; i++) {
				this.CtMenu.MenuItems[i].Enabled = true;
			}
			// MouseDown sets SelectedNode before showing the menu, so this is normally the
			// right-clicked node.
			OnTreeContext(new ItemEventArgs(new MNTreeData(this.SelectedNode)));
		}

		// マウスのボタンが押されたとき
		private void CMNTreeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// 最後にクリックされたボタン
			LastClickButton = e.Button;

			// An open edit is committed before the click moves the selection.
			if(this.TrackEdit.Enabled) {
				EditFinish();
			}
		
			int count;
			int tmp = (TopLine - 1) * treeData.ItemHeight;
			// Row index is (e.Y + (TopLine-1)*ItemHeight) / ItemHeight, e.g. TopLine 4, 16-pixel
			// rows, e.Y 40 gives (40+48)/16 = 5, the sixth row.
			count = ((e.Y + tmp) / treeData.ItemHeight);
			// Clicks below the last row change nothing.
			if(treeData.ItemHeight != 0 && displayNodes != null && displayNodes.Count > count) {
				TreeNode tn = (TreeNode)displayNodes[count];
				if(tn != null) {
					// Focus is taken before FocusNode is set, so the node chosen by the GotFocus
					// handler is then replaced by the clicked one.
					this.Focus();
					SelectedNode = tn;
					FocusNode = tn;
					// 右クリックのとき、コンテキストメニューがあれば表示
					if(e.Button == MouseButtons.Right && this.CtMenu != null) {
						// Showing the menu fires its Popup handler, which raises ItemRightClick.
						CtMenu.Show(this, new System.Drawing.Point(e.X, e.Y));
					}
				}
			}
		}

		// ダブルクリックのハンドラ
		private void CMNTreeView_DoubleClick(object sender, EventArgs e)
		{
			if(LastClickButton == MouseButtons.Left) {
				// This is the node selected by the first click's MouseDown.
				TreeNode tn = treeData.SelectedNode;
				if(tn != null) {
					if(tn.Nodes.Count > 0) {
						// Nodes with children toggle; leaves only raise ItemDoubleClick.
						NodeToggle(tn);
					}
					OnItemDoubleClick(new ItemEventArgs(new MNTreeData(tn)));
					this.Invalidate();
				}
			}
		}
		
		// ドラッグインしたとき
		private void CMNTreeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.DragOverPrevTime = DateTime.Now;
			// ドロップターゲットをクリアしておく
			DropTarget = null;
		}
		
		// ドラッグオーバーされたとき
		private void CMNTreeView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			DateTime NowTime = DateTime.Now;
			TimeSpan OverSpan = NowTime - DragOverPrevTime;

			// Drag coordinates are in screen space; GetNodeIndex returns -1 below the last row.
			int index = GetNodeIndex(PointToClient(new Point(e.X, e.Y)));
			if(index >= 0 && displayNodes != null) {
				// Moving onto another row restarts the hover timer, so auto actions need a steady
				// hover on one row.
				if(displayNodes[index] != DropTarget) {
					// 初期化
					DropTarget = (TreeNode)displayNodes[index];
					DragOverPrevTime = NowTime;
				}
				else {
					// After the interval, the top visible row scrolls up, a row at or past the
					// bottom scrolls down, and any other row expands; e.g. TopLine 3 and DispLine
					// 10 show indexes 2 to 11, so index 2 scrolls up, 12 or more scrolls down, and
					// 3 to 11 expand.
					if((int)OverSpan.TotalMilliseconds > DragScrollInterval) {
						DragOverPrevTime = NowTime;
						// スクロールハンドル
						if(TopLine - 1 >= index) {
							index--;
							if(index < 0) index = 0;
							DropTarget = (TreeNode)displayNodes[index];
							TopLine--;
							// TopLine is kept at 1 or more.
							if(this.TopLine < 1) { TopLine = 1; }
							OnTopLineChange(new TopLineChangeEventArgs(this.TopLine));
							Invalidate();
						}
						else if(this.TopLine - 1 + this.DispLine <= index) {
							index++;
							if(index >= displayNodes.Count) index = displayNodes.Count - 1;
							DropTarget = (TreeNode)displayNodes[index];
							TopLine++;
							OnTopLineChange(new TopLineChangeEventArgs(this.TopLine));
							Invalidate();
						}
						else {
							// NodeExpand ignores a node that is already expanded.
							NodeExpand((TreeNode)displayNodes[index]);
						}
					}
				}
			}
			else {
				// Off the rows the highlight is cleared and the timer restarted.
				DropTarget = null;
				DragOverPrevTime = NowTime;
			}
		}
		
		// ドラッグオーバーしなくなったとき
		private void CMNTreeView_DragLeave(object sender, EventArgs e)
		{
			DropTarget = null;
		}

		// ドロップされたとき
		private void CMNTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			DropTarget = null;
		}

		/// <summary>
		/// Only data in the MNCLIPDATA format gets the Move effect; it is set before the base call
		/// so DragEnter subscribers see it.
		/// </summary>
		protected override void OnDragEnter(System.Windows.Forms.DragEventArgs e)
		{
			// ドラッグされているものがTreeレベルならそれ用の<Effect>に
			if(e.Data.GetDataPresent("MNCLIPDATA")) {
				e.Effect = DragDropEffects.Move;
			}
			base.OnDragEnter (e);
		}

		protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
		{
			// ドラッグされているものがTreeレベルならそれ用の<Effect>に
			if(e.Data.GetDataPresent("MNCLIPDATA")) {
				e.Effect = DragDropEffects.Move;
			}
			base.OnDragOver (e);
		}

		protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("MNCLIPDATA")) {
				MnDragData drag = (MnDragData) e.Data.GetData("MNCLIPDATA");
			}
			base.OnDragDrop (e);
		}

		/// <summary>
		/// A child control such as the edit box passes its key messages to the parent here;
		/// ProcessKeyEventArgs raises this control's key events for them, which is how Enter and
		/// Escape typed in the edit box reach CMNTreeView_KeyDown.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// +キーや-キーで<Expand><Collapse>が行われた場合の
			// ハンドルをするため!?OverRide
			ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview(ref m);
		}

		private void CMNTreeView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// リターンの場合
			if(e.KeyChar == (char) Keys.Return) {
				// フォーカスノードがリストフォーカスにない場合
				if(this.FocusNode != this.treeData.SelectedNode) {
					// 選択アイテムを<FocusNode>に
					SelectedNode = this.FocusNode;
				}
			}
		}

		// 上下ページキーのアイテム移動数
		private int PPageMoveNum;

		// キー入力のハンドル
		private void CMNTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter commits an edit, Escape drops the edit box without writing its text back, and
			// page keys move only the focus row by PageMoveNum without changing the selection.
			switch(e.KeyCode) {
				case Keys.Return:
					EditFinish();
					break;

				case Keys.Escape:
					Controls.Remove(TrackEdit);
					break;

				case Keys.Prior:		// ページUp
					MoveFocus(-this.PageMoveNum);
					break;
				case Keys.Next:			// ページDown
					MoveFocus(this.PageMoveNum);
					break;
				case Keys.F2:
					if(this.SelectedNode != null) {
						EditStart(this.SelectedNode);
					}
					break;
			}
		}

		// Expand Collapse の処理用
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Arrow keys are handled here and return true so they are not used to move between
			// controls; each one ends by selecting the focus row, raising ItemSelect.
			switch(keyData) {
				case Keys.Up:
					MoveFocus(-1);
					SelectedNode = FocusNode;
					return true;
				case Keys.Down:
					MoveFocus(1);
					SelectedNode = FocusNode;
					return true;
				case Keys.Left:
					if(FocusNode != null) {
						// Left collapses an expanded parent, otherwise moves up to the parent.
						if(FocusNode.Nodes.Count > 0) {
							if(FocusNode.IsExpanded) {
								NodeCollapse(FocusNode);
							}
							else if(FocusNode.Parent != null) {
								FocusNode = FocusNode.Parent;
							}
						}
						else if(FocusNode.Parent != null) {
							FocusNode = FocusNode.Parent;
						}
						Invalidate();
					}
					SelectedNode = FocusNode;
					return true;
				case Keys.Right:
					if(FocusNode != null) {
						// Right expands a collapsed node, or steps into the first child of an
						// expanded one.
						if(!FocusNode.IsExpanded) {
							this.NodeExpand(FocusNode);
							Invalidate();
						}
						else if(FocusNode.Nodes.Count > 0) {
							FocusNode = FocusNode.Nodes[0];
							Invalidate();
						}
					}
					SelectedNode = FocusNode;
					return true;
			}
			// 他のキーは通常のハンドルをとおす
			return base.ProcessDialogKey(keyData);
		}

    /// <summary>
    /// Rebuilds the whole row list from the roots and stores its length in AllLine, which raises
    /// ListNumChange only when the count changed.
    /// </summary>
    public void UpdateDisplayNode()
		{
			displayNodes = new ArrayList();

			foreach(TreeNode tn in this.treeData.Nodes) {
				AddDisplayNode(tn);
			}
			this.AllLine = displayNodes.Count;
		}

		/// <summary>
		/// Pre-order, descending only into expanded nodes; the painter relies on this exact order.
		/// </summary>
		private void AddDisplayNode(TreeNode tn)
		{
			if(displayNodes != null) {
				displayNodes.Add(tn);
				if(tn.IsExpanded) {
					foreach(TreeNode item in tn.Nodes) {
						AddDisplayNode(item);
					}
				}
			}
		}

		/// <summary>
		/// Linear search by reference; -1 when the node is not a visible row or the list has not
		/// been built.
		/// </summary>
		private int GetDisplayNodeIndex(TreeNode tn)
		{
			if(displayNodes != null) {
				for(int count = 0; count < displayNodes.Count; count++) {
					if(displayNodes[count] == tn) {
						return count;
					}
				}
			}
			return -1;
		}
	
		// 本当にあるかチェック
		private bool CheckDisplayNode(TreeNode tn)
		{
			if(GetDisplayNodeIndex(tn) == -1) {
				return false;
			}
			return true;
		}

		// アイテム表示ノードの追加
		public void AddNode(MNTreeData parent, int idx, MNTreeData data)
		{
			// データがあるなら<Node>を追加
			if(parent != null) {
				parent.treeNode.Nodes.Insert(idx, data.treeNode);
			}
			else {
				treeData.Nodes.Insert(idx, data.treeNode);
			}
			UpdateDisplayNode();
		}

		// アイテム表示ノードの削除
		public void RemoveNode(MNTreeData data)
		{
			// Detaches the node with its whole subtree from the hidden tree before the rows are
			// rebuilt.
			if(data.treeNode != null) {
				data.treeNode.Remove();
			}
			UpdateDisplayNode();
		}

		// TreeNodeをExpand
		public void NodeExpand(TreeNode tn)
		{
			if(tn != null) {
				// コントロールが固定ＩＤのときのみ表示し、
				// 表示した際にイベント発行
				if(tn.IsExpanded == false) {
					// ItemExpand is raised only when the node is actually collapsed, and before it
					// opens.
					OnBeforeExpand(new ItemEventArgs(new MNTreeData(tn)));
					tn.Expand();
					UpdateDisplayNode();
				}
			}
		}
		// TreeNodeをCollapse
		public void NodeCollapse(TreeNode tn)
		{
			if(tn != null) {
				tn.Collapse();
				UpdateDisplayNode();
				// If the focus row was inside the collapsed subtree, or focus was null, focus
				// moves to the collapsed node.
				if(!CheckDisplayNode(FocusNode)) {
					FocusNode = tn;
				}
			}
		}
		// TreeNodeをTogle
		public void NodeToggle(TreeNode tn)
		{
			if(tn != null) {
				if(tn.IsExpanded == false) {
					// ItemExpand is raised only when the toggle opens the node.
					OnBeforeExpand(new ItemEventArgs(new MNTreeData(tn)));
				}
				tn.Toggle();
				UpdateDisplayNode();
				if(!CheckDisplayNode(FocusNode)) {
					FocusNode = tn;
				}
			}
		}

		// Nodeの表示チェック
		public void NodeEnsureVisible(TreeNode tn)
		{
			// pos is a 1-based row number like TopLine; a node that is not a row gives 0 and
			// nothing scrolls.
			int pos = GetDisplayNodeIndex(tn) + 1;
			if(pos > 0) {
				if(TopLine > pos) {
					TopLine = pos;
					OnTopLineChange(new TopLineChangeEventArgs(this.TopLine));
					Invalidate();
				}
				else if(DispLine + TopLine <= pos) {
					TopLine = pos - DispLine + 1;
					OnTopLineChange(new TopLineChangeEventArgs(this.TopLine));
					Invalidate();
				}
			}
		}

		// ある座標にあるTreeViewにあるNodeのIndexを返す（表示中のベース）
		public int GetNodeIndex(Point pt)
		{
			if(displayNodes != null) {
				int index = TopLine - 1;
				if(ItemHeight != 0) {
					// Integer division truncates toward zero, so a point a few pixels above the
					// control still counts as the top row.
					index += pt.Y / ItemHeight;
				}
				if (displayNodes.Count > index) {
					return index;
				}
			}
      return -1;
		}

		// ある座標にあるTreeViewにあるNodeをゲット（表示中のベース）
		public MNTreeData GetNodeAt(Point pt)
		{
			if(displayNodes != null) {
				int index = GetNodeIndex(pt);
				if(index >= 0) {
					// A new wrapper around the row's node, not a copy of it.
					return new MNTreeData((TreeNode)displayNodes[index]);
				}
			}
			return null;
		}

		// 指定したの位置に移動して移動後のIDを返す
		public int MoveFocus(int movenum)
		{
			int pos = 0;
      if(displayNodes != null) {
				if(FocusNode != null) {
					// The target is clamped to the first and last rows, e.g. row 3 moved by -5
					// becomes row 0; the FocusNode setter then scrolls it into view.
					pos = GetDisplayNodeIndex(FocusNode) + movenum;
					if(pos < 0) {
						pos = 0;
					}
					else if(displayNodes.Count <= pos) {
						pos = displayNodes.Count - 1;
					}
					FocusNode = (TreeNode)displayNodes[pos];
					Invalidate();
				}
				else {
					// With no focus row the first row takes focus and 0 is returned.
					FocusNode = (TreeNode)displayNodes[0];
					Invalidate();
				}
			}
			return pos;
		}

		#region TreeView状態変化にともなうハンドル処理
		// フォーカスを得たときに起きるイベントハンドル処理
		private void CMNTreeView_GotFocus(object sender, EventArgs e)
		{
			// A missing or hidden focus row falls back to the first root; a visible one is
			// scrolled into view.
			if(FocusNode == null) {
				if(treeData.Nodes.Count > 0) {
					FocusNode = treeData.Nodes[0];
				}
			}
			else {
				if(!CheckDisplayNode(FocusNode)) {
					if(treeData.Nodes.Count > 0) {
						FocusNode = treeData.Nodes[0];
					}
				}
				else {
					NodeEnsureVisible(FocusNode);
				}
			}
			Invalidate();
		}
		
		// フォーカスを失ったときに起きるイベントハンドル処理
		private void CMNTreeView_LostFocut(object o ,EventArgs e)
		{
			Invalidate();
		}
		#endregion
		
		#endregion
		#region イベント引数クラス
		// <TreeView>でイベント発生させるときに送る引数の形式
		public class ItemEventArgs : System.EventArgs 
		{
			private readonly MNTreeData td;
			public ItemEventArgs(MNTreeData d)
			{
				this.td = d;
			}
			public MNTreeData treeData {
				get {
					return this.td;
				}
			}
		}

		// TopLineイベント発生させるときに送る引数の形式
		public class TopLineChangeEventArgs : System.EventArgs
		{
			private int topline = 0;
			public TopLineChangeEventArgs(int allLine)
			{
				TopLine = allLine;
			}

			public int TopLine {
				get {
					return topline;
				}
				set {
					topline = value;
				}
			}
		}

		/// <summary>
		/// Carries the new number of visible rows.
		/// </summary>
		public class ListNumChangeEventArgs : System.EventArgs
		{
			private int dataNum = 0;
			public ListNumChangeEventArgs(int allLine)
			{
				this.DataNum = allLine;
			}
			public int DataNum {
				get {
					return dataNum;
				}
				set {
					dataNum = value;
				}
			}
		}
		#endregion

		#region パブリック　関数
		// アイテム選択イベント
		public void OnItemSelect(ItemEventArgs e)
		{
			if(this.itemSelectHandler != null) {
				this.itemSelectHandler(this, e);
			}
		}
	
		// コンテキストメニューイベント
		public void OnTreeContext(ItemEventArgs e)
		{
			if(this.itemRightClickHandler != null) {
				this.itemRightClickHandler(this, e);
			}
		}

		// 親子関係展開前処理イベント
		public void OnBeforeExpand(ItemEventArgs e)
		{
			if(this.itemExpandHandler != null) {
				this.itemExpandHandler(this, e);
			}
		}

		// プロテクト関数の処理
		// ダブルクリックイベント
		protected void OnItemDoubleClick(ItemEventArgs e)
		{
			if(this.itemDoubleClickHandler != null) {
				this.itemDoubleClickHandler(this, e);
			}
		}
		#endregion

		#region パブリック　プロパティ
		public string ControlID {
			get {
				return this.Name;
			}
			set {
				this.Name = value;
			}
		}

		public int ControlKind {
			get {
				return this.PControlKind;
			}
			set {
				this.PControlKind = value;
			}
		}

		// TreeViewのNodeコレクションそのままの<Nodes>
		public TreeNodeCollection Nodes {
			get {
				return treeData.Nodes;
			}
		}
		
		// アイコンイメージリスト
		public MNImageManager IconImages {
			get {
				return this.PIconImages;
			}
			set {
				this.PIconImages = value;
			}
		}

		// システムイメージ(+/-(/|/_)等のリスト
		public MNImageManager SystemImages {
			get {
				return this.PSystemImages;
			}
			set {
				this.PSystemImages = value;
			}
		}

		//選択中行の背景色
		public System.Drawing.Color BoxSelColor {
			get {
				return this.PBoxSelColor;
			}
			set {
				this.PBoxSelColor = value;
			}
		}

		//選択中行の文字色
		public System.Drawing.Color StrSelColor {
			get {
				return this.PStrSelColor;
			}
			set {
				this.PStrSelColor = value;
			}
		}

		//文字色
		public System.Drawing.Color StrColor {
			get {
				return this.PStrColor;
			}
			set {
				this.PStrColor = value;
			}
		}
	
		// アイテムの高さ
		public int ItemHeight {
			get {
				return treeData.ItemHeight;
			}
			set {
				treeData.ItemHeight = value;
			}
		}

		// 上下ページキーのアイテム移動数
		public int PageMoveNum {
			get {
				return this.PPageMoveNum;
			}
			set {
				this.PPageMoveNum = value;
			}
		}

		// フォーカスを持つ行
		private TreeNode PFocusNode = null;
		/// <summary>
		/// The setter scrolls the node into view, which can change TopLine and raise TopLineChange.
		/// </summary>
		public TreeNode FocusNode {
			get {
				return this.PFocusNode;
			}
			set {
				this.PFocusNode = value;
				if(this.PFocusNode != null) {
					NodeEnsureVisible(this.PFocusNode);
				}
			}
		}

		// 選択行
		public TreeNode SelectedNode {
			get {
				return treeData.SelectedNode;
			}
			// Assigning null clears the selection without raising ItemSelect or repainting.
			set {
				treeData.SelectedNode = value;
				if(value != null) {
					OnItemSelect(new ItemEventArgs(new MNTreeData(value)));
					Invalidate();
				}
			}
		}
		
		// ドロップターゲット用のアイテム
		private TreeNode PDropTarget = null;
		public TreeNode DropTarget {
			get {
				return this.PDropTarget;
			}
			// Repaints on every assignment, even of the same node.
			set {
				this.PDropTarget = value;
				this.Invalidate();
			}
		}

		// コンテキストメニューオブジェクト
		private ContextMenu	PCtMenu;
		public ContextMenu CtMenu {
			get {
				return this.PCtMenu;
			}
			set {
				this.PCtMenu = value;
			}
		}

		/// <summary>
		/// Raised only by drag auto-scroll and NodeEnsureVisible; setting TopLine directly does not
		/// raise it.
		/// </summary>
		protected void OnTopLineChange(TopLineChangeEventArgs e)
		{
			if(this.topLineChangeHandler != null) {
				this.topLineChangeHandler(this, e);
			}
		}

		protected void OnListNumChange(ListNumChangeEventArgs e)
		{
			if(this.listNumChangeHandler != null) {
				this.listNumChangeHandler(this, e);
			}
		}

		public delegate void TopLineChangeEventHandler(object
			sender, TopLineChangeEventArgs e);
		
		public delegate void ListNumChangeEventHandler(object 
			sender, ListNumChangeEventArgs e);

		private TopLineChangeEventHandler topLineChangeHandler;
		public event TopLineChangeEventHandler TopLineChange {
			add {
				lock (this) {
					this.topLineChangeHandler += value;
				}
			}
			remove {
				lock (this) {
					this.topLineChangeHandler -= value;
				}
			}
		}

		private ListNumChangeEventHandler listNumChangeHandler;
		public event ListNumChangeEventHandler ListNumChange {
			add {
				lock (this) {
					this.listNumChangeHandler += value;
				}
			}
			remove {
				lock (this ) {
					this.listNumChangeHandler -= value;
				}
			}
		}

		private int PDispLine;
		/// <summary>
		/// Not derived from the control's height here; scrolling uses it to find the bottom visible
		/// row.
		/// </summary>
		public int DispLine {
			get {
				return this.PDispLine;
			}
			set {
				this.PDispLine = value;
			}
		}
		private int PTopLine;
		public int TopLine {
			get {
				return this.PTopLine;
			}
			set {
				
				// An open edit is committed first because the edit box was placed for the old
				// scroll position.
				EditFinish();
			
				this.PTopLine = value;
				this.Invalidate();
			}
		}
		private int PAllLine;
		public int AllLine {
			get {
				return this.PAllLine;
			}
			set {
				int old = this.PAllLine;
				this.PAllLine = value;
				if(old != PAllLine) {
					OnListNumChange(new ListNumChangeEventArgs(PAllLine));
				}
			}
		}
		/// <summary>
		/// Text when editing began; EditFinish writes back only when the trimmed text differs from
		/// it.
		/// </summary>
		protected string BeforeModifyText;
		private int SelectNodeY;
		private int SelectNodeX;
		#endregion
	
		#region 編集時の処理
		/// <summary>
		/// Recomputes the x where DrawNode starts the text, using the node's depth as its level,
		/// e.g. a depth-1 node with a 16-pixel icon gets 6 + 16 + 16 + 16 = 54.
		/// </summary>
		private void GetSelectNodeX(TreeNode tn)
		{
			SelectNodeX = MNTreeView.Item_XOffset;
			int count;
			if (tn.Parent == null) {
				count = 0;
			}
			else {
				TreeNode parent = tn.Parent;
				count = 1;
				while (parent.Parent != null) {
					parent = parent.Parent;
					++count;
				}
			}
			this.SelectNodeX += count * MNTreeView.ItemLevelShiftX;
			if (this.SystemImages != null) {
				// Same adjustment DrawNode makes for a childless root, so the edit box lines up
				// with that row's text.
				if (tn.Parent == null && tn.Nodes.Count <= 0) {
					this.SelectNodeX -= MNTreeView.ItemLevelShiftX;
				}
				this.SelectNodeX += MNTreeView.ItemLevelShiftX;
			}
			if (this.IconImages != null) {
				CMNImageNode icon = this.IconImages.GetMNImageNode(tn.SelectedImageIndex);
				if (icon != null) {
					this.SelectNodeX += icon.Rect.Width;
				}
			}
		}

		private void GetSelectNodeY(TreeNode tn)
		{
			int count = GetDisplayNodeIndex(tn);
			// Offset of the row from the top of the viewport, e.g. row index 5 with TopLine 4 and
			// 16-pixel rows gives 16 * (5 - 3) = 32.
			this.SelectNodeY = treeData.ItemHeight * (count - (this.TopLine - 1));
		}

		// 編集の開始
		private void EditStart(TreeNode tn)
		{
			GetSelectNodeX(tn);
			GetSelectNodeY(tn);
			// Placed 2 pixels right of and below the text start, at a fixed 100 by 15 size, with
			// all text selected.
			this.TrackEdit.Location = new System.Drawing.Point(this.SelectNodeX + SelectBox_XOffset,
				this.SelectNodeY + SelectBox_XOffset);
			this.TrackEdit.Name = "trackEdit";
			this.TrackEdit.Text = tn.Text;
			this.TrackEdit.Size = new System.Drawing.Size(100, 15);
			this.TrackEdit.SelectionStart = 0;
			this.TrackEdit.SelectionLength = this.TrackEdit.Text.Length;
			Controls.Add(this.TrackEdit);
			this.TrackEdit.Enabled = true;
			this.TrackEdit.Focus();
			this.BeforeModifyText = this.TrackEdit.Text;
		}

		// 編集の終了
		public void EditFinish()
		{
			string Text = this.TrackEdit.Text;

			// Does nothing unless the edit box is currently a child control.
			if(Controls.Contains(this.TrackEdit)) {
				Text = Text.Trim();
				// Blank or whitespace-only input reopens the box with the node's current text, so
				// an empty name is never stored.
				if(Text == "") {
					EditStart(this.SelectedNode);
					return;
				}
				if (this.BeforeModifyText != Text) {
					// The edited text goes to whatever node is selected at this moment.
					treeData.SelectedNode.Text = Text;
				}
				Controls.Remove(this.TrackEdit);
			}
		}
		#endregion
	}

}
