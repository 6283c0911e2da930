/*
 * A borderless dialog of fixed 400x182 size that draws a localized background, a title image
 * picked by whether the window is active, and up to ten caller-supplied text lines, with skinned
 * buttons built from an XML resource. The constructor taking a message array and a ResourceManager
 * builds the working dialog: it stores LocRM, hooks the activation events, copies the lines, then
 * runs InitBaseData and MakeButton, both of which read LocRM. Button clicks and Enter on a focused
 * button raise ApliClose and close the form, while Escape and Alt+F4 only raise ApliClose.
 * Activation changes set WinActive and repaint. DrawBase then swaps the active and inactive cancel
 * buttons. Dragging with the left button moves the form.
 */
using System;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;


using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;


namespace NordaLio.MusicServer.Appli.MCIcfSetting.Screen
{
	public class Message2 : Form
	{
		// required designer variable
		private Container components = null;

		// Status enum declaration
		private enum WINACTIVE
		{
			ACTIVE = 0,	// Active
			DEACTIVE	// non active
		}
		/// <summary>
		/// Starts as ACTIVE, the enum's zero value, until the first Deactivate event sets it.
		/// </summary>
		private WINACTIVE WinActive;
		private bool MouseIsDown;
		/// <summary>
		/// Client coordinates of the last press. OnMouseMove shifts the form by the cursor's
		/// distance from this point, so the grabbed spot stays under the cursor.
		/// </summary>
		private Point MouseDownPoint;
		/// <summary>
		/// Set by OnKeyDown when a key arrives with Alt held. ReceiveShortcutKey needs it before F4
		/// counts.
		/// </summary>
		private bool AltKeyF;
		private MnPartsManager PartsMan;	
//
		private MnButton CancelActiveBtn;
		private string CancelActiveBtnName;
		private MnButton CancelNonActiveBtn;
		private MnButton OKBtn;
		private string OKBtnName;
		private Image BaseGroundImage;
		private Image TitleOnImage = null,TitleOffImage;
		private ResourceManager LocRM = null;
		/// <summary>
		/// Holds up to ten display lines. Slots left null are skipped when drawing.
		/// </summary>
		private string[] m_string = new string[10];
        private MessageDlgCloseEventHandler apliCloseHandler;
			
		// event hangler
		public delegate void MessageDlgCloseEventHandler(object sender, EventArgs e);
		public event MessageDlgCloseEventHandler ApliClose
		{
			// Subscribers are kept in apliCloseHandler, and OnApliClose invokes them.
			add {apliCloseHandler =(MessageDlgCloseEventHandler) Delegate.Combine(apliCloseHandler, value);} 
			remove {apliCloseHandler =(MessageDlgCloseEventHandler) Delegate.Remove(apliCloseHandler,value);}
		}
		
		/// <summary>
		/// Runs only the designer setup, so LocRM, the images, the buttons and the lines are not
		/// set here.
		/// </summary>
		public Message2()
		{
			// default method
			InitializeComponent();
		}
		// via-string
		public Message2(string[] message,System.Resources.ResourceManager rm)
		{
			// Designer setup runs first so the properties set below are not overwritten.
			InitializeComponent();
			// ▼▼ 字幕対応
			// リソースマネージャの受取り。
			LocRM = rm;
			// ▲▲ 字幕対応
			
			// root method settingq
			this.Activated += new System.EventHandler(this.Form_Actived);
			this.Deactivate += new System.EventHandler(this.Form_DeActived);

			// this form title display
			this.Text = LocRM.GetString("MessageName");
			// Copies lines in order. A two-element array fills slots 0 and 1 and leaves the other
			// eight null.
			int i = 0;
			foreach(string s in message)
			{
				m_string[i] = s;
				i += 1;
			}
			// Images are loaded before buttons, and both steps depend on LocRM having been
			// assigned above.
			InitBaseData();
			MakeButton();
		}
		// clean up any resources being used
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer Support
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Message2));
			this.SuspendLayout();
			// 
			// Message2
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(400, 182);
			this.ControlBox = false;
			this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(400, 182);
			this.MinimizeBox = false;
			this.Name = "Message2";
			this.Text = "Message";
			this.ResumeLayout(false);

		}
		#endregion

