// Copied from NordaLio.MusicServer.Appli.MCIcfSetting/src/MnControl/MnEditDropDown.cs for MCIcfSetting2 (namespace renamed).
namespace NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// MnEditDropDown の概要の説明です。
	/// </summary>
	public class MnEditDropDown : System.Windows.Forms.Control
	{
		/// <summary>
		/// 一つだけのDropDownフォーム
		/// </summary>
		/// 
		public MnButton baseMnButtonDown;
		/// <summary>
		/// The text box holds the value this control shows. Selections write into it, and
		/// MnTextBoxText, Font, ForeColor and other properties forward to it.
		/// </summary>
		public MnTextBox baseMnTextBox;
		/// <summary>
		/// The wrapper combo box is hidden. Only its inner baseComboBox list is opened, through
		/// DroppedDown.
		/// </summary>
		public MnComboBox baseMnComboBox;
		
		/// <summary>
		/// This number is copied into every MenuSelectEventArgs. It is set through Port.
		/// </summary>
		int mPortNum;
		/// <summary>
		/// This holds the latest polling thread and is replaced each time the list drops down.
		/// </summary>
		System.Threading.Thread thread;

		/// <summary>
		/// This is stored and returned by Combotext only. Painting uses MnTextBoxText instead.
		/// </summary>
		private string PCombotext;

		/// <summary>
		/// 原型classのEventhandler
		/// </summary>
		/// 
		public class OrgKeyEventArgs : System.EventArgs
		{
			/// <summary>
			/// キー情報
			/// </summary>
			///
			public System.Windows.Forms.KeyEventArgs ke;
		}
		
		/// <summary>
		/// Handlers for this delegate receive selected key-down events wrapped in OrgKeyEventArgs.
		/// </summary>
		public delegate void OnKeyEventHandler(object sender, OrgKeyEventArgs e);
		/// <summary>
		/// This backing field is filled through the explicit add/remove of OrgOnKeyEvent, so
		/// OnKeyDown can test it for null and invoke it directly.
		/// </summary>
		private OnKeyEventHandler orgOnKeyEvent;

		/// <summary>
		/// キーイベント発生クラスのイベントを追加
		/// </summary>
		/// 
		public event OnKeyEventHandler OrgOnKeyEvent
		{
			add { orgOnKeyEvent += value; }
			remove { orgOnKeyEvent -= value; }
		}
		
		/// <summary>
		/// OrgorKeyEventArgsのデリゲート
		/// </summary>
		/// 
		public delegate void UpKeyEventHandler(object sender, OrgKeyEventArgs e);
		/// <summary>
		/// This is the backing field for OrgUpKeyEvent, invoked from OnKeyUp.
		/// </summary>
		private UpKeyEventHandler orgUpKeyEvent;
		
		/// <summary>
		/// UpKeyEventHandlerのイベントを追加
		/// </summary>
		/// 
		public event UpKeyEventHandler OrgUpKeyEvent
		{
			// The accessors combine delegates into orgUpKeyEvent, the same pattern OrgOnKeyEvent
			// uses.
			add { orgUpKeyEvent += value; }
			remove { orgUpKeyEvent -= value; }
		}

		/// <summary>
		/// 上下キーを入力キーとして扱う
		/// </summary>
		/// 
		protected override bool IsInputKey(System.Windows.Forms.Keys key)
		{
			// Up and Down count as input keys so they reach OnKeyDown instead of moving focus.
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
		/// キーメッセージを自分のキーイベントとして処理する
		/// </summary>
		/// 
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			// ProcessKeyEventArgs raises this control's key events for key messages previewed from
			// its children, such as the text box.
			ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview(ref m);
		}
		
		/// <summary>
		/// OnKeyEventのハンドラー
		/// </summary>
		/// 
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs key)
		{
			base.OnKeyDown(key);
			if(key.KeyCode == Keys.Up)
			{
				// Up decrements only from index 1 or higher. Index 3 becomes 2, while 0 and -1 are
				// unchanged.
				if(baseMnComboBox.baseComboBox.SelectedIndex +1 > 1) {
					baseMnComboBox.baseComboBox.SelectedIndex -=1;
				}
			}
			else if(key.KeyCode == Keys.Down)
			{
				if(baseMnComboBox != null)
				{
					// The list is placed 40 pixels above the arrow button's top-left screen point,
					// converted into the coordinates of baseComboBox's parent, then opened.
					Point btnPt = baseMnButtonDown.ClientRectangle.Location;
					Point dropPt = baseMnButtonDown.PointToScreen(btnPt);
					dropPt.Offset(0,-40);
					baseMnComboBox.baseComboBox.Location = baseMnComboBox.baseComboBox.Parent.PointToClient(dropPt);
					baseMnComboBox.baseComboBox.DroppedDown = true;
				}
				
				// Down advances unless the selection is on the last item. With 4 items, index 3
				// stays, and -1 becomes 0.
				if(baseMnComboBox.baseComboBox.SelectedIndex +1 < baseMnComboBox.baseComboBox.Items.Count) {
					baseMnComboBox.baseComboBox.SelectedIndex +=1;
				}
			}
			else if(key.KeyCode == Keys.Return)
			{
				if(baseMnComboBox != null)
				{
					// Return only closes the list. The selection was already applied as the index
					// changed.
					baseMnComboBox.baseComboBox.DroppedDown = false;
				}
			}
			else if(key.KeyCode == Keys.Shift || key.KeyCode == Keys.ShiftKey || key.KeyCode == Keys.Menu || key.KeyCode == Keys.Next || key.KeyCode == Keys.Prior || key.KeyCode == Keys.F4)
			{
				// Shift, Alt (Menu), Page Down (Next), Page Up (Prior) and F4 are forwarded to
				// OrgOnKeyEvent subscribers, wrapping the original KeyEventArgs. Other keys do
				// nothing more here.
				if(orgOnKeyEvent != null)
				{
			     	   OrgKeyEventArgs e = new OrgKeyEventArgs();
			     	   e.ke = key;
			       	   orgOnKeyEvent(this,e);
				}
			}
		}
		
		/// <summary>
		/// OnKeyUpの作成
		/// </summary>
		/// 
		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key)
		{
			base.OnKeyUp(key);
			
			// Only Shift and Alt releases are forwarded, to OrgUpKeyEvent, using the same wrapping
			// as key-down.
			if(key.KeyCode == Keys.Shift || key.KeyCode == Keys.ShiftKey || key.KeyCode == Keys.Menu)  {
				if(orgUpKeyEvent != null)
				{
					OrgKeyEventArgs e = new OrgKeyEventArgs();
					e.ke = key;
					orgUpKeyEvent(this,e);
				}
			}
		}
		
		/// <summary>
		/// キーボードのフォーカスから外れる
		/// </summary>
		/// 
		protected override void OnLeave( System.EventArgs e )
		{
			// Leaving closes the list and clears the button's focused look. Both are skipped if
			// the combo box field is null.
			if(baseMnComboBox != null) 
			{
				baseMnComboBox.baseComboBox.DroppedDown = false;
				baseMnButtonDown.DropFocused = false;
			}
			Invalidate();
		}
		
		/// <summary>
		/// MnEditDropDown classのEnterイベントを処理
		/// </summary>
		/// 
		protected override void OnEnter(EventArgs e )
		{
			// The repaint lets OnPaint set the button's DropFocused from the new focus state.
			Invalidate();
		}

		///baseMnComboBoxのThreadしていのDelegate
		
		private delegate bool CheckDropDownCallback();
		
		///baseMnButtonDownのThreadしていのDelegate
		
		private delegate void SetButtonNormalCallback();
		
		///ボタンクリック処理

		protected void baseMnButtonDown_OnClick(object sender, EventArgs e)
		{
			// A click opens the list 40 pixels above the button, as the Down key does, and marks
			// the button as focused.
			if(baseMnComboBox != null)
			{
				Point btnPt = baseMnButtonDown.ClientRectangle.Location;
				Point dropPt = baseMnButtonDown.PointToScreen(btnPt);
				dropPt.Offset(0,-40);
				baseMnComboBox.baseComboBox.Location = baseMnComboBox.baseComboBox.Parent.PointToClient(dropPt);
				baseMnComboBox.baseComboBox.DroppedDown = true;
				baseMnButtonDown.DropFocused = true;
			}
		}
		
		///人物文字を選択した時の処理

		protected void baseComboBox_OnSelectedIndexChanged( object sender, EventArgs e )
		{
			// The button image is reset before anything else.
			System.Diagnostics.Trace.WriteLine("Select Index");
			baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
			// A null item, meaning no selection, leaves the text box unchanged and raises no
			// event.
			if(baseMnComboBox.baseComboBox.SelectedItem != null)
			{
				// The item's ToString text is written into the text box. That same text and the
				// current Port value are then sent in MenuSelect.
				baseMnTextBox.Text = baseMnComboBox.baseComboBox.SelectedItem.ToString();
				// イベント発生
				OnMenuSelect(new MenuSelectEventArgs(baseMnTextBox.Text,mPortNum));
				Invalidate();
			}
		}
		

		///ドロップダウンチェックしてbountonをnormalにする処理

		protected void baseComboBox_DropDown( object sender, EventArgs e )
		{
			// Each drop-down starts a new thread running checkDropeedDown, which resets the button
			// when the list closes.
			thread = new System.Threading.Thread(new System.Threading.ThreadStart(checkDropeedDown));
			thread.Start();
		}

		/// <summary>
		/// baseComboBoxの動作
		/// </summary>
		/// 
		private bool checkDropDownDelegate()
		{
			// This runs on the combo box's owning thread through Invoke. It returns true once the
			// list has closed.
			if(!baseMnComboBox.baseComboBox.DroppedDown)
				return true;
			
			return false;
		}
		
		/// <summary>
		/// mnEditDropDownのボタンをnormalイメージにする
		/// </summary>
		/// 
		private void SetButtonNormalDelegate()
		{
			// This runs on the owning thread through Invoke, so the button status is set there.
			baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
		}
		
		/// <summary>
		/// ドロップダウン画面イベントがキャッチ出来ない場合にはイベント処理
		/// </summary>
		/// 
		protected void checkDropeedDown()
		{
			// The loop sleeps 100 ms and then reads DroppedDown. When called off the owning
			// thread, the read goes through Invoke, which blocks this thread until the UI thread
			// answers. The loop leaves once the list is closed.
			while(true)
			{
				System.Threading.Thread.Sleep( 100 );
				if(baseMnComboBox.baseComboBox.InvokeRequired) 
				{
					CheckDropDownCallback checkCallBack = new CheckDropDownCallback(checkDropDownDelegate);
					bool isReturn=false;
					isReturn = (bool)baseMnComboBox.baseComboBox.Invoke(checkCallBack);
					if(!isReturn)
						continue;
					break;
				}
				else
				{
					if( !baseMnComboBox.baseComboBox.DroppedDown )
						break;
				}
			}
			// The button reset is marshalled the same way, so ButtonStatus is written on the
			// owning thread.
			if(baseMnComboBox.baseComboBox.InvokeRequired) 
			{
				SetButtonNormalCallback snCallBack = new SetButtonNormalCallback(SetButtonNormalDelegate);
				baseMnComboBox.baseComboBox.Invoke(snCallBack);
			}
			else
				baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
		}
		
		//#### パブリックメソッド、プロパティ ##########
		
		/// <summary>
		/// MnEditDropDownのコンストラクタ
		/// </summary>
		/// 
		public MnEditDropDown() 
			{
				// The three child controls are created before the property assignments at the end
				// of the constructor. Font, ForeColor, ReadOnly, TextAlign and TextBoxBackColor
				// all forward to baseMnTextBox.
				Name = "MnEditDropDown";
				
				//#### baseComboBox　-----------
				baseMnComboBox = new MnComboBox();
				// The wrapper stays hidden. The list is opened through its inner baseComboBox.
				baseMnComboBox.Visible = false;
				this.Controls.Add(baseMnComboBox);
				baseMnComboBox.baseComboBox.SelectedIndexChanged += new EventHandler( baseComboBox_OnSelectedIndexChanged );
				baseMnComboBox.baseComboBox.DropDown += new EventHandler( baseComboBox_DropDown );
				
				//#### 下向きボタン　-----------
				baseMnButtonDown = new MnButton();
				this.Controls.Add( baseMnButtonDown );
				baseMnButtonDown.MnButtonStartEvent += new EventHandler(baseMnButtonDown_OnClick);
				
				//#### textBox　-----------
				baseMnTextBox = new MnTextBox();
				// The text box sits at the origin. Its size comes later through MnTextBoxSize.
				baseMnTextBox.Location = new Point(0,0);
				this.Controls.Add( baseMnTextBox );
				
				//自分にはフォーカスが行かないようにする。子のボタンにフォーカスを持っていく。
				baseMnComboBox.TabStop = false;
				// The button takes no tab stop.
				baseMnButtonDown.TabStop = false;
				// The text box takes no tab stop.
				baseMnTextBox.TabStop = false;

				//#### Event --------------------
				this.GotFocus += new EventHandler(MnEditDropDown_GotFocus);
				this.LostFocus += new EventHandler(MnEditDropDown_Lost);

				//#### ドロップダウンを表示しておくボタン
				Font = new Font("Arial", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
				// Both colours go through the overrides and end up on the text box.
				ForeColor		= Color.FromArgb( 49,  67,  89);
				TextBoxBackColor	= Color.FromArgb( 99, 109, 181);
				ReadOnly		= false;
				TextAlign		= HorizontalAlignment.Right;
				Enabled			= true;
			}
		
		/// <summary>
		/// MktEditDropDownを描画する
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe) 
		{
			 // Each paint sets DropFocused from this control's own Focused state, overriding what
			 // the focus handlers set.
			 if(Focused)
				baseMnButtonDown.DropFocused = true;
			 else
			   baseMnButtonDown.DropFocused = false;
				 
			//MnTextBoxに文字をここで再描きする
			pe.Graphics.DrawString(MnTextBoxText, Font, new SolidBrush(ForeColor), 00, 00);
			// This writes the text box's own text back into it.
			baseMnTextBox.Text = MnTextBoxText;
			base.OnPaint( pe );
		}
		
		//##### baseComboBoxメソッド、プロパティ ###########
		
		/// <summary>
		/// コンボボックスに表示される文字の設定/取得処理
		/// </summary>
		/// 
		public string  Combotext
		{
			set
			{
				PCombotext = value;
			}
			get
			{
				return PCombotext;
			}
		}
		
		/// <summary>
		/// ComboBox方向矢印の現在の矢印の起点座標を設定/取得

		/// </summary>
		/// 
		public Point DownBtnLocation
		{
			set
			{
				baseMnButtonDown.Location = value;
			}
			get
			{
				return baseMnButtonDown.Location;
			}
		}

		/// <summary>
		/// ComboBoxの下向きボタンイメージのサイズを設定/取得
		/// </summary>
		/// 
		public Size DownBtnSize
		{
			set
			{
				baseMnButtonDown.Size = value;
			}
			get 
			{
				return baseMnButtonDown.Size;
			}
		}

		/// <summary>
		/// ComboBoxの下向きボタンの通常時イメージの設定/取得
		/// </summary>
		/// 
		public Image ImageNormalDown
		{
			set
			{		
				baseMnButtonDown.NormalImage = value;
			}
			get
			{
				return baseMnButtonDown.NormalImage;
			}
		}

		/// <summary>
		/// ComboBoxの下向きボタンのプッシュイメージの設定/取得
		/// </summary>
		/// 
		public Image ImagePushDown
		{
			set
			{
				baseMnButtonDown.PushImage = value;
			}
			get
			{
				return baseMnButtonDown.PushImage;
			}
		}
		
		/// <summary>
		/// ComboBoxの下向きボタンのディスイメージの設定/取得
		/// </summary>
		/// 
		public Image ImageDisableDown
		{
			set
			{
				baseMnButtonDown.DisableImage = value;
			}
			get
			{
				return baseMnButtonDown.DisableImage;
			}
		}
		
		/// <summary>
		/// ComboBoxの下向きボタンのホバーイメージの設定/取得
		/// </summary>
		/// 
		public Image ImageHoverDown
		{
			set
			{
				baseMnButtonDown.HoverImage = value;
			}
			get
			{
				return baseMnButtonDown.HoverImage;
			}
		}
		
		/// <summary>
		/// ComboBoxの下向きボタンのフォーカスイメージの設定/取得
		/// </summary>
		/// 
		public Image ImageFocusDown
		{
			set
			{
				baseMnButtonDown.FocusImage = value;
			}
			get
			{
				return baseMnButtonDown.FocusImage;
			}
		}

		/// <summary>
		/// ComboBoxのイメージが表示される領域の設定/取得
		/// </summary>
		/// 
		public override Image BackgroundImage
		{
			set
			{
				// The image goes to the text box. This control's own background image is left
				// unchanged.
				baseMnTextBox.BackgroundImage = value;
			}
			get
			{
				return baseMnTextBox.BackgroundImage;
			}
		}

		/// <summary>
		/// ComboBoxの文字要素のフォントの設定/取得
		/// </summary>
		/// 
		public override Font Font
		{
			set
			{
				// The null guard lets Font be assigned or read before baseMnTextBox is created.
				if( baseMnTextBox != null )
					baseMnTextBox.Font = value;
			}
			get
			{
				if( baseMnTextBox!=null )
					return baseMnTextBox.Font;
				// This returns null until the text box exists.
				return null;
			}
		}

		/// <summary>
		/// ComboBoxの文字色の設定/取得
		/// </summary>
		/// 
		public override Color ForeColor
		{
			set
			{
				// As with Font, the colour is only applied once the text box exists.
				if(baseMnTextBox!=null)
					baseMnTextBox.ForeColor = value; 
			}
			get
			{
				if(baseMnTextBox != null)
					return baseMnTextBox.ForeColor;
				// This returns Color.Empty until the text box exists.
				return Color.Empty; 
			}
		}
	 
		/// <summary>
		/// ComboboxのTextBoxのサイズ設定
		/// </summary>
		/// 
		public Size MnTextBoxSize
		{
			set
			{
				baseMnTextBox.Size = value;
			}
			get
			{
				return baseMnTextBox.Size;
			}
		}
		
		/// <summary>
		/// ComboBoxのTextBoxのTextを設定
		/// </summary>
		/// 
		public string MnTextBoxText
		{
			set
			{
				// This is the value shown and painted. Selections overwrite it with the chosen
				// item's text.
				baseMnTextBox.Text = value;
			}
			get
			{
				return baseMnTextBox.Text;
			}
		}

		/// <summary>
		/// ComboBoxのTextBoxのテキスト編集の制御を設定/取得
		/// </summary>
		/// 
		public bool ReadOnly
		{
			set
			{
				baseMnTextBox.ReadOnly = value;
			}
			get
			{
				return baseMnTextBox.ReadOnly;
			}
		}

		/// <summary>
		/// ComboBoxのTextBoxのテキスト配置を設定/取得
		/// </summary>
		/// 
		public HorizontalAlignment TextAlign
		{
			set
			{
				baseMnTextBox.TextAlign = value;
			}
			get
			{
				return baseMnTextBox.TextAlign;
			}
		}

		/// <summary>
		/// ComboBoxのTextBoxの背景色を設定/取得
		/// </summary>
		/// 
		public Color TextBoxBackColor
		{
			set
			{
				// This forwards to MnTextBox's own colour property.
				baseMnTextBox.BaseTextBoxBackColor = value;
			}
			get
			{
				return baseMnTextBox.BaseTextBoxBackColor;
			}
		}

		/// <summary>
		/// ComboBoxのテキストの描画の起点座標を設定/取得
		/// </summary>
		/// 
		public Point TextBoxLocation
		{
			set
			{
				// This forwards to MnTextBox's own text-area location.
				baseMnTextBox.BaseTextBoxLocation = value;
			}
			get
			{
				return baseMnTextBox.BaseTextBoxLocation;
			}
		}

		/// <summary>
		/// ComboBoxのテキストの描画領域を設定/取得
		/// </summary>
		/// 
		public Size TextBoxSize
		{
			set
			{
				// This forwards to MnTextBox's own text-area size.
				baseMnTextBox.BaseTextBoxSize = value;
			}
			get
			{
				return baseMnTextBox.BaseTextBoxSize;
			}
		}
		
		/// <summary>
		/// MnEditDropDownのPort番号を設定・取得する
		/// </summary>
		/// 
		public int Port
		{
			set
			{
				// The value is copied into each MenuSelectEventArgs when a selection happens.
				// Later changes do not alter events already raised.
				mPortNum = value;
			}
			get
			{
				return mPortNum;
			}
		}

		/// <summary>
		/// ComboBox内でイベントを起こすイベントハンドライベント
		/// </summary>
		/// 
		public class MenuSelectEventArgs : EventArgs
		{
			/// <summary>
			/// ハンドでーイベント数値
			/// </summary>
			/// 
			private string menuName;

			/// <summary>
			/// ポート番号
			/// </summary>
			/// 
			private int portNum;

			/// <summary>
			/// MenuSelectEventArgsのコンストラクター
			/// </summary>
			/// 
			public MenuSelectEventArgs(string name, int num) 
			{
				// The name goes through the property, while the number is stored in the field
				// directly.
				MenuName=name;
				portNum = num;
			}

			/// <summary>
			/// メニュー設定名を表す値
			/// </summary>
			/// 
			public string MenuName
			{
				set
				{	
					menuName = value;
				}
				get 
				{
					return menuName;
				}
			}

			/// <summary>
			/// ポート番号を表す値
			/// </summary>
			/// 
			public int PortNum
			{
				set
				{	
					portNum = value;
				}
				get 
				{
					return portNum;
				}
			}
		}

		/// <summary>
		/// MenuSelectEventArgsクラスイベントのデリゲート
		/// </summary>
		///
		public delegate void MenuSelectEventHandler(object sender, MenuSelectEventArgs e);

		/// <summary>
		/// MenuSelect dataイベントのイベントハンドラ
		/// </summary>
		/// 
		public event MenuSelectEventHandler MenuSelect;

		/// <summary>
		/// SourceListから選択した時のイベントのOverrideメソッド
		/// </summary>
		///
		private void OnMenuSelect(MenuSelectEventArgs e)
		{
			// With no subscribers the event is skipped.
			if(MenuSelect != null)
				MenuSelect(this,e);
		}


		/// <summary>
		/// mnEditDropDownフォーカスか、もしくはボタンにフォーカスを移行する
		/// </summary>
		/// 
		private void MnEditDropDown_GotFocus( object sender, EventArgs e )
		{
			// If the text box holds focus, the button is not shown as focused; otherwise it is.
			// The following repaint sets DropFocused again from this control's Focused state.
			if(baseMnTextBox.Focused)
				baseMnButtonDown.DropFocused = false;
			else
				baseMnButtonDown.DropFocused = true;
			Invalidate();
		}

		/// <summary>
		/// mnEditDropDownがフォーカスから離れた時の処理
		/// </summary>
		/// 
		private void MnEditDropDown_Lost( object sender, EventArgs e )
		{
			// Losing focus clears the button's focused look, and the repaint keeps it cleared.
			baseMnButtonDown.DropFocused = false;
			Invalidate();
		}
	}
}
