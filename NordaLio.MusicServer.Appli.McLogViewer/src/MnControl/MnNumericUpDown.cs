// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnNumericUpDown.cs (namespace renamed to McLogViewer).
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// MnNumericUpDown の概要の説明です。
	/// </summary>
	public class MnNumericUpDown : Control 
	{
		// 初期入力値
		public int Increment 
		{
			// Step size for both buttons and for the Up/Down arrow keys. The constructor sets it
			// to 1.
			get { return increment; }
			set { increment = value; }
		}
		public bool Loop 
		{
			// When true, stepping past an end wraps to the other end. When false, the value stays
			// at that end.
			get { return loop; }
			set { loop = value; }
		}
		public int Maximum 
		{
			get { return maximum; }
			set { maximum = value; }
		}
		public int Minimum 
		{
			get { return minimum; }
			set { minimum = value; }
		}
		/// <summary>
		/// Setting Value also rewrites the text box, which is what the user sees. The number is
		/// stored as given, without being compared to Minimum or Maximum.
		/// </summary>
		public int Value 
		{
			get { return updownValue; }
			set 
			{ 
				updownValue = value; 
				// The null check matters because the constructor assigns Value = 0 before the text
				// box is created.
				if (baseMnTextBox != null)
					baseMnTextBox.Text = updownValue.ToString();
			}
		}
		public int IntervalTime
		{
			// The getter reads only the up button, but the setter writes both, so the two buttons
			// share one timing as long as it is set through here.
			get { return baseMnButtonUp.IntervalTime; }
			set 
			{
				baseMnButtonUp.IntervalTime = value;
				baseMnButtonDown.IntervalTime = value;
			}
		}
		public int StartTime
		{
			// Same pattern as IntervalTime: read from the up button, written to both.
			get { return baseMnButtonUp.StartTime; }
			set 
			{
				baseMnButtonUp.StartTime = value;
				baseMnButtonDown.StartTime = value;
			}
		}
		public Point UpBtnLocation 
		{
			get { return baseMnButtonUp.Location; }
			set { baseMnButtonUp.Location = value; }
		}
		public Size UpBtnSize 
		{
			get { return baseMnButtonUp.Size; }
			set { baseMnButtonUp.Size = value; }
		}
		public Image ImageNormalUp 
		{
			get { return baseMnButtonUp.NormalImage; }
			set { baseMnButtonUp.NormalImage = value; }
		}
		public Image ImagePushUp 
		{
			get { return baseMnButtonUp.PushImage; }
			set { baseMnButtonUp.PushImage = value; }
		}
		public Image ImageDisableUp 
		{
			get { return baseMnButtonUp.DisableImage; }
			set { baseMnButtonUp.DisableImage = value; }
		}
		public Image ImageHoverUp 
		{
			get { return baseMnButtonUp.HoverImage; }
			set { baseMnButtonUp.HoverImage = value; }
		}
		public Point DownBtnLocation 
		{
			get { return baseMnButtonDown.Location; }
			set { baseMnButtonDown.Location = value; }
		}
		public Size DownBtnSize 
		{
			get { return baseMnButtonDown.Size; }
			set { baseMnButtonDown.Size = value; }
		}
		public Image ImageNormalDown 
		{
			get { return baseMnButtonDown.NormalImage; }
			set { baseMnButtonDown.NormalImage = value; }
		}
		public Image ImagePushDown 
		{
			get { return baseMnButtonDown.PushImage; }
			set { baseMnButtonDown.PushImage = value; }
		}
		public Image ImageDisableDown 
		{
			get { return baseMnButtonDown.DisableImage; }
			set { baseMnButtonDown.DisableImage = value; }
		}
		public Image ImageHoverDown 
		{
			get { return baseMnButtonDown.HoverImage; }
			set { baseMnButtonDown.HoverImage = value; }
		}
		public override Image BackgroundImage 
		{
			get { return baseMnTextBox.BackgroundImage; }
			set { baseMnTextBox.BackgroundImage = value; }
		}
		public override Font Font 
		{
			get 
			{ 
				// Until the text box exists, Font reads as null and writes are dropped. ForeColor
				// below does the same, using Color.Empty.
				if (baseMnTextBox != null)
					return baseMnTextBox.Font; 
				return null;
			}
			set 
			{ 
				if (baseMnTextBox != null)
					baseMnTextBox.Font = value; 
			}
		}
		public override System.Drawing.Color ForeColor 
		{
			get 
			{
				if (baseMnTextBox != null)
					return baseMnTextBox.ForeColor; 
				return Color.Empty;
			}
			set 
			{
				if (baseMnTextBox != null)
					baseMnTextBox.ForeColor = value; 
			}
		}
		public Size MnTextBoxSize 
		{
			get { return baseMnTextBox.Size; }
			set { baseMnTextBox.Size = value; }
		}
		public bool ReadOnly 
		{
			get { return baseMnTextBox.ReadOnly; }
			set { baseMnTextBox.ReadOnly = value; }
		}
		public System.Windows.Forms.HorizontalAlignment TextAlign 
		{
			get { return baseMnTextBox.TextAlign; }
			set { baseMnTextBox.TextAlign = value; }
		}
		public System.Drawing.Color TextBoxBackColor
		{
			// These three go to the text box's BaseTextBox* properties. They are separate from
			// MnTextBoxSize, which sets the text box control's own Size.
			get { return baseMnTextBox.BaseTextBoxBackColor; }
			set { baseMnTextBox.BaseTextBoxBackColor = value; }
		}
		public System.Drawing.Point TextBoxLocation
		{
			get { return baseMnTextBox.BaseTextBoxLocation; }
			set { baseMnTextBox.BaseTextBoxLocation = value; }
		}
		public System.Drawing.Size TextBoxSize
		{
			get { return baseMnTextBox.BaseTextBoxSize; }
			set { baseMnTextBox.BaseTextBoxSize = value; }
		}


		// ボタンコントロール
		private MnButton baseMnButtonUp;
		/// <summary>
		/// Created in the constructor. The pass-through properties above dereference these
		/// children.
		/// </summary>
		private MnButton baseMnButtonDown;

		// テキストボックスコントロール
		private MnTextBox baseMnTextBox;

		// 制御設定
		private bool loop;			// ループするかどうかを設定　true;制御はループする 
		private int increment;		// Valueを上下する時の変化量の設定 
		private int maximum;		// 制御の最大値
		private int minimum;		// 制御の最小値
		/// <summary>
		/// The step handlers read this field directly but write through Value, so the text box
		/// follows.
		/// </summary>
		private int updownValue;	// 設定値

		// ユーザイベント定義を行う。
		public event System.EventHandler MnValueChangedEvent;

		/// <summary>
		/// Order matters here. The buttons and the text box must exist before the style setters at
		/// the end, which all forward to them. The text box also needs its first Text set
		/// explicitly, because Value = 0 ran while it was still null.
		/// </summary>
		public MnNumericUpDown()
		{
			// コントロール名を指定する
			this.Name = "MnNumericUpDown";

			// 初期値のセット
			this.Value = 0;

			// ボタンクリックイベントの登録
			this.baseMnButtonUp = new MnButton();
			this.baseMnButtonDown = new MnButton();
			this.Controls.Add(this.baseMnButtonUp);
			this.Controls.Add(this.baseMnButtonDown);
			// MnButtonStartEvent goes to the click handler and MnButtonDownHoldEvent to the hold
			// handler. Both handlers apply the same range and wrap logic.
			this.baseMnButtonUp.MnButtonStartEvent 
				+= new System.EventHandler(this.baseMnButtonUp_OnClick);
			this.baseMnButtonUp.MnButtonDownHoldEvent 
				+= new System.EventHandler(this.baseMnButtonUp_OnDownHold);

			this.baseMnButtonDown.MnButtonStartEvent 
				+= new System.EventHandler(this.baseMnButtonDown_OnClick);
			this.baseMnButtonDown.MnButtonDownHoldEvent 
				+= new System.EventHandler(this.baseMnButtonDown_OnDownHold);

			// Enabling or disabling this control is mirrored onto both buttons.
			this.EnabledChanged += new EventHandler(this.baseMnButton_OnEnabledChanged);

			// テキストボックス変更イベントの登録
			this.baseMnTextBox = new MnTextBox();
			this.baseMnTextBox.Location = new System.Drawing.Point(0,0);
			this.Controls.Add(this.baseMnTextBox);

			this.baseMnTextBox.Text = this.Value.ToString();
			// Changes reported by the text box are passed outward as MnValueChangedEvent.
			this.baseMnTextBox.MnTextChangedEvent += new EventHandler(this.MnNumericUpDown_OnValueChanged);
			// A click in the text box moves focus to this control, so OnKeyDown here handles
			// digits and arrows.
			this.baseMnTextBox.MouseDown += new MouseEventHandler(this.baseMntextBox_MouseDown);

			// No child takes a tab stop, so Tab lands on this control itself, and OnPaint marks it
			// with the focus rectangle.
			this.baseMnButtonDown.TabStop = false;
			this.baseMnButtonUp.TabStop = false;
			this.baseMnTextBox.TabStop = false;
			this.baseMnTextBox.baseTabStop = false;
			this.baseMnTextBox.Show();

			// デフォルトテキストボックス背景色
			this.TextBoxBackColor =  Color.FromArgb(99,109,181);
			this.Font = new Font("MS UI Gothic",13F,FontStyle.Regular,GraphicsUnit.Point,((byte)(128)));			// デフォルトフォント
			this.ForeColor = Color.FromArgb(255,255,255);// デフォルトフォントカラー
			this.ReadOnly = true;							// デフォルト編集不可
			this.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;	// 文字列位置（default:）
			this.StartTime = 300;
			this.IntervalTime = 50;
			this.Loop = true;
			this.Increment = 1;
		}

		/// <summary>
		/// Draws only the focus cue; the children paint themselves. OnEnter and OnLeave invalidate
		/// so the cue appears and disappears.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// オブジェクトにフォーカスがある場合はフォーカスを描画する
			if (this.Focused)
				ControlPaint.DrawFocusRectangle(pe.Graphics,this.ClientRectangle);

			base.OnPaint(pe);
		}

		/// <summary>
		/// Raises MnValueChangedEvent with this control as sender, with the same body as
		/// MnNumericUpDown_OnValueChanged.
		/// </summary>
		protected void OnValueChanged(object sender,EventArgs e)
		{
			if(this.MnValueChangedEvent != null)
				this.MnValueChangedEvent(this, e);
		}

		/// <summary>
		/// Arrow keys are claimed as input keys so they reach OnKeyDown instead of moving focus
		/// between controls.
		/// </summary>
		protected override bool IsInputKey(Keys key)
		{
			switch(key)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey(key);
			}
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			// ProcessKeyEventArgs raises this control's own key events for the message, so keys
			// sent to a child such as the text box still run OnKeyDown and OnKeyUp here.
			this.ProcessKeyEventArgs(ref m);
			
			return base.ProcessKeyPreview (ref m);
		}

		protected override void OnKeyDown(KeyEventArgs key)
		{
			// Same number as Value, taken as a working copy for the digit arithmetic below.
			int newNumValue = int.Parse(this.Value.ToString());
			
			Trace.WriteLine("KeyValue: " + key.KeyValue);
			Trace.WriteLine("KeyCode: " + key.KeyCode);

			// アップダウンボタン
			if (key.KeyCode == Keys.Up)
			{
				// The button is shown pressed while the key is down, and OnKeyUp sets it back to
				// Normal. Each key repeat of KeyDown steps once more.
				this.baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Push;
				this.baseMnButtonUp_OnClick(this, new EventArgs());
				return;
			}

			if(key.KeyCode == Keys.Down)
			{
				this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Push;
				this.baseMnButtonDown_OnClick(this, new EventArgs());
				return;
			}

			if(key.KeyCode == Keys.D0 ||
			   key.KeyCode == Keys.D1 ||
			   key.KeyCode == Keys.D2 ||
			   key.KeyCode == Keys.D3 ||
			   key.KeyCode == Keys.D4 ||
			   key.KeyCode == Keys.D5 ||
			   key.KeyCode == Keys.D6 ||
			   key.KeyCode == Keys.D7 ||
			   key.KeyCode == Keys.D8 ||
			   key.KeyCode == Keys.D9)
			{
				// Top-row digit keys have key codes equal to the characters '0' to '9', so this
				// appends the digit. For example, Value 12 and key 3 give 12 * 10 + 3 = 123.
				newNumValue = newNumValue * 10 + (key.KeyValue - (int)'0');
				this.Value = newNumValue;
				return;
			}

			if(key.KeyCode == Keys.NumPad0 ||
			   key.KeyCode == Keys.NumPad1 ||
			   key.KeyCode == Keys.NumPad2 ||
			   key.KeyCode == Keys.NumPad3 ||
			   key.KeyCode == Keys.NumPad4 ||
			   key.KeyCode == Keys.NumPad5 ||
			   key.KeyCode == Keys.NumPad6 ||
			   key.KeyCode == Keys.NumPad7 ||
			   key.KeyCode == Keys.NumPad8 ||
			   key.KeyCode == Keys.NumPad9)
			{
				newNumValue = newNumValue * 10 + (key.KeyValue - (int)'\u0060');
				this.Value = newNumValue;
				return;
			}

			if(key.KeyCode == Keys.Back ||
			   key.KeyCode == Keys.Delete)
			{
				// Back and Delete both drop the last digit by integer division. 1234 becomes 123,
				// and a single digit becomes 0.
				newNumValue = newNumValue/10;
				this.Value = newNumValue;
				return;
			}
			
		}
		
		protected void baseMntextBox_MouseDown(object sender,MouseEventArgs me)
		{
			this.Focus();
		}


		protected override void OnKeyUp(KeyEventArgs key)
		{
			// Sets the button picture back from Push, which OnKeyDown set, to Normal.
			if (key.KeyCode == Keys.Up)
			{
				this.baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Normal;
				return;
			}

			if(key.KeyCode == Keys.Down)
			{
				this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
				return;
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			// Repaints so OnPaint draws the focus rectangle now that this control has focus.
			this.Invalidate();
			
		}

		protected override void OnLeave(EventArgs e)
		{
			// Repaints so the focus rectangle is erased.
			this.Invalidate();
		}

		
		// ボタンメソッド =======
		protected void baseMnButtonUp_OnClick(object sender, EventArgs e)
		{
			// A step is taken only if the result stays within Minimum..Maximum. With Minimum 0,
			// Maximum 10 and Increment 1, a value of 9 becomes 10. At 10 the step would give 11,
			// so the value wraps to 0 with Loop on and stays 10 with Loop off.
			if(((this.updownValue + increment) >= minimum) && 
				((this.updownValue + increment) <= this.maximum))
			{
				this.Value = this.updownValue + increment ;
			}
			else if ((this.updownValue >= this.maximum) && loop)	
			{
				this.Value = minimum;
			}
		}
		protected void baseMnButtonUp_OnDownHold(object sender, EventArgs e)
		{
			// Same logic as baseMnButtonUp_OnClick, run on each hold repeat.
			if(((this.updownValue + increment) >= minimum) && 
				((this.updownValue + increment) <= this.maximum))
				this.Value = this.updownValue + increment ;
			else if ((this.updownValue >= this.maximum) && loop)	
				this.Value = minimum;
		}

		protected void baseMnButtonDown_OnClick(object sender, EventArgs e)
		{
			// Mirror of the up step. With Minimum 0, Maximum 10 and Increment 1, a value of 1
			// becomes 0. At 0 the step would give -1, so with Loop on and the value at or above
			// Minimum it wraps to 10.
			if(((this.updownValue - increment) >= minimum) && 
				((this.updownValue - increment) <= this.maximum))
				this.Value = this.updownValue - increment ;
			else if ((this.updownValue >= minimum) && loop)	
				this.Value = this.maximum;
		}
		protected void baseMnButtonDown_OnDownHold(object sender, EventArgs e)
		{
			// Same logic as baseMnButtonDown_OnClick, run on each hold repeat.
			if(((this.updownValue - increment) >= minimum) && 
				((this.updownValue - increment) <= this.maximum))
				this.Value = this.updownValue - increment ;
			else if ((this.updownValue >= minimum) && loop)	
				this.Value = this.maximum;
		}
		protected void baseMnButton_OnEnabledChanged(object sender, EventArgs e)
		{
			// 上下ボタンの有効無効化
			if(this.Enabled == false)
			{
				// Disabling sets both Enabled and the Disable picture state. Enabling returns both
				// to Normal, which also clears any Push left from a held key.
				this.baseMnButtonUp.Enabled = false;
				this.baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Disable;
				this.baseMnButtonDown.Enabled = false;
				this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Disable;
			}
			else
			{
				this.baseMnButtonUp.Enabled = true;
				this.baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Normal;
				this.baseMnButtonDown.Enabled = true;
				this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
			}
		}
		// ====================
		protected void MnNumericUpDown_OnValueChanged(object sender, EventArgs e)
		{
			// Forwards the text box's change notification with this control as sender, so
			// subscribers see this control rather than the inner text box.
			if(this.MnValueChangedEvent != null)
				this.MnValueChangedEvent(this ,e);
		}
	}
}
