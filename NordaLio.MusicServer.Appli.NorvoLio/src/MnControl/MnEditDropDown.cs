/*
 * Builds a composite drop-down editor from a custom text box, a drop-down button and a hidden
 * ComboBox whose list holds the choices. The button or the Down key raises MenuExpand and then
 * opens the list. Committing a choice by mouse or by Enter raises MenuSelect with the item's text
 * and index. While the list is open the text box is read-only; closing the list, leaving the
 * control, or clicking or entering the text box clears that. Enter with the list closed, or a
 * button press after the text changed, raises EditEnterEvent, and most appearance properties
 * forward to the child controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnEditDropDownクラスの概要の説明です。
	/// </summary>
	public class MnEditDropDown : System.Windows.Forms.Control
	{
		/// <summary>
		/// Carries the chosen item's text and its index in the combo list to MenuSelect handlers.
		/// </summary>
		public class MenuSelectEventArgs : EventArgs
		{
			private int menuNumber;
			private string menuName;
			public MenuSelectEventArgs(string name,int number)
			{
				MenuName = name;
				MenuNumber = number;
			}
			public string MenuName
			{
				get
				{
					return menuName;
				}
				set
				{
					menuName = value;
				}
			}
			public int MenuNumber
			{
				get
				{
					return menuNumber;
				}
				set
				{
					menuNumber = value;
				}
			}
		}
		/// <summary>
		/// Has no data; MenuExpand only signals that the list is about to open.
		/// </summary>
		public class MenuExpandEventArgs : EventArgs
		{
            public MenuExpandEventArgs()
            {
                
            }
		}
		public delegate void MenuSelectEventHandler(object sender,MenuSelectEventArgs e);
		public delegate void MenuExpandEventHandler(object sender, MenuExpandEventArgs e);
		/// <summary>
		/// Raised from the combo's SelectedIndexChanged, so it also fires for each Up/Down step,
		/// before any choice is committed.
		/// </summary>
		public event EventHandler MnSelectedIndexChanged;
		public MnButton baseMnButtonDown;
		public MnTextBox baseMnTextBox;
		public ComboBox baseComboBox;
		private System.Drawing.Image		PBackImageParts;		
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnImageLine		BackImageLine;
		/// <summary>
		/// Text box text captured when focus enters the text box; a button press compares against
		/// it to detect an edit.
		/// </summary>
		private string						beforeStr;
		/// <summary>
		/// Backing value for ComboSize, 0 wide and 10 high by default; read only by ComboRePaint
		/// and the BackImageParts setter.
		/// </summary>
		private Size						PComboSize = new Size(0,10);

		/// <summary>
		/// MnEditDropDown のコンストラクタです。
		/// </summary>
		public MnEditDropDown()
		{
			Name = "MnEditDropDown";
			baseComboBox = new ComboBox();
			// Kept invisible and zero-width; it is used for its item list and drop-down state.
			baseComboBox.Visible = false;
			baseComboBox.Location = new Point(0,0);
			baseComboBox.Size     = new Size(0,10);
			baseComboBox.BackColor = System.Drawing.Color.White;
			baseComboBox.ForeColor = System.Drawing.Color.FromArgb(60,68,82);
			Controls.Add(baseComboBox);
			// SelectedIndexChanged follows every index change, including those made from code,
			// while SelectionChangeCommitted signals a choice the user commits from the list.
			baseComboBox.SelectedIndexChanged += new EventHandler(baseComboBox_OnSelectedIndexChanged);
			baseComboBox.SelectionChangeCommitted += new EventHandler(baseComboBox_SelectionChangeCommitted);
			// ボタンビットマップ楽団の作成
			baseMnButtonDown = new MnButton();
			Controls.Add(baseMnButtonDown);
            baseMnButtonDown.MnButtonStartEvent += new EventHandler(baseMnButtonDown_OnClick);

			// テキストボックスビットマップ楽団の作成
			baseMnTextBox = new MnTextBox();
			baseMnTextBox.Location = new Point(0,0);
			baseMnTextBox.BaseTextBoxLocation = new Point(0,0);
			Controls.Add(baseMnTextBox);
			baseMnTextBox.MnTextChangedEvent += new EventHandler(baseMnTextBox_MnTextChangedEvent);
			baseMnTextBox.baseTextBox.Click   += new EventHandler(baseTextBox_Click);
			baseMnTextBox.Enter   += new EventHandler(baseMnTextBox_Enter);

			// Of these children, only the inner text box has a tab stop, so tabbing lands directly
			// in the editable field.
			baseMnButtonDown.TabStop = false;
			baseMnTextBox.baseTabStop = true;
			baseMnTextBox.TabStop = false;

			this.TabStop = false;
			baseComboBox.TabStop = false;

			// These setters forward to baseMnTextBox, so they must run after it is created;
			// ReadOnly and TextAlign would throw on a null text box.
			this.Font           =  new System.Drawing.Font("MS UI Gothic", 13, System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.ForeColor		= System.Drawing.Color.FromArgb(255,255,255);
			this.TextBoxBackColor = System.Drawing.Color.White;
			this.ReadOnly		= false;
			this.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.Enabled		= true;
			this.Leave += new EventHandler(MnEditDropDown_Leave);
		}
		/// <summary>
		/// Measures every string in a 14-pixel Arial font and keeps the widest. With a background
		/// image, the combo is widened to at least the control width but the measured width is
		/// returned. Without one, the button width is the floor for both the combo and the result.
		/// Example: widest 80, control 120, image set gives a combo of 120 and returns 80; with no
		/// image and a 20-pixel button it gives 80 and returns 80. An empty array returns 100 and
		/// leaves the combo size untouched.
		/// </summary>
		public int CalcComboSize(string [] ComboStr)
		{
			System.Drawing.FontFamily F_Arial = new System.Drawing.FontFamily("Arial");
			System.Drawing.Font ComboFont =new System.Drawing.Font(F_Arial,14,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Pixel);
			int LoopComboN;
			SizeF ComboSize; 

			if(ComboStr.Length ==0)
				return 100;

			ComboSize		 = new SizeF();

			// Reading Handle creates the window handle if it does not exist yet, so this works
			// before the control is shown.
			Graphics PgGraph = Graphics.FromHwnd(Handle);
			// Each string is measured inside a 500-pixel-wide layout area as high as the control.
			ComboSize = PgGraph.MeasureString(ComboStr[0],ComboFont,new SizeF(500,this.Height));
			
			LoopComboN		= ComboStr.Length;
			float MaxW		= ComboSize.Width;
			for(int i=1;i<LoopComboN;i++)
			{
				ComboSize = PgGraph.MeasureString(ComboStr[i],ComboFont,new SizeF(500,this.Height));
				if(MaxW < ComboSize.Width)
					MaxW		= ComboSize.Width;
			}
			PgGraph.Dispose();
			if(BackImageParts != null)
			{
				if((int)MaxW < this.Width)
				{
					baseComboBox.Size = new Size(this.Width,baseComboBox.Height);
					return (int)MaxW;
				}
				else
				{
					baseComboBox.Size = new Size((int)MaxW,baseComboBox.Height);
					return (int)MaxW;
				}
			}
			else
			{
				if((int)MaxW < this.baseMnButtonDown.Width)
				{
					baseComboBox.Size = new Size(this.baseMnButtonDown.Width,baseComboBox.Height);
					return this.baseMnButtonDown.Width;
				}
				else
				{
					baseComboBox.Size = new Size((int)MaxW,baseComboBox.Height);
					return (int)MaxW;
				}
			}
		}
		/// <summary>
		/// 再描画
		/// </summary>
		public void ComboRePaint()
		{
			// Only resets the combo's bounds to origin and ComboSize; it does not invalidate or
			// draw anything.
			baseComboBox.Location = new Point(0,0);
			baseComboBox.Size     = new Size(this.ComboSize.Width,this.ComboSize.Height);
		}
		/// <summary>
		/// Paint時に呼び出される
		/// </summary>
		/// <param name="pe">ペイントイベント</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// フォーカス線を書く
			if(this.Focused)
			{
				// A 1-pixel red rectangle along the control's edge marks focus; the fifth point
				// returns to the start to close the outline.
				Pen      LinePen = new Pen(Color.Red, 1);
				Point[]	 DrawLines;
				Point[]  Points = new Point[5];
				Points[0]		= new Point(0,0);
				Points[1]		= new Point(0,this.Height-1);
				Points[2]		= new Point(this.Width-1,this.Height-1);
				Points[3]		= new Point(this.Width-1,0);
				Points[4]		= new Point(0,0);
				DrawLines		= Points;
				pe.Graphics.DrawLines(LinePen,DrawLines);

			}
			// Present only after BackImageParts has been set.
			if(BackImageLine != null)
			{
                BackImageLine.LinePaint(pe);
			}
			
			base.OnPaint(pe);
		}
		/// <summary>
		/// プロセスキーに対しての処理
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns></returns>
		protected override bool IsInputKey(Keys key)				// Parent
		{
			// Claiming Up and Down as input keys keeps them from moving focus, so they reach
			// OnKeyDown for list navigation.
			switch(key)
			{
				case Keys.Up:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey(key);
			}
		}
		/// <summary>
		/// PreKey処理
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// ProcessKeyEventArgs raises this control's own key events for key messages sent to a
			// child such as the inner text box, which is how OnKeyDown and OnKeyUp see typed keys;
			// base processing then lets the child handle them too.
			ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview(ref m);
		}
		/// <summary>
		/// キーダウンイベント
		/// </summary>
		/// <param name="key">キー種類</param>
		protected override void OnKeyDown(KeyEventArgs key)
		{
			switch(key.KeyCode)
			{
				case Keys.Up:
					// Index 0 or -1 gives a sum of 1 or less, so Up stops at the first item; from
					// index 2 it moves to 1.
					if (baseComboBox.SelectedIndex+1 <= 1)
					{
						break;
					}
					else
						baseComboBox.SelectedIndex -= 1;
					break;
				case Keys.Down:
					// The first Down both opens the list and, below, advances the selection by
					// one.
					if (baseComboBox != null && !baseComboBox.DroppedDown)	// 押された時にドロップダウンしてないなら
					{
                        // ドロップダウンする前のイベントを呼び出す
                        OnMenuExpand(new MenuExpandEventArgs());
	
						baseComboBox.DroppedDown = true;
                        ReadOnly = true;
					}


					// Stops at the last item: with 3 items and index 2, 3 >= 3 breaks; with no
					// items, index -1 gives 0 >= 0 and also breaks.
					if (baseComboBox.SelectedIndex+1 >= baseComboBox.Items.Count)
					{
						break;
					}
					else
						baseComboBox.SelectedIndex += 1;

					break;
				case Keys.Enter:
					if (baseComboBox != null)	
					{
						// With the list closed, Enter is treated as confirming typed text rather
						// than picking an item.
						if (!baseComboBox.DroppedDown)			
						{
							// テキスト入力後にエンターを押された場合に通知する
                            OnEditEnter(this,key);	
						}
						else if (baseComboBox.SelectedItem != null)
						{
							string	Str = baseComboBox.SelectedItem.ToString();
							int		Index = baseComboBox.SelectedIndex;
							baseComboBox.DroppedDown = false;
                            ReadOnly = false;
							// MenuSelect handlers run before the chosen text is written into the
							// text box, so they still see the previous text there.
							OnMenuSelect(new MenuSelectEventArgs(Str,Index));
							baseMnTextBox.Text =Str;
						}
					}
					break;
				case Keys.Right:
					break;
				default:
					break;
			}
		}
        public event EventHandler EditEnterEvent;
        /// <summary>
        /// Passes the KeyEventArgs as the event's EventArgs, so handlers can cast it to read the
        /// key; the button path passes a constructed Enter.
        /// </summary>
        protected void OnEditEnter(object sender ,KeyEventArgs key)
        {
            if (EditEnterEvent != null)
                EditEnterEvent(this, key);
        }
		/// <summary>
		/// キーが放されたさいの処理
		/// </summary>
		/// <param name="key">キー種類</param>
		protected override void OnKeyUp(KeyEventArgs key)
		{
			switch(key.KeyCode)
			{
				case Keys.Escape:		// エスケープを押されたらドロップダウン終了
					// The list closes on key release, not press, and read-only is lifted with it.
					if (baseComboBox.DroppedDown)
					{
						baseComboBox.DroppedDown = false;
                        ReadOnly = false;
					}
					break;
			}
		}
		/// <summary>
		/// コントロールからフォーカスが離れた場合の処理
		/// </summary>
		/// <param name="e">イベント</param>
		protected override void OnLeave(EventArgs e)
		{
			// Leaving always closes the list and resets the button; Invalidate repaints so the
			// focus outline is removed.
			if (baseComboBox != null)			// コンボボックス有効。
			{
				baseComboBox.DroppedDown = false;
                ReadOnly = false;
			}
			baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
			Invalidate();
			base.OnLeave (e);
		}
		/// <summary>
		/// コントロールにフォーカスが入った場合の処理
		/// </summary>
		/// <param name="e">イベント</param>
		protected override void OnEnter(EventArgs e)
		{
			// Repaints so OnPaint can draw the focus outline.
			Invalidate();
			base.OnEnter (e);
		}
		
		// 選択ボタンを押された時の処理
		protected void baseMnButtonDown_OnClick(object sender,EventArgs e)
		{
            // A text change since focus entered the text box is reported as an Enter; beforeStr is
            // not updated here, so later presses keep reporting until focus re-enters the text
            // box.
            if (beforeStr != null && beforeStr != baseMnTextBox.baseTextBox.Text)
            {
                OnEditEnter(this, new KeyEventArgs(Keys.Enter));
                baseMnTextBox.baseTextBox.SelectAll();
                ReadOnly = true;
            }
            else
            {
                // 押された
                baseMnTextBox.baseTextBox.SelectAll();
                
            }
            
			if (baseComboBox != null)			// コンボボックス有効。
			{
				if (!baseComboBox.DroppedDown)	// ドロップリストが展開してない
				{
                    // ドロップダウンする前のイベントを呼び出す
                    OnMenuExpand(new MenuExpandEventArgs());
					// MenuExpand is raised before the item count is checked, so a handler can fill
					// the list through MenuItems; with no items the list stays closed.
					if(baseComboBox.Items.Count > 0)	
					{
						baseComboBox.DroppedDown = true;
                        ReadOnly = true;
					}
				}
				else
				{
					baseComboBox.DroppedDown = false;
                    ReadOnly = false;
				}
			}
			// Moving focus here can raise the text box's Enter event, whose handler clears
			// ReadOnly and recaptures beforeStr.
			baseMnTextBox.baseTextBox.Focus();		// テキストボックスを変える
		}
		/// <summary>
		/// ボタンが放されて 通知
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void baseComboBox_OnSelectedIndexChanged(object sender,EventArgs e)
		{
			System.Diagnostics.Trace.WriteLine("Select Index:");
            
			baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;		// ボタンを戻す
            // Forwards the combo's own EventArgs, not the new index; handlers read the index from
            // the combo.
            if (baseMnTextBox.Text != null && MnSelectedIndexChanged != null)
                MnSelectedIndexChanged(this, e);
		}
		private void baseMnTextBox_MnTextChangedEvent(object sender, System.EventArgs e)
		{
			OnTextChanged(this,e);
		}
		public event EventHandler DropTextChangedEvent;
		protected void OnTextChanged(object sender, System.EventArgs e)
		{
			if(DropTextChangedEvent !=null)
				DropTextChangedEvent(this,e);
		}
		// ドロップダウンのアイテムが選択された時に発生するイベント
		public event MenuSelectEventHandler MenuSelect;
		private void OnMenuSelect(MenuSelectEventArgs e)
		{
			if(MenuSelect != null)
				MenuSelect(this,e);
		}
		private void baseComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// A commit with nothing selected just closes the list.
			if( baseComboBox.SelectedItem == null)
			{
				baseComboBox.DroppedDown = false;
				baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("Select Index:" + baseComboBox.SelectedItem.ToString());
				baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
				string	Str = baseComboBox.SelectedItem.ToString();
				// Unlike the Enter-key path, a mouse commit does not write the chosen text into
				// the text box here.
				OnMenuSelect(new MenuSelectEventArgs(baseComboBox.SelectedItem.ToString(),baseComboBox.SelectedIndex));

				baseComboBox.DroppedDown = false;
				baseMnTextBox.baseTextBox.Focus();
                ReadOnly = false;
			}
		}
		// ドロップダウンが開いた時に発生するイベント
		public event MenuExpandEventHandler MenuExpand;
		/// <summary>
		/// コンボボックスマウスダウンで呼び出し
		/// </summary>
		private void OnMenuExpand(MenuExpandEventArgs e)
		{
			// Raised by the drop-down button and by the Down key, just before the list opens.
			if(MenuExpand!=null)
				MenuExpand(this,e);
		}
		//***************************************************************
		//	プロパティ
		//***************************************************************
		/// <summary>
		/// ボタンを描く場所
		/// </summary>
		public Point DownBtnLocation
		{
			get
			{
				return baseMnButtonDown.Location;
			}
			set
			{
				baseMnButtonDown.Location = value;
			}
		}
		/// <summary>
		/// ボタンを描く場所
		/// </summary>
		public Size  DownBtnSize
		{
			get
			{
				return baseMnButtonDown.Size;
			}
			set
			{
				baseMnButtonDown.Size = value;
			}
		}
		/// <summary>
		/// ノーマル画像
		/// </summary>
		public Image ImageNormalDown
		{
			get
			{
				return baseMnButtonDown.NormalImage;
			}
			set
			{
				baseMnButtonDown.NormalImage = value;
			}
		}
		/// <summary>
		/// 押された時の画像
		/// </summary>
		public Image ImagePushDown
		{
			get
			{
				return baseMnButtonDown.PushImage;
			}
			set
			{
				baseMnButtonDown.PushImage = value;
			}
		}
		/// <summary>
		///  使用不可画像
		/// </summary>
		public Image ImageDisableDown
		{
			get
			{
				return baseMnButtonDown.DisableImage;
			}
			set
			{
				baseMnButtonDown.DisableImage = value;
			}
		}
		/// <summary>
		/// ホバー画像
		/// </summary>
		public Image ImageHoverDown
		{
			get
			{
				return baseMnButtonDown.HoverImage;
			}
			set
			{
				baseMnButtonDown.HoverImage = value;
			}
		}
		/// <summary>
		/// フォーカス画像
		/// </summary>
		public Image ImageFocusDown
		{
			get
			{
				return baseMnButtonDown.FocusImage;
			}
			set
			{
				baseMnButtonDown.FocusImage = value;
			}
		}
		public override Image BackgroundImage
		{
			get
			{
				// The whole control's background image lives on the inner text box.
				return baseMnTextBox.BackgroundImage;
			}
			set
			{
				baseMnTextBox.BackgroundImage = value;
			}
		}
		/// <summary>
		/// テキストのフォント制御
		/// </summary>
		public override Font Font
		{
			get
			{
				// Before the text box exists the font reads as null and sets are ignored.
				if(baseMnTextBox != null)
					return baseMnTextBox.Font;
				else
					return null;
			}
			set
			{
				if(baseMnTextBox != null)
					baseMnTextBox.Font = value;
			}
		}
		/// <summary>
		/// テキストの色
		/// </summary>
        public override Color ForeColor
		{
			get
			{
				// Returns an empty Color when the text box does not exist yet.
				if(baseMnTextBox != null)
					return baseMnTextBox.ForeColor;
				else
                    return new Color();
			}
			set
			{
				if(baseMnTextBox != null)
					baseMnTextBox.ForeColor = value;
			}
		}
		/// <summary>
		/// テキストボックスのサイズ
		/// </summary>
		public Size MnTextBoxSize
		{
			get
			{
				return baseMnTextBox.Size;
			}
			set
			{
				baseMnTextBox.Size = value;
			}
		}
		/// <summary>
		/// 読み取り専用
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return baseMnTextBox.ReadOnly;
			}
			set
			{
				baseMnTextBox.ReadOnly = value;
			}
		}
		/// <summary>
		/// 入力テキストの配置
		/// </summary>
		public System.Windows.Forms.HorizontalAlignment TextAlign
		{
			get
			{
				return baseMnTextBox.TextAlign;
			}
			set
			{
				baseMnTextBox.TextAlign = value;
			}
		}
		/// <summary>
		/// テキストボックスの色
		/// </summary>
		public System.Drawing.Color TextBoxBackColor
		{
			get
			{
				return baseMnTextBox.BaseTextBoxBackColor;
			}
			set
			{
				baseMnTextBox.BaseTextBoxBackColor = value;
			}
		}
		/// <summary>
		/// テキストボックスを描く場所
		/// </summary>
		public Point TextBoxLocation
		{
			get
			{
				// The getter reads the inner BaseTextBoxLocation while the setter moves the whole
				// MnTextBox, so the two refer to different positions.
				return baseMnTextBox.BaseTextBoxLocation;
			}
			set
			{	
				baseMnTextBox.Location = value;
			}
		}
		/// <summary>
		/// テキストボックスのサイズ
		/// </summary>
		public Size TextBoxSize
		{
			get
			{
				return baseMnTextBox.BaseTextBoxSize;
			}
			set
			{
				// Sets both the inner box size and the outer MnTextBox size so they stay equal.
				baseMnTextBox.BaseTextBoxSize = value;
				baseMnTextBox.Size = value;
			}
		}
		
		/// <summary>
		/// 背景画像	
		/// </summary>
		public System.Drawing.Image BackImageParts
		{
			get
			{
				return PBackImageParts;
			}
			set
			{
				// The image is split into three horizontal parts of (Width-2)/3 each, e.g. a
				// 302-pixel image gives 100-pixel parts, drawn over the control's bounds at this
				// moment, so set it after sizing the control; a null image throws here.
				PBackImageParts	= value;
				Rectangle TagetRect = new Rectangle(0,0,Width,Height);
				BackImageLine = new MnImageLine(PBackImageParts,new Size((PBackImageParts.Width-2)/3,PBackImageParts.Height),TagetRect,NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnImageLine.DrawDirection.Horizon);
				// Widens the combo to the control width when it is narrower, taking height from
				// ComboSize.
				if(TagetRect.Width > baseComboBox.Width)
					baseComboBox.Size = new Size(TagetRect.Width,this.ComboSize.Height);
			}
		}
		/// <summary>
		/// コンボのサイズ
		/// </summary>
		public Size ComboSize
		{
			get
			{
				return PComboSize;
			}
			set
			{
				PComboSize = value;
			}
		}
		/// <summary>
		/// コンボボックスのアイテムを設定
		/// </summary>
		public string[] MenuItems
		{
			set
			{
				// Appends to any existing items rather than replacing them.
				for (int i = 0;i<value.Length;i++)
				{
					baseComboBox.Items.Add(value[i].ToString());
				}

                // Sizes the combo from this batch only, not from items added earlier.
                CalcComboSize(value);

			}
		}

		private void MnEditDropDown_Leave(object sender, System.EventArgs e)
		{
			this.ReadOnly = false;
		}

		private void baseTextBox_Click(object sender, System.EventArgs e)
		{
			this.ReadOnly = false;
			baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
		}

		private void baseMnTextBox_Enter(object sender, System.EventArgs e)
		{
			this.ReadOnly = false;
            // Baseline for the edit check in baseMnButtonDown_OnClick.
            beforeStr = baseMnTextBox.baseTextBox.Text;

		}
	}
}
