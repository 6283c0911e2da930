/*
 * Puts a borderless WinForms TextBox inside a custom control and passes Text, Font, ForeColor,
 * ReadOnly and the other properties straight through to that inner box. Keystrokes are filtered:
 * Enter raises TextBoxEditFinish with true and Esc with false, Tab and Enter are swallowed, and
 * while Control is held every character except Ctrl+C and Ctrl+V is dropped. KeyDown and KeyUp
 * keep the Control flag, text changes are raised again as MnTextChangedEvent from this control,
 * and mouse presses become this control's MouseDown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// MnTextBoxクラスです。
	/// </summary>
	public class MnTextBox : Control
	{

		////////////////////////////////////////////
		// デリゲート

		// 編集終了した際のイベント
		public event TextBoxEditFinishEventHander TextBoxEditFinish;

		// テキストが変更されたときのイベント
		public event EventHandler MnTextChangedEvent;

		////////////////////////////////////////////
		// パブリック変数

		/// <summary>コントロール内TextBox</summary>
		public TextBox baseTextBox;
		/// <summary>表示画像</summary>
		public Image backImage;


#region delegeteclass
		/// <summary>
		/// 編集終了した際のイベントハンドラ
		/// </summary>
		public delegate void TextBoxEditFinishEventHander( object o, TextBoxEditFinishEventArgs e );

		/// <summary>
		/// 編集終了した際のイベント引数
		/// </summary>
		public class TextBoxEditFinishEventArgs : EventArgs 
		{
			/// <summary>
			/// True when editing ended with Enter, false when it ended with Esc, as set by
			/// OnKeyPressTextBox.
			/// </summary>
			private readonly bool Pres;

			public TextBoxEditFinishEventArgs( bool res )
			{
				Pres = res;
			}

			public bool result
			{
				get
				{
					return Pres;
				}
			}
		}
		//Ctrlキー押下フラグ
		private bool ControlKeyF = false;
		

		/// <summary>
		/// テキストボックスを初期化する。
		/// </summary>
		public MnTextBox()
		{

			Name ="MnTextBox";
			
			//テキストボックス
			baseTextBox = new System.Windows.Forms.TextBox();
			//アピアランスを変更
			baseTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			// The font is held by the inner box, not this control; the Font override reads and
			// writes it there.
			baseTextBox.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(128)));
			baseTextBox.ReadOnly = false;
			baseTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// イベントハンドラ
			baseTextBox.KeyPress += new KeyPressEventHandler(OnKeyPressTextBox);	//キーイン処理
			// KeyDown sets and KeyUp clears the Control flag that the KeyPress handler reads
			// between them.
			baseTextBox.KeyDown += new KeyEventHandler(this.baseTextBox_KeyDown);
			baseTextBox.KeyUp += new KeyEventHandler(this.baseTextBox_KeyUp);
			Controls.Add(baseTextBox);
			baseTextBox.TextChanged += new EventHandler(OnTextChanged);	//テキストが変更されたときの処理
			baseTextBox.MouseDown += new MouseEventHandler( baseTextBox_MouseDown );
		}


		//--------------------------------------------------------

		/// <summary>
		/// 表示
		/// </summary>
		protected override void OnPaint( PaintEventArgs pe )
		{
			// 基本オブジェクトを呼ぶ
			base.OnPaint(pe);
		}

		/// <summary>
		/// テキストが変更されたときのイベント
		/// </summary>
		protected void OnTextChanged( object sender, EventArgs e )
		{
			// The sender is this control rather than the inner box, so handlers see the wrapper.
			if( MnTextChangedEvent != null )
			{
				MnTextChangedEvent( this, e );
			}
		}

		/// <summary>
		/// キーイン処理
		/// </summary>
		protected void OnKeyPressTextBox( object sender, KeyPressEventArgs e )
		{
			// Enterで抜ける
			if ( e.KeyChar == '\r' )
			{
				// 抜ける
				OnEditFinishTextBox( new TextBoxEditFinishEventArgs( true ) );
			}
			//ESCで抜ける
			else if ( e.KeyChar == (char)27 )
			{
				// 抜ける
				OnEditFinishTextBox( new TextBoxEditFinishEventArgs( false ) );
			}

			
			// Ctrl+CとCtrl+V以外のCtrlキー入力を殺す
			if( ControlKeyF == true && e.KeyChar != 22 && e.KeyChar != 3)
			{
				// 22 and 3 are the characters produced by Ctrl+V and Ctrl+C; every other character
				// is discarded while the flag is set.
				e.Handled = true;
			}

			// TABはありえない
			if ( e.KeyChar == '\t')
			{
				e.Handled = true;
			}

			// 改行は受け付けない
			if ( e.KeyChar == '\r')
			{
				// Enter has already raised the finish event above; marking it handled keeps it
				// from reaching the box.
				e.Handled = true;
			}
		}

		/// <summary>
		/// キーDOWN時の処理
		/// </summary>
		protected void baseTextBox_KeyDown( object sender, KeyEventArgs e )
		{
			// ReadonlyのときはControlキーからテキストをはじく
			if( this.ReadOnly == true )
			{
				// While read-only, the key is marked handled, but the Control flag below is still
				// updated.
				e.Handled = true;
			}

			if( e.Control == true )
			{
				ControlKeyF = true;
			}
		}

		/// <summary>
		/// KyeUP時の処理
		/// </summary>
		protected void baseTextBox_KeyUp( object sender, KeyEventArgs e )
		{
			// Releasing any key clears the flag, not only Control; the next KeyDown with Control
			// held sets it again.
			ControlKeyF = false;
		}

		/// <summary>
		/// 編集終了関連のイベントを発生させる
		/// </summary>
		public void OnEditFinishTextBox( TextBoxEditFinishEventArgs e )
		{
			// With no handler attached, nothing is raised.
			if ( TextBoxEditFinish != null )
			{
				TextBoxEditFinish( this, e );
			}
		}


		/// <summary>
		/// マウスダウン
		/// </summary>
		protected void baseTextBox_MouseDown( object sender, MouseEventArgs me )
		{
			// 親の関数を呼ぶ
			OnMouseDown(me);
		}


		#region プロパティー

		/// <summary>
		/// 背景イメージ
		/// </summary>
		public System.Drawing.Image BackImage
		{
			set
			{
				backImage = value;
			}
			get
			{
				return backImage;
			}
		}

		/// <summary>
		/// baseTestBoxの背景色
		/// </summary>
		public System.Drawing.Color BaseTextBoxBackColor
		{
			set
			{
				// Setting the colour changes both the inner box and this control, so any margin
				// around the box matches; the getter reads only the inner box.
				baseTextBox.BackColor = value;
				// 親も変更する
				this.BackColor = value;
			}
			get
			{
				return baseTextBox.BackColor;
			}
		}

		/// <summary>
		/// bastTextBoxのlocation
		/// </summary>
		public System.Drawing.Point BaseTextBoxLocation
		{
			set
			{
				baseTextBox.Location = value;
			}
			get
			{
				return baseTextBox.Location;
			}
		}

		/// <summary>
		/// bastTextBoxのサイズ
		/// </summary>
		public System.Drawing.Size BaseTextBoxSize
		{
			set
			{
				baseTextBox.Size = value;
			}
			get
			{
				return baseTextBox.Size;
			}
		}

		/// <summary>
		/// フォント
		/// </summary>
		public override System.Drawing.Font Font
		{
			// The value goes to the inner box and the base Control font is left unchanged, so the
			// getter reports the inner box's font.
			set
			{
				baseTextBox.Font = value;
			}
			get
			{
				return baseTextBox.Font;
			}
		}

		/// <summary>
		/// 前景色
		/// </summary>
		public override System.Drawing.Color ForeColor
		{
			set
			{
				baseTextBox.ForeColor = value;
			}
			get
			{
				return baseTextBox.ForeColor;
			}
		}

		/// <summary>
		/// ReadOnly
		/// </summary>
		public bool ReadOnly
		{
			set
			{
				// baseTextBox_KeyDown also reads this value to mark keys handled.
				baseTextBox.ReadOnly = value;
			}
			get
			{
				return baseTextBox.ReadOnly;
			}
		}

		/// <summary>
		/// タブストップ
		/// </summary>
		public bool baseTabStop
		{
			set
			{
				baseTextBox.TabStop = value;
			}
			get
			{
				return baseTextBox.TabStop;
			}
		}
		
		/// <summary>
		/// taxt
		/// </summary>
		public override string Text
		{
			set
			{
				baseTextBox.Text = value;
			}
			get
			{
				return baseTextBox.Text;
			}
		}

		/// <summary>
		/// テキスト配置の変更
		/// </summary>
		public System.Windows.Forms.HorizontalAlignment TextAlign
		{
			set
			{
				baseTextBox.TextAlign = value;
			}
			get
			{
				return baseTextBox.TextAlign;
			}
		}

		#endregion
#endregion
	}
}
