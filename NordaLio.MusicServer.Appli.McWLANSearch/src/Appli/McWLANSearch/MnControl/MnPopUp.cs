/*
 * Builds a drop-down style control from an MnButton and an MnTextBox hosted as child controls,
 * plus a ContextMenu that opens when the button raises its MnButtonStartEvent. A menu item becomes
 * selectable only after it is passed to InitMenuItem, which hooks its Click. A click first raises
 * MnSelectedIndexChanged and then copies the item's text into the text box. Most public properties
 * forward straight to one of the two children, so layout, images, font and colors are stored on
 * the children rather than on this control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
	/// <summary>
	/// MnPopUp の概要の説明です。
	/// </summary>
	public class MnPopUp : System.Windows.Forms.Control
	{
		private MnButton baseMnButtonDown;
		private MnTextBox baseMnTextBox;

		/// <summary>
		/// Public so callers can fill it directly; items added here only update the text and raise
		/// the event once they have also gone through InitMenuItem.
		/// </summary>
		public System.Windows.Forms.ContextMenu baseContextMenu;

		public event EventHandler MnSelectedIndexChanged;


		public MnPopUp()
		{
			// 
			// MnPopUp
			// 

			Name = "MnPopUp";

			baseContextMenu = new ContextMenu();

			#region Button関連初期化
			// DownButton
			baseMnButtonDown = new MnButton();
			// The button is added before the text box exists, so its position and size stay at
			// their defaults until DownBtnLocation and DownBtnSize are set.
			Controls.Add( baseMnButtonDown );
			// DownButtonClick
			baseMnButtonDown.MnButtonStartEvent+=new EventHandler(baseMnButtonDown_OnClick);

			#endregion

			// textbox初期配置
			baseMnTextBox = new MnTextBox();
			// The text box sits at the control's origin; placing the button next to it is left to
			// the caller through DownBtnLocation.
			baseMnTextBox.Location = new Point( 0, 0 );
			Controls.Add( baseMnTextBox );
		}
		// overrideナ道具達
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}
		// ButtonDown押下での動作
		protected void baseMnButtonDown_OnClick( object sender, System.EventArgs e)
		{
			// Callers can set the public field to null, in which case the button click does
			// nothing.
			if(baseContextMenu != null)
			{
				// コントローラの下にメニューを配置
				baseContextMenu.Show( this, this.baseMnButtonDown.Location );
			}
		}
		/// <summary>
		/// カスタムイベントやカスタム値取得
		/// </summary>
		/// <param name="e"></param>
		public void InitMenuItem( MenuItem e )
		{
			// Handlers accumulate, so passing the same item twice makes one click raise the event
			// and update the text twice.
			e.Click +=new EventHandler(menuItem_SelectedMenu);
		}
		protected void menuItem_SelectedMenu(object sender, System.EventArgs e)
		{
			// tell to contorler eventthrow...
			if(MnSelectedIndexChanged != null)
			{
				// Handlers run before the text update below, so they still see the previous
				// selection in the text box; the original click EventArgs is passed on unchanged.
				MnSelectedIndexChanged(this, e);
			}
			// The sender is cast to MenuItem, so menu_SelectedMenu must only be hooked to
			// MenuItem.Click, which is all InitMenuItem does.
			UpDateText((MenuItem) sender );
		}

		/// <summary>
		/// 選択したデータ文字表示更新
		/// </summary>
		/// <param name="menu"></param>
		protected void UpDateText( MenuItem menu)
		{
			this.baseMnTextBox.Text = menu.Text;
		}
		#region プロパティ

		#region DownButton系
		/// <summary>
		/// DownButtonの位置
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
		/// DownBtnWidthHeight
		/// </summary>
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
		// DownImage
		/// <summary>
		/// DownButton 押されていない時のImage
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
		/// 押された時のImage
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
		/// Disable時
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
		/// ほわーんと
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
		#endregion

		#region TextBox系関連
		/// <summary>
		/// 背景DownBtn付き
		/// </summary>
		public override Image BackgroundImage
		{
			get
			{
				return baseMnTextBox.BackgroundImage;
			}
			set
			{
				baseMnTextBox.BackgroundImage = value;
			}
		}
		public override Font Font
		{
			get
			{
				// The null checks cover access before the constructor has created the text box;
				// until then the getter returns null and the setter is ignored.
				if( baseMnTextBox != null )
					return baseMnTextBox.Font;
				return null;
			}
			set
			{
				if( baseMnTextBox != null )
				{
					baseMnTextBox.Font = value;
				}
			}
		}
		/// <summary>
		/// 文字色設定
		/// </summary>
		public override Color ForeColor
		{
			get
			{
				if( baseMnTextBox != null )
					return baseMnTextBox.ForeColor;
				// Before the text box exists the getter returns an empty Color rather than the
				// base control's color.
				return new Color();
			}
			set
			{
				if( baseMnTextBox != null )
				{
					baseMnTextBox.ForeColor = value;
				}
			}
		}
		/// <summary>
		/// TextBoxのサイズ。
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
		/// 読み取り専用フラグ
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
		/// 文字の位置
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
		/// 背景色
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
		/// 位置
		/// </summary>
		public System.Drawing.Point TextBoxLocation
		{
			get
			{
				return baseMnTextBox.BaseTextBoxLocation;
			}
			set
			{
				baseMnTextBox.BaseTextBoxLocation = value;
			}
		}
		/// <summary>
		/// サイズ
		/// </summary>
		public System.Drawing.Size TextBoxSize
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
		#endregion

		#endregion
	}
}
