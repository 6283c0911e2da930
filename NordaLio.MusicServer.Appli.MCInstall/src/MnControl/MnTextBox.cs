/*
 * Wraps a borderless, centered TextBox inside a Control and exposes the inner box's text, font,
 * colors, alignment and layout as properties of the wrapper. Text changes in the inner box are
 * raised again as MnTextChangedEvent with the wrapper as sender. A mouse-down in the inner box
 * goes through the wrapper's OnMouseDown, so holders can subscribe to the wrapper alone. The Font,
 * ForeColor and Text overrides read and write the inner box, so the wrapper's own values for these
 * are not used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	/// <summary>
	/// MnTextBox の概要の説明です。
	/// </summary>
	public class MnTextBox : Control
	{
		private TextBox			baseTextBox;
		public Image			backImage;

		public MnTextBox()
		{
			this.Name = "MnTextBox";

			// テキストボックスベースの初期化
			baseTextBox = new TextBox();
			baseTextBox.BorderStyle = BorderStyle.None;
			baseTextBox.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(128)));
			baseTextBox.ReadOnly = false;
			baseTextBox.TextAlign = HorizontalAlignment.Center;
			// As a child, the inner box is placed inside the wrapper at BaseTextBoxLocation with
			// size BaseTextBoxSize, independent of the wrapper's own size.
			this.Controls.Add(baseTextBox);

			// baseTextBoxのイベントをコントロールのイベントにのせる
			baseTextBox.TextChanged += new EventHandler( this.OnTextChanged );
			
			// baseTextBoxのイベントをコントロールのイベントにのせる
			baseTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.baseTextBox_MouseDown);
		}

		// 親クラスをオーバーライドする。
		protected override void OnPaint( PaintEventArgs pe )
		{
			// このCompositeTextBoxではそのままbaseTextBoxを描画すること
			// （発生イベントが２回に分かれないようにする）
			base.OnPaint(pe);
		}

		// baseTextBoxのテキスト変更をコントロールのイベントにのせる
		protected void OnTextChanged( object sender, EventArgs e )
		{
			// MnTextChangedEvent が登録されている場合、
			// テキストが変更されたことを通知します
			if ( MnTextChangedEvent != null ) 
			{
				// The sender is the wrapper rather than the inner TextBox, and the original event
				// arguments are passed on.
				MnTextChangedEvent(this, e);
			}
		}

		// baseTextBoxのマウスダウンイベントをコントロールにのせる
		protected void baseTextBox_MouseDown( object sender, MouseEventArgs me )
		{
			// Raises the wrapper's MouseDown with the arguments unchanged, so X and Y stay
			// relative to the inner TextBox.
			this.OnMouseDown( me );
		}

		//==================================
		// プロパティ設定
		//==================================
		// BackImage プロパティ
		public Image BackImage
		{
			get
			{
				// The image is only stored here; nothing in this class draws it.
				return backImage;
			}

			set
			{
				backImage = value;
			}
		}
		// BackColor プロパティ
		public Color BaseTextBoxBackColor
		{
			get
			{
				return baseTextBox.BackColor;
			}
			set
			{
				baseTextBox.BackColor = value;
			}
		}
		// Location プロパティ
		public Point BaseTextBoxLocation
		{
			get
			{
				return baseTextBox.Location;
			}
			set
			{
				baseTextBox.Location = value;
			}
		}
		// Size プロパティ
		public Size BaseTextBoxSize
		{
			get
			{
				return baseTextBox.Size;
			}
			set
			{
				baseTextBox.Size = value;
			}
		}
		// Font プロパティ
		public override System.Drawing.Font Font
		{
			get
			{
				// Reads the inner box's font, not a value stored on the wrapper.
				return baseTextBox.Font;
			}
			set
			{
				baseTextBox.Font = value;
			}
		}
		// ForeColor プロパティ
		public override System.Drawing.Color ForeColor
		{
			get
			{
				return baseTextBox.ForeColor;
			}
			set
			{
				baseTextBox.ForeColor = value;
			}
		}
		// ReadOnly プロパティ
		public bool ReadOnly
		{
			get
			{
				return baseTextBox.ReadOnly;
			}
			set
			{
				baseTextBox.ReadOnly = value;
			}
		}
		// TabStop プロパティ
		public bool baseTabStop
		{
			get
			{
				// Controls the inner TextBox's tab stop, which is separate from the wrapper's own
				// TabStop.
				return baseTextBox.TabStop;
			}
			set
			{
				baseTextBox.TabStop = value;
			}
		}
		// Text プロパティ
		public override string Text
		{
			get
			{
				return baseTextBox.Text;
			}
			set
			{
				baseTextBox.Text = value;
			}
		}
		// TextAlign プロパティ
		public HorizontalAlignment TextAlign
		{
			get
			{
				return baseTextBox.TextAlign;
			}
			set
			{
				baseTextBox.TextAlign = value;
			}
		}
		//==================================
		// イベントの定義
		//==================================

		// MnTextBoxイベント委譲
		public event EventHandler MnTextChangedEvent;
	}
}
