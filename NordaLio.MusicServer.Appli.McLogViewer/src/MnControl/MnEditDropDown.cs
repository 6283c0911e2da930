// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnEditDropDown.cs (namespace renamed to McLogViewer).
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib;//Mn

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// Composite control: a ComboBox holds the item list and opens as the dropdown, an MnButton
	/// opens it, and an MnTextBox shows and edits the text. Most appearance properties forward to
	/// the text box or the button. While the list is open the text box is made read-only, and each
	/// path that closes it (Enter, Escape, leaving, committing a pick) clears read-only again.
	/// </summary>
	public class MnEditDropDown : Control
	{
		//イベント処理(MenuSelect)用宣言/////////////////////////////////////
		#region イベント
		public delegate void MenuSelectEventHandler(object sender, MenuSelectEventArgs e);
		/// <summary>
		/// Raised from the combo's SelectedIndexChanged, so it also fires when the arrow keys in
		/// OnKeyDown change the index, not only on a mouse pick.
		/// </summary>
		public event EventHandler MnSelectedIndexChanged;
		
		/// <summary>
		/// Carries the text and index of a committed item; built by the Enter branch of OnKeyDown
		/// and by baseComboBox_SelectionChangeCommitted.
		/// </summary>
		public class MenuSelectEventArgs : EventArgs{
			public MenuSelectEventArgs(string name, int number){
				this.MenuName = name;
				this.MenuNumber = number;
			}
			private int menuNumber;
			private string menuName;
			public string MenuName{
				get{
					return menuName;
				}
				set{
					menuName = value;
				}
			}
			public int MenuNumber{
				get{
					return menuNumber;
				}
				set{
					menuNumber = value;
				}
			}
		}
		
		public delegate void MenuExpandEventHandler(object sender, MenuExpandEventArgs e);

		/// <summary>
		/// Has no data; MenuExpand only signals that the list is about to be opened.
		/// </summary>
		public class MenuExpandEventArgs : EventArgs{
			public MenuExpandEventArgs(){
			}
		}

		#endregion
		////////////////////////////////////////////////////////////////////

		#region 内容
		//ボタン
		public MnButton baseMnButtonDown;

		//テキストボックス
		public MnTextBox baseMnTextBox;

		//コンボボックス
		public ComboBox baseComboBox;

		//外枠追加
		private Image PBackImageParts;
		/// <summary>
		/// Built by the BackImageParts setter and painted by OnPaint as a horizontal frame; it
		/// stays null, and no frame is drawn, until that setter runs.
		/// </summary>
		private MnImageLine BackImageLine;

		#endregion

		public MnEditDropDown()
		{
			this.Name = "MnEditDropDown";

			//コンボボックスの設定
			this.baseComboBox = new ComboBox();
			// The combo is never shown; the code only opens and closes its list through
			// DroppedDown. Its width starts at 0 and is set later by CalcComboSize, BackImageParts
			// or ComboRePaint.
			this.baseComboBox.Visible = false;
			this.baseComboBox.Location = new Point(0,0);
			this.baseComboBox.Size = new Size(0,10);
			this.baseComboBox.BackColor = Color.FromArgb(198, 207, 221);
			this.baseComboBox.ForeColor = Color.FromArgb(60, 68, 82);
			this.Controls.Add(this.baseComboBox);
			// SelectedIndexChanged only re-raises MnSelectedIndexChanged; SelectionChangeCommitted
			// is the path that writes the picked text into the box and raises MenuSelect.
			this.baseComboBox.SelectedIndexChanged += new EventHandler(this.baseComboBox_OnSelectedIndexChanged);
			this.baseComboBox.SelectionChangeCommitted += new EventHandler(this.baseComboBox_SelectionChangeCommitted);

			//リストボックスボタンの設定
			this.baseMnButtonDown = new MnButton();
			this.Controls.Add(this.baseMnButtonDown);
			// The list opens on the button's MnButtonEndEvent rather than on Click.
			this.baseMnButtonDown.MnButtonEndEvent += new EventHandler(this.baseMnButtonDown_OnClick);

			//テキストボックス
			this.baseMnTextBox = new MnTextBox();
			this.baseMnTextBox.Location = new Point(0,0);
			this.baseMnTextBox.BaseTextBoxLocation = new Point(0, 0);
			this.Controls.Add(this.baseMnTextBox);

			//基底コンポーネントのTabStopは無効
			this.baseMnButtonDown.TabStop = false;

			//基底コンポーネントのTabStopは有効
			this.baseMnTextBox.baseTabStop = true;

			//基底コンポーネントのTabStopは無効
			this.baseMnTextBox.TabStop = false;

			// Neither this container, the button nor the combo takes a tab stop; only the inner
			// text box, through baseTabStop, does.
			this.TabStop = false;
			this.baseComboBox.TabStop = false;
			// Edits in the inner box come out of this control as DropTextChangedEvent, with this
			// control as sender.
			this.baseMnTextBox.MnTextChangedEvent += new EventHandler(this.baseMnTextBox_MnTextChangedEvent);

			// The Font and ForeColor setters forward to baseMnTextBox, which exists by now, so
			// these defaults land on the text box. Their null checks cover any call made before it
			// is assigned.
			this.Font = new System.Drawing.Font("MS UI Gothic", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
			this.ForeColor = Color.FromArgb(255, 255, 255);
			this.TextBoxBackColor = Color.White;
			this.ReadOnly = false;
			this.TextAlign = HorizontalAlignment.Left;
			this.Enabled = true;
		}

		//ドロップダウンボタンの位置
		public Point DownBtnLocation
		{
			get{
				return this.baseMnButtonDown.Location;
			}
			set{
				this.baseMnButtonDown.Location = value;
			}
		}
		//ドロップダウンボタンのサイズ
		public Size DownBtnSize
		{
			get{
				return this.baseMnButtonDown.Size;
			}
			set{
				this.baseMnButtonDown.Size = value;
			}
		}
		public Image ImageNormalDown{
			get{
				return this.baseMnButtonDown.NormalImage;
			}
			set{
				this.baseMnButtonDown.NormalImage = value;
			}
		}

		public Image ImagePushDown{
			get{
				return this.baseMnButtonDown.PushImage;
			}
			set{
				this.baseMnButtonDown.PushImage = value;
			}
		}

		public Image ImageDisableDown{
			get{
				return this.baseMnButtonDown.DisableImage;
			}
			set{
				this.baseMnButtonDown.DisableImage = value;
			}
		}
		public Image ImageHoverDown{
			get{
				return this.baseMnButtonDown.HoverImage;
			}
			set{
				this.baseMnButtonDown.HoverImage = value;
			}
		}
		
		public Image ImageFocusDown{
			get{
				return this.baseMnButtonDown.FocusImage;
			}
			set{
				this.baseMnButtonDown.FocusImage = value;
			}
		}

		//背景画像コントロールのプロパティ
		public override Image BackgroundImage
		{
			get
			{
				// The image goes to the text box, not to this control's own surface.
				return (this.baseMnTextBox.BackgroundImage);
			}
			set
			{
				this.baseMnTextBox.BackgroundImage = value;
			}
		}
		//フォントのプロパティ
		public override Font Font
		{
			get
			{
				if (this.baseMnTextBox != null)
				{
					return (this.baseMnTextBox.Font);
				}
				else
				{
					return (null);
				}
			}
			set
			{
				if (this.baseMnTextBox != null)
				{
					this.baseMnTextBox.Font = value;
				}
			}
		}

		//文字の色のプロパティ
		public override Color ForeColor
		{
			get
			{
				if (this.baseMnTextBox != null)
				{
					return (this.baseMnTextBox.ForeColor);
				}
				else
				{
					return (Color.Empty);
				}
			}
			set
			{
				if (this.baseMnTextBox != null)
				{
					this.baseMnTextBox.ForeColor = value;
				}
			}
		}

		//テキストボックスのプロパティ

		//テキストボックスサイズ
		public Size MnTextBoxSize
		{
			get{
				return this.baseMnTextBox.Size;
			}
			set{
				this.baseMnTextBox.Size = value;
			}
		}
		//リードオンリー
		public bool ReadOnly
		{
			get{
				return this.baseMnTextBox.ReadOnly;
			}
			set{
				this.baseMnTextBox.ReadOnly = value;
			}
		}
		//テキスト揃え方向
		public HorizontalAlignment TextAlign
		{
			get{
				return this.baseMnTextBox.TextAlign;
			}
			set{
				this.baseMnTextBox.TextAlign = value;
			}
		}
		//テキストボックスの背景色
		public Color TextBoxBackColor
		{
			get{
				return this.baseMnTextBox.BaseTextBoxBackColor;
			}
			set{
				this.baseMnTextBox.BaseTextBoxBackColor = value;
			}
		}
		//テキストボックス座標
		public Point TextBoxLocation
		{
			// Getter and setter touch different MnTextBox members: reading returns
			// BaseTextBoxLocation, while writing moves the MnTextBox control itself.
			get{
				return this.baseMnTextBox.BaseTextBoxLocation;
			}
			set{
				this.baseMnTextBox.Location = value;
			}
		}
		
		//テキストボックスサイズ
		public Size TextBoxSize
		{
			get{
				return this.baseMnTextBox.BaseTextBoxSize;
			}
			set{
				// Gives the inner box and the MnTextBox control the same size.
				this.baseMnTextBox.BaseTextBoxSize = value;
				this.baseMnTextBox.Size = value;
			}
		}
		public Image BackImageParts{
			get{
				return this.PBackImageParts;
			}
			set{
				this.PBackImageParts = value;
				// The frame covers the control's Width and Height at the moment the image is set;
				// a later resize does not rebuild it.
				Rectangle imagerectangle = new Rectangle(0, 0, Width, Height);
				// The image width is split into three equal slices after 2 pixels are taken off;
				// e.g. a 32-pixel-wide image gives (32-2)/3 = 10-pixel slices.
				this.BackImageLine = new MnImageLine(this.PBackImageParts, new Size((this.PBackImageParts.Width - 2) / 3, this.PBackImageParts.Height), imagerectangle, MnImageLine.DrawDirection.Horizon);
				// Only widens the combo, to the full control width with ComboSize's height; a
				// combo that is already wider keeps its size.
				if(imagerectangle.Width > this.baseComboBox.Width){
					this.baseComboBox.Size = new Size(imagerectangle.Width, ComboSize.Height);
				}
			}
		}

		/// <summary>
		/// Matches the combo's initial size from the constructor. Setting ComboSize alone does not
		/// resize anything; ComboRePaint applies it.
		/// </summary>
		private Size PComboSize = new Size(0, 10);
		public Size ComboSize{
			get{
				return this.PComboSize;
			}
			set{
				this.PComboSize = value;
			}
		}

		/// <summary>
		/// Measures each string in 14-pixel Arial within a 500-wide layout box and takes the
		/// widest. It then sizes the combo and returns a width. An empty array returns 100 without
		/// touching the combo.
		/// </summary>
		public int CalcComboSize(string[] ComboStr){
			FontFamily fn = new FontFamily("Arial");
			// 描画用フォントの設定
			Font fo = new Font(fn, ((float)(14)), FontStyle.Regular, GraphicsUnit.Pixel);
			if(ComboStr.Length == 0){
				return 100;
			}
			// 文字列を描画するに当たって必要なフレームの大きさを計測します。
			SizeF size;
			// Reading Handle creates the window handle if it does not exist yet.
			Graphics g = Graphics.FromHwnd(Handle);
			size = g.MeasureString(ComboStr[0], fo, new SizeF(500, Height));
			int strlength = ComboStr.Length;
			float maxwidth = size.Width;
			for(int i = 1; i < strlength; i++){
				// 文字列を描画するに当たって必要なフレームの大きさを計測します。
				size = g.MeasureString(ComboStr[i], fo, new SizeF(500, Height));
				if(maxwidth < size.Width){
					maxwidth = size.Width;
				}
			}
			g.Dispose();
			// With a frame image the combo spans the whole control, but the measured text width is
			// still what is returned.
			if(this.BackImageParts != null){
				this.baseComboBox.Size = new Size(Width, this.baseComboBox.Height);
				return (int)maxwidth;
			}else{
				// Without a frame the width is never less than the dropdown button: with a
				// 60-pixel button, a widest string of 40 gives 60 and one of 120 gives 120.
				if((int)maxwidth < this.baseMnButtonDown.Width){
					this.baseComboBox.Size = new Size(this.baseMnButtonDown.Width, this.baseComboBox.Height);
					return this.baseMnButtonDown.Width;
				}
				this.baseComboBox.Size = new Size((int)maxwidth, this.baseComboBox.Height);
				return (int)maxwidth;
			}
		}
		/// <summary>
		/// Puts the combo back at the origin with the stored ComboSize.
		/// </summary>
		public void ComboRePaint(){
			this.baseComboBox.Location = new Point(0, 0);
			this.baseComboBox.Size = new Size(ComboSize.Width, ComboSize.Height);
		}
		
		//描画処理
		protected override void OnPaint(PaintEventArgs pe)
		{
			//フォーカスの画像
			if(Focused){
				// Red 1-pixel outline along the inner edge while focused. It is drawn first, so
				// the frame image painted next covers it where they overlap.
				Pen drawpen = new Pen(Color.Red, 1);
				Point[] points ={
									new Point(0,0),
									new Point(0,this.Height - 1),
									new Point(Width - 1, this.Height - 1),
									new Point(Width - 1, 0),
									new Point(0,0)
								};
				pe.Graphics.DrawLines(drawpen, points);
			}//外枠
			if(this.BackImageLine != null){
				this.BackImageLine.LinePaint(pe);
			}
			base.OnPaint(pe);
		}
		
		//キー入力可能範囲のオーバーライド
		protected override bool IsInputKey(Keys key)
		{
			// Up and Down count as input keys, so they reach OnKeyDown instead of moving focus.
			switch(key)
			{
				case Keys.Up:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey(key);
			}
		}
		
		//キー入力プレビューのオーバーライド
		protected override bool ProcessKeyPreview(ref Message m)
		{
			//キー入力処理
			ProcessKeyEventArgs(ref m);
			// ProcessKeyEventArgs raises this control's key handlers for messages aimed at its
			// children, so keys typed in the inner text box reach OnKeyDown here.
			return base.ProcessKeyPreview(ref m);
		}

		//////////////////////////////////////////////////////////////////////////
		//OnKeyDown
		//
		//処理内容：
		//     各キーに対する、キーダウン時の処理を行う。
		//
		//////////////////////////////////////////////////////////////////////////
		protected override void OnKeyDown(KeyEventArgs key)
		{
			switch(key.KeyCode)
			{
				case Keys.Up://上矢印（Up）の処理
					// 1 >= index+1 holds for index 0 and for -1 (no selection), so Up never goes
					// before the first item and selects nothing when nothing is selected.
					if(1 >= (this.baseComboBox.SelectedIndex + 1)){
						break;
					}
					this.baseComboBox.SelectedIndex = this.baseComboBox.SelectedIndex - 1;
					break;
				case Keys.Down://下矢印（Down）の処理
					// Down first opens a closed list, raising MenuExpand and locking the text. It
					// then steps the selection: from -1 it selects item 0.
					if(this.baseComboBox != null){
						if(this.baseComboBox.DroppedDown == false){
							OnMenuExpand(new MenuExpandEventArgs());
							this.baseComboBox.DroppedDown = true;
							//テキストボックスをロック
							this.ReadOnly = true;
						}
					}
					// Stops at the last item: with 3 items and index 2, 2+1 >= 3 breaks.
					if(this.baseComboBox.SelectedIndex + 1 >= this.baseComboBox.Items.Count){
						break;
					}
					this.baseComboBox.SelectedIndex = this.baseComboBox.SelectedIndex + 1;
					break;
				case Keys.Enter://エンターの処理
					if(this.baseComboBox != null){
						if(this.baseComboBox.DroppedDown == true){
							string comboselect = this.baseComboBox.SelectedItem.ToString();
							int number = this.baseComboBox.SelectedIndex;
							// Closes the list and unlocks before raising MenuSelect, and writes
							// the text only after it, so handlers still see the old text in the
							// box.
							this.baseComboBox.DroppedDown = false;
							//テキストボックスのロック解除
							this.ReadOnly = false;
							OnMenuSelect(new MenuSelectEventArgs(comboselect, number));
							this.baseMnTextBox.Text = comboselect;
						}else{
							// With the list closed, Enter goes out as EditEnterEvent, with the
							// KeyEventArgs passed as its EventArgs.
							OnEditEnter(this, key);
						}
					}
					break;
				case Keys.Right://右矢印の処理
					break;
			}
		}

		//////////////////////////////////////////////////////////////////////////
		//OnEditEnter
		//
		//処理内容：
		//     リターンイベント本体処理
		//
		//////////////////////////////////////////////////////////////////////////
		public event EventHandler EditEnterEvent;
		protected void OnEditEnter(object sender, KeyEventArgs key)
		{
			if(EditEnterEvent != null)
			{
				// The sender argument is ignored; handlers always receive this control.
				EditEnterEvent(this, key);
			}
		}

		//////////////////////////////////////////////////////////////////////////
		//OnKeyUp
		//
		//処理内容：
		//     各キーに対する、キーアップ時の処理を行う。
		//
		//////////////////////////////////////////////////////////////////////////
		protected override void OnKeyUp(KeyEventArgs key)
		{
			switch(key.KeyCode)
			{
				// Escape acts on key release; it closes the list without selecting anything and
				// unlocks the text.
				case Keys.Escape:
					if (this.baseComboBox.DroppedDown == true)
					{
						this.baseComboBox.DroppedDown = false;
						//テキストボックスのロック解除
						this.ReadOnly = false;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// フォーカス喪失時の処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			// Leaving always closes the list and unlocks. Invalidate lets OnPaint redraw without
			// the focus outline.
			if (this.baseComboBox != null)
			{
				//ドロップダウンしていたら閉じる
				this.baseComboBox.DroppedDown = false;
				//テキストボックスのロック解除
				this.ReadOnly = false;
			}
			Invalidate();			// 再描画
			base.OnLeave(e);
		}

		protected  override void OnEnter(EventArgs e)
		{
			// Repaints so OnPaint checks Focused again for the outline.
			Invalidate();			// 再描画
			base.OnEnter(e);
		}

		//ドロップダウンボタンが押されたらコンボボックスを表示する
		protected void baseMnButtonDown_OnClick(object sender, EventArgs e)
		{
			if (this.baseComboBox != null)
			{
				// MenuExpand is raised before the list opens. Focus then moves to the inner text
				// box, so later keys arrive through ProcessKeyPreview.
				OnMenuExpand(new MenuExpandEventArgs());
				//ドロップダウンを開く
				this.baseComboBox.DroppedDown = true;
				//テキストボックスをロック
				this.ReadOnly = true;
			}
			this.baseMnTextBox.baseTextBox.Focus();
		}

		//コンボボックスのセレクトインデックスが変更されたらイベントを通知
		protected void baseComboBox_OnSelectedIndexChanged(object sender, EventArgs e)
		{
			Trace.WriteLine("Select Index:");
			// Any index change, keyboard or mouse, puts the button back to its Normal state.
			this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
			if (this.baseMnTextBox.Text != null){
				//
				// SelectedIndexChangedイベントを発生させる
				//
				if(MnSelectedIndexChanged != null)
				{
					MnSelectedIndexChanged(this, e);
				}
			}
		}

		private void baseMnTextBox_MnTextChangedEvent(object sender, EventArgs e)
		{
			OnTextChanged(this, e);
		}

		public event EventHandler DropTextChangedEvent;
		protected void OnTextChanged(object sender, EventArgs e)
		{
			if (DropTextChangedEvent != null)
			{
				DropTextChangedEvent(this, e);
			}
		}

		public event MenuSelectEventHandler MenuSelect;

		private void OnMenuSelect(MenuSelectEventArgs e){
			if( MenuSelect != null)
			{
				MenuSelect(this, e);
			}
		}

		/// <summary>
		/// Mouse pick path. Unlike the Enter branch, it raises MenuSelect before closing the list,
		/// then writes the text, refocuses the inner box and unlocks.
		/// </summary>
		private void baseComboBox_SelectionChangeCommitted(object sender, EventArgs e){
			Trace.WriteLine("Select Index:"+ this.baseComboBox.SelectedItem.ToString());

			this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
			string comboselect = this.baseComboBox.SelectedItem.ToString();
			OnMenuSelect(new MenuSelectEventArgs(this.baseComboBox.SelectedItem.ToString(), this.baseComboBox.SelectedIndex));
			this.baseMnTextBox.Text = comboselect;
			this.baseComboBox.DroppedDown = false;
			this.baseMnTextBox.baseTextBox.Focus();
			this.ReadOnly = false;
		}


		private void OnMenuExpand(MenuExpandEventArgs e){
			if( MenuExpand != null)
			{
				MenuExpand(this, e);
			}
		}
		public event MenuExpandEventHandler MenuExpand;

		/// <summary>
		/// Appends without clearing, so setting {"a","bb"} twice leaves four items. The width is
		/// then recalculated from the new array only.
		/// </summary>
		public string[] MenuItems{
			set{
				for(int i= 0; i < value.Length; i++){
					this.baseComboBox.Items.Add(value[i].ToString());
				}
				//コンボボックスのサイズをアイテムをセットしなおした直後に計算
				CalcComboSize(value);
			}
		}
	}//end of Mn
}