//************************************************************************************	
//				local parts/object initialize
//************************************************************************************	

		// screen object(image) initialize
		void InitBaseData()
		{
			// background image
			BaseGroundImage = MnResource.GetPicture("Base_Msg2bmp");
			// Clips the whole image from (0,0) at its full width and height.
			BaseGroundImage = MnPaintLib.CreateClipImage(
							BaseGroundImage, 
							0, 0, 
							BaseGroundImage.Width, BaseGroundImage.Height);

			// main title image
			string s = LocRM.GetString("TitleOnMsg2png");
			TitleOnImage = MnResource.GetPicture(s);
			TitleOnImage = MnPaintLib.CreateClipImage(
						TitleOnImage, 
						0, 0, 
						TitleOnImage.Width, TitleOnImage.Height);
			// ▼▼ 字幕対応
			s = LocRM.GetString("TitleOffMsg2png");
			TitleOffImage = MnResource.GetPicture(s);
			// ▲▲ 字幕対応
			TitleOffImage = MnPaintLib.CreateClipImage(
						TitleOffImage, 
						0, 0, 
						TitleOffImage.Width, TitleOffImage.Height);
		}
		// screen button initialize
		void MakeButton()
		{
			string s;
			Stream st;

			// button parts from xml-stream
			try
			{
				// ▼▼ 字幕対応
				s = LocRM.GetString("ButtonXMLMessage");
				st = MnResource.GetXml(s);
				// ▲▲ 字幕対応

				PartsMan = new MnPartsManager(this, st);
				st.Close();
			}
			catch
			{
				// Any exception from the lookup, the stream or parsing is caught, and only a trace
				// line is written.
				Trace.WriteLine("XML FILE OPEN ERROR");
			}
			// ▼▼ 字幕対応
			CancelActiveBtnName = LocRM.GetString("ButtonMessage1");
			CancelActiveBtn = (MnButton)PartsMan.GetPartsObj(CancelActiveBtnName);
			// ▲▲ 字幕対応
			CancelNonActiveBtn = (MnButton)PartsMan.GetPartsObj("CancelNonActive");
			// The buttons hold keyboard focus, so their key events are forwarded to OnKeyDown.
			CancelActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			CancelNonActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			// The inactive cancel button starts disabled. DrawBase toggles the two cancel buttons
			// on each paint.
			CancelNonActiveBtn.Enabled = false;
			CancelNonActiveBtn.ButtonStatus = MnButton.BtnStatus.Disable;
			// ▼▼ 字幕対応
			string buttonXML;
			int hoseiX = 0;			// パーツの水平位置調整
			buttonXML = LocRM.GetString("ButtonXML");
			// For the German layout the OK label moves 12 px left: X = 24 + (-12) = 12.
			if(buttonXML == "Basede.xml") hoseiX = -12; // ドイツ語対応
			OKBtnName = LocRM.GetString("ButtonMessage2");
			OKBtn = (MnButton)PartsMan.GetPartsObj(OKBtnName);
			OKBtn.FontNormalColor = ColDef.PANEL_STRING_BLACK;
			OKBtn.ButtonName = OKBtnName;
			OKBtn.FontNormalPoint = new Point(24+hoseiX, 3);
			// All five state positions share the normal point, so the label does not move between
			// states.
			OKBtn.FontPushPoint = OKBtn.FontNormalPoint;
			OKBtn.FontDisablePoint = OKBtn.FontNormalPoint;
			OKBtn.FontHighPoint = OKBtn.FontNormalPoint;
			OKBtn.FontHoverPoint = OKBtn.FontNormalPoint;
			// ▲▲ 字幕対応

			OKBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			
			// mine button control event connect
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);
		}
		// screen button click event
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			MessageDlgCloseEventArgs ee = new MessageDlgCloseEventArgs(this);
			ee.ReceiveScreen = null;
			// Names are compared against the localized names read in MakeButton.
			if (((MnButton)sender).Name == CancelActiveBtnName)
			{ // close w/button
				// Subscribers are notified before the form closes.
				OnApliClose(ee);
				this.Close();
				return;
			}
			if (((MnButton)sender).Name == OKBtnName)
			{ // close w/button
				OnApliClose(ee);
				this.Close();
			}
		}
		// screen object drawing
		void DrawBase(Graphics g)
		{
			Point p = new Point(0, 0);
			g.DrawImage(BaseGroundImage, p);
			string s = LocRM.GetString("MessageName");
			// ▼▼ 字幕対応
			int hoseiX = 0;			// パーツの水平位置調整
			string buttonXML;
			buttonXML = LocRM.GetString("ButtonXML");
			// For German and French the offset is added to each line's Y, lifting the text 12 px.
			// The third line then moves from y = 64 + 2*24 = 112 to 100.
			if(buttonXML == "Basede.xml") hoseiX = -12; // ドイツ語対応
			else if(buttonXML == "Basefr.xml") hoseiX = -12; // フランス語対応
			// ▲▲ 字幕対応

			switch (WinActive)
			{
				case WINACTIVE.ACTIVE:
					g.DrawImage(TitleOnImage, p);
					break;
				case WINACTIVE.DEACTIVE:
					g.DrawImage(TitleOffImage, p);
					break;
			}
			
			// Only one cancel button is visible and enabled at a time, matching the title image
			// just drawn.
			if (WinActive == WINACTIVE.ACTIVE)
			{
				CancelActiveBtn.Enabled = true;
				CancelActiveBtn.Show();
				CancelNonActiveBtn.Enabled = false;
				CancelNonActiveBtn.Hide();
			}
			else
			{
				CancelActiveBtn.Enabled = false;
				CancelActiveBtn.Hide();
				CancelNonActiveBtn.Enabled = true;
				CancelNonActiveBtn.Show();
			}

			int j = 0;
			foreach(string st in m_string)
			{
				// j counts only the lines actually drawn, so non-null lines stack without gaps.
				if (st != null)
				{
					g.DrawString(st, this.Font, new SolidBrush(ColDef.PANEL_STRING_BLACK), 
						40, 64+j*24+hoseiX);
					j += 1;
				}
			}
		}
		void CheckButtonStatus()
		{
			MessageDlgCloseEventArgs e = new MessageDlgCloseEventArgs(this);
			e.ReceiveScreen = null;
			// Enter closes the dialog only when one of these three buttons has focus.
			if (		CancelActiveBtn.Focused == true 
					||	CancelNonActiveBtn.Focused == true 
					||	OKBtn.Focused == true )
			{ 
				// クローズ
				OnApliClose(e);
				this.Close();
			}
		}
		// user-process

		protected override void OnMouseDown(MouseEventArgs e) 
		{
			MouseDownPoint = new Point( e.X, e.Y );
			if( e.Button == MouseButtons.Left ){ MouseIsDown = true; }
			base.OnMouseDown (e);
		}
		protected override void OnMouseMove(MouseEventArgs e) 
		{
			Point p = new Point( e.X, e.Y );
			if( MouseIsDown )
			{
				// A press at (10,10) followed by a move to (15,12) shifts the form 5 px right and
				// 2 px down.
				this.Top += e.Y - MouseDownPoint.Y;
				this.Left += e.X - MouseDownPoint.X;
			}
			base.OnMouseMove (e);
		}
		protected override void OnMouseUp(MouseEventArgs e) 
		{
			// Only a left press starts a drag, and a left release ends it.
			if( e.Button == MouseButtons.Left ){ MouseIsDown = false; }
			base.OnMouseUp (e);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			DrawBase(g);
			base.OnPaint (pe);
		}

		// screen-resize event
		protected override void OnResize( EventArgs e )
		{
			// Resetting the size here keeps the dialog at 400x182 whatever resize is attempted.
			this.Size = new System.Drawing.Size(400, 182);
			base.OnResize (e);
		}
		// screen key-down event
		private void OnKeyDown(Object sender, MnButton.OrgKeyEventArgs e)
		{
			if (e.ke.KeyValue == (int)Keys.Enter)
			{
				CheckButtonStatus();
			}
			else if (e.ke.Alt == true)
			{
				AltKeyF = true;
			}

			// Every key, Enter included, is checked against the shortcuts after the Enter and Alt
			// handling.
			ReceiveShortcutKey(e.ke);
			base.OnKeyDown (e.ke);
		}
		// screen support key-status event
		private void ReceiveShortcutKey(KeyEventArgs e)
		{
			MessageDlgCloseEventArgs ee = new MessageDlgCloseEventArgs(this);
			ee.ReceiveScreen = null;
			// F4 raises ApliClose only after AltKeyF has been set.
			if ((e.KeyCode == Keys.F4) && (AltKeyF == true ))
			{ // close w/button
				OnApliClose(ee);
			}
			if (e.KeyCode == Keys.Escape)
			{ // close w/button
				OnApliClose(ee);
			}
		}
		private void Form_Actived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.ACTIVE;
			// Invalidate triggers OnPaint, which redraws the title and switches the cancel
			// buttons.
			this.Invalidate();
		}
		private void Form_DeActived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.DEACTIVE;
			this.Invalidate();
		}
		private void OnApliClose(MessageDlgCloseEventArgs e)
		{
			if (apliCloseHandler != null)
			{
				// Subscribers receive this form as sender.
				apliCloseHandler(this, e);
			}
		}
		/// <summary>
		/// The constructor stores the given screen in ReceiveScreen, but every caller in this form
		/// sets it to null afterwards.
		/// </summary>
		public class MessageDlgCloseEventArgs : System.EventArgs 
		{
			public MessageDlgCloseEventArgs(object screen)
			{
				ReceiveScreen = screen;
			}
			private object receiveScreen;
			public object ReceiveScreen
			{
				get { return receiveScreen; }
				set { receiveScreen = value;}
			}
		}
	}
}
