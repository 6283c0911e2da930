// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnList.cs (namespace renamed to MCMachineRegist).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
    #region [ @mnList@ ] 
	/// <summary>
	/// mnList の概要の説明です。
	/// </summary>
	public class MnList : System.Windows.Forms.Control
	{
		#region fields.

		// フォーカス表示線の幅
		const int LINEMAX = 400;

		/// <summary>
		/// Default row height in pixels. The LineMode setter also uses it for LINE_FIRST and
		/// LINE_SECOND, while LINE_DOUBLE gets 32.
		/// </summary>
		public const int LINE_HEIGHT = 16;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// 入力内容を保存（キャンセル要求に備える）
		protected string BeforeModifyText;
			
		// それぞれの項目
		private int PLineHeight;
		private int PAllLine;
		protected DispMode PLineMode;
		/// <summary>
		/// Number of rows the control paints and hit-tests. The constructor leaves it at 0, so
		/// OnPaint draws no rows and GetLineNo returns 0 until a caller sets DispLine.
		/// </summary>
		private int PDispLine;
		private int PTopLine;
		#endregion

		#region using enum fields.

		/// <summary>
		/// Row layout selector. Through the LineMode setter, LINE_DOUBLE sets LineHeight to 32,
		/// while LINE_FIRST and LINE_SECOND both keep 16 pixels.
		/// </summary>
		public enum DispMode
		{ 
			LINE_FIRST  = 0x00, // １段表示（標準）
			LINE_SECOND = 0x01,	// ２段表示
			LINE_DOUBLE = 0x02, // ２行表示
		}

		#endregion //enum fields.

		#region delegate fields.

		///////////////////// 行移動
		// 行移動用デリゲート
		public delegate void LineMoveEventHandler(object sender, LineMoveEventArgs e);
		// EventHandler生成
		public event LineMoveEventHandler LineMove;

		///////////////////// 背景描画
		// 背景描画用デリゲート
		public delegate void BackDrawEventHandler(object sender, PaintEventArgs e);
		// EventHandler生成
		public event BackDrawEventHandler BackDraw;
		#endregion //delegate fields.

		#region class fields.
		/// <summary>
		/// Carries the line number passed to MoveEditline on to LineMove subscribers.
		/// </summary>
		public class LineMoveEventArgs : System.EventArgs 
		{
			private int dispLine;

			public LineMoveEventArgs(int line) : base() 
			{
				this.DispLine = line;
			}

			public int DispLine 
			{
				get {return dispLine;}
				set {dispLine = value;}
			}
		}
		#endregion //class fields.

		#region ctor.
		public MnList()
		{
			// 呼び出しはデザイナで必須です。
			InitializeComponent();

			// 初期化条件
			this.TopLine = 1; // 見えてる範囲の先頭行
			this.LineHeight = MnList.LINE_HEIGHT; // 行の高さ
			this.AllLine = 0; // 行数
			// The LineMode setter writes LineHeight again, so the starting row height comes from
			// this call: 16 for LINE_FIRST.
			this.LineMode = DispMode.LINE_FIRST;   // １段表示

			// ダブルバッファリングを効かせる
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// With AllPaintingInWmPaint, UserPaint and DoubleBuffer together, background erase and
			// OnPaint run in one off-screen pass, so redraws after Invalidate do not flicker.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
		}
		#endregion //ctor.

		#region @Dispose@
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion //Component Designer generated code

		#region assignable methods.
		/// <summary>
		/// Hook for subclasses to paint one row. OnPaint calls it with the 1-based line number, or
		/// with -1 for rows past AllLine, so overrides must treat -1 as an empty row; drawRect is
		/// that row's full-width rectangle.
		/// </summary>
		public virtual void DrawLine(int line , System.Drawing.Graphics gc, Rectangle drawRect)
		{
		}

		protected Rectangle GetLineRect(int line)
		{
			Rectangle lineRect;
			if( line >= this.TopLine && line < this.TopLine + this.DispLine )
			{
				lineRect = new Rectangle(0, 0, this.Width, this.LineHeight);
				lineRect.Offset(0 , this.LineHeight * (line - this.TopLine));
			}
			else
			{
				lineRect = new Rectangle(0, 0, 0, 0);
			}
			return lineRect;
		}

		public int GetLineNo( Point clickp )
		{
			// クリック位置を返す（クリック不可能な場所なら０）
			int Ln = 0;
			Rectangle buff = new Rectangle(0, 0, this.Width, this.LineHeight);
			for(int i = 0;i < this.DispLine;i++)
			{
				if( buff.Contains(clickp) )
				{
					Ln =  i + this.TopLine;
					if(Ln <= this.AllLine)
					{
						break;
					}
					else
					{
						Ln = 0;
						break;
					}
				}
				else
				{
					buff.Offset(0 , this.LineHeight);
				}
			}
			return Ln;
		}
		#endregion


		#region virtual methods.
		
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char key = e.KeyChar;

			base.OnKeyPress(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Paint order matters. BackDraw subscribers draw the background first, then each row is
		/// drawn over it, then the focus hook runs, and base.OnPaint comes last so Paint
		/// subscribers draw on top.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// 背景描画
			OnBackDraw(e);
			Rectangle lineRect = new Rectangle(0 , 0 , this.Width , this.LineHeight);
			for(int i = 0;i < this.DispLine;i++)
			{
				if(i + this.TopLine <= this.AllLine)
				{
					this.DrawLine(i + this.TopLine , e.Graphics , lineRect);
				}
				else
				{
					this.DrawLine(-1 , e.Graphics , lineRect);
				}
				// Rows are stacked LineHeight apart. DispLine is not checked against Height, so
				// rows below the client area are still passed to DrawLine.
				lineRect.Offset(0 , this.LineHeight);
			}
			DrawFocus(e.Graphics);

			base.OnPaint(e);
		}

		/// <summary>
		/// Only moves the visible window and repaints; DispLine and AllLine stay as they are.
		/// </summary>
		public virtual void ScrollChange(int topLine, int dispLastLine)
		{
			this.TopLine = topLine;
			this.Invalidate();
		}

		public int GetFirstSelect()
		{
			return 0;
		}

		/// <summary>
		/// Raises LineMove with the given line; it changes neither TopLine nor anything else here.
		/// </summary>
		public void MoveEditline(int line)
		{
			this.OnLineMove(new LineMoveEventArgs(line));
		}
		#endregion //virtual methods.

		#region event handler.
		protected void OnLineMove(LineMoveEventArgs e)
		{
			if (this.LineMove != null)
				this.LineMove(this, e);
		}
		#endregion //event handler.

		#region en- disable access.
		/// <summary>
		/// Repainting on focus gain and loss lets OnPaint redraw the focus state.
		/// </summary>
		protected override void OnEnter(EventArgs e) 
		{
			Invalidate();
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e) 
		{
			Invalidate();
			base.OnLeave (e);
		}
		#endregion //en- disable access.

		#region Focus process.

		private void DrawFocus(Graphics gc)
		{
		}
		private void KeyDown_Focus(KeyEventArgs e)
		{
		}

		// 矢印キーと　Tab　Enter　Escape　キー処理
		protected override bool ProcessDialogKey(Keys keyData)
		{
			return base.ProcessDialogKey(keyData);
		}

		// スクロールまで加味したフォーカス（選択行）移動
		private void MoveFocusByLine(int moveline)
		{
		}

		#endregion //Focus process.

		protected void OnBackDraw(PaintEventArgs e)
		{
			if (this.BackDraw != null)
				this.BackDraw(this, e);
		}

		/// <summary>
		/// 行の高さ
		/// </summary>
		public int LineHeight
		{
			get{return this.PLineHeight;}
			set{this.PLineHeight = value;}
		}
		/// <summary>
		/// 行数
		/// </summary>
		public virtual int AllLine
		{
			get{return this.PAllLine;}
			set{this.PAllLine = value;}
		}

		/// <summary>
		/// 表示行一行なのか、二行なのか、一項目二行なのか
		/// </summary>
		public virtual DispMode LineMode
		{
			get{return this.PLineMode;}
			set
			{
				this.PLineMode = value;
				// Any mode other than LINE_FIRST or LINE_SECOND gets 32-pixel rows. DispLine is
				// not recalculated, so a caller that changes the mode must also set DispLine to
				// fit.
				if(this.PLineMode == DispMode.LINE_FIRST || this.PLineMode == DispMode.LINE_SECOND)
				{
					this.LineHeight =  MnList.LINE_HEIGHT;
				}
				else
				{
					this.LineHeight = 32;
				}
				this.Invalidate();
			}
		}
		/// <summary>
		/// 表示されている行の数
		/// </summary>
		public int DispLine
		{
			get{return this.PDispLine;}
			set{this.PDispLine = value;}
		}
		/// <summary>
		/// 現在表示している先頭行番号
		/// </summary>
		public int TopLine
		{
			get{return this.PTopLine;}
			set{this.PTopLine = value;}
		}
		/// <summary>
		/// 表示されているリストの一番下の行の番号
		/// </summary>
		public int DispLastLine
		{
			get
			{
				// Last visible line number; TopLine 1 and DispLine 10 give 10. It can exceed
				// AllLine when the list is shorter than the window.
				return this.TopLine + this.DispLine - 1;
			}
		}

	}
	#endregion //#mnList!



	#region ~@ MnCheckBox@ ~
	/// <summary>
	///CheckBox が複数並んでいて単数だけしか選択できないということはよくあっ
	///て, ドキュメントにも,「MnBmpChkBtn チェックボタンはグループで扱うこと
	///を前提としており、」と書かれている。
	///(ex. - 卵焼き好みレイヤー
	///       「かたいの」「とろとろ」「甘いの」「しょっぱいの」
	///     - マイクの３つのモードレイヤー)
	///
	///従来のチェックボックス(MnControl.Library dll 内)は、Container にするべ
	///く、継承を変更していた。(screenUtility.cs 内)
	///此度、コントローラーとして実装してみる。
	/// </summary>
	public class MnCheckBox : System.Windows.Forms.Control
	{
		#region fields.
		MnCheckCollection cBtnArray = new MnCheckCollection();
		#endregion //fields.

		#region using EventHandler.
		public event EventHandler CBChangeStatusEvent;
		#endregion //using EventHandler.

		#region initialize.
		public MnCheckBox()
		{
			// The container itself is skipped by Tab navigation.
			TabStop = false;
		}
		#endregion //initialize.

		#region methods.
		/// <summary>
		/// Sets every registered button Off. Each one that was On raises its MnChangeStatusEvent
		/// and repaints, while buttons already Off raise nothing.
		/// </summary>
		public void CheckReset()
		{
			foreach( MnOnOffButton cBtn in cBtnArray )
			{
				cBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}
		}

		/// <summary>
		/// Makes the button a child control and routes its MnButtonStartEvent to
		/// CBChangeStatusEvent. It returns the button's position in the collection, which is the
		/// index the indexer uses.
		/// </summary>
		public int CBtnAdd(MnOnOffButton button)
		{
			Controls.Add(button);
			button.MnButtonStartEvent += new EventHandler(checkBoxClickMethod);
			return cBtnArray.Add(button);
		}

		/// <summary>
		/// Does nothing for a button that is not a child of this control.
		/// </summary>
		public void CBtnRemove(MnOnOffButton button)
		{
			if(Controls.Contains(button))
			{
				Controls.Remove(button);
				cBtnArray.Remove(button);
			}
		}

		/// <summary>
		/// Returns the buttons that are On, in the order they were added. When none are On it
		/// returns null rather than an empty array, so callers must check for null.
		/// </summary>
		public MnOnOffButton[] GetCheckedBtn()
		{
			MnCheckCollection checkBtnArray = new MnCheckCollection();
			foreach(MnOnOffButton cBtn in cBtnArray)
			{
				if(cBtn.CheckStatus == MnOnOffButton.BtnStatus.On)
				{
					checkBtnArray.Add(cBtn);
				}
			}

			if(checkBtnArray.Count==0)
			{
				return null;
			}
			else
			{
				MnOnOffButton[] btnArray =new MnOnOffButton[checkBtnArray.Count];

				for(int i=0;i<checkBtnArray.Count;i++)
				{
					btnArray[i] = checkBtnArray[i];
				}

				return btnArray;
			}
		}
		#endregion //methods.

		#region virtual methods.
		protected override void OnPaint( System.Windows.Forms.PaintEventArgs pe )
		{
			base.OnPaint (pe);
		}
		#endregion //virtual methods.

		#region event handler.
		protected void OnCBChangeStatusEvent(System.EventArgs e)
		{
			if (CBChangeStatusEvent != null)
				this.CBChangeStatusEvent(this, e);
		}

		/// <summary>
		/// MnOnOffButton raises MnButtonStartEvent before it toggles its CheckStatus, so when
		/// CBChangeStatusEvent fires the clicked button still holds its old status.
		/// </summary>
		private void checkBoxClickMethod(object sender, System.EventArgs e)
		{
			OnCBChangeStatusEvent(new System.EventArgs());
		}
		#endregion //event handler.

		#region get/set accessor.
		/// <summary>
		/// The setter replaces only the collection entry; the Controls list and the event wiring
		/// are left as they were.
		/// </summary>
		public MnOnOffButton this[int index]
		{
			 get{return cBtnArray[index] ;}
			 set{cBtnArray[index] = value;}
		}
		#endregion //get/set accessor

	}
	#endregion //$MnCheckBox$

	#region ~ MnCheckCollection ~
	/// <summary>
	/// Typed wrapper over CollectionBase, so entries come back as MnOnOffButton without casts at
	/// the call sites.
	/// </summary>
	internal class MnCheckCollection : CollectionBase
	{
		#region methods.
		public int Add(MnOnOffButton button)
		{
			return List.Add (button);
		}

		public void Remove(MnOnOffButton button)
		{
			List.Remove (button);
		}
		#endregion //methods.

		#region get/set accessor.
		public MnOnOffButton this[int index] 
		{
			get {return (MnOnOffButton)List[index];}
			set {List[index] = value ;}
		}
		#endregion //get/set accessor.
	}
	#endregion //MnCheckCollection

}
