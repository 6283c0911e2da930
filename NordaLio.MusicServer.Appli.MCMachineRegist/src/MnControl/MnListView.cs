/*
 * Turns MnList into a multi-column list. Each row is an MNListItem that holds a status BitArray
 * and a list of text or image subitems. The items collection keeps the same BitArray objects in
 * LineStatus, where SelectMan and the colour logic read and change the row states. MnList.OnPaint
 * calls DrawLine once per visible row. DrawLine picks a ColSetID from the status bits, places the
 * subitems left to right by column width and draws the focus frame. Keys and clicks move FocusLine
 * and FocusColumn but only raise ListScroll or ListHScroll requests, so TopLine changes only
 * through ScrollChange. A click on an already selected row opens an MnTrackEditBox, and
 * EditFinishEnd writes its text back into text1.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// リストビュー 
	/// </summary>
	public class MnListView : MnList
	{

		//		
		//列情報
		//		
		public class MNColumn
		{
			public object data;
			/// <summary>
			/// The values are bit positions in attribute. CanEditArea tests bit 1 (EDIT), and
			/// DrawFocusLine tests bit 2 (CANFOCUS).
			/// </summary>
			public enum COLUMN_ATTR
			{
				EDIT =1,
				CANFOCUS=2
			} 
			/// <summary>
			/// Has 32 bits, all false at first, so a new column can't be edited and isn't part of
			/// the row focus frame until bits are set.
			/// </summary>
			public BitArray attribute;		
			public int width;
			public MnListView.SubItem_Alignment v_Alignment;
			public MnListView.SubItem_Alignment h_Alignment;
			//アイテム描画色
			//	1次元：MnListView.ColSetID
			//	2次元：MnListView.ColorIDぐらい
			//  3次元：色(複数色つかう時用とりあえず今は　1要素でしか使わない
			public ArrayList[] colors;
			//初期化
			private void Initialize()
			{
				attribute = new BitArray(32);
				// Holds one list per ColSetID, 6 in all. The drawing code reads entry 0 as the
				// background and entry 1 as the text colour, matching ColorID_String. An empty
				// list means the cell gets no background in that state, and a text cell draws
				// nothing at all.
				colors = new ArrayList[(int)MnListView.ColSetID.COLSETMAX];
				for(int i=0;i<(int)MnListView.ColSetID.COLSETMAX;i++)
				{
					colors[i]=new ArrayList();
				}				
				v_Alignment = MnListView.SubItem_Alignment.Near;
				h_Alignment = MnListView.SubItem_Alignment.Near;
			}
			public MNColumn()
			{
				Initialize();
			}
			public MNColumn(int w)
			{
				Initialize();
				// Each column is laid out from this width alone. DrawLine, GetColumnNo and
				// GetFocusRect add up the widths from column 0 in order.
				width = w;
			}
		}
		//
		//画像列情報
		//
		public class MNColumn_Image : MNColumn
		{
			/// <summary>
			/// The drawing code picks a renderer from the subitem's exact type, not from this
			/// column type.
			/// </summary>
			public MNColumn_Image(int w) : base(w){}
		}
		//
		//テキスト列情報
		//
		public class MNColumn_String : MNColumn
		{
			public MNColumn_String(int w) : base(w){}
		}
		//
		//	列関係コレクション
		//
		public class MNColumnCollection : CollectionBase
		{
			public MNColumn this[int index]
			{
				get
				{
					return((MNColumn)List[index]);
				}		
				set
				{
					List[index] = value;
				}		
			}

			public int Add(MNColumn value)
			{
				return List.Add(value);
			}

			public void Remove(MNColumn value)
			{
				List.Remove(value);
			}
		}

		//
		//ListItem
		//
		public class MNListItem
		{
			/// <summary>
			/// StartDragData casts this to int for every selected row, so a list that can be
			/// dragged must store a boxed int here.
			/// </summary>
			public object data;
			/// <summary>
			/// This is the same BitArray object that the collection puts into LineStatus, so a bit
			/// set through either one is seen by both.
			/// </summary>
			public BitArray status;
			public MnListView.MNListSubItemCollection subitems = null;
			public MNListItem()
			{
				 status = new BitArray(32);
				 subitems = new MNListSubItemCollection();
			}
		}
		//
		//	ListItemコレクション
		//
		public class MNListItemCollection : CollectionBase
		{
			/// <summary>
			/// Runs parallel to the item list: entry i is the status of items[i]. Add, Insert,
			/// Remove and Clear keep the two lists in step.
			/// </summary>
			public ArrayList LineStatus;
			public MNListItemCollection()
			{
				LineStatus = new ArrayList();
			}

			public MNListItem this[int index]
			{
				get
				{
					return((MNListItem)List[index]);
				}		
				set
				{
					List[index] = value;
				}		
			}

			public int Add(MNListItem item)
			{
				// The item is added first and its status second, so both get the same index.
				// Handlers of DataNumChange already see the new count.
				int result = List.Add(item);
				LineStatus.Add(item.status);
				OnDataNumChange(EventArgs.Empty);
				return result;
			}

			public void Remove(MNListItem item)
			{
				// ArrayList.Remove compares BitArrays by reference, so this removes exactly this
				// item's status entry.
				LineStatus.Remove(item.status);
				List.Remove(item);
				OnDataNumChange(EventArgs.Empty);
			}

			public void RemoveAt(int idx)
			{
				// Looks up the item at idx and removes it through Remove, so LineStatus is kept in
				// step.
				Remove((MNListItem)List[idx]);
				OnDataNumChange(EventArgs.Empty);
			}

			public void Insert(int idx,MNListItem item)
			{
				List.Insert(idx,item);
				LineStatus.Insert(idx,item.status);
				OnDataNumChange(EventArgs.Empty);
			}
			/// <summary>
			/// Declared new, so it runs only when called through an MNListItemCollection reference.
			/// It raises BeforeChange before anything is cleared, so MnListView can commit an open
			/// edit while its row still exists.
			/// </summary>
			public new void Clear()
			{
				OnBeforeChange(EventArgs.Empty);
				LineStatus.Clear();
				base.Clear();
				OnDataNumChange(EventArgs.Empty);
			}
			//
			//	データ数が変更された場合
			//
			public delegate void DataNumChangeEventHandler(object sender, EventArgs e);
			/// <summary>
			/// Raised after Add, Remove, Insert and Clear. MnListView passes it on as ListNumChange
			/// with the new AllLine.
			/// </summary>
			public event DataNumChangeEventHandler DataNumChange;
			protected void OnDataNumChange(EventArgs e)
			{
				if (DataNumChange!= null)
					DataNumChange(this, e);
			}
			//
			//	リスト変更前
			//
			public delegate void BeforeChangeEventHandler(object sender, EventArgs e);
			/// <summary>
			/// Raised only by Clear.
			/// </summary>
			public event BeforeChangeEventHandler BeforeChange;
			protected void OnBeforeChange(EventArgs e)
			{
				if (BeforeChange!= null)
					BeforeChange(this, e);
			}
		}
		//
		//データ数変更通知
		//
		public class ListNumChangeEventArgs : EventArgs
		{
			private int dataNum; 
			public ListNumChangeEventArgs(int allLine)
			{DataNum = allLine; }
			
			public int DataNum
			{
				get{return dataNum;}							
				set{dataNum=value;}							
			}

		}
		public delegate void ListNumChangeEventHandler(object sender, ListNumChangeEventArgs e);


		//
		//
		//
		public class MNListSubItem
		{
			public object data;
			public MNListSubItem(){}
		}
		//
		//
		//
		public class MNListSubItemCollection : CollectionBase
		{
			public MnListView.MNListSubItem this[int index]
			{
				get
				{
					return((MnListView.MNListSubItem)List[index]);
				}		
				set
				{
					List[index] = value;
				}		
			}

			public int Add(MnListView.MNListSubItem value)
			{
				return List.Add(value);
			}

			public void Remove(MnListView.MNListSubItem value)
			{
				List.Remove(value);
			}
		}
		//
		//テキストリストアイテム
		//
		public class MNLD_String : MNListSubItem
		{
			/// <summary>
			/// Always drawn in LINE_FIRST mode and is the text shown in the edit box. A null text2
			/// makes every mode draw only text1 on a single line.
			/// </summary>
			public string text1;
			public string text2;
			public MNLD_String()
			{
				 text1 =""; 
				 text2 =null; 
			}
			public MNLD_String(string t1,string t2)
			{
				 text1 = t1;
				 text2 = t2;
			}
		}
		//
		//画像リストアイテム
		//
		public class MNLD_Image : MnListView.MNListSubItem
		{
			public Image image;
			/// <summary>
			/// Drawn in place of image when the row's colour set is SELECT.
			/// </summary>
			public Image image2;
			public MNLD_Image()
			{
				image           = null; 
				image2          = null; 
			}
			public MNLD_Image(Image i)
			{
				image           = i; 
				image2          = null; 
			}
			public MNLD_Image(Image i,Image j)
			{
				image           = i; 
				image2          = j; 
			}
		}
		//		
		//コレクション
		//
		public MNColumnCollection columns;
		public MNListItemCollection items;
		/// <summary>
		/// Copied into each MnDragData so a drop target can tell which list the rows came from.
		/// </summary>
		public int ParentObjNo;
		//
		//フォーカス・編集状態
		//
		private int FocusColumn;
		/// <summary>
		/// FocusLine is 1-based like MnList line numbers, and FocusColumn is a 0-based column
		/// index.
		/// </summary>
		private int FocusLine;
		/// <summary>
		/// Not null only while an in-place edit is open. GetColsetID and DrawFocus treat an open
		/// edit like focus on the list.
		/// </summary>
		private MnTrackEditBox TrackEdit;
		/// <summary>
		/// Set by OnKeyDown and OnKeyUp. Shift+arrow and Shift+Enter read it to extend the
		/// selection.
		/// </summary>
		private bool ShiftKeyF;
		//
		//マウス処理
		//
		protected MnSelectListMan SelectMan;
		/// <summary>
		/// These are bit indexes into each row's status BitArray. GetColsetID doesn't read the
		/// MaskStatus1 bit; the STATUS1 colour set is used for selected rows when neither the list
		/// nor the edit box has focus.
		/// </summary>
		public static readonly int MaskSelect = 0;
		public static readonly int MaskStatus1 = 1;
		public static readonly int MaskStatus2 = 2;
		public static readonly int MaskStatus3 = 3;
		public static readonly int MaskStatus4 = 4;
		//
		//リストアイテム表示色
		//
		public enum ColSetID
		{
			/// <summary>
			/// Used as the index into both colors arrays. COLSETMAX is the count, 6, not a state.
			/// </summary>
			NORMAL=0,
			SELECT=1,
			STATUS1=2,
			STATUS2=3,
			STATUS3=4,
			STATUS4=5,
			COLSETMAX=6,
		}
		public enum ColorID_String
		{
			BACKGROUND,
			TEXT
		}
		public enum ColorID_Image
		{
			BACKGROUND
		}
		/// <summary>
		/// Has one colour per ColSetID, all Color.Empty until the owner sets them.
		/// </summary>
		public Color[] colors = new Color[(int)ColSetID.COLSETMAX];

		//	
		//	Constructor
		//
		public MnListView()
		{
			this.columns = new MNColumnCollection();
			this.items = new MNListItemCollection();

			// SelectMan is created here and is never replaced, so the StatusChange accessors
			// always reach this instance.
			SelectMan = new MnSelectListMan(MaskSelect);
			FocusColumn = 0;
			FocusLine   = 1;

			this.FocusColor = Color.FromArgb(215, 159,   0);                  //通常状態ホーカス枠色
			this.FocusColorD= Color.FromArgb(215 , 212 , 221);   //非アクティブ時ホーカス枠色

			// False means a frame around the focusable columns of the whole focus row, drawn by
			// DrawFocusLine, and not a single-cell frame.
			this.FocusLineCol = false;
			// Without this, WinForms never calls OnDragEnter or OnDragDrop on this control.
			AllowDrop = true;
			items.DataNumChange += new MNListItemCollection.DataNumChangeEventHandler(items_DataNumChange);
			// BeforeChange is raised only by Clear, and the handler commits any open edit before
			// the rows go.
			items.BeforeChange += new MNListItemCollection.BeforeChangeEventHandler(items_BeforeChange);
		}
		//
		//いろいろ処理
		//
		public void SetLineStatus(int line,int mask,bool status)
		{
			// Passes the row states in LineStatus to SelectMan along with the line, mask and
			// value.
			SelectMan.SetStatus(line,items.LineStatus,mask,status);
		}
		//
		//指定マスクの行を返す
		//
		public void GetSelectlineMask(int mask,out ArrayList tracks)
		{
			// The result holds 0-based item indexes, not 1-based line numbers. Example: rows 1 and
			// 3 selected gives {0, 2}. The list is empty, never null, when no row matches.
			tracks = new ArrayList();
			for(int i=0;i<items.Count;i++)
			{
				BitArray l1 = (BitArray)items.LineStatus[i];
				if(l1[mask])
				{
					tracks.Add(i);
				}
			}
		}
		//
		//選択行情報を返す
		//
		public void GetSelectline(out ArrayList tracks)
		{
			GetSelectlineMask(MaskSelect,out tracks);
		}
		//
		//行設定
		//
		public void SetSelectline(int line)
		{
			//リスト要素数より多い場合は処理しない
			if(line > items.Count) return;
			// Only raises LineSelect; no status bit, FocusLine or scroll position changes here.
			OnLineSelect(new LineSelectEventArgs(line));
		}
		//
		//指定行の色指定
		//
		public ColSetID GetColsetID(int line)
		{
			ColSetID cid;
			// line is 1-based. The bits are checked in the order select, STATUS2, STATUS3,
			// STATUS4. Example: select and MaskStatus3 both set while the list has focus gives
			// SELECT.
			BitArray ba = (BitArray)items.LineStatus[line-1];
			if(ba[MaskSelect])
			{
				if(Focused || TrackEdit != null)
				{
					cid = ColSetID.SELECT;
				}
				else
				{
					cid = ColSetID.STATUS1;
				}
			}
			else
			if(ba[MaskStatus2])
			{
				cid = ColSetID.STATUS2;
			}
			else
			if(ba[MaskStatus3])
			{
				cid = ColSetID.STATUS3;
			}
			else
			if(ba[MaskStatus4])
			{
				cid = ColSetID.STATUS4;
			}
			else
			{
				cid = ColSetID.NORMAL;
			}
			return(cid);
		}
		//		
		//　行描画
		//		
		override public void DrawLine(int line,Graphics gc,Rectangle drawRect)
		{
			// MnList passes -1 for visible rows past AllLine. This returns before any drawing, so
			// those rows show only what BackDraw painted.
			if(line <= 0) return;
			int lineI = line-1;

			ColSetID cid = GetColsetID(line);
			SolidBrush sb;
			if(cid == ColSetID.SELECT || cid == ColSetID.STATUS1)
			{
				//
				//選択時に行背景を表示しているバージョン
				//置く場所に注意。他の状態色はここより後に処理されているので文字の色が上に書いてある
				//
				Color c = Color.FromArgb(220,175,11);
				// The highlight is filled before the subitems so their text lands on top of it. It
				// is shifted 5 pixels down, like the tick marks in DrawFocusLine.
				sb = new SolidBrush(c);
				Rectangle r = drawRect;
				r.Offset(0,5);
				gc.FillRectangle(sb,r);
			}
			else
			{
				sb = new SolidBrush(colors[(int)cid]);
			}
			//
			//アイテム描画(ここで列内の情報を取得して描画)
			//
			if(items.Count > lineI)
			{
				int setX = 0;
				int w=0;
				// The loop runs over the row's subitems. Each one takes its column's width, or 80
				// past the last column. Example: widths 40 and 120 put subitem 0 at x 0 to 40 and
				// subitem 1 at x 40 to 160.
				for(int j=0;j<items[lineI].subitems.Count;j++)
				{
					//列データ
					//列数が1以上あるか？
					if(j < columns.Count)
					{
						w = columns[j].width;
					}
					else
					{
						w = 80;
					}

					//描画矩形作成
					Rectangle sdr = new Rectangle(drawRect.X+setX,drawRect.Y,w,drawRect.Height);
					//サブアイテム描画
					if(items[lineI].subitems[j].GetType().Equals(typeof(MnListView.MNLD_Image)))
					{
						DrawSubItem_Image(line,j,gc,sdr,(MNLD_Image)items[lineI].subitems[j]);
					}
					else
					if(items[lineI].subitems[j].GetType().Equals(typeof(MnListView.MNLD_String)))
					{
						DrawSubItem_String(line,j,gc,sdr,(MNLD_String)items[lineI].subitems[j]);
					}
					// The frame around a single cell is used only in FocusLineCol mode.
					if(FocusLine == line && FocusColumn == j && FocusLineCol)
					{
						DrawFocus(gc,sdr);
					}
					setX += w;
				}
			}
			if(!FocusLineCol)
			{
				DrawFocusLine(line,gc,drawRect);
			}
		}
		//
		//行編集用フォーカス表示
		//
		private void DrawFocusLine(int line,Graphics gc,Rectangle drawRect)
		{
			// The frame covers the columns with attribute bit 2 set, and startColumn adds up the
			// widths of the columns without it. Only columns that also have a subitem count.
			// Example: widths 30 and 100 with only the second flagged give x 30, width 100.
			int lineI = line-1;
			int startColumn = 0;
			int columnWidth = 0;
			if(FocusLine != line) return;

			//アイテム描画(ここで列内の情報を取得して描画)
			if(items.Count > lineI)
			{
				for(int j=0;j<items[lineI].subitems.Count && j<columns.Count;j++)
				{
					int w = columns[j].width;
					if(columns[j].attribute[2])
					{
						columnWidth = columnWidth+w;
					}
					else
					{
						startColumn = startColumn+w;
					}
				}
			}
			//描画矩形作成
			Rectangle sdr = new Rectangle(drawRect.X+startColumn,
				drawRect.Y,
				columnWidth,
				drawRect.Height);
			//フォーカス描画
			DrawFocus(gc,sdr);


			//
			//行の上下枠
			//
			Color c = Color.FromArgb(213 , 221 , 231);
			// Short 1-pixel marks at the left and right edges, 5 pixels below the row top and 4
			// below its bottom.
			Pen p = new Pen(c,1);
			gc.DrawLine(p,           1,drawRect.Y+5,                   0,drawRect.Y+5);
			gc.DrawLine(p,drawRect.Width,drawRect.Y+5,drawRect.Width-1,drawRect.Y+5);

			gc.DrawLine(p,1,drawRect.Y+drawRect.Height+4,                   0,drawRect.Y+drawRect.Height+4);
			gc.DrawLine(p,drawRect.Width,drawRect.Y+drawRect.Height+4,drawRect.Width-1,drawRect.Y+drawRect.Height+4);


		}

		//		
		//		
		//フォーカス表示
		//		
		private void DrawFocus(Graphics gc,Rectangle rect)
		{
			Pen p;
			// The active colour is used while the list itself or its edit box has focus.
			if(Focused || (TrackEdit != null && TrackEdit.Focused))
			{
				p = new Pen(FocusColor,1);//アクティブ時ホーカス枠色
			}
			else
			{
				p = new Pen(FocusColorD,1);//非アクティブ時ホーカス枠色
			}
			// A 1-pixel DrawRectangle covers width+1 by height+1 pixels. Example: cell
			// (0,0,100,16) becomes (1,0,98,15), so the frame covers x 1 to 99 and y 0 to 15 inside
			// the cell.
			rect.Height = rect.Height-1;
			rect.Width = rect.Width-2;
			rect.Offset(1,0);
			gc.DrawRectangle(p,rect);
		}
		//		
		//		
		//サブアイテム（イメージ）
		//		
		protected void DrawSubItem_Image(int line , 
			int colNo ,
			Graphics gc , 
			Rectangle drawRect,
			MnListView.MNLD_Image item)
		{
			ColSetID cid = GetColsetID(line);
			if(cid < 0 || cid >= ColSetID.COLSETMAX) return;

			//描画色取得						
			ArrayList clist = columns[colNo].colors[(int)cid];
			// With no colours for this state the background is skipped, but the image is still
			// drawn.
			if(clist.Count > 0)
			{
				Brush b = new SolidBrush((Color)clist[(int)ColorID_Image.BACKGROUND]);
				gc.FillRectangle(b,drawRect);
			}

			//イメージサイズの取得と、描画
			if(item.image == null) return;
			int x = drawRect.X;
			int y = drawRect.Y;
			// Example: a 40-pixel cell and a 16-pixel image give 12 for Center, 24 for Far and 0
			// for Near.
			x += CalcCenteringOffset(drawRect.Width , item.image.Width  , columns[colNo].h_Alignment);
			y += CalcCenteringOffset(drawRect.Height, item.image.Height , columns[colNo].v_Alignment);
			if(cid == ColSetID.SELECT && item.image2 != null)
			{
				gc.DrawImage(item.image2 , x , y );
			}
			else
			{
				gc.DrawImage(item.image , x , y );
			}
		}
		//
		//センタリングのため
		//
		private int CalcCenteringOffset(int len , int itemlen , MnListView.SubItem_Alignment type)
		{
			// Near, Center and Far mean left, middle and right horizontally, and top, middle and
			// bottom vertically. The result is negative when the item is larger than the cell.
			switch(type)
			{
			case MnListView.SubItem_Alignment.Center:
				return((len - itemlen)/2);
			case MnListView.SubItem_Alignment.Far:
				return(len - itemlen);
			case MnListView.SubItem_Alignment.Near:
				return(0);
			}
			return(0);
		}
		//
		//サブアイテム（テキスト）
		//
		protected void DrawSubItem_String(int line , 
			int colNo ,
			Graphics gc , 
			Rectangle drawRect,
			MnListView.MNLD_String item)
		{
			Rectangle backrect = drawRect;
			ColSetID cid = GetColsetID(line);
			if(cid < 0 || cid >= ColSetID.COLSETMAX) return;

			//描画色取得						
			ArrayList clist = columns[colNo].colors[(int)cid];
			// Only the text rectangle moves 3 pixels down; backrect keeps the cell's own top.
			drawRect.Y += 3;
			Rectangle backrect1 = backrect;
			if(clist.Count > 0)
			{
				Brush b = new SolidBrush((Color)clist[(int)ColorID_String.BACKGROUND]);
				// One background fill for single-line modes or a missing text2. Otherwise two
				// fills, one for each text line.
				if( LineMode == DispMode.LINE_FIRST || LineMode == DispMode.LINE_SECOND || item.text2 == null)
				{
				
					backrect1.Height -=1;
					gc.FillRectangle(b,backrect1);
				}
				else
				{
					// Example: a 32-pixel LINE_DOUBLE row gives two 15-pixel fills, at the top and
					// 16 pixels lower, leaving a 1-pixel gap under each.
					backrect1.Height = drawRect.Height/2;
					backrect1.Height -=1;
					gc.FillRectangle(b,backrect1);
					backrect1.Offset(0,drawRect.Height/2);
					gc.FillRectangle(b,backrect1);
				}


				StringFormat stringFormat = new StringFormat();
				// Text never wraps; text that doesn't fit is cut with an ellipsis.
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				stringFormat.Trimming = StringTrimming.EllipsisCharacter;
				switch(columns[colNo].h_Alignment)
				{
				case MnListView.SubItem_Alignment.Center:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				case MnListView.SubItem_Alignment.Far:
					stringFormat.Alignment = StringAlignment.Far;
					break;
				default:
					stringFormat.Alignment = StringAlignment.Near;
					break;
				}
				if( LineMode == DispMode.LINE_FIRST || LineMode == DispMode.LINE_SECOND || item.text2 == null)
				{
					// Vertical alignment is worked out from the font height, not from the measured
					// text.
					drawRect.Y += CalcCenteringOffset(drawRect.Height , this.FontHeight , columns[colNo].v_Alignment);
					// LINE_SECOND shows text2 alone on one line when it exists, and LINE_FIRST
					// always shows text1.
					if (LineMode==DispMode.LINE_FIRST || item.text2==null)
					{
						//１行表示
						gc.DrawString(item.text1 , Font , new SolidBrush((Color)clist[(int)ColorID_String.TEXT])   , drawRect , stringFormat);
					}
					else
					{
						//２行目が表示するモード
						gc.DrawString(item.text2 , Font , new SolidBrush((Color)clist[(int)ColorID_String.TEXT])   , drawRect , stringFormat);					
					}
				}
				else
				{
					//２行表示
					gc.DrawString(item.text1 , Font , new SolidBrush((Color)clist[(int)ColorID_String.TEXT])   , drawRect , stringFormat);
					// In LINE_DOUBLE the height is 32, so the second line starts 16 pixels below
					// the first.
					drawRect.Y += LineHeight/2;
					gc.DrawString(item.text2 , Font , new SolidBrush((Color)clist[(int)ColorID_String.TEXT])   , drawRect , stringFormat);
				}


				
			}
		}
		//
		//
		//
		public void items_BeforeChange(object sender, EventArgs e)
		{
			// Commits an open edit before Clear removes the rows it points at.
			EditFinishEnd();
		}
		//
		//
		//
		public void items_DataNumChange(object sender, EventArgs e)
		{
			// Runs after the change, so AllLine is already the new item count.
			OnListNumChange(new ListNumChangeEventArgs(this.AllLine));
		}
		//
		//
		//
		public event ListNumChangeEventHandler ListNumChange;
		protected void OnListNumChange(ListNumChangeEventArgs e)
		{
			if (ListNumChange != null)
				ListNumChange(this, e);
		}
		//
		//表示行数
		//
		public override int AllLine
		{
			get
			{
				// The setter does nothing, so the row count is always the item count. The null
				// check matters because MnList's constructor runs before this class's constructor
				// creates items.
				return (items != null) ? items.Count : 0;
			}
			set
			{}
		}
		//		
		//		
		//フォーカス移動処理
		//		
		protected override bool ProcessDialogKey(Keys keyData) 
		{
			// Arrow keys move the focus cell. Whatever base.ProcessDialogKey returns, false is
			// returned, so the key is not marked as handled; OnKeyDown's Up and Down case then
			// selects the new FocusLine.
			switch (keyData) 
			{
				case Keys.Left:
					MoveColumnFocusLeft();
					break;
				case Keys.Right:
					MoveColumnFocusRight();
					break;
				case Keys.Control | Keys.Right:
					MoveColumnFocusRight();
					break;
				case Keys.Control | Keys.Left:
					MoveColumnFocusLeft();
					break;
				case Keys.Up:
					MoveFocusByLine(-1);
					break;
				case Keys.Down:
					MoveFocusByLine(1);
					break;
				case Keys.Shift | Keys.Down:
					MoveFocusByLine(1);
					break;
				case Keys.Shift | Keys.Up:
					MoveFocusByLine(-1);
					break;
				case Keys.Control | Keys.Down:
					MoveFocusByLine(1);
					break;
				case Keys.Control | Keys.Up:
					MoveFocusByLine(-1);
					break;
				case Keys.Shift | Keys.Right:
					break;
			}
			base.ProcessDialogKey(keyData);

			return false;
		}
		//		
		//		
		//フォーカス移動処理（左右）
		//		
		private void MoveColumnFocusRight()
		{
			// Stops at the last column. Example: with 3 columns, FocusColumn stays at 2.
			if (FocusColumn == columns.Count - 1) return;
			FocusColumn ++;
			//スクロール処理
			Rectangle r = GetFocusRect(FocusLine, FocusColumn);
			// The list doesn't scroll sideways itself; it only reports the new focus cell's
			// rectangle through ListHScroll.
			HScrollRequest(r);
			Invalidate();
		}

		private void MoveColumnFocusLeft()
		{
			if (FocusColumn == 0) return;
			FocusColumn --;
			//スクロール処理
			Rectangle r = GetFocusRect(FocusLine, FocusColumn);
			HScrollRequest(r);
			Invalidate();
		}
		//		
		//		
		//フォーカス移動処理（上下）
		//		
		private void MoveFocusByLine(int moveline)
		{
			// Example: TopLine 5 and DispLine 10 give DispLastLine 14. Moving down from 14 gives
			// 15, which raises LineDown and sets FocusLine to DispLastLine. That stays 14 unless a
			// ListScroll handler has already called ScrollChange.
			int oldline = FocusLine;
			int newline = FocusLine + moveline;
			//一番上の場合はスクロール処理になる
			if (newline < TopLine)
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineUp);
				FocusLine = TopLine;

			}
			//一番下の場合はスクロール処理になる
			else if(newline > DispLastLine)
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineDown);
				FocusLine = DispLastLine;
			}
			//イレギュラー対応
			else if (newline <= AllLine)
			{
				// A visible row past the end of the list leaves FocusLine where it was.
				FocusLine = newline;
			}
			//MaskSelect処理２
			MoveSelectStatus(oldline , FocusLine);
			Invalidate();
		}
		//		
		//		
		//選択状態を移動する
		//		
		private void MoveSelectStatus(int oldLine , int newLine)
		{
			// Selection follows the focus only while Shift is held; otherwise only the focus frame
			// moves.
			if (ShiftKeyF )
			{
				SelectMan.ShiftArrowStatusSet(FocusLine,items.LineStatus,oldLine,newLine);
			}
		}
		//		
		//		
		//		
		private void HScrollRequest(Rectangle focusRect)
		{
			OnListHScroll(new ListHScrollEventArgs(focusRect));
		} 

		public delegate void ListHScrollEventHandler(object sender, ListHScrollEventArgs e);

		public event ListHScrollEventHandler ListHScroll;

		protected void OnListHScroll(ListHScrollEventArgs e)
		{
			if (ListHScroll!= null)
				ListHScroll(this, e);
		}

		public class ListHScrollEventArgs : EventArgs
		{
			private Rectangle PFocusRect;

			public ListHScrollEventArgs(Rectangle fRect)
			{FocusRect = fRect;}

			public Rectangle FocusRect
			{
				get{return PFocusRect;}
				set{PFocusRect=value;}
			}
		}


		//
		//MouseDownイベント
		//
		protected override void OnMouseDown(MouseEventArgs ms)
		{
			// MouseAttach is raised on every press, even one below the last row.
			OnMouseAttach( new EventArgs() );

			// GetLineNo returns 0 outside the rows that hold items, and then nothing below
			// happens.
			int onLine = GetLineNo(new Point(ms.X,ms.Y));
			if(onLine > 0)
			{
				//編集状態ならば、こちらで編集内容を確定
				if(TrackEdit != null) 
				{
					EditFinishEnd();
				}

				// Focus is taken after an open edit is committed, so the edit box isn't removed
				// while it still has focus.
				Focus();//フォーカスセット

				//選択状態取得
				MouseDownStatus = new BitArray((BitArray)items.LineStatus[onLine-1]);
				//クリックした場所の選択を行う
				SelectMan.SelectMouseDown(false , false , items.LineStatus , onLine);

				//フォーカスをセット
				FocusLine   = onLine;
				// This is -1 when the click is to the right of the last column.
				FocusColumn = GetColumnNo(new Point(ms.X,ms.Y));

				Invalidate();

				// LineSel compares this with the release row to tell a click on the same row from
				// a drag.
				MouseDownLine = onLine;

				//ドラック処理開始
				StartDragData();
			}
			base.OnMouseDown(ms);
		}
		//
		//mouseDown時の状態保証
		//
		private BitArray MouseDownStatus;
		//
		//	
		//
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
		}
		//
		//mouseUp時の処理
		//
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// OnDragDrop also runs LineSel, with client coordinates.
			LineSel(new Point(e.X,e.Y));
			base.OnMouseUp(e);
		}
		//
		//
		//			
		protected override void OnDragEnter(DragEventArgs e)
		{
			// Only data in the list's own format is accepted, as a move. For any other data Effect
			// stays as it came in.
			if(e.Data.GetDataPresent("MNCLIPDATA"))
			{
				e.Effect = DragDropEffects.Move;
			}
			base.OnDragEnter(e);
		}
		//			
		//		
		//
		//		
		protected override void OnDragDrop(DragEventArgs e)
		{
			Point cpoint = new Point(e.X,e.Y);
			// DragEventArgs gives screen coordinates, but GetLineNo and LineSel need client ones.
			Point mpoint = this.PointToClient(cpoint);
			bool edS = LineSel(mpoint);
			if(!edS && e.Data.GetDataPresent("MNCLIPDATA"))
			{
				MnDragData useData = (MnDragData)e.Data.GetData("MNCLIPDATA");
			}
			base.OnDragDrop(e);
		}
		//			
		//
		//簡易EDIT突入処理
		//			
		private bool LineSel(Point mousep)
		{
			int onLine;


			// An edit opens only when the release is on the row pressed, that row is already
			// selected, and the column has the EDIT bit. LineSelect is raised for any row hit.
			// MouseDownLine is always reset, so a later release without a press never opens an
			// edit.
			bool ret = false;//MouseDownで処理したかどうか。
			//クリック行を算出
			onLine = GetLineNo(mousep);
			if(onLine > 0) 
			{
				//前回と同じ行で、cellmanageがフォーカス状態の場合、EDIT状態に入る
				BitArray bs = (BitArray)items.LineStatus[onLine-1];
				if(MouseDownLine == onLine && bs[MaskSelect] && CanEditArea(mousep))
				{
					EditStart();
					ret = true;//MouseDownで処理した
				}
				//行選択通知
				OnLineSelect(new LineSelectEventArgs(onLine));
			}

			MouseDownLine = 0;
			return(ret);
		}
		//
		//開始時カーソル行
		//
		private int MouseDownLine;
		//		
		//
		//ドラッグ＆ドロップ用データ作成
		//
		private void StartDragData()
		{
			MnDragData useData;			
			useData = new MnDragData();
			useData.ParentObjNo = this.ParentObjNo;
			// Reads items[i].status directly; these are the same objects as the LineStatus
			// entries.
			for (int i=0;i<AllLine;i++)
			{
				if (items[i].status[MaskSelect])
				{
					int dat = (int)items[i].data;//セットするデータ
					useData.SendData.Add(dat);
				}
			}
			// GetFormat registers the name if it is new, so sender and receiver agree on the same
			// format.
			DataFormats.Format format = DataFormats.GetFormat("MNCLIPDATA");
			DataObject data = new DataObject(format.Name,useData);
			// This is the same format name that OnDragEnter and OnDragDrop test.
			DoDragDrop(data,DragDropEffects.Move);

		}
		//			
		//			
		//簡易エディットの開始
		//			
		private void EditStart()
		{
			//２回開始とかされる場合を考慮
			if(TrackEdit != null) 
			{
				// Commits any earlier edit, so only one edit box is ever open.
				EditFinishEnd();
			}

			TrackEdit = new MnTrackEditBox();
			//
			//編集コントロールの位置情報を取得する
			//
			Rectangle rec = GetEditRect(FocusLine,FocusColumn);
			//
			//編集コントロールを作済む
			//
			TrackEdit.Name = "trackEdit";
			// Image cells start empty; text cells start with text1.
			TrackEdit.Text = GetEditText(FocusLine,FocusColumn);
			TrackEdit.Location = new Point(rec.X,rec.Y);
			TrackEdit.Size = new Size(rec.Width,rec.Height);
			// The edit box takes the cell's background for the row's current colour set.
			TrackEdit.BackColor =  GetEditBackGround(FocusLine);
			//テキストが選択された状態になるようにする
			TrackEdit.SelectionStart = 0;
			// All the text is selected, so typing replaces it.
			TrackEdit.SelectionLength = TrackEdit.Text.Length;
			//編集投下イベント受け取り
			TrackEdit.EditFinish += new MnTrackEditBox.EditFinishEventHander(EditFinish);
			//編集コントロールを張り付ける
			Controls.Add(TrackEdit);
			// While the edit box has focus, TrackEdit stays non-null, so GetColsetID keeps the row
			// in SELECT colours.
			TrackEdit.Focus();

			Invalidate();
		}
		public void EditFinish(Object obj,MnTrackEditBox.EditFinishEventArgs e) 
		{
			// A true result commits the text; false closes the box and keeps the old text.
			if(e.result)
			{
				EditFinishEnd();
			}
			else
			{
				//編集行消し
				TerminateEdit();
			}
		}
		//マウスUP時以外の編集終端
		private void EditFinishEnd()
		{
			// ListTextChange is raised before text1 changes, so handlers see the old text in the
			// item and the new text in ModText.
			if(TrackEdit == null)
				return;

			string nstr = TrackEdit.Text;
			ListTextChangeEventArgs listEvent = new ListTextChangeEventArgs(FocusLine, FocusColumn, nstr);
			//外部観測者に通知する
			if (ListTextChange != null)
				ListTextChange(this, listEvent);

			//内部変更を行う
			OnTextChanged(listEvent);
			//編集を終了
			TerminateEdit();
		}
		//
		//編集終了
		//
		public void TerminateEdit()
		{
			// Removes the edit box and clears TrackEdit, so GetColsetID and DrawFocus go back to
			// the list's own focus.
			if(TrackEdit != null) 
			{
				Controls.Remove(TrackEdit);
				TrackEdit = null;
			}
		}
		//
		//指定位置の列番を返す
		//
		private int GetColumnNo(Point mouse)
		{
			// Example: widths 40 and 120 give column 0 for x 39, column 1 for x 40, and -1 for x
			// 160 or more.
			int columnNo = -1;
			int columnWidth = 0;
			for (int i = 0; i < columns.Count; i ++)
			{
				columnWidth += columns[i].width;
				if (columnWidth > mouse.X)
				{
					columnNo = i; break;
				}
			}
			return columnNo;
		}
		//
		//指定位置の列が編集可能かを返す
		//
		private bool CanEditArea(Point mouse)
		{
			int columnNo = GetColumnNo(mouse);
			if(columnNo > -1 && columns[columnNo].attribute[(int)MNColumn.COLUMN_ATTR.EDIT])//列アトリビュートが編集可能かどうかチェック
			{
				return true;
			}
			return false;
		}
		//
		//指定位置のフォーカス枠情報を取得する
		//
		private Rectangle GetFocusRect(int line, int column)
		{
			// Moves the row rectangle right by the widths of the earlier columns. Example: widths
			// 40, 120 and 60 give column 2 at x 160, width 60.
			Rectangle baseRect = GetLineRect(line);
			for (int i = 0; i < column; i ++)
				baseRect.Offset(columns[i].width,0);
			baseRect.Width = columns[column].width;
			return baseRect;
		}
		//
		//指定位置の編集枠情報を取得する
		//
		private Rectangle GetEditRect(int line, int column)
		{
			//編集矩形を取得
			Rectangle editRect = GetFocusRect(line , column);
			// The edit box sits 2 pixels lower and 1 pixel narrower than the focus cell.
			editRect.Offset(0,2);
			editRect.Width = editRect.Width-1;
			return editRect;
		}
		//
		//指定位置の編集テキスト情報を取得する
		//
		private string GetEditText(int line , int column)
		{
			// Returns an empty string for a column of -1 or a line of 0 or less, and for image or
			// other subitems.
			if(column < 0 || line <= 0) return "";
			MNListSubItem item = items[line-1].subitems[column];
			if(item.GetType().Equals(typeof(MnListView.MNLD_Image)))
			{
				return("");
			}
			else if(item.GetType().Equals(typeof(MnListView.MNLD_String)))
			{
				return ((MnListView.MNLD_String)item).text1;
			}
			return("");
		}
		//
		//編集エリア確定イベントハンドラ
		//
		private void OnTextChanged(ListTextChangeEventArgs e)
		{
			int line = e.Line - 1;
			if (line >= 0)
			{
				// Uses FocusColumn, which is the column EditFinishEnd put into e.Column.
				MNListSubItem item = items[line].subitems[FocusColumn];
				//イメージアイテムに対して、編集は行われないので
				if(item.GetType().Equals(typeof(MnListView.MNLD_Image)))
				{
					return;
				}
				else if(item.GetType().Equals(typeof(MnListView.MNLD_String)))
				{
					((MNLD_String)item).text1 = e.ModText;
				}
			}
		}
		//
		//描画処理色取得
		//
		private Color GetEditBackGround(int line)
		{
			// Falls back to the control's BackColor when the column has no colours for this state.
			int csID = (int)GetColsetID(line);
			//描画色取得						
			if(csID < 0 || csID >= (int)ColSetID.COLSETMAX) return(BackColor);
			ArrayList clist = columns[FocusColumn].colors[csID];
			if(clist.Count > 0)
			{
				return(((Color)clist[(int)ColorID_String.BACKGROUND]));
			}
			return(BackColor);
		}

		//
		//スクロール情報変更時
		//
		public override void ScrollChange(int topLine , int dispLastLine )
		{
			//編集状態ならば、こちらで編集内容を確定
			EditFinishEnd();
			// The edit box was placed at the old row's rectangle, so it is committed before
			// TopLine changes.
			base.ScrollChange(topLine , dispLastLine);
		}
		//		
		//		
		//
		//		
		public event OnKeyEventHandler OrgOnKeyEvent;
		public event UpKeyEventHandler OrgUpKeyEvent;
		//
		//OnKeyDown
		//
		protected override void OnKeyDown(KeyEventArgs ke)
		{
			if(ke.Shift)
			{
				// ShiftKeyF is set here and cleared only in OnKeyUp.
				ShiftKeyF = true;
			}

			switch(ke.KeyCode)
			{
			// PageUp and PageDown move the focus to the top or bottom visible row first, and
			// scroll only when it is already there.
			case Keys.PageUp://画面上トップでEnter動作
				PageUp_Focus();
				break;
			case Keys.PageDown://画面上ラストでEnter動作
				PageDown_Focus();
				break;
			case Keys.Enter://EnterキーでAction動作
				CtrlAndEnterDown();
				break;
			case Keys.Down: 
			// By now ProcessDialogKey has moved FocusLine, so this selects the row the focus moved
			// to.
			case Keys.Up: 
				//改行で行スロー
				if(0 < items.Count)
				{
					MoveSelectByLine();
				}
				break;
			// Ctrl+Space selects like Enter; a plain Space does nothing here.
			case Keys.Space:
				if(ke.Control)
				{
					CtrlAndEnterDown();
				}
				break;
			default:
				break;
			}

			//他者宛イベント受け取り
			if(ke.KeyCode == Keys.Enter || 
				ke.KeyCode == Keys.ShiftKey || 
				ke.KeyCode == Keys.Alt ||
				ke.KeyCode == Keys.PageDown ||
				ke.KeyCode == Keys.PageUp)
			{	
				// Enter, Shift, Alt, PageDown and PageUp are passed to OrgOnKeyEvent after the
				// list's own handling.
				if (OrgOnKeyEvent!=null)
				{
					OrgKeyEventArgs ev = new OrgKeyEventArgs();
					ev.ke = ke ;
					OrgOnKeyEvent(this , ev);
				}
			}
			base.OnKeyDown(ke);
		}
		protected override void OnKeyUp(KeyEventArgs ev)
		{
			// The flag is cleared only when neither Shift nor Control is still held, so releasing
			// Shift while Ctrl is down keeps it set.
			if(ev.Shift)
			{
				ShiftKeyF = true;
			}
			else
			if(!ev.Control)
			{
				ShiftKeyF = false;
			}

			if(ev.KeyCode == Keys.ShiftKey || 
				ev.KeyCode == Keys.Shift || 
				ev.KeyCode == Keys.Alt)
			{
				if (OrgUpKeyEvent != null)
				{
					OrgKeyEventArgs kev = new OrgKeyEventArgs();
					kev.ke = ev;
					OrgUpKeyEvent(this , kev);
				}
			}
			base.OnKeyUp(ev);
		}
		//		
		//			
		//行を前後する。
		//		
		private void MoveSelectByLine()
		{
			// Pulls FocusLine back into view, asking for a one-line scroll. It then selects that
			// row through SelectMan and raises LineSelect.
			if(FocusLine < TopLine)
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineUp);
				FocusLine = TopLine;
			}
			else
			if(FocusLine > DispLastLine)
			{
				ScrollRequest(MnVScrollBar.ScrollID.LineDown);
				FocusLine = DispLastLine;
			}
			Focus();
			SelectMan.SelectMouseDown(false , false , items.LineStatus , FocusLine);
			OnLineSelect(new LineSelectEventArgs(FocusLine));
			Invalidate();
		}
		//		
		//		
		//行を選択する。
		//移動してかつ、blockへEnter　＋　移動前が非選択は処理対象
		//戻りでShiftは処理対象(少なくとも非選択になる)
		//select行状態にする
		//
		private void EnterKeyDown()
		{
			BitArray ba = (BitArray)items.LineStatus[FocusLine -1];
			// SelectMouseDown is called only when the focus row isn't already selected.
			bool se = ba[MaskSelect];
			if (!se)
			{
				SelectMan.SelectMouseDown(ShiftKeyF , true , items.LineStatus , FocusLine);
			}
			Invalidate();
		}
		//
		//
		//
		private void CtrlAndEnterDown()
		{
			// Always passes the current row to SelectMan, with Shift state, so the selection
			// changes even on a row that is already selected.
			SelectMan.SelectMouseDown(ShiftKeyF , true , items.LineStatus , FocusLine);
			Invalidate();
		}

		//
		//ごとに上下にいくやつ
		//
		private void PageUp_Focus()
		{
			int old = FocusLine;
			if (FocusLine != TopLine)
			{
				// Example: TopLine 5 and FocusLine 9 give FocusLine 5. A second PageUp raises
				// PageUP and keeps FocusLine at TopLine, which has changed only if a handler
				// called ScrollChange.
				FocusLine = TopLine;
			}
			else
			{
				ScrollRequest(MnVScrollBar.ScrollID.PageUP);
				FocusLine = TopLine;
			}
			MoveSelectStatus(old , FocusLine);
			Invalidate();
		}
		private void PageDown_Focus()
		{
			int old = FocusLine;
			// This is the same value as DispLastLine.
			int DispLast = TopLine+DispLine-1;
			if(FocusLine != DispLast)
			{
				FocusLine = DispLast;
			}
			else
			{
				ScrollRequest(MnVScrollBar.ScrollID.PageDown);
				FocusLine= DispLastLine;
			}
			MoveSelectStatus(old , FocusLine);
			Invalidate();
		}
		//
		//スクロールリクエスト
		//
		private void ScrollRequest(MnVScrollBar.ScrollID direction)
		{
			// The list never scrolls by itself; a ListScroll handler has to call ScrollChange to
			// move TopLine.
			OnListScroll( new ListScrollEventArgs(direction) );
		}

		public delegate void ListScrollEventHandler(object sender, ListScrollEventArgs e);

		public event ListScrollEventHandler ListScroll;

		protected void OnListScroll(ListScrollEventArgs e)
		{
			if (ListScroll!= null)
				ListScroll(this, e);
		}

		public class ListScrollEventArgs : EventArgs
		{
			private MnVScrollBar.ScrollID scrollDir;

			public ListScrollEventArgs(MnVScrollBar.ScrollID direction)
			{ScrollDir = direction;}

			public MnVScrollBar.ScrollID ScrollDir
			{
				get{return scrollDir;}
				set{scrollDir=value;}
			}
		}

		//
		//リストテキスト変更
		//
		public delegate void ListTextChangeEventHandler(object sender, ListTextChangeEventArgs e);
		public event ListTextChangeEventHandler ListTextChange;
		public class ListTextChangeEventArgs : EventArgs
		{	
			/// <summary>
			/// 変更行
			/// 1から
			/// </summary>
			private int PLine;
			public int Line
			{
				get{return PLine;}
				set{PLine=value;}
			}

			///<summary>
			///変更列
			///0から
			/// </summary>
			private int PColumn;
			public int Column
			{
				get{return PColumn;}
				set{PColumn=value;}
			}
			
			private string PModText;

			public ListTextChangeEventArgs(int line,int column,string modText)
			{
				Line = line;
				ModText = modText;
				Column = column;
			}


			public string ModText
			{
				get{return PModText;}
				set{PModText=value;}
			}
		}

		/// <summary>
		/// ステータスイベントセット
		/// </summary>
		public event MnSelectListMan.StatusChangeEventHandler StatusChange
		{
			add
			{
				if(SelectMan!=null)
				{
					// Handlers are stored on SelectMan, so they are raised by its status changes,
					// with its sender.
					SelectMan.StatusChange += value;
				}						
			}
			remove
			{
				if(SelectMan!=null)
				{
					SelectMan.StatusChange -= value;
				}						
			}																
		}
		
		/// <summary>
		/// 行選択時のプロパティ
		/// </summary>
		public class LineSelectEventArgs : EventArgs
		{
			private int selLine;

			public LineSelectEventArgs(int line)
			{SelectLine = line;}

			public int SelectLine
			{
				get{return selLine;}							
				set{selLine=value;}							
			}

		}
		
		/// <summary>
		/// 行選択通知
		/// </summary>
		public delegate void LineSelectEventHandler(object sender, LineSelectEventArgs e);
		/// <summary>
		/// 行選択登録
		/// </summary>
		public event LineSelectEventHandler LineSelect;

		//
		//行選択イベント
		//
		private void OnLineSelect(LineSelectEventArgs e)
		{
			if (LineSelect != null)
			{
				LineSelect(this, e);
			}
		}




		/// <summary>
		/// マウスアタッチ時イベント
		/// </summary>
		public delegate void MouseAttachEventHandler(object sender, EventArgs e);
		public event MouseAttachEventHandler MouseAttach;
		private void OnMouseAttach(EventArgs e)
		{
			if (MouseAttach != null)
			{
				MouseAttach(this, e);
			}
		}
		//
		//キーイベントハンドラ
		//
		public delegate void OnKeyEventHandler(object sender, OrgKeyEventArgs e);
		public class OrgKeyEventArgs : EventArgs
		{	
			/// <summary>
			/// Holds the original key data unchanged, for the owner to handle.
			/// </summary>
			public KeyEventArgs ke;
		}
		//
		//キーイベントハンドラ
		//
		public delegate void UpKeyEventHandler(object sender, OrgKeyEventArgs e);

		/////////////////
		//プロパティ群
		////////////////
		//
		//アクティブ時フォーカス枠色
		//
		private Color focusColor;
		public Color FocusColor
		{
			get { return focusColor; }
			set 
			{ 
				// The setter doesn't call Invalidate; a new colour shows on the next paint.
				if (focusColor!= value)
				{
					focusColor=value; 
				}
			}
		}
		//
		//非アクティブ時フォーカス枠色
		//
		private Color focusColorD;
		public Color FocusColorD
		{
			get { return focusColorD; }
			set 
			{ 
				if (focusColorD!= value)
				{
					focusColorD=value; 
				}
			}
		}
		//
		//
		private bool focusLineCol;
		/// <summary>
		/// True draws a frame around the focused cell only; false draws the row frame across the
		/// focusable columns.
		/// </summary>
		public bool FocusLineCol
		{
			get { return focusLineCol; }
			set 
			{ 
				if (focusLineCol!= value)
				{
					focusLineCol=value; 
				}
			}
		}
		//
		//テキストアラインメント
		//
		public enum SubItem_Alignment
		{
			Near,
			Center,
			Far
		}
	}
}
