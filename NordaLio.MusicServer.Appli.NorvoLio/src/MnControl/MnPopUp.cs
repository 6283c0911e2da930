/*
 * Combines a drop-down MnButton and an MnTextBox in one control. Clicking the button shows
 * baseContextMenu at the button's position. When a MenuItem registered through InitMenuItem is
 * chosen, it raises MnSelectedIndexChanged and then copies its text into the text box. Items never
 * passed to InitMenuItem raise no event and leave the text unchanged. The other properties forward
 * to one of the two child controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnPopUp の概要の説明です。
	/// </summary>
	public class MnPopUp : System.Windows.Forms.Control
	{

		private MnButton baseMnButtonDown;
		private MnTextBox baseMnTextBox;

		public System.Windows.Forms.ContextMenu   baseContextMenu;

		public event EventHandler MnSelectedIndexChanged;

		public MnPopUp()
		{
			//PopUpコントロール初期化開始
			Name = "MnPopUp";

			//ボタン用資材定義
			baseContextMenu  = new System.Windows.Forms.ContextMenu();

			baseMnButtonDown = new MnButton();
			Controls.Add( baseMnButtonDown );
			baseMnButtonDown.MnButtonStartEvent += new EventHandler(baseMnButtonDown_OnClick);

			//テキストボックス用資材定義
			baseMnTextBox = new MnTextBox();
			//"TextBox.TextAlign"で設定
			baseMnTextBox.Location = new System.Drawing.Point( 0, 0);
			Controls.Add( baseMnTextBox );
}

		protected override void OnPaint(PaintEventArgs pe) {
			base.OnPaint(pe);
		}

		//-----------------
		// event処理メソッド 
		//-----------------
		protected void baseMnButtonDown_OnClick(object sender, EventArgs e) {
			if( baseContextMenu != null ){
				// The button is a child of this control, so its Location is already in this
				// control's coordinates and the menu opens at the button's top-left corner.
				baseContextMenu.Show( this,  baseMnButtonDown.Location);
			}
		}

		public void InitMenuItem( MenuItem e ){
			//MenuItemのデリゲート登録
			e.Click += new EventHandler( menuItem_SelectedMenu );
		}
		protected void menuItem_SelectedMenu(object sender, EventArgs e) {
			//デリゲートされた通知先メソッドの起動
			if( MnSelectedIndexChanged != null )
				MnSelectedIndexChanged( this, e);

			//通知ボタンの名称をMnTextBoxに設定
			UpDateText( (MenuItem)sender );

		}

		//-------------------------
		// 通知ボタンの名称を設定テキストに設定
		//-------------------------
		protected void UpDateText(MenuItem menu){

			baseMnTextBox.Text = menu.Text;

		}

		//-------------------------------
		// コネクトアイコン初期化属性メソッド
		//-------------------------------
		public Point DownBtnLocation { 
			get { return baseMnButtonDown.Location; }
			set { baseMnButtonDown.Location = value; }
		}
		public Size DownBtnSize { 
			get { return baseMnButtonDown.Size; }
			set { baseMnButtonDown.Size = value; }
		}
		public Image ImageNormalDown { 
			get { return baseMnButtonDown.NormalImage; }
			set { baseMnButtonDown.NormalImage = value; }
		}
		public Image ImagePushDown { 
			get { return baseMnButtonDown.PushImage; }
			set { baseMnButtonDown.PushImage = value; }
		}
		public Image ImageDisableDown { 
			get { return baseMnButtonDown.DisableImage; }
			set { baseMnButtonDown.DisableImage = value; }
		}
		public Image ImageHoverDown { 
			get { return baseMnButtonDown.HoverImage; }
			set { baseMnButtonDown.HoverImage = value; }
		}

		//-------------------
		// MnTextBox属性メソッド
		//-------------------
		public override Image BackgroundImage { 
			get { return baseMnTextBox.BackgroundImage; }
			set { baseMnTextBox.BackgroundImage = value; }
		}

		public override Font Font { 
			// Guards any call made before the constructor assigns baseMnTextBox; in that case the
			// getter returns null, or a default Color for ForeColor.
			get { return (  baseMnTextBox != null ? baseMnTextBox.Font : null ); }
			set { if( baseMnTextBox != null ) baseMnTextBox.Font = value; }
		}

		public override Color ForeColor { 
			get { return (  baseMnTextBox != null ? baseMnTextBox.ForeColor : new Color() ); }
			set { if( baseMnTextBox != null ) baseMnTextBox.ForeColor = value; }
		}

		/// <summary>
		/// Resizes the MnTextBox control itself, while TextBoxSize forwards to its BaseTextBoxSize.
		/// </summary>
		public Size MnTextBoxSize { 
			get { return baseMnTextBox.Size; }
			set { baseMnTextBox.Size = value; }
		}

		public bool ReadOnly { 
			get { return baseMnTextBox.ReadOnly; }
			set { baseMnTextBox.ReadOnly = value; }
		}

		public HorizontalAlignment TextAlign { 
			get { return baseMnTextBox.TextAlign; }
			set { baseMnTextBox.TextAlign = value; }
		}

		public Color TextBoxBackColor { 
			get { return baseMnTextBox.BaseTextBoxBackColor; }
			set { baseMnTextBox.BaseTextBoxBackColor = value; }
		}

		public Point TextBoxLocation { 
			get { return baseMnTextBox.BaseTextBoxLocation; }
			set { baseMnTextBox.BaseTextBoxLocation = value; }
		}

		public Size TextBoxSize { 
			get { return baseMnTextBox.BaseTextBoxSize; }
			set { baseMnTextBox.BaseTextBoxSize = value; }
		}

	}
}
