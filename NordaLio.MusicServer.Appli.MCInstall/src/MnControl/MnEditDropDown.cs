/*
 * Builds a drop-down picker from three child controls: a hidden ComboBox that keeps the items and
 * the selected index, an MnButton that opens its list, and an MnTextBox that shows the chosen
 * item. Up and Down keys, the button and the list all change the combo box, whose
 * SelectedIndexChanged handler copies the item text into the text box and raises
 * MnSelectedIndexChanged. Each time the list opens, a worker thread polls DroppedDown through
 * Invoke until the list closes, then puts the button back to Normal. Most properties pass straight
 * through to the button or the text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	/// <summary>
	/// Summary description for MnEditDropDown.
	/// </summary>
	public class MnEditDropDown : System.Windows.Forms.Control
	{
		#region define private prpority
		/// <summary>
		/// form button
		/// </summary>
		private MnButton baseMnButtonDown ;	
		/// <summary>
		/// form textbox
		/// </summary>
		private MnTextBox baseMnTextBox ;
		/// <summary>
		/// form combobox
		/// </summary>
		public ComboBox baseComboBox ;
		/// <summary>
		/// Worker started by baseComboBox_DropDown; each opening of the list replaces this
		/// reference with a new thread.
		/// </summary>
		private Thread thread ;
		#endregion
		/// <summary>
		/// Backing delegate for MnSelectedIndexChanged; it stays null until a handler is added, so
		/// it is checked before each call.
		/// </summary>
		private System.EventHandler MnSelectedIndexChangedEvent;

		/// <summary>
		/// Selected Index Changed event
		/// </summary>
		public event System.EventHandler MnSelectedIndexChanged
		{
			add
			{
				MnSelectedIndexChangedEvent += value ;
			}
			remove
			{
				MnSelectedIndexChangedEvent -= value ;
			}
		}

		/// <summary>
		/// construfer
		/// </summary>
		public MnEditDropDown()
		{
			this.Name = "MnEditDropDown";
			baseComboBox = new ComboBox() ;
			// The combo box is never shown; it only holds the items and the selection that the
			// button and text box act on.
			baseComboBox.Visible = false;
			baseComboBox.Location = new System.Drawing.Point(0, 8);
			baseComboBox.Size = new System.Drawing.Size(250, 10);
			this.Controls.Add(baseComboBox) ;
			baseComboBox.SelectedIndexChanged += new EventHandler(this.baseComboBox_OnSelectedIndexChanged);
			baseComboBox.DropDown +=new EventHandler(this.baseComboBox_DropDown);

			baseMnButtonDown = new MnButton() ;
			this.Controls.Add(baseMnButtonDown) ;
			baseMnButtonDown.MnButtonStartEvent +=new EventHandler(baseMnButtonDown_OnClick);

			baseMnTextBox = new MnTextBox() ;
			baseMnTextBox.Location = new Point(0,0);
			this.Controls.Add(baseMnTextBox) ;

			// No child takes a tab stop, so focus stays on this control and its own key overrides
			// handle the arrows and Return.
			baseComboBox.TabStop = false;
			baseMnButtonDown.TabStop = false;
			baseMnTextBox.TabStop = false;
			// These setters forward to baseMnTextBox, so they must run after it is created above;
			// the Font and ForeColor overrides skip the write while it is null.
			this.Font = new Font("MS UI Gothic",13F,FontStyle.Regular,GraphicsUnit.Point,((Byte)(128)));
			this.ForeColor = Color.FromArgb(255,255,255);
			this.TextBoxBackColor = Color.FromArgb(99,109,181);
			this.ReadOnly = false;
			this.TextAlign = HorizontalAlignment.Center;
			this.Enabled = true;
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The red frame shows focus; OnEnter and OnLeave invalidate so it is drawn or erased
			// when focus moves.
			if (this.Focused)
			{
				// Draw frame
				Pen framePen = new Pen(Color.Red, 1);
				Point[] allp = {
                                   new Point(0, 0),
								   new Point(0, Height - 1),
								   new Point(Width - 1, Height - 1),
								   new Point(Width - 1,0),
								   new Point(0, 0)
							   };
				pe.Graphics.DrawLines(framePen, allp);
			}
		
			base.OnPaint(pe);
		}

		#region
		protected void baseComboBox_DropDown(object sender,EventArgs e)
		{
			thread = new Thread(new ThreadStart(this.checkDropeedDown));
			thread.Start();
		}
		/// <summary>
		/// Up and Down count as input keys so they reach OnKeyDown instead of moving focus; Right
		/// takes the default path.
		/// </summary>
		protected override bool IsInputKey(Keys key)
		{
			switch (key)
			{
				case Keys.Down:
				case Keys.Up:
					return true ;
				case Keys.Right:
				default:
					return base.IsInputKey(key);
			}
		}
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			// Key messages sent to a child are first run through this control's own key events,
			// then handled as usual.
			this.ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview(ref m);
		}

		/// <summary>
		/// deal with key down event 
		/// </summary>
		/// <param name="key"></param>
		protected override void OnKeyDown(KeyEventArgs key)
		{
			if (key.KeyCode == Keys.Up)
			{
				// Same as SelectedIndex >= 1: index 3 becomes 2, while 0 or no selection (-1)
				// stays put.
				if (baseComboBox.SelectedIndex + 1 > 1)
				{
					baseComboBox.SelectedIndex = baseComboBox.SelectedIndex - 1;
				}
			}
			else if (key.KeyCode == Keys.Down)
			{
				if (baseComboBox != null)
				{
					baseComboBox.DroppedDown = true;
				}
				// Moves one item down unless already on the last: with 4 items, index 3 stays, and
				// -1 becomes 0.
				if (baseComboBox.SelectedIndex + 1 < baseComboBox.Items.Count)
				{
					baseComboBox.SelectedIndex = baseComboBox.SelectedIndex + 1;
				}
			}
			else if (key.KeyCode == Keys.Return)
			{
				if (baseComboBox != null)
				{
					baseComboBox.DroppedDown = false;
				}
			}
			base.OnKeyDown(key);
		}
		#endregion

		protected override void OnLeave(EventArgs e)
		{
			if (baseComboBox != null)
			{
				baseComboBox.DroppedDown = false;
			}
			this.Invalidate();
			base.OnLeave(e);
		}
		protected override void OnEnter(EventArgs e)
		{
			this.Invalidate();
			base.OnEnter(e);
		}
		protected void baseMnButtonDown_OnClick(Object sender , EventArgs e)
		{
			if (baseComboBox != null)
			{
				baseComboBox.DroppedDown = true;
			}

		}
		protected void baseComboBox_OnSelectedIndexChanged(Object sender , EventArgs e)
		{
			Trace.WriteLine("Select Index");
			baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal ;
			// The text box is only updated, and the event only raised, when its Text is not null;
			// a null SelectedItem converts to an empty string.
			if (baseMnTextBox.Text != null)
			{
				baseMnTextBox.Text = Convert.ToString(baseComboBox.SelectedItem);
				if(MnSelectedIndexChangedEvent != null)
				{
					MnSelectedIndexChangedEvent(this,e);
				}
			}
		}
		/// <summary>
		/// Runs on the worker thread; controls are read only through Invoke on the UI thread. The
		/// loop sleeps 100 ms before each check, so the button resets on the first check that finds
		/// the list closed.
		/// </summary>
		protected void checkDropeedDown()
		{
			do
			{
				Thread.Sleep(100);
				this.Invoke(new MethodInvoker(this.readDroppedDown));
			}while(isDroppedDown);
			this.Invoke(new MethodInvoker(this.resetButtonStatus));
		}
		/// <summary>
		/// Written on the UI thread by readDroppedDown and read by the worker loop after each
		/// Invoke returns.
		/// </summary>
		private bool isDroppedDown;
		private void readDroppedDown()
		{
			isDroppedDown = baseComboBox.DroppedDown;
		}
		private void resetButtonStatus()
		{
			baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal ;
		}



		#region public propriety
		/// <summary>
		/// get set button location
		/// </summary>
		public Point DownBtnLocation
		{
			get
			{
				return baseMnButtonDown.Location ;
			}
			set
			{
				baseMnButtonDown.Location = value ;
			}
		}
		/// <summary>
		/// get set button size
		/// </summary>
		public Size DownBtnSize
		{
			get
			{
				return baseMnButtonDown.Size ;
			}
			set
			{
				baseMnButtonDown.Size = value ;
			}
		}
		/// <summary>
		/// get set button image for normal
		/// </summary>
		public Image ImageNormalDown
		{
			get
			{
				return baseMnButtonDown.NormalImage ;
			}
			set
			{
				baseMnButtonDown.NormalImage = value ;
			}
		}
		/// <summary>
		/// get set button image for push down
		/// </summary>
		public Image ImagePushDown
		{
			get
			{
				return baseMnButtonDown.PushImage ;
			}
			set
			{
				baseMnButtonDown.PushImage = value ;
			}
		}
		/// <summary>
		/// get set button image for disable
		/// </summary>
		public Image ImageDisableDown
		{
			get
			{
				return baseMnButtonDown.DisableImage ;
			}
			set
			{
				baseMnButtonDown.DisableImage = value ;
			}
		}
		/// <summary>
		/// get set button image for hover
		/// </summary>
		public Image ImageHoverDown
		{
			get
			{
				return baseMnButtonDown.HoverImage ;
			}
			set
			{
				baseMnButtonDown.HoverImage = value ;
			}
		}

		/// <summary>
		/// get set background image
		/// </summary>
		public override Image BackgroundImage
		{
			// The background image belongs to the text box, not to this control.
			get
			{
				return baseMnTextBox.BackgroundImage ;
			}
			set
			{
				baseMnTextBox.BackgroundImage = value ;
			}
		}
		/// <summary>
		/// get set base font
		/// </summary>
		public override Font Font
		{
			get
			{
				if (baseMnTextBox != null)
				{
					return baseMnTextBox.Font ;
				}
				return null ;
			}
			set
			{
				if (baseMnTextBox != null)
				{
					baseMnTextBox.Font = value ;
				}
			}
		}
		/// <summary>
		/// get set base color
		/// </summary>
		public override Color ForeColor
		{
			get
			{
				if (baseMnTextBox != null)
				{
					return baseMnTextBox.ForeColor ;
				}
				return new Color();
			}
			set
			{
				if (baseMnTextBox != null)
				{
					baseMnTextBox.ForeColor = value ;
				}
			}
		}
		/// <summary>
		/// get set text box size
		/// </summary>
		public Size MnTextBoxSize
		{
			get
			{
				// MnTextBoxSize sizes the whole text box control, while TextBoxSize below forwards
				// to its BaseTextBoxSize.
				return baseMnTextBox.Size ;
			}
			set
			{
				baseMnTextBox.Size = value ;
			}
		}
		/// <summary>
		/// get set for ReadOnly
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return baseMnTextBox.ReadOnly ;
			}
			set
			{
				baseMnTextBox.ReadOnly = value ;
			}
		}
		/// <summary>
		/// get set TextAlign
		/// </summary>
		public HorizontalAlignment TextAlign
		{
			get
			{
				return baseMnTextBox.TextAlign ;
			}
			set
			{
				baseMnTextBox.TextAlign = value ;
			}

		}
		/// <summary>
		/// get set TextBackground
		/// </summary>
		public Color TextBoxBackColor
		{
			get
			{
				return baseMnTextBox.BaseTextBoxBackColor ;
			}
			set
			{
				baseMnTextBox.BaseTextBoxBackColor = value ;
			}
		}
		/// <summary>
		/// get set TextBoxLocation
		/// </summary>
		public Point TextBoxLocation
		{
			get
			{
				return baseMnTextBox.BaseTextBoxLocation ;
			}
			set
			{
				baseMnTextBox.BaseTextBoxLocation = value ;
			}
		}
		/// <summary>
		/// get set TextBoxSize
		/// </summary>
		public Size TextBoxSize
		{
			get
			{
				return baseMnTextBox.BaseTextBoxSize ;
			}
			set
			{
				baseMnTextBox.BaseTextBoxSize = value ;
			}
		}
		#endregion
	}
}
