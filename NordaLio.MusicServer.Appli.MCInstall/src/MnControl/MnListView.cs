/*
 * Draws a custom list whose rows hold string or image subitems, keeps a 32-bit status BitArray per
 * row, and handles focus, selection, inline editing and drag for those rows. The items collection
 * mirrors each row's status array into LineStatus, and drawing, selection and editing all read
 * from that list. DrawLine lays a row's subitems out from left to right using column widths, and
 * takes per-column colors from the set chosen by the row's highest-priority status bit. Key and
 * mouse handlers move a focus cell (1-based line, 0-based column) and pass selection changes to
 * MnSelectListMan. They also raise ListScroll and ListHScroll so the owner scrolls the view.
 * Clicking a selected editable cell again, or pressing F2, opens an MnTrackEditBox whose committed
 * text is raised through ListTextChange and written back to the subitem.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	// MnListView(for MCD-HST300) 用
	public class MnListView : MnList
	{
		// カラム（項目ヘッダ表示部）
		public MnListView.MNColumnCollection columns;
		// リスト（連想アイテム）
		public MnListView.MNListItemCollection items;
		// 親オブジェクトのユニークID
		// 現在はTimelistControl専用
		public int ParentObjNo;
		// Mask位置
		public static readonly int MaskSelect = 0;
		/// <summary>
		/// Bit indexes into each row's status array. GetColsetID tests Select, then Status1, then
		/// Status2, then Status3, so when several bits are set the lowest index decides the color.
		/// </summary>
		public static readonly int MaskStatus1 = 1;
		public static readonly int MaskStatus2 = 2;
		public static readonly int MaskStatus3 = 3;

		// Status処理管理オブジェクト
		protected MnSelectListMan SelectMan;

		// フォーカス位置
		private int FocusColumn;
		/// <summary>
		/// FocusLine is 1-based and rows are read as items[FocusLine-1]. FocusColumn is a 0-based
		/// column index, and it becomes -1 after a click to the right of the last column.
		/// </summary>
		private int FocusLine;
		// 編集用テキストボックス
		private MnTrackEditBox TrackEdit;
		// キー押下状態
		private bool ShiftKeyF;
		/// <summary>
		/// Set by the key handlers and passed to SelectMan, so clicks, arrows and Enter can extend
		/// the selection or leave it alone.
		/// </summary>
		private bool ControlKeyF;
		// マウスダウン時の情報
		private int MouseDownLine;
		/// <summary>
		/// Snapshot taken on mouse press. On release, LineSelect compares it with the row's current
		/// state, so only a click on a row that was already selected before the press can open the
		/// editor. LineSelect resets MouseDownLine to 0 after every check.
		/// </summary>
		private BitArray MouseDownStatus;

		//
		// 描画色管理用定義
		//
		// カラーセットID
		public enum ColSetID
		{
			/// <summary>
			/// Index into both the control-level colors array and each column's colors array;
			/// COLSETMAX is the count and is used only as the array size.
			/// </summary>
			NORMAL,
			SELECT,
			STATUS1,
			STATUS2,
			STATUS3,
			COLSETMAX
		}
		// カラーセット（クラス）
		public Color[] colors = new Color[(int) ColSetID.COLSETMAX];

		// 文字列項目アトリビュートセットID
		public enum ColorID_String
		{
			/// <summary>
			/// Positions inside a column's per-set color list. Once the list is non-empty,
			/// DrawSubItem_String reads both entries, so a string column's list must hold at least
			/// two colors.
			/// </summary>
			BACKGROUND,
			TEXT
		}

		// 画像項目アトリビュートセットID
		public enum ColorID_Image
		{
			/// <summary>
			/// Image columns read only index 0, the background.
			/// </summary>
			BACKGROUND
		}

		// アイテム整列方法
		public enum SubItem_Alignment
		{
			/// <summary>
			/// Converted to pixel offsets by CalcCenteringOffset and to a StringAlignment when text
			/// is drawn.
			/// </summary>
			Near,
			Center,
			Far
		}
		//
		// 列情報
		//
		public class MNColumn
		{
			// ユーザ情報
			public object data;
			// 列情報
			// 1 : Edit Mode
			public enum COLUMN_ATTR { EDIT = 1 };
			/// <summary>
			/// 32 flag bits; only bit EDIT (1) is read here, by CanEditArea and by the F2 handler.
			/// </summary>
			public BitArray attribute;
			/// <summary>
			/// Pixel width. Columns sit side by side, so a column's x position is the sum of the
			/// widths before it (DrawLine, GetColumnNo, GetFocusRect).
			/// </summary>
			public int width;

			public SubItem_Alignment v_Alignment;
			public SubItem_Alignment h_Alignment;

			// 列の色定義
			public ArrayList[] colors;

			/// <summary>
			/// Creates one empty list per color set, so colors[(int)colID] is never null. An empty
			/// list makes drawing skip that column for rows in that set.
			/// </summary>
			private void Initialize()
			{
				attribute = new BitArray( 32 );
				colors = new ArrayList[ (int)ColSetID.COLSETMAX ];
				
				for( int i=0 ; i<(int)ColSetID.COLSETMAX ; i++ ){
					colors[i] = new ArrayList();
				}
						
				v_Alignment = SubItem_Alignment.Near;
				h_Alignment = SubItem_Alignment.Near;
			}

			public MNColumn()
			{
				Initialize();
			}
			
			public MNColumn( int w )
			{
				Initialize();
				width = w;
			}
		}
		//
		// 文字列由来項目列情報
		// 
		public class MNColumn_String :MNColumn
		{
			public MNColumn_String( int w ) :base(w)
			{
			}
		}
		//
		// 画像由来項目列情報
		//
		public class MNColumn_Image :MNColumn
		{
			public MNColumn_Image( int w ) :base(w)
			{
			}
		}
		//
		// 列情報コレクション
		//
		public class MNColumnCollection :CollectionBase
		{
			public MNColumnCollection()
			{
			}
			public MNColumn this[ int index ]
			{
				get{
					return (MNColumn)List[ index ];
				}
				set{
					List[ index ] = value;
				}
			}
			public int Add( MNColumn value )
			{
				return List.Add( value );
			}
			public void Remove( MNColumn  value )
			{
				List.Remove( value );
			}

		}

		//
		// アイテム情報（１項目分）
		//
		public class MNListItem
		{
			public object data;
			public BitArray status;

			// 下位アイテム要素情報
			public MNListSubItemCollection subitems;

			public MNListItem()
			{
				status   = new BitArray( 32 );
				subitems = new MNListSubItemCollection();
			}
		}
		//
		// アイテム情報コレクション
		//
		public class MNListItemCollection :CollectionBase
		{
			// 選択状況値配列
			// 描画側からこの値を参照するため
			public ArrayList LineStatus;

			// イベント宣言
			public event DataNumChangeEventHandler DataNumChange;
			// イベントデリゲート宣言
			public delegate void DataNumChangeEventHandler(object sender, EventArgs e);
			
			public MNListItemCollection()
			{
				LineStatus = new ArrayList();
			}
			public MNListItem this[ int index ]
			{
				get{
					return (MNListItem)List[ index ];
				}
				set{
					List[ index ] = value;
				}
			}

			/// <summary>
			/// Appends the item and the same status BitArray reference to LineStatus at the
			/// matching index. This keeps both lists parallel, and changes made through LineStatus
			/// show in item.status.
			/// </summary>
			public int Add( MNListItem item )
			{
				int retNo = List.Add( item );
				LineStatus.Add( item.status );
				OnDataNumChange(EventArgs.Empty);
				return retNo;
			}
			/// <summary>
			/// BitArray does not override Equals, so LineStatus.Remove finds this item's own array
			/// by reference.
			/// </summary>
			public void Remove( MNListItem  item )
			{
				LineStatus.Remove( item.status );
				List.Remove( item );
				OnDataNumChange(EventArgs.Empty);
			}
			/// <summary>
			/// Goes through Remove so the LineStatus entry is dropped together with the item.
			/// </summary>
			public void RemoveAt( int idx )
			{
				Remove( (MNListItem)List[idx] );
				OnDataNumChange(EventArgs.Empty);
			}

			/// <summary>
			/// Inserts at the same index in both lists to keep them aligned.
			/// </summary>
			public void Insert( int idx, MNListItem item )
			{
				List.Insert( idx , item );
				LineStatus.Insert(idx, item.status );
				OnDataNumChange(EventArgs.Empty);
			}

			/// <summary>
			/// Hides CollectionBase.Clear with new. Calling Clear through a CollectionBase
			/// reference would skip this version and leave LineStatus with stale entries.
			/// </summary>
			public new void Clear()
			{
				LineStatus.Clear();
				base.Clear();
				OnDataNumChange(EventArgs.Empty);
			}

			/// <summary>
			/// MnListView subscribes items_DataNumChange to this in its constructor, which turns
			/// each count change into ListNumChange carrying the new row count.
			/// </summary>
			protected void OnDataNumChange(EventArgs e)
			{
				if(DataNumChange!=null){
					DataNumChange(this,e);
				}
			}
		}
		//OnListNumChange
		public class ListNumChangeEventArgs :EventArgs
		{
			private int dataNum;
			
			public ListNumChangeEventArgs( int allLine )
			{
				DataNum = allLine;
			}
			public int DataNum{
				get{ return dataNum;}
				set{ dataNum = value;}
			}
		}
		public delegate void ListNumChangeEventHandler(
			object sender,ListNumChangeEventArgs e);

		public event ListNumChangeEventHandler ListNumChange;
		/// <summary>
		/// Row count comes only from items, and is 0 when items is null. The setter ignores its
		/// value.
		/// </summary>
		public override int AllLine
		{
			get{
				if( items != null ){
					return items.Count;
				}
				return 0;
			}
			set{
			}
		}

		public void items_DataNumChange(object sender ,EventArgs e)
		{
			OnListNumChange(new ListNumChangeEventArgs(AllLine));
		}
		protected void OnListNumChange(ListNumChangeEventArgs e)
		{
			if(ListNumChange!=null){
				ListNumChange(this,e);
			}
		}
		
		//
		// リストアイテム下位アイテム情報
		//
		public class MNListSubItem
		{
			public object data;
			
			public MNListSubItem()
			{
			}
		}
		//
		// リストアイテム下位コレクション
		//
		public class MNListSubItemCollection :CollectionBase
		{
			public MNListSubItemCollection()
			{
			}
			public MNListSubItem this[ int index ]
			{
				get{
					return (MNListSubItem)List[ index ];
				}
				set{
					List[ index ] = value;
				}
			}
			public int Add( MNListSubItem value )
			{
				return List.Add( value );
			}
			public void Remove( MNListSubItem  value )
			{
				List.Remove( value );
			}
		}
		//
		// 文字列由来下位アイテム要素情報
		//
		public class MNLD_String :MNListSubItem
		{
			public string text1;
			public string text2;

			/// <summary>
			/// A null text2 makes DrawSubItem_String draw a single line whatever LineMode is.
			/// </summary>
			public MNLD_String()
			{
				text1 = "";
				text2 = null;
			}
			public MNLD_String( string t1, string t2 )
			{
				text1 = t1;
				text2 = t2;
			}
		}
		//
		// 画像由来下位アイテム要素情報
		// 
		public class MNLD_Image :MNListSubItem
		{
			public Image image;

			public MNLD_Image()
			{
				image = null;
			}
			public MNLD_Image( Image i )
			{
				image = i;
			}
		}
		//
		// コンストラクタ
		//
		public MnListView()
		{
			columns 	  = new MnListView.MNColumnCollection();
			items         = new MnListView.MNListItemCollection();
			SelectMan     = new MnSelectListMan( MaskSelect );
			FocusColumn   = 0;
			FocusLine     = 1;
			AllowDrop     = true;
			items.DataNumChange +=new MNListItemCollection.DataNumChangeEventHandler(items_DataNumChange);
		}
		
		//
		// status設定
		//
		public void SetLineStatus( int line, int mask, bool status )
		{
			// LineStatus is handed to SelectMan, which changes the per-row arrays in place; those
			// are the same objects the items hold.
			SelectMan.SetStatus( line, items.LineStatus, mask, status );
		}

		//
		// 選択行情報を取得
		//
		public void GetSelectline( out ArrayList tracks )
		{
			// Returns 1-based row numbers: if rows at indexes 0 and 2 have the select bit set,
			// tracks is [1, 3].
			tracks = new ArrayList();
			int 		i;
			BitArray 	barray;
			
			for( i=0; i<items.Count; i++ ){
				barray = (BitArray)items.LineStatus[i];
				if( barray[ MaskSelect ] == true ){
					tracks.Add( i+1 );
				}
			}
		}

		//
		// 列の色情報の取得
		//
		private ColSetID GetColsetID( int line )
		{
			// line is 1-based. For example, a row with both Status1 and Status2 set gets STATUS1,
			// and a row with the select bit set gets SELECT whatever else is set.
			ColSetID retcol;
			BitArray barray;
			barray = (BitArray)items.LineStatus[line-1];
			if( barray[MaskSelect] == true ){
				retcol = ColSetID.SELECT;
			}else if( barray[MaskStatus1] == true ){
				retcol = ColSetID.STATUS1;
			}else if( barray[MaskStatus2] == true ){
				retcol = ColSetID.STATUS2;
			}else if( barray[MaskStatus3] == true ){
				retcol = ColSetID.STATUS3;
			}else{
				retcol = ColSetID.NORMAL;
			}
			return retcol;
		}

		//
		// 行の描画
		//
		public override void DrawLine( int line, Graphics gc, Rectangle drawRect )
		{
			// line is 1-based; colNo here holds the row index. Subitems beyond columns.Count take
			// 80 pixels, but the draw helpers return early for them, so they only take up space.
			// With widths 100 and 50 and three subitems, the cells start at x+0, x+100 and x+150.
			if( line <= 0 ) return;
			Rectangle R;
			int  i,colNo=0;
			int  width=0;
			SolidBrush brush;

			colNo = line - 1;
			if( items.Count <= colNo ) return;

			ColSetID colID = GetColsetID( line );
			brush = new SolidBrush( colors[ (int) colID ] );
			if( items.Count <= colNo ) return;
			
			int DispoffsetX = 0;
			// item 内のサブアイテム数ループ
			for( i=0; i<items[colNo].subitems.Count; i++ ){
				// subitemの列情報から列の幅情報を取得
				if( i < columns.Count ){
					width = columns[i].width;
				}else{
					width = 80;
				}
				
				// 描画領域の生成
				R = new Rectangle(
					drawRect.X + DispoffsetX ,
					drawRect.Y ,
					width ,
					drawRect.Height );

				// Only exact MNLD_Image and MNLD_String types are drawn; any other subitem type
				// still moves the x offset on.
				if( items[colNo].subitems[i].GetType().Equals(
					typeof( MNLD_Image ) ) ){
					// 画像の描画
					DrawSubItem_Image( line, i, gc, R,
					                   (MNLD_Image)items[colNo].subitems[i] );
				}else if( items[colNo].subitems[i].GetType().Equals(
					typeof( MNLD_String ) ) ){
					// 文字列の描画
					DrawSubItem_String( line, i, gc, R,
					                    (MNLD_String)items[colNo].subitems[i] );
				}

				// フォーカスが当っている場合
				if( FocusLine == line && FocusColumn == i ){
					DrawFocus( gc, R );
				}
				DispoffsetX += width;
			}
		}

		//
		// フォーカス枠を描画する
		//
		private void DrawFocus( Graphics gc, Rectangle rect )
		{
			// Shrinks the rectangle 1 pixel at the bottom and 2 at the right, then shifts it 1
			// right, because DrawRectangle covers width+1 pixels. A 100x20 cell at x=0 gets a
			// frame from x=1 to x=99, rows 0 to 19.
			Pen pen = new Pen( Color.Black, 1);
			rect.Height = rect.Height - 1;
			rect.Width  = rect.Width  - 2;
			rect.Offset( 1, 0 );
			
			gc.DrawRectangle( pen, rect );
		}
		//
		// 列 描画
		//
		protected void DrawSubItem_Image( int line,
		                                  int colNo, 
		                                  Graphics gc, 
		                                  Rectangle drawRect,
		                                  MNLD_Image item )
		{
			// The background is filled only when the column has colors for the row's set. The
			// image is then placed by the column's horizontal and vertical alignment, without
			// scaling.
			ColSetID colID = GetColsetID( line );
			ArrayList tmp;

			if( (int)colID < 0 || (int)colID >= (int)ColSetID.COLSETMAX || colNo >= columns.Count ) return;
			tmp = columns[colNo].colors[(int) colID];
			if( tmp.Count > 0 ){
				gc.FillRectangle(
					new SolidBrush( (Color)tmp[(int)ColorID_Image.BACKGROUND] ),
					drawRect);
			}
			
			if( item.image != null ){
				int x = drawRect.X;
				int y = drawRect.Y;
				x += CalcCenteringOffset( drawRect.Width, item.image.Width, columns[colNo].h_Alignment );
				y += CalcCenteringOffset( drawRect.Height, item.image.Height, columns[colNo].v_Alignment );
				gc.DrawImage( item.image, x, y );
			}

		}

		/// <summary>
		/// Worked example with len 100 and itemlen 40: Center gives 30, Far gives 60, Near gives 0.
		/// When the item is larger than the space, the result goes negative and the item overflows
		/// to the left or top.
		/// </summary>
		private int CalcCenteringOffset( int len, int itemlen, SubItem_Alignment type )
		{
			switch( type ){
				case SubItem_Alignment.Center:
					return (len - itemlen)/2 ;
				case SubItem_Alignment.Far:
					return (len - itemlen);
				case SubItem_Alignment.Near:
					return 0;
			}
			return 0;
		}
		//
		// 行文字列描画
		//
		protected void DrawSubItem_String(
			int line,
			int colNo,
			Graphics gc,
			Rectangle drawRect,
			MNLD_String item
			)
		{
			// R_temp keeps the unshifted cell for the background fills, while drawRect is moved 3
			// pixels down for the text.
			Rectangle R_temp = drawRect;
			
			Rectangle R;

			ColSetID colID = GetColsetID( line );
			ArrayList tmp;

			if( (int)colID < 0 || (int)colID >= (int)ColSetID.COLSETMAX || colNo >= columns.Count ) return;
			tmp = columns[colNo].colors[(int) colID];
			
			//
			// テキスト描画位置調整
			//
			drawRect.Y += 3 ;

			R = R_temp ;
			// When the column has no colors for this set, neither background nor text is drawn.
			if( tmp.Count > 0 ){
				//
				// 背景描画
				//
				SolidBrush brush = new SolidBrush( (Color)tmp[(int)ColorID_String.BACKGROUND] );
				// Single-line layout: one fill, 1 pixel short at the bottom so a gap separates
				// rows.
				if( LineMode == MnList.DispMode.LINE_HALF || LineMode == MnList.DispMode.LINE_SECOND || item.text2 == null ){
					R.Height -= 1;
					gc.FillRectangle( brush, R );
				}else{
					// Two-line layout: for a cell 40 high, each band is 19 pixels, the first at Y
					// and the second at Y+20.
					R.Height = drawRect.Height / 2;
					R.Height -= 1;
					gc.FillRectangle( brush, R );
					R.Offset( 0, drawRect.Height / 2 );
					gc.FillRectangle( brush, R );
				}
				
				//
				// 文字列描画
				//
				StringFormat format = new StringFormat();
				format.FormatFlags = StringFormatFlags.NoWrap;
				switch( columns[colNo].h_Alignment ){
					case SubItem_Alignment.Center:
						format.Alignment = StringAlignment.Center;
						break;
					case SubItem_Alignment.Far:
						format.Alignment = StringAlignment.Far;
						break;
					default:
						format.Alignment = StringAlignment.Near;
						break;
				}

				// LINE_HALF, or a null text2, shows text1; LINE_SECOND shows text2. Vertical
				// placement uses FontHeight against the cell height.
				if( LineMode == MnList.DispMode.LINE_HALF || LineMode == MnList.DispMode.LINE_SECOND || item.text2 == null ){
					drawRect.Y += CalcCenteringOffset( drawRect.Height, FontHeight, columns[colNo].v_Alignment );
					if( LineMode == MnList.DispMode.LINE_HALF || item.text2 == null ){
						gc.DrawString( item.text1, this.Font,
							new SolidBrush( (Color)tmp[(int)ColorID_String.TEXT] ),
							drawRect, format );
					}else{
						gc.DrawString( item.text2, this.Font,
							new SolidBrush( (Color)tmp[(int)ColorID_String.TEXT] ),
							drawRect, format );
					}
				}else{
					gc.DrawString( item.text1, this.Font,
						new SolidBrush( (Color)tmp[(int)ColorID_String.TEXT] ),
						drawRect, format );
					// The second line moves down by half of LineHeight from MnList, not half of
					// this rectangle.
					drawRect.Y += LineHeight / 2 ;
					gc.DrawString( item.text2, this.Font,
						new SolidBrush( (Color)tmp[(int)ColorID_String.TEXT] ),
						drawRect, format );
				}
			}
		}
		//OnHScroll
		public class ListHScrollEventArgs :EventArgs
		{
			/// <summary>
			/// Carries the rectangle of the newly focused cell so a ListHScroll handler can scroll
			/// it into view.
			/// </summary>
			private Rectangle PFocusRect;
			
			public ListHScrollEventArgs( Rectangle fRect )
			{
				FocusRect = fRect;
			}
			public Rectangle FocusRect{
				get{ return PFocusRect;}
				set{ PFocusRect = value;}
			}
		}
		public delegate void ListHScrollEventHandler(
			object sender,ListHScrollEventArgs e);
		
		public event ListHScrollEventHandler ListHScroll;
		
		//
		// キーアクション
		//
		protected override bool ProcessDialogKey( Keys keyData )
		{
			// Shift and Control combinations map to the same moves as the plain arrows. The
			// difference in selection comes from ShiftKeyF and ControlKeyF, which MoveSelectStatus
			// reads. The base handler is still called.
			switch( keyData ){
				case Keys.Left:
					MoveColumnFocusLeft();
					break;
				case Keys.Right:
					MoveColumnFocusRight();
					break;
				case Keys.Control|Keys.Right:
					MoveColumnFocusRight();
					break;
				case Keys.Control|Keys.Left:
					MoveColumnFocusLeft();
					break;
				case Keys.Up:
					MoveFocusByLine(-1);
					break;
				case Keys.Down:
					MoveFocusByLine( 1 );
					break;
				case Keys.Shift|Keys.Down:
					MoveFocusByLine( 1 );
					break;
				case Keys.Shift|Keys.Up:
					MoveFocusByLine( -1 );
					break;
				case Keys.Control|Keys.Down:
					MoveFocusByLine( 1 );
					break;
				case Keys.Control|Keys.Up:
					MoveFocusByLine( -1 );
					break;
				default:
					break;
			}
			base.ProcessDialogKey( keyData );
			return false ;
		}
		//
		// フォーカスを右に移動
		//
		private void MoveColumnFocusRight()
		{
			// 末尾のカラムにいたら何もしない
			if( FocusColumn == ( columns.Count -1 )){
				// Stopping at columns.Count-1 keeps GetFocusRect within the column list. A
				// FocusColumn of -1 moves to 0.
				return;
			}
			FocusColumn += 1;

			Rectangle focusRect = GetFocusRect( FocusLine, FocusColumn ); 

			// HScrollの要求
			HScrollRequest( focusRect );

			// 更新
			Invalidate();
		}
		//
		// フォーカスを左に移動
		//
		private void MoveColumnFocusLeft()
		{
			// 先頭カラムだったら何もしない
			if( FocusColumn <= 0 ){
				return;
			}
			FocusColumn -= 1;

			Rectangle focusRect = GetFocusRect( FocusLine, FocusColumn );

			// HScrollの要求
			HScrollRequest( focusRect );

			// 更新
			Invalidate();
		}

		//
		// フォーカスを上下に移動
		//
		private void MoveFocusByLine( int moveline )
		{
			// Moving above TopLine requests a one-line scroll up and pins focus to TopLine; moving
			// below DispLastLine does the same downward. Inside the visible range, a target beyond
			// AllLine leaves focus where it was. For example, with TopLine 10, DispLastLine 19 and
			// focus on 19, Down gives newLine 20, which raises LineDown and sets focus from
			// DispLastLine.
			int oldLine = FocusLine;
			int newLine = FocusLine + moveline;
			if( newLine < TopLine ){
				ScrollRequest( MnVScrollBar.ScrollID.LineUp );
				FocusLine = TopLine;
			}else if( newLine > DispLastLine ){
				ScrollRequest( MnVScrollBar.ScrollID.LineDown );
				FocusLine = DispLastLine;
			}else if( newLine <= AllLine ){
				FocusLine = newLine;
			}
			// Runs even when focus did not move, so selection follows the focused line.
			MoveSelectStatus( oldLine, FocusLine );
			
			// 更新
			Invalidate();
		}

		// 
		// フォーカス移動と選択状態の変更
		//
		private void MoveSelectStatus( int oldLine, int newLine )
		{
			// Shift extends from the old line to the new one through ShiftArrowStatusSet. Control
			// leaves every status untouched, so only focus moves. With neither key, SetStatusLine
			// is called for the focused line.
			if( ShiftKeyF ){

				SelectMan.ShiftArrowStatusSet( FocusLine, items.LineStatus, oldLine, newLine );
				
			}else if( ControlKeyF ){
			}else{
				SelectMan.SetStatusLine( FocusLine, true, items.LineStatus);
			}
		}
		//
		// HScrollの要求
		//
		private void HScrollRequest( Rectangle focusRect )
		{
			// Horizontal scrolling is left to the ListHScroll subscriber; this control only
			// reports the focus rectangle.
			OnListHScroll(new ListHScrollEventArgs( focusRect ));
		}
		protected void OnListHScroll(ListHScrollEventArgs e)
		{
			if(ListHScroll!=null){
				ListHScroll(this,e);
			}
		}
		
		//
		// マウスがクリックされた
		//
		protected override void OnMouseDown( MouseEventArgs e )
		{
			// Order matters here. An open edit is committed before focus changes, and the row's
			// status is copied before SelectMouseDown alters it. MouseDownLine is set before
			// StartDragData, because DoDragDrop blocks until the drag ends and OnDragDrop's
			// LineSelect reads these values.
			int lineno = GetLineNo( new Point( e.X, e.Y ) );
			if( lineno > 0 ){
				if( TrackEdit != null ){
					// 編集中だった場合
					EditFinishEnd();
				}

				// 自分にフォーカスを移動させる
				Focus();
				
				// MouseDown時の選択状態を保存しておく
				MouseDownStatus = new BitArray( ((BitArray)items.LineStatus[lineno-1]) );
				
				// 選択状態の制御
				SelectMan.SelectMouseDown( ShiftKeyF, ControlKeyF, items.LineStatus, lineno );
				
				// -1 when the click lies right of the last column's edge.
				FocusLine   = lineno;
				FocusColumn = GetColumnNo( new Point( e.X, e.Y ) );

				// リスト再表示
				Invalidate();
				// ドラッグ情報のセット
				MouseDownLine = lineno;
				
				// ドラッグ認識
				StartDragData();
			}
			base.OnMouseDown( e );
		}

		//
		// マウスが移動している
		//
		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );
		}
		//
		// マウスがアップされた(ListBox編集)
		//
		protected override void OnMouseUp( MouseEventArgs  e )
		{
			// Editing is decided on release: LineSelect opens the editor only when the press and
			// release land on the same already-selected editable row.
			LineSelect( new Point( e.X, e.Y ) );
			base.OnMouseUp( e );
		}
		//
		// ドラッグアンドドロップ(ＤＡＤ共通)
		// 
		//
		// ドラッグアンドドロップ(ドラッグされてきている状態）
		//
		protected override void OnDragEnter( DragEventArgs e )
		{
			// Only MNCLIPDATA payloads get the Move effect; other data keeps the default effect,
			// so it cannot be dropped.
			if( e.Data.GetDataPresent( "MNCLIPDATA" ) ){
				e.Effect = DragDropEffects.Move;
			}
			base.OnDragEnter( e );
		}
		//
		// ドラッグアンドドロップ（ドロップされた状態）
		//
		protected override void OnDragDrop( DragEventArgs e )
		{
			// Drop coordinates arrive in screen space and must be converted before hit-testing
			// rows.
			Point pupos = new Point( e.X, e.Y );
			Point p = PointToClient( pupos );
			bool canEdit = LineSelect( p );

			// ドロップする前にマウスで選択された時に、
			// 編集セレクトでないと判断されるまでは
			// ドラッグデータとみなさないようにする
			if( ! canEdit ){
				if( e.Data.GetDataPresent( "MNCLIPDATA" ) ){
					MnDragData dragData = (MnDragData) e.Data.GetData( "MNCLIPDATA" );
				}
			}
			base.OnDragDrop( e );
		}
		//
		//
		// 排他メソッド (マウスダウンして、編集、ドラッグの何れかの時のみその動作)
		//
		// 
		private bool LineSelect( Point mousep )
		{
			// Returns true only after starting an edit. All three must hold: release on the
			// pressed line, the row selected both at press time and now, and the column editable.
			int lineno;

			BitArray barray;
			bool returnflag = false;

			lineno = GetLineNo( mousep );
			if( lineno > 0 ){
				barray = (BitArray)items.LineStatus[lineno-1];
				
				if( MouseDownLine == lineno && MouseDownStatus[MaskSelect] && barray[MaskSelect] && CanEditArea(mousep) ){
					EditStart();
					returnflag = true;
				}
			}
			MouseDownLine = 0;

			return returnflag;
		}

		/// <summary>
		/// Each selected row's data is cast to int, so every selected row must hold a boxed int or
		/// the cast throws before the drag starts.
		/// </summary>
		private void StartDragData()
		{
			//
			// ドラッグ情報データ作成
			//
			MnDragData dragData = new MnDragData();
			
			// カレンダ内の移動に対応するため
			// 親(MnControl)のIDを渡す
			dragData.ParentObjNo = ParentObjNo;

			// 情報の収集
			int i, data;
			for( i=0 ; i<this.AllLine; i++ ){
				if( this.items[i].status[MaskSelect] == true ){
					data = (int)items[i].data ;
					dragData.SendData.Add( data );
				}
			}

			// ドラッグ開始
			DataFormats.Format format = DataFormats.GetFormat("MNCLIPDATA");
			// DoDragDrop does not return until the drop or cancel has finished.
			DataObject dataObj = new DataObject(format.Name, dragData );
			DoDragDrop( dataObj, DragDropEffects.Move);
		}

		//
		// テキスト編集開始
		//
		private void EditStart()
		{
			// Any open editor is committed first. The new editor covers the focused cell with its
			// text fully selected and its background matching the cell. FocusColumn must be a
			// valid column, since GetFocusRect indexes columns with it.
			if( TrackEdit != null ){
				// 編集中だった場合
				EditFinishEnd();
			}
			
			TrackEdit = new MnTrackEditBox();
			Rectangle rect = GetEditRect( FocusLine, FocusColumn );

			TrackEdit.Name = "trackEdit";
			TrackEdit.Text = GetEditText( FocusLine, FocusColumn );
			TrackEdit.Location = new Point( rect.X, rect.Y );
			TrackEdit.Size = new Size( rect.Width, rect.Height );
			TrackEdit.BackColor = GetEditBackGround( FocusLine );
			TrackEdit.SelectionStart = 0;
			TrackEdit.SelectionLength = TrackEdit.Text.Length;
			TrackEdit.EditFinish  += new MnTrackEditBox.EditFinishEventHander( EditFinish );
			Controls.Add( TrackEdit );
			TrackEdit.Focus();
		}
		//
		// テキスト編集終了
		//
		public void EditFinish( object obj, MnTrackEditBox.EditFinishEventArgs e)
		{
			// result true commits the text; false closes the editor without raising
			// ListTextChange.
			if( e.result ){
				// 終了の場合
				EditFinishEnd();
			}else{
				// 中断の場合
				TerminateEdit();
			}
		}

		/// <summary>
		/// The null check lets ScrollChange, OnMouseDown and EditStart call this with no effect
		/// when no editor is open. Subscribers are notified first, then the subitem is updated,
		/// then the editor is removed.
		/// </summary>
		private void EditFinishEnd()
		{
			if( TrackEdit == null ){
				// このイベントがすでに発生されているばあは何もしない
				return;
			}

			// テキスト変更通知
			string txt = TrackEdit.Text;
			ListTextChangeEventArgs args = new ListTextChangeEventArgs( FocusLine, FocusColumn, txt );
			if( ListTextChange != null ){
				ListTextChange( this, args);
			}
			// 自分のデータにも反映しておく
			OnTextChanged( args );
			TerminateEdit();
		}

		/// <summary>
		/// Removes the editor without any notification, so the typed text is discarded.
		/// </summary>
		public void TerminateEdit()
		{
			if( TrackEdit != null ){
				Controls.Remove( TrackEdit );
				TrackEdit = null;
			}
		}

		//
		// カラム番号の取得
		//
		private int GetColumnNo( Point mouse )
		{
			// Sums widths until they pass mouse.X. With widths 100 and 50, x 0–99 gives 0, 100–149
			// gives 1, and 150 or more gives -1.
			int lastx = 0;
			int returnval = -1;
			int i;
			
			for( i=0 ; i<columns.Count ; i++ ){
				lastx += columns[i].width;
				if( lastx > mouse.X ){
					returnval = i;
					break;
				}
			}
			return returnval;
		}
		//
		// カラムの編集エリアの可能性があるかを判定する
		//
		private bool CanEditArea( Point mouse )
		{
			// Clicks beyond all columns are never editable.
			int colno = GetColumnNo( mouse );
			if( colno <= -1 ) return false;
			BitArray ba = columns[colno].attribute;
			// Set attribute[(int)COLUMN_ATTR.EDIT] to make a column
			// editable.
			return ba[(int)MNColumn.COLUMN_ATTR.EDIT];
		}

		//
		// フォーカスの位置情報取得
		//
		private Rectangle GetFocusRect( int line , int column )
		{
			Rectangle rect;
			
			// Starts from the line's rectangle in MnList, moves right by the widths of the columns
			// before it, and takes the column's own width. With widths 100 and 50, column 1 starts
			// 100 pixels in and is 50 wide.
			rect = GetLineRect( line );
			
			for( int i=0; i<column ; i++ ){
				rect.Offset( columns[i].width, 0 );
			}
			rect.Width = columns[column].width;
			return rect;
		}
		
		//
		// 編集エリアの位置情報を取得
		//
		private Rectangle GetEditRect( int line, int column )
		{
			Rectangle rect;

			rect = GetFocusRect( line, column );

			// 2 pixels lower and 1 narrower than the focus frame; the height is unchanged.
			rect.Offset( 0, 2 );
			rect.Width--;
			return rect;
		}

		//
		// テキスト編集文字列の取得
		//
		private string GetEditText( int line, int column )
		{
			// Image cells and invalid positions give an empty string, so the editor opens blank
			// there.
			if( column < 0 ) return "";
			if( line <= 0 ) return "";
			
			MNListSubItem subItem;
			subItem = items[line-1].subitems[column];
			if( subItem.GetType().Equals( typeof( MNLD_Image ) ) ){
				return "";
			}else if( subItem.GetType().Equals( typeof( MNLD_String ) ) ){
				return ((MNLD_String)subItem).text1;
			}
			return "";
		}

		private void OnTextChanged( ListTextChangeEventArgs e )
		{
			// An overload, not the Control.OnTextChanged override, so no TextChanged event is
			// raised. e.Line is 1-based, and the column is read from FocusColumn, the same value
			// EditFinishEnd put into the arguments.
			int line = e.Line - 1;
			if( line >= 0 ){
				MNListSubItem subItem = items[line].subitems[FocusColumn];
				if( subItem.GetType().Equals( typeof( MNLD_Image ) ) ){
				}else if( subItem.GetType().Equals( typeof( MNLD_String ) ) ){
					((MNLD_String)subItem).text1 = e.ModText;
				}
			}
		}
		//
		// 編集エリアのバックグラウンド色を取得
		//
		private Color GetEditBackGround( int line )
		{
			// Uses the focused column's background for the row's color set, and falls back to the
			// control's BackColor when that list is empty.
			int colcode;
			colcode = (int) GetColsetID( line );
			if( (int)colcode >= 0 && (int)colcode < (int)ColSetID.COLSETMAX
				&& columns[FocusColumn].colors[colcode].Count > 0 ){
				return (Color)(columns[FocusColumn].colors[colcode])[(int)ColorID_String.BACKGROUND];
			}
			return base.BackColor;
		}
		
		//
		// スクロール位置が変更された
		//
		public override void ScrollChange( int topLine, int dispLastLine )
		{
			// テキスト編集モードを一時中断させる
			EditFinishEnd();
			// The editor is placed at fixed pixel coordinates, so it is committed and closed
			// before the view scrolls.
			base.ScrollChange( topLine, dispLastLine );
		}
		
		//
		// キー処理
		//
		protected override void OnKeyDown( KeyEventArgs e )
		{
			// Space behaves like Enter. With Control, SelectMouseDown always runs; without it, it
			// runs only when the row is not already selected. F2 opens the editor only for a
			// valid, editable focused column.
			if( e.Shift ){
				ShiftKeyF = true;
			}else if( e.Control ){
				ControlKeyF = true;
			}
			switch( e.KeyCode ){
				case Keys.Enter:
					if( e.Control ){
						CtrlAndEnterDown();
					}else{
						EnterKeyDown();
					}
					break;
				case Keys.Space:
					if( e.Control ){
						CtrlAndEnterDown();
					}else{
						EnterKeyDown();
					}
					break;
				case Keys.PageUp:
					PageUp_Focus();
					break;
				case Keys.PageDown:
					PageDown_Focus();
					break;
				case Keys.F2:
					if( FocusColumn >= 0 && FocusColumn < columns.Count && columns[FocusColumn].attribute[(int)MNColumn.COLUMN_ATTR.EDIT] ){
						EditStart();
					}
					break;
				default:
					break;
			}
			
			base.OnKeyDown( e );
		}
		protected override void OnKeyUp( KeyEventArgs e )
		{
			// The flags are cleared only by a key-up event that reports neither Shift nor Control.
			if( e.Shift ){
				ShiftKeyF = true;
			}else if( e.Control ){
				ControlKeyF = true;
			}else{
				ShiftKeyF = false;
				ControlKeyF = false;
			}
			
			base.OnKeyUp ( e );
		}

		private void EnterKeyDown()
		{
			// FocusLine is 1-based, so at least one row must exist before Enter or Space is
			// handled.
			BitArray tmp = (BitArray)items.LineStatus[FocusLine-1];
			if( tmp[MaskSelect] == false ){
				SelectMan.SelectMouseDown( ShiftKeyF, ControlKeyF, items.LineStatus, FocusLine );
			}
			Invalidate();
		}
		private void CtrlAndEnterDown()
		{
			SelectMan.SelectMouseDown( ShiftKeyF, ControlKeyF, items.LineStatus, FocusLine );
			Invalidate();
		}

		//
		// ページ単位でのフォーカス移動
		//
		private void PageUp_Focus()
		{
			// The first press moves focus to the top visible line. Pressing again there requests a
			// page scroll and takes the new TopLine. For example, with focus on 30 and TopLine 21,
			// focus moves to 21, and the next press pages up.
			int oldLine = FocusLine;
			int newLine = TopLine;
		
			// フォーカスを画面の先頭へ移動させる
			if( FocusLine != newLine ){
				FocusLine= newLine;
			}else{
				ScrollRequest( MnVScrollBar.ScrollID.PageUP );
				FocusLine = TopLine;
			}
			MoveSelectStatus( oldLine, FocusLine );
			Invalidate();
		}
		private void PageDown_Focus()
		{
			int oldLine = FocusLine;
			// Last visible line, capped at the row count. With TopLine 1 and DispLine 10, this
			// gives 10; with only 6 rows it gives 6.
			int newLine = TopLine + DispLine - 1;
			if( newLine > AllLine ) newLine = AllLine;
			
			if( FocusLine != newLine ){
				FocusLine = newLine;
			}else{
				ScrollRequest( MnVScrollBar.ScrollID.PageDown );
				FocusLine = DispLastLine;
			}
			MoveSelectStatus( oldLine, FocusLine );
			Invalidate();
		}
		
		//
		// スクロールの要求
		//
		private void ScrollRequest( MnVScrollBar.ScrollID direction )
		{
			// Vertical scrolling is done by the ListScroll subscriber; this control only names the
			// direction.
			OnListScroll( new ListScrollEventArgs( direction ) );
		}
		//OnListScroll
		public class ListScrollEventArgs :EventArgs
		{
			private MnVScrollBar.ScrollID scrollDir;
			
			public ListScrollEventArgs( MnVScrollBar.ScrollID direction )
			{
				ScrollDir = direction;
			}
			public MnVScrollBar.ScrollID ScrollDir{
				get{ return scrollDir;}
				set{ scrollDir=value;}
			}
		}
		public delegate void ListScrollEventHandler(
			object sender,ListScrollEventArgs e);
		
		public event ListScrollEventHandler ListScroll;

		protected void OnListScroll(ListScrollEventArgs e)
		{
			if(ListScroll!=null){
				ListScroll(this,e);
			}
		}
		//OnListTextChange
		public class ListTextChangeEventArgs :EventArgs
		{
			/// <summary>
			/// Line is 1-based, Column is 0-based, and ModText is the editor's final text.
			/// </summary>
			private string PModText;
			private int PLine;
			private int PColumn;

			public ListTextChangeEventArgs( int line, int column, string modText )
			{
				Line = line;
				ModText = modText;
				Column = column;
			}
			public int Line
			{
				get{ return PLine;}
				set{ PLine = value;}
			}
			public int Column
			{
				get{ return PColumn;}
				set{ PColumn = value;}
			}
			public string ModText
			{
				get{ return PModText;}
				set{ PModText = value;}
			}
		}
		public delegate void ListTextChangeEventHandler(
			object sender, ListTextChangeEventArgs e);
		
		public event ListTextChangeEventHandler ListTextChange;

		/// <summary>
		/// Subscriptions are passed straight to SelectMan's event, so status changes are raised by
		/// SelectMan.
		/// </summary>
		public event MnSelectListMan.StatusChangeEventHandler StatusChange{
			add{
				if( SelectMan !=null ){
					SelectMan.StatusChange += value;}
			}
			remove{
				if( SelectMan !=null ){
					SelectMan.StatusChange -= value;}
			}
		}
	}
}
