/*
 * A spin control that steps through a list of strings. Two MnButton controls move the selected
 * index of a hidden DomainUpDown up or down, and an MnTextBox shows the selected string. A change
 * travels from DomainUpDown.SelectedItemChanged to the text box's Text, then to MnTextChangedEvent
 * and finally to MnSelectedIndexChanged, so subscribers hear of index changes only when the shown
 * text actually differs. The Up and Down arrow keys act like clicks on the buttons. A right click
 * on either button shows a context menu whose items, once registered through InitMenuItem, select
 * the index at their own position. With Loop on, stepping past either end wraps around.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;


namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	/// <summary>
	/// MnStringUpDown の概要の説明です。
	/// </summary>
	public class MnStringUpDown : Control
	{
		// コントロールを２つのボタンと、UpDownコンテナ（アップダウンとテキストボックス）で表現する。
		private MnButton baseMnButtonUp;				// MnボタンUPコントロール
		private MnButton baseMnButtonDown;				// MnボタンDOWNコントロール
		private MnTextBox baseMnTextBox;				// Mnテキストボックス
		/// <summary>
		/// Kept hidden and disabled; it only holds the items and the current index.
		/// </summary>
		public DomainUpDown baseDomainUpDown;			// アップダウンを表現するコンテナ
		private bool loop;
		private int selectedIndex;
		public ContextMenu baseContextMenu;				// 右クリックで表示するコンテキストメニュー

		public MnStringUpDown()
		{
			this.Name = "MnStringUpDown";

			// ボタンコントロールの初期化
			baseMnButtonUp = new MnButton();
			baseMnButtonDown = new MnButton();
			this.Controls.Add(baseMnButtonUp);
			this.Controls.Add(baseMnButtonDown);

			// ボタンコントロールのイベントをコントロールのイベントにのせる
			baseMnButtonUp.MnButtonStartEvent += new EventHandler(this.baseMnButtonUp_OnClick);
			// Both the start event and the hold event of each button perform the same single step.
			baseMnButtonUp.MnButtonDownHoldEvent += new EventHandler(this.baseMnButtonUp_OnDownHold);
			baseMnButtonUp.MnButtonRightClickEvent += new EventHandler(this.baseMnButtonUp_OnRightClick);
			baseMnButtonDown.MnButtonStartEvent += new EventHandler(this.baseMnButtonDown_OnClick);
			baseMnButtonDown.MnButtonDownHoldEvent += new EventHandler(this.baseMnButtonDown_OnDownHold);
			baseMnButtonDown.MnButtonRightClickEvent += new EventHandler(this.baseMnButtonDown_OnRightClick);

			// アップダウンをコンテナで表現する。
			baseDomainUpDown = new DomainUpDown();
			baseDomainUpDown.Visible = false;
			baseDomainUpDown.Enabled = false;
			this.Controls.Add(baseDomainUpDown);
			// This placeholder sits at index 0, and items assigned through Items are added after
			// it.
			baseDomainUpDown.Items.Add("-");

			// baseDomainUpDownのイベントをコントロールのイベントにのせる
			baseDomainUpDown.SelectedItemChanged += new EventHandler(this.baseDomainUpDown_OnSelectedItemChanged);

			// テキストボックスコントロールの初期化
			MnTextBox tmpMTextBox = new MnTextBox();
			tmpMTextBox.Location = new System.Drawing.Point(0, 0);
			this.Controls.Add(tmpMTextBox);

			// テキストボックスコントロールのイベントをコントロールにのせる
			baseMnTextBox = tmpMTextBox;
			// This text-change handler is the route by which MnSelectedIndexChanged fires for
			// button and key steps.
			baseMnTextBox.MnTextChangedEvent += new EventHandler(this.MnStringUpDown_OnSelectedIndexChanged);
			// MnTextBox raises its inner TextBox's mouse-down as its own MouseDown, so clicking
			// the text focuses this control and lets the arrow keys act.
			baseMnTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.baseMntextBox_MouseDown);
			baseMnTextBox.MouseLeave += new System.EventHandler(this.baseMntextBox_MouseLeave);
			//テスト
			baseMnTextBox.MouseDown += new MouseEventHandler(mouseEventHandler);

			// コンテキストメニュー
			baseContextMenu = new ContextMenu();

			// ゼロ定義
			this.TextBoxBackColor = System.Drawing.Color.FromArgb(99, 109, 181);
			// These setters forward to baseMnTextBox, so they must run after it has been created
			// above.
			this.Font = new Font("MS UI Gothic", 13F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(128)));
			this.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
			// Both timing values are written to both buttons.
			this.StartTime = 300;
			this.IntervalTime = 50;
			this.Loop		= true;
			// Index 0 selects the placeholder item and puts it in the text box.
			this.SelectedIndex = 0;

			// タブ移動の禁止(MnStringUpDownの子コントロールはTabで移動できないようにする)
			baseMnButtonDown.TabStop	= false;
			baseMnButtonUp.TabStop		= false;
			baseMnTextBox.TabStop		= false;
			// baseTabStop turns off the inner TextBox's tab stop, which is separate from the
			// MnTextBox's own TabStop set above.
			baseMnTextBox.baseTabStop		= false;

			// テキストボックスを表示する
			baseMnTextBox.Show();
			
		}

		// テスト
		private void mouseEventHandler(object sender, MouseEventArgs me)
		{
			Trace.WriteLine( "Mouse Down" );
		}

		// マウスが離れたとき
		protected void baseMntextBox_MouseLeave( object sender, EventArgs me )
		{
			Trace.WriteLine("Mouse Leave_KENTA");
		}

		// マウスダウンの時
		protected void baseMntextBox_MouseDown( object sender, MouseEventArgs me )
		{
			// テキストボックスがクリックされたら親にフォーカス
			this.Focus();
		}

		// キーダウン
		protected override void OnKeyDown( KeyEventArgs key )
		{
			// The Up and Down arrows reach this method because IsInputKey claims them. The button
			// is shown as pushed and the same step as a click runs; OnKeyUp returns the button to
			// Normal.
			if( key.KeyCode == Keys.Up )
			{
				// 親クラスではマウスダウンが呼ばれないので、
				// マウスダウン状態を設定してからクリックイベントに飛ばす
				Trace.WriteLine("↑Key Down_KENTA");
				baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Push;
				baseMnButtonUp_OnClick(this, new EventArgs());
			}
			if( key.KeyCode == Keys.Down )
			{
				Trace.WriteLine("↓Key Down_KENTA");
				baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Push;
				baseMnButtonDown_OnClick(this, new EventArgs());
			}
		}

		// キーアップ
		protected override void OnKeyUp( KeyEventArgs key )
		{
			// The button goes back to its normal look only when the same arrow key is released.
			if( key.KeyCode == Keys.Up )
			{
				// 親クラスではマウスアップが呼ばれないので、
				// ここでボタンのステータスを通常に戻す
				baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Normal;
				Trace.WriteLine("↑Key Up_KENTA");
			}
			else if( key.KeyCode == Keys.Down )
			{
				baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
				Trace.WriteLine("↓Key Up_KENTA");
			}
		}

		// マウスインで移動したとき
		protected override void OnMouseEnter( EventArgs me )
		{
			Trace.WriteLine("Mouse Enter_KENTA");
		}

		// マウスアップ
		protected override void OnMouseUp( System.Windows.Forms.MouseEventArgs me )
		{
			Trace.WriteLine("Mouse Up_KENTA");
		}

		// マウスダウン
		protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs me ) 
		{
			// base.OnMouseDown is not called, so MouseDown handlers attached to this control
			// itself are not raised.
			Trace.WriteLine("Mouse Down_KENTA");
		}

		// 親クラスをオーバーライドする。
		protected override void OnPaint( PaintEventArgs pe )
		{
			// フォーカスチェック
			if(this.Focused)
			{
				// 矩形描画
				ControlPaint.DrawFocusRectangle(pe.Graphics, this.ClientRectangle);
				// The focus rectangle covers the whole client area and is drawn only while
				// focused; OnEnter and OnLeave invalidate the control so it appears and
				// disappears.
				Trace.WriteLine("Focus_KENTA");
			}
			base.OnPaint( pe );
		}

		// キー入力の最低限を返す(矢印は処理対象とする)
		protected override bool IsInputKey( Keys key )
		{
			// Returning true keeps the arrow keys from being used for focus navigation, so they
			// reach OnKeyDown. Left and Right are claimed too, but OnKeyDown ignores them.
			switch( key )
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					// ハンドラで処理する
					return true;
			}
			return base.IsInputKey(key);
		}

		// キー入力を処理する
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Key messages sent to child controls are raised as this control's own key events
			// before normal preview handling continues.
			ProcessKeyEventArgs( ref m );
			return base.ProcessKeyPreview(ref m);
		}

		// フォーカスが来た
		protected override void OnEnter( EventArgs e )
		{
			// Paint()を呼ぶ
			Invalidate();
			// base.OnEnter is not called here, and base.OnLeave is not called in OnLeave, so this
			// control's Enter and Leave events are not raised.
			Trace.WriteLine("Enter_KENTA");
		}

		// フォーカスが外れた
		protected override void OnLeave( EventArgs e )
		{
			// Paint()を呼ぶ
			Invalidate();
			Trace.WriteLine("Leave_KENTA");
		}

		// ボタンクリック：
		protected void baseMnButtonUp_OnClick( object sender, EventArgs e )
		{
			// ループのとき最大値になったら先頭に戻る
			if((baseDomainUpDown.SelectedIndex == baseDomainUpDown.Items.Count - 1 ) && (loop == true))
			{
				// At the last index with Loop on, the index wraps to 0; e.g. with 4 items, index 3
				// becomes 0.
				baseDomainUpDown.SelectedIndex = 0;
			}
			// ループでないとき
			else if( baseDomainUpDown.SelectedIndex < baseDomainUpDown.Items.Count - 1 )
			{
				// Without Loop, stepping stops at the last index.
				baseDomainUpDown.SelectedIndex += 1;
			}
		}

		// ボタン押下を継続する：
		protected void baseMnButtonUp_OnDownHold( object sender, EventArgs e )
		{
			// ループのとき最大値になったら先頭に戻る
			if((baseDomainUpDown.SelectedIndex == baseDomainUpDown.Items.Count - 1 ) && (loop == true))
			{
				// Holding the button steps exactly as a click does.
				baseDomainUpDown.SelectedIndex = 0;
			}
			// ループでないとき
			else if( baseDomainUpDown.SelectedIndex < baseDomainUpDown.Items.Count - 1 )
			{
				baseDomainUpDown.SelectedIndex += 1;
			}
		}

		// ボタン右クリック：
		protected void baseMnButtonUp_OnRightClick( object sender, EventArgs e )
		{
			int i;
			// Menu items match up-down items by position: the item at SelectedIndex gets the check
			// mark, so the menu needs an item at every index that can be selected.
			int mCnt = baseContextMenu.MenuItems.Count;

			// メニューのチェックをすべてオフにする
			for (i=0; i<mCnt; i++)
			{
				baseContextMenu.MenuItems[i].Checked = false;
			}

			// 現在のコンテナのインデックスをチェック
			baseContextMenu.MenuItems[baseDomainUpDown.SelectedIndex].Checked = true;

			if( baseContextMenu != null  )
			{
				// The menu opens at the down button's location in this control's coordinates,
				// whichever button was right-clicked.
				baseContextMenu.Show( this, baseMnButtonDown.Location );
			}
		}

		// ボタンクリック：
		protected void baseMnButtonDown_OnClick( object sender, EventArgs e )
		{
			// ループのとき最小値になったら末尾に戻る
			if((baseDomainUpDown.SelectedIndex == 0 ) && (loop == true))
			{
				// At index 0 with Loop on, the index wraps to the last item; e.g. with 4 items,
				// index 0 becomes 3.
				baseDomainUpDown.SelectedIndex = baseDomainUpDown.Items.Count - 1;
			}
			// ループでないとき
			else if( baseDomainUpDown.SelectedIndex > 0 )
			{
				// Without Loop, stepping stops at index 0.
				baseDomainUpDown.SelectedIndex -= 1;
			}
		}

		// ボタン押下を継続する：
		protected void baseMnButtonDown_OnDownHold( object sender, EventArgs e )
		{
			// ループのとき最小値になったら末尾に戻る
			if((baseDomainUpDown.SelectedIndex == 0 ) && (loop == true))
			{
				// Holding the button steps exactly as a click does.
				baseDomainUpDown.SelectedIndex = baseDomainUpDown.Items.Count - 1;
			}
			// ループでないとき
			else if( baseDomainUpDown.SelectedIndex > 0 )
			{
				baseDomainUpDown.SelectedIndex -= 1;
			}
		}
		
		// ボタン右クリック：
		protected void baseMnButtonDown_OnRightClick( object sender, EventArgs e )
		{
			int i;
			// Uses the same positional check-and-show logic as the up button.
			int mCnt = baseContextMenu.MenuItems.Count;

			// メニューのチェックをすべてオフにする
			for( i = 0; i < mCnt; i++ )
			{
				baseContextMenu.MenuItems[i].Checked = false;
			}

			// 現在のコンテナのインデックスをチェック
			baseContextMenu.MenuItems[baseDomainUpDown.SelectedIndex].Checked = true;

			if( baseContextMenu != null  )
			{
				baseContextMenu.Show( this, baseMnButtonDown.Location );
			}
		}

		// アップダウンのインデックス変化に従ってテキストボックスを変更
		protected void baseDomainUpDown_OnSelectedItemChanged( object sender, EventArgs e )
		{
			// Setting the text raises MnTextChangedEvent, and through it MnSelectedIndexChanged,
			// only when the text differs from what is shown.
			baseMnTextBox.Text = baseDomainUpDown.SelectedItem.ToString();
		}

		// テキストボックスのイベントをコントロールのイベントにのせる
		protected void MnStringUpDown_OnSelectedIndexChanged( object sender, EventArgs e )
		{
			// MnSelectedIndexChanged がオブジェクトに登録されている場合、
			// オブジェクトのイベントが発生したことを通知する
			if (MnSelectedIndexChanged != null) 
			{
				// The sender is this control, and the event arguments are the text box's.
				MnSelectedIndexChanged(this, e);
			}
		}

		// メニューアイテムセット
		public void InitMenuItem( MenuItem e )
		{
			// Only hooks the click; the item must also be added to baseContextMenu, and its
			// position there becomes the index it selects.
			e.Click += new System.EventHandler(this.menuItem_SelectedMenu);
		}

		// メニューアイテムが変更された
		protected void menuItem_SelectedMenu( object sender, EventArgs e )
		{
			// For a menu click, MnSelectedIndexChanged fires here before the index changes, and
			// fires again through the text change if the new text differs.
			if (MnSelectedIndexChanged != null) 
			{
				MnSelectedIndexChanged(this, e);
			}
			UpDateText( (MenuItem) sender );
		}

		// テキスト反映
		protected void UpDateText( MenuItem menu )
		{
			// menu.Index is the item's position in its parent menu and is used directly as the
			// up-down index.
			baseDomainUpDown.SelectedIndex = menu.Index;
		}

		//==================================
		// イベントの定義
		//==================================
		public event EventHandler MnSelectedIndexChanged;
		//==================================
		// プロパティ設定
		//==================================
		// ArrayList プロパティ
		public ArrayList Items
		{
			get 
			{
				// Reading Items gives null.
				return null;
			}
			set 
			{
				// Appends after the existing items; e.g. assigning {"A","B"} gives "-", "A", "B",
				// with A at index 1.
				baseDomainUpDown.Items.AddRange(value);
			}
		}
		// Loop プロパティ
		public bool Loop
		{
			get
			{
				return loop;
			}
			set
			{
				loop = value;
			}
		}
		// SelectedIndex プロパティ
		public int SelectedIndex
		{
			get
			{
				return baseDomainUpDown.SelectedIndex;
			}
			set
			{
				// Setting the index can already update the text through SelectedItemChanged; the
				// lines below set it again directly.
				baseDomainUpDown.SelectedIndex = value;
				selectedIndex = value;
				// Indexが-1の場合に、Text == nullに成る！
				if( baseMnTextBox != null )
				{
					// If baseMnTextBox is null, the index is set but no text is shown.
					if( baseDomainUpDown.SelectedItem != null )
					{
						baseMnTextBox.Text = baseDomainUpDown.SelectedItem.ToString();
					}
					else
					{
						// The fallback text is used only when value is between 0 and Count-1;
						// otherwise the current text is left as it is.
						if( value >= 0 && baseDomainUpDown.Items.Count > value )
						{
							baseMnTextBox.Text = (String) baseDomainUpDown.Items[value];
						}
					}
				}
			}
		}

		//==================================
		// プロパティ設定
		//==================================
		// IntervalTime プロパティ
		public int IntervalTime
		{
			get
			{
				// The getter reads the up button only, while the setter writes both buttons.
				return this.baseMnButtonUp.IntervalTime;
			}
			set
			{
				this.baseMnButtonUp.IntervalTime = value;
				this.baseMnButtonDown.IntervalTime = value;
			}
		}

		// StartTime プロパティ
		public int StartTime
		{
			get
			{
				// Like IntervalTime, this reads the up button and writes both.
				return this.baseMnButtonUp.StartTime;
			}
			set
			{
				this.baseMnButtonUp.StartTime = value;
				this.baseMnButtonDown.StartTime = value;
			}
		}

		// UpBtnLocation プロパティ
		public Point UpBtnLocation
		{
			get
			{
				return baseMnButtonUp.Location;
			}
			set
			{
				baseMnButtonUp.Location = value;
			}
		}

		// UpBtnSize プロパティ
		public Size UpBtnSize
		{
			get
			{
				return baseMnButtonUp.Size;
			}
			set
			{
				baseMnButtonUp.Size = value;
			}
		}
		// ImageNormalUp プロパティ
		public Image ImageNormalUp
		{
			get
			{
				return baseMnButtonUp.NormalImage;
			}
			set
			{
				baseMnButtonUp.NormalImage = value;
			}
		}
		// ImagePushUp プロパティ
		public Image ImagePushUp
		{
			get
			{
				return baseMnButtonUp.PushImage;
			}
			set
			{
				baseMnButtonUp.PushImage = value;
			}
		}
		// ImageDisableUp プロパティ
		public Image ImageDisableUp
		{
			get
			{
				return baseMnButtonUp.DisableImage;
			}
			set
			{
				baseMnButtonUp.DisableImage = value;
			}
		}
		// ImageHoverUp プロパティ
		public Image ImageHoverUp
		{
			get
			{
				return baseMnButtonUp.HoverImage;
			}
			set
			{
				baseMnButtonUp.HoverImage = value;
			}
		}

		// DownBtnLocation プロパティ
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

		// DownBtnSize プロパティ
		public Size DownBtnSize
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
		// ImageNormalDown プロパティ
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
		// ImagePushDown プロパティ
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
		// ImageDisableDown プロパティ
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
		// ImageHoverDown プロパティ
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

		// BackgroundImage プロパティ
		// MnTextboxのBackgroundImageから取得する
		public override Image BackgroundImage
		{
			get
			{
				// The image belongs to the MnTextBox, not to this control.
				return baseMnTextBox.BackgroundImage;
			}
			set
			{
				// MnTextboxのBackgroundImageにセットする
				baseMnTextBox.BackgroundImage = value;
			}
		}
		// Font プロパティ
		// MnTextboxのFontから取得する
		public override System.Drawing.Font Font
		{
			get
			{
				// Before the text box exists this returns null, and the setter below ignores the
				// value.
				if( baseMnTextBox != null )
				{
					return baseMnTextBox.Font;
				}

				return null;
			}
			set
			{
				// baseMnTextBoxのFontに反映
				if( baseMnTextBox != null )
				{
					baseMnTextBox.Font = value;
				}
			}
		}
		// ForeColor プロパティ
		// MnTextboxのForeColorから取得する
		public override System.Drawing.Color ForeColor
		{
			get
			{
				if( baseMnTextBox != null )
				{
					return baseMnTextBox.ForeColor;
				}

				// Color.Empty is returned while the text box does not exist.
				return Color.Empty;
			}
			set
			{
				// baseMnTextBoxのForeColorに反映
				if( baseMnTextBox != null )
				{
					baseMnTextBox.ForeColor = value;
				}
			}
		}

		// MnTextBoxSize プロパティ
		public Size MnTextBoxSize
		{
			// Sets the MnTextBox wrapper's size; this setter does not touch the inner TextBox,
			// whose size is set through TextBoxSize.
			get
			{
				return baseMnTextBox.Size;
			}
			set
			{
				// テキストボックスの外寸
				baseMnTextBox.Size = value;
			}
		}
		// ReadOnly プロパティ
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
		// TextAlign プロパティ
		public HorizontalAlignment TextAlign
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
		// TextBoxBackColor プロパティ
		public Color TextBoxBackColor
		{
			get
			{
				// This is the inner TextBox's background color, not the wrapper's.
				return baseMnTextBox.BaseTextBoxBackColor;
			}
			set
			{
				baseMnTextBox.BaseTextBoxBackColor = value;
			}
		}
		// TextBoxLocation プロパティ
		public Point TextBoxLocation
		{
			get
			{
				// Gives the position of the inner TextBox inside the MnTextBox wrapper.
				return baseMnTextBox.BaseTextBoxLocation;
			}
			set
			{
				baseMnTextBox.BaseTextBoxLocation = value;
			}
		}
		// TextBoxSize プロパティ
		public Size TextBoxSize
		{
			get
			{
				return baseMnTextBox.BaseTextBoxSize;
			}
			set
			{
				baseMnTextBox.BaseTextBoxSize = value;
			}
		}
	}
}
