/*
 * Shows a fixed-size, borderless window that lists nine applications with a firewall status image
 * for each, and lets the user apply firewall changes to all of them on a background thread. The
 * constructor restores the window position from the registry and initialises the firewall module.
 * On success it fills ScrollData from the module, loads the images, builds the scroll bar and
 * buttons, and scrolls to the first row that is not set. The Setting button starts ApplyThread
 * running ALLAppliIcfOff, which marshals ApplyEnd back to the UI thread; ApplyEnd raises
 * ThreadStatusEvent, and the next DrawBase re-enables the buttons. Close and Cancel hide the
 * window, save its position, warn if any row is still unset, join the apply thread, release the
 * module and may then launch a guide program.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Icf2;
using System.Threading;
using System.Resources;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.Screen
{
	/// <summary>
	/// ファイアウォール設定画面
	/// </summary>
	public class BaseScreen : System.Windows.Forms.Form
	{
		#region 定数
		/// <summary>
		/// Fixed client size; OnResize forces it back, and ReadScreenPos uses it to check the saved
		/// bounds.
		/// </summary>
		private const int SCREEN_WIDTH			= 600;
		private const int SCREEN_HEIGHT			= 300;
		/// <summary>
		/// Lets a saved right edge lie up to 5 pixels beyond the working-area width and still be
		/// accepted.
		/// </summary>
		private const int SCREEN_WIDTH_MARGIN	= 5;
		/// <summary>
		/// Used by ReadScreenPos as both the fallback left and the fallback top coordinate (50,
		/// 50).
		/// </summary>
		private const int SCL_HEIGHT			= 50;	//起動画面->タスクバー開始位置
		private const int SCL_WIDTH				= 11;

		/// <summary>
		/// Line height given to the scroll bar, and also the height of the up and down button
		/// images cut from the scroll image.
		/// </summary>
		private const int SCL_LINEHEIGHT		= 40;

		/// <summary>
		/// Subkey under HKEY_LOCAL_MACHINE whose InstallPath value RunFirewallSettingDlg reads to
		/// locate the guide program.
		/// </summary>
		private static string RegKeyNameServer	= "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
		private static string INSTALLName		= "InstallPath";
		/// <summary>
		/// Appended directly to the InstallPath value with no separator added, so that value must
		/// end with a path separator for the resulting path to point inside the install folder.
		/// </summary>
		private static string GUIDE_FILE_NAME	= "MCFirewallSettingGuide.exe";
		#endregion

		/// <summary>
		/// Within this class only ByeBye is raised, by ApplyEnd once the apply thread finishes.
		/// </summary>
		public enum ThreadStatus
		{
			Alive,
			ByeBye
		}

		/// <summary>
		/// One row of the list: display name, executable path and status. Status is 1 when the OK
		/// image should be drawn; any other value draws the NG image. ScrollData elements are
		/// changed in place through the array index, because copying this struct into a local would
		/// discard the setter's change.
		/// </summary>
		private struct Data
		{
			// application name
			private string ApplicationName ;
			private string ApplicationPath ;
			// icf ON_OFF status
			// 0=off 1=on -1=nothing
			private int Status ;

			public void SetApplicationName(string name)
			{
				this.ApplicationName = name ;
			}
			public void SetApplicationPath(string path)
			{
				this.ApplicationPath = path ;
			}
			public void SetStatus(int status)
			{
				this.Status = status ;
			}

			public string GetApplicationName()
			{
				return(this.ApplicationName ) ;
			}
			public string GetApplicationPath()
			{
				return(this.ApplicationPath ) ;
			}
			public int GetStatus()
			{
				return(this.Status );
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public class ThreadStatusEventArgs : EventArgs
		{
			/// <summary>
			/// Set to ByeBye by ApplyEnd before the event is raised.
			/// </summary>
			public ThreadStatus status;
		}
		// Thread End Handler
		public delegate void ThreadStatusEventHandler(object sender, BaseScreen.ThreadStatusEventArgs args);
		/// <summary>
		/// Subscribed to ThreadStatusEventFunc in the constructor and raised on the UI thread by
		/// ApplyEnd.
		/// </summary>
		public event ThreadStatusEventHandler ThreadStatusEvent;

		/// <summary>
		/// Holds the most recent apply thread. BaseClose and BaseCancel join it before releasing
		/// IcfModule, and Dispose aborts it if it is still alive.
		/// </summary>
		private Thread ApplyThread = null;

		/// <summary>
		/// 部品管理クラスインスタンス
		/// </summary>
		private	Image							BaseGroundImage	= null;
		private Image							TitleOnImage	= null;
		private Image							TitleOffImage	= null;
		private Image							OKStatusImage	= null;
		private Image							NGStatusImage	= null;
		private Image							NameAreaImage	= null;
		/// <summary>
		/// Set when Alt+F4 arrives while CloseBtn is disabled; WndProc then discards the next
		/// message and clears the flag.
		/// </summary>
		private bool							F_APPLY_ALT		= false;
		/// <summary>
		/// Modifier state tracked from the buttons' key events. ShiftKeyF decides which button gets
		/// focus when the scroll bar receives it.
		/// </summary>
		private bool							AltKeyF			= false;
		private bool							ShiftKeyF		= false;
		/// <summary>
		/// Set by ThreadStatusEventFunc when an apply run ends and cleared by DrawBase after it
		/// re-enables the buttons.
		/// </summary>
		private bool							F_END			= false;

		private ResourceManager					LocRM ;
		private	NordaLio.MusicServer.Appli.MCIcfSetting2.Common.MnPartsManager
												PartsMan	= null;
		private enum WINACTIVE
		{
			ACTIVE	= 0,
			DEACTIVE
		}
		/// <summary>
		/// WinActiveBefore keeps the state from the previous paint, so DrawBase can spot a change
		/// from inactive to active and move focus back to the cancel button.
		/// </summary>
		private WINACTIVE						WinActive	= WINACTIVE.ACTIVE;
		private WINACTIVE						WinActiveBefore	= WINACTIVE.ACTIVE;
		/// <summary>
		/// Set only for the left button; OnMouseMove drags the window while it is true.
		/// </summary>
		private	bool							MouseIsDown	= false;		// mouse down dlag
		private	System.Drawing.Point			MouseDownPoint;				// mouse down point

		/// <summary>
		/// 部品定義
		/// </summary>
		private MnButton						SettingBtn;
		private MnButton						CloseBtn;
		/// <summary>
		/// Two cancel buttons share one position: DrawBase shows the active one while the window is
		/// active and the other while it is inactive.
		/// </summary>
		private MnButton						CancelActiveBtn;
		private MnButton						CancelNonActiveBtn;
		/// <summary>
		/// Localised button names; Btn_MnButtonClickEvent compares the sender's Name against them
		/// to decide what a click means.
		/// </summary>
		private string							SettingBtnName;
		private string							CloseBtnName;
		private string							CancelActiveBtnName;
		private ICFModule2						IcfModule		= new ICFModule2();

		/// <summary>
		/// At most one message dialog at a time: each opener checks for null first, and
		/// MessageDialog_ApliClose resets it to null.
		/// </summary>
		private Message							MessageDialog	= null;
		private MnVScrollBar					IcfScrollBar;
		/// <summary>
		/// 1-based index of the top visible row, kept in step with the scroll bar so the Page Up
		/// and Page Down keys can move it.
		/// </summary>
		private int								ScrollTopLine;

		/// <summary>
		/// Nine rows, where row index equals scroll line minus 1; every loop in this class runs
		/// over these nine.
		/// </summary>
		private	Data[]							ScrollData = new Data[9];

		/// <summary>
		/// Stays -1 until the module is initialised; it is passed to LaunchHTML, and a value of 0
		/// or 2 makes RunFirewallSettingDlg start the guide.
		/// </summary>
		private	int								launchmode = -1;

		// Apli Close Handler
		public delegate void ApliCloseEventHandler(Object sender, ApliCloseEventArgs e);
		/// <summary>
		/// Raised after BaseClose or BaseCancel has run; the ReceiveScreen of the args it carries
		/// is null.
		/// </summary>
		public event	ApliCloseEventHandler	ApliClose;

		public class ApliCloseEventArgs : EventArgs 
		{
			private object receiveScreen;

			public ApliCloseEventArgs(object screen)
			{
				this.ReceiveScreen = screen;
			}

			public object ReceiveScreen
			{
				get
				{
					return this.receiveScreen;
				}
				set
				{
					this.receiveScreen = value;
				}
			}
		}

		/// <summary>
		/// fomrコンストラクタ
		/// </summary>
		public BaseScreen()
		{
			// Sets the fixed size and the borderless style before any drawing-related setup.
			InitializeComponent();


			// Must exist before any GetString call below; every caption, image name and message in
			// this class comes from it.
			LocRM  = new ResourceManager("MCIcfSetting2.Resource.Strings", typeof(BaseScreen).Assembly);

			// 現在のフォーカスを表示するようにする
			this.Activated	+= new EventHandler(Form_Actived);
			this.Deactivate	+= new EventHandler(Form_DeActived);
			this.ThreadStatusEvent += new ThreadStatusEventHandler(ThreadStatusEventFunc);

			// ダブルバッファリングを有効に
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// タイトルパネルセットアップ
			this.Text			= LocRM.GetString("BaseName");
			// 表示位置の補正
			ReadScreenPos();

			//ICF Initialize
			// 初期化に失敗したら起動を継続しない
			if(IcfModule != null && IcfModule.Init() == true){
				// Order matters: SetScrollData fills the rows, InitBaseData creates PartsMan that
				// MakeButton reads, and MakeScrollBar creates the scroll bar that SearchNGAppli
				// moves.
				launchmode = IcfModule.ReadRegLaunchStatus(true);
				SetScrollData();	// スクロールバーのデータ作成

				InitBaseData();
				MakeScrollBar();	// ファイアウォールに設定・未設定のあるアプリケーション一覧
				MakeButton();
				//ボタンDown切替え部
				SearchNGAppli();
			} else {
				// When the module fails to initialise, no rows, images or buttons are built; a
				// two-line error message is shown modally and blocks here until it closes.
				if(MessageDialog == null)
				{
					string[] dlgMsgSet = new string[10];
					dlgMsgSet[0] = LocRM.GetString("Error3_1");
					dlgMsgSet[1] = LocRM.GetString("Error3_2");
					MessageDialog = new Message(dlgMsgSet, LocRM);
					MessageDialog.ApliClose += new Message.MessageDlgCloseEventHandler(this.MessageDialog_ApliClose);
					MessageDialog.TopMost = true;

					// ここで入力待ちとなる
					MessageDialog.ShowDialog(this);
				}
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Stops a still-running apply thread before the module it calls is finished. IcfModule
			// is already null after BaseClose or BaseCancel, so Finish is not repeated then.
			if(ApplyThread != null)
			{
				if(ApplyThread.IsAlive == true)
				{
					ApplyThread.Abort();
				}
			}
			if(IcfModule != null)
			{
				IcfModule.Finish();
			}
			
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code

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
			this.ClientSize = new System.Drawing.Size(BaseScreen.SCREEN_WIDTH, BaseScreen.SCREEN_HEIGHT);
			this.ControlBox = false;
			this.Font = new System.Drawing.Font("Arial", (System.Single)(14), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(BaseScreen.SCREEN_WIDTH, BaseScreen.SCREEN_HEIGHT);
			this.MinimizeBox = false;
			this.Name = "BaseScreen";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ICF Settings";
			this.ResumeLayout(false);

		}
		#endregion

		#region 初期化
		/// <summary>
		/// 表示データの準備
		/// </summary>
		private void InitBaseData()
		{
			string xmlname;
			Stream xmlst;

			try
			{
				// The localised XML name both describes the button layout for MnPartsManager and
				// acts elsewhere as the language selector for locale-specific offsets.
				xmlname	= LocRM.GetString("ButtonXML");
				xmlst	= MnResource.GetXml(xmlname);
				PartsMan = new MnPartsManager( this, xmlst);
				// The stream is closed only after MnPartsManager has been built from it. If
				// anything here throws, only a trace line is written and PartsMan stays null.
				xmlst.Close();
			} catch {
				Trace.WriteLine("XML FILE OPEN ERROR");
			}
			// UIの設定
			BaseGroundImage = MnResource.GetPicture("Base_Icfpng");
			// Each image is clipped to its own full bounds, from (0, 0) to its width and height.
			BaseGroundImage	= MnPaintLib.CreateClipImage(BaseGroundImage, 0, 0, BaseGroundImage.Width, BaseGroundImage.Height);

			string bname			= LocRM.GetString("TitleOnpng");
			TitleOnImage			= MnResource.GetPicture(bname);
			TitleOnImage			= MnPaintLib.CreateClipImage(TitleOnImage, 0, 0, TitleOnImage.Width, TitleOnImage.Height);
			bname					= LocRM.GetString("TitleOffpng");
			TitleOffImage			= MnResource.GetPicture(bname);
			TitleOffImage			= MnPaintLib.CreateClipImage(TitleOffImage, 0, 0, TitleOffImage.Width, TitleOffImage.Height);

			// Each language takes a different 98x22 pair from the parts image: French uses y 88
			// and 110, German y 44 and 66, and any other language y 0 and 22.
			string str = LocRM.GetString("ButtonXML");
			if(str == "Basefr.xml")
			{
				OKStatusImage			= MnResource.GetPicture("Partspng");
				OKStatusImage			= MnPaintLib.CreateClipImage(OKStatusImage, 0, 88, 98, 22);
				NGStatusImage			= MnResource.GetPicture("Partspng");
				NGStatusImage			= MnPaintLib.CreateClipImage(NGStatusImage, 0, 110, 98, 22);
			} else if(str == "Basede.xml") {
				OKStatusImage			= MnResource.GetPicture("Partspng");
				OKStatusImage			= MnPaintLib.CreateClipImage(OKStatusImage, 0, 44, 98, 22);
				NGStatusImage			= MnResource.GetPicture("Partspng");
				NGStatusImage			= MnPaintLib.CreateClipImage(NGStatusImage, 0, 66, 98, 22);
			} else {
				OKStatusImage			= MnResource.GetPicture("Partspng");
				OKStatusImage			= MnPaintLib.CreateClipImage(OKStatusImage, 0, 0, 98, 22);
				NGStatusImage			= MnResource.GetPicture("Partspng");
				NGStatusImage			= MnPaintLib.CreateClipImage(NGStatusImage, 0, 22, 98, 22);
			}

			// Background strip drawn behind each application name in DrawScrollView.
			NameAreaImage			= MnResource.GetPicture("Partsbmp");
			NameAreaImage			= MnPaintLib.CreateClipImage(NameAreaImage, 0, 173, 249, 22);
		}

		//
		// スクロールバー共通設定
		private void MakeScrollBar()
		{
			Point pos;
			Image  MnVSclImage;

			IcfScrollBar = new MnVScrollBar();
			IcfScrollBar.Top			= 0;
			IcfScrollBar.TabStop		= true;
			// Fixed geometry to the right of the list rows drawn by DrawScrollView.
			IcfScrollBar.Size			= new Size(12, 121);
			pos							= new Point(570, 128);

			// スクロールバー設定
			// コンポーネント配置
			IcfScrollBar.Location		= pos;
			// バーの色の読込
			MnVSclImage					= MnResource.GetPicture("scrollpng");
			// 上ボタン
			IcfScrollBar.TopBtnSet		= MnPaintLib.CreateClipImage(MnVSclImage, 0, 0, 12, SCL_LINEHEIGHT);
			// 下ボタン
			IcfScrollBar.BottomBtnSet	= MnPaintLib.CreateClipImage(MnVSclImage, 12, 0, 12, SCL_LINEHEIGHT);
			// スクロールバー
			IcfScrollBar.SclBarImage	= MnPaintLib.CreateClipImage(MnVSclImage, 28, 0, 14, 8);
			// スクロールボックス
			IcfScrollBar.SclBoxImage	= MnPaintLib.CreateClipImage(MnVSclImage, 44, 0, 14, 8);
			IcfScrollBar.LineHeight		= SCL_LINEHEIGHT;
			// Matches the nine entries in ScrollData.
			IcfScrollBar.Max			= 9;
			// 最上部表示項目設定
			IcfScrollBar.MoveDispLine(1);
			ScrollTopLine = 1;
			// スクロールバーにハンドラを設定
			IcfScrollBar.GotFocus		+= new EventHandler(IcfScrollBar_GotFocus);
			IcfScrollBar.ScrollChange	+= new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);
			// コントローラ追加
			this.Controls.Add(IcfScrollBar);
		}

		//
		// ボタン共通設定
		//
		private void MakeButton()
		{
			string str;
			// Horizontal caption offset per language. For the Setting button it is -12 for German
			// and 0 otherwise, so a German caption is drawn at x = 24 - 12 = 12.
			int cord = 0;
			// YesNoボタン
			str							= LocRM.GetString("ButtonXML");
			if(str == "Basefr.xml"){
				cord = 0;
			}else if(str == "Basede.xml"){
				cord = -12;
			}

			SettingBtnName							= LocRM.GetString("Button1");
			// The button object comes from the layout XML, looked up by its localised name.
			this.SettingBtn				= (MnButton)PartsMan.GetPartsObj(SettingBtnName);
			this.SettingBtn.FontNormalColor			= ColDef.PANEL_STRING_BLACK;
			this.SettingBtn.ButtonName				= this.SettingBtnName;
			this.SettingBtn.FontNormalPoint			= new Point(24+cord, 3);
			// The caption stays at one position in every button state.
			this.SettingBtn.FontDisablePoint		= SettingBtn.FontNormalPoint;
			this.SettingBtn.FontPushPoint			= SettingBtn.FontNormalPoint;
			this.SettingBtn.FontHoverPoint			= SettingBtn.FontNormalPoint;
			this.SettingBtn.FontHighPoint			= SettingBtn.FontNormalPoint;
			SettingBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			SettingBtn.OrgUpKeyEvent += new MnButton.UpKeyEventHandler(OnKeyUp);

			// 閉じるボタン
			if(str == "Basede.xml"){
				// For the Close button the offset is -8 for German, -2 for French and 0 otherwise;
				// for German the caption is at x = 16.
				cord = -8;
			}else if(str == "Basefr.xml"){
				cord = -2;
			}else{
				cord = 0;
			}

			CloseBtnName							= LocRM.GetString("Button2");
			this.CloseBtn				= (MnButton)PartsMan.GetPartsObj(CloseBtnName);
			this.CloseBtn.FontNormalColor			= ColDef.PANEL_STRING_BLACK;
			this.CloseBtn.ButtonName				= this.CloseBtnName;
			this.CloseBtn.FontNormalPoint			= new Point(24+cord, 3);
			// The push and disable positions are taken from SettingBtn's normal point, not from
			// CloseBtn's own.
			this.CloseBtn.FontPushPoint				= SettingBtn.FontNormalPoint;
			this.CloseBtn.FontDisablePoint			= SettingBtn.FontNormalPoint;
			this.CloseBtn.FontHoverPoint			= this.CloseBtn.FontNormalPoint;
			this.CloseBtn.FontHighPoint				= this.CloseBtn.FontNormalPoint;
			CloseBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			CloseBtn.OrgUpKeyEvent += new MnButton.UpKeyEventHandler(OnKeyUp);

			// キャンセルボタン
			CancelActiveBtnName								= LocRM.GetString("Button3");
			this.CancelActiveBtn				= (MnButton)PartsMan.GetPartsObj(CancelActiveBtnName);
			// Unlike the other buttons, this one is looked up by a fixed, unlocalised name.
			this.CancelNonActiveBtn				= (MnButton)PartsMan.GetPartsObj("CancelNonActive");

			// キーボード操作用
			CancelActiveBtn.OrgOnKeyEvent	+= new MnButton.OnKeyEventHandler(OnKeyDown);
			CancelActiveBtn.OrgUpKeyEvent	+= new MnButton.UpKeyEventHandler(OnKeyUp);

			CancelNonActiveBtn.OrgOnKeyEvent	+= new MnButton.OnKeyEventHandler(OnKeyDown);
			CancelNonActiveBtn.OrgUpKeyEvent	+= new MnButton.UpKeyEventHandler(OnKeyUp);
			// マウスボタンクリックによる処理登録
			CancelNonActiveBtn.Enabled			= false;
			CancelNonActiveBtn.ButtonStatus	= MnButton.BtnStatus.Disable;
			// One handler for every button click; it tells buttons apart by Name.
			PartsMan.MnButtonClick	+= new EventHandler(this.Btn_MnButtonClickEvent);
		}
		#endregion

		#region 描画関連
		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="g"></param>
		private void DrawBase(Graphics g)
		{
			string str;
			Point pos = new Point(0, 0);

			// クリップボードを背景描画で初期化
			g.DrawImage(BaseGroundImage ,pos );

			// タイトル部
			switch(WinActive)
			{
				case WINACTIVE.ACTIVE:
					g.DrawImage(TitleOnImage, pos);
					break;
				case WINACTIVE.DEACTIVE:
					g.DrawImage(TitleOffImage, pos);
					break;
			}

			// 画面切換え時にキャンセルボタンをどっちにするか?
			if(WinActive == WINACTIVE.ACTIVE)
			{
				if(this.CloseBtn.Enabled == true)
				{
					this.CancelActiveBtn.Enabled = true;
				}
				this.CancelActiveBtn.Show();
				this.CancelNonActiveBtn.Enabled = false;
				this.CancelNonActiveBtn.Hide();
				// Moves focus back to the cancel button only on the first paint after the window
				// becomes active again.
				if(WinActiveBefore == WINACTIVE.DEACTIVE)
				{
					CancelActiveBtn.Focus();
				}
			} else {
				this.CancelActiveBtn.Enabled = false;
				this.CancelActiveBtn.Hide();
				this.CancelNonActiveBtn.Enabled = true;
				this.CancelNonActiveBtn.Show();
			}

			//スクロールバー枠
			DrawScrollView(g);

			// French shifts the description text 8 pixels left, so it starts at x = 48 instead of
			// 56.
			int iWidth = 0;
			str = LocRM.GetString("ButtonXML");
			if(str == "Basefr.xml")
			{
				iWidth = -8;
			}

			//アプリケーションの設定説明部
			str = LocRM.GetString("STR1");
			g.DrawString(str ,
				this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				56 + iWidth,
				40 );
			str = LocRM.GetString("STR2");
			g.DrawString(str ,
				this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				56 + iWidth,
				64 );
			//アプリケーション名//許可・ブロック設定
			str = LocRM.GetString("TABTITLE1");
			g.DrawString(str ,
				this.Font,
				new SolidBrush(ColDef.PANEL_STRING_WHITE),
				18,
				102 );
			str = LocRM.GetString("TABTITLE3");
			g.DrawString(str ,
				this.Font,
				new SolidBrush(ColDef.PANEL_STRING_WHITE),
				459,												// 245 + 216 + 2
				102 );

			// Recorded after the focus check above, so that check compares against the state from
			// the previous paint.
			WinActiveBefore = WinActive;

			//設定処理終了後ボタン活性
			if(F_END)
			{
				F_END					= false;
				SettingBtn.Enabled		= true;
				SettingBtn.ButtonStatus = MnButton.BtnStatus.Normal;

				CloseBtn.Enabled		= true;
				CloseBtn.ButtonStatus	= MnButton.BtnStatus.Normal;
				CancelActiveBtn.Enabled			= true;
				CancelActiveBtn.ButtonStatus	= MnButton.BtnStatus.Normal;
			}
		}

		/// <summary>
		/// スクロールビュー
		/// </summary>
		/// <param name="g"></param>
		private void DrawScrollView(Graphics g)
		{
			int	top;

			// Three rows are drawn, 38 pixels apart: name boxes at y 138, 176 and 214 and status
			// images at y 139, 177 and 215.
			Point		ApliNamePoint	= new Point(28, 138);
			Point		StatusPoint		= new Point(460, 139);
			top	= IcfScrollBar.TopLine;

			int index = IcfScrollBar.Bottom ;

			// iCheck	
			if(top < 1){
				IcfScrollBar.MoveDispLine(1);
				top = 1;
			}

			// 枠部描画
			if(top <= 9)
			{
				// アプリケーション名表示
				g.DrawImage(NameAreaImage, ApliNamePoint);
				string name = ScrollData[top-1].GetApplicationName();
				g.DrawString(name ,
					this.Font,
					new SolidBrush(ColDef.PANEL_STRING_BLACK),
					33,
					141);
				// アプリケーションのファイアウォール設定状況
				if(ScrollData[top-1].GetStatus() == 1){
					g.DrawImage(OKStatusImage, StatusPoint);
				}else{
					g.DrawImage(NGStatusImage, StatusPoint);
				}
			}

			// iCheck	
			if(top + 1 <= 9)
			{
				ApliNamePoint.Offset(0, 38);
				g.DrawImage(NameAreaImage, ApliNamePoint);
				g.DrawString(ScrollData[top].GetApplicationName() ,
					this.Font,
					new SolidBrush(ColDef.PANEL_STRING_BLACK),
					33,
					179);
				StatusPoint.Offset(0, 38);
				if(ScrollData[top].GetStatus() == 1){
					g.DrawImage(OKStatusImage, StatusPoint);
				}else{
					g.DrawImage(NGStatusImage, StatusPoint);
				}
			}

			// iCheck	
			if(top + 2 <= 9)
			{
				ApliNamePoint.Offset(0, 38);
				g.DrawImage(NameAreaImage, ApliNamePoint);
				g.DrawString(ScrollData[top+1].GetApplicationName() ,
					this.Font,
					new SolidBrush(ColDef.PANEL_STRING_BLACK),
					33,
					217);
				StatusPoint.Offset(0, 38);
				if(ScrollData[top+1].GetStatus() == 1){
					g.DrawImage(OKStatusImage, StatusPoint);
				}else{
					g.DrawImage(NGStatusImage, StatusPoint);
				}
			}
		}
		#endregion

		#region ICF制御

		/// <summary>
		/// iCheckApli状態設定
		/// </summary>
		private void SetScrollData()
		{
			int		i = 0 ;
			int		flag = -1;
			int		icfflag = -1;
			// When the firewall check returns 0, every row gets status 1 without querying each
			// application.
			flag = IcfModule.CheckWindowsFirewallIsOn();
			for(;i<9;i++)
			{
				string spSubName  = IcfModule.GetAppliName(i);
				ScrollData[i].SetApplicationName(spSubName);
				spSubName = IcfModule.GetAppliPath(i);
				ScrollData[i].SetApplicationPath(spSubName);
				if(flag == 0){
					icfflag = 0;
				} else {
					// A per-application result of 0 gives status 1; any other result gives status
					// 0.
					icfflag  = IcfModule.CheckAppICFEnabled(ScrollData[i].GetApplicationPath());
				}
				if(icfflag == 0){
				ScrollData[i].SetStatus(1);
				} else {
				ScrollData[i].SetStatus(0);
				}
			}
		}
		/// <summary>
		/// 閉じる
		/// </summary>
		private void BaseClose()
		{
			// The window is hidden before the warning dialog and the guide appear.
			this.Visible = false ;

			WriteScreenPos();

			string str;
			str = LocRM.GetString("ButtonXML");

			// Warns only when at least one row still has status 0 and no other message is open;
			// the dialog is modal, so the steps below wait for it.
			if(CheckSetting() == false && MessageDialog == null)
			{
				// アプリケーションごとに設定を変更しますか?
				string[] dlgMsgSet = new string[10];
				dlgMsgSet[0] = LocRM.GetString("Error1_1");
				dlgMsgSet[1] = LocRM.GetString("Error1_2");
				dlgMsgSet[2] = LocRM.GetString("Error1_3");
				dlgMsgSet[3] = LocRM.GetString("Error1_4");
				MessageDialog = new Message(dlgMsgSet, LocRM);
				MessageDialog.ApliClose += new Message.MessageDlgCloseEventHandler(this.MessageDialog_ApliClose);
				MessageDialog.TopMost = true;

				// ここで入力待ちとなる
				MessageDialog.ShowDialog(this);
			}

			// the apply thread ends before the module it calls is released
			if(ApplyThread != null)
			{
				// Waits for the apply thread because the module is finished and dropped right
				// after.
				ApplyThread.Join();
			}
			IcfModule.UIClose();
			IcfModule.Finish();
			// Dropping the reference makes the later Dispose skip calling Finish again.
			IcfModule = null;

			RunFirewallSettingDlg();
		}

		/// <summary>
		/// キャンセル
		/// </summary>
		private void BaseCancel()
		{
			// Same sequence as BaseClose: hide, save the position, warn if any row is unset, join,
			// release the module, run the guide.
			this.Visible = false ;

			WriteScreenPos();

			string str = LocRM.GetString("ButtonXML");
			if(CheckSetting() == false && MessageDialog == null)
			{
				// アプリケーションごとに設定を変更しますか?
				if(str == "Basefr.xml" || str == "Basede.xml")
				{
					string[] dlgMsgSet = new string[10];
					dlgMsgSet[0] = LocRM.GetString("Error1_1");
					dlgMsgSet[1] = LocRM.GetString("Error1_2");
					dlgMsgSet[2] = LocRM.GetString("Error1_3");
					dlgMsgSet[3] = LocRM.GetString("Error1_4");
					MessageDialog = new Message(dlgMsgSet, LocRM);
					MessageDialog.ApliClose += new Message.MessageDlgCloseEventHandler(this.MessageDialog_ApliClose);
					MessageDialog.TopMost = true;

					// ここで入力待ちとなる
					MessageDialog.ShowDialog(this);
				} else {
					string[] dlgMsgSet = new string[10];
					dlgMsgSet[0] = LocRM.GetString("Error1_1");
					dlgMsgSet[1] = LocRM.GetString("Error1_2");
					dlgMsgSet[2] = LocRM.GetString("Error1_3");
					dlgMsgSet[3] = LocRM.GetString("Error1_4");
					MessageDialog = new Message(dlgMsgSet, LocRM);
					MessageDialog.ApliClose += new Message.MessageDlgCloseEventHandler(this.MessageDialog_ApliClose);
					MessageDialog.TopMost = true;

					// ここで入力待ちとなる
					MessageDialog.ShowDialog(this);
				}
			}

			// the apply thread ends before the module it calls is released
			if(ApplyThread != null)
			{
				ApplyThread.Join();
			}
			IcfModule.UIClose();
			IcfModule.Finish();
			IcfModule = null;

			RunFirewallSettingDlg();
		}

		/// <summary>
		/// Runs on ApplyThread. For each row it asks the module whether the application is
		/// authorised; 2 means authorise first and then set, 1 means set directly, and any other
		/// value marks the row as failed. Status 1 is written only when SetAppliFirewallOff returns
		/// 0.
		/// </summary>
		private	bool ALLAppliIcfOff()
		{
			int		i ;
			bool	SettingFlag;

			SettingFlag = true;
			
			// Returns false without touching any rows when the module has already been released.
			if(null == IcfModule)
			{
				return false;
			}

			//全てのアプリケーションのファイアウォール設定を「オフ」にます
			for(i=0; i < 9; i ++)
			{
				int		appliret = -1;
				int		retcode1	= -1;
				int		retcode2	= -1;

				// 対象アプリケーションのファイアウォールの状態を取得 
				appliret = IcfModule.CheckAppIsAuthorized(ScrollData[i].GetApplicationName());
				if(appliret == 2)
				{
					// ブロックされている
					retcode1 = IcfModule.SetAppliFirewallAuthorize(ScrollData[i].GetApplicationPath(), ScrollData[i].GetApplicationName());
					// Only an authorise result of 1 goes on to the second call; any other result
					// marks the row as failed.
					if(retcode1 == 1 || retcode1 == 1)
					{
						retcode2 = IcfModule.SetAppliFirewallOff(ScrollData[i].GetApplicationPath(), ScrollData[i].GetApplicationName());
						if(retcode2 != 0)
						{
							ScrollData[i].SetStatus(0);
							SettingFlag = false;
						} else {
							ScrollData[i].SetStatus(1);
						}
					} else {
						ScrollData[i].SetStatus(0);
						SettingFlag = false;
					}
	
				} else if(appliret == 1)
				{
					// ブロックされていない
					retcode2 = IcfModule.SetAppliFirewallOff(ScrollData[i].GetApplicationPath(), ScrollData[i].GetApplicationName());
					if(retcode2 != 0)
					{
						ScrollData[i].SetStatus(0);
						SettingFlag = false;
					} else {
						ScrollData[i].SetStatus(1);
					}
				} else {
					// ファイアウォールが有効ではない
					ScrollData[i].SetStatus(0);
					SettingFlag = false;
				}
			}
			// True only if all nine rows ended with status 1.
			return SettingFlag;
		}

		private bool CheckSetting()
		{
			bool	retcode = false;
			int		i = 0;
			// Stops at the first row with status 0, so i reaches 9 only when there is none. If row
			// 4 is 0, then i = 4 and the result is false.
			for(; i < 9; i++) 
			{
				if(ScrollData[i].GetStatus() == 0)
				{
					break;
				}
			}
			if(i == 9)
			{
				retcode = true;	// 設定完了
			}
			return retcode;
		}
		private void SearchNGAppli()
		{
			for(int i = 0; i < 9; i++)
			{
				if(ScrollData[i].GetStatus() == 0)
				{
					if(i < 6)
					{
						IcfScrollBar.MoveDispLine(i + 1);
						IcfScrollBar.TopLine = i + 1;
					} else {
						IcfScrollBar.MoveDispLine(7);
						IcfScrollBar.TopLine = 7;
					}
					break;
				}
			}
		}
		#endregion

		#region ボタン動作設定
		/// <summary>
		/// ボタンが押されたとき
		/// </summary>
		private void CheckButtonStatus()
		{
			// Handles Enter by acting on whichever button has focus, with the same effects as a
			// mouse click in Btn_MnButtonClickEvent.
			ApliCloseEventArgs args = new ApliCloseEventArgs(this);
			args.ReceiveScreen		= null;

			// Disables all three buttons for the duration of the run and returns at once; ApplyEnd
			// and the next DrawBase re-enable them.
			if(SettingBtn.Focused) {

				// ファイアウォール設定変更:中
				SettingBtn.Enabled				= false;
				SettingBtn.ButtonStatus			= MnButton.BtnStatus.Disable;

				// ファイアウォール設定変更:中
				CloseBtn.Enabled				= false;
				CloseBtn.ButtonStatus			= MnButton.BtnStatus.Disable;
				CancelActiveBtn.Enabled			= false;
				CancelActiveBtn.ButtonStatus	= MnButton.BtnStatus.Disable;
				IcfModule.actapply = true;

				// スレッドの作成
				ApplyThread = new Thread(new ThreadStart(ApplyProcess));
				ApplyThread.Start();
				return;

			} else if(CloseBtn.Focused) {
				// LaunchHTML runs before the close sequence and before ApliClose is raised.
				IcfModule.LaunchHTML(launchmode);
				BaseClose();
				OnApliClose(args);
				return;
			} else if(CancelActiveBtn.Focused || CancelNonActiveBtn.Focused) {
				IcfModule.LaunchHTML(launchmode);
				BaseCancel();
				OnApliClose(args);
				return;
			}
		}

		private	void		RunFirewallSettingDlg()
		{
			string	installPath = null;
			string	guidePath = null;

			// ガイドを起動
			if( launchmode == 2 || launchmode == 0) // 開かなかったとき或いは呼ばなかったとき
			{
				RegistryKey		rk;
				try
				{
					// A missing key leaves rk null, and the resulting exception lands in this
					// catch, which shows the error message and gives up.
					rk	= Registry.LocalMachine.OpenSubKey(RegKeyNameServer);
					installPath	= (string)rk.GetValue(INSTALLName);
					rk.Close();
				}
				catch
				{
					if(MessageDialog == null)
					{
						string[] dlgSetMsg = new string[10];
						dlgSetMsg[0] = LocRM.GetString("Error3_1");
						dlgSetMsg[1] = LocRM.GetString("Error3_2");
						MessageDialog = new Message(dlgSetMsg, LocRM);

						MessageDialog.ShowDialog();
					}
					return;
				}
				// Shows the same error message and stops when the guide program is not present.
				if(File.Exists(installPath + GUIDE_FILE_NAME) == false)
				{
					if(MessageDialog == null)
					{
						string[] dlgSetMsg = new string[10];
						dlgSetMsg[0] = LocRM.GetString("Error3_1");
						dlgSetMsg[1] = LocRM.GetString("Error3_2");
						MessageDialog = new Message(dlgSetMsg, LocRM);

						MessageDialog.ShowDialog();
					}
					return;
				}
				

				guidePath	= installPath + GUIDE_FILE_NAME;
				bool	bret = false;
				try{
					Process		p = new Process();
					p.StartInfo.FileName = guidePath;
					// Start returning false is handled by the same error message as an exception.
					bret = p.Start();
				}
				catch
				{
					if(MessageDialog == null)
					{
						string[] dlgSetMsg = new string[10];
						dlgSetMsg[0] = LocRM.GetString("Error3_1");
						dlgSetMsg[1] = LocRM.GetString("Error3_2");
						MessageDialog = new Message(dlgSetMsg, LocRM);

						MessageDialog.ShowDialog();
					}
					return;
				}
				if(bret == false)
				{
					if(MessageDialog == null)
					{
						string[] dlgSetMsg = new string[10];
						dlgSetMsg[0] = LocRM.GetString("Error3_1");
						dlgSetMsg[1] = LocRM.GetString("Error3_2");
						MessageDialog = new Message(dlgSetMsg, LocRM);

						MessageDialog.ShowDialog();
					}
					return;
				}

			}

		}

		/// <summary>
		/// KeyDownイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyDown(object sender,MnButton.OrgKeyEventArgs e)
		{
			// Key code 13 is Enter and 16 is Shift. Enter triggers the focused button's action.
			if(e.ke.KeyValue == 13){
				CheckButtonStatus();
			} else if(e.ke.Alt){
				AltKeyF = true;
			} else if(e.ke.Shift || e.ke.KeyValue == 16){
				ShiftKeyF = true;
			}

			// Every key down is also checked for paging and Alt+F4, then passed to the form's own
			// key-down handling.
			ReceiveShortcutKey( e.ke );
			base.OnKeyDown(e.ke);
		}
		/// <summary>
		/// KeyUpイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyUp(object sender,MnButton.OrgKeyEventArgs e)
		{
			// Modifier flags are cleared on key up so that a later Shift or Alt state is not
			// stale.
			if(e.ke.Alt){
				AltKeyF = false;
			}
			if(e.ke.Shift || e.ke.KeyValue == 16){
				ShiftKeyF = false;
			}
			base.OnKeyUp(e.ke);
		}

		/// <summary>
		/// ショートカットキーでのイベント
		/// </summary>
		/// <param name="e"></param>
		private void ReceiveShortcutKey( KeyEventArgs e )
		{
			ApliCloseEventArgs args = new ApliCloseEventArgs(this);
			args.ReceiveScreen		= null;


			// カーソルキー方向処理 下
			if(e.KeyValue == 34) {
				ScrollTopLine++;
				IcfScrollBar.TopLine = ScrollTopLine;
			}

			// カーソルキー方向処理 上
			if(e.KeyValue == 33) {
				ScrollTopLine--;
				IcfScrollBar.TopLine = ScrollTopLine;
			}

			// F4キー
			if(e.KeyCode == Keys.F4 && AltKeyF == true)
			{
				// Alt+F4 acts as Cancel only while CloseBtn is enabled. During an apply run it
				// sets F_APPLY_ALT instead, so WndProc discards the next message.
				if(CloseBtn.Enabled == true)
				{
					IcfModule.LaunchHTML(launchmode);
					BaseCancel();
					OnApliClose(args);
					return;
				} else {
					F_APPLY_ALT = true;
				}
			}
		}

		/// <summary>
		/// WndProc
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc( ref System.Windows.Forms.Message m )
		{
			// Discards exactly one message with result zero and then clears the flag; every other
			// message goes to the base handler.
			if(F_APPLY_ALT == true)
			{
				m.Result		= IntPtr.Zero;
				F_APPLY_ALT		= false;
				return;
			}
			base.WndProc (ref m);
		}
		#endregion

		#region ドット・ペイント処理


		/// <summary>
		/// OnPaint
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// All drawing happens in DrawBase; the base call then raises the Paint event.
			Graphics g = pe.Graphics ;

			// ベース描画
			DrawBase( g ) ;

			base.OnPaint(pe);
		}

		/// <summary>
		/// OnResize
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// Any resize is undone by resetting the fixed size.
			this.Size = new Size(SCREEN_WIDTH, SCREEN_HEIGHT);
			base.OnResize(e);
		}

		/// <summary>
		/// OnMouseDown
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				MouseIsDown = true;
			}
			// サブフォームを表示するために必要
			MouseDownPoint = new System.Drawing.Point(e.X,e.Y);
			base.OnMouseDown(e);
		}

		/// <summary>
		/// OnMouseMove
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(MouseIsDown == true)
			{
				// Moves the window by the cursor's offset from the press point. Pressed at (100,
				// 10) and moved to (110, 15), the window shifts 10 right and 5 down, which keeps
				// the cursor over the same spot.
				this.Top += e.Y - MouseDownPoint.Y;
				this.Left += e.X - MouseDownPoint.X;
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// OnMouseUp
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			MouseIsDown = false;
			base.OnMouseUp(e);
		}

		/// <summary>
		///現在のフォーカスを表示するようにする
		/// </summary>
		private void Form_Actived(object sender, System.EventArgs e)
		{
			// Invalidating makes DrawBase swap the title image and the pair of cancel buttons.
			this.WinActive	= WINACTIVE.ACTIVE;
			this.Invalidate();
		}
		private void Form_DeActived(object sender, System.EventArgs e)
		{
			this.WinActive	= WINACTIVE.DEACTIVE;
			this.Invalidate();
		}

		/// <summary>
		///スクロールバー押下
		/// </summary>
		private void IcfScrollBar_GotFocus(object sender, System.EventArgs e)
		{
			// With Shift held, as in reverse tabbing, focus goes to CloseBtn; otherwise it goes to
			// the active cancel button.
			if(this.ShiftKeyF == true) {
				CloseBtn.Focus();
			} else {
				CancelActiveBtn.Focus();
			}
			this.Invalidate();
		}
				
		/// <summary>
		/// 項目ボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			ApliCloseEventArgs args = new ApliCloseEventArgs(this);
			args.ReceiveScreen		= null;

			// The event args are cast to MouseEventArgs, and only left clicks act.
			if(((System.Windows.Forms.MouseEventArgs)(e)).Button == System.Windows.Forms.MouseButtons.Left)
			{
				// Starts the apply run as on Enter, but does not return, so the window is
				// invalidated afterwards.
				if(((MnButton)sender).Name == this.SettingBtnName)
				{
					// ファイアウォール設定変更:中
					SettingBtn.Enabled				= false;
					SettingBtn.ButtonStatus			= MnButton.BtnStatus.Disable;

					// ファイアウォール設定変更:中
					CloseBtn.Enabled				= false;
					CloseBtn.ButtonStatus			= MnButton.BtnStatus.Disable;
					CancelActiveBtn.Enabled			= false;
					CancelActiveBtn.ButtonStatus	= MnButton.BtnStatus.Disable;
					IcfModule.actapply = true;

					// スレッドの作成
					ApplyThread = new Thread(new ThreadStart(ApplyProcess));
					ApplyThread.Start();
				}

				if(((MnButton)sender).Name == this.CancelActiveBtnName)
				{
					IcfModule.LaunchHTML(launchmode);
					BaseCancel();
					OnApliClose(args);
					return;
				}

				if(((MnButton)sender).Name == this.CloseBtnName)
				{
					IcfModule.LaunchHTML(launchmode);
					BaseClose();
					OnApliClose(args);
					return;
				}

				this.Invalidate();
			}
		}

		/// <summary>
		/// ファイアウォール設定処理メイン
		/// </summary>
		private void ApplyProcess()
		{
			// 各アプリケーションのファイアウォール設定を変更
			ALLAppliIcfOff();

			// BeginInvoke posts ApplyEnd to the UI thread without waiting, so the event handler
			// and scroll changes run where the controls live.
			this.BeginInvoke(new MethodInvoker(ApplyEnd));
		}

		/// <summary>
		/// Runs on the UI thread. ThreadStatusEventFunc sets F_END for the next paint, then the
		/// list scrolls to the first row that is still unset.
		/// </summary>
		private void ApplyEnd()
		{
			// スレッドに変更を通知
			if(ThreadStatusEvent != null)
			{
				ThreadStatusEventArgs args = new ThreadStatusEventArgs();
				args.status = ThreadStatus.ByeBye;
				ThreadStatusEvent(this, args);
			}

			//ボタンDown切替え部
			SearchNGAppli();
		}

		#endregion

		#region レジストリ保存

		/// <summary>
		/// 起動位置をレジストリを書き込む
		/// </summary>
		public void WriteScreenPos()
		{
			string spos;
			try
			{
				Rectangle crect = this.DesktopBounds;
				// Stored as "left,top,right,bottom"; for a window at (50, 50) the value is
				// "50,50,650,350". Any error is ignored.
				spos = Convert.ToString(crect.Left) + "," + 
					Convert.ToString(crect.Top) + "," + 
					Convert.ToString(crect.Right) + "," + 
					Convert.ToString(crect.Bottom);
				RegistryKey rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sony Corporation\\Mcrew Music Server\\WinPos");
				rk.SetValue("ICFSetting2", spos);
				rk.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// 起動位置をレジストリから読み込む
		/// </summary>
		public void ReadScreenPos()
		{
			string spos;
			try
			{
				RegistryKey rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sony Corporation\\Mcrew Music Server\\WinPos");
				// CreateSubKey opens the key or creates it if it is absent, and a missing value
				// reads as "0,0,0,0".
				spos = (string)rk.GetValue("ICFSetting2", "0,0,0,0");
				rk.Close();
				int[]  lpos = new int[4]; 
				int count=0;
				int i;
				// The first three comma-separated numbers are parsed in the loop, and whatever
				// remains is taken as the fourth; a bad number throws into the catch.
				for (i=0; i<3; i++)
				{
					lpos[i] = 0;
					int p=spos.IndexOf(',');
					if (p>0)
					{
						string s=spos.Remove(p);
						lpos[i] = int.Parse(s);
						spos = spos.Remove(0,p+1);
						count++;
					}
				}
				bool flag=true;
				if (count != 3)
				{
					flag=false;
				}
				else
				{
					if (spos != "")
					{
						lpos[3] = int.Parse(spos);
					}
				}
				int swidth=System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
				int sheight=System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
				// The position is accepted only if the window fits the primary working area and
				// right and bottom equal left + 600 and top + 300. For "0,0,0,0" the right edge 0
				// is not 600, so the fallback applies.
				if (lpos[0] < 0 || lpos[0]+BaseScreen.SCREEN_WIDTH > swidth+BaseScreen.SCREEN_WIDTH_MARGIN || lpos[0]+BaseScreen.SCREEN_WIDTH != lpos[2])
				{
					flag=false;
				}
				if (lpos[1] < 0 || lpos[1]+BaseScreen.SCREEN_HEIGHT > sheight || lpos[1]+BaseScreen.SCREEN_HEIGHT != lpos[3])
				{
					flag=false;
				}
				if (lpos[2] < BaseScreen.SCREEN_WIDTH || lpos[2] > swidth+BaseScreen.SCREEN_WIDTH_MARGIN)
				{
					flag=false;
				}
				if (lpos[3] < BaseScreen.SCREEN_HEIGHT || lpos[3] > sheight)
				{
					flag=false;
				}
				if (flag == false)
				{
					// Fallback position (50, 50) with the fixed size.
					lpos[0] = SCL_HEIGHT;
					lpos[1] = SCL_HEIGHT;
					lpos[2] = lpos[0] + BaseScreen.SCREEN_WIDTH;
					lpos[3] = lpos[1] + BaseScreen.SCREEN_HEIGHT;
				}
				int left=lpos[0];
				int top=lpos[1];
				int width=BaseScreen.SCREEN_WIDTH;
				int height=BaseScreen.SCREEN_HEIGHT;
				Rectangle rect = new Rectangle(left, top, width, height);
				// Only left and top come from the stored value; width and height always come from
				// the constants.
				this.DesktopBounds = rect;
			}
			catch
			{
				// Any exception above ends at the same (50, 50) fallback.
				int[]  lpos = new int[4]; 
				lpos[0] = SCL_HEIGHT;
				lpos[1] = SCL_HEIGHT;
				lpos[2] = lpos[0] + BaseScreen.SCREEN_WIDTH;
				lpos[3] = lpos[1] + BaseScreen.SCREEN_HEIGHT;
				int left=lpos[0];
				int top=lpos[1];
				int width=BaseScreen.SCREEN_WIDTH;
				int height=BaseScreen.SCREEN_HEIGHT;
				Rectangle rect = new Rectangle(left, top, width, height);
				this.DesktopBounds = rect;
			}
		}
		#endregion

		#region スクロールバーイベント処理

		/// <summary>
		/// コントロールイベント(スクロールバー.OnScrll)
		/// </summary>
		///	<param name="e">イベント発行コントロールの情報</param>
		public void VsclBar_ScrollChange(Object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			// Keeps ScrollTopLine in step with mouse-driven scrolling so that later Page Up and
			// Page Down steps start from the shown line.
			this.ScrollTopLine = e.TopLine;
			this.Invalidate();
		}
		#endregion

		/// <summary>
		/// プロセス終了イベントハンドラ
		/// </summary>
		/// <param name="args"></param>
		private void OnApliClose(ApliCloseEventArgs args)
		{
			if(this.ApliClose != null)
			{
				this.ApliClose( this, args );
			}
		}
		/// <summary>
		/// Runs on the UI thread, because ApplyEnd raises it after BeginInvoke.
		/// </summary>
		private void ThreadStatusEventFunc(object sender, BaseScreen.ThreadStatusEventArgs args)
		{
			// The apply run only raises this flag. The buttons are enabled again by DrawBase on the
			// paint this Invalidate requests, not here.
			this.F_END = true;
			this.Invalidate();
			return;
		}

		/// <summary>
		/// メッセージダイアログ終了
		/// </summary>
		/// <param name="dialog"></param>
		/// <param name="arg"></param>
		private void MessageDialog_ApliClose(System.Object dialog, EventArgs arg)
		{
			// Clearing the reference lets later warnings and error messages open a new dialog.
			if(MessageDialog != null)
			{
				MessageDialog.Close();
				MessageDialog = null;
			}
		}

	}
}
