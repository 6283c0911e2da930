/*
 * Runs a fixed-size, borderless settings window that lists ten services, each with a port number,
 * an editable drop-down and an OK/NG status image. The constructor initialises IcfModule. It then
 * fills ScrollData from the ports the module reads and the status checks it makes, builds the
 * parts from an XML layout, and scrolls to the first NG row. Each paint draws the background and
 * three rows starting at the scroll top line, then moves the drop-downs to match. The Setting
 * button starts a worker thread that re-applies every port and signals completion through
 * ThreadStatusEvent. Close and Cancel save the window position, pass the ports to
 * IcfModule.Finish, raise ApliClose and call LaunchHTML. ScrollData, PortSel, DispServiceName,
 * PortServiceName and PortServiceProtocol are all indexed 0 to 9 by the same row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text;
using System.IO;  
using System.Threading;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using Microsoft.Win32;
using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.Icf;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCIcfSetting.AnimateDlg;


namespace NordaLio.MusicServer.Appli.MCIcfSetting.Screen
{
    /// <summary>
    /// Ver0.10:基本画面
    /// </summary>
    public class BaseScreen : Form
    {
  		///////////////////////
		// 定数定義
		///////////////////////

		//--- スクロール用
		private const int		SCL_HEIGHT			= 50;
		private const int		SCL_WIDTH			= 11;
		/// <summary>
		/// Height of each scroll-bar arrow image cut from the scroll image, and the line height
		/// handed to the scroll bar.
		/// </summary>
		private const int		SCL_LINEHEIGHT		= 40;

    	//--- 画面サイズ
		private const int		SCREEN_WIDTH		= 480;
		/// <summary>
		/// Fixed form size, enforced by OnResize and used by ReadScreenPos to check that a saved
		/// rectangle has exactly this size.
		/// </summary>
		private const int		SCREEN_HEIGHT		= 300;

		//--- マージン
		private const int		SCREEN_WIDTH_MARGIN	= 5;

		///////////////////////
		// クラス定義
		///////////////////////

		private struct Data{
			/// <summary>
			/// One list row: display name, port number and usability flag. The port is -1 when no
			/// port could be read or parsed, and the flag picks the OK or NG image. Because
			/// ScrollData is an array of this struct, setters called through ScrollData[i] change
			/// the element in place, while the foreach copies in BaseClose and BaseCancel are only
			/// read.
			/// </summary>
			private string ServiceName;
			private int Port;
			private bool Status;
			public void SetServiceName(string name){
				ServiceName = name;
				return;
			}
			public void SetPortNo(int port){
				Port = port;
				return;
			}
			public void SetStatus(bool status){
				Status = status;
				return;
			}
			public string GetServiceName(){
				return ServiceName;
			}
			public int GetPortNo(){
				return Port;
			}
			public bool GetStatus(){
				return Status;
			}
		}
		///////////////////////
		// デリゲート定義
		///////////////////////
		public delegate void ApliCloseEventHandler(object sender,ApliCloseEventArgs e);
		#region == 列挙戻値 ==
		/// <summary>
		/// Tracks whether the form has focus; DrawBase uses it to pick the title image and to
		/// choose which of the two cancel buttons is shown.
		/// </summary>
		private enum WINACTIVE		{ ACTIVE, DEACTIVE } ;
		#endregion

		#region ==イベントハンドラ==
		/// <summary>
		/// Raised by OnApliClose after Close, Cancel or Alt+F4; every raise in this class passes
		/// args whose ReceiveScreen has been reset to null.
		/// </summary>
		public event ApliCloseEventHandler ApliClose;
		#endregion
		

		#region ==EVENT ARG==
		//アプリの終了イベント
		public class ApliCloseEventArgs : EventArgs
		{
			private  object receiveScreen;
        	public ApliCloseEventArgs(object screen)
			{
				// Assigns through the property so the backing field receiveScreen holds the
				// screen.
				this.ReceiveScreen = screen;
			}
			public object ReceiveScreen{
				get{return receiveScreen;}
				set{receiveScreen=value;}
			}
		}
		//スレッド状態
		public delegate void ThreadStatusEventHandler(object sender,ThreadStatusEventArgs args);
		/// <summary>
		/// ApplyProcess raises only ByeBye, to report that port setting has finished.
		/// </summary>
		public enum ThreadStatus{
			Alive,
			ByeBye
		}
		public enum OpenStatus{
			OPEN,
			ERROR,
			CLOSE
		}
		public class ThreadStatusEventArgs : EventArgs{
			/// <summary>
			/// Public field filled in by the raiser before the event fires.
			/// </summary>
			public ThreadStatus status;
			public ThreadStatusEventArgs(){
			}
		}
		//イベントハンドラ
		public event ThreadStatusEventHandler ThreadStatusEvent;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Written by Form_Actived and Form_DeActived and read by DrawBase on every paint.
		/// </summary>
		private WINACTIVE			WinActive;						// ウィンドウアクティブ状態
		/// <summary>
		/// Copy of WinActive as of the previous paint, so DrawBase can detect the switch from
		/// deactive to active and restore focus only on that first paint.
		/// </summary>
		private WINACTIVE			WinActiveBefore;				// ウィンドウアクティブ状態

		/// <summary>
		/// Built from the layout XML in InitBaseData; MakeButton and MakeDropDown fetch parts from
		/// it by name, so InitBaseData must run before them.
		/// </summary>
		private MnPartsManager		PartsMan;						// パーツ管理クラス
		/// <summary>
		/// True between a left-button press and release on the form; OnMouseMove drags the window
		/// only while it is set.
		/// </summary>
		private bool				MouseIsDown;					// マウスの押下状態
		/// <summary>
		/// Press position in client coordinates, used as the fixed anchor while dragging.
		/// </summary>
		private Point				MouseDownPoint;					// マウスの押下座標
											
		private MnButton            SettingBtn			;    		// 設定ボタン       
		/// <summary>
		/// Localised name used both to fetch the part and to recognise the sender in
		/// Btn_MnButtonClickEvent.
		/// </summary>
		private string              SettingBtnName		;    		// 設定ボタン名  
		private MnButton            CloseBtn			;    		// 閉じるボタン       
		private string              CloseBtnName		;    		// 閉じるボタン名  
		/// <summary>
		/// Shown while the form is active; DrawBase swaps it with CancelNonActiveBtn when focus
		/// changes.
		/// </summary>
		private MnButton            CancelActiveBtn		;    		// 取り消しボタン（アクティブ）       
		private string              CancelActiveBtnName	;    		// 取り消しボタン名  
		private MnButton            CancelNonActiveBtn	;    		// 取り消しボタン（非アクティブ）
		/// <summary>
		/// Non-null while an error dialog exists, which stops a second dialog from opening;
		/// MessageDialog_ApliClose closes it and resets it to null.
		/// </summary>
		private Message				MessageDialog;

		/// <summary>
		/// Passed to IcfModule.LaunchHTML on every exit path; the LaunchMode setter keeps it within
		/// 0 to 2.
		/// </summary>
		private int					launchmode;						// 起動モード
		/// <summary>
		/// Set when Alt+F4 arrives while Close is disabled, which happens during an apply; WndProc
		/// then drops the next message and clears the flag.
		/// </summary>
		private bool F_APPLY_ALT = false;
		/// <summary>
		/// Set on key-down with Alt and cleared on key-up; ReceiveShortcutKey needs it to recognise
		/// Alt+F4.
		/// </summary>
		private bool AltKeyF;
		/// <summary>
		/// When set, IcfScrollBar_GotFocus sends focus back to Close instead of Cancel.
		/// </summary>
		private bool ShiftKeyF;
		/// <summary>
		/// Set by ThreadStatusEventFunc when the worker finishes; the next DrawBase re-enables the
		/// three buttons and clears it.
		/// </summary>
		private bool F_END = false;

		//--- ICFモジュール本体
		private ICFModule IcfModule = new ICFModule();

		//--- スクロールバー
		private	MnVScrollBar	IcfScrollBar;
		/// <summary>
		/// One-based index of the first visible row; DrawEditMenu positions the drop-downs from it,
		/// and VsclBar_ScrollChange and ReceiveShortcutKey keep it in step with
		/// IcfScrollBar.TopLine.
		/// </summary>
		private int				ScrollTopLine;

		//--- プルダウンメニュー
		private MnEditDropDown[] PortSel = new MnEditDropDown[10];

		//--- ポートのプロトコル（17:UDP 6:TCP）
		private byte[] PortServiceProtocol = new byte[]
			{17, 6, 
			17, 6, 
			6, 6,
			6, 6,
			6, 6};

		/// <summary>
		/// Names drawn in the list. The protocol table above gives UDP for rows 0 and 2 and TCP for
		/// the rest. Each index here lines up with those entries and with PortServiceName, PortSel
		/// and ScrollData.
		/// </summary>
		private string[] DispServiceName = new string[]
			{"Mcrew Music Server SSDP",
			"Mcrew Music Server VNAC[TCP]",					 
			"Mcrew Music Server VNAC[UDP]", 
			"Mcrew Music Server HTTP",
			"Mcrew Music Server HTTPS", 
			"Mcrew Music Server UPnP",
			"Mcrew Webradio Server HTTP",
			"Mcrew Webradio Server UPnP",
			"Mcrew Webradio Server EVENT",
			"Mcrew Webradio Server SPECIFIC"};

		//--- ポートサービス名
		private string[] NotEditPortServiceName = new string[]
			{"Mcrew Music Server SSDP", "Mcrew Music Server VNAC[TCP]", "Mcrew Music Server VNAC[UDP]"};

		/// <summary>
		/// Names passed to IcfModule for checking, opening, deleting and Finish; SettingPort
		/// replaces rows 0 to 2 with names from IcfModule.GetPortServiceName before opening them.
		/// </summary>
		private string[] PortServiceName = new string[]
			{"[Mcrew Music Server]SSDP [Multicast]", "[Mcrew Music Server]VNAC Server[TCP]", "[Mcrew Music Server]VNAC Server[UDP]",
			"[Mcrew Music Server]HTTP Server[HTTP]", "[Mcrew Music Server]HTTP Server[HTTPS]", "[Mcrew Music Server]UPnP Server[SOAP]",
			"[Mcrew Webradio Server]HTTP Server[HTTP]", "[Mcrew Webradio Server]UPnP Server[SOAP]",
			"[Mcrew Webradio Server]EVENT[TCP]", "[Mcrew Webradio Server]SPECIFIC[TCP]"};

		//--- ポートサービス構造体
		private Data[] ScrollData = new Data[10];

		//-----------------------
		//描画データ
		private Image		BaseGroundImage;
		/// <summary>
		/// Title overlay drawn while active; TitleOffImage is drawn while inactive.
		/// </summary>
		private Image		TitleOnImage;
		private Image		TitleOffImage;

		//strings.resx
		private System.Resources.ResourceManager LocRM;

		/// <summary>
		/// Worker that runs ApplyProcess; it is created fresh for each Setting press and aborted in
		/// Dispose if still alive.
		/// </summary>
		private System.Threading.Thread		ApplyThread;
		/// <summary>
		/// OK and NG images are both cut from the same parts sheet by InitBaseData.
		/// </summary>
		private Image		OKStatusImage;
		private Image		NGStatusImage;
		/// <summary>
		/// Background strip drawn behind each visible service name.
		/// </summary>
		private Image		NameAreaImage;

		/// <summary>
		/// 初期化
		/// </summary>
        public BaseScreen()
		{
			// Sets the size and the manual start position first, so the DesktopBounds applied by
			// ReadScreenPos are not overridden.
			InitializeComponent();

			//strings.resx
			LocRM = new System.Resources.ResourceManager("MCIcfSetting.Resource.Strings", typeof(BaseScreen).Assembly);

			//--- スレッド状態通知用のイベントを登録
			this.Activated			+= new System.EventHandler(this.Form_Actived);
			// Activation changes repaint the form so the title image and cancel buttons follow
			// focus.
			this.Deactivate			+= new System.EventHandler(this.Form_DeActived);

			// The form subscribes its own handler, so the ByeBye raised by ApplyProcess reaches
			// ThreadStatusEventFunc even when nothing outside subscribes.
			ThreadStatusEvent		+= new ThreadStatusEventHandler(this.ThreadStatusEventFunc);

			// Together these make all painting go through OnPaint into a back buffer; OnPaint
			// redraws the whole background each time.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			//--- このフォームのウィンドウ名を言語に合わせて変更
			this.Text = LocRM.GetString("BaseName");

			// Restores the saved position, or falls back to (50,50) when the saved value is
			// missing or invalid.
			ReadScreenPos();						// WinPos Position read


			//--- 起動待ち
			AnimateDlg.SettingCD SettCD = new AnimateDlg.SettingCD(MnResource.GetString("MusicLib_ExeDlgMsg"), "");
			// Wait dialog stays up during module setup and part creation; it is closed at the end
			// of the constructor and also on the failure path.
			SettCD.ShowAnimetionDlg();

			// Goes through the property setter, which accepts 0.
			LaunchMode = 0;
			//--- ICFモジュール初期化
			if(!IcfModule.Init()){
				SettCD.CloseAnimetionDlg();							// 起動待ち消す
				//--- ダイアログ表示開始
				if(this.MessageDialog == null)
				{
					String[] text = new string[10];
					text[0] = LocRM.GetString("Error3_1");
					text[1] = LocRM.GetString("Error3_2");
					this.MessageDialog = new Message(text,LocRM);
					this.MessageDialog.ApliClose += 
						new Message.MessageDlgCloseEventHandler(this.MessageDialog_ApliClose);
					this.MessageDialog.TopMost = true;
					// Modal, so construction pauses here until the error dialog closes; building
					// the screen then continues.
					this.MessageDialog.ShowDialog(this);
				}
				//--- ダイアログ表示終了
			}
			else{
				//--- ポートを開いて利用可能か調べる
				SetScrollData();
			}
			//--- 背景、ボタンなどを初期化
			InitBaseData();											
			//--- スクロールバー登録
			MakeScrollBar();
			//--- 他ボタン登録
			MakeButton();
			//--- プルダウンメニュー登録
			MakeDropDown();
			//--- 可能な一番目のポートを探して移動
			SearchNGPort();

			// Reached on both paths, after the first NG row has been scrolled into view.
			SettCD.CloseAnimetionDlg();								// 起動待ち消す
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Stops a still-running apply before the form's resources go away.
			if(ApplyThread != null && ApplyThread.IsAlive){
			    ApplyThread.Abort();
			}
		    if( disposing )
		    {
			    if (components != null) 
			    {
				    components.Dispose();
			    }
		    }
		    // Lets the Form base release its window and controls.
		    base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseScreen));
            this.SuspendLayout();
            // 
            // BaseScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(480, 300);
            this.ControlBox = false;
            this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(480, 300);
            this.MinimizeBox = false;
            this.Name = "BaseScreen";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ICF Settings";
            this.ResumeLayout(false);

		}

		//
		//		各パーツの初期化
		//
		/// <summary>
		/// 背景・ボタンイメージの初期化
		/// </summary>
		private void InitBaseData()
		{
			// If opening or parsing the layout throws, the error is only traced and PartsMan stays
			// unset.
			Stream strm;
			try{
				//--- ボタンXMLファイルオープン・保存
				string xml_filename = LocRM.GetString("ButtonXML");
				// Name of the layout XML comes from the localised resources, so each language can
				// place parts differently.
				strm = MnResource.GetXml(xml_filename);
				this.PartsMan	= new MnPartsManager(this, strm);
				strm.Close();
			}
			catch{
				Trace.WriteLine("XML FILE OPEN ERROR");
			}

			//--- 背景画像登録
			BaseGroundImage = MnResource.GetPicture("Base_Icfbmp");
			// Each image is replaced by a clip covering its full width and height.
			BaseGroundImage = MnPaintLib.CreateClipImage(BaseGroundImage, 0, 0, BaseGroundImage.Width, BaseGroundImage.Height);				

			//--- 背景-上部画像登録
			string titleOnImage_filename = LocRM.GetString("TitleOnpng");
			TitleOnImage = MnResource.GetPicture(titleOnImage_filename);
			TitleOnImage = MnPaintLib.CreateClipImage(TitleOnImage, 0, 0, TitleOnImage.Width, TitleOnImage.Height);

			//--- 背景-下部画像登録
			string titleOffImage_filename = LocRM.GetString("TitleOffpng");
			TitleOffImage = MnResource.GetPicture(titleOffImage_filename);
			TitleOffImage = MnPaintLib.CreateClipImage(TitleOffImage, 0, 0, TitleOffImage.Width, TitleOffImage.Height);
			
			//--- OK/NGボタン登録
			OKStatusImage = MnResource.GetPicture("Partsbmp");
			// OK and NG images are 58x22 clips from the parts sheet, at (107,20) and directly
			// below at (107,42).
			OKStatusImage = MnPaintLib.CreateClipImage(OKStatusImage, 107, 20, 58, 22);
			NGStatusImage = MnResource.GetPicture("Partsbmp");
			NGStatusImage = MnPaintLib.CreateClipImage(NGStatusImage, 107, 42, 58, 22);

			NameAreaImage = MnResource.GetPicture("Partsbmp");
			// Name strip is a 249x22 clip taken from (0,173) of the same sheet.
			NameAreaImage = MnPaintLib.CreateClipImage(NameAreaImage, 0, 173, 249, 22);
		}

		/// <summary>
		/// スクロールバー初期化
		/// </summary>
		private void MakeScrollBar()
		{
			this.IcfScrollBar = new MnVScrollBar();
			this.IcfScrollBar.Top = 0;
			this.IcfScrollBar.TabStop = true;
			// Scroll bar is 12 wide and 125 tall, placed at (450,126) to the right of the three
			// visible rows.
			this.IcfScrollBar.Size = new Size(12, 125);
			Point SclPoint = new Point(450, 126);
			
			this.IcfScrollBar.Location = SclPoint;

			Image sclImage = MnResource.GetPicture("scrollpng");
			// Top and bottom arrows are 12-wide clips at x 0 and x 12 of the scroll sheet; the bar
			// and box images are 14x8 clips at x 28 and x 44.
			this.IcfScrollBar.TopBtnSet = MnPaintLib.CreateClipImage(sclImage, 0, 0, 12, SCL_LINEHEIGHT);
			this.IcfScrollBar.BottomBtnSet = MnPaintLib.CreateClipImage(sclImage, 12, 0, 12, SCL_LINEHEIGHT);
			this.IcfScrollBar.SclBarImage = MnPaintLib.CreateClipImage(sclImage, 28, 0, 14, 8);
			this.IcfScrollBar.SclBoxImage = MnPaintLib.CreateClipImage(sclImage, 44, 0, 14, 8);
			this.IcfScrollBar.LineHeight = SCL_LINEHEIGHT;
			// One scroll line per service, ten in all.
			this.IcfScrollBar.Max = 10;
			// Starts at the first row, and ScrollTopLine is set to match.
			this.IcfScrollBar.MoveDispLine(1);
			this.ScrollTopLine = 1;

			//--- イベント登録             
			this.IcfScrollBar.GotFocus += new EventHandler(IcfScrollBar_GotFocus);
			// Keeps ScrollTopLine in step when the user scrolls with the bar itself.
			this.IcfScrollBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);
	
			this.Controls.Add(this.IcfScrollBar);
		}

		/// <summary>
		/// ボタン初期化
		/// </summary>
		private void MakeButton()
		{
			//--- 言語ごとの文字位置補正
			int offset = 0;
			string xml_filename = LocRM.GetString("ButtonXML");
			// Per-layout horizontal text shift: -8 pixels for Basefr.xml, -12 for Basede.xml, 0
			// otherwise.
			if(xml_filename == "Basefr.xml"){
				offset = -8;
			}
			else if(xml_filename == "Basede.xml"){
				offset = -12;
			}

			//--- ボタン
			SettingBtnName = LocRM.GetString("Button1");
			SettingBtn			= (MnButton)PartsMan.GetPartsObj(SettingBtnName);
			SettingBtn.FontNormalColor	=	NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK;
			SettingBtn.ButtonName	=	SettingBtnName;
			// Text sits 24 pixels in, plus the shift, and 3 down, and the same point is reused for
			// every button state.
			SettingBtn.FontNormalPoint	=	new Point(0 + 24 + offset, 0+3);
			SettingBtn.FontDisablePoint	=	SettingBtn.FontNormalPoint;
			SettingBtn.FontPushPoint	=	SettingBtn.FontNormalPoint;
			SettingBtn.FontHoverPoint	=	SettingBtn.FontNormalPoint;
			SettingBtn.FontHighPoint	=	SettingBtn.FontNormalPoint;

			// All four buttons route their keys here, so Enter, PageUp/PageDown and Alt+F4 work
			// whichever button has focus.
			SettingBtn.OrgOnKeyEvent	+= new MnButton.OnKeyEventHandler(this.OnKeyDown);
			SettingBtn.OrgUpKeyEvent	+= new MnButton.UpKeyEventHandler(this.OnKeyUp);

			//--- 言語ごとの文字位置補正
			if(xml_filename == "Basede.xml"){
				// Close uses its own shift: -8 only for Basede.xml.
				offset = -8;
			}
			else{
				offset = 0;
			}

			//--- ボタン
			CloseBtnName = LocRM.GetString("Button2");
			CloseBtn			= (MnButton)PartsMan.GetPartsObj(CloseBtnName);
			CloseBtn.FontNormalColor	=	NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK;
			CloseBtn.ButtonName	=	CloseBtnName;
			CloseBtn.FontNormalPoint	=	new Point(0 + 24 + offset, 0+3);
			CloseBtn.FontPushPoint	=	SettingBtn.FontNormalPoint;
			CloseBtn.FontDisablePoint	=	SettingBtn.FontNormalPoint;
			CloseBtn.FontHoverPoint	=	CloseBtn.FontNormalPoint;
			CloseBtn.FontHighPoint	=	CloseBtn.FontNormalPoint;

			CloseBtn.OrgOnKeyEvent	+= new MnButton.OnKeyEventHandler(this.OnKeyDown);
			CloseBtn.OrgUpKeyEvent	+= new MnButton.UpKeyEventHandler(this.OnKeyUp);

			//--- ボタン
			CancelActiveBtnName = LocRM.GetString("Button3");
			CancelActiveBtn	= (MnButton)PartsMan.GetPartsObj(CancelActiveBtnName);
			// The inactive cancel part is looked up by a fixed, non-localised name.
			CancelNonActiveBtn	= (MnButton)PartsMan.GetPartsObj("CancelNonActive");

			CancelActiveBtn.OrgOnKeyEvent	+= new MnButton.OnKeyEventHandler(this.OnKeyDown);
			CancelActiveBtn.OrgUpKeyEvent	+= new MnButton.UpKeyEventHandler(this.OnKeyUp);
			CancelNonActiveBtn.OrgOnKeyEvent	+= new MnButton.OnKeyEventHandler(this.OnKeyDown);
			CancelNonActiveBtn.OrgUpKeyEvent	+= new MnButton.UpKeyEventHandler(this.OnKeyUp);
			
			// Starts hidden from input; DrawBase enables it only while the form is inactive.
			CancelNonActiveBtn.Enabled	=	false;
			CancelNonActiveBtn.ButtonStatus	=	MnButton.BtnStatus.Disable;

			//--- ボタンが押された
			PartsMan.MnButtonClick  += new EventHandler(this.Btn_MnButtonClickEvent);
		}

		/// <summary>
		/// プルダウンメニュー初期化
		/// </summary>
		private void MakeDropDown()
		{
			// Text box position inside each drop-down, shared by all ten.
			Point BasePoint = new Point(10+0, 5+0);

			for(int i=0; i<10; i++){								// プルダウンメニューを10個作る
				// Part names are the localised prefix followed by the row index 0 to 9.
				string DropName = LocRM.GetString("ButtonDropDown") + i;
				PortSel[i] = (MnEditDropDown)PartsMan.GetPartsObj(DropName);

				PortSel[i].baseMnComboBox.BackColor = Color.FromArgb(255, 255, 255);
				PortSel[i].baseMnComboBox.ForeColor = Color.FromArgb(60, 68, 82);
				PortSel[i].baseMnComboBox.Location = new Point(0,0);
				PortSel[i].baseMnComboBox.Size = new Size(10, 10);
				
				Point point_offset2 = new Point(2, 0);
				PortSel[i].baseMnComboBox.baseMenuOffset = point_offset2;
				PortSel[i].baseMnComboBox.baseMenuColor = Color.FromArgb(49, 67, 89);
				PortSel[i].baseMnComboBox.baseSelectMenuTextColor = Color.FromArgb(255, 255, 255);
				
				PortSel[i].baseMnTextBox.ForeColor = Color.FromArgb(60, 68, 82);

				PortSel[i].TextBoxBackColor = Color.FromArgb(255, 255, 255);
				PortSel[i].TextBoxSize = new Size(52, 10);
				PortSel[i].TextBoxLocation = BasePoint;

				// Rows whose display name appears in NotEditPortServiceName, the first three, get
				// read-only text boxes, so their ports cannot be typed in.
				foreach(string ServiceName in NotEditPortServiceName){
					if(DispServiceName[i] == ServiceName){
						PortSel[i].baseMnTextBox.ReadOnly = true;
					}
				}

				PortSel[i].baseMnButtonDown.Name = "MnEditDropDown";

				PortSel[i].OrgOnKeyEvent				+= new MnEditDropDown.OnKeyEventHandler(this.OnEditDown);
				PortSel[i].OrgUpKeyEvent				+= new MnEditDropDown.UpKeyEventHandler(this.OnEditUp);
				// Tags each drop-down with its row index.
				PortSel[i].Port						=	i;
				// All ten drop-downs share MenuBtn_MenuSelect0.
				PortSel[i].MenuSelect					+= new MnEditDropDown.MenuSelectEventHandler(this.MenuBtn_MenuSelect0);
				// A port of -1 leaves the text box as the part created it.
				if(ScrollData[i].GetPortNo() != -1){
					PortSel[i].MnTextBoxText			= ScrollData[i].GetPortNo().ToString();
					PortSel[i].baseMnTextBox.Text	= ScrollData[i].GetPortNo().ToString();
				}
			}
		}

		/// <summary>
		/// 背景描画
		/// </summary>
		/// <param name="g">Graphics</param>
		private void DrawBase(Graphics g)
		{
				// Background and title overlay are both drawn from the top-left corner.
				Point uppoint = new Point(0,0);
				g.DrawImage(BaseGroundImage, uppoint);

				switch( WinActive ){	// タイトル画像（アクティブ状態）
					case( WINACTIVE.ACTIVE ):	g.DrawImage(TitleOnImage, uppoint);	break;
					case( WINACTIVE.DEACTIVE ):	g.DrawImage(TitleOffImage,uppoint);	break;
				}

				//--- 選択状態変更
				if(WinActive == WINACTIVE.ACTIVE){
					// While active, the visible cancel button is enabled only if Close is; during
					// an apply all three stay disabled.
					if(CloseBtn.Enabled == true){
						CancelActiveBtn.Enabled = true;
					}
					CancelActiveBtn.Show();
					CancelNonActiveBtn.Enabled	=	false;
					CancelNonActiveBtn.Hide();

					//--- 戻るフォーカス
					if(
						 WinActiveBefore		== WINACTIVE.DEACTIVE && 
						 (!SettingBtn.Focused	&& 
						 !CloseBtn.Focused)
						){
						// On the first paint after reactivation, if neither Setting nor Close has
						// focus, this scans the ten drop-downs for one holding focus. When the
						// loop runs to 10, none does, and focus goes to the cancel button.
						Int32 index;
						for(index = 0; index < 10; index++){
							if(PortSel[index].baseMnButtonDown.DropFocused || 
								PortSel[index].baseMnTextBox.baseTextBox.Focused)
							{
								break;
							}
						}
						if(index == 10){
							CancelActiveBtn.Focus();
						}
					}
				}
				else{
					CancelActiveBtn.Enabled	=	false;
					CancelActiveBtn.Hide();
					CancelNonActiveBtn.Enabled	=	true;
					CancelNonActiveBtn.Show();
				}

				//--- ポート名を描画
				DrawScrollView(g);

				//--- フォント表示
				string str;
				int offset = 0;

				//--- XMLファイル名を得る
				string xml_filename = LocRM.GetString("ButtonXML");
				// Basefr.xml shifts the two top labels left by 8 pixels.
				if (xml_filename == "Basefr.xml") offset = -8;

				str = LocRM.GetString("STR1");
		    	// The two heading lines are drawn in black at y 43 and 67; the three column titles
		    	// are drawn in white at y 103.
		    	g.DrawString(str,this.Font, new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK),58 + offset,43);
				str = LocRM.GetString("STR2");
		    	g.DrawString(str,this.Font, new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK),58 + offset,67);

	    
				str = LocRM.GetString("TABTITLE1");
				g.DrawString(str,this.Font,new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_WHITE),20,103);	

				str = LocRM.GetString("TABTITLE2");
				g.DrawString(str,this.Font,new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_WHITE),275,103);	

				str = LocRM.GetString("TABTITLE3");
				g.DrawString(str,this.Font,new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_WHITE),376,103);	

				// Recorded after the focus check, so the restore happens once per activation.
				WinActiveBefore = WinActive;
				// F_END is set from the worker thread; the buttons are re-enabled here, during a
				// paint.
				if(F_END){
					F_END = false;
					SettingBtn.Enabled = true;
					SettingBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					CloseBtn.Enabled = true;
					CloseBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					CancelActiveBtn.Enabled = true;
					CancelActiveBtn.ButtonStatus = MnButton.BtnStatus.Normal;
				}
		}

		/// <summary>
		/// ポート名を描画
		/// </summary>
		/// <param name="g">Graphics</param>
		private void DrawScrollView(Graphics g)
		{
			// Draws up to three rows starting at the one-based TopLine. Row k (0 to 2) gets its
			// strip at (28,138+38k), text at (36,142+38k) and status at (378,139+38k). With
			// TopLine 8 this shows ScrollData[7] to [9]; with TopLine 9, min+2 is 11, so only two
			// rows are drawn.
			int min;
			Point NamePoint = new Point(28, 1*38+100);
			Point StatusPoint = new Point(350+28,1*38+100+1);
			
			min = IcfScrollBar.TopLine;

			// A top line below 1 is pulled back to 1 on both the bar and the local index.
			if(min < 1){
				IcfScrollBar.MoveDispLine(1);
				min = 1;
			}
			if(min <= 10){
				g.DrawImage(NameAreaImage, NamePoint);
				g.DrawString(
					ScrollData[min-1].GetServiceName(), 
					this.Font,
					new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK),36,4 + 100 + 38);

				// The status flag picks the image: OK when usable, NG otherwise.
				if(ScrollData[min-1].GetStatus()){
					g.DrawImage(
						OKStatusImage, 
						StatusPoint);
				}
				else{
					g.DrawImage(
						NGStatusImage, 
						StatusPoint);
				}

			}

			if(min+1 <= 10){
				NamePoint.Offset(0,1*38);
				g.DrawImage(NameAreaImage, NamePoint);
				g.DrawString(
					ScrollData[min].GetServiceName(), 
					this.Font,
					new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK),36,4 + 100 + 38 * 2);
				
				StatusPoint.Offset(0, 1*38);
				if(ScrollData[min].GetStatus()){
					g.DrawImage(
						OKStatusImage, 
						StatusPoint);
				}
				else{
					g.DrawImage(
						NGStatusImage, 
						StatusPoint);
				}
			}

			if(min+2 <= 10){
				NamePoint.Offset(0,1*38);
				g.DrawImage(NameAreaImage, NamePoint);
				g.DrawString(
					ScrollData[min+1].GetServiceName(), 
					this.Font,
					new SolidBrush(NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK),36,4 + 100 + 38 * 3);
				StatusPoint.Offset(0, 1*38);
				if(ScrollData[min+1].GetStatus()){
					g.DrawImage(
						OKStatusImage, 
						StatusPoint);
				}
				else{
					g.DrawImage(
						NGStatusImage, 
						StatusPoint);
				}
			}			
		}

		/// <summary>
		/// プルダウンメニュー描画
		/// </summary>
		private void DrawEditMenu()
		{
			// Shows only the drop-downs whose rows are visible and places them at x 270 beside
			// their rows. With ScrollTopLine 3, rows 2, 3 and 4 get num 0, 1 and 2 and land at y
			// 138, 176 and 214; every other drop-down is hidden.
			int index;

			for(index=0; index<10; index++) {
				//--- ポートを変更できる项目の番号                             
				int trueNum = index + 1;                                            
				int num = trueNum - ScrollTopLine;
				if((num) >= 0 && (num) <= 2){
					Point Point = new Point();
					Point.X = 270;
					Point.Y = 1 * 38 + 100 + 38 * num;
					this.PortSel[index].Location = Point;
					this.PortSel[index].Show();
				}
				else{
					this.PortSel[index].Hide();
				}
			}
		}

		/// <summary>
		/// スクロールバーのデータをセットします
		/// </summary>
		private void SetScrollData()
		{
			// Row i takes its name from DispServiceName[i] and its port from the module.
			for(int i=0; i<10; i++){
				ScrollData[i].SetServiceName(DispServiceName[i]);
				int port = IcfModule.ReadCOMPortData(i);
				ScrollData[i].SetPortNo(port);
				// A row whose port could not be read, shown by -1, is marked NG without asking for
				// a status.
				if(port != -1){
					bool status;
					//--- ポートの状態を得る
					string servicename = PortServiceName[i];
					// Status comes from the module's check of the service name.
					status = IcfModule.CheckPortStatusAfterGetPortNo(servicename);
					ScrollData[i].SetStatus(status);
				}
				else{
					ScrollData[i].SetStatus(false);
				}
			}
		}

		/// <summary>
		/// ポート設定画面を閉じる処理を呼ぶ
		/// </summary>
		private void BaseClose()
		{
			// Hides the form and saves its position first. If any row is NG, it then shows a modal
			// error dialog, with three lines for Basefr.xml and Basede.xml and two otherwise.
			// Finally it passes every port number to IcfModule.Finish with the validity flag.
			bool settingGood = false;
			string xml_filename = LocRM.GetString("ButtonXML");		// XMLファイル名を得る

			this.Visible = false;					// 強制非表示
			WriteScreenPos();						// WinPos Position保存


			if(!CheckSetting()){
				//--- ダイアログ表示開始
				if(this.MessageDialog == null)
				{
					if(xml_filename == "Basefr.xml" || 
						xml_filename == "Basede.xml"){
						String[] text = new string[10];
						text[0] = LocRM.GetString("Error1_1");
						text[1] = LocRM.GetString("Error1_2");
						text[2] = LocRM.GetString("Error1_3");
						this.MessageDialog = new Message(text,LocRM);
					}
					else{
						String[] text = new string[10];
						text[0] = LocRM.GetString("Error1_1");
						text[1] = LocRM.GetString("Error1_2");
						this.MessageDialog = new Message(text,LocRM);
					}
					this.MessageDialog.ApliClose += 
						new Message.MessageDlgCloseEventHandler(this.MessageDialog_ApliClose);
					this.MessageDialog.TopMost = true;
					this.MessageDialog.ShowDialog(this);
				}
				//--- ダイアログ表示終了
			}
			else{
				settingGood = true;
			}

			Int32 loop;
			Int32[] PortNum = new Int32[10];
			loop = 0;
			// Copies the ten port numbers into a plain array in row order, with -1 kept where a
			// row has no port.
			foreach(Data Data in ScrollData){
				PortNum[loop] = Data.GetPortNo();
				loop++;
			}
			IcfModule.Finish(PortServiceName, PortNum, settingGood);
		}

		/// <summary>
		/// ポート設定画面を閉じる処理を呼ぶ（取り消し）
		/// </summary>
		private void BaseCancel()
		{
			// Same steps as BaseClose: hide, save position, warn if any row is NG, then call
			// Finish with all ports.
			bool settingGood = false;
			string xml_filename = LocRM.GetString("ButtonXML");		// XMLファイル名を得る

			this.Visible = false;					// 強制非表示
			WriteScreenPos();						// WinPos Position保存

			if(!CheckSetting()){
				//--- ダイアログ表示開始
				if(this.MessageDialog == null)
				{
					if(xml_filename == "Basefr.xml" || 
						xml_filename == "Basede.xml"){
						String[] text = new string[10];
						text[0] = LocRM.GetString("Error1_1");
						text[1] = LocRM.GetString("Error1_2");
						text[2] = LocRM.GetString("Error1_3");
						this.MessageDialog = new Message(text,LocRM);
					}
					else{
						String[] text = new string[10];
						text[0] = LocRM.GetString("Error1_1");
						text[1] = LocRM.GetString("Error1_2");
						this.MessageDialog = new Message(text,LocRM);
					}
					this.MessageDialog.ApliClose += 
						new Message.MessageDlgCloseEventHandler(this.MessageDialog_ApliClose);
					this.MessageDialog.TopMost = true;
					this.MessageDialog.ShowDialog(this);
				}
			}
			else{
				settingGood = true;
			}

			Int32 loop;
			Int32[] PortNum = new Int32[10];
			loop = 0;
			foreach(Data Data in ScrollData){
				PortNum[loop] = Data.GetPortNo();
				loop++;
			}
			IcfModule.Finish(PortServiceName, PortNum, settingGood);
		}

		/// <summary>
		/// データがOKかを調べる
		/// </summary>
		private bool CheckSetting()
		{
			bool SettingGood;
			SettingGood = false;

			Int32 loop = 0;
			// Stops at the first NG row, so loop reaches 10 only when all ten rows are OK.
			for(; loop < 10; loop++){						// 可能な番号を探す
				if(ScrollData[loop].GetStatus() == false){		// 不可の時は抜ける
					break;
				}
			}
			if(loop == 10){										// 最後まで可能だったら終了
				SettingGood = true;
			}
			return SettingGood;
		}

		/// <summary>
		/// プルダウンメニューからポートを設定する
		/// </summary>
		private void SettingPort()
		{
			bool forceClose;
			// For each row, this deletes the rule for the old port if it was in range, reads the
			// new value and tries to open it. Example: old 8080, new 8081 deletes 8080, clears
			// forceClose and opens 8081. An old value of -1 deletes nothing and keeps forceClose
			// true.
			for(int index = 0; index < 10; index++){			// 10回
				int num = ScrollData[index].GetPortNo();
				forceClose = true;								// 強制クローズフラグON
				// Only ports 1024 to 65535 were ever opened, so only those are deleted.
				if(num >= 1024 && num <= 65535){				// 前回のポートを閉じる
					IcfModule.DeletePort(PortServiceProtocol[index], num, PortServiceName[index]);
					forceClose = false;
				}

				GetPortFromDropDown(index);

				num = ScrollData[index].GetPortNo();
				// Values outside 1024 to 65535, including the -1 from a bad entry, mark the row
				// NG. Any old rule is already gone at this point, so entering 80 over 8080 leaves
				// no rule.
				if(num < 1024 || num > 65535){					// ポートが適切かチェック
					//--- ここに来た時点でエラー表示
					ScrollData[index].SetStatus(false);
				}
				else{
					// Rows 0 to 2 fetch their service names from the module before opening.
					if(index < 3)
						PortServiceName[index] = IcfModule.GetPortServiceName(index);
					if(!IcfModule.OpenPort2(		// このポートで開いてみる
						PortServiceProtocol[index],							// Protocol
						num,												// PortNumber
						PortServiceName[index],								// ServiceName
						forceClose)){										// Force

						//--- 開けなかった
						//--- ポートの状態を調べる
						bool portStatus = IcfModule.CheckPortStatus2(
							PortServiceProtocol[index], 
							num, 
							PortServiceName[index],
							forceClose);
						// When opening fails, the row is still OK if the module's status check
						// reports the port as usable.
						if(portStatus){
							//--- OK表示
							ScrollData[index].SetStatus(true);
						}
						else{
							//--- エラー表示
							ScrollData[index].SetStatus(false);
						}
					}
					else{					// 開けたのでここでポート設定終了
						//--- ここに来た時点でOK表示
						ScrollData[index].SetStatus(true);
					}
				}
			}
		}

		/// <summary>
		/// 可能なポートを探す
		/// </summary>
		private void SearchNGPort()
		{
			for(Int32 index = 0; index < 10; index++){
				if(ScrollData[index].GetStatus() == false){
					if(index - 7 <= 0){
						IcfScrollBar.MoveDispLine(index + 1);
						IcfScrollBar.TopLine = index + 1;
					}
					else{
						IcfScrollBar.MoveDispLine(10 - 2);
						IcfScrollBar.TopLine = 8;
					}
					break;
				}
			}
		}
		/// <summary>
		/// プルダウンメニューからポートを得る
		/// </summary>
		/// <param name="i">プルダウンメニューのポート番号</param>
		private void GetPortFromDropDown(int i)
		{
			// The text box content becomes the row's port number.
			try{
				string buff = PortSel[i].MnTextBoxText;
				ScrollData[i].SetPortNo(Int32.Parse(buff));
			}
			catch{
				// Empty, non-numeric or out-of-range Int32 text lands here as -1, which
				// SettingPort then treats as NG.
				ScrollData[i].SetPortNo(-1);
			}
		}
		/// <summary>
		/// 決定・取り消しボタンを押したときの処理
		/// </summary>
		private void CheckButtonStatus()
		{
			//引数セット
			ApliCloseEventArgs args = new ApliCloseEventArgs(this);
			// Reset to null, as in the other exit paths.
			args.ReceiveScreen = null;

			//設定
			if(SettingBtn.Focused)
			{

				// All three buttons are disabled until F_END is handled in DrawBase after the
				// worker finishes.
				this.SettingBtn.Enabled = false;
				this.SettingBtn.ButtonStatus = MnButton.BtnStatus.Disable;
				this.CloseBtn.Enabled = false;
				this.CloseBtn.ButtonStatus = MnButton.BtnStatus.Disable;
				this.CancelActiveBtn.Enabled = false;
				this.CancelActiveBtn.ButtonStatus = MnButton.BtnStatus.Disable;

				IcfModule.actapply = true;
				// Ports are applied on a new thread, ApplyThread.
				this.ApplyThread = new System.Threading.Thread(new System.Threading.ThreadStart(ApplyProcess));
				this.ApplyThread.Start();
			}
			//終了処理
			else if(CloseBtn.Focused)
			{
				// Enter on Close or Cancel does the close steps, raises ApliClose, then calls
				// LaunchHTML.
				BaseClose();									// 移動して終了
				OnApliClose(args);
				IcfModule.LaunchHTML(launchmode);				// IEを起動する
			}
			//強制終了
			else if(CancelActiveBtn.Focused || CancelNonActiveBtn.Focused)
			{
				BaseCancel();									// 移動して終了
				OnApliClose(args);
				IcfModule.LaunchHTML(launchmode);				// IEを起動する
			}
		}
		/// <summary>
		/// Buttonが押されたときの処理
		/// </summary>
		private void OnKeyDown(object sender, MnButton.OrgKeyEventArgs e)
		{
			// Enter triggers the focused button. Because these branches are chained with else-if,
			// a key-down that is Enter does not set AltKeyF or ShiftKeyF.
			if(e.ke.KeyValue == (int)Keys.Enter){
				//ボタン処理
				CheckButtonStatus();
			}
			else if(e.ke.Alt){
				AltKeyF = true;
			}
			else if(e.ke.Shift || e.ke.KeyValue ==  (int)Keys.ShiftKey){
				ShiftKeyF = true;
			}

			//ショートカットキーを受け取る
			ReceiveShortcutKey(e.ke);

			//Keyイベントへ
			base.OnKeyDown(e.ke);
		}
		/// <summary>
		/// Buttonが離れたときの処理
		/// </summary>
		private void OnKeyUp(object sender, MnButton.OrgKeyEventArgs e)
		{
			// Clears the flags set in OnKeyDown.
			if(e.ke.Alt){
				AltKeyF = false;
			}
			if(e.ke.Shift || e.ke.KeyValue ==  (int)Keys.ShiftKey){
				ShiftKeyF = false;
			}

			//Keyイベントへ
			base.OnKeyUp(e.ke);
		}
		/// <summary>
		/// EditBoxが押されたときの処理
		/// </summary>
		private void OnEditDown(object sender, MnEditDropDown.OrgKeyEventArgs e)
		{
			// Same handling as OnKeyDown, for keys typed in the drop-downs.
			if(e.ke.KeyValue == (int)Keys.Enter){
				//ボタン処理
				CheckButtonStatus();
			}
			else if(e.ke.Alt){
				AltKeyF = true;
			}
			else if(e.ke.Shift || e.ke.KeyValue ==  (int)Keys.ShiftKey){
				ShiftKeyF = true;
			}

			//ショートカットキーを受け取る
			ReceiveShortcutKey(e.ke);
				
			//Keyイベントへ
			base.OnKeyDown(e.ke);
		}
		/// <summary>
		/// EditBoxが離れたときの処理
		/// </summary>
		private void OnEditUp(object sender, MnEditDropDown.OrgKeyEventArgs e)
		{
			// Same handling as OnKeyUp, for the drop-downs.
			if(e.ke.Alt){
				AltKeyF = false;
			}
			if(e.ke.Shift || e.ke.KeyValue ==  (int)Keys.ShiftKey){
				ShiftKeyF = false;
			}

			//Keyイベントへ
			base.OnKeyUp(e.ke);
		}
		/// <summary>
		/// ショートカットキーを受け取りスクロールやボタン終了処理
		/// </summary>
		private void ReceiveShortcutKey(KeyEventArgs e)
		{
			//引数セット
			ApliCloseEventArgs args = new ApliCloseEventArgs(this);
			args.ReceiveScreen = null;

			//--- スクロール
			if(e.KeyValue == (int)Keys.PageDown){
				ScrollTopLine += 1;
				this.IcfScrollBar.TopLine = ScrollTopLine;
			}
			if(e.KeyValue == (int)Keys.PageUp){
				ScrollTopLine -= 1;
				this.IcfScrollBar.TopLine = ScrollTopLine;

			}

			//--- アプリ終了
			if(e.KeyCode == (System.Windows.Forms.Keys.F4) && this.AltKeyF){					
				//ボタンが使用可能なら終了
				if(this.CloseBtn.Enabled){
					this.BaseCancel();						// 移動して終了
					OnApliClose(args);
					IcfModule.LaunchHTML(launchmode);		// IEを起動する
				}
				else{
					F_APPLY_ALT = true;
				}
			}
		}

		/// <summary>
		/// Altキーで終了処理を強制的に終了
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// While the flag is set, the next message of any kind is returned with a zero result
			// without reaching the base WndProc, and the flag is then cleared.
			if(F_APPLY_ALT){
				m.Result = IntPtr.Zero;
				F_APPLY_ALT = false;
				return;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// ペイントイベント
		/// </summary>
		/// <param name="pe">PaintEventArgs</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The background is drawn before the drop-downs are placed, so each repaint after
			// scrolling also moves them.
			Graphics g = pe.Graphics;

			//--- 背景を描画
			DrawBase(g);	

			DrawEditMenu();						// プルダウンメニュー

			base.OnPaint (pe);
		}

		/// <summary>
		/// ウィンドウサイズ変更
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			// Any resize is undone by forcing the fixed 480x300 size.
			this.Size = new Size(SCREEN_WIDTH, SCREEN_HEIGHT);
			base.OnResize (e);
		}

		/// <summary>
		/// 画面位置情報保存
		/// </summary>
		public void WriteScreenPos()
		{
			try{
				// Saves the form's desktop rectangle as left,top,right,bottom, for example
				// 50,50,530,350, under a WinPos key in HKEY_LOCAL_MACHINE.
				Rectangle scr_pos = this.DesktopBounds;							// get client size for desktop
                
				string scr_pos_string
					= scr_pos.Left.ToString() + "," + scr_pos.Top.ToString() +  "," + scr_pos.Right.ToString() +  "," + scr_pos.Bottom.ToString();
				RegistryKey	r_reg = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sony Corporation\\Mcrew Music Server\\WinPos");
				r_reg.SetValue("ICFSetting",scr_pos_string);
				r_reg.Close();
			}catch{
				// A failed write, such as missing registry access, is ignored.
				return;
			}
		}

		/// <summary>
		/// 画面位置情報読み込み
		/// </summary>
		public void ReadScreenPos()
		{
			try{
				RegistryKey	r_reg = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sony Corporation\\Mcrew Music Server\\WinPos");
				// The default 0,0,0,0 parses but fails the right-edge check, since 0+480 is not 0,
				// so the window falls back to (50,50).
				string scr_reg = (string)r_reg.GetValue("ICFSetting", "0,0,0,0");
				r_reg.Close();

				int[] scr_buffer	= new int[4];
				int index=0;
				bool ret = true;

				

				// Takes the first three comma-separated numbers. A field must be non-empty,
				// because the comma index must be above 0, or index stays below 3 and the value is
				// rejected.
				for(int i=0;i<3;i++){
					scr_buffer[i] = 0;

					int commaIndex = scr_reg.IndexOf(',');
					if(commaIndex > 0){
						string num_string = scr_reg.Remove(commaIndex);
						scr_buffer[i] = Int32.Parse(num_string);
						scr_reg = scr_reg.Remove(0,commaIndex + 1);
						index++;
					}
				}
				if(index != 3){
					ret = false;
				}
				if(scr_reg != ""){
					if(ret){
						// The remainder is the bottom edge, parsed only when the first three
						// fields were all found.
						scr_buffer[3] = Int32.Parse(scr_reg);
					}
				}

				Rectangle scr_param = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;		// ワーキングエリアの最大値
				int scr_x = scr_param.Width;								// x最大値取得
				int scr_y = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;				// y最大値取得

				// Left must be at least 0 and fit within the working width plus the 5-pixel
				// margin, and right must equal left+480.
				if(scr_buffer[0] < 0 || scr_buffer[0] + SCREEN_WIDTH > scr_x + SCREEN_WIDTH_MARGIN || scr_buffer[0] + SCREEN_WIDTH != scr_buffer[2]){	// x座標チェック
					ret = false;
				}
				// Top must be at least 0 and fit within the working height, and bottom must equal
				// top+300.
				if(scr_buffer[1] < 0 || scr_buffer[1] + SCREEN_HEIGHT > scr_y || scr_buffer[1] + SCREEN_HEIGHT != scr_buffer[3]){	// y座標チェック
					ret = false;
				}
				if(scr_buffer[2] < SCREEN_WIDTH || scr_buffer[2] > scr_x + SCREEN_WIDTH_MARGIN){	// Width座標チェック
					ret = false;
				}
				if(scr_buffer[3] < SCREEN_HEIGHT || scr_buffer[3] > scr_y){	// Height座標チェック
					ret = false;
				}

				if(!ret){							// エラーの場合強制リセット
					// Any invalid value resets the window to (50,50), reusing SCL_HEIGHT as the
					// default offset.
					scr_buffer[0] = SCL_HEIGHT;
					scr_buffer[1] = SCL_HEIGHT;
					scr_buffer[2] = scr_buffer[0] + SCREEN_WIDTH;
					scr_buffer[3] = scr_buffer[1] + SCREEN_HEIGHT;
				}

				int a = scr_buffer[0];						// X座標セット
				int b = scr_buffer[1];						// Y座標セット
				int c = SCREEN_WIDTH;						// W座標セット
				int d = SCREEN_HEIGHT;						// H座標セット

				// Only the origin comes from the saved value; the size is always the fixed form
				// size.
				Rectangle scr_pos = new Rectangle(a,b,c,d);			// 描画レイアウトクライアントエリア初期化
				this.DesktopBounds = scr_pos;						// ベースサイズ取得し登録

			}catch{
				// A parse or registry exception also places the window at (50,50).
				int[] scr_buffer	= new int[4];
				scr_buffer[0] = SCL_HEIGHT;
				scr_buffer[1] = SCL_HEIGHT;
				scr_buffer[2] = scr_buffer[0] + SCREEN_WIDTH;
				scr_buffer[3] = scr_buffer[1] + SCREEN_HEIGHT;

				int a = scr_buffer[0];						// X座標セット
				int b = scr_buffer[1];						// Y座標セット
				int c = SCREEN_WIDTH;						// W座標セット
				int d = SCREEN_HEIGHT;						// H座標セット

				Rectangle scr_pos = new Rectangle(a,b,c,d);			// 描画レイアウトクライアントエリア初期化
				this.DesktopBounds = scr_pos;						// ベースサイズ取得し登録
			}
		}

		/// <summary>
		/// マウスの押下
		/// </summary>
		/// <param name="e">マウスボタンイベント引数</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Records the press point for every button, but only the left button starts a drag.
			MouseDownPoint = new Point(e.X, e.Y);
			if(e.Button == MouseButtons.Left)
				MouseIsDown = true;

			base.OnMouseDown (e);
		}

		/// <summary>
		/// マウスの移動
		/// </summary>
		/// <param name="e">マウスボタンイベント引数</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			//--- ウィンドウ移動                       
			if(MouseIsDown){
				// Moves the window by the cursor's offset from the press point. Because the form
				// moves with the cursor, that offset stays small on each move.
				this.Top	+= (e.Y - MouseDownPoint.Y);
				this.Left	+= (e.X - MouseDownPoint.X);
			}

			base.OnMouseMove (e);
		}

		/// <summary>
		/// マウスの押下終了（マウスが離れたとき）
		/// </summary>
		/// <param name="e">マウスアップボタンイベント引数</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing the left button ends the drag.
			if(e.Button == MouseButtons.Left)
				MouseIsDown = false;

			base.OnMouseUp (e);
		}

		/// <summary>
		/// フォームがアクティブになったときのイベント処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void Form_Actived(object sender, EventArgs e)
		{
			// Repainting lets DrawBase swap in the active title and cancel button.
			WinActive = WINACTIVE.ACTIVE;		// ウィンドウアクティブ状態の更新
			this.Invalidate ();					// 再描画

		}

		/// <summary>
		/// フォームが非アクティブになったときのイベント処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void Form_DeActived(object sender, EventArgs e)
		{
			// Repainting lets DrawBase show the inactive title and cancel button.
			WinActive = WINACTIVE.DEACTIVE;		// ウィンドウアクティブ状態の更新
			this.Invalidate();					// 再描画
		}

		/// <summary>
		/// スクロールバーにフォーカスが当たったときのイベント処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void IcfScrollBar_GotFocus(object sender, EventArgs e)
		{
			// The scroll bar passes focus on at once: to Close when Shift is held, otherwise to
			// the active cancel button.
			if(this.ShiftKeyF){
				this.CloseBtn.Focus();
			}
			else{
				this.CancelActiveBtn.Focus();
			}
			this.Invalidate();
		}
		/// <summary>
		/// ボタンがクリックされたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			//引数セット
			ApliCloseEventArgs args = new ApliCloseEventArgs(this);
			// Reset to null, as in the other exit paths.
			args.ReceiveScreen = null;

			// Same start-apply steps as the Enter path in CheckButtonStatus.
			if(((MnButton)sender).Name == SettingBtnName){
				this.SettingBtn.Enabled = false;
				this.SettingBtn.ButtonStatus = MnButton.BtnStatus.Disable;
				this.CloseBtn.Enabled = false;
				this.CloseBtn.ButtonStatus = MnButton.BtnStatus.Disable;
				this.CancelActiveBtn.Enabled = false;
				this.CancelActiveBtn.ButtonStatus = MnButton.BtnStatus.Disable;

				IcfModule.actapply = true;
				this.ApplyThread = new System.Threading.Thread(new System.Threading.ThreadStart(ApplyProcess));
				this.ApplyThread.Start();

			}
			// A click on Cancel calls LaunchHTML before raising ApliClose, the reverse of the
			// keyboard path. It returns early so no repaint follows.
			if(((MnButton)sender).Name == CancelActiveBtnName){
				BaseCancel();							// 移動して終了
				IcfModule.LaunchHTML(launchmode);		// IEを起動する
				OnApliClose(args);
				return;
			}
			// A click on Close follows the same order as Cancel, but runs BaseClose.
			if(((MnButton)sender).Name == CloseBtnName){
				BaseClose();							// 移動して終了
				IcfModule.LaunchHTML(launchmode);		// IEを起動する
				OnApliClose(args);
				return;
			}
			this.Invalidate(); // 再描画
		}

		/// <summary>
		/// Runs on ApplyThread. It shows the wait dialog and applies every row, then raises ByeBye
		/// so ThreadStatusEventFunc sets F_END and asks for a repaint. Last it closes the dialog
		/// and scrolls to the first NG row.
		/// </summary>
		private void ApplyProcess(){
			NordaLio.MusicServer.Appli.MCIcfSetting.AnimateDlg.SettingCD SettCD = new NordaLio.MusicServer.Appli.MCIcfSetting.AnimateDlg.SettingCD(MnResource.GetString("MusicLib_ExeDlgMsg"), "");
			SettCD.ShowAnimetionDlg();

			SettingPort();						// プルダウンメニューからポートを設定する

			if(ThreadStatusEvent != null){
				//--- ポート設定終了を親に通知
				ThreadStatusEventArgs e = new ThreadStatusEventArgs();
				e.status = ThreadStatus.ByeBye;
				ThreadStatusEvent(this, e);
			}
			SettCD.CloseAnimetionDlg();								// 起動待ち消す
			SearchNGPort();
		}

		/// <summary>
		/// スクロールバーに変更があったときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			// Mirrors the bar's top line so DrawEditMenu places the drop-downs for the same rows
			// DrawScrollView draws.
			ScrollTopLine = e.TopLine;
			this.Invalidate();
		}

		/// <summary>
		/// プルダウンメニューが変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect0(object sender, MnEditDropDown.MenuSelectEventArgs e)
		{
			// Focuses the form, then the drop-down at e.PortNum, and repaints.
			this.Focus();

			this.PortSel[e.PortNum].Focus();

			this.Invalidate();
		}
		/// <summary>
		/// プルダウンメニューの1番目が変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect1(object sender, MnEditDropDown.MenuSelectEventArgs e)
		{
		}
		/// <summary>
		/// プルダウンメニューの2番目が変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect2(object sender, MnEditDropDown.MenuSelectEventArgs e)
		{
		}
		/// <summary>
		/// プルダウンメニューの3番目が変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect3(object sender, MnEditDropDown.MenuSelectEventArgs e)
		{
		}
		/// <summary>
		/// プルダウンメニューの4番目が変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect4(object sender, MnEditDropDown.MenuSelectEventArgs e)
		{
		}
		/// <summary>
		/// プルダウンメニューの 5番目が変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect5(object sender, MnEditDropDown.MenuSelectEventArgs e)
		{
		}
		/// <summary>
		/// プルダウンメニューの6番目が変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect6(object sender, MnEditDropDown.MenuSelectEventArgs e)
		{
		}
		/// <summary>
		/// プルダウンメニューの7番目が変更されたときの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">EventArgs</param>
		private void MenuBtn_MenuSelect7(object sender, MnEditDropDown.MenuSelectEventArgs e){
		}
		/// <summary>
		/// スレッド状態イベント
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="args">EventArgs</param>
		private void ThreadStatusEventFunc(object sender,ThreadStatusEventArgs args){
			// Runs on the worker thread that raised the event; the buttons are re-enabled later,
			// in DrawBase.
			F_END = true;
			this.Invalidate();
		}

		#region == イベント　==
		/// <summary>
		/// 終了通信イベント
		/// </summary>
		/// <param name="e">イベント</param>
		private void OnApliClose(ApliCloseEventArgs e)
		{
			// Does nothing when no one has subscribed.
			if(ApliClose != null){
				ApliClose(this, e);
			}
		}
		#endregion
		private void MessageDialog_ApliClose(object sender,EventArgs e){
			// Closing and resetting the field lets a later error open a new dialog.
			if(this.MessageDialog != null){
				this.MessageDialog.Close();
				this.MessageDialog = null;
			}
		}

		//--- PROPERTY ---
		public int		LaunchMode
		{
			get
			{
				// Reads back 0 for anything outside 1 to 2; the stored values 1 and 2 are returned
				// unchanged.
				if(launchmode < 1 || launchmode > 2){
					return 0;
				}
				else{
					return launchmode;
				}			
			}
			set
			{
				// Values outside 0 to 2 are ignored: setting 5 keeps the previous mode, while
				// setting 2 stores 2.
				if(value >= 0 && value < 3){
					launchmode = value;
				}
			}
		}
	}
}
