/*
 * Builds a numeric spinner from a text box that shows Value and two buttons that step it by
 * Increment within Minimum and Maximum, wrapping when Loop is set. Clicks, button holds and the
 * Up/Down keys all follow the same stepping rules. Digit keys append to Value, and Backspace or
 * Delete drop its last digit. Every write to Value updates the text box, and the text box's
 * MnTextChangedEvent is forwarded as MnValueChangedEvent. Most appearance properties pass straight
 * through to the inner buttons or text box.
 */
using	System;
using	System.Drawing;
using	System.ComponentModel;
using	System.Windows.Forms;

using	System.Diagnostics;


namespace	NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnNumericUpDown の概要の説明です。
	/// </summary>
	public class MnNumericUpDown : Control
	{
		#region フォームデザイナで設定される変数...
		MnButton		baseMnButtonUp;
		MnButton		baseMnButtonDown;
		MnTextBox		baseMnTextBox;
		bool			loop			= false;
		int				increment		= 0;
		/// <summary>
		/// Maximum and Minimum start at 0 and the constructor leaves them there, so both buttons
		/// keep Value at 0 until a range is set.
		/// </summary>
		int				maximum			= 0;
		int				minimum			= 0;
		int				updownValue		= 0;
		/// <summary>
		/// Backing delegate for MnValueChangedEvent. The add and remove accessors are marked
		/// Synchronized, so they lock on this instance while changing it.
		/// </summary>
		private	EventHandler valueChangedHandler = null;
        public event EventHandler MnValueChangedEvent
        {
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
            add
            {
                valueChangedHandler += value;
            }

            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
            remove
            {
                valueChangedHandler -= value;
            }
        }
		#endregion

		#region Public...
		public MnNumericUpDown()
		{
			//イベントのイニシャライズ
			Name		= "MnNumericUpDown";

			//変数の初期化.
			this.Value	= 0;

			//MnBTN生成
			baseMnButtonUp	= new MnButton();
			baseMnButtonDown	= new MnButton();

			//Control登録
			this.Controls.Add( baseMnButtonUp );
			this.Controls.Add( baseMnButtonDown );

			baseMnButtonUp.MnButtonStartEvent	+=new EventHandler( baseMnButtonUp_OnClick );
			baseMnButtonUp.MnButtonDownHoldEvent+= new EventHandler( baseMnButtonUp_OnDownHold );

			baseMnButtonDown.MnButtonStartEvent	+=new EventHandler( baseMnButtonDown_OnClick );
			baseMnButtonDown.MnButtonDownHoldEvent+= new EventHandler( baseMnButtonDown_OnDownHold );

			this.EnabledChanged		+= new EventHandler( baseMnButton_OnEnabledChanged );

			//MnTextBox生成
			baseMnTextBox	= new MnTextBox();
			baseMnTextBox.Location	= new System.Drawing.Point(0,0);

			//Control登録
			this.Controls.Add( baseMnTextBox );
			// Value was set before the text box existed, so the setter skipped the text update;
			// the text is filled in here instead.
			baseMnTextBox.Text	= this.Value.ToString();

				//イベント登録
			baseMnTextBox.MnTextChangedEvent	+= new EventHandler( this.MnNumericUpDown_OnValueChanged );
			// Clicking the text box moves focus to this control, so key handling and the focus
			// rectangle belong to the whole spinner.
			baseMnTextBox.MouseDown	+=new MouseEventHandler(baseMntextBox_MouseDown);
			//フォームデザイナでの初期設定値
			baseMnButtonDown.TabStop	= false;
			baseMnButtonUp.TabStop	= false;
			baseMnTextBox.TabStop	= false;
			baseMnTextBox.baseTabStop	= false;
			baseMnTextBox.Show( );
			this.TextBoxBackColor	= Color.FromArgb( 99, 109, 181 );
			this.Font				= new System.Drawing.Font("MS UI Gothic", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)) );
			this.ForeColor			= Color.FromArgb( 255,255,255 );
			this.ReadOnly			= true;
			this.TextAlign			= HorizontalAlignment.Center;
			// These timing values are copied to both buttons through the properties below.
			this.StartTime			= 300;
			this.IntervalTime		= 50;
			this.Loop				= true;
			this.Increment			= 1;

		}
		#endregion	//Public...

		#region Protcted...

		/// <summary>
		/// The focus rectangle is drawn only while focused, and OnEnter and OnLeave invalidate so
		/// it appears and disappears.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			if( Focused == true )
			{
				ControlPaint.DrawFocusRectangle( pe.Graphics, this.ClientRectangle );
			}
			base.OnPaint (pe);

		}

		protected void OnValueChanged(object sender, EventArgs e)
		{
            if ( valueChangedHandler != null )
            {
                valueChangedHandler( this, e );
            }
		}

		/// <summary>
		/// Arrow keys count as input keys, so they reach OnKeyDown instead of moving focus.
		/// </summary>
		protected override bool IsInputKey(Keys key)
		{
			switch( key )
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey(key);
			}
		}

		/// <summary>
		/// Key messages that reach a child first, such as the text box, are raised here as this
		/// control's own key events. Typing into the child therefore still runs OnKeyDown and
		/// OnKeyUp.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			this.ProcessKeyEventArgs(ref m);//現在のイベント引数を処理用にメッセージに格納する。
			return base.ProcessKeyPreview(ref m);
		}

		protected override void OnKeyDown(KeyEventArgs key)
		{
			int value;
			value	= int.Parse( this.Value.ToString());

			Trace.WriteLine( "KeyValue: " + key.KeyValue );
			Trace.WriteLine( "KeyCode: " + key.KeyCode );

			// Up and Down show the matching button as pushed until OnKeyUp restores it, and step
			// Value through the click handlers.
			if( key.KeyCode == Keys.Up )
			{
				baseMnButtonUp.ButtonStatus	= MnButton.BtnStatus.Push;
				baseMnButtonUp_OnClick( this, new EventArgs() );
			}
			else if( key.KeyCode == Keys.Down )
			{
				baseMnButtonDown.ButtonStatus	= MnButton.BtnStatus.Push;
				baseMnButtonDown_OnClick( this, new EventArgs() );
			}
			else if( key.KeyCode == Keys.D0 || key.KeyCode == Keys.D1 || key.KeyCode == Keys.D2 || key.KeyCode == Keys.D3 || key.KeyCode == Keys.D4 ||
				key.KeyCode == Keys.D5 || key.KeyCode == Keys.D6 || key.KeyCode == Keys.D7 || key.KeyCode == Keys.D8 || key.KeyCode == Keys.D9 )
			{
				// Keys.D0 to Keys.D9 have key values 0x30 to 0x39, so subtracting 0x30 gives the
				// digit, which is appended: Value 12 and key 5 give 125.
				value	= (value * 10 ) + ( key.KeyValue - 0x30 );
				this.Value = value;

				return;
			}
			else if( key.KeyCode == Keys.NumPad0 || key.KeyCode == Keys.NumPad1 || key.KeyCode == Keys.NumPad2 || key.KeyCode == Keys.NumPad3 || key.KeyCode == Keys.NumPad4 ||
				key.KeyCode == Keys.NumPad5 || key.KeyCode == Keys.NumPad6 || key.KeyCode == Keys.NumPad7 || key.KeyCode == Keys.NumPad8 || key.KeyCode == Keys.NumPad9 )
			{
				// Numeric pad keys start at 0x60, so the same append applies after subtracting
				// 0x60.
				value	= (value * 10 ) + ( key.KeyValue - 0x60 );
				this.Value = value;

				return;
			}
			else if( key.KeyCode == Keys.Back || key.KeyCode == Keys.Delete )
			{
				// Integer division drops the last digit: 125 becomes 12, and a single digit
				// becomes 0.
				value	= value / 10;
				this.Value = value;
			}
		}

		protected void baseMntextBox_MouseDown(object sender, MouseEventArgs me)
		{
			this.Focus();
		}

		protected override void OnKeyUp(KeyEventArgs key)
		{
			if( key.KeyCode == Keys.Up )
			{
				baseMnButtonUp.ButtonStatus	= MnButton.BtnStatus.Normal;
			}
			else if( key.KeyCode == Keys.Down )
			{
				baseMnButtonDown.ButtonStatus	= MnButton.BtnStatus.Normal;
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			this.Invalidate();
		}

		protected override void OnLeave(EventArgs e)
		{
			this.Invalidate();
		}
		/// <summary>
		/// Steps up when the result stays within Minimum..Maximum. Otherwise, with Loop set and
		/// Value at or above Maximum, it wraps to Minimum. With range 0–10 and Increment 1, Value
		/// 10 becomes 0. With Increment 3, Value 9 stays 9, because 12 is out of range and 9 is
		/// below Maximum.
		/// </summary>
		protected void baseMnButtonUp_OnClick(object sender, System.EventArgs e)
		{
			if( updownValue + increment >= minimum && updownValue + increment <= maximum )
			{
				this.Value	= updownValue + increment;
			}
			else if( updownValue >= maximum && loop == true )
			{
				this.Value	= minimum;
			}
		}

		/// <summary>
		/// Applies the same rule as a click, for the button's hold event.
		/// </summary>
		protected void baseMnButtonUp_OnDownHold(object sender, System.EventArgs e)
		{
			if( updownValue + increment >= minimum && updownValue + increment <= maximum )
			{
				this.Value	= updownValue + increment;
			}
			else if( updownValue >= maximum && loop == true )
			{
				this.Value	= minimum;
			}
		}

		/// <summary>
		/// Steps down within the range. Otherwise, with Loop set and Value at or above Minimum, it
		/// wraps to Maximum. With range 0–10 and Increment 3, Value 0 becomes 10, and so does Value
		/// 2, since 2 - 3 is out of range.
		/// </summary>
		protected void baseMnButtonDown_OnClick(object sender, System.EventArgs e)
		{
			if( updownValue - increment >= minimum && updownValue - increment <= maximum )
			{
				this.Value	= updownValue - increment;
			}
			else if( updownValue >= minimum && loop == true )
			{
				this.Value	= maximum;
			}
		}

		protected void baseMnButtonDown_OnDownHold(object sender, System.EventArgs e)
		{
			if( updownValue - increment >= minimum && updownValue - increment <= maximum )
			{
				this.Value	= updownValue - increment;
			}
			else if( updownValue >= minimum && loop == true )
			{
				this.Value	= maximum;
			}
		}

		/// <summary>
		/// Mirrors the control's Enabled state onto both buttons, using the Disable status while
		/// off and Normal while on.
		/// </summary>
		protected void baseMnButton_OnEnabledChanged(object sender, System.EventArgs e)
		{
			if( this.Enabled == false )
			{
				baseMnButtonUp.Enabled	= false;
				baseMnButtonUp.ButtonStatus	= MnButton.BtnStatus.Disable;
				baseMnButtonDown.Enabled	= false;
				baseMnButtonDown.ButtonStatus	= MnButton.BtnStatus.Disable;
			}
			else//this.Enabled == true
			{
				baseMnButtonUp.Enabled	= true;
				baseMnButtonUp.ButtonStatus	= MnButton.BtnStatus.Normal;
				baseMnButtonDown.Enabled	= true;
				baseMnButtonDown.ButtonStatus	= MnButton.BtnStatus.Normal;
			}
		}

		/// <summary>
		/// Forwards the text box's MnTextChangedEvent as MnValueChangedEvent, with this control as
		/// sender.
		/// </summary>
		protected void MnNumericUpDown_OnValueChanged( object sender, EventArgs e )
		{
			// Value 値が変更されたとき
            if ( valueChangedHandler != null )
            {
                valueChangedHandler( this, e );
            }
		}

		#endregion	//Protcted...

		#region Propaties...
		public int Increment
		{
			get
			{
				return this.increment;
			}
			set
			{
				this.increment	= value;
			}
		}

		public bool Loop
		{
			get
			{
				return this.loop;
			}
			set
			{
				this.loop	= value;
			}
		}

		public int Maximum
		{
			get
			{
				return this.maximum;
			}
			set
			{
				this.maximum	= value;
			}
		}

		public int Minimum
		{
			get
			{
				return this.minimum;
			}
			set
			{
				this.minimum	= value;
			}
		}

		public int Value
		{
			get
			{
				return this.updownValue;
			}
			set
			{
				// Stores the value as given, since range rules apply only in the button handlers,
				// and mirrors the number into the text box once it exists.
				this.updownValue	= value;
				if( this.baseMnTextBox != null )
				{
					this.baseMnTextBox.Text	= this.updownValue.ToString();
				}
			}
		}

		public int IntervalTime
		{
			get
			{
				// Read from the up button only; the setter writes both buttons, so they stay
				// equal.
				return this.baseMnButtonUp.IntervalTime;
			}
			set
			{
				this.baseMnButtonUp.IntervalTime	= value;
				this.baseMnButtonDown.IntervalTime	= value;
			}
		}

		public int StartTime
		{
			get
			{
				return this.baseMnButtonUp.StartTime;
			}
			set
			{
				this.baseMnButtonUp.StartTime	= value;
				this.baseMnButtonDown.StartTime	= value;
			}
		}

		public Point	UpBtnLocation
		{
			get
			{
				return this.baseMnButtonUp.Location;
			}
			set
			{
				this.baseMnButtonUp.Location	= value;
			}
		}

		public Size	UpBtnSize
		{
			get
			{
				return this.baseMnButtonUp.Size;
			}
			set
			{
				this.baseMnButtonUp.Size	= value;
			}
		}

		public Image ImageNormalUp
		{
			get
			{
				return this.baseMnButtonUp.NormalImage;
			}
			set
			{
				this.baseMnButtonUp.NormalImage	= value;
			}
		}

		public Image ImagePushUp
		{
			get
			{
				return this.baseMnButtonUp.PushImage;
			}
			set
			{
				this.baseMnButtonUp.PushImage	= value;
			}
		}

		public Image ImageDisableUp
		{
			get
			{
				return this.baseMnButtonUp.DisableImage;
			}
			set
			{
				this.baseMnButtonUp.DisableImage	= value;
			}
		}

		public Image ImageHoverUp
		{
			get
			{
				return this.baseMnButtonUp.HoverImage;
			}
			set
			{
				this.baseMnButtonUp.HoverImage	= value;
			}
		}

		public Point	DownBtnLocation
		{
			get
			{
				return this.baseMnButtonDown.Location;
			}
			set
			{
				this.baseMnButtonDown.Location	= value;
			}
		}

		public Size	DownBtnSize
		{
			get
			{
				return this.baseMnButtonDown.Size;
			}
			set
			{
				this.baseMnButtonDown.Size	= value;
			}
		}

		public Image ImageNormalDown
		{
			get
			{
				return this.baseMnButtonDown.NormalImage;
			}
			set
			{
				this.baseMnButtonDown.NormalImage	= value;
			}
		}

		public Image ImagePushDown
		{
			get
			{
				return this.baseMnButtonDown.PushImage;
			}
			set
			{
				this.baseMnButtonDown.PushImage	= value;
			}
		}

		public Image ImageDisableDown
		{
			get
			{
				return this.baseMnButtonDown.DisableImage;
			}
			set
			{
				this.baseMnButtonDown.DisableImage	= value;
			}
		}

		public Image ImageHoverDown
		{
			get
			{
				return this.baseMnButtonDown.HoverImage;
			}
			set
			{
				this.baseMnButtonDown.HoverImage	= value;
			}
		}

		/// <summary>
		/// The background image belongs to the inner text box, not to this control.
		/// </summary>
		public override Image BackgroundImage
		{
			get
			{
				return this.baseMnTextBox.BackgroundImage;
			}
			set
			{
				this.baseMnTextBox.BackgroundImage	= value;
			}
		}

		public override Font	Font
		{
			get
			{
				// While the text box does not yet exist, Font returns null and ForeColor an empty
				// Color, and setting either has no effect.
				if( this.baseMnTextBox != null )
				{
					return this.baseMnTextBox.Font;
				}
				return null;
			}
			set
			{
				if( this.baseMnTextBox != null )
				{
					this.baseMnTextBox.Font	= value;
				}
			}
		}

		public override Color	ForeColor
		{
			get
			{
				if( this.baseMnTextBox != null )
				{
					return this.baseMnTextBox.ForeColor;
				}
				return new Color();
			}
			set
			{
				if( this.baseMnTextBox != null )
				{
					this.baseMnTextBox.ForeColor	= value;
				}
			}
		}

		public Size		MnTextBoxSize
		{
			get
			{
				return this.baseMnTextBox.Size;
			}
			set
			{
				this.baseMnTextBox.Size	= value;
			}
		}

		public bool		ReadOnly
		{
			get
			{
				return this.baseMnTextBox.ReadOnly;
			}
			set
			{
				this.baseMnTextBox.ReadOnly	= value;
			}
		}

		public HorizontalAlignment	TextAlign
		{
			get
			{
				return this.baseMnTextBox.TextAlign;
			}
			set
			{
				this.baseMnTextBox.TextAlign	= value;
			}
		}

		public Color	TextBoxBackColor
		{
			get
			{
				// These three map onto the text box's own BaseTextBox properties.
				return this.baseMnTextBox.BaseTextBoxBackColor;
			}
			set
			{
				this.baseMnTextBox.BaseTextBoxBackColor	= value;
			}
		}

		public Point	TextBoxLocation
		{
			get
			{
				return this.baseMnTextBox.BaseTextBoxLocation;
			}
			set
			{
				this.baseMnTextBox.BaseTextBoxLocation	= value;
			}
		}

		public Size		TextBoxSize
		{
			get
			{
				return this.baseMnTextBox.BaseTextBoxSize;
			}
			set
			{
				this.baseMnTextBox.BaseTextBoxSize	= value;
			}
		}
		#endregion	//Propaties...
	}
}
