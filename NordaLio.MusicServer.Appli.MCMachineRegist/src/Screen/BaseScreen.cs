/*
 * Shows a fixed-size, borderless window listing the registered devices (name, MAC address, date)
 * held by a RegistModule, and lets the user change the registration mode, start a manual
 * registration, delete an entry or close. The constructor first restores the saved window
 * position, then creates the RegistModule and stops early, leaving InitRun false, if the module
 * has no PCMan. Otherwise it builds the buttons and dropdown from a parts XML through
 * MnPartsManager, wraps the list in a scroll view, fills the list and prepares a stopped timer.
 * Manual registration opens a ProgressDlg, sets F_MODAL and starts the timer; the dialog closing
 * or the module's RegistEvent (run on the UI thread by Accept) stops it and reloads the list. Each
 * paint redraws the background and text and also works out every button's enabled state from
 * WinActive, F_MODAL, RegMode and indexNow, while the LostFocus handlers route keyboard focus by
 * hand using a Shift flag kept by the key handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCMachineRegist.Resource;
using NordaLio.MusicServer.Appli.MCMachineRegist.Common;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCMachineRegist.MachineRegist;
using System.Runtime.InteropServices;
using Microsoft.Win32;


namespace NordaLio.MusicServer.Appli.MCMachineRegist.Screen
{
	/// <summary>
	/// FormTest の概要の説明です。
	/// </summary>
	public class BaseScreen : System.Windows.Forms.Form
	{
		/// <summary>
		/// Mode values passed to ProgressDlg.SetMode; only TIMEUP and COMPLETE are sent here, and
		/// they are numbered separately from RegisterState (REFLECT is 4 here but 5 there).
		/// </summary>
		private const int PROGRSSING				= 0;
		private const int TIMEUP					= 1;
		private const int FAIL						= 2;
		private const int COMPLETE					= 3;
		private const int REFLECT					= 4;
		
		/// <summary>
		/// Both values are in milliseconds; their quotient, 12000 / 400 = 30, is used both as the
		/// progress dialog's step count and as the tick limit checked in OnTime.
		/// </summary>
		private const int MANUAL_REG_TIME			= 12000;
		private const int INTV_TIME					= 400;

		/// <summary>
		/// SCL_MAX and SCL_LINEHEIGHT are applied to the vertical scroll bar in MakeScrollView.
		/// </summary>
		private const int SCL_MAX					= 20;
		private const int SCL_HEIGHT				= 10;
		private const int SCL_WIDTH					= 11;
		private const int SCL_LINEHEIGHT			= 20;

		/// <summary>
		/// Fixed client size, enforced again in OnResize and used by ReadScreenPos to check a saved
		/// position; the margin lets the right edge sit up to 5 px beyond the working-area width.
		/// </summary>
		private const int SCREEN_WIDTH				= 568;
		private const int SCREEN_HEIGHT				= 305;
		private const int SCREEN_WIDTH_MARGIN		= 5;

		/// <summary>
		/// Pixel widths of the list columns, indexed by ListColumnID; together they span 561 px.
		/// </summary>
		public static int[] col_w = {265, 105, 191};

		/// <summary>
		/// Column order of each row as SetListData fills it; the ordinal also indexes col_w.
		/// </summary>
		public enum ListColumnID
		{
			NAME                ,
			MAC                 ,
			DATE                ,
			ListColumnID_MAX 
		}

		/// <summary>
		/// Accept casts the integer RegistEventArgs.RegisterState straight to this enum, so these
		/// numbers must match the values RegistModule reports.
		/// </summary>
		private enum RegisterState
		{
			PROGRSSING	= 0,
			TIMEUP		= 1,
			FAIL		= 2,
			COMPLETE	= 3,
			CANCEL		= 4,
			REFLECT		= 5,
			ALREADY		= 6,
			FAILADD		= 7,
			FAILDEL		= 8,
			MULTIPULE	= 9
		}

		/// <summary>
		/// Kept up to date by the Activated and Deactivate handlers; selects the title image and
		/// which of the two cancel buttons is visible.
		/// </summary>
		private enum WINACTIVE
		{
			ACTIVE		= 0,
			DEACTIVE	= 1
		}

		/// <summary>
		/// Flag values in the form taken by ExitWindowsEx, declared below.
		/// </summary>
		public const int Force				= 4;
		public const int ForceIfHung		= 16;
		public const int Logoff				= 0;
		public const int Poweroff			= 8;
		public const int Reboot				= 2;
		public const int Shutdown			= 1;

		/// <summary>
		/// The LUID is held as a single Int64; with Pack = 4 the struct is 12 bytes, matching the
		/// Win32 LUID_AND_ATTRIBUTES layout.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential, Pack = 4 ) ]
		public struct LUID_AND_ATTRIBUTES
		{
			public Int64 Luid;	// typedef struct _LUID 
			public Int32 Attributes;
		}

		/// <summary>
		/// Holds room for exactly one privilege entry inline, so a caller fills one entry and sets
		/// PrivilegeCount to 1.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential, Pack = 4 ) ]
		public struct TOKEN_PRIVILEGES
		{
			public Int32 PrivilegeCount;
			public LUID_AND_ATTRIBUTES Privileges;
		}


		/// <summary>
		/// SetLastError = true lets Marshal.GetLastWin32Error report why one of these Win32 calls
		/// returned false.
		/// </summary>
		[ DllImport( "user32.dll", SetLastError = true ) ]
		private static extern bool ExitWindowsEx( 

			Int32 flag,

			Int32 reserved

			);

		[ DllImport( "advapi32.dll", SetLastError = true ) ]
		private static extern bool OpenProcessToken(

			IntPtr ProcessHandle,

			int DesiredAccess,

			ref IntPtr TokenHandle

			);

		[ DllImport( "advapi32.dll", SetLastError = true ) ]
		private static extern bool LookupPrivilegeValue(

			string lpSystemName,

			string lpName,

			ref Int64 lpLuid

			);

		[ DllImport( "advapi32.dll", SetLastError = true ) ]
		private static extern bool AdjustTokenPrivileges(

			IntPtr TokenHandle,

			bool DisableAllPrivileges,

			ref TOKEN_PRIVILEGES NewState,

			int BufferLength,

			IntPtr PreviousState,

			IntPtr ReturnLength

			);


		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Localized labels for the mode menu (MenuMode1 to MenuMode3), filled in MakeButton;
		/// GetRegModeStr maps Auto to index 0, Manual to 1 and anything else to 2.
		/// </summary>
		private string[] ModeStr				= new String[3];
		/// <summary>
		/// Copied from RegistModule in InitData and changed by the mode dropdown; RegisterBtn is
		/// enabled only while this is Manual.
		/// </summary>
		private Library.McVirtualMan.RegisterMode RegMode = Library.McVirtualMan.RegisterMode.Undef;
		
		private MachineRegist.RegistModule RegModule;
		private MnControl.MnListView RegListView;
		private MnControl.MnVirtualScrollView ScrollView;
		/// <summary>
		/// Set to true only at the very end of a successful constructor; exposed through InitRun.
		/// </summary>
		private bool run;
		/// <summary>
		/// True while a manual registration is running; DrawBase then disables the register, close
		/// and mode-dropdown buttons and the active cancel button.
		/// </summary>
		private bool F_MODAL;
		/// <summary>
		/// Selected list row, counted from 1, with 0 meaning no selection; SetLineStatus and
		/// RegistDelete take it as is, while items.RemoveAt takes indexNow - 1.
		/// </summary>
		private int indexNow;
		private WINACTIVE WinActive;
		/// <summary>
		/// The WinActive value seen at the end of the previous paint; DrawBase compares the two to
		/// detect that the window has just become active.
		/// </summary>
		private WINACTIVE WinActiveBefore;
		/// <summary>
		/// Built from the parts XML in InitBaseData; every button and the dropdown are looked up
		/// from it by name in MakeButton.
		/// </summary>
		private MnPartsManager PartsMan;
		private ProgressDlg ProgDialog;
		
		private MnControl.MnButton RegisterBtn;
		/// <summary>
		/// Each name is read from resources and serves both as the PartsMan lookup key and as the
		/// value Btn_MnButtonClickEvent compares with the sender's Name.
		/// </summary>
		private string RegisterBtnName;
		private MnControl.MnButton CloseBtn;
		private string CloseBtnName;
		private MnControl.MnButton CancelActiveBtn;
		private string CancelActiveBtnName;
		private MnControl.MnButton CancelNonActiveBtn;
		private MnControl.MnButton DeleteBtn;
		private string DeleteBtnName;
		private MnControl.MnDropDown RegModeDown;
		private string RegModeDownName;
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Number of timer ticks since the current manual registration started; reset to 0 whenever
		/// the timer is stopped by Accept or ProgDialog_Closed.
		/// </summary>
		private int timerCount;

		/// <summary>
		/// Colour pairs for list columns; MakeRegListView copies only the first three rows into
		/// each column's three colour lists.
		/// </summary>
		private Color[][] colors_std				= { new Color[2] {Color.Transparent, Color.FromArgb(60, 68, 82)}		,
														new Color[2] {Color.Transparent, Color.FromArgb(255, 255, 255)}	,
														new Color[2] {Color.Transparent, Color.FromArgb(60, 68, 82)}		,
														new Color[2] {Color.Transparent, Color.FromArgb(0, 0, 0)}			,
														new Color[2] {Color.Transparent, Color.FromArgb(0, 0, 0)}			,
														new Color[2] {Color.Transparent, Color.FromArgb(0, 0, 0)}			};

		/// <summary>
		/// Drag state for moving the borderless window; set in OnMouseDown and cleared in
		/// OnMouseUp.
		/// </summary>
		private bool MouseIsDown;
		private Point MouseDownPoint;
		/// <summary>
		/// Modifier state set by the key-down handlers and cleared by the key-up handlers;
		/// ShiftKeyF makes the LostFocus handlers route focus backwards.
		/// </summary>
		private bool AltKeyF;
		private bool ShiftKeyF;
		/// <summary>
		/// Set when Shift moves focus out of the list, and consumed by the next Shift-driven
		/// CloseBtn_LostFocus to pick its target.
		/// </summary>
		private bool F_From_ListView;

		private Image BaseGroundImage;
		private Image TitleOnImage;
		private Image TitleOffImage;

		/// <summary>
		/// Supplies every localized string, including resource names such as "buttonXML", whose
		/// value also selects text offsets in MakeButton.
		/// </summary>
		private System.Resources.ResourceManager LocRM;
		
		/// <summary>
		/// Event data for ApliClose; each place in this class that builds one sets ReceiveScreen
		/// back to null right after construction.
		/// </summary>
		public class ApliCloseEventArgs : EventArgs
		{
			private object receiveScreen;
			
			public ApliCloseEventArgs(object screen) {
				ReceiveScreen = screen;
			}
			public object ReceiveScreen {
				get {
					return this.receiveScreen;
				}
				set {
					this.receiveScreen = value;
				}
			}
		}
		
		public delegate void ApliCloseEventHandler(Object sender, ApliCloseEventArgs e);
	
		/// <summary>
		/// Backing delegate for ApliClose; the cancel and close paths invoke it directly with null
		/// event data, and Alt+F4 goes through OnApliClose.
		/// </summary>
		private ApliCloseEventHandler apliCloseHandler;
		
		/// <summary>
		/// Constructor; the order of the steps matters because later steps depend on objects
		/// created by earlier ones.
		/// </summary>
		public BaseScreen()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Base name of the string table, looked up in this class's assembly.
			LocRM = new System.Resources.ResourceManager("MCMachineRegist.Resource.Strings", typeof(BaseScreen).Assembly);
			
			// Activation changes only update WinActive and repaint; DrawBase does the visible
			// switching.
			Activated	+= new EventHandler(this.Form_Actived);
			Deactivate	+= new EventHandler(this.Form_DeActived);

			//ユーザーペイントで子コントロールの描画を行うための初期化
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);

			this.FormBorderStyle = FormBorderStyle.None;
			this.Text = LocRM.GetString("BaseName");
			this.ControlBox = false;

			// Runs before InitData, so the window is positioned even when initialization fails.
			ReadScreenPos();

			// With no PCMan, no controls, list or timer are created and InitRun stays false.
			if(!InitData() == true)
			{
				run = false;
				return;
			}

			// InitBaseData must come first because it creates PartsMan, which MakeButton reads
			// from; the list view must exist before MakeScrollView wraps it.
			InitBaseData();
			MakeRegListView();
			MakeScrollView();
			MakeButton();
			
			// Tab order runs from the mode dropdown through register, delete and the list to
			// close.
			int a = 0;
			RegModeDown.TabIndex	= a ++;
			RegisterBtn.TabIndex	= a ++;
			DeleteBtn.TabIndex		= a ++;
			RegListView.TabIndex	= a ++;
			CloseBtn.TabIndex		= a ++;

			SetListData();
		
			// Selects the first row (rows are counted from 1) so that Delete has a target from the
			// start.
			int ListNum	= RegModule.RegistNum;
			if(ListNum > 0)
			{
				RegListView.SetLineStatus(1, MnListView.MaskSelect, true);
				indexNow		= 1;
			}

			// The timer is created stopped; ManualRegistStart starts it.
			InitTimer();
			
			run = true;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Stops the timer and closes the progress dialog, then stops any manual registration
			// still in process before calling PCManExit; these steps run whatever the value of
			// disposing.
			if(timer != null)
			{
				timer.Stop();
			}
			if(ProgDialog != null)
			{
				ProgDialog.Close();
			}

			if(RegModule != null)
			{
				if(RegModule.ManualRegistStatus == Library.McVirtualMan.ManualDeviceRegisterStatus.InProcess)
				{
					RegModule.ManualRegistStop();
				}
				RegModule.PCManExit();
			}
			
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseScreen));

			this.SuspendLayout();

			this.AutoScaleMode		= AutoScaleMode.None;
			this.ClientSize			= new Size(568, 305);
			this.ControlBox			= false;
			this.Font				= new Font("Arial", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.FormBorderStyle	= FormBorderStyle.None;
			this.Icon				= ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox		= false;
			this.MaximumSize		= new Size(568, 305);
			this.MinimizeBox		= false;
			this.Name				= "BaseScreen";
			this.SizeGripStyle		= SizeGripStyle.Hide;
			this.StartPosition		= FormStartPosition.Manual;
			this.Text				= "Machine Regist";

			this.ResumeLayout( false );
		}

		#endregion

		/// <summary>
		/// Loads the parts layout XML named by the "buttonXML" resource; a failure is only written
		/// to the trace output.
		/// </summary>
		private void InitBaseData()
		{
			try
			{
				string xmlpath = LocRM.GetString("buttonXML");
				System.IO.Stream strm = MnResource.GetXml(xmlpath);
				PartsMan = new MnPartsManager(this, strm);
				strm.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XML FILE OPEN ERROR");
			}
			
			//ベースの背景
			BaseGroundImage = MnResource.GetPicture("Base_Registbmp");
			// Clips each picture to its own full size, so the whole image is kept.
			BaseGroundImage = MnPaintLib.CreateClipImage(BaseGroundImage, 0, 0, BaseGroundImage.Width, BaseGroundImage.Height);

			//タイトル画像
			string titleXML = LocRM.GetString("TitleOnpng");
			TitleOnImage = MnResource.GetPicture(titleXML);
			TitleOnImage = MnPaintLib.CreateClipImage(TitleOnImage, 0, 0, TitleOnImage.Width, TitleOnImage.Height);
			titleXML = LocRM.GetString("TitleOffpng");
			TitleOffImage = MnResource.GetPicture(titleXML);
			TitleOffImage = MnPaintLib.CreateClipImage(TitleOffImage, 0, 0, TitleOffImage.Width, TitleOffImage.Height);
		}
	
		/// <summary>
		/// Builds the three-column device list; selecting a row updates indexNow through
		/// RegListView_LineSelect, and its key and focus events join the hand-routed keyboard
		/// handling.
		/// </summary>
		private void MakeRegListView()
		{
			RegListView				 = new MnControl.MnListView();
			RegListView.LineMode	 = MnControl.MnList.DispMode.LINE_FIRST;
			RegListView.Font		 = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			RegListView.LineSelect	+= RegListView_LineSelect;
			RegListView.FocusLineCol = false;
			RegListView.TabStop		 = false;

			MnControl.MnListView.MNColumn cols;

			cols = new MnControl.MnListView.MNColumn(col_w[(int)ListColumnID.NAME]);
			cols.colors[0].AddRange(colors_std[0]);
			cols.colors[1].AddRange(colors_std[1]);
			cols.colors[2].AddRange(colors_std[2]);
			cols.h_Alignment	= MnControl.MnListView.SubItem_Alignment.Near;
			cols.v_Alignment	= MnControl.MnListView.SubItem_Alignment.Center;
			RegListView.columns.Add(cols);

			cols = new MnControl.MnListView.MNColumn(col_w[(int)ListColumnID.MAC]);
			cols.colors[0].AddRange(colors_std[0]);
			cols.colors[1].AddRange(colors_std[1]);
			cols.colors[2].AddRange(colors_std[2]);
			cols.h_Alignment	= MnControl.MnListView.SubItem_Alignment.Near;
			cols.v_Alignment	= MnControl.MnListView.SubItem_Alignment.Center;
			RegListView.columns.Add(cols);

			cols = new MnControl.MnListView.MNColumn(col_w[(int)ListColumnID.DATE]);
			cols.colors[0].AddRange(colors_std[0]);
			cols.colors[1].AddRange(colors_std[1]);
			cols.colors[2].AddRange(colors_std[2]);
			cols.h_Alignment	= MnControl.MnListView.SubItem_Alignment.Near;
			cols.v_Alignment	= MnControl.MnListView.SubItem_Alignment.Center;
			RegListView.columns.Add(cols);

			// Focus leaving the list is routed by RegListView_LostFocus; list key events go to
			// OnListDown and OnListUp.
			RegListView.LostFocus				+= RegListView_LostFocus;
			RegListView.OrgOnKeyEvent			+= OnListDown;
			RegListView.OrgUpKeyEvent			+= OnListUp;
		}

		/// <summary>
		/// Places the scroll view at (16, 146), 538 x 113 px, around the list view.
		/// </summary>
		private void MakeScrollView()
		{
			ScrollView					= new MnControl.MnVirtualScrollView(Controls, RegListView, new Point(16, 146));
			ScrollView.Size				= new Size(538, 113);
			ScrollView.TabStop = false;
			ScrollView.VsclBar.TabStop = false;

			Image sclImage = MnResource.GetPicture("scrollpng");
			
			// All scroll bar images come from one strip: the top and bottom buttons are 12 x 40 at
			// x = 0 and 12, the bar 14 x 8 at x = 28, and the box 14 x 8 at x = 44.
			ScrollView.VsclBar.TopBtnSet	= MnPaintLib.CreateClipImage(sclImage	, 0  , 0, 12, 40);
			ScrollView.VsclBar.BottomBtnSet	= MnPaintLib.CreateClipImage(sclImage	, 1 * 12, 0, 12, 40);
			ScrollView.VsclBar.SclBarImage	= MnPaintLib.CreateClipImage(sclImage	, 2 * 14, 0, 14, 8);
			ScrollView.VsclBar.SclBoxImage	= MnPaintLib.CreateClipImage(sclImage	, 44, 0, 14, 8);
			ScrollView.VsclBar.Max			= SCL_MAX;
			ScrollView.VsclBar.LineHeight	= SCL_LINEHEIGHT;
			ScrollView.VsclBar.MoveDispLine(1);
			ScrollView.VsclBar.GotFocus	+= VsclBar_GotFocus;
		}

		/// <summary>
		/// Looks up each button in PartsMan by its resource name, sets its text colours and
		/// offsets, and hooks the shared key and focus handlers; m_cl1 is the normal text colour
		/// and m_cl2 the disabled one.
		/// </summary>
		private void MakeButton()
		{
			Color m_cl1 = Color.FromArgb(83, 90, 102);
			Color m_cl2 = Color.FromArgb(115, 119, 128);

			int xPos = 0;

			string xmlpath = LocRM.GetString("buttonXML");

			// The text offset depends on which layout file the resources name: for RegisterBtn,
			// Basefr.xml gives 32 - 10 = 22 px, Basede.xml gives 32 - 25 = 7 px, and any other
			// file gives 32 px.
			if(xmlpath == "Basefr.xml")
			{
				xPos = -10;
			}
			if(xmlpath == "Basede.xml")
			{
				xPos = -25;
			}

			RegisterBtnName = LocRM.GetString("Button1");
			RegisterBtn = (MnControl.MnButton)PartsMan.GetPartsObj(RegisterBtnName);
			RegisterBtn.FontNormalColor		= m_cl1;
			RegisterBtn.FontDisableColor	= m_cl2;
			RegisterBtn.ButtonName			= this.RegisterBtnName;

			RegisterBtn.FontNormalPoint		= new Point(32 + xPos,3);
			RegisterBtn.FontDisablePoint	= RegisterBtn.FontNormalPoint;
			RegisterBtn.FontPushPoint		= RegisterBtn.FontNormalPoint;
			RegisterBtn.FontHighPoint		= RegisterBtn.FontNormalPoint;
			RegisterBtn.FontHoverPoint		= RegisterBtn.FontNormalPoint;
			RegisterBtn.OrgOnKeyEvent		+= OnKeyDown;
			RegisterBtn.OrgUpKeyEvent		+= OnKeyUp;
			RegisterBtn.LostFocus			+= RegisterBtn_LostFocus;
			
			// Registering is available only in Manual mode; DrawBase reapplies this rule on every
			// paint.
			if(RegMode != Library.McVirtualMan.RegisterMode.Manual)
			{
				RegisterBtn.Enabled		= false;
				RegisterBtn.ButtonStatus = MnButton.BtnStatus.Disable;
			}

			DeleteBtnName = LocRM.GetString("Button2");
			DeleteBtn = (MnControl.MnButton)PartsMan.GetPartsObj(DeleteBtnName);
			DeleteBtn.FontNormalColor		= m_cl1;
			DeleteBtn.FontDisableColor		= m_cl2;
			DeleteBtn.ButtonName			= this.DeleteBtnName;

			// DeleteBtn text x is 12 for Basefr.xml, 10 for Basede.xml and 18 otherwise.
			if(xmlpath == "Basefr.xml")
			{
				DeleteBtn.FontNormalPoint		= new Point(12,3);
				DeleteBtn.FontDisablePoint	= DeleteBtn.FontNormalPoint;
				DeleteBtn.FontPushPoint		= DeleteBtn.FontNormalPoint;
			}
			else if(xmlpath == "Basede.xml")
			{
				DeleteBtn.FontNormalPoint		= new Point(10, 3);
				DeleteBtn.FontDisablePoint	= DeleteBtn.FontNormalPoint;
				DeleteBtn.FontPushPoint		= DeleteBtn.FontNormalPoint;
			}
			else
			{
				DeleteBtn.FontNormalPoint		= new Point(18,3);
				DeleteBtn.FontDisablePoint	= DeleteBtn.FontNormalPoint;
				DeleteBtn.FontPushPoint		= DeleteBtn.FontNormalPoint;
			}

			DeleteBtn.FontHighPoint			= DeleteBtn.FontNormalPoint;
			DeleteBtn.FontHoverPoint		= DeleteBtn.FontNormalPoint;

			DeleteBtn.Enabled = true;
			DeleteBtn.ButtonStatus = MnButton.BtnStatus.Normal;
			DeleteBtn.OrgOnKeyEvent		+= OnKeyDown;
			DeleteBtn.OrgUpKeyEvent		+= OnKeyUp;
			DeleteBtn.LostFocus			+= DeleteBtn_LostFocus;

			// The active cancel button is found by its resource name and the inactive one by the
			// fixed name "CancelNonActive"; DrawBase shows only one of them at a time.
			CancelActiveBtnName = LocRM.GetString("Button3");
			CancelActiveBtn = (MnControl.MnButton)PartsMan.GetPartsObj(CancelActiveBtnName);
			CancelNonActiveBtn = (MnControl.MnButton)PartsMan.GetPartsObj("CancelNonActive");
			CancelActiveBtn.OrgOnKeyEvent		+= OnKeyDown;
			CancelActiveBtn.OrgUpKeyEvent		+= OnKeyUp;
			CancelNonActiveBtn.OrgOnKeyEvent	+= OnKeyDown;
			CancelNonActiveBtn.OrgUpKeyEvent	+= OnKeyUp;	
			CancelNonActiveBtn.Enabled			= false;
			CancelNonActiveBtn.ButtonStatus		= MnButton.BtnStatus.Disable;

			CloseBtnName = LocRM.GetString("Button4");
			CloseBtn = (MnControl.MnButton)PartsMan.GetPartsObj(CloseBtnName);
			CloseBtn.FontNormalColor		= m_cl1;
			CloseBtn.ButtonName				= this.CloseBtnName;

			// CloseBtn text x works out as 26 - 14 = 12 for Basede.xml, 26 - 5 = 21 for Basefr.xml
			// and 26 otherwise.
			if(xmlpath == "Basede.xml")
			{
				xPos = -14;
			}
			else if (xmlpath == "Basefr.xml") 
			{
				xPos = -5;
			}
			else
			{
				xPos = 0;
			}
			
			CloseBtn.FontNormalPoint		= new Point(26 + xPos,3);
			CloseBtn.FontPushPoint			= CloseBtn.FontNormalPoint;
			CloseBtn.OrgOnKeyEvent		+= OnKeyDown;
			CloseBtn.OrgUpKeyEvent		+= OnKeyUp;
			CloseBtn.FontHighPoint			= CloseBtn.FontNormalPoint;
			CloseBtn.FontHoverPoint			= CloseBtn.FontNormalPoint;
			CloseBtn.LostFocus			+= CloseBtn_LostFocus;
			
			// i runs from 1 to 3, filling ModeStr[0..2] from MenuMode1 to MenuMode3.
			for(int i = 1;i < 4; i ++)
			{
				string menuId = "MenuMode" + i.ToString();
				ModeStr[i-1] = LocRM.GetString(menuId);
			}
			
			if(xmlpath == "Base.xml")
			{
				xPos = 10;
			}
			else if(xmlpath == "Basefr.xml")
			{
				xPos = 10;
			}
			else
			{
				xPos = 0;
			}

			RegModeDownName = LocRM.GetString("Button5");
			RegModeDown = (MnControl.MnDropDown)PartsMan.GetPartsObj(RegModeDownName);
			RegModeDown.ForeColor		= m_cl1;
			// The dropdown caption starts as the label for the mode read from RegistModule.
			RegModeDown.DownBtnStr		= GetRegModeStr(RegMode);
			RegModeDown.StrReflect		= true;
			RegModeDown.DownButton.Name = "MnDropDown";
			RegModeDown.ComboBox.baseComboBox.BackColor = Color.FromArgb(255, 255, 255);
			RegModeDown.ComboBox.baseComboBox.ForeColor = Color.FromArgb(60, 68, 82);
			RegModeDown.OrgOnKeyEvent		+= OnDropKey;
			RegModeDown.OrgUpKeyEvent		+= UpDropKey;
			RegModeDown.Font				= new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			RegModeDown.MenuSelect			+= RegModeDown_MenuSelect;
			
			// A single click handler serves all parts buttons; Btn_MnButtonClickEvent tells them
			// apart by name.
			PartsMan.MnButtonClick += Btn_MnButtonClickEvent;
		}
		
		/// <summary>
		/// Ticks every 500 ms once started; setting Enabled and then calling Stop leaves the timer
		/// stopped until ManualRegistStart.
		/// </summary>
		private void InitTimer()
		{
			this.timer = new System.Windows.Forms.Timer();
			timer.Enabled = true;
			timer.Interval = 500;
			timer.Tick += new EventHandler(OnTime);
			timer.Stop();
		}
		
		/// <summary>
		/// Called on every paint; besides drawing, it sets each button's Enabled, status and
		/// visibility, so other code changes state and then calls Invalidate to apply it.
		/// </summary>
		private void DrawBase(Graphics g)
		{
			Point drawPoint = new Point(0, 0);

			string str;
			// ベース
			g.DrawImage(BaseGroundImage, drawPoint);
			switch(WinActive)
			{
				case WINACTIVE.ACTIVE:
					g.DrawImage(TitleOnImage, drawPoint);
					break;
				case WINACTIVE.DEACTIVE:
					g.DrawImage(TitleOffImage, drawPoint);
					break;
				default:
					break;
			}
			if(WinActive == WINACTIVE.ACTIVE)
			{
				// Active
				if(F_MODAL)
				{
					// During a manual registration the active cancel button stays visible but
					// disabled.
					CancelActiveBtn.Enabled		= false;
					CancelActiveBtn.Show();
					CancelNonActiveBtn.Enabled	= false;
					CancelNonActiveBtn.Hide();
				}
				else
				{
					CancelActiveBtn.Enabled = true;
					CancelActiveBtn.Show();
					CancelNonActiveBtn.Enabled	= false;
					CancelNonActiveBtn.Hide();
				}
				
				// Only on the first paint after the window becomes active, and only if no other
				// control already has focus, does focus move to the cancel button.
				if((WinActiveBefore == WINACTIVE.DEACTIVE) &&
					(!RegisterBtn.Focused) && (!CloseBtn.Focused) &&
					(!DeleteBtn.Focused) && (!RegModeDown.Focused) && (!RegListView.Focused)
				)
				{
					CancelActiveBtn.Focus();
				}
			}
			else
			{
				// Non Active
				CancelActiveBtn.Enabled = false;
				CancelActiveBtn.Hide();
				CancelNonActiveBtn.Enabled	= true;
				CancelNonActiveBtn.Show();
			}

			// Register is enabled only in Manual mode and only while no registration is running.
			if(RegMode != Library.McVirtualMan.RegisterMode.Manual || F_MODAL)
			{
				RegisterBtn.Enabled		= false;
				RegisterBtn.ButtonStatus = MnButton.BtnStatus.Disable;
			}
			else
			{
				RegisterBtn.Enabled		= true;
				RegisterBtn.ButtonStatus = MnButton.BtnStatus.Normal;
			}
			
			// Delete follows the selection: enabled when indexNow > 0 and disabled at 0. The
			// Enabled checks avoid resetting the status on every paint.
			if(indexNow > 0 &&
			   !DeleteBtn.Enabled)
			{
				DeleteBtn.Enabled = true;
				DeleteBtn.ButtonStatus = MnButton.BtnStatus.Normal;
			}
			
			if(indexNow == 0 &&
				DeleteBtn.Enabled)
			{
				DeleteBtn.Enabled = false;
				DeleteBtn.ButtonStatus = MnButton.BtnStatus.Disable;
			}

			// ダイアログ系
			if(F_MODAL)
			{
				// While modal, close and the mode dropdown are disabled, so the running
				// registration can't be interrupted from this window.
				CloseBtn.Enabled			= false;
				CloseBtn.ButtonStatus = MnButton.BtnStatus.Disable;
				RegModeDown.DownButton.Enabled	= false;
				RegModeDown.DownButton.ButtonStatus = MnButton.BtnStatus.Disable;
			}
			else
			{
				CloseBtn.Enabled = true;
				CloseBtn.ButtonStatus = MnButton.BtnStatus.Normal;
				RegModeDown.DownButton.Enabled	= true;
				RegModeDown.DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
			}

			// Fixed labels and column headings are drawn at fixed pixel positions over the
			// background.
			str = LocRM.GetString("STR1");
			g.DrawString(str, this.Font, new SolidBrush(ColDef.PANEL_STRING_BLACK),
				12.0F, 35.0F);
			str = LocRM.GetString("STR2");
			g.DrawString(str, this.Font, new SolidBrush(ColDef.PANEL_STRING_GRAY),
				12.0F, 71.0F);
			str = LocRM.GetString("STR3");
			g.DrawString(str, this.Font, new SolidBrush(ColDef.PANEL_STRING_GRAY),
				12.0F, 91.0F);
			str = LocRM.GetString("LISTTITLE1");
			g.DrawString(str, this.Font, new SolidBrush(ColDef.ColorSelect),
				17.0F, 124.0F);
			str = LocRM.GetString("LISTTITLE2");
			g.DrawString(str, this.Font, new SolidBrush(ColDef.ColorSelect),
				294.0F, 124.0F);
			str = LocRM.GetString("LISTTITLE3");
			g.DrawString(str, this.Font, new SolidBrush(ColDef.ColorSelect),
				404.0F, 124.0F);
			// Recorded so that the next paint can tell whether the window has just become active.
			WinActiveBefore = WinActive;
		}

		/// <summary>
		/// Creates the RegistModule; only when it has a PCMan does this subscribe Accept to
		/// RegistEvent, copy the current mode and return true.
		/// </summary>
		private bool InitData()
		{
			RegModule = new RegistModule();

			if(RegModule.PCMan != null)
			{
				RegModule.RegistEvent += Accept;
				RegMode = RegModule.RegistMode;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds every list row from RegistModule, capped at RegistMax; for example, 12
		/// registrations with a maximum of 10 give 10 rows.
		/// </summary>
		private void SetListData()
		{
			int num = RegModule.RegistNum;
			if(num > RegModule.RegistMax)
			{
				num = RegModule.RegistMax;
			}
			RegListView.items.Clear();

			for(int i = 0;i < num;i ++)
			{
				int tmp = RegListView.items.Add(new MnControl.MnListView.MNListItem());
				// Each item's data holds the module index counted from 0, while the row number
				// used elsewhere counts from 1.
				RegListView.items[tmp].data = i;
				RegListView.items[tmp].subitems.Add(new MnControl.MnListView.MNLD_String(RegModule.GetRegistName(i)	, null));
				// The leading spaces indent the MAC and date text inside their columns.
				RegListView.items[tmp].subitems.Add(new MnControl.MnListView.MNLD_String("    " + RegModule.GetMACAddress(i)	, null));
				RegListView.items[tmp].subitems.Add(new MnControl.MnListView.MNLD_String("      " + RegModule.GetDate(i)			, null));

			}
		}

		/// <summary>
		/// Undef and any unlisted mode both map to the third label.
		/// </summary>
		private string GetRegModeStr(Library.McVirtualMan.RegisterMode mode)
		{
			string modeStr = null;
			
			switch(mode)
			{
				case Library.McVirtualMan.RegisterMode.Undef:
					modeStr = ModeStr[2];
					break;
				case Library.McVirtualMan.RegisterMode.Auto:
					modeStr = ModeStr[0];
					break;
				case Library.McVirtualMan.RegisterMode.Manual:
					modeStr = ModeStr[1];
					break;
				default:
					modeStr = ModeStr[2];
					break;
			}
			
			return modeStr;
		}

		/// <summary>
		/// Acts only when no progress dialog is open, so repeated requests during a registration do
		/// nothing.
		/// </summary>
		private void ManualRegistStart()
		{
			if(ProgDialog == null)
			{
				// The dialog gets 12000 / 400 = 30 progress steps, the same count OnTime uses for
				// the timeout.
				ProgDialog			= new ProgressDlg(MANUAL_REG_TIME / INTV_TIME);
				ProgDialog.ApliClose	+= ProgDialog_Closed;
				ProgDialog.TopMost	= true;
				ProgDialog.Show();

				if(ProgDialog != null && RegModule != null)
				{
					// Only a successful start enters the modal state and starts the timeout timer;
					// on failure an error message is shown instead.
					if(RegModule.ManualRegistStart() == true)
					{
						F_MODAL = true;
						timer.Start();
					}
					else
					{
						string[] Messages = new String[10];

						Messages[0] = LocRM.GetString("Error7_1");
						Messages[1] = LocRM.GetString("Error7_2");
						MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
						msgdlg.ShowDialog();
						msgdlg.Dispose();
						this.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Both close paths only save the window position; the caller then raises ApliClose and
		/// closes the form.
		/// </summary>
		private void BaseClose()
		{
			WriteScreenPos();
		}
		private void BaseCancel()
		{
			WriteScreenPos();
		}

		/// <summary>
		/// Paints the base form first, then the custom background, text and control states.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{

			base.OnPaint(pe);

			Graphics g = pe.Graphics;

			DrawBase(g);
		}

		/// <summary>
		/// Resets the size on every resize so the window keeps its fixed size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// サイズ変更を抑止
			Size = new System.Drawing.Size(SCREEN_WIDTH, SCREEN_HEIGHT);

			base.OnResize(e);
		}

		/// <summary>
		/// Stores the desktop bounds as "left,top,right,bottom" in the "Equip" value; for example,
		/// a window at (50, 50) is saved as "50,50,618,355". Any exception, such as denied write
		/// access, is swallowed.
		/// </summary>
		public void WriteScreenPos()
		{
			try
			{
				Rectangle bounds = this.DesktopBounds;
				string str = bounds.Left.ToString() + "," +
							 bounds.Top.ToString() + "," +
							 bounds.Right.ToString() + "," + 
							 bounds.Bottom.ToString();

				RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sony Corporation\\Mcrew Music Server\\WinPos");
				rKey.SetValue("Equip", str);
				rKey.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Restores the position saved by WriteScreenPos; a missing value reads as "0,0,0,0", and a
		/// missing key makes OpenSubKey return null, so GetValue throws and the catch block applies
		/// the default.
		/// </summary>
		public void ReadScreenPos()
		{
			string str;
			RegistryKey rKey;

			try
			{
				rKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sony Corporation\\Mcrew Music Server\\WinPos");
				str = (string)rKey.GetValue("Equip", "0,0,0,0");
				rKey.Close();

				int[] coord = new int[4];
				int index = 0;
				// Each of the first three fields must end in a comma and be non-empty (pt > 0). An
				// empty field such as ",50,618,355" is skipped without counting, so index stays
				// below 3 and the stored value is rejected.
				for(int i = 0;i < 3;i ++)
				{
					coord[i] = 0;
					int pt = str.IndexOf(',');
					if(pt > 0)
					{
						string tmp = str.Remove(pt);
						coord[i] = Int32.Parse(tmp);
						str = str.Remove(0, pt + 1);
						index ++;
					}
				}

				// Exactly three fields must have been read before the fourth is parsed; otherwise,
				// or when the rest is empty, coord[3] stays 0 and fails the checks below.
				bool tFlag = true;
				if(index != 3)
				{
					tFlag = false;
				}
				if(str != "")
				{
					if(tFlag)
					{
						coord[3] = Int32.Parse(str);
					}
				}

				// The saved rectangle must keep its exact size and fit the primary working area:
				// with a working area 1280 wide, right may be at most 1285, so a left edge of 717
				// is accepted and 718 is rejected.
				Rectangle wArea	= System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
				int desktopWidth= wArea.Width;
				int desktopHigh	= System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;

				if((coord[0] < 0) || (coord[0] + SCREEN_WIDTH > desktopWidth + SCREEN_WIDTH_MARGIN) ||
					(coord[0] + SCREEN_WIDTH != coord[2]))
				{
					tFlag = false;
				}

				if((coord[1] < 0) || (coord[1] + SCREEN_HEIGHT > desktopHigh) ||
					(coord[1] + SCREEN_HEIGHT != coord[3]))
				{
					tFlag = false;
				}
                
				if((coord[2] < SCREEN_WIDTH) || (coord[2] > desktopWidth + SCREEN_WIDTH_MARGIN))
				{
					tFlag = false;
				}

				if((coord[3] < SCREEN_HEIGHT) || (coord[3] > desktopHigh))
				{
					tFlag = false;
				}

				// Any failed check falls back to (50, 50).
				if(!tFlag)
				{
					coord[0] = 50;
					coord[1] = 50;
					coord[2] = coord[0] + SCREEN_WIDTH;
					coord[3] = coord[1] + SCREEN_HEIGHT;
				}

				int xCoordinatePos;
				int yCoordinatePos;
				int width;
				int height;

				xCoordinatePos = coord[0];
				yCoordinatePos = coord[1];
				// Only left and top come from the saved value; width and height are always the
				// fixed constants.
				width = SCREEN_WIDTH;
				height = SCREEN_HEIGHT;
				
				Rectangle rect = new Rectangle(xCoordinatePos,yCoordinatePos,width,height);                
				DesktopBounds = rect;
			}
			catch
			{
				// Any exception while reading or parsing, such as a non-numeric field in
				// Int32.Parse, ends with the same (50, 50) default.
				int[] coord = new int[4];

				coord[0] = 50;
				coord[1] = 50;
				coord[2] = coord[0] + SCREEN_WIDTH;
				coord[3] = coord[1] + SCREEN_HEIGHT;

				int xCoordinatePos;
				int yCoordinatePos;
				int width;
				int height;

				xCoordinatePos = coord[0];
				yCoordinatePos = coord[1];
				width = SCREEN_WIDTH;
				height = SCREEN_HEIGHT;
				
				Rectangle rect = new Rectangle(xCoordinatePos,yCoordinatePos,width,height);                
				DesktopBounds = rect;
			}
		}

		/// <summary>
		/// ウィンドウドラッグ用のマウスムーブ
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button starts a drag, but the grab point is recorded for any button.
			if(e.Button == MouseButtons.Left)
			{
				MouseIsDown		= true;
			}
			MouseDownPoint	= new Point(e.X, e.Y);

			base.OnMouseDown(e);
		}

		/// <summary>
		/// マウスムーブイベント
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Moves the form by the cursor's offset from the grab point; the offset is in client
			// coordinates, which move with the form, so the grab point stays under the cursor.
			Point mousePoint = new Point(e.X, e.Y);

			if(MouseIsDown == true)
			{
				this.Top  += e.Y - MouseDownPoint.Y;
				this.Left += e.X - MouseDownPoint.X;
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// マウスアップイベント
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Ends any drag.
			MouseIsDown = false;

			base.OnMouseUp(e);
		}

		/// <summary>
		/// Repaints so DrawBase switches the title image and cancel buttons.
		/// </summary>
		private void Form_Actived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.ACTIVE;
			this.Invalidate();
		}

		private void Form_DeActived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.DEACTIVE;
			this.Invalidate();
		}
		
		/// <summary>
		/// Mouse clicks on parts buttons; the event data is cast to MouseEventArgs and only left
		/// clicks act, chosen by comparing the sender's Name with the stored button names.
		/// </summary>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			ApliCloseEventArgs EvData = new ApliCloseEventArgs(this);
			EvData.ReceiveScreen = null;

			if(((MouseEventArgs)e).Button == MouseButtons.Left)
			{
				if(((MnButton)sender).Name == this.RegisterBtnName)
				{
					// When the registration list is full, an error is shown instead of starting a
					// manual registration.
					if (RegModule.RegistNum >= RegModule.RegistMax)
					{
						string[] Messages = new String[10];

						Messages[0] = LocRM.GetString("Error8_1");
						Messages[1] = LocRM.GetString("Error8_2");
						MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
						msgdlg.ShowDialog();
						msgdlg.Dispose();
						this.Invalidate();
					}
					else
					{
						ManualRegistStart();
					}
				}

				if(((MnButton)sender).Name == this.DeleteBtnName)
				{
					// Deletes the selected row, counted from 1, then reselects the same position,
					// or the new last row if the deleted row was last; for example, deleting row 3
					// of 3 leaves 2 rows and selects row 2, and deleting the only row sets
					// indexNow to 0.
					if(RegModule != null && indexNow <= RegModule.RegistNum)
					{
						bool res = RegModule.RegistDelete(indexNow);
						if(res)
						{
							// A successful call with no selection (indexNow 0) is reported with
							// the same message as a failed delete.
							if(indexNow < 1)
							{
								string[] Messages = new String[10];

								Messages[0] = LocRM.GetString("Error6_1");
								Messages[1] = LocRM.GetString("Error6_2");
								MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
								msgdlg.ShowDialog();
								msgdlg.Dispose();
								this.Invalidate();
							}
							else
							{
								RegListView.items.RemoveAt(indexNow - 1);
								int tmp =  RegModule.RegistNum;
								if(tmp > 0)
								{
									if(tmp >= indexNow)
									{
										RegListView.SetLineStatus(indexNow,	MnListView.MaskSelect, true);
									}
									else
									{
										indexNow = tmp;
										RegListView.SetLineStatus(indexNow,	MnListView.MaskSelect, true);
									}
								}
								else
								{
									indexNow = 0;
								}
								this.Invalidate();
							}
						}
						else
						{
							string[] Messages = new String[10];

							Messages[0] = LocRM.GetString("Error6_1");
							Messages[1] = LocRM.GetString("Error6_2");
							MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
							msgdlg.ShowDialog();
							msgdlg.Dispose();
							this.Invalidate();
						}
					}
				}

				// Asks the module to cancel; if it is still processing, the window stays open.
				// Otherwise the position is saved, subscribers are notified and the form closes.
				if(((MnButton)sender).Name == this.CancelActiveBtnName)
				{
					if(RegModule != null)
					{
						RegModule.RegistCancel();
						if(RegModule.RegistProcessing() == true)
						{
							return;
						}
					}
					BaseCancel();
					apliCloseHandler(this, null);
					Close();
					return;
				}

				if(((MnButton)sender).Name == this.CloseBtnName)
				{
					if(RegModule != null)
					{
						RegModule.RegistCancel();
						if(RegModule.RegistProcessing() == true)
						{
							return;
						}
					}
					BaseClose();
					apliCloseHandler(this, null);
					Close();
					return;
				}
				// Any other left click only triggers a repaint.
				this.Invalidate();
			}
		}

		/// <summary>
		/// Keyboard counterpart of the click handler, called when Enter is pressed; it picks the
		/// action by which control has focus, not by the sender.
		/// </summary>
		private void CheckButtonStatus()
		{
			ApliCloseEventArgs EvData = new ApliCloseEventArgs(this);
			EvData.ReceiveScreen = null;

			if(this.RegisterBtn.Focused)
			{
				if (RegModule.RegistNum >= RegModule.RegistMax)
				{
					string[] Messages = new String[10];

					Messages[0] = LocRM.GetString("Error8_1");
					Messages[1] = LocRM.GetString("Error8_2");
					MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
					msgdlg.ShowDialog();
					msgdlg.Dispose();
					this.Invalidate();
				}
				else
				{
					ManualRegistStart();
				}
			}

			if(this.DeleteBtn.Focused)
			{
				if(RegModule != null && indexNow <= RegModule.RegistNum)
				{
					bool res = RegModule.RegistDelete(indexNow);
					if(res)
					{
						if(indexNow < 1)
						{
							string[] Messages = new String[10];

							Messages[0] = LocRM.GetString("Error6_1");
							Messages[1] = LocRM.GetString("Error6_2");
							MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
							msgdlg.ShowDialog();
							msgdlg.Dispose();
							this.Invalidate();
						}
						else
						{
							RegListView.items.RemoveAt(indexNow - 1);
							int tmp =  RegModule.RegistNum;
							if(tmp > 0)
							{
								if(tmp >= indexNow)
								{
									RegListView.SetLineStatus(indexNow,	MnListView.MaskSelect, true);
								}
								else
								{
									indexNow = tmp;
									RegListView.SetLineStatus(indexNow,	MnListView.MaskSelect, true);
								}
							}
							else
							{
								indexNow = 0;
							}
							this.Invalidate();
						}
					}
					else
					{
						string[] Messages = new String[10];

						Messages[0] = LocRM.GetString("Error6_1");
						Messages[1] = LocRM.GetString("Error6_2");
						MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
						msgdlg.TopMost				= true;
						msgdlg.ShowDialog();
						msgdlg.Dispose();
						this.Invalidate();
					}
				}
			}

			// Unlike the click path, keyboard cancel also covers the inactive cancel button and
			// closes without calling RegistCancel.
			if(this.CancelActiveBtn.Focused || this.CancelNonActiveBtn.Focused)
			{
				BaseCancel();
				apliCloseHandler(this, null);
				Close();
				return;
			}

			if(this.CloseBtn.Focused)
			{
				BaseClose();
				apliCloseHandler(this, null);
				Close();
			}
		}

		#region キーイベントデリゲートメソッド
		/// <summary>
		/// Alt+F4 while AltKeyF is set only raises ApliClose through OnApliClose; it does not close
		/// this form itself.
		/// </summary>
		private void ReceiveShortcutKey(KeyEventArgs e)
		{
			ApliCloseEventArgs EvData = new ApliCloseEventArgs(this);
			EvData.ReceiveScreen = null;
			
			//Alt+F4
			if(e.KeyCode == Keys.F4 && this.AltKeyF == true)
			{
				this.OnApliClose(EvData);
			}
		}

		/// <summary>
		/// MnButtonでフォーカスしたときのキーイベントのデリゲートメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="KeyCode">押下されたキーの値</param>
		private void OnKeyDown(Object sender, MnButton.OrgKeyEventArgs e)
		{
			// Enter acts on the focused control, Alt is recorded otherwise, and Shift is recorded
			// separately for focus routing; the key is then passed to the form's own KeyDown
			// handling.
			if(e.ke.KeyValue == (int)Keys.Enter)
			{
				CheckButtonStatus();
			}
			else if(e.ke.Alt)
			{
				AltKeyF = true;
			}
			
			if(e.ke.Shift || e.ke.KeyValue == (int)Keys.ShiftKey)
			{
				ShiftKeyF = true;
			}
			
			ReceiveShortcutKey(e.ke);
			base.OnKeyDown(e.ke);

		}

		/// <summary>
		/// MnButtonでフォーカスしたときのキーUpイベントのデリゲートメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="KeyCode">押下されたキーの値</param>
		private void OnKeyUp(Object sender, MnButton.OrgKeyEventArgs e)
		{
			// Clears the modifier flags when the released key still reports Alt or Shift, then
			// passes the key to the form's KeyUp handling.
			if(e.ke.Alt)
			{
				AltKeyF = false;
			}
			if(e.ke.Shift || e.ke.KeyValue == (int)Keys.ShiftKey)
			{
				ShiftKeyF = false;
			}
			base.OnKeyUp(e.ke);

		}

		/// <summary>
		/// MnListでフォーカスしたときののキーイベントのデリゲートメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="KeyCode">押下されたキーの値</param>
		private void OnListDown(Object sender, MnListView.OrgKeyEventArgs e)
		{
			// Same handling as OnKeyDown, for keys pressed while the list has focus.
			if(e.ke.KeyValue == (int)Keys.Enter)
			{
				CheckButtonStatus();
			}
			else if(e.ke.Alt)
			{
				AltKeyF = true;
			}

			if(e.ke.Shift || e.ke.KeyValue == (int)Keys.ShiftKey)
			{
				ShiftKeyF = true;
			}

			ReceiveShortcutKey(e.ke);
			base.OnKeyDown(e.ke);

		}
		
		/// <summary>
		/// MnListでフォーカスしたときののキーイベントのデリゲートメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="KeyCode">押下されたキーの値</param>
		private void OnListUp(Object sender, MnListView.OrgKeyEventArgs e)
		{
			// Same handling as OnKeyUp, for keys released while the list has focus.
			if(e.ke.Alt)
			{
				AltKeyF = false;
			}
			if(e.ke.Shift || e.ke.KeyValue == (int)Keys.ShiftKey)
			{
				ShiftKeyF = false;
			}
			base.OnKeyUp(e.ke);

		}
		
		#endregion
		/// <summary>
		/// スクロールバーによる、ViewListのスクロールのイベントメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e"></param>
		public void VsclBar_ScrollChange(Object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			// Repaints the form after the list scrolls.
			this.Invalidate();
		}

		/// <summary>
		/// ドロップダウンボックスで、モードメニューが選択されたときのイベントメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">EventArgs</param>
		private void RegModeDown_MenuSelect(Object sender, MnControl.MnDropDown.MenuSelectEventArgs e)
		{
			
			// The entry whose text matches MenuMode1 selects Auto and MenuMode2 selects Manual,
			// matching the order in ModeStr; both write the mode back to RegistModule, while any
			// other entry changes only the local mode to Undef.
			string manual = LocRM.GetString("MenuMode1");
			string slave  = LocRM.GetString("MenuMode2");

			if(e.MenuName == manual)
			{
				RegModeDown.DownBtnStr				= manual;
				RegModeDown.DownButton.DropFocused	= true;
				RegMode								= Library.McVirtualMan.RegisterMode.Auto;
				RegModule.RegistMode				= RegMode;
				RegisterBtn.ButtonStatus			= MnButton.BtnStatus.Disable;
				RegisterBtn.Enabled					= false;
				this.Invalidate();
			}
			else if(e.MenuName == slave)
			{
				RegModeDown.DownBtnStr				= slave;
				RegModeDown.DownButton.DropFocused	= true;
				RegMode								= Library.McVirtualMan.RegisterMode.Manual;
				RegModule.RegistMode				= RegMode;
				RegisterBtn.ButtonStatus			= MnButton.BtnStatus.Normal;
				RegisterBtn.Enabled					= true;
				this.Invalidate();
			}
			else
			{
				RegMode = Library.McVirtualMan.RegisterMode.Undef;
				RegModeDown.DownBtnStr		= LocRM.GetString("MenuMode3");
				RegisterBtn.ButtonStatus	= MnButton.BtnStatus.Disable;
				RegisterBtn.Enabled			= false;
				this.Invalidate();
			}
			// Once the drop list has closed, focus briefly moves to the form and back so the
			// dropdown repaints with focus.
			if(RegModeDown.ComboBox.baseComboBox.DroppedDown == false)
			{
				this.Focus();
				this.Invalidate();
				RegModeDown.Focus();
			}
		}

		/// <summary>
		/// 初期設定が出来たかどうか
		/// </summary>
		public bool InitRun
		{
			// Read-only in effect; the setter ignores the value.
			get
			{
				return this.run;
			}
			set
			{
			}
		}


		/// <summary>
		/// SelectLine counts from 1; this only enables Delete, and DrawBase disables it again when
		/// indexNow is 0.
		/// </summary>
		private void RegListView_LineSelect(Object sender, MnControl.MnListView.LineSelectEventArgs e)
		{
			indexNow = e.SelectLine;
			if(indexNow > 0)
			{
				this.DeleteBtn.Enabled = true;
				this.DeleteBtn.ButtonStatus = MnButton.BtnStatus.Normal;
			}
		}

		private void OnTime(object sender, EventArgs e)
		{
			// Counts ticks up to the limit of 30; the 31st tick stops the timer and switches the
			// dialog to time-up, which at the 500 ms interval is about 15.5 s after the start.
			if((++ timerCount) > (MANUAL_REG_TIME / INTV_TIME))
			{
				timer.Stop();
				ProgDialog.SetMode(TIMEUP);
			}
			// Every tick, including the time-up tick, advances the progress display by one step.
			if(ProgDialog != null)
			{
				ProgDialog.OnProgress();
			}
		}

		/// <summary>
		/// Runs when the progress dialog reports it has closed: it leaves the modal state, stops
		/// and resets the timer, and clears ProgDialog so ManualRegistStart can open a new dialog.
		/// </summary>
		private void ProgDialog_Closed(Object sender, EventArgs e)
		{
			F_MODAL		= false;
			timer.Stop();
			timerCount	= 0;
			this.Invalidate();

			ProgDialog = null;
			if(RegModule != null)
			{
				// Tries ManualRegistStop up to 20 times; stlp reaches 20 only when every attempt
				// returned false.
				int stlp;
				for(stlp = 0;stlp < 20;stlp ++)
				{
					if(RegModule.ManualRegistStop() == true)
					{
						break;
					}
				}
				if(stlp == 20)
				{
					MessageBox.Show("ManualRegistStop Error!");
				}
				// A device sends its name (to the library, where the list prefers it) only after its
				// registration has completed, so the list is read again once the dialog is closed.
				RegModule.InitData();
				SetListData();
				// Reselects the previous row only if it still exists after the reload.
				if(indexNow > 0 && indexNow <= RegListView.items.Count)
				{
					RegListView.SetLineStatus(indexNow,	MnListView.MaskSelect, true);
				}
			}

		}


		/// <summary>
		/// RegistModuleからのイベントメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">EventArgs</param>
		private void Accept(Object sender, RegistEventArgs e)
		{
			// RegistEvent may arrive on another thread; Invoke runs this handler again on the UI
			// thread and waits for it before returning.
			if (this.InvokeRequired)
			{
				this.Invoke(
					new RegistEventHandler(Accept),
					new Object[] {sender, e});
				return;
			}

			Library.McVirtualMan.RegisterMode svcReginfo = (Library.McVirtualMan.RegisterMode)e.RegisterMode;
			RegisterState regstat = (RegisterState)e.RegisterState;
			
			// Any registration result ends the modal state.
			F_MODAL = false;

			if(svcReginfo == Library.McVirtualMan.RegisterMode.Manual)		// スレーブだったら登録終わっている
			{
				string[] Messages = new String[10];

				// On success the timer stops, the progress bar is filled, the dialog switches to
				// its complete mode, and the last row (the newest entry) is selected with Delete
				// enabled.
				if(regstat == RegisterState.COMPLETE)
				{
					timer.Stop();
					timerCount	= 0;

					ProgDialog.OnProgressMax();
					ProgDialog.SetMode(COMPLETE);
					
					SetListData();
					if(RegModule.RegistNum > 0)
					{
						RegListView.SetLineStatus(RegModule.RegistNum,	MnListView.MaskSelect, true);
						indexNow		= RegModule.RegistNum;
						DeleteBtn.Enabled = true;
						DeleteBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					}
					this.Invalidate();
				}
				// Every failure state stops the timer, closes the dialog and stops a manual
				// registration still in process; FAIL then shows no message of its own, while the
				// other states each show one.
				if(regstat == RegisterState.FAIL  	||
					regstat == RegisterState.ALREADY 	||
					regstat == RegisterState.FAILADD    ||
					regstat == RegisterState.CANCEL  	||
					regstat == RegisterState.MULTIPULE)
				{			// FAIL or ALREADY
					timer.Stop();
					timerCount	= 0;

					if(ProgDialog != null)
					{
						ProgDialog.Close();
						ProgDialog = null;
					}

					if(RegModule != null)
					{
						if(RegModule.ManualRegistStatus == Library.McVirtualMan.ManualDeviceRegisterStatus.InProcess)
						{
							int stlp;
							for(stlp = 0;stlp < 20;stlp ++)
							{
								if(RegModule.ManualRegistStop() == true)
								{
									break;
								}
							}
							if(stlp == 20)
							{
								MessageBox.Show("ManualRegistStop Error!");
							}
						}
					}

					if(regstat == RegisterState.ALREADY)
					{
						Messages[0] = LocRM.GetString("Error2");

						MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
						msgdlg.ShowDialog();
						msgdlg.Dispose();
					}
					if(regstat == RegisterState.FAILADD)
					{
						Messages[0] = LocRM.GetString("Error3");

						MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
						msgdlg.ShowDialog();
						msgdlg.Dispose();
					}
					if(regstat == RegisterState.CANCEL)
					{
						Messages[0] = LocRM.GetString("Error4");

						MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
						msgdlg.ShowDialog();
						msgdlg.Dispose();
					}
					if(regstat == RegisterState.MULTIPULE)
					{
						Messages[0] = LocRM.GetString("Error5_1");
						Messages[1] = LocRM.GetString("Error5_2");

						MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
						msgdlg.ShowDialog();
						msgdlg.Dispose();
					}
				}
				this.Invalidate();
			}
			else
			{
				// Results outside Manual mode: COMPLETE and FAILDEL each show a message, then the
				// list is reloaded and the last row selected.
				string[] Messages = new String[10];
				if(regstat == RegisterState.COMPLETE)
				{
					Messages[0] = LocRM.GetString("Message3");

					MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
					msgdlg.ShowDialog();
					msgdlg.Dispose();
				}
				if(regstat == RegisterState.FAILDEL)
				{
					Messages[0] = LocRM.GetString("Message2");

					MessageDlg msgdlg			= new MessageDlg(Messages, LocRM);
					msgdlg.ShowDialog();
					msgdlg.Dispose();
				}
				SetListData();
				if(RegModule.RegistNum > 0)
				{
					RegListView.SetLineStatus(RegModule.RegistNum,	MnListView.MaskSelect, true);
					indexNow		= RegModule.RegistNum;
					DeleteBtn.Enabled = true;
					DeleteBtn.ButtonStatus = MnButton.BtnStatus.Normal;
				}
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Subscribers are kept in apliCloseHandler, which the close paths call directly.
		/// </summary>
		public event ApliCloseEventHandler ApliClose{
			// Subscribers are wrapped in a new ApliCloseEventHandler and combined into
			// apliCloseHandler.
			add{
				apliCloseHandler += new ApliCloseEventHandler(value);
			}
			remove{
				apliCloseHandler -= new ApliCloseEventHandler(value);
			}
		}

		/// <summary>
		/// Used by the Alt+F4 path; skips the call when nobody has subscribed.
		/// </summary>
		private void OnApliClose(ApliCloseEventArgs e)
		{
			if(apliCloseHandler != null)
			{
				apliCloseHandler(this, e);
			}
		}

		private void VsclBar_GotFocus(object sender, EventArgs e)
		{

		}
		
		#region キーイベントデリゲートメソッド
		/// <summary>
		/// MnDropDownでフォーカスしたときの、キーイベントのデリゲートメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="KeyCode">押下されたキーの値</param>
		private void OnDropKey(Object sender, MnDropDown.OrgKeyEventArgs e)
		{
			// Like OnKeyDown, except that Shift is recorded only when the key is neither Enter nor
			// Alt.
			if(e.ke.KeyValue == (int)Keys.Enter)
			{
				CheckButtonStatus();
			}
			else if(e.ke.Alt)
			{
				AltKeyF = true;
			}
			else if(e.ke.Shift || e.ke.KeyValue == (int)Keys.ShiftKey)
			{
				ShiftKeyF = true;
			}
			
			ReceiveShortcutKey(e.ke);
			base.OnKeyDown(e.ke);

		}

		/// <summary>
		/// MnDropDownでフォーカスしたときの、キーイベントのデリゲートメソッド
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="KeyCode">押下されたキーの値</param>
		private void UpDropKey(Object sender, MnDropDown.OrgKeyEventArgs e)
		{
			// Same handling as OnKeyUp, for keys released while the dropdown has focus.
			if(e.ke.Alt)
			{
				AltKeyF = false;
			}
			if(e.ke.Shift || e.ke.KeyValue == (int)Keys.ShiftKey)
			{
				ShiftKeyF = false;
			}
			base.OnKeyUp(e.ke);

		}
		#endregion

		/// <summary>
		/// Tabbing forward from Delete always goes to the list; Shift+Tab keeps the default order.
		/// </summary>
		private void DeleteBtn_LostFocus(Object sender, EventArgs e)
		{
			if((WinActive == WINACTIVE.ACTIVE) &&
				(!this.ShiftKeyF))
			{
				this.RegListView.Focus();
			}
		}

		/// <summary>
		/// Forward from the list goes to Close; backward goes to the first enabled of Delete and
		/// Register, falling back to the dropdown, and records that focus came from the list.
		/// </summary>
		private void RegListView_LostFocus(Object sender, EventArgs e)
		{
			if(WinActive == WINACTIVE.ACTIVE)
			{
				if(ShiftKeyF)
				{
					F_From_ListView = true;
					if(DeleteBtn.Enabled)
					{
						DeleteBtn.Focus();
					}
					else if(RegisterBtn.Enabled)
					{
						RegisterBtn.Focus();
					}
					else
					{
						RegModeDown.Focus();
					}
				}
				else
				{
					CloseBtn.Focus();
				}
			}
		}

		/// <summary>
		/// Only Shift+Tab is redirected here: after leaving the list it goes to the first enabled
		/// of Delete and Register (else the dropdown), otherwise to the list when it has rows;
		/// without a RegistModule it goes to the active cancel button.
		/// </summary>
		private void CloseBtn_LostFocus(Object sender, EventArgs e)
		{
			if(WinActive == WINACTIVE.ACTIVE)
			{
				if(ShiftKeyF)
				{
					if(F_From_ListView)
					{
						F_From_ListView = false;
						if(DeleteBtn.Enabled)
						{
							DeleteBtn.Focus();
						}
						else if(RegisterBtn.Enabled)
						{
							RegisterBtn.Focus();
						}
						else
						{
							RegModeDown.Focus();
						}
					}
					else if(RegModule != null)
					{
						if(RegModule.RegistNum > 0)
						{
							RegListView.Focus();
						}
						else if(DeleteBtn.Enabled)
						{
							DeleteBtn.Focus();
						}
						else if(RegisterBtn.Enabled)
						{
							RegisterBtn.Focus();
						}
						else
						{
							RegModeDown.Focus();
						}
					}
					else
					{
						CancelActiveBtn.Focus();
					}
				}
			}
		}

		
		/// <summary>
		/// Backward from Register goes to the dropdown; forward with Delete disabled goes to the
		/// list if it has rows, else to Close, and with Delete enabled the default tab order
		/// applies.
		/// </summary>
		private void RegisterBtn_LostFocus(Object sender, EventArgs e)
		{
			if(WinActive == WINACTIVE.ACTIVE)
			{
				if(ShiftKeyF)
				{
					RegModeDown.Focus();
				}
				else
				{
					if(!DeleteBtn.Enabled)
					{
						if(RegModule != null)
						{
							if(RegModule.RegistNum > 0)
							{
								RegListView.Focus();
							}
							else
							{
								CloseBtn.Focus();
							}
						}
						else
						{
							CloseBtn.Focus();
						}
					}
				}
			}
		}
	}
}
