/*
 * A borderless, topmost, fixed-size dialog that paints its own background, title image and up to
 * ten lines of message text, and closes through its OK and Cancel buttons, Enter, Escape or
 * Alt+F4. The ResourceManager constructors run InitBaseData before MakeButton, because MakeButton
 * takes its buttons from the parts manager that InitBaseData builds from a button XML. The
 * Activated and Deactivate handlers set WinActive and repaint, and DrawBase then draws the
 * matching title image and shows either the active or the non-active cancel button. Each closing
 * path raises ApliClose with this dialog as ReceiveScreen before calling Close.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;

using NordaLio.MusicServer.Appli.MCMachineRegist.Common;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCMachineRegist.Resource;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.Screen
{
	/// <summary>
	/// Message dialog.
	/// </summary>
	public class MessageDlg : Form
	{
		/// <summary>
		/// Carries the screen passed to ApliClose; every raise in this class passes the dialog
		/// itself.
		/// </summary>
		public class MessageDlgCloseEventArgs : EventArgs
		{
			private object receiveScreen;
			
			public MessageDlgCloseEventArgs(Object screen)
			{
				this.ReceiveScreen = screen;
			}
			public Object ReceiveScreen
			{
				get 
				{
					return receiveScreen;
				}
				set 
				{
					receiveScreen = value;
				}
			}
		}
		/// <summary>
		/// The handler takes plain EventArgs, so subscribers must cast to MessageDlgCloseEventArgs
		/// to read ReceiveScreen.
		/// </summary>
		public delegate void MessageDlgCloseEventHandler(Object sender, EventArgs e);		
		public event MessageDlgCloseEventHandler ApliClose;

		/// <summary>
		/// Holds the message lines drawn by DrawBase; null slots are skipped there, so only
		/// non-null entries take up a text row.
		/// </summary>
		private string[] m_string = new string[10];

		private System.ComponentModel.Container components;

		private enum WINACTIVE{
			ACTIVE,
			DEACTIVE
		}

		/// <summary>
		/// WinActiveBefore holds the state seen at the previous paint, so DrawBase can spot a
		/// change from deactivated to activated.
		/// </summary>
		private WINACTIVE WinActive, WinActiveBefore;
		private Boolean MouseIsDown;
		/// <summary>
		/// Stores the cursor position at mouse down, in client coordinates, as the anchor for
		/// dragging the borderless form.
		/// </summary>
		private Point MouseDownPoint;
		/// <summary>
		/// Set when a key arrives with Alt held, so a later F4 counts as Alt+F4 in
		/// ReceiveShortcutKey.
		/// </summary>
		private Boolean AltKeyF;
		private MnPartsManager PartsMan;
		/// <summary>
		/// The two cancel buttons swap by window state: the active one is shown and enabled while
		/// the form is active, the non-active one while it is not.
		/// </summary>
		private MnButton CancelActiveBtn;
		private string CancelActiveBtnName;
		private MnButton CancelNonActiveBtn;
		private MnButton OKBtn;
		private string OKBtnName;
		private Image BaseGroundImage, TitleOnImage, TitleOffImage;
		private ResourceManager LocRM;



		/// <summary>
		/// Sets no ResourceManager, so no images, parts manager or buttons are created.
		/// </summary>
		public MessageDlg()
		{
			InitializeComponent();
		}

		public MessageDlg(string[] message, ResourceManager rm)
		{
			InitializeComponent();
			// Set resource
			LocRM = rm;
			// Add WindowEvent
			this.Activated+=new EventHandler(Form_Actived);
			this.Deactivate+=new EventHandler(Form_DeActived);
			//Set Name
			this.Text = LocRM.GetString("MessageName");
			
			// Copies the messages in order into the ten fixed slots of m_string.
			int counter=0;
			
			foreach(string str in message){
				m_string[counter] = str;
				counter++;
			}
			
			// init data
			InitBaseData();
			// make button
			MakeButton();
		}

		public MessageDlg(ResourceManager rm)
		{
			InitializeComponent();
			// Set resource
			LocRM = rm;
			// Add WindowEvent
			this.Activated+=new EventHandler(Form_Actived);
			this.Deactivate+=new EventHandler(Form_DeActived);
			//Set Name
			this.Text = LocRM.GetString("MessageName");
						
			// init data
			InitBaseData();
			// make button
			MakeButton();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The ResourceManager passed in and the loaded images are not disposed here.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageDlg));
			this.SuspendLayout();
			// 
			// MessageDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(390, 182);
			this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MessageDlg";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		/// <summary>
		/// If the button XML fails to load, the error is only traced and PartsMan stays unset; the
		/// images are still loaded.
		/// </summary>
		private void InitBaseData() {

			string xmlName;
			try{
				// Load button info
				xmlName = LocRM.GetString("buttonXMLMessage");
				Stream srm = MnResource.GetXml(xmlName);
				PartsMan = new MnPartsManager(this, srm);
				srm.Close();
				
			}catch{
				Trace.WriteLine("XML FILE OPEN ERROR");
			}
			
			// Load background
			this.BaseGroundImage = MnResource.GetPicture("Base_Msgbmp");
			// Each loaded picture is replaced by a clip of its full bounds taken from the origin.
			this.BaseGroundImage = MnPaintLib.CreateClipImage(this.BaseGroundImage, 0,0, this.BaseGroundImage.Width, this.BaseGroundImage.Height);
			xmlName = LocRM.GetString("TitleOnMsgpng");
			this.TitleOnImage = MnResource.GetPicture(xmlName);
			this.TitleOnImage = MnPaintLib.CreateClipImage(this.TitleOnImage, 0,0, this.TitleOnImage.Width, this.TitleOnImage.Height);
			xmlName = LocRM.GetString("TitleOffMsgpng");
			this.TitleOffImage = MnResource.GetPicture(xmlName);
			this.TitleOffImage = MnPaintLib.CreateClipImage(this.TitleOffImage, 0,0, this.TitleOffImage.Width, this.TitleOffImage.Height);
		}

		/// <summary>
		/// Fills slots from index zero and does not invalidate the form, so new text appears at the
		/// next paint.
		/// </summary>
		public void SetStr(string[] message){
			int counter=0;
			foreach(string str in message){
				this.m_string[counter] = str;
				counter++;
			}
		}

		private void MakeButton() {

			CancelActiveBtnName = LocRM.GetString("ButtonMessage1");
			// Init Cancel button
			CancelActiveBtn = (MnButton)PartsMan.GetPartsObj(CancelActiveBtnName);
			// The non-active cancel button is looked up by a fixed part name, while the other two
			// buttons use names read from resources.
			CancelNonActiveBtn = (MnButton)PartsMan.GetPartsObj("CancelNonActive");

			CancelActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(this.OnKeyDown); 
			CancelNonActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(this.OnKeyDown); 

			// Starts disabled, since DrawBase enables it only while the form is deactivated.
			this.CancelNonActiveBtn.Enabled = false;
			this.CancelNonActiveBtn.ButtonStatus = MnButton.BtnStatus.Disable;
			// Init OK button
			this.OKBtnName = LocRM.GetString("ButtonMessage2");
			OKBtn = (MnButton)PartsMan.GetPartsObj(OKBtnName);
			OKBtn.FontNormalColor = ColDef.PANEL_STRING_BLACK;
			OKBtn.ButtonName = OKBtnName;

			// The label offset depends on which button XML the resources name: "Basede.xml" gives
			// (16,3), "Basefr.xml" gives (23,3), and any other name gives (27,3).
			string btnFlg = LocRM.GetString("buttonXML");
			if(btnFlg == "Basede.xml"){
				OKBtn.FontNormalPoint = new Point(16,3);
			}else if(btnFlg == "Basefr.xml"){
				OKBtn.FontNormalPoint = new Point(23,3);
			}else{
				OKBtn.FontNormalPoint = new Point(27,3);
			}

			// The same offset is copied to the push, highlight and hover states, so the label does
			// not move between button states.
			OKBtn.FontPushPoint = OKBtn.FontNormalPoint;
			OKBtn.FontHighPoint = OKBtn.FontNormalPoint;
			OKBtn.FontHoverPoint = OKBtn.FontNormalPoint;

			OKBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(this.OnKeyDown); 
			// A single handler for every button click from the parts manager; the sender's name
			// tells which button was clicked.
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);
		}


		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			// Casts to MouseEventArgs, so the parts manager must raise clicks with mouse
			// arguments.
			MouseEventArgs me  = (MouseEventArgs)e;
			
			if(me.Button == MouseButtons.Left)
			{
				if ( ((MnButton)sender).Name == this.CancelActiveBtnName ) {
					OnApliClose(new MessageDlgCloseEventArgs(this));
					Close();
				} else if ( ((MnButton)sender).Name == this.OKBtnName ) {
					OnApliClose(new MessageDlgCloseEventArgs(this));
					Close();
				}
			}
		}

		//==================================================
		//	Desctiption			:
		//		Draw background iamge
		//	Parameters			:
		//	Return				:
		//==================================================
		private void DrawBase(Graphics g){
	
			Point BasePoint = new Point(0,0);
			g.DrawImage(this.BaseGroundImage, BasePoint);
			
			switch(this.WinActive){
				case WINACTIVE.ACTIVE:
					g.DrawImage(this.TitleOnImage, BasePoint);
					break;
				case WINACTIVE.DEACTIVE:
					g.DrawImage(this.TitleOffImage, BasePoint);
					break;
			}
		
			if(this.WinActive == WINACTIVE.ACTIVE){
				// Set enable active cancel button
				if(this.WinActiveBefore == WINACTIVE.DEACTIVE	&& !OKBtn.Focused)
					this.CancelActiveBtn.Focus();
				
				this.CancelActiveBtn.Enabled = true;
				this.CancelActiveBtn.Show();
				this.CancelNonActiveBtn.Enabled = false;
				this.CancelNonActiveBtn.Hide();
			}else{
				// Set disable active cancel button
				this.CancelActiveBtn.Enabled = false;
				this.CancelActiveBtn.Hide();
				this.CancelNonActiveBtn.Enabled = true;
				this.CancelNonActiveBtn.Show();
			}

			// counter grows only for non-null strings, so rows stay packed: three messages are
			// drawn at y = 64, 88 and 112, all at x = 65.
			int counter=0;
			foreach(string str in this.m_string){
				if(str != null){
					g.DrawString( str, this.Font, new SolidBrush(ColDef.PANEL_STRING_BLACK), 65.0F, (float)(64 + counter * 24));
					counter++;
				}
			}

			// Records the state drawn this time, for the transition check at the next paint.
			this.WinActiveBefore = this.WinActive;
		}

		//----------------------------------------------
		// Check button status
		//----------------------------------------------
		private void CheckButtonStatus() {
			MessageDlgCloseEventArgs frmClose = new MessageDlgCloseEventArgs(this);
			frmClose.ReceiveScreen = null;
			// Called on Enter; it closes the dialog when one of the three buttons has focus, so
			// Enter works like OK or Cancel.
			if( CancelActiveBtn.Focused || CancelNonActiveBtn.Focused || OKBtn.Focused ){
				OnApliClose(new MessageDlgCloseEventArgs(this));
				Close();
			}
		}

		//----------------------------------------------
		// Get Mouse Down event
		//----------------------------------------------
		protected override void OnMouseDown(MouseEventArgs e){
			this.MouseDownPoint.X = e.X;
			this.MouseDownPoint.Y = e.Y;
			
			if(e.Button == MouseButtons.Left){
				this.MouseIsDown = true;
			}
			base.OnMouseDown(e);
		}
		
		//----------------------------------------------
		// Get Mouse Move event
		//----------------------------------------------
		protected override void OnMouseMove(MouseEventArgs e){
			Point MovePoint = new Point(e.X, e.Y);
			
			if(this.MouseIsDown){
				// Shifts the form by how far the cursor moved from the anchor; after the form
				// moves, the cursor is near the anchor again, so dragging does not keep speeding
				// up.
				this.Top += e.Y - MouseDownPoint.Y;
				this.Left += e.X - MouseDownPoint.X;
			}
			base.OnMouseMove(e);
		}
		
		//----------------------------------------------
		// Get Mouse Up event
		//----------------------------------------------
		protected override void OnMouseUp(MouseEventArgs e){
			if(e.Button == MouseButtons.Left){
				this.MouseIsDown = false;
			}
			base.OnMouseUp(e);
		}

		//----------------------------------------------
		// Paint form
		//----------------------------------------------
		protected override void OnPaint(PaintEventArgs pe){
			Graphics g = pe.Graphics;

			DrawBase(g);

			base.OnPaint(pe);
		}

		//----------------------------------------------
		// Reset Size form
		//----------------------------------------------
		protected override void OnResize(EventArgs e){
			// Forces the client size back to 390 by 182 after every resize, which keeps the dialog
			// at a fixed size.
			this.Size = new Size(390, 182);
			base.OnResize(e);
		}

		//----------------------------------------------
		// When keydown on button
		//----------------------------------------------
		private void OnKeyDown(Object sender, MnButton.OrgKeyEventArgs e){
			// When Enterkey push
			if(e.ke.KeyValue == 13)
				CheckButtonStatus();
			else if(e.ke.Alt)
				AltKeyF = true;
			
			// Runs for every key, including Enter, and then hands the key to the form's own
			// OnKeyDown.
			ReceiveShortcutKey(e.ke);
			base.OnKeyDown(e.ke);
		}

		//----------------------------------------------
		// Receive Shortcutkey 
		//----------------------------------------------
		private void ReceiveShortcutKey(KeyEventArgs e){
			MessageDlgCloseEventArgs frmClose = new MessageDlgCloseEventArgs(this);
			frmClose.ReceiveScreen = null;
			// Alt+F4 needs AltKeyF set by an earlier key with Alt held, while Escape closes right
			// away.
			if(e.KeyCode == Keys.F4 && AltKeyF){
				OnApliClose(new MessageDlgCloseEventArgs(this));
				Close();
			}else if(e.KeyCode == Keys.Escape){
				OnApliClose(new MessageDlgCloseEventArgs(this));
				Close();
			}
		}

		//----------------------------------------------
		// When form actived
		//----------------------------------------------
		private void Form_Actived(Object sender, EventArgs e){
			// Invalidate makes OnPaint run DrawBase again, which redraws the title and swaps the
			// cancel buttons.
			this.WinActive = WINACTIVE.ACTIVE;
			this.Invalidate();
		}

		//----------------------------------------------
		// When form deactived
		//----------------------------------------------
		private void Form_DeActived(Object sender, EventArgs e){
			this.WinActive = WINACTIVE.DEACTIVE;
			this.Invalidate();
		}

		//----------------------------------------------
		// Raise close event
		//----------------------------------------------
		private void OnApliClose(MessageDlgCloseEventArgs e){
			// Raises nothing when there are no subscribers, so closing still works with no
			// listener.
			if (ApliClose != null)
				ApliClose(this, e);
		}

	}
}
