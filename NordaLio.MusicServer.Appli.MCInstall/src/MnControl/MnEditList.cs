/*
 * Implements a scrolling list control that paints fixed-height rows through the overridable
 * DrawLine and edits a row in place by laying an MnTrackEditBox over it. Rows are numbered from 1,
 * and 0 means no row. LineStatus holds one BitArray per row at index line-1, and bit MaskSelect
 * marks the row as selected. MnSelectListMan changes the selection from mouse and key input. The
 * child MnScrollBar owns the scroll position, and its TopLine is copied into TopLine to choose
 * which rows are painted. An edit opens only on a selected row, from a mouse click or the Enter
 * key, and it ends through EditFinish or EditFinishEnd, which raise TextChange only when the text
 * actually changed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	///	<summary>
	///	入力付きリストボックス（基本部分を公開）
	///	</summary>
	public class MnEditList : System.Windows.Forms.Control
	{
		#region ■定義

		/// <summary>
		/// １行の高さのデフォルト値
		/// </summary>
		const int LINE_HEIGHT = 16;

		/// <summary>
		/// 最大400
		/// </summary> 
		const int LINEMAX = 400;

		#endregion

		#region ■インスタンス変数

		/// <summary>
		/// Designerで使用する。
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// リストのスクロールバー。拡張元でC&Pで持っていたものを１つにまとめた。
		/// </summary>
		protected MnScrollBar ScBar;
	
		/// <summary>
		/// 一番最初に表示する行
		/// </summary>
		protected int TopLine;

		/// <summary>
		/// 選択制御用クラス
		/// </summary>
		protected MnSelectListMan SelectMan;

		/// <summary>
		/// 編集前の文字列保存用
		/// </summary>
		protected string BeforeModifyText;

		/// <summary>
		/// 編集中のエディットボックス
		/// </summary>
		private MnTrackEditBox TrackEdit;

		/// <summary>
		/// 編集中の行（編集中でなければ0）
		/// </summary>
		private int CurEditLine;

		/// <summary>
		/// 編集中の行の編集エリア
		/// </summary>
		private EditLineOrder CurLineOrder;

		/// <summary>
		/// フォーカスのある行
		/// </summary>
		private int FocusLine;

		/// <summary>
		/// 各行の状態(BitArray)
		/// </summary>
		public ArrayList LineStatus = new ArrayList();

		#endregion

		#region ■プロパティ

		#region ●フィールド相当のもの

		/// <summary>
		/// 1行の高さ
		/// </summary>
        private int PLineHeight;

		/// <summary>
		/// Shiftキーが押された=true,離された=false
		/// </summary>
		private bool PShiftKeyF = false;

		/// <summary>
		/// Controlキーが押された=true,離された=false
		/// </summary>
		private bool PControlKeyF = false;

		/// <summary>
		/// 行数
		/// </summary>
        private int PAllLine;

        /// <summary>
        /// 表示タイプ。２行表示かどうか
        /// </summary>
        protected DispMode PLineMode;
        #endregion

		#region ●フィールド関数的なもの

		/// <summary>
		/// 1行の高さ
		/// </summary>
		public int LineHeight
		{
			get{
				return PLineHeight;
			}
			set{
				// The null check matters: the constructor sets LineHeight before ScBar is created,
				// and ScrollParamSet pushes the value to the bar afterwards.
				PLineHeight = value;
				if( ScBar != null ){
					ScBar.LineHeight = value;
				}
			}
		}

		/// <summary>
		/// 行数
		/// </summary>
		public virtual int AllLine
		{
			get{
				return PAllLine;
			}
			set{
				// As with LineHeight, the constructor runs this before ScBar exists. The bar's Max
				// therefore tracks the row count only once the bar is created.
				PAllLine = value;
				if( ScBar != null ){
					ScBar.Max = PAllLine;
				}
			}
		}

		/// <summary>
		/// Shiftキーが押された=true,離された=false
		/// </summary>
		public bool ShiftKeyF
		{
			get{
				return PShiftKeyF;
			}
			set{
				PShiftKeyF = value;
			}
		}

		/// <summary>
		/// Controlキーが押された=true,離された=false
		/// </summary>
		public bool ControlKeyF
		{
			get{
				return PControlKeyF;
			}
			set{
				PControlKeyF = value;
			}
		}

		/// <summary>
		/// 表示タイプ。１行表示なら通常の高さ、２行表示なら２行分の高さにする
		/// </summary>
		public virtual DispMode LineMode
		{
			get{
				return PLineMode;
			}
			set{
				PLineMode = value;
				// Both single-row modes use the default height of 16. LINE_DOUBLE uses 32 so that
				// the two edit areas can stack inside one row.
				if( PLineMode == DispMode.LINE_FIRST || PLineMode == DispMode.LINE_SECOND ){
					LineHeight = LINE_HEIGHT;
				} else {
					LineHeight = 32;	// ２行分
				}
				// Any open edit is committed before the control repaints with the new row height.
				// During construction no edit is open, so this call returns at once.
				EditFinishEnd();
				Invalidate();
			}
		}

		/// <summary>
		/// 背景色。スクロールバーの色も合わせる
		/// </summary>
		public override System.Drawing.Color BackColor
		{
			get{
				return base.BackColor;
			}
			set{
				base.BackColor = value;
				// The scroll bar's colour follows the list background.
				ScBar.BarColor = BackColor;
			}
		}

		#endregion

		#endregion

		#region ■イベント定義

		/// <summary>
		/// 選択状態変化イベント
		/// </summary>
		public event MnSelectListMan.StatusChangeEventHandler StatusChange
		{
			add
			{
				// Subscriptions are forwarded to SelectMan, which the constructor creates before
				// any caller can subscribe.
				if( SelectMan != null ){
					SelectMan.StatusChange += value;
				}
			}
			remove
			{
				if( SelectMan != null ){
					SelectMan.StatusChange -= value;
				}
			}
		}

		#region ◆TextChangeEvent

		public delegate void TextChangeEventHandler( Object sender,TextChangeEventArgs e);

		/// <summary>
		/// Backing delegate for TextChange. EditFinishEnd invokes it only when the edited text
		/// differs from the text shown when the edit began.
		/// </summary>
		private TextChangeEventHandler TextChangeAction;

		public event TextChangeEventHandler TextChange
		{
			add{
				TextChangeAction += value;
			}
			remove{
				TextChangeAction -= value;
			}
		}

		/// <summary>
		/// 文字列変化イベントの引数
		/// </summary>
		public class TextChangeEventArgs : System.EventArgs
		{
			private EditLineOrder PLineOrder;
			private string PModText;
			private int PLine;

			/// <summary>
			/// Carries the 1-based row, the edit area and the new text of a committed edit.
			/// </summary>
			public TextChangeEventArgs(int line,EditLineOrder order,string modText)
			{
				Line = line;
				LineOrder = order;
				ModText = modText;
			}

			/// <summary>
			/// 変化が起きた行
			/// </summary>
			public int Line
			{
				get{
					return PLine;
				}
				set{
					PLine = value;
				}
			}

			/// <summary>
			/// 変化が起きた編集エリア
			/// </summary>
			public EditLineOrder LineOrder
			{
				get{
					return PLineOrder;
				}
				set{
					PLineOrder = value;
				}
			}

			/// <summary>
			/// 変更後の文字列
			/// </summary>
			public string ModText
			{
				get{
					return PModText;
				}
				set{
					PModText = value;
				}
			}
		}
		#endregion

		#endregion

		#region ■コンストラクタ

		public MnEditList()
		{
			// デザイナ必須
			InitializeComponent();

			//  選択状態制御クラスのインスタンス生成
			SelectMan = new MnSelectListMan( MaskSelect );
 
			// 変数の初期化
			this.TopLine = 1;
			// These setters run while ScBar is still null, so their null checks skip the bar.
			// ScrollParamSet passes the same values to the bar once it exists.
			this.LineHeight = MnEditList.LINE_HEIGHT; // デフォルトの高さ
			this.AllLine    = 0;                      // とりあえず表示なし
			this.LineMode      = DispMode.LINE_FIRST;    // 通常は１行表示
			// Double-buffered user painting, because OnPaint redraws every visible row slot each
			// time.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);

			// スクロールバー
			ScBar = new MnScrollBar();

			// スクロールバーのパラメータをセット
			ScrollParamSet(this.AllLine,this.LineHeight);
			ScBar.Top = 0;
			ScBar.BarColor = this.BackColor;
			ScBar.TabStop = false;

			// スクロール変化イベントの登録
			ScBar.ScrollChange += new MnScrollBar.ScrollChangeEventHandler(ScBar_ScrollChange);
 			this.Controls.Add(ScBar);

			// FocusLine is the row that gets the focus outline and that the Enter and arrow keys
			// act on.
			this.FocusLine = 1;

		}


		#endregion

		#region ■Designer自動生成

		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MnEditList_KeyPress);
			this.Resize += new System.EventHandler(this.MnEditList_Resize);
			this.Enter += new System.EventHandler(this.MnEditList_Enter);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MnEditList_MouseUp);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MnEditList_KeyUp);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MnEditList_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MnEditList_MouseDown);
			this.Leave += new System.EventHandler(this.MnEditList_Leave);

		}

		#endregion

		#region ■メソッド定義

		///	<summary>
		///	１行の描画
		///  無表示行の時は、Lineに-1が渡り、描画矩形領域は全体になるので
		///  背景色=MnColor.BackColorで全体を塗ればよい。
		///  この関数は拡張する側でオーバーライド
		///
		///	<param name="Line"> 行番号。無表示行の場合は-1</param>
		///	<param name="gc"> つかう描画ツール</param>
		///	<param name="drawRect"> 描画矩形領域</param>
		/// </summary>
		public virtual void DrawLine(int Line,Graphics gc,Rectangle drawRect){
			// オーバーライド用
		}
		 

		///	<summary>
		///	 該当エリアへの編集エリアかどうか
		///  この関数は拡張する側でオーバーライド
		///  一つの行が２つの編集エリアを持つのか、１つの行が２つの状態を表現しているだけなのか
		///  この関数で２つに分けているのか(CanEditAreaがtrueのときだけ、左右エディット可→LINE_DOUBLE)
		///  それとも状態を切り替えるのか (GetLineOrderは状態を返す→LINE_FIRST、LINE_SECOND)
		///
		///	<param name="mouse"> clickされた場所</param>
		/// </summary> 
		public virtual bool CanEditArea(Point mouse){
			// With this default, clicking never opens an edit. The Enter key path does not consult
			// this method.
			return false;
		}

 		///	<summary>
		///	 編集エリア矩形領域取得
		///  この関数は拡張する側でオーバーライド
		///
		///	<param name="line">編集したい行</param>
		///	<param name="order">編集したい領域(行の左(Ordinalは1)or右(Orderinalは2))</param>
		/// </summary>
		public virtual Rectangle GetEditRect(int line,EditLineOrder order){
			// An empty rectangle by default. A derived class supplies the real bounds of each edit
			// area.
			return new Rectangle(0,0,0,0);
		}

		///	<summary>
		///	 編集エリアの文字列
		///  この関数は拡張する側でオーバーライド
		///
         ///	<param name="line">編集したい行</param>
		///	<param name="order">編集したい領域(行の左(Ordinalは1)or右(Orderinalは2))</param>
		/// </summary>
		public virtual string GetEditText(int line,EditLineOrder order){
			return "";
		}

		///	<summary>
		///	編集エリアの背景色
		///  この関数は拡張する側でオーバーライド
		///
		///	<param name="line">編集したい行</param>
		/// </summary>
		public virtual System.Drawing.Color GetEditBackGround(int line){
			return System.Drawing.Color.Blue;
		}

		/// <summary>
		/// マウスダウン時に、編集開始状態にする
		/// </summary>
		private void MnEditList_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// GetLineNo returns 0 for clicks on the scroll bar, outside the row slots, or past
			// AllLine, so those clicks are ignored.
			int line = GetLineNo(new Point(e.X,e.Y));
			if( line > 0 ){
				// 選択処理
				SelectMan.SelectMouseDown(ShiftKeyF,ControlKeyF,LineStatus,line);
				// ここから編集に入る。２行表示の場合、どちらの行か判定する
				if( CanEditArea(new Point(e.X,e.Y))){ 
					// EditStart only opens a box if the selection step above left this row
					// selected.
					if( this.LineMode == DispMode.LINE_FIRST ){
						// 1行の場合はどこから編集しても左行編集
						this.EditStart(line ,EditLineOrder.FIRST);
					} else if( this.LineMode == DispMode.LINE_SECOND){						
						// 1行の場合はどこから編集しても右行編集
						this.EditStart(line ,EditLineOrder.SECOND);
					} else {
						// ２行の場合は１行目なのか２行目なのか判定
						Rectangle lineRect = GetLineRect(line);
						// In LINE_DOUBLE the upper half of the row edits FIRST and the lower half
						// edits SECOND. With LineHeight 32 and a row starting at Y=64, a click at
						// Y=70 is below 80 and edits FIRST, while Y=85 edits SECOND.
						if( (e.Y) < (lineRect.Y+this.LineHeight/2)){
							this.EditStart(line ,EditLineOrder.FIRST);
						} else {
							this.EditStart(line ,EditLineOrder.SECOND);
						}
					}
				} else {
					// 編集領域以外はくりっくされた場合は編集終了する。
					EditFinishEnd();
				}
				this.FocusLine = line;  // レンダリングで反映
				// The list takes focus only when no edit box is open, so it does not pull focus
				// away from the box that EditStart just focused.
				if( TrackEdit == null ){
					Focus(); // ここでフォーカス
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// lineで指定された行の矩形領域を返す
		/// </summary>
		protected Rectangle GetLineRect(int line)
		{
			Rectangle rect;
			if( line >= this.TopLine && line < this.TopLine + ScBar.DispLine ){
				rect = new Rectangle(0,0,this.Width-this.ScBar.Width,this.LineHeight);
				rect.Offset(0,LineHeight*(line-this.TopLine));
			} else {
				rect = new Rectangle(0,0,0,0);
			}
			return rect;
		}

		// 選択バー(色つきの奴)
		private void MnEditList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int line = GetLineNo(new Point(e.X,e.Y));
			if( line > 0 ){
				// 選択処理
				SelectMan.SelectMouseUp(ShiftKeyF,ControlKeyF,LineStatus,line);
				Invalidate();
			}
		}


		/// <summary>
		/// クリックされた場所を行番号に変換
		/// </summary>
		private int GetLineNo(System.Drawing.Point clickp)
		{
			int returnvalue = 0;
			Rectangle rect = new Rectangle(0,0,Width-ScBar.Width,LineHeight);
			for( int i = 0;i < ScBar.DispLine;i++){
				if( rect.Contains(clickp)){
					returnvalue = i + this.TopLine;
					if( returnvalue <= AllLine ){
						break;
					} else {
						returnvalue = 0;
						break;
					}
				}
				rect.Offset(0,LineHeight);
			}
			return returnvalue;
		}

		// Escを押したとき
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Keys.Escape has the value 27, which is also the character code of the Esc key, so
			// the char can be compared with the enum value.
			if( (int)e.KeyChar == (int)Keys.Escape ){
				if( this.TrackEdit == null ){	// 編集中は選択解除しない
					this.SelectMan.SelectClear(LineStatus);
					Invalidate();
				}
			}
			base.OnKeyPress (e);
		}

		/// <summary>
		/// KeyDownイベント
		/// Shiftが押されていたらShiftKeyF=true,Controlが押されていたらControlKeyF=true
		/// </summary>	
		private void MnEditList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Only one flag is set per key press, so when Shift is held only ShiftKeyF is
			// recorded.
			if( e.Shift == true ){
				this.ShiftKeyF = true;
			} else if( e.Control == true ){
				this.ControlKeyF = true;
			}
			// ここでフォーカスの上でのキーイベント処理
			KeyDown_Focus(e);
		}

		/// <summary>
		/// KeyUpイベント
		/// ShiftKey,ControlKeyのフラグを下げる
		/// </summary>	
		private void MnEditList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Releasing any key clears both flags, not only the key that was let go.
			this.ShiftKeyF   = false;
			this.ControlKeyF = false;
		}

		/// <summary>
		/// リサイズイベント
		/// スクロールバーをリサイズ
		/// </summary>
		private void MnEditList_Resize(object sender, System.EventArgs e)
		{
			// Guards against a resize that arrives before the constructor has created the scroll
			// bar.
			if( ScBar != null ){
				ScrollParamSet(this.AllLine,this.LineHeight);
				Invalidate();
			}
		}

		/// <summary>
		/// ScrollBarのサイズ(横の幅)やかくされる行数などをセットする。
		/// </summary>
		private void ScrollParamSet(Int32 maxline,Int32 lineHeight)
		{
			// The bar's width is fixed at LINE_HEIGHT (16) whatever the current row height. It
			// spans the full control height and is docked to the right edge.
			ScBar.Size = new System.Drawing.Size(LINE_HEIGHT,Size.Height);
			ScBar.Left = Size.Width - ScBar.Width;
			ScBar.Max = maxline;
			ScBar.LineHeight = lineHeight;
		}
 
		/// <summary>
		/// ペイントイベント
		/// リストを再描画する。
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// リストの部分。上の行から順に描画
			Rectangle rect	= new Rectangle(0,0,this.Width - (this.ScBar.Width),this.LineHeight);
			// Paints ScBar.DispLine slots. Slots past AllLine receive -1 so that the derived
			// DrawLine can paint them as blank background.
			for(Int32 i=0;i < ScBar.DispLine;i++){
				if( (i+this.TopLine) <= AllLine ){
					DrawLine(i+this.TopLine,e.Graphics,rect);
				} else {
					// 無表示行は-1を渡す。
					DrawLine(-1,e.Graphics,rect);					
				}
				rect.Offset(0,this.LineHeight);
			}

			// 最後に、フォーカスが付いていたら描画
		 	DrawFocus(e.Graphics);

			base.OnPaint(e);
		}

		/// <summary>
		/// スクロールバー移動時
		/// </summary>
		public void ScBar_ScrollChange(object sender,ScrollChangeEventArgs e)
		{
			// The edit itself stays open here, and CurEditLine is unchanged. Only the box's
			// visibility and position follow the scroll.
			this.TopLine = ScBar.TopLine;
			if( CurEditLine > 0 ){
				// 編集中の行が表示領域外になった場合は編集ボックスを隠す
				if( CurEditLine < ScBar.TopLine || CurEditLine > ScBar.DispLastLine ){
					this.TrackEdit.Visible = false;
					// With the box hidden, focus returns to the list so that key input still
					// reaches it.
					Focus();
				} else {
					// 編集モードに行っている場合は、該当行編集ボックスを表示し直す
					this.TrackEdit.Visible = true;
					// The rectangle is recomputed because the row's on-screen position has moved
					// with TopLine.
					Rectangle rect = GetEditRect(this.CurEditLine,this.CurLineOrder );
					this.TrackEdit.Bounds = rect;
				}
			}
			Invalidate();
		}

        /// <summary>
        /// 一番最初に選択された行をかえす
        /// 行番号なので1から始まる値です。選択がなければ0を返します。
        /// </summary>
        public int GetFirstSelect()
        {
            // Index i of LineStatus is row i+1, so the first set MaskSelect bit gives the lowest
            // selected row.
            int ret = 0;

            for( int i = 0;i < LineStatus.Count;i++ ){
                BitArray ba = (BitArray)LineStatus[i];
                if( ba[MaskSelect] == true ){
                    ret = i+1;
                    break;
                }
            }
            return ret;
        }

        #endregion

		#region ■入力ツール制御

		// 該当行の該当編集エリアで編集を始める
		private void EditStart(int line,EditLineOrder order){

			// 範囲外の行を指定された場合と未選択行で、
			// エディット(選択→編集と動いているはず)が呼ばれた場合はエディットしない
			if( line <= 0 || line > AllLine ){
				return;
			}
			// This relies on LineStatus holding an entry for every row up to AllLine. An
			// unselected row never enters editing.
			BitArray bitArry = (BitArray)LineStatus[line - 1 ];
			if( bitArry[MaskSelect] == false ){
				return;
			}
			// An edit already open is committed first, which may raise TextChange, before its box
			// is replaced.
			if( TrackEdit != null ){
				// 編集中で違うボックスがくりっくされたら、今のはEnter終了させて新規表示
				EditFinishEnd(); 
			}
			this.FocusLine = line;  // レンダリングで反映
			Invalidate();
			// Each edit gets a new box. TerminateEdit removes it from Controls when the edit ends.
			this.TrackEdit = new MnTrackEditBox();

			// 編集ボックス矩形領域を調べる。
			Rectangle rect = this.GetEditRect(line,order);
 
 			// 位置を調整
			this.TrackEdit.Name = "trackEdit";
			this.TrackEdit.Text = GetEditText(line,order);
			this.TrackEdit.Location = new System.Drawing.Point(rect.X, rect.Y);
			this.TrackEdit.Size     = new System.Drawing.Size(rect.Width, rect.Height);
			TrackEdit.BackColor = GetEditBackGround(line);
			// Selecting all the text lets typing replace the whole value at once.
			this.TrackEdit.SelectionStart = 0;
			this.TrackEdit.SelectionLength = this.TrackEdit.Text.Length;

			// エディット終了時のイベントの登録
			TrackEdit.EditFinish += new MnTrackEditBox.EditFinishEventHander(EditFinish);

			// ボックスを表示
			this.Controls.Add(this.TrackEdit);

			// フォーカスイン
			TrackEdit.Focus();

			this.CurEditLine = line;
			this.CurLineOrder = order;
			// Snapshot of the starting text. EditFinishEnd compares against it to decide whether
			// TextChange fires.
			this.BeforeModifyText = TrackEdit.Text;

		}


		///	<summary>
		///	 エディットボックスの編集終了時の処理
		///
		///	<param name="obj"> 編集を終了したエディットボックス</param>
		///	<param name="e">確定の場合resultがtrue、downで次か前かを示す</param>
		/// </summary>
		public void EditFinish(Object obj,MnTrackEditBox.EditFinishEventArgs e)
		{
			// 誰もEdit中でない場合は何もしない
			if( this.CurEditLine <= 0 ){
				// Ignores a finish event when no edit is tracked, for example one that arrives
				// after the edit was already ended.
				return;
			}
			if( e.result == true ){
				// 編集終了で状態がクリアされるので、先に編集中の行と位置を保存しておく
				int oldline     = this.CurEditLine;
				// These are saved because EditFinishEnd resets CurEditLine and CurLineOrder
				// through TerminateEdit.
				EditLineOrder oldord = this.CurLineOrder;
				EditFinishEnd();
				if( e.down == true ){
					EditStartNext(oldline,oldord,NextEditDirection.NEXT);
				} else {
					EditStartNext(oldline,oldord,NextEditDirection.PREV);
				}
			} else {
				// A cancel removes the box without raising TextChange, so the edited text is
				// dropped.
				TerminateEdit();
			}
		}

		/// <summary>
		/// 編集を確定して終了する
		/// </summary>
		public void EditFinishEnd()
		{
			// 誰もEdit中でない場合は、何もしない
			if( this.CurEditLine <= 0 ){
				return;
			}

			String beforetext = this.BeforeModifyText;
			String currenttext = this.TrackEdit.Text;
			// A value comparison of strings. Committing unchanged text raises no event.
			if( beforetext != currenttext ){
				// 文字列が変化していたら変化イベント実行
				TextChangeEventArgs evargs = new TextChangeEventArgs(
					this.CurEditLine,this.CurLineOrder,currenttext);

				// 文字列変化イベント
				if( this.TextChangeAction != null ){
					// Subscribers run first, then the virtual OnTextChanged. Both run while
					// CurEditLine still names the edited row.
					this.TextChangeAction(this,evargs);
				}
				// 派生クラスでのオーバーライドが可能な拡張ポイント
				OnTextChanged(evargs);
			}

			TerminateEdit();
		}

		/// <summary>
		/// 派生クラスでのオーバーライドが可能な拡張ポイント
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnTextChanged(TextChangeEventArgs e)
		{
		}

		/// <summary>
		/// 編集中かどうか
		/// </summary>
		public bool IsEditing()
		{
			if( this.CurEditLine <= 0 ){
				return false; // Editでないので、falseを返す
			}
			return true;
		}

		// 編集を終了する
		public void TerminateEdit()
		{
			// ここでエディットボックスを削除する
			if( TrackEdit != null ){
				// The box is removed without checking its text. Callers that want a commit use
				// EditFinishEnd.
				this.Controls.Remove( this.TrackEdit );
			}
			this.TrackEdit = null;
			this.CurEditLine  = 0;
			this.CurLineOrder = EditLineOrder.NONE;
		}
 

		/// <summary>
		/// 編集中のエディットボックスの該当行のつぎ or まえの行で 
		/// 編集を開始する。
		/// １行表示の場合は同じ編集エリアのまま次の行、前の行へ移動する
		/// </summary>
		/// <param name="oldline">もとの行</param>
		/// <param name="oldorder">もとの編集エリア</param>
		/// <param name="direct">次か前か</param>
		public void EditStartNext(int oldline,EditLineOrder oldorder,NextEditDirection direct)
		{
			// In LINE_DOUBLE, NEXT from (3, FIRST) goes to (3, SECOND), and from (3, SECOND) goes
			// to (4, FIRST). PREV mirrors this. In the single-row modes the edit area is kept and
			// only the row changes. Going past the first or last row ends without starting a new
			// edit.
			if( direct == NextEditDirection.NEXT ){
				if( this.LineMode == DispMode.LINE_FIRST || 
					this.LineMode == DispMode.LINE_SECOND ){
					if( oldline >= AllLine ){	// 次の行がないならキャンセル
						return;
					}
					// The target row is scrolled into view first, so that GetEditRect sees a
					// visible row.
					MoveEditline( oldline + 1);
					this.EditStartWithSelect(oldline+1,oldorder);
				} else {
					// 2行表示の時は、今Enterが押されたorderによって
					// 同じ行の２つ目を編集、次の行の１つ目を編集の２パターンに分岐				
					if( oldorder == EditLineOrder.FIRST ){
						this.EditStartWithSelect( oldline,EditLineOrder.SECOND );
					} else {
						if( oldline >= AllLine ){	// 次の行がないならキャンセル
							return;
						}
						MoveEditline( oldline + 1);
						this.EditStartWithSelect( oldline + 1,EditLineOrder.FIRST );
					}
				}
			} else {
				if( this.LineMode == DispMode.LINE_FIRST || 
					this.LineMode == DispMode.LINE_SECOND ){
					if( oldline <= 1){	// 前の行がないならキャンセル
						return;
					}
					MoveEditline( oldline - 1);
					this.EditStartWithSelect(oldline-1,oldorder);
				} else {
					if( oldorder == EditLineOrder.SECOND ){
						this.EditStartWithSelect( oldline,EditLineOrder.FIRST );
					} else {
						if( oldline <= 1){	// 前の行がないならキャンセル
							return;
						}
						MoveEditline( oldline - 1);
						this.EditStartWithSelect( oldline - 1,EditLineOrder.SECOND );
					}
				}
			}		 
		}
		#region ◆Edit行を表示領域に出す
		private void MoveEditline(int line)
		{
			// 全体を越えて変数を変えようとしたときは何もしない
			if( line < 1 || line > this.AllLine ){
				return;
			}
			// 表示領域内かみて
			if( line >= this.TopLine && 
				line <  (this.TopLine + ScBar.DispLine ) ){
				return; // 表示領域内ならスクロールしない
			}
			
			// 表示領域でなかったら、 
			if( line < this.TopLine ){
				ScBar.TopLine = line;
			} else {
				ScBar.TopLine += (line - (this.TopLine + ScBar.DispLine - 1));
			}
		}
		#endregion


		///	<summary>
		///	 行を選択状態にしてから編集を始める
		///	 別行がマウスでクリックされた時などに選択がかわってしまうので、常に
		///	 選択状態を更新しておく必要がある
		///
		///	<param name="line">編集する行</param>
		///	<param name="order">編集する領域</param>
		/// </summary>
		private void EditStartWithSelect(int line,EditLineOrder order)
		{
			// The row is marked selected first because EditStart refuses unselected rows.
			this.SelectMan.SetStatusLine(line,true,LineStatus);
			EditStart( line ,order);
		}           

		#endregion
 
		#region ■フォーカス付きの場合の処理
		// フォーカス付きの場合用の追加処理
 
		#region ◆Enter,Leaveのフォーカス関連処理
		private void MnEditList_Enter(object sender, System.EventArgs e)
		{
			// Repaints so the focus outline appears on entering the control and disappears on
			// leaving it.
			Invalidate();
		}

		private void MnEditList_Leave(object sender, System.EventArgs e)
		{
			Invalidate();
		}
		#endregion

		#region ◆描画
		private void DrawFocus(Graphics gc)
		{
			// The outline also shows while an edit box is open, even though the box then holds
			// keyboard focus.
			if( this.Focused == true ||
				this.CurEditLine > 0){
				Rectangle rect = GetLineRect(FocusLine);
				System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black,1);
				gc.DrawRectangle(pen,rect);
			}
		}
		#endregion

		/// <summary>
		/// KeyPressイベント（処理なし）
		/// </summary>
		private void MnEditList_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		#region ◆Focus関連の他の操作
	
		// Enterキーが押されたとき
		// Focusのある行が未選択なら選択を行い、
		// 選択済みならその行の編集を開始する
		private void EnterKeyDown()
		{
			// Rejects a FocusLine that has no status entry.
			if( FocusLine <= 0 || FocusLine > LineStatus.Count ){
				return;
			}
			// An unselected row is selected through the same path as a mouse press, and any open
			// edit is committed. A row that is already selected starts an edit instead: the second
			// area in LINE_SECOND, the first area otherwise.
			BitArray bitArry = (BitArray)LineStatus[FocusLine - 1 ];
			if( bitArry[MaskSelect] == false ){
				this.SelectMan.SelectMouseDown(
					ShiftKeyF,ControlKeyF,LineStatus,FocusLine);
				if( TrackEdit != null ){
					EditFinishEnd();
				}	
			} else {
				// 選択済みの行で編集を開始する
				this.EditStart(this.FocusLine ,
					this.LineMode == DispMode.LINE_SECOND ? EditLineOrder.SECOND : EditLineOrder.FIRST);
			}
			Invalidate();
		}

		// Controlキー+Enterキーが押されたとき
		// フォーカスのある行の選択または解除を行い、 
		// 編集中なら編集を終了する
		private void CtrlAndEnterDown()
		{
			// Passes the modifier flags that KeyDown set just before calling this, so the
			// selection manager sees Control held.
			this.SelectMan.SelectMouseDown(
				ShiftKeyF,ControlKeyF,LineStatus,FocusLine);
			if( TrackEdit != null ){
				EditFinishEnd();
			}	
			Invalidate();	
		}
		#endregion
    
		/// <summary>
		/// 入力サポートのためのKeyDownの拡張
		/// </summary>
		/// <param name="e"></param>
		private void KeyDown_Focus(System.Windows.Forms.KeyEventArgs e)
		{
			// Only PageUp, PageDown and Enter are handled here. The arrow keys arrive through
			// ProcessDialogKey instead.
			switch(e.KeyValue){
				case (int)Keys.PageUp:
					PageUp_Focus();
					break;
				case (int)Keys.PageDown:
					PageDown_Focus();
					break;
				case (int)Keys.Return:
					if( e.Control == true ){
						CtrlAndEnterDown();				
					} else {
						EnterKeyDown();				
					} 
					break;

			}
		}

		/// <summary>
		/// PageUpキー操作
		/// 効果としては、キーを押していると、移動回数が表示領域の１行目になってから移動が始まる。
		/// </summary>
		private void PageUp_Focus()
		{
			// The first press moves focus to the top visible row. A further press while focus is
			// already there scrolls a page and then moves focus to the new top row.
			int currentTopLine = this.ScBar.TopLine;
			if( this.FocusLine != currentTopLine ){
				this.FocusLine = currentTopLine;
				this.Invalidate();
			} else {
				this.ScBar.MoveTopLine(MnScrollBar.ScrollID.PageUP);
				this.FocusLine = ScBar.TopLine;
				this.Invalidate();
			}
		}

		/// <summary>
		/// PageDnキー操作
		/// 効果としては、キーを押していると、移動回数が表示領域の最終行になってから移動が始まる。
		/// </summary>
		private void PageDown_Focus()
		{
			// With TopLine 10 and DispLine 5, the last visible slot is row 14. The first press
			// moves focus there, and the next press scrolls a page.
			int endLine = this.ScBar.TopLine + this.ScBar.DispLine - 1;
			if( this.FocusLine != endLine ){
				this.FocusLine = endLine;
				this.Invalidate();
			} else {
				this.ScBar.MoveTopLine(MnScrollBar.ScrollID.PageDown);
				this.FocusLine = this.ScBar.DispLastLine;
				this.Invalidate();
			}
		}
		#region ◆Key入力へのFocusの対応操作
	 
		// そのままでは、Key操作(上下左右)がコントロールに伝搬しないので
		// あえて、ProcessDialogKeyをOverrideしてFocusを移動させる
		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			// Left and Right act exactly like Up and Down. Returning true keeps the form from
			// using the arrows to move focus between controls. Only a bare arrow key matches, so
			// combinations such as Shift+Up fall through to the base method.
			switch(keyData){
				case Keys.Up:
					MoveFocusByLine(-1);
					return true;				
				case Keys.Down:
					MoveFocusByLine( 1);
					return true;				
				case Keys.Left:
					MoveFocusByLine( -1);
					return true;				
				case Keys.Right:
					MoveFocusByLine( 1);
					return true;				
			}
			return base.ProcessDialogKey (keyData);
		}

		/// <summary>
		/// 指定行分カーソルを移動させる
		/// 
		/// </summary>
		/// <param name="moveline">移動させる行数</param>
		private void MoveFocusByLine(int moveline)
		{
			// Stepping past the top or bottom of the view scrolls one line and keeps focus on the
			// edge row. For example, with TopLine 5 and focus on 5, Up gives 4, which is below 5,
			// so the view scrolls up and focus becomes the new TopLine.
			Int32 newFocusLine = (this.FocusLine + moveline);
			if( newFocusLine < this.ScBar.TopLine ){
				this.ScBar.MoveTopLine(MnScrollBar.ScrollID.LineUp);
				this.FocusLine = ScBar.TopLine;
			} else if( newFocusLine > this.ScBar.DispLastLine ){
				this.ScBar.MoveTopLine(MnScrollBar.ScrollID.LineDown);
				this.FocusLine = ScBar.DispLastLine;
			} else{
				this.FocusLine = newFocusLine;
			}
			this.Invalidate();		
		}
		#endregion
  
		#endregion

		#region ■定数
		#region ◆クラス定数
		/// <summary>
		/// These are bit indices into each row's BitArray. Bit 0 is the selection bit that this
		/// control reads and writes, and bits 1 to 3 are left for display states.
		/// </summary>
		public static readonly int MaskSelect   = 0;		// 選択状態
		public static readonly int MaskStatus1  = 0 + 1;	// 自由な表示用状態１
		public static readonly int MaskStatus2  = 1 + 1;	// 自由な表示用状態２
		public static readonly int MaskStatus3  = 2 + 1;	// 自由な表示用状態３
		#endregion
		#region ◆列挙型(内部で使用)
		/// <summary>
		/// 表示タイプ
		/// </summary>
		public enum DispMode
		{
			/// <summary>
			/// LINE_FIRST and LINE_SECOND differ only in which area an edit opens. LINE_DOUBLE
			/// doubles the row height.
			/// </summary>
			LINE_FIRST,		// 1行で表示(左側を編集)
			LINE_SECOND,	// 1行で表示(右側を編集)
			LINE_DOUBLE,    // 2行で表示
		}

		// 行中のどっち側か
		public enum EditLineOrder{
			/// <summary>
			/// NONE is the value held while no edit is open.
			/// </summary>
			NONE    = 0,    // 見当たらない
			FIRST   = 1,    // 左側・上側
			SECOND  = 2,    // 右側・下側
		}

		// 次に編集を開始する位置がどっちか
		public enum NextEditDirection{
			/// <summary>
			/// Chosen in EditFinish from the box's down flag.
			/// </summary>
			NEXT     = 0,  // 次の行・次の列
			PREV     = 1,  // 前の行・前の列
		}

		#endregion
		#endregion
 
	}
}
