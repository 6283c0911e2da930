/*
 * Draws and drives a multi-column list control. Rows live in MNListItemCollection as MNListItem
 * objects holding sub-item cells, and each row's 32-bit status BitArray is also held in the
 * parallel LineStatus list that MnSelectListMan reads and updates. Paint goes from the base class
 * through DrawLine into per-cell image or string drawing, with colors picked by GetColsetID from
 * the row's status bits. Mouse and key handlers move FocusLine and FocusColumn, update selection
 * through SelectMan, open an in-place MnTrackEditBox and start drag and drop. Scrolling and drops
 * are not done here; they are raised as events for the host to handle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections; 
using System.ComponentModel;
using System.Windows.Forms; 
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// Row numbers passed between these methods are 1-based: row n is items[n-1] and
	/// LineStatus[n-1], and 0 or less means no row was hit.
	/// </summary>
	public class MnListView : MnControl.MnList
	{
		/// <summary>
		/// Index into an MNColumn's per-colset color list for image cells; BACKGROUND is entry 0.
		/// </summary>
		public enum ColorID_Image
		{ 
			BACKGROUND, 
		}

		/// <summary>
		/// Index into an MNColumn's per-colset color list for string cells: entry 0 is the
		/// background, entry 1 the text color.
		/// </summary>
		public enum ColorID_String
		{
			BACKGROUND, 
			TEXT, 
		}//文字タイプカラーID

		/// <summary>
		/// Color set chosen for a row by GetColsetID; COLSETMAX is the count and sizes both the
		/// control's colors array and each column's colors array.
		/// </summary>
		public enum ColSetID
		{
			NORMAL,
			SELECT,
			STATUS1,
			STATUS2,
			STATUS3,
			STATUS4,
			STATUS5,
			STATUS6,
			COLSETMAX
		};//カラーセット種別

		/// <summary>
		/// Insert draws a reversible line between rows while dragging; Line paints the
		/// DragOverImage across the whole target row.
		/// </summary>
		public enum DropMode{ Insert, Line } //ドローモード

		public enum SubItem_Alignment
		{
			Near, 
			Center,
			Far	
		}//サブアイテムの配置

		public delegate void MouseAttachEventHandler(object sender, EventArgs e);//マウスが指定場所に来た時のイベントハンドラ（ツールチップ対応）
		public delegate void ListHScrollEventHandler(object sender, ListHScrollEventArgs e);//横スクロールのイベントハンドラ
		public delegate void ListScrollEventHandler(object sender, ListScrollEventArgs e);//リストスクロールのイベントハンドラ
		public delegate void ListTextChangeEventHandler(object sender, ListTextChangeEventArgs e);//読みあげ、編集が有った
		public delegate void AllSelectEventHandler(object sender, AllSelectEventArgs e);//AllSelectイベントハンドラ
		public delegate void ListNumChangeEventHandler(object sender, ListNumChangeEventArgs e);//リスト数変更のイベントハンドラ
		public delegate void ListDropEventHandler(object sender, ListDropEventArgs e);//ドロップイベントハンドラ
		public delegate void DoubleClickEventHandler(object sender, LineSelectEventArgs e);
		public delegate void LineSelectEventHandler(object sender, LineSelectEventArgs e);

		/// <summary>
		/// Carries the new row count after the item collection has changed.
		/// </summary>
		public class ListNumChangeEventArgs : EventArgs
		{
			private int dataNum;

			public ListNumChangeEventArgs(int allLine)
			{
				this.DataNum = allLine;
			}

			public int DataNum
			{
				get{return dataNum;}
				set{dataNum=value;}
			}
		}//リスト数変更時のイベントアーギュメント

		/// <summary>
		/// Carries the screen-area rectangle of the newly focused cell so the host can scroll it
		/// into view.
		/// </summary>
		public class ListHScrollEventArgs : EventArgs //横スクロールのイベントアーギュメント
		{
			private System.Drawing.Rectangle PFocusRect;

			public ListHScrollEventArgs(System.Drawing.Rectangle fRect)
			{
				this.FocusRect = fRect;
			}

			public System.Drawing.Rectangle FocusRect{get{return PFocusRect;}set{PFocusRect=value;}}
		}

		public class ListScrollEventArgs : EventArgs //スクロールのイベントアーギュメント
		{
			private MnVScrollBar.ScrollID scrollDir;

			public ListScrollEventArgs(MnVScrollBar.ScrollID direction)
			{
				this.ScrollDir = direction;
			}

			public MnVScrollBar.ScrollID ScrollDir{get{return scrollDir;}set{scrollDir=value;}}
		}

		/// <summary>
		/// Carries the 1-based line, the column index and the text when an in-place edit is
		/// committed.
		/// </summary>
		public class ListTextChangeEventArgs : EventArgs //読みあげ・テキスト変更のイベントアーギュメント
		{
			private string PModText;
			private int PLine;
			private int PColumn;
			public ListTextChangeEventArgs(int line, int column, string modText)
			{
				this.Line = line;
				this.ModText = modText;
				this.Column = column;
			}
			public int Line{get{return PLine;}set{PLine=value;}}
			public int Column{get{return PColumn;}set{PColumn=value;}}
			public string ModText{get{return PModText;}set{PModText=value;}}
		}

		public class LineSelectEventArgs : EventArgs //行選択時のイベント
		{
			private int selLine;

			public LineSelectEventArgs(int line)
			{
				this.SelectLine = line;
			}

			public int SelectLine{get{return selLine;}set{selLine=value;}}
		}

		public class ListDropEventArgs : EventArgs //何かがドロップした時のイベント
		{
			private int dropLine;
			private MnDragData dragData;

			public ListDropEventArgs(int line, MnDragData data)
			{
				DropLine = line;
				DragData = data;
			}

			public int DropLine{get {return dropLine;} set {dropLine=value;}	}
			public MnDragData DragData{get {return dragData;} set {dragData=value;}	}
		}

		public class AllSelectEventArgs : EventArgs //AllSelectするためのイベント（これは特殊かもね）
		{	public AllSelectEventArgs()
			{	}
		}

		/// <summary>
		/// Keeps LineStatus in step with List: Add, Insert and Remove change both, so index i of
		/// each refers to the same row. BeforeChange fires before each change and DataNumChange
		/// after it.
		/// </summary>
		public class MNListItemCollection : CollectionBase
		{
			/// <summary>
			/// Holds the same BitArray objects as each item's status field, so a bit set through
			/// LineStatus is also seen through items[i].status.
			/// </summary>
			public ArrayList LineStatus;

			public MNListItemCollection()
			{
				this.LineStatus = new ArrayList();
			}

			public MNListItem this[int index] 
			{	
				get {return (MNListItem)List[index];}
				set {List[index]=value;		    }
			}

			public int Add(MNListItem item)
			{
				this.OnBeforeChange(System.EventArgs.Empty);
				int value = List.Add(item);
				LineStatus.Add(item.status);
				this.OnDataNumChange(System.EventArgs.Empty);
				return value;
			}

			/// <summary>
			/// ArrayList.Remove matches by Equals, and BitArray keeps object identity, so this
			/// removes the entry stored for this item's status object.
			/// </summary>
			public void Remove(MNListItem item)
			{
				this.OnBeforeChange(System.EventArgs.Empty);
				this.LineStatus.Remove(item.status);
				List.Remove(item);
				this.OnDataNumChange(System.EventArgs.Empty);
			}

			/// <summary>
			/// Calls Remove, which raises BeforeChange and DataNumChange again inside this method's
			/// own pair.
			/// </summary>
			public void RemoveAt(int idx)//指定していしたインデックスを削除
			{
				OnBeforeChange(System.EventArgs.Empty);
				Remove((MNListItem)List[idx]);
				this.OnDataNumChange(System.EventArgs.Empty);
			}

			public void Insert(int idx,MNListItem item)
			{
				this.OnBeforeChange(System.EventArgs.Empty);
				List.Insert(idx,item);
				LineStatus.Insert(idx, item.status);
				this.OnDataNumChange(System.EventArgs.Empty);
			}

			/// <summary>
			/// Empties LineStatus before base.Clear, so both lists end with zero entries; hides
			/// CollectionBase.Clear so the events are raised.
			/// </summary>
			public void Clear()//削除する前に選択情報やスティックビットも削除してしまう。
			{
				OnBeforeChange(System.EventArgs.Empty);
				this.LineStatus.Clear();
				base.Clear();
				this.OnDataNumChange(System.EventArgs.Empty);
			}

			public delegate void DataNumChangeEventHandler (object sender, System.EventArgs e); //リスト数が変わったとき  
			public event DataNumChangeEventHandler DataNumChange; 
			//DataNumChangeイベントを呼ぶメソッド
			protected void OnDataNumChange(System.EventArgs e)
			{
				if (DataNumChange != null)
				{
					//DataNumChangeを呼ぶ
					DataNumChange(this, e);
				}
			}
	
			public delegate void BeforeChangeEventHandler (object sender, System.EventArgs e); //リスト数が変わる前  
			public event BeforeChangeEventHandler BeforeChange; 
			//BeforeChangeイベントを呼ぶメソッド
			protected void OnBeforeChange(System.EventArgs e)
			{
				if (this.BeforeChange != null)
				{
					//BeforeChangeを呼ぶ
					this.BeforeChange(this, e);
				}
			}
		}



		/// <summary>
		/// One row: data is the host's value for the row, which drag and cut code reads as an int;
		/// status has 32 bits indexed by the Mask fields below.
		/// </summary>
		public class MNListItem
		{
			public Object data;//ユーザーデータを入れておくところ。
			public System.Collections.BitArray status;
			public MNListSubItemCollection subitems;
			public MNListItem()
			{
				this.status = new System.Collections.BitArray(32);
				this.subitems = new MNListSubItemCollection();
			}
		}

		/// <summary>
		/// Column layout and appearance. Columns are laid out left to right by width with no gaps.
		/// attribute bits are indexed by COLUMN_ATTR, so EDIT is bit 1 and CANFOCUS is bit 2.
		/// </summary>
		public class MNColumn		
		{
			public Object data;
			public System.Collections.BitArray attribute;
			public int width;
			public SubItem_Alignment v_Alignment;
			public SubItem_Alignment h_Alignment;
			public int LeftMargin;
			public int RightMargin;
			public Font ColumFont;
			/// <summary>
			/// One ArrayList per ColSetID holding Color values indexed by ColorID_String or
			/// ColorID_Image; an empty list means string cells in that color set draw neither
			/// background nor text.
			/// </summary>
			public ArrayList[] colors;
			public enum COLUMN_ATTR{EDIT=1, CANFOCUS=2};
			/// <summary>
			/// Shared by both constructors; the parameterless one leaves width at 0.
			/// </summary>
			private void Initialize()
			{
				attribute=new System.Collections.BitArray(32);
				colors= new ArrayList[(int)ColSetID.COLSETMAX];
				for(int i=0 ; i<(int)ColSetID.COLSETMAX ; i++)
				{ 
					colors[i] = new ArrayList();
				}
				this.v_Alignment=SubItem_Alignment.Near;
				this.h_Alignment=SubItem_Alignment.Near;
				this.LeftMargin = 0;
				this.RightMargin = 0;

			}

			public MNColumn()
			{
				this.Initialize();
			}
			public MNColumn(int w)
			{
				this.Initialize();
				this.width = w;
			}
		}

		public class MNColumn_Image : MNColumn//チェックボックス用のカラムクラス(MNColumnを継承している)
		{
			public MNColumn_Image(int w) : base(w)
			{}
		} 

		public class MNColumn_String : MNColumn
		{
		    public MNColumn_String(int w) : base(w)
			{}
		}

		public class MNColumnCollection : System.Collections.CollectionBase 
		{
			public MNColumnCollection(){}

			public MNColumn this[int index] 
			{	
				get {return (MNColumn)List[index];}
				set {List[index]=value;		    }
			}

			public int Add(MNColumn value)
			{
				return(List.Add(value));
			}

			public void Remove(MNColumn value)
			{
				List.Remove(value);
			}
		}

		public class MNListSubItem
		{
			public Object data;
			public MNListSubItem(){}
		}

		/// <summary>
		/// String cell: text1 is the main text and text2 an optional second line; canEditF gates
		/// in-place editing in CanEditArea.
		/// </summary>
		public class MNLD_String : MNListSubItem
		{
			public string text1;
			public string text2;
			public bool canEditF;
			public MNLD_String()
			{
				text1 = "";
				text2 = null;
				this.canEditF=true;
			}
			// NorvoLio builds single-text cells with one argument.
			public MNLD_String(string t1) : this(t1, null)
			{
			}

			public MNLD_String(string t1, string t2)
			{
				text1 = t1;
				text2 = t2;
				this.canEditF=true;
			}

			public MNLD_String(string t1, string t2, bool editf)
			{
				text1 = t1;
				text2 = t2;
				this.canEditF = editf;
			}
		}

		/// <summary>
		/// Image cell: image is the default picture, and DrawSubItem_Image swaps in image2 or
		/// image3 for certain color sets when they are not null.
		/// </summary>
		public class MNLD_Image : MNListSubItem
		{
			public System.Drawing.Image image;
			public System.Drawing.Image image2;
			public System.Drawing.Image image3;
			public MNLD_Image()
			{
				image = null;
				image2 = null;
				image3 = null;
			}

			public MNLD_Image(System.Drawing.Image i)
			{
				image = i;
				image2 = null;
				image3 = null;
			}

			public MNLD_Image(System.Drawing.Image i, System.Drawing.Image j)
			{
				image = i;
				image2 = j;
				image3 = null;
			}

			public MNLD_Image(System.Drawing.Image i, System.Drawing.Image j, System.Drawing.Image k)
			{
				image = i;
				image2 = j;
				image3 = k;
			}
		}

		public class MNListSubItemCollection : System.Collections.CollectionBase
		{
			public MNListSubItemCollection(){}

			public MNListSubItem this[int index] 
			{	
				get {return (MNListSubItem)List[index];}
				set {List[index]=value;		    }
			}

			public int Add(MNListSubItem value)
			{
				return(List.Add(value));
			}

			public void Remove(MNListSubItem value)
			{
				List.Remove(value);
			}
		}

		/// <summary>
		/// Bit indices into each row's status BitArray; GetColsetID gives MaskSelect and
		/// MaskStatus2 the highest priority.
		/// </summary>
		public static readonly int MaskSelect  = 0;
		public static readonly int MaskStatus1 = 1;
		public static readonly int MaskStatus2 = 2;
		public static readonly int MaskStatus3 = 3;
		public static readonly int MaskStatus4 = 4;
		public static readonly int MaskStatus5 = 5;
		public static readonly int MaskStatus6 = 6;
		public MNColumnCollection  columns;
		public MNListItemCollection      items;
		public int ParentObjNo;

		private ToolTip StringToolTip;
		/// <summary>
		/// Base double-click window in milliseconds; the click timer runs 45 ms longer than this.
		/// </summary>
		private static int DOUBLECLICKTIMEMIN = 180;
		/// <summary>
		/// Set when a left press lands on an already selected row, so that selection handling waits
		/// until the button is released.
		/// </summary>
		private bool MouseDownExecDelayF;
		protected MnSelectListMan SelectMan;
		private System.Windows.Forms.Timer DragTime;
		public bool RceiveParentKeyF;  //親からのキー入力をリセプトするか…


		/// <summary>
		/// Direction the drag auto-scroll timer scrolls in, set by DrawDragPoint.
		/// </summary>
		ScrollIndex PscrollIndex;  //リストスクロール時のスクロールインデックス保持用

		private ListNumChangeEventHandler NumChange;//リスト数変更時のイベントハンドラ
		private AllSelectEventHandler allSelect;
		private ListHScrollEventHandler listHScroll;
		private int FocusColumn;
		private int FocusLine;
		private MnTrackEditBox TrackEdit; //編集ボックスに対するハンドルを保持
		private bool ShiftKeyF = false;
		private bool ControlKeyF = false;
		private int MouseDownLine = 0;
		/// <summary>
		/// Copy of the pressed row's status taken before the press changes selection; MouseUpExec
		/// reads it to decide whether a click starts editing.
		/// </summary>
		private System.Collections.BitArray MouseDownStatus = null;
		private bool DragStartF = false;
		private Timer ClickTimer;
		/// <summary>
		/// Kept so that a second press inside the click window can replay the previous press and
		/// release as one double click.
		/// </summary>
		private MouseEventArgs DownEvent;
		private MouseEventArgs UpEvent;
		private bool DoubleClickExecF = false;
		/// <summary>
		/// Row number the drop would land on, set during drag-over and passed out in ListDrop.
		/// </summary>
		private int DropLine=0;
		private bool DraggingF = false;

		public event ListScrollEventHandler ListScroll;
		public event ListTextChangeEventHandler ListTextChange;
		/// <summary>
		/// Forwards subscriptions straight to SelectMan; if SelectMan were null the handler would
		/// be dropped.
		/// </summary>
		public event MnSelectListMan.StatusChangeEventHandler StatusChange
		{
			add{
				if (SelectMan!=null)SelectMan.StatusChange+=value;
			}
			remove{
				if (SelectMan!=null)SelectMan.StatusChange-=value;
			}
		}
		public event LineSelectEventHandler LineSelect;
		public event MouseAttachEventHandler MouseAttach;
		public event ListDropEventHandler ListDrop;
		public event DoubleClickEventHandler DoubleClick;

		private Color focusColor;//フォーカスカラー
		private Color focusColorD;//フォーカスなしの時のフローカスカラー
		private bool focusLineCol = false;//フォーカスは行単位か
		private bool selectOneF = false; //選択は１行か
		private DropMode insertMode;

		public Color[] colors = new Color[(int)ColSetID.COLSETMAX];
		/// <summary>
		/// Screen coordinates of the reversible insert line currently drawn; X of -1 means none is
		/// on screen.
		/// </summary>
		private System.Drawing.Point DropLineStart = new Point(-1,-1);
		private System.Drawing.Point DropLineEnd = new Point(-1,-1);
		private System.Drawing.Image DragOverImageCenter;
		private System.Drawing.Image DragOverImageLeft;
		private System.Drawing.Image DragOverImageRight;
		private System.Drawing.Rectangle DragOverSrcRect;
		private System.Drawing.Image dragOverImage = null;
		private ContextMenu rightClickMenu;
		private bool smoothBackF = true;
		private enum AngleMode {Non, LeftOnly, RightOnly, Both}; //背景描画時の角の状態
		private enum ScrollIndex {UP, DOWN};
		private bool stringClickOK = false;
		private bool insertFromOutside = false;
		/// <summary>
		/// Index of the check box column, or -1 for none; selection and key handling change when it
		/// is set.
		/// </summary>
		private int checkBoxColum = -1;

		#region Constructor
		/// <summary>
		/// Items events are wired here so any in-place edit is committed before rows change and
		/// focus resets after. ClickTimer runs 180 + 45 = 225 ms to measure the double-click
		/// window.
		/// </summary>
		public MnListView():base()
		{
			SetStyle(ControlStyles.StandardDoubleClick, true);
			SetStyle(ControlStyles.StandardClick, true);
			this.columns=new MNColumnCollection();
			this.items  =new MNListItemCollection();
			SelectMan=new  MnSelectListMan(MaskSelect);
		
			ClickTimer = new System.Windows.Forms.Timer();
			ClickTimer.Interval = DOUBLECLICKTIMEMIN +45;
			ClickTimer.Tick +=new EventHandler(ClickTimer_Tick );

			// GetColumnNo finds the column whose right edge passes x = 1, which is column 0 when
			// its width exceeds 1, or -1 when there are no columns.
			this.FocusColumn = GetFocusColum(new Point(1,1));
			this.FocusLine = 1;
			this.FocusColor = System.Drawing.Color.FromArgb(220,175,11);
			this.FocusColorD = System.Drawing.Color.FromArgb(139,159,199);
			this.FocusLineCol = false;
			this.Leave += new EventHandler(MnListView_Leave);
			this.AllowDrop = true;

			StringToolTip = new ToolTip();

			items.DataNumChange += new MnListView.MNListItemCollection.DataNumChangeEventHandler(items_DataNumChange);
			items.BeforeChange +=new MnListView.MNListItemCollection.BeforeChangeEventHandler(items_BeforeChange);
			this.Paint +=new PaintEventHandler(MnListView_Paint);

			DragTime=new System.Windows.Forms.Timer();
			DragTime.Interval = 300;
			DragTime.Tick +=new EventHandler(DragTime_Tick );
		}
		#endregion
		

		/// <summary>
		/// Collects the int data of selected rows in order, stopping at the first selected row
		/// whose data is a string, and puts the MnDragData text form on the clipboard.
		/// </summary>
		public void CutData()
		{
			MnDragData dd;
			dd=new MnDragData();
			dd.ParentObjNo = this.ParentObjNo;
			for (int i=0 ; i<AllLine ; i++) 
			{
				BitArray ba = (BitArray)items.LineStatus[i];
				if (ba[MaskSelect]) 
				{
					if (items[i].data is string)
					{
						break;
					}
					int no = (int)items[i].data;
					dd.SendData.Add(no);
				}
			}
			string s = dd.ConverTextData();

			DataObject da=new DataObject(DataFormats.Text,s);
			Clipboard.SetDataObject(da);
		}

		public void SetLineStatus(int line, int mask, bool status)
		{
			this.SelectMan.SetStatus(line, this.items.LineStatus, mask, status);
		}
		
		/// <summary>
		/// SelectMan takes 1-based row numbers, hence line+1; repaints once after all rows are set.
		/// </summary>
		public void SetAllLineStatus(int mask, bool setF)
		{
			for (int line=0 ; line < items.Count ; line++)
			{
				this.SelectMan.SetStatus(line+1,this.items.LineStatus, mask, setF);
			}
			Invalidate();
		}

		/// <summary>
		/// Unlike the other methods, this returns 0-based indices: a set bit on row 3 adds 2.
		/// </summary>
		public void GetSelectlineMask(int mask, out ArrayList tracks)
		{
			tracks= new System.Collections.ArrayList();

			for (int i=0 ; i < items.Count ; i++)
			{
				System.Collections.BitArray barray = (BitArray)items.LineStatus[i];
				if (barray[mask])
				{
					tracks.Add(i);
				}
			}
		}//リストに格納されているアイテムのキャッシュラインを取得、一番上を0オリジンで示す

		/// <summary>
		/// Any exception thrown while clearing is swallowed.
		/// </summary>
		public void SelectClear()
		{
			try{
				if (SelectMan!=null)
				{
					SelectMan.SelectClear(this.items.LineStatus);
				}
			}catch{}
		}

		public void GetSelectline(out ArrayList tracks)
		{
			this.GetSelectlineMask(MaskSelect, out tracks);
		}//リストに格納されているアイテムのキャッシュラインを取得、一番上を0オリジンで示す
 

		/// <summary>
		/// Picks the color set by priority. A selected row gives STATUS2 if that bit is set, SELECT
		/// if the control or edit box has focus, and STATUS1 if not. Otherwise the first set bit
		/// among Status2 to Status6 wins, then NORMAL. Example: Select and Status3 set without
		/// focus gives STATUS1.
		/// </summary>
		private MnListView.ColSetID GetColsetID(int line)
		{
			MnListView.ColSetID colset;
			BitArray barray = (BitArray)this.items.LineStatus[line-1];

			if (barray[MaskSelect])
			{
				if (barray[MaskStatus2])
				{
					colset = ColSetID.STATUS2;
				}else 
				if (FocusOn)
				{
					colset = ColSetID.SELECT;
				}else
				{
					colset = ColSetID.STATUS1;
				}
			}else
			if (barray[MaskStatus2])
			{
				colset = ColSetID.STATUS2;
			}else
				if (barray[MaskStatus3])
				{
					colset = ColSetID.STATUS3;
				}else
					if (barray[MaskStatus4])
					{
						colset = ColSetID.STATUS4;
					}else
						if (barray[MaskStatus5])
						{
							colset = ColSetID.STATUS5;
						}else
							if (barray[MaskStatus6])
							{
								colset = ColSetID.STATUS6;
							}else
							{
								colset = ColSetID.NORMAL;
							}
			return colset;
		}//該当行のカラーセットIDを取得

		/// <summary>
		/// Called by the base class once per visible row with that row's rectangle. It walks the
		/// sub-items left to right, advancing an x offset by each column's width, and dispatches on
		/// the cell's exact runtime type, so subclasses of MNLD_String or MNLD_Image are not drawn.
		/// </summary>
		public override void DrawLine(int line, System.Drawing.Graphics gc, System.Drawing.Rectangle drawRect)
            // 基礎部分
		{
			if (line>0)
			{
				int lindex = line - 1;
			
				MnListView.ColSetID colset = GetColsetID(line);//ステータスオブジェクトの取得

				System.Drawing.SolidBrush solidbrush = new SolidBrush(colors[(int)colset]);
				
				if (items.Count > lindex)
				{			
					int drawOffset=0;
					int w=0;
					for (int col = 0 ; col < items[lindex].subitems.Count ; col++)
					{
						if (col < columns.Count)
						{
							w = columns[col].width;
						}else
						{
							// Subitems beyond the defined columns are laid out at 80 px here.
							// They are not drawn, and GetLineFocusRect counts only defined columns.
							w = 80;//サイズがあらかじめ決められていなかったが為に仕方なくデフォルトサイズを設定
						}
						System.Drawing.Rectangle drawrect = 
							new Rectangle(drawRect.X + drawOffset, drawRect.Y, w, drawRect.Height);
						
						if (col < columns.Count && items[lindex].subitems[col].GetType().Equals(typeof(MnListView.MNLD_Image)))
						{
							DrawSubItem_Image(line, col, gc, drawrect , (MnListView.MNLD_Image)items[lindex].subitems[col]);
						}else
						if (col < columns.Count && items[lindex].subitems[col].GetType().Equals(typeof(MnListView.MNLD_String)))
						{
							DrawSubItem_String(line, col, gc, drawrect , (MnListView.MNLD_String)items[lindex].subitems[col]);
						}

						// In cell-focus mode the frame is drawn around the focused cell only.
						if (FocusLine == line && FocusColumn == col && FocusLineCol)
						{
							DrawFocus(gc, drawrect);
						}
						drawOffset += w;
					}
				}
				if (this.SmoothBackF)
				{
					GetLineFocusRect(line, drawRect);
				}
				if (!FocusLineCol)
				{//行フォーカス処理
					// In Line drop mode the target row is already covered by the drag image, so
					// the row focus frame is not drawn over it.
					if (InsertMode==DropMode.Line && DropLine==line && dragOverImage != null)
					{
						return;
					}
					DrawFocusLine(line, gc, drawRect);
				}
			}

		}

		private void DrawFocusLine(int line, System.Drawing.Graphics gc, Rectangle drawRect)
		{
			if (FocusLine != line)	return; //フォーカス行と描いている行が一致しているか…
			Rectangle focusRect = GetLineFocusRect(line, drawRect);
			DrawFocus(gc, focusRect);
		}

		/// <summary>
		/// Puts every CANFOCUS column's width into the width and every other column's width into
		/// the left offset, whatever its position. Example: widths 20 (check box), 200 and 50, with
		/// the last two focusable, give left 20 and width 250.
		/// </summary>
		private Rectangle GetLineFocusRect(int line, Rectangle drawRect)
		{
			int lindex = line - 1;
			
			//フォーカスをひく位置を絞る作業、１列目がチェックだった場合２列め以降かつＦＯＣＵＳ有りな列にだけ適用
			int left=0;
			int width=0;
			if (items.Count > lindex)
			{			
				for (int i=0 ; i < items[lindex].subitems.Count && i < columns.Count ; i++)
				{
					if (columns[i].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
					{//もし区割りがフォーカス可だったら
						width += columns[i].width;
					}else
					{
						left += columns[i].width;	
					}
				}
			}
			//フォーカス実行
			Rectangle focusRect = new Rectangle(drawRect.X + left, drawRect.Y, 
				width , drawRect.Height);
			return focusRect;
		}

		/// <summary>
		/// Reports which ends of a cell's background touch a non-focusable neighbour or the list
		/// edge; those ends get inset corners. Rows past the item count get Non.
		/// </summary>
		private AngleMode CheckAngleMode(int colmnNo, int lineNo)		//背景描画時の角の状態を返す
		{
			bool left = false;
			bool right = false;
			AngleMode ret = AngleMode.Non;

			if (items.Count < lineNo)
			{
				return (ret);
			}

			/* 左が背景塗つぶしならｔｒｕｅ */
			if (colmnNo <= 0)
			{
				left = true;
			}else
			if (columns[colmnNo - 1].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
			{
				left = false;
			}else
			{
				left = true;
			}

			/* 右が背景塗つぶしならｔｒｕｅ */
			if (colmnNo + 1 >= columns.Count)
			{
				right = true;
			}else
			if (columns[colmnNo + 1].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
			{
				right = false;
			}else
			{
				right = true;
			}

			//結果を出す
			if (!left && !right)
			{
				ret = AngleMode.Non;
			}else
			if (left && !right)
			{
				ret = AngleMode.LeftOnly;
			}else
			if (left && right == true)
			{
				ret = AngleMode.Both;
			}else
			if (!left)
			{
				if (right)
				{
					ret = AngleMode.RightOnly;
				}
			}
			return (ret);
		}

		/// <summary>
		/// Draws nothing unless the control or its edit box has focus. Trims 2 px of height and 1
		/// px of width so the one-pixel outline sits inside the cell.
		/// </summary>
		private void DrawFocus(System.Drawing.Graphics gc, System.Drawing.Rectangle rect)
		{ 
			//ペン経由
			Pen pen;
			Color col;
			if (Focused || (TrackEdit!=null && TrackEdit.Focused))
			{
				pen = new Pen(FocusColor, 1);
				col = FocusColor;
			}else
			{
				return;
			}
			rect.Height -= 2;
			rect.Width -= 1;
			if (SmoothBackF)
			{
				DrawSmoothFrame(gc, rect, col);
			}else
			{
				gc.DrawRectangle(pen,rect);
			}
		}

		/// <summary>
		/// Draws the four edges one pixel short at each end, leaving the corner pixels unpainted so
		/// the frame looks rounded.
		/// </summary>
		private void DrawSmoothFrame(Graphics gc, Rectangle rect, Color col)		//外枠のみ角滑らか
		{
			Pen pen = new Pen(col, 1);
			gc.DrawLine(pen,new Point(rect.Left + 1, rect.Top), new Point(rect.Right - 1, rect.Top));//1行めあたり？
			gc.DrawLine(pen,new Point(rect.Left, rect.Top + 1), new Point(rect.Left, rect.Bottom - 1));//左回り
			gc.DrawLine(pen,new Point(rect.Right, rect.Top + 1), new Point(rect.Right, rect.Bottom - 1));//右回り
			gc.DrawLine(pen,new Point(rect.Left + 1, rect.Bottom), new Point(rect.Right - 1, rect.Bottom));
		
		}
		
		/// <summary>
		/// Top and bottom edges start one pixel in on each end marked smooth; the fill then covers
		/// rows Top+1 to Bottom-2, so the whole shape fills Height rows with cut corners.
		/// </summary>
		private void DrawSmoothFillRect(Graphics gc, Rectangle rect, Color col, AngleMode angleMode)		//塗り四角を滑らかに
		{
			Pen pen = new Pen(col, 1);
			if (angleMode == AngleMode.Both)      //左右共に角滑らか
			{
				gc.DrawLine(pen,new Point(rect.Left + 1, rect.Top), new Point(rect.Right - 2, rect.Top));
				gc.DrawLine(pen,new Point(rect.Left + 1, rect.Bottom - 1), new Point(rect.Right - 2, rect.Bottom - 1));
			}else
				if (angleMode == AngleMode.LeftOnly) //左のみ
			{
				gc.DrawLine(pen,new Point(rect.Left + 1, rect.Top), new Point(rect.Right - 1, rect.Top));
				gc.DrawLine(pen,new Point(rect.Left + 1, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1));
			}else
				if (angleMode == AngleMode.RightOnly)//右のみ
			{
				gc.DrawLine(pen,new Point(rect.Left, rect.Top), new Point(rect.Right - 2, rect.Top));
				gc.DrawLine(pen,new Point(rect.Left, rect.Bottom - 1), new Point(rect.Right - 2, rect.Bottom - 1));
			}else
			{
				gc.DrawLine(pen,new Point(rect.Left, rect.Top), new Point(rect.Right - 1, rect.Top));      //非対照モード
				gc.DrawLine(pen,new Point(rect.Left, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1));
			}
			Rectangle fillRect = new Rectangle(rect.Left, rect.Top + 1, rect.Width, rect.Height - 2);
			Brush brush = new SolidBrush(col);
			gc.FillRectangle(brush, fillRect);
		}

		/// <summary>
		/// The background is drawn only when the column has colors for this color set; the image is
		/// drawn either way, offset by the column's alignments.
		/// </summary>
		protected void DrawSubItem_Image(int line, int colNo, System.Drawing.Graphics gc, 
			System.Drawing.Rectangle drawRect , MnListView.MNLD_Image item)
		{
			MnListView.ColSetID colset = GetColsetID(line);//ステータスオブジェクトの取得

			if (colset<0 && colset>=ColSetID.COLSETMAX)
			{
				return;
			}
			ArrayList al= columns[colNo].colors[(int)colset];
			if (al.Count>0)
			{
				Rectangle r = drawRect;
				r.Height -= 1;
				if (InsertMode==DropMode.Line && DropLine==line && dragOverImage != null)
				{//ここから
					// PatternDraw fills the cell from the centre slice; the first and last columns
					// add the left and right end slices so the drag image caps both ends of the
					// row.
					MnPaintLib.PatternDraw(gc, DragOverImageCenter, r, DragOverSrcRect);
					if (colNo == 0)
					{
						gc.DrawImage(this.DragOverImageLeft, r.X, r.Y);
					}
					if (colNo == columns.Count-1)
					{
						gc.DrawImage(this.DragOverImageRight, r.Right - DragOverSrcRect.Width, r.Y);
					}
					//ここまで
				}else
				{
					DrawBackInOption(gc, line, colNo, r, (Color)al[(int)ColorID_Image.BACKGROUND]);
				}

				r.Offset(2,0);
			}
			if (item.image!=null)
			{
				int iX = drawRect.X;
				int iY = drawRect.Y;

				iX += CalcCenteringOffset(drawRect.Width, item.image.Width, this.columns[colNo].h_Alignment );
				iY += CalcCenteringOffset(drawRect.Height, item.image.Height, this.columns[colNo].v_Alignment );

				// Variant choice: SELECT or STATUS2 uses image3, STATUS1 or STATUS6 uses image2,
				// each only when that image is set; every other case uses image.
				if (colset == ColSetID.SELECT && item.image3 != null)
				{
					gc.DrawImage(item.image3, iX ,iY);
				}else
				if (colset == ColSetID.STATUS2 && item.image3 != null)
				{
					gc.DrawImage(item.image3, iX ,iY);
				}else
				if (colset == ColSetID.STATUS1 && item.image2 != null)
				{
					gc.DrawImage(item.image2, iX ,iY);
				}else
					if (colset == ColSetID.STATUS6 && item.image2 != null)
				{
					gc.DrawImage(item.image2, iX ,iY);
				}else
				{
					gc.DrawImage(item.image, iX ,iY);
				}
			}
		}

		/// <summary>
		/// Offset that places an item of length itemlen inside len. Example: a 16 px icon in a 100
		/// px cell is at 42 when centred and 84 when Far. The offset is negative when the item is
		/// larger than the cell.
		/// </summary>
		private int CalcCenteringOffset(int len, int itemlen, SubItem_Alignment type)
		{
			switch(type)
			{
				case SubItem_Alignment.Center:
					return((len - itemlen)/2) ;
				case SubItem_Alignment.Far:
					return(len - itemlen) ;
				case SubItem_Alignment.Near:
					return(0) ;
			}
			return(0);

		}

		/// <summary>
		/// Text and background are drawn only when the column has colors for this color set. One
		/// row of text is shown when LineMode is LINE_FIRST or LINE_SECOND or text2 is null;
		/// otherwise text1 and text2 are stacked.
		/// </summary>
		protected void DrawSubItem_String(int line, int colNo, System.Drawing.Graphics gc, 
				System.Drawing.Rectangle drawRect , MnListView.MNLD_String item)
		{
			MnListView.ColSetID colset = GetColsetID(line);//ステータスオブジェクトの取得

			if (colset<0 && colset>=ColSetID.COLSETMAX)
			{
				return;
			}
			ArrayList al= columns[colNo].colors[(int)colset];
			Rectangle rr = drawRect, rcor = drawRect;
			// drawRect is the text box: shifted down 1 px and narrowed by LeftMargin. rr keeps the
			// full cell for the background.
			drawRect.Y += 1;
			drawRect.Width -= this.columns[colNo].LeftMargin;

			rr = rcor;
			if (al.Count>0)
			{
				if (InsertMode==DropMode.Line && DropLine==line && DragOverImage != null)
				{//ここから
					rr.Offset(0,1);
					rr.Height -= 1;
					MnPaintLib.PatternDraw(gc, DragOverImageCenter, rr, DragOverSrcRect);
					if (colNo == 0)
					{
						gc.DrawImage(this.DragOverImageLeft, rr.X, rr.Y);
					}
					if (colNo == columns.Count-1)
					{
						gc.DrawImage(this.DragOverImageRight, rr.Right - DragOverSrcRect.Width, rr.Y);
					}
					//ここまで
				}else
				{
					System.Drawing.SolidBrush sb =   new SolidBrush((Color)al[(int)ColorID_String.BACKGROUND]);
					// STATUS4 rows draw only an outline in the background color, not a filled
					// cell.
					if (colset == ColSetID.STATUS4)
					{
						Rectangle temprect = rr;
						temprect.Height -= 2;
						temprect.Width -= 1;
						System.Drawing.Pen sb4 = new Pen((Color)al[(int)ColorID_String.BACKGROUND], 1) ;
						if (SmoothBackF)
						{
							DrawSmoothFrame(gc, temprect, (Color)al[(int)ColorID_String.BACKGROUND]);
						}else
						{
							gc.DrawRectangle(sb4,temprect);
						}
					}else
					if (LineMode==DispMode.LINE_FIRST || LineMode==DispMode.LINE_SECOND || item.text2==null)
					{
						rr.Height -= 1;
						DrawBackInOption(gc, line, colNo, rr, (Color)al[(int)ColorID_String.BACKGROUND]);
					}else
					{
						rr.Height = rr.Height/2;
						rr.Height -= 1;
						DrawBackInOption(gc, line, colNo, rr, (Color)al[(int)ColorID_String.BACKGROUND]);
						rr.Offset(0,rr.Height/2);
						DrawBackInOption(gc, line, colNo, rr, (Color)al[(int)ColorID_String.BACKGROUND]);
					}
				}

				StringFormat f = new StringFormat();
                f.FormatFlags = StringFormatFlags.LineLimit;
				f.Trimming = StringTrimming.EllipsisCharacter;

                switch (columns[colNo].h_Alignment)
                {
                    case MnListView.SubItem_Alignment.Center:
						f.Alignment = StringAlignment.Center;
						break;
                    case MnListView.SubItem_Alignment.Far:
						f.Alignment = StringAlignment.Far;
						// Far alignment moves the text box right by RightMargin; Near relies on
						// the LeftMargin offset applied below.
						drawRect.Offset(columns[colNo].RightMargin,0);
						break;
                    default:
                        f.Alignment = StringAlignment.Near;
                        break;
                }

				System.Drawing.Font ft;
				if (columns[colNo].ColumFont!=null)
				{
					ft=columns[colNo].ColumFont;
				}else
				{
					ft=this.Font;
				}

				if (this.LineMode==DispMode.LINE_FIRST ||
					LineMode==DispMode.LINE_SECOND || item.text2 == null)
				{
					drawRect.Y += CalcCenteringOffset(drawRect.Height,FontHeight, columns[colNo].v_Alignment);
					drawRect.Offset(columns[colNo].LeftMargin,1);
					// With text2 null, text1 is shown even in LINE_SECOND mode, because the null
					// check sends it here.
					if (LineMode==DispMode.LINE_FIRST || item.text2 == null)
					{
						gc.DrawString(
							item.text1, ft, 
							new SolidBrush((Color)columns[colNo].colors[(int)colset][(int)ColorID_String.TEXT]), 
							drawRect,f);
					}else
					{
						gc.DrawString(
							item.text2, ft, 
							new SolidBrush((Color)columns[colNo].colors[(int)colset][(int)ColorID_String.TEXT]), 
							drawRect, f);
					}
				}else
				{
					gc.DrawString(
						item.text1, ft, 
						new SolidBrush((Color)columns[colNo].colors[(int)colset][(int)ColorID_String.TEXT]), 
						drawRect, f);
					// The second text starts half a row height lower; LineHeight comes from the
					// base class.
					drawRect.Y += LineHeight/2;
					drawRect.Offset( this.columns[colNo].LeftMargin,0);
					gc.DrawString(
						item.text2, ft, 
						new SolidBrush((Color)columns[colNo].colors[(int)colset][(int)ColorID_String.TEXT]), 
						drawRect, f);

				}
			}
		}

		/// <summary>
		/// Insets the background so the focus frame shows around it. In row-focus mode this applies
		/// on the focus row, unless its color set is STATUS1 or is STATUS2 or STATUS3 while the
		/// control is unfocused; only the ends that get corners are moved in. In cell-focus mode it
		/// applies only to the focused cell, 2 px on every side.
		/// </summary>
		private void DrawBackInOption(Graphics gc, int lineNo, int colmnNo, Rectangle drawRect, Color backColor)
		{
			Rectangle backRect = drawRect;
			AngleMode angleMode = CheckAngleMode(colmnNo, lineNo);

			if (!this.FocusLineCol)		        //行フォーカスでない場合
			{
				if ((GetColsetID(lineNo) != ColSetID.STATUS1) && (GetColsetID(lineNo) != ColSetID.STATUS2 || this.Focused) && 
					(GetColsetID(lineNo) != ColSetID.STATUS3 || this.Focused) && lineNo == this.FocusLine)
				{
					backRect.Inflate(0, -2);
					if (angleMode == AngleMode.LeftOnly)
					{
						backRect.Offset(2, 0);
						backRect.Width -= 2;
					}else if (angleMode == AngleMode.Both)
					{
						backRect.Inflate(-2, 0);
					}else if (angleMode == AngleMode.RightOnly)
					{
						backRect.Width -= 2;
					}
				}
			}else
			{
				if (lineNo == this.FocusLine && colmnNo == this.FocusColumn)
				{
					backRect.Inflate(-2, -2);
				}
			}
			
			if (this.SmoothBackF)
			{
				DrawSmoothFillRect(gc, backRect, backColor, angleMode);
			}else
			{
				System.Drawing.SolidBrush sb4 =   new SolidBrush(backColor);
				gc.FillRectangle(sb4,backRect);
			}
		}

		/// <summary>
		/// Commits an open edit before rows change, while FocusLine still points at the row being
		/// edited.
		/// </summary>
		public void items_BeforeChange(System.Object sender, System.EventArgs e)
		{
			this.EditFinishEnd();
		}//行数が変更される時

		public void items_DataNumChange(System.Object sender, System.EventArgs e)
		{
			OnListNumChange(new ListNumChangeEventArgs(this.AllLine));
			this.FocusColumn = GetFocusColum(new Point(1,1));
			if (this.FocusColumn >= 0 && !columns[this.FocusColumn].attribute[(int)MNColumn.COLUMN_ATTR.EDIT] &&
				columns[this.FocusColumn].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
			{
				this.FocusColumn++;
			}
			this.FocusLine = 1;
		}

		protected void OnListNumChange(ListNumChangeEventArgs e)
		{
			if (NumChange != null)
			{
				NumChange(this,e);
			}
		}

		public event ListNumChangeEventHandler ListNumChange
		{
			add 
			{
				NumChange += value;
			}

			remove
			{
				NumChange -= value;
			}	
		}

		public Color FocusColor {
			get {return focusColor ;}
			set {focusColor = value  ;	}
			}
		public Color FocusColorD {
			get {return focusColorD ;}
			set {focusColorD = value  ;	}
			}

		public bool FocusLineCol{
			get {return focusLineCol ;}
			set {focusLineCol = value  ;	}
			}

		public bool SelectOneF{
			get {return selectOneF ;}
			set {selectOneF = value  ;	}
			}

		/// <summary>
		/// True when either the list or its in-place edit box holds focus, so a selected row keeps
		/// the SELECT colors while editing.
		/// </summary>
		public bool FocusOn{
			get {
				if (this.Focused || (TrackEdit!=null && TrackEdit.Focused))
				{
					return true;
				}else
				{
					return false;
				}
			}
			}
		/// <summary>
		/// Always the item count; the setter ignores assigned values.
		/// </summary>
		public override int AllLine
		{
			get {
				if (items != null)
				{
					return items.Count;
				}else
				{
					return 0;
				}
			}
			set { }
		}

		#region キー入力

		/// <summary>
		/// Shift+Up/Down takes the same path as plain Up/Down, because range extension reads
		/// ShiftKeyF set in OnKeyDown. Ctrl+Up/Down moves focus without reselecting. Returns false
		/// whatever the base returns.
		/// </summary>
		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData) 
		{
			System.Windows.Forms.Keys key = keyData;
			switch (key) 
			{ 
				case System.Windows.Forms.Keys.Left:
					MoveColumnFocusLeft();
					break;
				case System.Windows.Forms.Keys.Right:
					MoveColumnFocusRight();
					break;
				case System.Windows.Forms.Keys.Up:
					MoveFocusByLine(-1);
					break;
				case System.Windows.Forms.Keys.Down:
					MoveFocusByLine(1);
					break;
				case System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control :
					CtrlA();
					break;
				case System.Windows.Forms.Keys.Down | System.Windows.Forms.Keys.Shift:
					MoveFocusByLine(1);
					break;
				case System.Windows.Forms.Keys.Up | System.Windows.Forms.Keys.Shift:
					MoveFocusByLine(-1);
					break;
				case System.Windows.Forms.Keys.Right | System.Windows.Forms.Keys.Control:
					MoveColumnFocusRight();
					break;
				case System.Windows.Forms.Keys.Left | System.Windows.Forms.Keys.Control:
					MoveColumnFocusLeft();
					break;
				case System.Windows.Forms.Keys.Down | System.Windows.Forms.Keys.Control:
					MoveFocusByLine_Ctrl(1);
					break;
				case System.Windows.Forms.Keys.Up | System.Windows.Forms.Keys.Control:
					MoveFocusByLine_Ctrl(-1);
					break;
			}
			base.ProcessDialogKey(keyData);
			return false;

		}

		private void CtrlA()
		{
			OnAllSelect(new AllSelectEventArgs());
		}

		public event AllSelectEventHandler AllSelect
		{
			add 
			{
				allSelect += value;
			}

			remove
			{
				allSelect -= value;
			}	
		}

		private void OnAllSelect(AllSelectEventArgs e)
		{
			if (allSelect != null)
			{
				allSelect(this,e);
			}
		}

		/// <summary>
		/// Stops at the last column or when the next column cannot take focus, so focus never jumps
		/// over a non-focusable column. Asks the host to scroll the new cell into view.
		/// </summary>
		private void MoveColumnFocusRight()
		{
			if (FocusColumn == columns.Count - 1)
			{
				return ;
			}
			
			if (!columns[FocusColumn +1].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
			{
				return;
			}
			this.FocusColumn ++;
			Rectangle focusRect = GetFocusRect(FocusLine ,FocusColumn);
			HScrollRequest(focusRect);
			Invalidate();
		}
	
		private void MoveColumnFocusLeft()
		{
			if (FocusColumn <= 0)
			{
				return;
			}
			if (!columns[FocusColumn-1].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
			{
				return;
			}
			this.FocusColumn --;
			Rectangle focusRect = GetFocusRect(FocusLine ,FocusColumn);
			HScrollRequest(focusRect);
			Invalidate();
		}
	
		/// <summary>
		/// Clamps the target row. Above TopLine, a line-up scroll is requested and focus goes to
		/// TopLine, read after the request. Below DispLastLine, a line-down scroll is requested.
		/// Otherwise the row is used only if it exists. Example: with 10 rows, DispLastLine 12 and
		/// focus on 10, Down gives 11, which is not a row, so focus stays on 10.
		/// </summary>
		private void MoveFocusByLine(int moveline)
		{
			int oldLine = this.FocusLine;
			int line = FocusLine + moveline;

			if (line < TopLine)     //リストの一番上に居るときに上キーを押した時
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineUp);
				FocusLine = TopLine ;

			}else if (line > DispLastLine)  //リストの一番下に居るときに下キーを押した時
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineDown);
				FocusLine = DispLastLine;
			}else if (line <= AllLine)
			{
				FocusLine = line ;
			}

			MoveSelectStatus(oldLine, FocusLine);
			// Only plain lists move the selection with the focus; with a check box column past 0
			// or string-click mode on, arrows move only the focus.
			if (this.CheckBoxColum <= 0 && !this.stringClickOK)
			{
				SelectMan.SelectMouseDown(ShiftKeyF,ControlKeyF,items.LineStatus, FocusLine, SelectOneF);
			}
			
			if (this.AllLine != 0)
			{
				OnLineSelect(new LineSelectEventArgs(FocusLine));
			}
			Invalidate();
		}

		private void MoveFocusByLine_Ctrl(int moveline)
		{
			int oldLine = this.FocusLine;
			int line = FocusLine + moveline;

			if (line < TopLine)     //リストの一番上に居るときに上キーを押した時
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineUp);
				FocusLine = TopLine ;

			}else if (line > DispLastLine)  //リストの一番下に居るときに下キーを押した時
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineDown);
				FocusLine = DispLastLine;
			}else if (line <= AllLine)
			{
				FocusLine = line ;
			}

			MoveSelectStatus(oldLine, FocusLine);
			if (this.AllLine != 0)
			{
				OnLineSelect(new LineSelectEventArgs(FocusLine));
			}
			Invalidate();
		}

		/// <summary>
		/// Turns an absolute row into a step from the current focus, so MoveFocusByLine applies its
		/// scrolling and clamping rules.
		/// </summary>
		public void SetFocusByLine(int setline)
		{
			int moveline = 0;

			moveline = setline - this.FocusLine;
			MoveEditline(moveline);
			MoveFocusByLine(moveline);
		}

		/// <summary>
		/// Clears every selection bit first so that only setline ends up selected once the focus
		/// has moved.
		/// </summary>
		public void SetFocusByLine_Focus(int setline)
		{
			int oldLine = 0;

			this.SetAllLineStatus(MaskSelect, false);

			oldLine = setline - this.FocusLine; 
			MoveEditline(setline); 
			MoveFocusByLine(oldLine);

			SetLineStatus(setline, MaskSelect, true);
		}
	
		/// <summary>
		/// Shift+arrow extends the range between the old and new focus rows through SelectMan;
		/// without Shift nothing changes here.
		/// </summary>
		private void MoveSelectStatus(int oldLine, int newLine)
		{
			if (ShiftKeyF)
			{
				SelectMan.ShiftArrowStatusSet(FocusLine, items.LineStatus, oldLine, newLine);
			}
		}
		#endregion

		private void HScrollRequest(System.Drawing.Rectangle focusRect)
		{
			OnListHScroll(new ListHScrollEventArgs(focusRect));
		}

		protected void OnListHScroll(ListHScrollEventArgs e)
		{
			if (listHScroll != null)
			{
				listHScroll(this, e);
			}
		}

		public event ListHScrollEventHandler ListHScroll
		{
			add 
			{
				listHScroll += value;
			}

			remove
			{
				listHScroll -= value;
			}	
		}

		#region マウス系処理
		/// <summary>
		/// A press while ClickTimer is idle is handled at once and starts the 225 ms window. A left
		/// press inside the window is a double click: the previous press and release are replayed
		/// with DoubleClickExecF set, so they cannot start editing, and then DoubleClick is raised.
		/// A non-left press inside the window reaches only the base handler.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			DownEvent = e;
			if (!this.ClickTimer.Enabled)
			{
				this.ClickTimer.Start();
				MouseDownExec(DownEvent);
				DownEvent = null;
			}else
			if (e.Button == MouseButtons.Left)
			{
				this.ClickTimer.Stop();
				this.DoubleClickExecF=true;
				MouseDownExec(DownEvent);
				MouseUpExec(UpEvent);
				int hitLine = GetLineNo(new System.Drawing.Point(e.X, e.Y));

				if (hitLine > 0)
				{
					OnDoubleClick(new LineSelectEventArgs(hitLine));
				}

				this.DoubleClickExecF=false;
                DownEvent = null;
				UpEvent = null;
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Closes the double-click window; the next press is treated as a new first click.
		/// </summary>
		private void ClickTimer_Tick(object sender, System.EventArgs e)
		{
			this.ClickTimer.Stop();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			UpEvent = e;
			MouseUpExec(e);
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Right-clicking a selected row leaves the selection alone so the context menu applies to
		/// it. A left press on a selected row is deferred: only MouseDownLine is recorded, so a
		/// drag can start without changing the selection, and MouseUpExec replays the press on
		/// release.
		/// </summary>
		protected void MouseDownExec(MouseEventArgs e)
		{
			int hitLine = GetLineNo(new System.Drawing.Point(e.X, e.Y));
			
			if (hitLine > 0)
			{
				ArrayList selectLine = new ArrayList();
				this.GetSelectline(out selectLine);

				bool selected = selectLine.Contains(hitLine - 1);
				
				if(e.Button == MouseButtons.Right)
				{
					if (selected)
					{
						return ;
					}
				}

				if (this.MouseDownExecDelayF)
				{
					this.MouseDownExecDelayF = false;
				}else
				{
					if (e.Button == MouseButtons.Left)
					{
						if (selected)
						{
							this.MouseDownExecDelayF = true;
							this.MouseDownLine = hitLine;
							return;
						}
					}
					this.MouseDownExecDelayF = false;
				}
				if (this.TrackEdit!=null)
				{
					EditFinishEnd();
				}
				
				// A hit below the last item returns here, before LineSel, so the press changes
				// nothing.
				if (hitLine > items.Count)
				{
					return;
				}
				Focus();
				// Copies the row's bits before LineSel changes them; MouseUpExec uses the copy to
				// start editing only when the row was already selected.
				MouseDownStatus = new BitArray((BitArray)items.LineStatus[hitLine-1]);
				FocusLine = hitLine;
                System.Diagnostics.Trace.WriteLine("FocusLine =" + FocusLine.ToString());
				FocusColumn = GetFocusColum(new Point(e.X, e.Y));
				MouseDownLine = hitLine ; 
			}else
			{
				EditFinishEnd();
			}
			LineSel(new System.Drawing.Point(e.X,e.Y));
			DragStartF = false;
		}
		 
		/// <summary>
		/// Leaving the pressed row's rectangle while it is selected starts a drag; MouseDownLine is
		/// then cleared so it starts only once. With no button row pending, shows the cell text as
		/// a tooltip when the measured width plus 9 px exceeds the cell width.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (MouseDownLine!=0 && !DragStartF && MouseDownLine <= items.Count)
			{
				Rectangle r = GetLineRect(MouseDownLine);
				if (!r.Contains(new Point(e.X, e.Y)))
				{
					BitArray ba = (BitArray)items.LineStatus[MouseDownLine-1];
					if (ba[MaskSelect])
					{
						if (TrackEdit!=null)
						{
							EditFinishEnd();
						}
						DragStartF = true;
						StartDragData();
						MouseDownLine = 0;
					}
				}
			}
		
			if (MouseDownLine != 0)
				return;
			int line = GetLineNo(new System.Drawing.Point(e.X, e.Y));
			int column =1;
			column = GetColumnNo(new System.Drawing.Point(e.X, e.Y));
			if (line <=0 || line > items.Count)
				return;
			if (column<0)
			{
				return;
			}

			System.Drawing.Rectangle rect = GetEditRect(line, column);
			string text = GetEditText(line, column);
			System.Drawing.Graphics gc = System.Drawing.Graphics.FromHwnd(Handle);
			Font ft;
			if (columns[column].ColumFont!=null)
			{
				ft=columns[column].ColumFont;
			}else
			{
				ft=this.Font;
			}
			System.Drawing.SizeF test = gc.MeasureString(text,ft,new Size(rect.Width+100,ft.Height));
			gc.Dispose();
			if (test.Width+9 > rect.Width)
			{
				StringToolTip.SetToolTip( this, text);
				StringToolTip.Active = true;
			}else
			{
				StringToolTip.Active = false;
			}
		}
		
		/// <summary>
		/// UpEvent can be null when a double click is replayed without a recorded release, hence
		/// the guard. Releasing outside any row clears all selection.
		/// </summary>
		protected void MouseUpExec(MouseEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			if (MouseDownExecDelayF)
			{
				MouseDownExec(e);
			}
			int hitLine = GetLineNo(new System.Drawing.Point(e.X, e.Y));
			if (hitLine <= 0)
			{
				SetAllLineStatus(MaskSelect,false);
			}
			if(e.Button == MouseButtons.Right && this.RightClickMenu != null)
			{
				this.RightClickMenu.Show(this, new Point(e.X, e.Y));
			}
		 
			DragStartF = false;
			// Editing starts only when press and release hit the same row, the row was selected
			// before and after the press, no double click is being replayed, and CanEditArea
			// accepts the point.
			if (hitLine > 0 && MouseDownLine == hitLine) 
			{
				//行選択処理
				System.Collections.BitArray ba = (BitArray)this.items.LineStatus[hitLine-1];
				if ((!DoubleClickExecF && MouseDownLine == hitLine && 
					ba[MaskSelect]&&  MouseDownStatus[MaskSelect] && ba[MaskSelect] &&
					CanEditArea(new System.Drawing.Point(e.X, e.Y))))
				{
					EditStart();
				}

				Invalidate();
			}
			MouseDownLine = 0;		
		}

		#endregion

		#region Drag & Drop
		/// <summary>
		/// Items in the MNCLIPDATA format are accepted as a move; with InsertFromOutside set, other
		/// formats still track the drop point, but no effect is set here.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs e)
		{
			if (e.Data.GetDataPresent("MNCLIPDATA"))
			{
				e.Effect = DragDropEffects.Move;
				DraggingF = false;
			}else if (insertFromOutside)
			{
				DraggingF = false;
			}
			
			base.OnDragEnter (e);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			if (e.Data.GetDataPresent("MNCLIPDATA"))
			{
				e.Effect = DragDropEffects.Move;
				DrawDragPoint(e);
			}else if (insertFromOutside)
			{
				DrawDragPoint(e);
			}
			base.OnDragOver(e);
		}

		/// <summary>
		/// Converts the screen point to client coordinates and picks the gap: the upper half of a
		/// row drops before it, the lower half after it. Example: with LineHeight 20 and the row's
		/// focus area starting at y 100, y 108 gives that row and y 115 gives the next.
		/// </summary>
		private void DrawDragPoint(DragEventArgs e)
		{
			//底線
			int olddroppos = this.DropLine;
			Point p= PointToClient(new Point(e.X, e.Y));
			int dropline = GetLineNo(p);
			if(dropline <= 0)
			{
				return;
			}

			Rectangle lr = GetLineRect(dropline);
			Rectangle w = GetLineFocusRect(dropline, lr);
			Point pointerTopBegin;
			Point pointerBottomBegin;

			//挿入マーク追従
			if ((p.Y - w.Top) <= this.LineHeight/2)
			{
				pointerTopBegin = new Point(w.Left, w.Top);
				pointerBottomBegin = new Point(w.Left + w.Width , w.Top);
				DropLine = dropline;
				olddroppos = DropLine;
			}else
			{
				pointerTopBegin = new Point(w.Left , w.Bottom );
				pointerBottomBegin = new Point(w.Left + w.Width , w.Bottom );
				DropLine = dropline + 1;
				olddroppos = DropLine;
			}
			if (InsertMode == DropMode.Insert)
			{
				// Redraws only when the gap moved and the pointer is not over the row the drag
				// started from.
				if (DropLineStart != PointToScreen(pointerTopBegin) && dropline != MouseDownLine)
				{
					DrawInsertLine(pointerTopBegin, pointerBottomBegin);
				}
			}else if (InsertMode == DropMode.Line)
			{
				DropLine = dropline;
				Invalidate();
			}

			// A gap at the first visible row or just below the last one starts the 300 ms
			// auto-scroll timer in that direction, after erasing the insert line that scrolling
			// would leave behind.
			if ((olddroppos == this.TopLine) ||
				(olddroppos == this.DispLastLine + 1))
			{
				DrawInsertLine(new Point(-1, -1), new Point(-1, -1));
				if (TopLine >= olddroppos)
				{
					PscrollIndex = ScrollIndex.UP;
				}else if (DispLastLine <= olddroppos)
				{
					PscrollIndex = ScrollIndex.DOWN;
				}
				DragTime.Start();
				DraggingF = true;
				Invalidate();
			}else 
			{
				DragTime.Stop();
			}
		}	

		/// <summary>
		/// ControlPaint.DrawReversibleLine inverts screen pixels, so drawing the stored line again
		/// erases it. The old line is therefore redrawn before the new one is drawn, and (-1,-1)
		/// erases it without drawing a new one.
		/// </summary>
		private void DrawInsertLine(Point startPoint, Point endPoint)
		{
			if (DropLineStart.X != -1)
			{
				//挿入点が有った場合
				ControlPaint.DrawReversibleLine(DropLineStart, DropLineEnd, System.Drawing.Color.Gray);
			}
			if (startPoint.X!= -1)
			{
				//挿入点をセット
				DropLineStart = PointToScreen(startPoint);
				DropLineEnd = PointToScreen(endPoint);
				ControlPaint.DrawReversibleLine(DropLineStart, DropLineEnd, System.Drawing.Color.Gray);
			}else
			{
				//挿入点削除
				DropLineStart = new Point(-1,-1);
				DropLineEnd = new Point(-1,-1);
			}
		}

		protected override void OnDragLeave(EventArgs e)
		{
			DragTime.Stop();
			DropLine = 0;
			Invalidate();
			base.OnDragLeave (e);
		}

		/// <summary>
		/// Raises ListDrop with the gap found during drag-over; the host does the actual insertion.
		/// Dropping on the focus row first runs LineSel on that row.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			DraggingF = false;
			DrawInsertLine(new Point(-1, -1), new Point(-1, -1));
			Invalidate();

			System.Drawing.Point p = new Point(e.X, e.Y);
			System.Drawing.Point mousep = PointToClient(p);
			bool ret = false;

			int line = this.GetLineNo(mousep);
			if (FocusLine == line)
			{
				ret = LineSel(mousep);
			}

			if (!ret && e.Data.GetDataPresent("MNCLIPDATA"))
			{
				MnDragData dragData = (MnDragData)e.Data.GetData("MNCLIPDATA");
				OnListDrop(new ListDropEventArgs(this.DropLine,dragData));
			}

			DropLine = 0;
			MouseDownLine = 0;
			DragStartF = false;
			base.OnDragDrop (e);
		}

		/// <summary>
		/// Applies a click to selection only when the pointer is on the row recorded at press time.
		/// In check box mode only a click strictly inside that column selects, as a Ctrl-click
		/// would. In string-click mode rows with Status6 set are skipped.
		/// </summary>
		private bool LineSel(System.Drawing.Point mousep)
		{
									//行
			int line; 
			bool ret = false;

			if(!this.Focused)
			Focus();

			line = GetLineNo(mousep);
			if (line > 0 && MouseDownLine == line)
			{
				//行選択処理
				System.Collections.BitArray ba = (BitArray)this.items.LineStatus[line-1];
				if (this.CheckBoxColum >= 0)
				{
					System.Drawing.Rectangle r = GetFocusRect(line, this.CheckBoxColum);
					if (mousep.X > r.Left && mousep.X < r.Right)
					{
						SelectMan.SelectMouseDown(ShiftKeyF,true,items.LineStatus, line, SelectOneF);
					}
				}else if (this.stringClickOK)
				{
					if (!ba[MaskStatus6])
					{
						SelectMan.SelectMouseDown(ShiftKeyF,true,items.LineStatus, line, SelectOneF);
					}
				}else
				{
					SelectMan.SelectMouseDown(ShiftKeyF,ControlKeyF,items.LineStatus, line, SelectOneF);
				}
				Invalidate();
				OnLineSelect(new LineSelectEventArgs(line));
			}
			return ret;
		}

		#endregion

		#region ドラッグ＆ドロップで転送するデータの準備
		private void StartDragData()
		{
			DataObject dr = MakeDataObject();
			DoDragDrop(dr, DragDropEffects.Move);
		}

		/// <summary>
		/// Same collection rule as CutData: the ints of selected rows, stopping at the first
		/// selected row whose data is a string. ParentObjNo tags the source list for the receiver.
		/// </summary>
		private DataObject MakeDataObject()
		{
			MnDragData dd;
			dd=new MnDragData();
			dd.ParentObjNo = this.ParentObjNo;

			for (int i=0 ; i<AllLine ; i++) 
			{
				BitArray b = (BitArray)items.LineStatus[i];
				if (b[MaskSelect]) 
				{
					System.Type t = items[i].data.GetType();
					
					if (t.ToString() == "System.String")
					{
						break;
					}else
					{
						int no = (int)items[i].data;
						dd.SendData.Add(no);
					}
				}
			}

			DataObject dr = 
				new DataObject(MnDragData.MnClipFormat.Name, dd);
			return dr;
		}
		#endregion 

		#region 編集関係
		/// <summary>
		/// Status5 rows cannot be edited. The edit box is placed 2 px inside the focused cell, and
		/// Status2 rows get their own edit colors. EditFinish is hooked so Enter or cancel ends the
		/// edit.
		/// </summary>
		private void EditStart()
		{
			BitArray b = (BitArray)items.LineStatus[FocusLine-1];
			if (b[MaskStatus5])
			{
				return;
			}

			if (TrackEdit!=null)
			{
				EditFinishEnd();
			}
			this.TrackEdit = new MnTrackEditBox();
			Rectangle rect = GetEditRect(FocusLine, FocusColumn);
			this.TrackEdit.Name = "trackEdit";
			this.TrackEdit.Text = GetEditText(FocusLine, FocusColumn);
			this.TrackEdit.Location = new Point(rect.X + 2, rect.Y + 2);
			this.TrackEdit.Size = new Size(rect.Width - 2, rect.Height - 3);
			this.TrackEdit.BackColor = System.Drawing.Color.FromArgb(220,175,11);
			if (b[MaskStatus2])
			{
				this.TrackEdit.NBackColor = System.Drawing.Color.FromArgb(36,193,94);
				this.TrackEdit.DBackColor = System.Drawing.Color.FromArgb(36,193,94);
			}
			this.TrackEdit.SelectionStart = 0;
			this.TrackEdit.ParentFocusRef = true;
			this.TrackEdit.EditFinish+=new MnTrackEditBox.EditFinishEventHander( EditFinish );
			this.Controls.Add(this.TrackEdit);
			this.TrackEdit.Focus();
			Invalidate();
		}

		/// <summary>
		/// A true result commits and raises ListTextChange; a false one removes the box and
		/// discards the text.
		/// </summary>
		public void EditFinish(System.Object sender, MnTrackEditBox.EditFinishEventArgs e)
		{
			if (e.result)
			{
				EditFinishEnd();
			}else
			{
				TerminateEdit();
			}
		}

		/// <summary>
		/// Reads the text before TerminateEdit clears the TrackEdit reference, then reports it for
		/// the focused line and column.
		/// </summary>
		public void EditFinishEnd()
		{
			if (TrackEdit==null)
			{
				return;
			}
			string text = this.TrackEdit.Text;
			TerminateEdit();
			
			ListTextChangeEventArgs target;
			target = new ListTextChangeEventArgs(this.FocusLine, FocusColumn, text);
			if (ListTextChange != null)
			{
				ListTextChange(this, target);
			}
			OnTextChanged(target);
		}

		public void TerminateEdit()
		{
			if ((TrackEdit != null) && Controls.Contains(TrackEdit))
			{
				Controls.Remove(TrackEdit);
				TrackEdit = null;
			}
		}
		/// <summary>
		/// In cell-focus mode, a point over a non-focusable column falls back to the first
		/// focusable column; -1 for no column passes straight through.
		/// </summary>
		private int GetFocusColum(Point mouse)
		{
			int c = GetColumnNo(mouse);

			if (c < 0)
			{
				return c;
			}
			//フォーカスが列単位じゃなかったら、大丈夫な列がでてくるまでやる
			if (FocusLineCol &&  !columns[c].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
			{
				for(int i = 0 ; i < this.columns.Count ; i ++)
				{
					if (columns[i].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
					{
						c=i;
						break;
					}
				}
			}
			return c;
		}

		/// <summary>
		/// Adds up column widths until the running right edge passes x. Example: widths 20, 150 and
		/// 60 with x = 100 give column 1. An x past the last column gives -1.
		/// </summary>
		private int GetColumnNo(Point mouse)
		{
			int left = 0;
			int colmnNo = -1;			
			for   (int i =0 ; i < columns.Count ; i++)
			{
				left += columns[i].width;
				if (left > mouse.X)
				{
					colmnNo = i;
					break;	
				}
			}
			return colmnNo;
		}

		/// <summary>
		/// The column must have the EDIT bit, the point must lie within the measured text width
		/// from the cell's left edge, and the cell's canEditF must be true.
		/// </summary>
		private bool CanEditArea(Point mouse)
		{
			int colmnNo;
		    bool ret= false;
		    colmnNo = GetColumnNo(mouse);

			if (colmnNo > -1)
			{
				ret = columns[colmnNo].attribute[(int)MNColumn.COLUMN_ATTR.EDIT];
				if (ret)
				{
					int line = GetLineNo(mouse);
					Rectangle r=GetEditRect(line , colmnNo );
					string text = GetEditText(line, colmnNo);
					Graphics g = Graphics.FromHwnd(this.Handle);
					SizeF size = g.MeasureString(text,Font, new Size(r.Width , r.Height));
					if(mouse.X < size.Width + r.X)
					{
						ret = true;
					}else
					{
						ret = false;
					}
					if (!((MNLD_String)(items[line-1].subitems[colmnNo])).canEditF)
					{
						ret = false;
					}
					g.Dispose();
				}
				return (ret);
			}
			return false;
		}

		/// <summary>
		/// The line rectangle from the base class is shifted right by the widths of earlier columns
		/// and narrowed to this column's width; a negative column gives an empty rectangle.
		/// </summary>
		private Rectangle GetFocusRect(int line, int column)
		{
			Rectangle FocusRect, drawRect;
			FocusRect = Rectangle.Empty;
			if (column < 0)
			{
				return FocusRect;
			}
			drawRect = GetLineRect(line);
			for (int i = 0 ; i < column ; i++)
			{
				drawRect.Offset(columns[i].width,0);
			}
			drawRect.Width = columns[column].width ;
			FocusRect = drawRect;
			return FocusRect ;
		}

		private Rectangle GetEditRect(int line, int column)
		{
			Rectangle EditRect, drawRect;

			drawRect = GetFocusRect(line,column);
			drawRect.Height -= 2;   
			EditRect = drawRect;
			return EditRect;
		}

		/// <summary>
		/// Only string cells have editable text; image cells and invalid positions give the same
		/// result as a blank cell.
		/// </summary>
		private string GetEditText(int line, int column)
		{
			if (column < 0 || line <= 0)
			{
				return "";
			}
			MnControl.MnListView.MNListSubItem item = this.items[line-1].subitems[column];
			if (item.GetType().Equals(typeof(MnListView.MNLD_Image)))
			{
				return "";
			}else
				if (item.GetType().Equals(typeof(MnListView.MNLD_String)))
			{
				return ((MNLD_String)item).text1;
			}
			return "";
		}

		private void OnTextChanged(ListTextChangeEventArgs e)
		{
			int l = e.Line-1;
			if (l <= this.items.Count-1)
			{
				MnControl.MnListView.MNListSubItem item = this.items[l].subitems[FocusColumn];
				if (item.GetType().Equals(typeof(MnListView.MNLD_Image)))
				{
				}else
					if (item.GetType().Equals(typeof(MnListView.MNLD_String)))
				{
				}
			}
		}

		/// <summary>
		/// Background color of the focused column for this row's color set, or the control's
		/// BackColor when the column has no colors for it.
		/// </summary>
		private Color GetEditBackGround(int line)
		{
			MnListView.ColSetID colset = GetColsetID(line);//ステータスオブジェクトの取得

			if (colset>=0 && colset<ColSetID.COLSETMAX)
			{
				if (columns[FocusColumn].colors[(int)colset].Count > 0)
				{
					return (Color)columns[FocusColumn].colors[(int)colset][(int)ColorID_String.BACKGROUND];
				}
			}
			return this.BackColor;
		}

		/// <summary>
		/// Commits an open edit before the view moves, since the edit box is positioned for the old
		/// scroll position.
		/// </summary>
		public override void ScrollChange(int topLine, int dispLastLine)
		{
			if (TrackEdit != null)
			{
				EditFinishEnd();
			}
			base.ScrollChange (topLine, dispLastLine);
		}

		#endregion

		#region key Down Event
		/// <summary>
		/// When Shift and Control are both held, only ShiftKeyF is set. Enter and Space behave
		/// alike: with Ctrl they select through SelectMan, and without it they call EnterKeyDown.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{

			if (e.Shift)
			{
				this.ShiftKeyF=true;
			}else if (e.Control)
			{
				this.ControlKeyF = true;
			}

			switch (e.KeyCode)
			{
				case Keys.Return:
					if (e.Control)
					{
						CtrlAndEnterDown();
					}else
					{
						EnterKeyDown();
					}
					break;
				case Keys.F2:
					if (this.FocusColumn < 0 || this.AllLine == 0)
					{
						break;
					}
					// Steps left once to reach an editable column, then checks again; Status5 rows
					// are still blocked from editing.
					if (!this.columns[this.FocusColumn].attribute[(int)MnListView.MNColumn.COLUMN_ATTR.EDIT])
					{
						MoveColumnFocusLeft();
					}
					if (this.columns[this.FocusColumn].attribute[(int)MnListView.MNColumn.COLUMN_ATTR.EDIT])
					{
						BitArray barray = (BitArray)this.items.LineStatus[this.FocusLine -1];					
						if (barray[MaskStatus5])
						{
							return;
						}
						SelectMan.SetStatus(this.FocusLine,this.items.LineStatus, MaskSelect, true);

						EditStart();
					}
					break;
				case Keys.Space:
					if (e.Control)
					{
						CtrlAndEnterDown();
					}else
					{
						EnterKeyDown();
					}
					break;
				case Keys.Prior://pageup
					PageUp_Focus();
					break;
				case Keys.Next://pagedown
					PageDown_Focus();
					break;
			}
			base.OnKeyDown (e);
		}

		/// <summary>
		/// Both flags are cleared only on a key release with neither Shift nor Control held.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (e.Shift)
			{
				this.ShiftKeyF=true;
			}else if (e.Control)
			{
				this.ControlKeyF = true;
			}else
			{
				this.ShiftKeyF=false;
				this.ControlKeyF = false;
			}
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Lets a parent pass modifier state in when RceiveParentKeyF is set, for keys this control
		/// did not receive.
		/// </summary>
		public void RceiveParentKey(bool controlKeyF, bool shiftKeyF)
		{
			if (RceiveParentKeyF)
			{
				this.ShiftKeyF=shiftKeyF;
				this.ControlKeyF = controlKeyF;
			}
		}

		/// <summary>
		/// Acts only when the focus row is not already selected. It selects the row only in
		/// string-click mode, then raises LineSelect either way.
		/// </summary>
		private void EnterKeyDown()
		{
			if (AllLine==0)
			{
				return;
			}

			BitArray b = (BitArray)items.LineStatus[FocusLine-1];
			if (!b[MaskSelect])
			{
				if (stringClickOK)
				{
					SelectMan.SelectMouseDown(ShiftKeyF ,true, items.LineStatus, FocusLine,
						this.SelectOneF);
				}
				OnLineSelect(new LineSelectEventArgs(FocusLine));
			}
			Invalidate();
	   }

		/// <summary>
		/// Passes the real modifier flags, so Ctrl+Enter behaves like a click with Ctrl and Shift
		/// on the focus row.
		/// </summary>
		private void CtrlAndEnterDown()
		{
			if (FocusLine > this.items.Count)
			{
				return;
			}
			if (FocusColumn >= this.columns.Count)
			{
				return;
			}
			   
			   SelectMan.SelectMouseDown(ShiftKeyF ,ControlKeyF, items.LineStatus, FocusLine,
				   this.SelectOneF);
			   OnLineSelect(new LineSelectEventArgs(FocusLine));
			   Invalidate();
		}

		/// <summary>
		/// The first press moves focus to the top visible row; a second press while already there
		/// scrolls a page up and focuses the new top row.
		/// </summary>
		private void PageUp_Focus()
		{
			int oldpos = this.FocusLine ;
			int linecal;
				linecal = this.TopLine ;

			if (FocusLine != linecal)
			{
				FocusLine = linecal  ;
			}else
			{
				ScrollRequest(MnVScrollBar.ScrollID.PageUP);
				FocusLine = TopLine ;
			}
			MoveSelectStatus(oldpos, FocusLine);

			if (CheckBoxColum <= 0)
			{
				SelectMan.SelectMouseDown(ShiftKeyF,false,items.LineStatus, FocusLine, SelectOneF);
			}
			OnLineSelect(new LineSelectEventArgs(FocusLine));
			Invalidate();
		}

		/// <summary>
		/// Targets the last visible row, TopLine + DispLine - 1, then pages down if already there.
		/// Clamped to the last item so focus never passes the end of a non-empty list.
		/// </summary>
		private void PageDown_Focus()
		{ 
			int oldpos = this.FocusLine;
			int linecal;
				linecal = this.TopLine + DispLine - 1;
			if (FocusLine != linecal)
			{
				FocusLine = linecal ;
			}else
			{
				ScrollRequest(MnVScrollBar.ScrollID.PageDown);
				FocusLine = DispLastLine;
			}
			if (FocusLine > AllLine && AllLine > 0)
			{
				FocusLine = AllLine;
			}
			MoveSelectStatus(oldpos, FocusLine);

			if (CheckBoxColum <= 0)
			{
				SelectMan.SelectMouseDown(ShiftKeyF,false,items.LineStatus, FocusLine, SelectOneF);
			}
			OnLineSelect(new LineSelectEventArgs(FocusLine));
			Invalidate();
		}

		private void ScrollRequest(MnVScrollBar.ScrollID direction)
		{
			OnListScroll( new ListScrollEventArgs(direction));
		}

		protected void OnListScroll(ListScrollEventArgs e)
		{
			if (ListScroll != null)
			{
				ListScroll(this, e);
			}
		}
		#endregion

		private void OnLineSelect(LineSelectEventArgs e)
		{
			if (LineSelect != null)
			{
				LineSelect(this, e);
			}

		}

		private void OnMouseAttach(EventArgs e)
		{
			if (MouseAttach != null)
			{
				MouseAttach(this, e);
			}
		}

		private void OnListDrop(ListDropEventArgs e)
		{
			if (ListDrop != null)
			{
				ListDrop(this, e);
			}
		}

		/// <summary>
		/// Tells the edit box that the parent's focus changed, then repaints so the focus frame and
		/// selection colors update.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (TrackEdit != null)
			{
				TrackEdit.ParentFocusChange();
			}

			base.OnGotFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Clears the modifier flags because the key release may go to another control.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			if (TrackEdit != null)
			{
				TrackEdit.ParentFocusChange();
			}
			this.ShiftKeyF=false;
			this.ControlKeyF = false;

			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);
		}

		private void OnDoubleClick(LineSelectEventArgs e)
		{
			if (DoubleClick != null)
			{
				DoubleClick(this, e);
			}
		}

		/// <summary>
		/// Drops the edit without reporting its text and raises DoubleClick for the focus row.
		/// </summary>
		private void TrackEdit_DoubleClick(object sender, EventArgs e)
		{
			TerminateEdit();
			OnDoubleClick(new LineSelectEventArgs(this.FocusLine));
		}

		public MnListView.DropMode InsertMode
		{
			get
			{
				return insertMode; 
			}
			set
			{
				insertMode = value;
			}
		}

		/// <summary>
		/// Splits the image into three slices of ww = (W-2)/3 pixels, with one-pixel gaps between
		/// them. Example: W = 32 gives ww = 10, with the left slice at x 0, the centre at x 11 and
		/// the right at x 22.
		/// </summary>
		public Image DragOverImage
		{
			get {return dragOverImage;}
			set 
			{
				dragOverImage = value;
				int ww = (dragOverImage.Width-2)/3;
				DragOverImageCenter = MnPaintLib.CreateClipImage(dragOverImage, ww+1, 0, ww, dragOverImage.Height);
				DragOverImageLeft = MnPaintLib.CreateClipImage(dragOverImage, 0, 0, ww, dragOverImage.Height);
				DragOverImageRight = MnPaintLib.CreateClipImage(dragOverImage, ww*2+2, 0, ww, dragOverImage.Height);
				DragOverSrcRect = new Rectangle(0, 0, ww, dragOverImage.Height);
			}
		}

		public ContextMenu RightClickMenu
		{
			get{return rightClickMenu;}
			set{rightClickMenu = value;}
		}

		public bool SmoothBackF
		{
			get{return smoothBackF;}
			set{smoothBackF = value;}
		}
		
		/// <summary>
		/// Scrolls one line per 300 ms tick while dragging with the left button held; releasing the
		/// button stops the timer.
		/// </summary>
		private void DragTime_Tick(object sender, System.EventArgs e)
		{
			if (DraggingF && Control.MouseButtons == MouseButtons.Left)
			{
				//ドラッグ状態で左クリック状態ならスクロールする
				if (PscrollIndex == ScrollIndex.UP)
				{
					ScrollRequest(MnVScrollBar.ScrollID.LineUp);
				}
				if (PscrollIndex == ScrollIndex.DOWN)
				{
					ScrollRequest(MnVScrollBar.ScrollID.LineDown);
				}
			}else
			{
				DragTime.Stop();
			}
		}

		#region プロパティ

		// Set by ContentPanel: false while the list is rebuilt, so nothing is painted meanwhile.
		public bool onPeint_f = true;
		/// <summary>
		/// Skipping base.OnPaint also skips the Paint event, so MnListView_Paint does not run then.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (onPeint_f) base.OnPaint(e);
		}

		/// <summary>
		/// Erases the stored reversible insert line on every paint, so no marker stays on screen
		/// after a redraw.
		/// </summary>
		private void MnListView_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawInsertLine(new Point(-1,-1), new Point(-1,-1));
		}

		private void MnListView_Leave(object sender, System.EventArgs e)
		{
			EditFinishEnd();
		}

		public bool TextEditing
		{
			get
			{
				if (TrackEdit!=null && TrackEdit.Focused)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// False for an empty list; otherwise true when the number of selected rows equals the item
		/// count.
		/// </summary>
		public bool IsSelectAllTrack
		{
			get
			{
				ArrayList selectLine; 
				this.GetSelectline(out selectLine);
			
				if (selectLine.Count == this.items.Count && this.items.Count != 0)
				{
					return true;
				}
				return false;
			}
		}

		public int CheckBoxColum
		{
			set{checkBoxColum = value;}
			get{return checkBoxColum;}
		}

		public bool StringClickOK
		{
			set{stringClickOK=value;}
			get{return stringClickOK;}
		}

		public bool InsertFromOutside
		{
			set{insertFromOutside=value;}
			get{return insertFromOutside;}
		}
		#endregion
	} 
}
