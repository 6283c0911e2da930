// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnStringUpDown.cs (namespace renamed to McLogViewer).
// Copied from NordaLio.MusicServer.Appli.MCMachineRegist/src/MnControl/MnStringUpDown.cs, namespace renamed.
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Diagnostics;

using NordaLio.MusicServer.Appli.McLogViewer.Common;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// A composite control: two MnButton children step a hidden DomainUpDown through its items, and
	/// an MnTextBox shows the selected item. The DomainUpDown holds the list and the selection, and
	/// SelectedIndex reads it back. A selection change goes DomainUpDown SelectedItemChanged, then
	/// text box Text, then the text box's MnTextChangedEvent, then MnSelectedIndexChanged.
	/// </summary>
	public class MnStringUpDown:Control
	{
		/// <summary>
		/// Raised in two places: from the text box's MnTextChangedEvent, and directly by
		/// menuItem_SelectedMenu when a context-menu item is clicked.
		/// </summary>
		public event EventHandler MnSelectedIndexChanged;
		private MnButton baseMnButtonUp;
		private MnButton baseMnButtonDown;
		private MnTextBox baseMnTextBox;
		/// <summary>
		/// Hidden and disabled, so it is never shown or typed into. It serves only as the item list
		/// and the selection holder. It is public, so callers can fill and read its Items directly.
		/// </summary>
		public DomainUpDown baseDomainUpDown;	
		/// <summary>
		/// When true, stepping past either end wraps to the other end. When false, stepping stops
		/// at the first or last item.
		/// </summary>
		private bool loop;
		private int selectedIndex;
		/// <summary>
		/// Shown by right-clicking either button. Its items must line up index for index with the
		/// DomainUpDown items, because the right-click handlers check MenuItems[SelectedIndex] and
		/// UpDateText selects by MenuItem.Index.
		/// </summary>
		public ContextMenu baseContextMenu;

		public MnStringUpDown()
		{
			this.Name = "MnStringUpDown";
			this.baseMnButtonUp = new MnButton();
			this.baseMnButtonDown = new MnButton();
			this.Controls.Add(this.baseMnButtonUp);
			this.Controls.Add(this.baseMnButtonDown);
			this.baseMnButtonUp.MnButtonStartEvent += new EventHandler(baseMnButtonUp_OnClick);
			this.baseMnButtonUp.MnButtonDownHoldEvent += new EventHandler(this.baseMnButtonUp_OnDownHold);
			this.baseMnButtonUp.MnButtonRightClickEvent += new EventHandler(baseMnButtonUp_OnRightClick);
			this.baseMnButtonDown.MnButtonStartEvent += new EventHandler(baseMnButtonDown_OnClick);
			this.baseMnButtonDown.MnButtonDownHoldEvent += new EventHandler(this.baseMnButtonDown_OnDownHold);
			this.baseMnButtonDown.MnButtonRightClickEvent += new EventHandler(this.baseMnButtonDown_OnRightClick);
			this.baseDomainUpDown = new DomainUpDown();
			this.baseDomainUpDown.Visible = false;
			this.baseDomainUpDown.Enabled = false;
			this.Controls.Add(this.baseDomainUpDown);
			// The "-" placeholder is added first, so it always sits at index 0. Items given
			// through the Items setter are appended after it.
			this.baseDomainUpDown.Items.Add("-");
			this.baseDomainUpDown.SelectedItemChanged += new EventHandler(baseDomainUpDown_OnSelectedItemChanged);
		
			this.baseMnTextBox = new MnTextBox();
			this.baseMnTextBox.Location = new Point(0,0);
			this.Controls.Add(this.baseMnTextBox);
			// The text box's change event, not the DomainUpDown's, is what raises
			// MnSelectedIndexChanged to callers.
			this.baseMnTextBox.MnTextChangedEvent += new EventHandler(MnStringUpDown_OnSelectedIndexChanged);

			// Clicking the text box moves focus to this control, so arrow keys then arrive at this
			// control's OnKeyDown.
			this.baseMnTextBox.MouseDown += new MouseEventHandler(baseMntextBox_MouseDown);			
			this.baseMnTextBox.MouseLeave += new EventHandler(baseMntextBox_MouseLeave);
			this.baseMnTextBox.MouseDown += new MouseEventHandler(this.mouseEventHandler);

			this.baseContextMenu = new ContextMenu();

			// TextBoxBackColor forwards to the text box without a null check, so these assignments
			// must stay after the text box is created above.
			TextBoxBackColor = Color.FromArgb(99,109,181);
			Font = new System.Drawing.Font("MS UI Gothic", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			ForeColor = Color.FromArgb(255,255,255);

			// Both values are handed to both MnButton children, which time the hold-to-repeat of
			// the arrow buttons.
			this.StartTime = 300;
			this.IntervalTime = 50;
			this.Loop = true;
			// Selects the "-" placeholder at index 0 and writes it into the text box.
			this.SelectedIndex = 0;

			// The children are kept out of the tab order, so tabbing focuses the composite itself.
			this.baseMnButtonDown.TabStop = false;
			this.baseMnButtonUp.TabStop = false;
			this.baseMnTextBox.TabStop = false;
			this.baseMnTextBox.baseTabStop = false;

			this.baseMnTextBox.Show();

		} //public MnStringUpDown()	

		private void mouseEventHandler(object sender, MouseEventArgs me)
		{
			Trace.WriteLine("Mouse Down");
		}
	
		protected void baseMntextBox_MouseLeave(object sender, System.EventArgs me)
		{
			Trace.WriteLine("Mouse Leave_TARO");
		}
		protected void baseMntextBox_MouseDown(object sender, MouseEventArgs me)
		{
			Focus();
		}

		/// <summary>
		/// Up and Down act like a click on the matching button. They also set that button to Push,
		/// so it shows pressed until OnKeyUp sets it back to Normal.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs key)
		{
			if( key.KeyCode == Keys.Up)
			{
				Trace.WriteLine("↑Key Down_TARO");

				this.baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Push;
				baseMnButtonUp_OnClick(this,new EventArgs());

			}
			if( key.KeyCode == Keys.Down)
			{
				Trace.WriteLine("↓Key Down_TARO");
				this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Push;
				baseMnButtonDown_OnClick(this, new EventArgs());
			}
		
		}

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key)
		{
			if( key.KeyCode == Keys.Up)
			{
				this.baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Normal;
				Trace.WriteLine("↑Key Up_TARO");
			}
			else if( key.KeyCode == Keys.Down)
			{
				this.baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;

				Trace.WriteLine("↓Key Up_TARO");
			}
		}//protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key)

		protected override void OnMouseEnter(System.EventArgs me)
		{
			Trace.WriteLine("Mouse Enter_TARO");
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs me)
		{
			Trace.WriteLine("Mouse Up_TARO");
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs me)
		{
			Trace.WriteLine("Mouse Down_TARO");
		}

		/// <summary>
		/// When focused, draws a focus rectangle over the whole client area. OnEnter and OnLeave
		/// invalidate, so this repaint runs on each focus change.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			if( Focused == true)
			{
				ControlPaint.DrawFocusRectangle(pe.Graphics, this.ClientRectangle);
				Trace.WriteLine("Focus_TARO");
			}
			base.OnPaint(pe);	
		} //protected override void OnPaint(PaintEventArgs pe)

		/// <summary>
		/// Claiming the arrow keys as input keys stops the form from using them to move focus, so
		/// Up and Down reach OnKeyDown. Left and Right are claimed as well, but OnKeyDown ignores
		/// them.
		/// </summary>
		protected override bool IsInputKey(System.Windows.Forms.Keys key)
		{
			switch (key)
			{
				case System.Windows.Forms.Keys.Left:
				case System.Windows.Forms.Keys.Up:
				case System.Windows.Forms.Keys.Right:
				case System.Windows.Forms.Keys.Down:
					return true;
			}

			return base.IsInputKey(key);
		}
		/// <summary>
		/// Key messages meant for a child pass through here first. ProcessKeyEventArgs raises this
		/// control's own key events for them, so arrows also step the list while a child has focus.
		/// </summary>
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview(ref m);
		}

		protected override void OnEnter(System.EventArgs e)
		{
			this.Invalidate();
			Trace.WriteLine("Enter_TARO");
		}

		protected override void OnLeave(System.EventArgs e)
		{
			this.Invalidate();
			Trace.WriteLine("Leave_TARO");
		}		

		/// <summary>
		/// Steps forward one item. Example with 3 items (0..2): at 2 with Loop it wraps to 0; at 2
		/// without Loop it stays; at 1 it goes to 2. Setting the DomainUpDown index fires
		/// SelectedItemChanged, which updates the text.
		/// </summary>
		protected void baseMnButtonUp_OnClick(object sender,EventArgs e)
		{
				if(baseDomainUpDown.SelectedIndex == (baseDomainUpDown.Items.Count - 1) && loop)
				{
					baseDomainUpDown.SelectedIndex = 0;
				}
				else if(baseDomainUpDown.SelectedIndex < (baseDomainUpDown.Items.Count - 1))
				{
					baseDomainUpDown.SelectedIndex += 1;
				}


		}//protected void baseMnButtonUp_OnClick(object send,EventArgs e)	
		/// <summary>
		/// Same stepping as a click. It runs on each repeat while the button is held, paced by
		/// StartTime and IntervalTime.
		/// </summary>
		protected void baseMnButtonUp_OnDownHold(object sender,EventArgs e)
		{
			if(baseDomainUpDown.SelectedIndex == (baseDomainUpDown.Items.Count - 1) && loop)
			{
				baseDomainUpDown.SelectedIndex = 0;
			}
			else if(baseDomainUpDown.SelectedIndex < (baseDomainUpDown.Items.Count - 1))
			{
				baseDomainUpDown.SelectedIndex += 1;
			}
		}//protected void baseMnButtonUp_OnDownHold(object sender,EventArgs e)

		/// <summary>
		/// Clears every check mark, checks the item at the current index, then shows the menu at
		/// the down button's location in this control's coordinates. The menu must hold an item at
		/// the current SelectedIndex, counting the "-" placeholder at 0.
		/// </summary>
		protected void baseMnButtonUp_OnRightClick(object sender,EventArgs e)
		{
			
			int i,count=baseContextMenu.MenuItems.Count;

			for( i=0; i < count; i ++)
			{
				baseContextMenu.MenuItems[i].Checked = false;
			}
			baseContextMenu.MenuItems[baseDomainUpDown.SelectedIndex].Checked = true;

			
			if ( baseContextMenu != null )
				baseContextMenu.Show ( this, baseMnButtonDown.Location );
		
		
		}//protected void baseMnButtonUp_OnRightClick(object sender,EventArgs e)

		/// <summary>
		/// Mirror of the up step. Example with 3 items: at 0 with Loop it wraps to 2; at 0 without
		/// Loop it stays; at 2 it goes to 1.
		/// </summary>
		protected void baseMnButtonDown_OnClick(object sender,EventArgs e)
		{
				if(baseDomainUpDown.SelectedIndex == 0 && loop)
				{
					baseDomainUpDown.SelectedIndex = baseDomainUpDown.Items.Count - 1;
				}
				else if(baseDomainUpDown.SelectedIndex > 0)
				{
					baseDomainUpDown.SelectedIndex -= 1;
				}
		}//protected void baseMnButtonDown_OnClick(object send,EventArgs e)	
		
		protected void baseMnButtonDown_OnDownHold(object sender,EventArgs e)
		{
			if(baseDomainUpDown.SelectedIndex == 0 && loop)
			{
				baseDomainUpDown.SelectedIndex = baseDomainUpDown.Items.Count - 1;
			}
			else if(baseDomainUpDown.SelectedIndex > 0)
			{
				baseDomainUpDown.SelectedIndex -= 1;
			}
		}//protected void baseMnButtonDown_OnDownHold(object sender,EventArgs e)

		protected void baseMnButtonDown_OnRightClick(object sender,EventArgs e)
		{
			int i,count=baseContextMenu.MenuItems.Count;

			for( i=0; i < count; i ++)
			{
				baseContextMenu.MenuItems[i].Checked = false;
			}
			
			baseContextMenu.MenuItems[baseDomainUpDown.SelectedIndex].Checked = true;
	
			if ( baseContextMenu != null )
				baseContextMenu.Show(this,baseMnButtonDown.Location);
			
		}
		protected void baseDomainUpDown_OnSelectedItemChanged(object sender,EventArgs e)
		{
			baseMnTextBox.Text = baseDomainUpDown.SelectedItem.ToString();
		}
		protected void MnStringUpDown_OnSelectedIndexChanged(object sender,EventArgs e)
		{
			if(MnSelectedIndexChanged != null)
				MnSelectedIndexChanged(this,e);
		}

		/// <summary>
		/// Each MenuItem added to baseContextMenu must be passed here, or clicking it selects
		/// nothing.
		/// </summary>
		public void InitMenuItem(MenuItem e)
		{
			e.Click += new EventHandler(menuItem_SelectedMenu);	
		}

		/// <summary>
		/// The event is raised before UpDateText changes the selection. A handler reading
		/// SelectedIndex at that moment still sees the previous index.
		/// </summary>
		protected void menuItem_SelectedMenu(object sender,EventArgs e)
		{
			if(MnSelectedIndexChanged != null)
				MnSelectedIndexChanged(this,e);

			UpDateText((MenuItem)sender);
		}
		protected void UpDateText(MenuItem menu)
		{
			baseDomainUpDown.SelectedIndex = menu.Index;
		}
		/// <summary>
		/// The setter appends to the existing items, after the placeholder. The getter returns
		/// null, so read the items through baseDomainUpDown.Items instead.
		/// </summary>
		public System.Collections.ArrayList Items
		{
			get{return null;}
			set{baseDomainUpDown.Items.AddRange(value);}
		}
		public bool Loop
		{
			get{return loop;}
			set{loop = value;}
		}

		/// <summary>
		/// The setter writes the text box directly as well as through SelectedItemChanged, so the
		/// text is refreshed even when the index does not change.
		/// </summary>
		public int SelectedIndex
		{
			get{return baseDomainUpDown.SelectedIndex;}
			set
			{
				baseDomainUpDown.SelectedIndex = value;
				this.selectedIndex = value;
				if(this.baseMnTextBox != null)
				{
					if(baseDomainUpDown.SelectedItem != null)
					{
						this.baseMnTextBox.Text = baseDomainUpDown.SelectedItem.ToString();
					}
					else
					{
						if(baseDomainUpDown.Items.Count >= value)
						{
							this.baseMnTextBox.Text = (string)baseDomainUpDown.Items[value];
						}
					}
					
				}
				
			}
		}
		/// <summary>
		/// Both buttons are kept equal; the getters of IntervalTime and StartTime read only the up
		/// button.
		/// </summary>
		public int IntervalTime
		{
			get{return baseMnButtonUp.IntervalTime;}
			set
			{
				baseMnButtonUp.IntervalTime = value;
				baseMnButtonDown.IntervalTime = value;
			}
		}
		public int StartTime
		{
			get{return baseMnButtonUp.StartTime;}
			set
			{
				baseMnButtonUp.StartTime = value;
				baseMnButtonDown.StartTime = value;
			}
		}
		public System.Drawing.Point UpBtnLocation
		{
			get{return baseMnButtonUp.Location;}
			set{baseMnButtonUp.Location	= value;}
		}
		public System.Drawing.Size UpBtnSize
		{
			get{return baseMnButtonUp.Size;}
			set{baseMnButtonUp.Size = value;}
		}
		public System.Drawing.Image ImageNormalUp
		{
			get{return baseMnButtonUp.NormalImage;}
			set{baseMnButtonUp.NormalImage = value;}
		}
		public System.Drawing.Image ImagePushUp
		{
			get{return baseMnButtonUp.PushImage;}
			set{baseMnButtonUp.PushImage = value;}
		}
		public System.Drawing.Image ImageDisableUp
		{
			get{return baseMnButtonUp.DisableImage;}
			set{baseMnButtonUp.DisableImage = value;}
		}
		public System.Drawing.Image ImageHoverUp
		{
			get{return baseMnButtonUp.HoverImage;}
			set{baseMnButtonUp.HoverImage = value;}
		}
		public System.Drawing.Point DownBtnLocation
		{
			get{return baseMnButtonDown.Location;}
			set{baseMnButtonDown.Location = value;}
		}
		public System.Drawing.Size DownBtnSize
		{
			get{return baseMnButtonDown.Size;}
			set{baseMnButtonDown.Size = value;}
		}
		public System.Drawing.Image ImageNormalDown
		{
			get{return baseMnButtonDown.NormalImage;}
			set{baseMnButtonDown.NormalImage = value;}
		}
		public System.Drawing.Image ImagePushDown
		{
			get{return baseMnButtonDown.PushImage;}
			set{baseMnButtonDown.PushImage = value;}
		}
		public System.Drawing.Image ImageDisableDown
		{
			get{return baseMnButtonDown.DisableImage;}
			set{baseMnButtonDown.DisableImage = value;}
		}
		public System.Drawing.Image ImageHoverDown
		{
			get{return baseMnButtonDown.HoverImage;}
			set{baseMnButtonDown.HoverImage = value;}
		}
		/// <summary>
		/// BackgroundImage, Font and ForeColor forward to the text box, so they style the shown
		/// text rather than this control's own surface.
		/// </summary>
		public override System.Drawing.Image BackgroundImage
		{
			get{ return baseMnTextBox.BackgroundImage; }
			set{ baseMnTextBox.BackgroundImage = value; }
		}
		/// <summary>
		/// While the text box does not exist yet, Font returns null, ForeColor returns an empty
		/// Color, and the setters do nothing.
		/// </summary>
		public override System.Drawing.Font Font
		{
			get{ if(baseMnTextBox != null)
					return baseMnTextBox.Font;
				else
					return null;
			}
			set{
				if(baseMnTextBox != null)
				{
					baseMnTextBox.Font = value;
				}
			}
		}
		public override System.Drawing.Color ForeColor
		{
			get{if(baseMnTextBox != null)
				return baseMnTextBox.ForeColor;
				else
					return new Color();}
			set{
				if(baseMnTextBox != null)
				{
					baseMnTextBox.ForeColor = value;
				}
				
					}
		}
		public System.Drawing.Size MnTextBoxSize
		{
			get{return baseMnTextBox.Size;}
			set{baseMnTextBox.Size = value;}
		}
		public bool ReadOnly
		{
			get{return baseMnTextBox.ReadOnly;}
			set{baseMnTextBox.ReadOnly = value;}
		}
		public HorizontalAlignment TextAlign
		{
			get{return baseMnTextBox.TextAlign;}
			set{baseMnTextBox.TextAlign = value;}
		}
		/// <summary>
		/// These map to the MnTextBox Base* properties, which are separate from its own Size set
		/// through MnTextBoxSize.
		/// </summary>
		public Color TextBoxBackColor
		{
			get{return baseMnTextBox.BaseTextBoxBackColor;}
			set{baseMnTextBox.BaseTextBoxBackColor = value;}
		}
		public System.Drawing.Point TextBoxLocation
		{
			get{return baseMnTextBox.BaseTextBoxLocation;}
			set{baseMnTextBox.BaseTextBoxLocation = value;}
		}
		public System.Drawing.Size TextBoxSize
		{
			get{return baseMnTextBox.BaseTextBoxSize;}
			set{baseMnTextBox.BaseTextBoxSize = value;}
		}	
	}
}
