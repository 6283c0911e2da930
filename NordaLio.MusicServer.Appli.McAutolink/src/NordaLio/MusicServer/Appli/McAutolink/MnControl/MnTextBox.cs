/*
 * Wraps a borderless inner TextBox inside a plain Control and forwards text, font, colour,
 * alignment, read-only and tab-stop settings to it. Key handling runs on the inner box: Enter
 * raises TextBoxEditFinish with true and Escape raises it with false. A flag set by KeyDown while
 * Ctrl is held, and cleared by any KeyUp, makes KeyPress swallow most characters. The inner
 * TextChanged is re-raised as MnTextChangedEvent with the wrapper as sender, and the inner
 * MouseDown is re-raised as the wrapper's own MouseDown. Callers place and size the inner box
 * through BaseTextBoxLocation and BaseTextBoxSize.
 */
#region MnTextBox

using System;
using System.Drawing;
using System.Security.Permissions;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McAutolink.MnControl
{
	/// <summary>
	/// MnTextBox の概要の説明です。
	/// ＊テキストボックス*
	/// .NET Framework の Control から派生しています。
	/// </summary>
	public class MnTextBox : Control
	{
		// テキストボックス編集終了時のイベント定義
		public delegate void  TextBoxEditFinishEventHander(object o, TextBoxEditFinishEventArgs e);
		public class TextBoxEditFinishEventArgs : EventArgs
		{
			/// <summary>
			/// Carries true when editing ended with Enter and false when it ended with Escape.
			/// </summary>
			public TextBoxEditFinishEventArgs(bool res)
			{
				Pres = res;
			}
			public bool result
			{ get { return Pres; } }
			private readonly bool Pres;
		}
		public event TextBoxEditFinishEventHander TextBoxEditFinish;
		public event EventHandler MnTextChangedEvent;

		public MnTextBox()
		{
			Name = "MnTextBox";//名前をセットする
			baseTextBox = new TextBox();
			// baseTextBoxのプロパティをセット 設定値が今後増える可能性あり。注意。
			baseTextBox.BorderStyle = BorderStyle.None;
			baseTextBox.Font = new Font("MS UI Gothic", 9 , FontStyle.Regular ,GraphicsUnit.Point ,((Byte)(128)));
			baseTextBox.ReadOnly = false;
			baseTextBox.TextAlign = HorizontalAlignment.Center;

			baseTextBox.KeyPress +=new KeyPressEventHandler(OnKeyPressTextBox);
			baseTextBox.KeyDown +=new KeyEventHandler(baseTextBox_KeyDown);
			baseTextBox.KeyUp += new KeyEventHandler(baseTextBox_KeyUp);
			// The inner box starts at its default location and size until a caller sets
			// BaseTextBoxLocation and BaseTextBoxSize.
			Controls.Add(baseTextBox);

			baseTextBox.TextChanged +=new System.EventHandler(OnTextChanged);
			baseTextBox.MouseDown += new MouseEventHandler(baseTextBox_MouseDown);
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		//===================================
		//　テキスト変更時のイベント
		//===================================
		protected void OnTextChanged(object sender,EventArgs e)
		{
			if (MnTextChangedEvent != null)
			{
				// Passes this wrapper, not the inner TextBox, as sender, so handlers can cast it
				// to MnTextBox.
				MnTextChangedEvent(this, e);
			}
		}

		///===================================
		///　キー入力時のイベント
		///===================================
		protected void OnKeyPressTextBox(object sender, KeyPressEventArgs e)
		{
			//入力されたキーが「Enter」であったか判定
			if(e.KeyChar =='\r')
			{
				OnEditFinishTextBox(new TextBoxEditFinishEventArgs(true));
			}
			else if(e.KeyChar == (char)Keys.Escape)
			{
				OnEditFinishTextBox(new TextBoxEditFinishEventArgs(false));
			}
			// While Ctrl is down, every character except the two listed control characters is
			// marked handled, so the inner box does not act on it.
			if(ControlKeyF)
				if(e.KeyChar != '\x0016' & e.KeyChar != '\x0003')
					e.Handled =true;
			// Tab and Enter are always marked handled so the inner box does not take them as
			// input; Enter has already raised the finish event above.
			if(e.KeyChar=='\t' || e.KeyChar== '\r')
			{
				e.Handled =true;
			}
		}
		protected void baseTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// While ReadOnly, key-down handling is also suppressed, on top of the inner box's own
			// read-only state.
			if(ReadOnly)
				e.Handled = true;
			
			if(e.Control)
				ControlKeyF =true;
		}
		protected void baseTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			// Any key release clears the flag, even if Ctrl itself is still held.
			ControlKeyF =false;
		}
		/// <summary>
		/// Public, so other code can also raise TextBoxEditFinish directly.
		/// </summary>
		public void OnEditFinishTextBox(TextBoxEditFinishEventArgs e)
		{
			if(TextBoxEditFinish != null)
			{
				TextBoxEditFinish(this, e);
			}
		}

		//テキストボックス領域がクリックされた時
		protected void baseTextBox_MouseDown(object sender, MouseEventArgs me)
		{
			// The event arguments carry coordinates relative to the inner TextBox, not to this
			// control.
			OnMouseDown(me);
		}
		//++++++++++++++++++++++++++++++++++++
		//  外部アクセス用インスタンス
		//++++++++++++++++++++++++++++++++++++
		public Image BackImage
		{
			get
			{
				return backImage;
			}
			set
			{
				backImage = value;
			}
		}

		public Color BaseTextBoxBackColor
		{ 
			get
			{
				return baseTextBox.BackColor;
			}
			set
			{
				// Both colours are set so that any area of the wrapper not covered by the inner
				// box shows the same colour.
				baseTextBox.BackColor =value;
				base.BackColor =value;
			}
		}
		public Point BaseTextBoxLocation
		{
			get
			{
				return baseTextBox.Location;
			}
			set
			{
				baseTextBox.Location =value;
			}
		}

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

		public override Font Font
		{
			get
			{
				return baseTextBox.Font;
			}
			set
			{
				baseTextBox.Font = value;
			}
		}

		public override Color ForeColor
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
		public bool baseTabStop
		{
			get
			{
				return baseTextBox.TabStop;
			}
			set
			{
				baseTextBox.TabStop = value;
			}
		}
		/// <summary>
		/// Reads and writes only the inner box's text, so text changes are reported through
		/// MnTextChangedEvent rather than through the wrapper's own Text.
		/// </summary>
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

#region MnTextBox members
		/// <summary>
		/// Public, so outside code can reach the inner TextBox directly and bypass the forwarding
		/// properties.
		/// </summary>
		public TextBox baseTextBox;
		public Image backImage;
		private bool ControlKeyF;
#endregion


	}
}
#endregion
