/*
 * Builds a composite drop-down from a visible MnButton and a hidden MnComboBox. Clicking the
 * button or pressing Down opens the combo box's list near the button. Choosing an item resets the
 * button, optionally copies the item text into Combotext, and raises MenuSelect with that text. Up
 * and Down step the selection, Return closes the list, and Shift, Alt and page keys are passed on
 * through OrgOnKeyEvent and OrgUpKeyEvent. Focus changes switch the button's DropFocused look, and
 * each opening of the list starts a worker thread that polls until the list closes again.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// Control whose visible part is DownButton; ComboBox stays hidden and is used for its list,
	/// which the button and the arrow keys open and step through.
	/// </summary>
	public class MnDropDown:Control
	{

		public MnButton  DownButton;
		public MnComboBox ComboBox;

		/// <summary>
		/// Holds the latest polling thread started by ComboBox_DropDown; each new opening of the
		/// list replaces this reference without stopping an earlier thread.
		/// </summary>
		private Thread thread;
		private string PCombotext;
		private Color PStringColor;
		/// <summary>
		/// When true, a selection is copied into Combotext before MenuSelect is raised; set it
		/// false to leave Combotext unchanged.
		/// </summary>
		private bool PStrReflect = true;

		/// <summary>
		/// Layout values read by ReLocate. Assigning ComboLocationY or ComboWidth only stores them,
		/// so ReLocate must run afterwards for them to take effect. The constructor also sizes the
		/// combo box from the default width of 100.
		/// </summary>
		private int PComboLocationY = 8;
		private int PComboWidth = 100;

		public MnDropDown()
		{
			// SupportsTransparentBackColor has to be enabled before BackColor is set to
			// Transparent, because WinForms rejects a transparent back color otherwise.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true); 
			this.BackColor = Color.Transparent;

			this.Name ="MnDropDown";
			
			this.GotFocus += new EventHandler(this.MnDropDown_GotFocus);
			this.LostFocus += new EventHandler(this.MnDropDown_LostFocus);

			this.TabStop	= true;		

			this.ComboBox = new MnComboBox();
			this.ComboBox.Visible = false;
			this.ComboBox.Location = new Point(0,0);
			this.ComboBox.BackColor = Color.FromArgb(198,207,221);
			this.ComboBox.ForeColor = Color.FromArgb(60,68,82);
			this.ComboBox.Size = new Size(ComboWidth,10);
			this.ComboBox.TabStop = false;
			this.Controls.Add(this.ComboBox);		
			// Selection changes and list openings on the inner combo box drive MenuSelect and the
			// drop-down polling thread.
			this.ComboBox.baseComboBox.SelectedIndexChanged += new EventHandler(this.ComboBox_OnSelectedIndexChanged);
			
			this.ComboBox.baseComboBox.DropDown+= new EventHandler(this.ComboBox_DropDown);
			Color TextColor = Color.FromArgb(77,77,77);

			this.DownButton = new MnButton();
			this.DownButton.FontNormalColor = TextColor;
			this.DownButton.FontNormalPoint = new Point(-1,-1);
			this.DownButton.FontPushPoint    = new Point(-1,-1);
			this.DownButton.FontDisablePoint = new Point(-1,-1);
			this.DownButton.TabStop = false;
			this.Controls.Add(this.DownButton);
			this.DownButton.MnButtonStartEvent += new EventHandler(this.DownButton_OnClick);

			this.StringColor = Common.ColDef.PANEL_STRING_BLACK;
		}//public MnDropDown()

		/// <summary>
		/// Moves the combo box to x 0 at ComboLocationY and sets its width, keeping the height at
		/// 10. For example, ComboLocationY 8 and ComboWidth 100 give location (0,8) and size
		/// (100,10).
		/// </summary>
		public void ReLocate()
		{
			this.ComboBox.Location = new Point(0,this.ComboLocationY);
			this.ComboBox.Size = new Size(this.ComboWidth,10);
		}//public void ReLocate()	

		protected override void OnPaint(PaintEventArgs pe)
		{
			 base.OnPaint(pe);
		}//protected override void OnPaint(PaintEventArgs pe)

		/// <summary>
		/// Handles a change of selection in the inner combo box, whether it comes from the list or
		/// from the arrow-key steps in OnKeyDown.
		/// </summary>
		protected void ComboBox_OnSelectedIndexChanged(object sender,EventArgs e)
		{
			Trace.WriteLine("Select Index");
			
			this.DownButton.ButtonStatus = MnButton.BtnStatus.Normal;

			// A cleared selection only repaints: no text is copied and MenuSelect is not raised.
			if(this.ComboBox.baseComboBox.SelectedItem == null)
			{
				this.Invalidate();
				return;
			}

			if(this.StrReflect)
				this.Combotext = this.ComboBox.baseComboBox.SelectedItem.ToString();

			// Subscribers receive the item's ToString text, not its index or the item object.
			this.OnMenuSelect(new MenuSelectEventArgs(this.ComboBox.baseComboBox.SelectedItem.ToString()));


			this.Invalidate();
		}//protected void ComboBox_OnSelectedIndexChanged(object sender, EventArgs e)
	
		/// <summary>
		/// Runs on every opening of the list and starts a fresh worker thread that waits for the
		/// list to close.
		/// </summary>
		protected void ComboBox_DropDown(object sender, EventArgs e)
		{
			thread = new Thread(new ThreadStart(checkDropeedDown));
			thread.Start();
		}//protected void ComboBox_DropDown(object sender, EventArgs e)

		/// <summary>
		/// Button click: raises MouseAttach, shows the button in its focused look, and takes focus
		/// so arrow keys arrive here. It then opens the list.
		/// </summary>
		protected void DownButton_OnClick(object sender,EventArgs e)
		{
			this.OnMouseAttach(new System.EventArgs());

			this.DownButton.DropFocused = true;
			this.DownButton.Invalidate();
			this.Focus();
			
			if(this.ComboBox != null)
			{
				
				Point p = DownButton.ClientRectangle.Location;

				// ClientRectangle.Location is (0,0), so this gives the screen position of the
				// button's top-left corner. After the (-2,-32) shift, a button at screen (500,300)
				// yields (498,268), which is assigned to the inner combo box.
				Point t = DownButton.PointToScreen(p);
				
				t.Offset(-2,-32);

				ComboBox.baseComboBox.Location = t;
				
				ComboBox.baseComboBox.DroppedDown = true;
			}
		}//protected void DownButton_OnClick(object sender,EventArgs e)
				

		/// <summary>
		/// Returns true once the list is closed; it runs through Invoke so that DroppedDown is read
		/// on the thread that owns the combo box.
		/// </summary>
		private bool checkDropDownDelegate()
		{
			if(this.ComboBox.baseComboBox.DroppedDown == false)
			{
				return true;
			}
			else
			{
				return false;
			}
		}//private bool checkDropDownDelegate()


		/// <summary>
		/// Worker-thread loop: every 100 ms it checks whether the list is still open and returns
		/// once it is closed. Nothing follows the loop.
		/// </summary>
		protected void checkDropeedDown()
		{
			while(true)
			{
				Thread.Sleep(100);

				// From the worker thread InvokeRequired is true, so the check is marshalled to the
				// UI thread and blocks until it returns. Invoke hands back the delegate's bool
				// boxed as an object.
				if(this.ComboBox.baseComboBox.InvokeRequired == true)
				{
					CheckDropDownCallback cb = new CheckDropDownCallback(checkDropDownDelegate);
					bool flag = false;
					flag = (bool)ComboBox.baseComboBox.Invoke(cb);
					if(flag == false)
						continue;
					else
						break;
				}//if(ComboBox.baseComboBox.InvokeRequired == true)
				else
				{
					// Reached only when called on the UI thread itself, where DroppedDown can be
					// read directly.
					if(this.ComboBox.baseComboBox.DroppedDown == true)
					{
						continue;
					}//if(this.ComboBox.baseComboBox.DroppedDown == true
					else
					{
						break;
					}

				}
			}
		}//protected void checkDropeedDown()

		/// <summary>
		/// Up and Down are declared input keys so that WinForms delivers them to OnKeyDown instead
		/// of using them for focus navigation.
		/// </summary>
		protected override bool IsInputKey(System.Windows.Forms.Keys key)
		{
			switch (key)
			{
				case System.Windows.Forms.Keys.Up:
				case System.Windows.Forms.Keys.Down:
					return true;
			}

			return base.IsInputKey(key);
		}//protected override bool IsInputKey(System.Windows.Forms.Keys key)
		
		/// <summary>
		/// ProcessKeyEventArgs raises this control's key events for key messages bound for its
		/// children; the base call then lets the preview continue up the parent chain.
		/// </summary>
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{

			ProcessKeyEventArgs(ref m);
			
			return base.ProcessKeyPreview(ref m);
		}//protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)

		
		public event OnKeyEventHandler OrgOnKeyEvent;

		public event UpKeyEventHandler OrgUpKeyEvent;

		/// <summary>
		/// Carries the original KeyEventArgs in ke to OrgOnKeyEvent and OrgUpKeyEvent subscribers.
		/// </summary>
		public class OrgKeyEventArgs : System.EventArgs
		{
			public KeyEventArgs ke;
		}//public class OrgKeyEventArgs : System.EventArgs

		public delegate void OnKeyEventHandler(object sender , OrgKeyEventArgs e);

		public delegate void UpKeyEventHandler(object sender , OrgKeyEventArgs e);



		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs key)
		{
			if(key.KeyCode == System.Windows.Forms.Keys.Up)
			{
				// Moves up only while SelectedIndex is above 0: index 2 becomes 1, while 0 or -1
				// (nothing selected) stays unchanged.
				if((this.ComboBox.baseComboBox.SelectedIndex + 1) > 1)
				{
					this.ComboBox.baseComboBox.SelectedIndex -= 1;
				}
			}//if(key.KeyCode == System.Windows.Forms.Keys.Up)
			
			else if(key.KeyCode == System.Windows.Forms.Keys.Down)				
			{
				// Down first opens the list at the same spot DownButton_OnClick uses, then steps
				// the selection.
				if(this.ComboBox != null)
				{
					
					Point p = DownButton.ClientRectangle.Location;
					Point t = DownButton.PointToScreen(p);

					t.Offset(-2,-32);

					ComboBox.baseComboBox.Location = t;

					ComboBox.baseComboBox.DroppedDown = true;
				}


				// Steps down only if a next item exists: with 3 items, index 1 becomes 2 and index
				// 2 stays.
				if((this.ComboBox.baseComboBox.SelectedIndex + 1) < this.ComboBox.baseComboBox.Items.Count)
				{
					this.ComboBox.baseComboBox.SelectedIndex += 1;
				}
			}//else if(key.KeyCode == System.Windows.Forms.Keys.Down)

			else if(key.KeyCode == System.Windows.Forms.Keys.Return)
			{
				if(this.ComboBox != null)
				{
					this.ComboBox.baseComboBox.DroppedDown = false;
				}//if(this.ComboBox != null
			}//else if(key.KeyCode == System.Windows.Forms.Keys.Return)
			
			else if(	
				(key.KeyCode == System.Windows.Forms.Keys.Shift) || 				
				(key.KeyCode == System.Windows.Forms.Keys.ShiftKey) ||				
				(key.KeyCode == System.Windows.Forms.Keys.Alt)	 ||
				(key.KeyCode == System.Windows.Forms.Keys.Next) ||
				(key.KeyCode == System.Windows.Forms.Keys.Prior))
			{
				// Shift, Alt, PageDown (Next) and PageUp (Prior) are not handled here and are
				// forwarded unchanged to OrgOnKeyEvent subscribers.
				if(this.OrgOnKeyEvent != null)
				{
					OrgKeyEventArgs e = new OrgKeyEventArgs();
					e.ke = key;
					this.OrgOnKeyEvent(this,e);
				}//if(this.OrgOnKeyEvent != null) 
			}
		}//protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs key)
		

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key)
		{
			base.OnKeyUp(key);
			
			// Key releases forward only Shift and Alt; PageUp and PageDown releases are not passed
			// to OrgUpKeyEvent.
			if(	
				(key.KeyCode == System.Windows.Forms.Keys.Shift) || 
				(key.KeyCode == System.Windows.Forms.Keys.ShiftKey) ||
				(key.KeyCode == System.Windows.Forms.Keys.Alt)		)
			{
				if(this.OrgUpKeyEvent != null)
				{
					OrgKeyEventArgs e = new OrgKeyEventArgs();
					e.ke = key;
					this.OrgUpKeyEvent(this,e);
				}//if(this.OrgUpKeyEvent != null)
			}
		}//protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key)

	

		protected override void OnEnter(System.EventArgs e)
		{
			this.Invalidate();
		}//protected override void OnEnter(System.EventArgs e)

			
		public event MouseAttachEventHandler MouseAttach;
		/// <summary>
		/// Raised on a mouse down over this control and on a button click, before focus moves or
		/// the list opens.
		/// </summary>
		private void OnMouseAttach(System.EventArgs e)    
		{
			if(MouseAttach != null)	
				MouseAttach(this, e);

		}//private void OnMouseAttach(System.EventArgs e)    
		

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.OnMouseAttach(new System.EventArgs());
			base.OnMouseDown(e);
		}//protected override void OnMouseDown(MouseEventArgs e)


		public event MenuSelectEventHandler MenuSelect;		
		private void OnMenuSelect(MenuSelectEventArgs e)
		{
			if(MenuSelect != null)	
				MenuSelect(this, e);
		}//private void OnMenuSelect(MenuSelectEventArgs e)menu   

		public class MenuSelectEventArgs : System.EventArgs
		{
			private string menuName;

			public MenuSelectEventArgs(string name)
			{
				MenuName = name;
			}//public MenuSelectEventArgs(string name)

			public string MenuName
			{
				get{return menuName;}
				set{menuName = value;}
			}//public string MenuName
		}//public class MenuSelectEventArgs : System.EventArgs
		
		public delegate void MenuSelectEventHandler(object sender , MenuSelectEventArgs e);	

		public delegate void MouseAttachEventHandler(object sender , EventArgs e); 

		private delegate bool CheckDropDownCallback();    


		/// <summary>
		/// Receives the selected item's text when StrReflect is true; nothing in this class reads
		/// it back.
		/// </summary>
		public string Combotext
		{
			get{return PCombotext;}
			set{PCombotext = value;}
		}//public string Combotext


		/// <summary>
		/// Only stored; nothing in this class reads it.
		/// </summary>
		public Color StringColor
		{
			get{return this.PStringColor;}
			set{this.PStringColor = value;}
		}//public string StringColor


		public bool StrReflect
		{
			get{return this.PStrReflect;}
			set{this.PStrReflect = value;}
		}


		public int ComboLocationY
		{
			get{return this.PComboLocationY;}
			set{this.PComboLocationY = value;}
		}//public int ComboLocationY


		public int ComboWidth
		{
			get{return this.PComboWidth;}
			set{this.PComboWidth = value;}
		}



		public System.Drawing.Point DownBtnLocation
		{
			get{return DownButton.Location;}
			set{DownButton.Location = value;}
		}
		public System.Drawing.Size DownBtnSize
		{
			get{return DownButton.Size;}
			set{DownButton.Size = value;}
		}
		public Image ImageNormalDown
		{
			get{return DownButton.NormalImage;}
			set{DownButton.NormalImage = value;}
		}
		public Image ImagePushDown
		{
			get{return DownButton.PushImage;}
			set{DownButton.PushImage = value;}
		}
		public Image ImageHoverDown
		{
			get{return DownButton.HoverImage;}
			set{DownButton.HoverImage = value;}
		}
		public Image ImageDisableDown
		{
			get{return DownButton.DisableImage;}
			set{DownButton.DisableImage = value;}
		}
		public Image ImageFocusDown
		{
			get{return DownButton.FocusImage;}
			set{DownButton.FocusImage = value;}
		}
		public string DownBtnStr
		{
			get{return DownButton.ButtonName;}
			set{DownButton.ButtonName = value;}
		}






		/// <summary>
		/// Gives DownButton its focused look; LostFocus clears it again.
		/// </summary>
		private void MnDropDown_GotFocus(object sender, System.EventArgs e)
		{
			this.DownButton.DropFocused = true;
			this.DownButton.Invalidate();
		}//private void MnDropDown_GotFocus(object sender, System.EventArgs e)


		/// <summary>
		/// Losing focus closes an open list before the button returns to its unfocused look.
		/// </summary>
		private void MnDropDown_LostFocus(object sender, System.EventArgs e)
		{		
			if(this.ComboBox != null)
			{
				this.ComboBox.baseComboBox.DroppedDown = false;
			}
				
			this.DownButton.DropFocused = false;
			this.DownButton.Invalidate();
		}//private void MnDropDown_LostFocus(object sender, System.EventArgs e)



	}//public class MnDropDown:Control
}//namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
