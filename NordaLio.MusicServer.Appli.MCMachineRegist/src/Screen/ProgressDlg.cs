using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.MCMachineRegist.Resource;
using NordaLio.MusicServer.Appli.MCMachineRegist.Common;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.Screen
{
	/// <summary>
	/// MTP Manual register progress dialog
	/// </summary>
	public class ProgressDlg : System.Windows.Forms.Form
	{
		#region Constant

		/// <summary>
		/// The full scale of the bar. OnProgress divides it by the timer count to get each step.
		/// </summary>
		private const int PROGRESS_MAX	= 300;	// Number of division of progress bar

		// Progress Mode Status
		private const int PROGRSSING	= 0;	// Registing
		private const int TIMEUP		= 1;	// timeup
		private const int FAIL			= 2;	// fail
		private const int COMPLETE		= 3;	// complete
		private const int REFLECT		= 4;	// Content check
		#endregion
		#region Variable
		/// <summary>
		/// Form Active status
		/// </summary>
		private enum WINACTIVE
		{
			ACTIVE	 = 0,			// Active
			DEACTIVE = 1,			// Deactive
		}
		private System.ComponentModel.Container components = null;

		private WINACTIVE WinActive;				// now Form Active status
		private WINACTIVE WinActiveBefore;			// before Form Active status

		private bool MouseIsDown;					// Mose Click status
		private Point MouseDownPoint;				// Mouse Cell position

		private bool AltKeyF;						// [Alt]key press flag

		private MnPartsManager	PartsMan;				// Objects management class

		private MnProgress	Progress;				// Progress bar object
		private int ProgressModuleStep;				// Progress Bar display module

		private MnButton	CancelActiveBtn;		// Active State Cancel Button
		private string		CancelActiveBtnName;	// Active State Cancel Button Name
		private MnButton	CancelNonActiveBtn;		// Non Active State Cancel Button
		private MnButton	CloseBtn;				// Close Button
		private string		CloseBtnName;			// Close Button Name

		private int			ProgState;				// Progress Mode Status

		// Base Ground
		private Image BaseGroundImage;			// Base Ground
		private Image TitleOnImage;				// Title Strings with Active State
		private Image TitleOffImage;			// Title Strings with DeActive State
		
		// Resource
		private System.Resources.ResourceManager LocRM;

		#endregion
		#region event 
		/// <summary>
		/// Manual Register Dialog close event
		/// </summary>
		public class ProgressDlgCloseEventArgs : EventArgs
		{
			/// <summary>
			/// Recieve Screen
			/// </summary>
			private object	receiveScreen = null;

			/// <summary>
			///PROPERTY:receiveScreen
			/// </summary>
			public object ReceiveScreen { get { return receiveScreen; } set { receiveScreen = value; } }
			
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="screen">Call origin of Panel</param>
			public ProgressDlgCloseEventArgs(object screen)
			{
				ReceiveScreen = screen;
			}
		}

		public delegate void ProgressDlgCloseEventHandler(object sender, EventArgs e);
		public event ProgressDlgCloseEventHandler ApliClose;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public ProgressDlg( int TimerCount )
		{
			//
			// Required designer support
			//
			InitializeComponent();
			// Active event
			this.Activated += new EventHandler( this.Form_Actived );
			// Activation changes repaint the form, which switches the title image and the cancel
			// button in DrawBase.
			this.Deactivate += new EventHandler( this.Form_DeActived );

			ProgState = PROGRSSING;

			// Resource
			LocRM = new System.Resources.ResourceManager("MCMachineRegist.Resource.Strings",
				typeof(ProgressDlg).Assembly);

			// The localized program name replaces the designer's Text.
			this.Text = LocRM.GetString("ProgName");

			// Base Data
			InitBaseData();
			// Button 
			MakeButton();
			//Progress Bar
			MakeProgressBar( TimerCount );
		}
		public ProgressDlg()
		{
		}

		/// <summary>
		/// Release resources
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer component generated code
	
		/// <summary>
		/// Required method for designer support.
		/// Do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDlg));
			this.SuspendLayout();
			// 
			// ProgressDlg
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(352, 182);
			this.ControlBox = false;
			this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(352, 182);
			this.Name = "ProgressDlg";
			this.Text = "Manual Registration Progress Dialog";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion

		#region PRIVATE function
		/// <summary>
		/// Initialization of base data
		/// </summary>
		private void InitBaseData()
		{
			string	XmlName;
			System.IO.Stream	Xml;	// XMLSteam

			try
			{
				// Open XML
				XmlName = LocRM.GetString("buttonXMLProg");
				Xml = MnResource.GetXml( XmlName );
				// Parts control
				PartsMan = new MnPartsManager( this, Xml );
				// The stream is closed once MnPartsManager has been built from it. If opening
				// fails, the error is only traced.
				Xml.Close();
			}
			catch
			{
				Trace.WriteLine( "XML FILE OPEN ERROR" );
			}

			// Base Data
			BaseGroundImage = MnResource.GetPicture("ProgBase_Registbmp");
			// The background and title images are clipped at full size, so the whole image is
			// kept.
			BaseGroundImage = MnPaintLib.CreateClipImage( BaseGroundImage, 0, 0, BaseGroundImage.Width, BaseGroundImage.Height);

			string strTitleOnImage = LocRM.GetString("ProgTitleOnpng");
			TitleOnImage = MnResource.GetPicture(strTitleOnImage);
			TitleOnImage = MnPaintLib.CreateClipImage( TitleOnImage, 0, 0, TitleOnImage.Width, TitleOnImage.Height);

			string strTitleOffImage = LocRM.GetString("ProgTitleOffpng");
			TitleOffImage = MnResource.GetPicture(strTitleOffImage);
			TitleOffImage = MnPaintLib.CreateClipImage( TitleOffImage, 0, 0, TitleOffImage.Width, TitleOffImage.Height);
		}

		/// <summary>
		/// Making button
		/// </summary>
		private void MakeButton()
		{
			// Close button font color
			Color FontColor = Color.FromArgb(77, 77, 77);

			// Cancel
			CancelActiveBtnName = LocRM.GetString("ButtonProg1");
			CancelActiveBtn = (MnButton)PartsMan.GetPartsObj( CancelActiveBtnName );
			CancelNonActiveBtn = (MnButton)PartsMan.GetPartsObj( "ProgNonActiveCancel" );

			CancelActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);

			CancelNonActiveBtn.OrgOnKeyEvent  += new MnButton.OnKeyEventHandler(OnKeyDown);

			// Starts disabled. DrawBase swaps the two cancel buttons on each paint, depending on
			// the active state.
			CancelNonActiveBtn.Enabled = false;
			CancelNonActiveBtn.ButtonStatus = MnButton.BtnStatus.Disable;

			// Close
			string	XmlName = LocRM.GetString("buttonXMLProg");

			CloseBtnName = LocRM.GetString("ButtonProg2");
			CloseBtn = (MnButton)PartsMan.GetPartsObj( CloseBtnName );

			//Font Changing Color
			CloseBtn.FontNormalColor  = FontColor;

			CloseBtn.ButtonName = CloseBtnName;

			// When it is Germany,France
			if ( XmlName == "ProgDlgde.xml" )
			{
				CloseBtn.FontNormalPoint= new Point(13, 3);	// Button coordinate change

			}
			else if ( XmlName == "ProgDlgfr.xml" )
			{
				CloseBtn.FontNormalPoint= new Point(18, 3);	// Button coordinate change
			}
			else
			{
				CloseBtn.FontNormalPoint= new Point(24, 3);	// Button coordinate change
			}

			// The pushed, highlighted and hover states reuse the normal offset, so the label does
			// not shift when the state changes.
			CloseBtn.FontPushPoint  = CloseBtn.FontNormalPoint;
			CloseBtn.FontHighPoint  = CloseBtn.FontNormalPoint;
			CloseBtn.FontHoverPoint = CloseBtn.FontNormalPoint;

			CloseBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			
			// Add event
			PartsMan.MnButtonClick += new EventHandler( this.Btn_MnButtonClickEvent ) ;
		}

		/// <summary>
		/// Making progress bar
		/// </summary>
		/// <param name="TimerCount">Timer count lime</param>
		private void MakeProgressBar( int TimerCount )
		{
			Progress = new MnProgress();

			Image ImageClip = MnResource.GetPicture("Partsbmp");

			Progress.BackImage_Left	 = MnPaintLib.CreateClipImage(ImageClip, 184, 21, 2, 8);
			Progress.BackImage_Center= MnPaintLib.CreateClipImage(ImageClip, 184, 34, 8, 8);
			Progress.BackImage_Right = MnPaintLib.CreateClipImage(ImageClip, 184, 50, 2, 8);

			Progress.Image_Left	 = MnPaintLib.CreateClipImage(ImageClip, 184, 70, 1, 6);
			Progress.Image_Center= MnPaintLib.CreateClipImage(ImageClip, 184, 82, 6, 6);
			Progress.Image_Right = MnPaintLib.CreateClipImage(ImageClip, 184, 95, 1, 6);

			// The bar spans x 32 to 321, inside the 352-pixel-wide form, and sits below the
			// message lines at y 60 and 80.
			Progress.Size = new Size(289, 8);
			Progress.Location = new Point(32, 112);
			Progress.Value = 0;
			// The bar counts in PROGRESS_MAX units, not in timer ticks.
			Progress.Max = PROGRESS_MAX;
			Progress.RightMargin = 2;
			Progress.LeftMargin = 2;
			Progress.Visible = true;
			this.Controls.Add( Progress );

			// TimerCount must not be zero. Integer division drops the remainder: with TimerCount
			// 7, each step is 300/7 = 42, so seven steps reach only 294 of 300.
			ProgressModuleStep = PROGRESS_MAX/TimerCount;
		}

		private void Btn_MnButtonClickEvent( object sender, EventArgs e )
		{
			// Only left-button clicks on the cancel or close button close the dialog. Other
			// buttons are ignored.
			if(((MouseEventArgs)e).Button == MouseButtons.Left)
			{
				if(((MnButton)sender).Name == CancelActiveBtnName)
				{
					// Close
					ApliClose( this, null);
					// The caller is told before Close runs, while the dialog still exists.
					this.Close();
				}
				// Close button
				else if(((MnButton)sender).Name == CloseBtnName)
				{
					// Close
					ApliClose( this, null);
					this.Close();
				}
			}
		}
		#endregion

		#region DRAW
		/// <summary>
		///Depth of surface.
		/// </summary>
		/// <param name="g">Graphic</param>
		private void DrawBase( Graphics g)
		{
			Point	DrawPoint = new Point( 0, 0);
			// Base Ground
			g.DrawImage( BaseGroundImage, DrawPoint);
			// Title
			switch (WinActive)
			{
				case WINACTIVE.ACTIVE:		// Active
					g.DrawImage( TitleOnImage, DrawPoint);
					break;
				case WINACTIVE.DEACTIVE:	// Deactive
					g.DrawImage( TitleOffImage, DrawPoint);
					break;
			}
			

			// Cancel Button Show/Hide
			if( WinActive == WINACTIVE.ACTIVE )
			{
				// Focus Cancel when the form becomes active and Close is not focused
				if( (WinActiveBefore == WINACTIVE.DEACTIVE) && (!(CloseBtn.Focused)) )
				{
					CancelActiveBtn.Focus();		// Button Focus
				}

				// Only one of the two cancel buttons is enabled and visible at a time. Both send
				// keys to OnKeyDown.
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
			// Keeps the previous state so Cancel takes focus only on the change from deactive to
			// active, not on every repaint.
			WinActiveBefore = WinActive;	// Preservation of before status
		}
		
		/// <summary>
		///Drawing strings in panel board
		/// </summary>
		/// <param name="g">Graphic</param>
		private void DrawString( Graphics g)
		{
			string	MessageStr1;	// message
			string	MessageStr2;	// message

			switch (ProgState)
			{
				case PROGRSSING:		// Registing
					MessageStr1 = LocRM.GetString("Message5");
					// Single-line states leave the second line empty, so only the first line at
					// y=60 shows text.
					MessageStr2 = "";
					break;
				case TIMEUP:			// Timeup
					MessageStr1 = LocRM.GetString("Message4_1");
					MessageStr2 = LocRM.GetString("Message4_2");
					break;
				case FAIL:				// Fail
					MessageStr1 = LocRM.GetString("Error3");
					MessageStr2 = "";
					break;
				case COMPLETE:			// Complete
					MessageStr1 = LocRM.GetString("Message6");
					MessageStr2 = "";
					break;
				// REFLECT and any other unknown code draw no message.
				default:
					MessageStr1 = "";
					MessageStr2 = "";
					break;
			}
			g.DrawString( MessageStr1, this.Font, new SolidBrush( ColDef.PANEL_STRING_BLACK ), new PointF( 32, 60));
			g.DrawString( MessageStr2, this.Font, new SolidBrush( ColDef.PANEL_STRING_BLACK ), new PointF( 32, 80));
		}
		#endregion
	
		/// <summary>
		///Changing the kind Progress.
		/// </summary>
		/// <param name="state">state code</param>
		public void SetMode( int state)
		{
			// Any int is accepted. Invalidate repaints so DrawString shows the message for the new
			// state.
			ProgState = state;
			this.Invalidate();
		}

		/// <summary>
		///Decision and operation of the button action.
		/// </summary>
		private void CheckButtonStatus()
		{
			// Close event arguments
			Screen.ProgressDlg.ProgressDlgCloseEventArgs eventArgs = new Screen.ProgressDlg.ProgressDlgCloseEventArgs(this);

			eventArgs.ReceiveScreen = null;

			if ( CancelActiveBtn.Focused || CancelNonActiveBtn.Focused || CloseBtn.Focused ) 
			{
				ApliClose( this, null);
				this.Close();
			}
		}

		#region Mouse operation
		//========================================================
		// Mouse operation
		//========================================================
		/// <summary>
		/// Mouse click event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown( MouseEventArgs e )
		{
			// Stored for any button, but only a left press starts a drag.
			MouseDownPoint = new System.Drawing.Point(e.X, e.Y);
			// Check Left button clicked
			if( e.Button == MouseButtons.Left )
			{
				MouseIsDown = true;
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Mouse Moving event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove( MouseEventArgs e )
		{
			System.Drawing.Point MovePoint = new System.Drawing.Point(e.X, e.Y);

			if( MouseIsDown )
			{
				// MouseDownPoint is in client coordinates, which move with the form. Shifting the
				// form by the cursor's offset from that point keeps the same spot of the form
				// under the cursor while dragging.
				this.Top  += e.Y - MouseDownPoint.Y;
				this.Left += e.X - MouseDownPoint.X;
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Mouse remove event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp( MouseEventArgs e )
		{
			if( e.Button == MouseButtons.Left )
			{
				MouseIsDown = false;
			}
			base.OnMouseUp(e);
		}

		/// <summary>
		/// On Paint event
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint( PaintEventArgs pe )
		{
			// The background and title are drawn first, then the message text on top of them.
			Graphics g = pe.Graphics;

			// Base Ground
			DrawBase( g );

			// Message
			DrawString( g );

			base.OnPaint( pe );
		}

		/// <summary>
		/// Disable Resize
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			// Size change invalid
			this.Size = new Size(352, 182);

			base.OnResize(e);
		}
		#endregion
		#region Key oprerate
		private void OnKeyDown( object sender, MnButton.OrgKeyEventArgs e )
		{
			// Key value 13 is Enter. It closes the dialog only while one of the three buttons has
			// focus.
			if( e.ke.KeyValue == 13 )
			{
				CheckButtonStatus();
			}
			else if ( e.ke.Alt )
			{
				// A key pressed with Alt is remembered, so a later F4 event is treated as Alt+F4.
				AltKeyF = true;
			}

			// ShortCutKey receipt 
			ReceiveShortcutKey( e.ke );
			// Keys come in from the buttons' own key events. Passing them on lets the form's
			// KeyDown handlers see them too.
			base.OnKeyDown( e.ke );
		}

		/// <summary>
		/// Closes the dialog on Alt+F4 or Escape.
		/// </summary>
		/// <param name="e">key state</param>
		private void ReceiveShortcutKey( KeyEventArgs e )
		{
			// Close event arguments
			Screen.ProgressDlg.ProgressDlgCloseEventArgs eventArgs = new Screen.ProgressDlg.ProgressDlgCloseEventArgs(this);
			eventArgs.ReceiveScreen = null;

			// Alt+F4 and Escape both raise ApliClose and then close the dialog.
			if( e.KeyCode == Keys.F4 && AltKeyF == true )
			{
				ApliClose( this, null );
				this.Close();
				return;

			}
			else if( e.KeyCode == Keys.Escape )
			{
				ApliClose( this, null );
				this.Close();
			}
		}
		#endregion
		#region interface function

		//------------------------
		// ProgressUpData Create
		///<summary>Public method. Make Progress.</summary>
		public void OnProgress()
		{
			// Adds one truncated step per call, so the bar reaches about full after TimerCount
			// calls.
			Progress.Value += ProgressModuleStep;
		}

		//------------------------
		// ProgressUpData MaxSet
		///<summary>Public method. Progress.Max.</summary>
		public void OnProgressMax()
		{
			// Sets the bar to full directly, because the truncated steps from OnProgress can stop
			// short of PROGRESS_MAX.
			Progress.Value = PROGRESS_MAX;
		}

		/// <summary>Called when the Form becomes the Active.Event process request</summary>
		private void Form_Actived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.ACTIVE;
			this.Invalidate();
		}

		/// <summary>Called when the Form becomes Deactive.Event process request</summary>
		private void Form_DeActived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.DEACTIVE;
			this.Invalidate();
		}

		/// <summary>
		/// Raises the close event.
		/// </summary>
		/// <param name="e">Manual Register Dialog close event</param>
		private void OnApliClose( ProgressDlgCloseEventArgs e )
		{
			if( ApliClose != null )
			{
				this.ApliClose(this, e);
			}
		}
		#endregion
	}
}
