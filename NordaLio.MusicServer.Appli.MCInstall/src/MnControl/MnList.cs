/*
 * An owner-drawn, transparent, double-buffered list control that paints a window of DispLine rows
 * starting at the 1-based TopLine. Each row is handed to the virtual DrawLine, which subclasses
 * override to draw their own content. Visible slots past AllLine get line -1. Rows are stacked
 * from y=0 in steps of LineHeight, and LineMode sets that height. OnPaint, GetLineRect and
 * GetLineNo all use this same geometry, so changing it in one place means changing it in all
 * three. ScrollChange moves TopLine and repaints, and the LineMove event is raised through
 * OnLineMove.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MnList : System.Windows.Forms.Control
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		//============================
		// 共通定義
		//============================
		private const int LINEMAX = 400;		//最大行数

		//============================
		// 各行の高さ
		//============================
		public const int LINE_HEIGHT = 16;

		//============================
		// プロパティ
		//============================
		protected string				BeforeModifyText;	//編集前テキスト
		/// <summary>
		/// Row height in pixels, set to 16 or 32 by LineMode; it is the vertical step for painting
		/// and hit testing.
		/// </summary>
		private	 int					PLineHeight;		//各行の高さ
		private  int					PAllLine;			//総行数
		protected DispMode				PLineMode;			//表示モード
		/// <summary>
		/// The constructor never sets this, so it stays 0 and nothing is painted or hit until a
		/// caller sets DispLine.
		/// </summary>
		private  int					PDispLine;			//0〜データ個数指定の間で可変
		private  int					PTopLine;			//1〜

		//============================
		// イベント宣言
		//============================
		public delegate	void	LineMoveEventHandler	(object sender, LineMoveEventArgs e);

		/// <summary>
		/// Raised through OnLineMove; handlers read the line number from
		/// LineMoveEventArgs.DispLine.
		/// </summary>
		public event	LineMoveEventHandler	LineMove;

		//============================
		// 表示行数種別
		//============================
		public enum DispMode
		{
			LINE_FIRST		= 0,
			LINE_SECOND		= 1,
			/// <summary>
			/// Implicitly 2; LineMode gives this mode 32-pixel rows and the other two 16-pixel
			/// rows.
			/// </summary>
			LINE_DOUBLE
		}

		//============================
		// 編集行オブジェクト移動イベントの引数
		//============================
		public class LineMoveEventArgs : EventArgs
		{
			private int dispLine;

			public LineMoveEventArgs(int line)
			{
				DispLine = line;
			}

			public int DispLine
			{
				get{ return(dispLine); }
				set{ dispLine = value; }
			}
		}

		//============================
		// コンストラクタ
		//============================
		public MnList()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			TopLine   = 1;
			LineHeight= LINE_HEIGHT;
			AllLine   = 0;
			// Runs last, so its setter resets LineHeight to LINE_HEIGHT again and calls
			// Invalidate.
			LineMode  = DispMode.LINE_FIRST;

			//描画設定はここから
			SetStyle(ControlStyles.AllPaintingInWmPaint
				|ControlStyles.UserPaint
				|ControlStyles.DoubleBuffer
				|ControlStyles.SupportsTransparentBackColor,true);
			// Allowed only because SupportsTransparentBackColor was enabled just above; WinForms
			// rejects Color.Transparent otherwise.
			BackColor = Color.Transparent;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components stays null unless designer-added components are created, hence the
				// guard.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		private void InitializeComponent()
		{
		}
		#endregion

		#region 行描画の仮想メソッド MnListItemから汎用化継承クラスにて上書き作成
		/// <summary>
		/// 行を描画
		/// </summary>
		/// <param name="line">描画行</param>
		/// <param name="gc">描画面</param>
		/// <param name="drawRect">描画範囲</param>
		public virtual void DrawLine(int line , Graphics gc , Rectangle drawRect)
		{
		}
		#endregion

		//========================================
		// 共通 .Net起動メソッド
		//========================================
		/// <summary>
		/// 指定行の矩形範囲取得
		/// </summary>
		/// <param name="line">行番号</param>
		/// <returns>矩形範囲</returns>
		protected Rectangle GetLineRect(int line)
		{
			Rectangle rect;
			if(line >= this.TopLine
				&& line < this.TopLine + this.DispLine)
			{
		    	rect = new Rectangle(0, 0, Width , LineHeight );
				rect.Offset(0 , (LineHeight) * (line - this.TopLine));
			}
			else
			{
				rect = new Rectangle(0 , 0 , 0 , 0);
			}
			return(rect);
		}

		/// <summary>
		/// 指定座標部の行番号取得
		/// </summary>
		/// <param name="clickp">指定座標</param>
		/// <returns>行番号</returns>
		public int GetLineNo(Point clickp)
		{
			int lineno = 0;
			Rectangle rect = new Rectangle(0 ,
				0 ,
				Width ,
				LineHeight);

			for (int i = 0; i < this.DispLine; i++)
			{
				if(rect.Contains(clickp))
				{
					lineno = i + this.TopLine;
					if(lineno <= this.AllLine)
					{
						break;
					}
					lineno = 0;
					break;
				}
				rect.Offset(0 , LineHeight);
			}

			return(lineno);
		}
		/// <summary>
		/// キー読み込み
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char c = e.KeyChar;
			base.OnKeyPress (e);
		}

		/// <summary>
		/// 装飾キー・各種操作キー(0x21以前)に対する処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
		}

		/// <summary>
		/// 離した
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);
		}

		/// <summary>
		/// リスト描画
		/// </summary>
		/// <param name="e">PaintイベントArgs</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rect = new Rectangle (0 , 0 , Width , LineHeight);
			for (int i = 0; i < DispLine; i++)
			{
				// For example, with TopLine 1, DispLine 5 and AllLine 3, DrawLine receives 1, 2,
				// 3, -1, -1, with the rectangle moving down one row each time.
				if(i + TopLine <= AllLine)
					DrawLine(i + TopLine , e.Graphics , rect);
				else
					DrawLine(-1 , e.Graphics , rect);
				rect.Offset(0 , LineHeight);
			}

			// Called after the rows, so anything it draws lands on top of them.
			DrawFocus(e.Graphics);

			base.OnPaint (e);
		}

		/// <summary>
		/// 先頭行の変更
		/// </summary>
		/// <param name="topLine"></param>
		/// <param name="dispLastLine"></param>
		public virtual void ScrollChange(int topLine , int dispLastLine)
		{
			// This base version uses only topLine; overrides also receive dispLastLine.
			TopLine   = topLine;
			Invalidate();
		}

		//取得
		public int GetFirstSelect()
		{
			return 0;
		}

		//動かした行の通知
		private void MoveEditline(int line)
		{
			OnLineMove(new LineMoveEventArgs(line));
		}

		protected void OnLineMove(LineMoveEventArgs e)
		{
			// Checked because the event is null until a handler is attached.
			if (LineMove != null)
			{
				LineMove(this , e);
			}
		}

		//enter
		protected override void OnEnter(EventArgs e)
		{
			// Repaints on focus entry and leave so focus-dependent drawing is refreshed.
			Invalidate();
			base.OnEnter (e);
		}

		//閉じた
		protected override void OnLeave(EventArgs e)
		{
			Invalidate();
			base.OnLeave (e);
		}

		//焦点を書く
		private void DrawFocus(Graphics gc)
		{
		}

		private void KeyDown_Focus(KeyEventArgs e)
		{
		}

		/// <summary>
		/// ダイアログキー処理
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			return base.ProcessDialogKey (keyData);
		}

		//選択肢を動かす
		private void MoveFocusByLine(int moveline)
		{
		}

		//==================================================
		//プロパティ
		//==================================================
		//各行の高さ
		public int LineHeight
		{
			set     {PLineHeight= value;}
			get     {return PLineHeight;}
		}

		//リスト行数
		public virtual int AllLine
		{
			// Virtual so subclasses can tie the row count to their data; valid rows are numbered 1
			// to AllLine.
			set     {PAllLine = value;}
			get     {return PAllLine;}
		}

		//表示モード
		public virtual DispMode LineMode
		{
			set
			{
				PLineMode = value;
				// Any value other than these two, including LINE_DOUBLE, gives 32-pixel rows.
				if(PLineMode == DispMode.LINE_FIRST || PLineMode == DispMode.LINE_SECOND)
				{
					LineHeight = LINE_HEIGHT;
				}
				else
				{
					LineHeight = 32;
				}
				Invalidate();
			}
			get     {return PLineMode;}
		}

		//表示行数
		public int DispLine
		{
			set     {PDispLine = value;}
			get     {return PDispLine;}
		}

		//TopLine
		public int TopLine
		{
			set     {PTopLine = value;}
			get     {return PTopLine;}
		}

		//今表示している最終行を取得
		public int DispLastLine
		{
			get
			{
				// For example, TopLine 1 and DispLine 10 give 10; with DispLine 0 the result is
				// TopLine - 1.
				return TopLine + DispLine - 1;
			}
		}
	}
}
