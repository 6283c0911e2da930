/*
 * Shows a borderless, fixed 400×240 installer window that moves through welcome, installing and
 * finished views and lets the user start the install, reboot, cancel or close. The constructor
 * creates the install module, subscribes to its module-change event, loads localised strings,
 * images and an XML button layout, builds a progress bar, then brings the window to the front.
 * Every paint calls DrawBase, whose per-state routines draw text and also show, hide, enable and
 * focus buttons, so setting InstStatus and invalidating is how the screen changes view. Button
 * clicks, Enter on a focused button or Alt+F4 pick an action, and closing actions raise ApliClose.
 * While installing, a timer advances the bar within the current module's slice, and module-change
 * events update the status text and switch to the finished view.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Resources;
using NordaLio.MusicServer.Appli.MCInstall.Install;
using NordaLio.MusicServer.Appli.MCInstall.Resource;
using NordaLio.MusicServer.Appli.MCInstall.Common;
using NordaLio.MusicServer.Appli.MCInstall.MnControl;
using NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.MCInstall.Screen
{
	public class BaseScreen : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Created in the constructor; it runs the installation, reports module changes through
		/// ModuleChange, supplies the module count and current index used by the progress bar, and
		/// gets QuitThread in Dispose.
		/// </summary>
		InstallModule InstModule;
		/// <summary>
		/// Set true only as the constructor's last step, so it stays false when the constructor
		/// returns early after the install module fails to initialise.
		/// </summary>
		public bool run;

		//ウィンドウ移動用変数
		bool MouseIsDown;
		/// <summary>
		/// Client-area position of the last mouse press; OnMouseMove measures drag distance from
		/// it.
		/// </summary>
		Point MouseDownPoint;

		//ウィンドウの状態
		private enum WINACTIVE
		{
			ACTIVE = 0,
			DEACTIVE
		}
		/// <summary>
		/// Tracks Activated/Deactivate; DrawBase uses it to pick the title image and which of the
		/// two close buttons appears.
		/// </summary>
		private WINACTIVE WinActive;
		private WINACTIVE WinActiveBefore;

		//処理状態ステータス
		private enum STATUS
		{
			WELCOME = 0,
			INSTALLING,
			FINISH,
			CLOSE,
			CANCEL
		}
		/// <summary>
		/// Starts as WELCOME (enum value 0); becomes INSTALLING on the install action, FINISH on a
		/// "Finish" module change or the reboot action, CANCEL on Alt+F4. Only the first three have
		/// a draw routine.
		/// </summary>
		private STATUS InstStatus;

		// Buttton に関するメンバ
		MnPartsManager PartsMan;
		/// <summary>
		/// Each button is looked up in the parts manager by its localised label, and the click
		/// handler compares that same label against the sender's Name.
		/// </summary>
		MnButton InstallBtn;
		string InstallBtnName;
		MnButton RebootBtn;
		string RebootBtnName;
		MnButton CancelBtn;
		string CancelBtnName;
		MnButton CloseActiveBtn;
		string CloseActiveBtnName;
		MnButton CloseNonActiveBtn;

		//ProgressBarに関するメンバ
		MnProgress Progress;
		/// <summary>
		/// Full progress scale, split evenly across the modules the install module reports.
		/// </summary>
		private const int PROG_MAX_SPAN = 500;
		/// <summary>
		/// Number of timer ticks that make up one module's slice; also used as the height of the
		/// fill images.
		/// </summary>
		private const int PROG_1MOD_DIV = 10;
		int ProgressModuleSpan;
		int ProgressModuleStep;
		/// <summary>
		/// A Windows Forms timer, so OnProgress runs on the UI thread every PROG_TIME_INTV
		/// milliseconds (1.5 s) while installing.
		/// </summary>
		System.Windows.Forms.Timer timer;
		private const int PROG_TIME_INTV = 1500;

		/// <summary>
		/// Set by any non-Enter key pressed with Alt held; gates the F4 close in
		/// ReceiveShortcutKey.
		/// </summary>
		private bool AltKeyF = false;

		Image BaseGroundImage;    //ベース画像
		Image TitleOnImage;        //Active時タイトル
		Image TitleOffImage;       //非Active時タイトル
		/// <summary>
		/// Name of the module now being installed, or null before the first change event;
		/// DrawInstalling writes its status line only when it is set.
		/// </summary>
		private string InstModuleStr;
		/// <summary>
		/// Supplies the localised strings, which also choose the button layout file, the title
		/// images and per-language text offsets.
		/// </summary>
		private ResourceManager LocRM;

		
		/// <summary>
		/// Order matters: the install module must exist before MakeProgressBar divides by its
		/// module count, and MnResource must be initialised before MakeButton, MakeProgressBar and
		/// InitBaseData read XML and images from it.
		/// </summary>
		public BaseScreen()
		{
			InitializeComponent();

			LocRM = new ResourceManager("MCInstall.Resource.Strings", typeof(BaseScreen).Assembly);
			InstModuleStr = null;

			//インストールモジュール作成
			InstModule = new InstallModule();
			if (InstModule == null)
			{
				//エラー
				MessageBox.Show(LocRM.GetString("Error6"), LocRM.GetString("ErrorTitle_6"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			InstModule.ModuleChangeEvent += new ModuleChangeEventHandler(ModuleChange);
			// A false result leaves the form without buttons, images or progress bar, and run
			// stays false.
			if (InstModule.IniInstModule() == false)
			{
				return;
			}

			MnResource.InitResource();

			this.Activated += new EventHandler(Form_Actived);
			this.Deactivate += new EventHandler(Form_DeActived);

			// Painting everything in OnPaint with double buffering skips the separate background
			// erase, so the base image is redrawn without flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);

			this.SetStyle(ControlStyles.DoubleBuffer, true);

			Text = LocRM.GetString("BaseName");

			MakeButton();
			MakeProgressBar();

			InitBaseData();

			//フォアグラウンド化
			ForegroundWindow();

			run = true;

		}

		/// <summary>
		/// Calls QuitThread on the install module before the usual component disposal, and does so
		/// even on the finaliser path where disposing is false.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (InstModule != null)
			{
				InstModule.QuitThread();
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseScreen));
			this.SuspendLayout();
			// 
			// BaseScreen
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(400, 240);
			this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "BaseScreen";
			this.Text = "Install Launcher";
			this.ResumeLayout(false);

		}
		#endregion

		private void InitBaseData()
		{
			//BaseMap
			Image tempImage = MnResource.GetPicture("Basepng");
			// Each image is stored as a full-size clip; the title images are looked up by a
			// localised resource name, so the title follows the language.
			BaseGroundImage = MnPaintLib.CreateClipImage(tempImage, 0, 0, tempImage.Width, tempImage.Height);

			string StrLabel = LocRM.GetString("TitleOn");
			TitleOnImage = MnResource.GetPicture(StrLabel);
			TitleOnImage = MnPaintLib.CreateClipImage(TitleOnImage, 0, 0, TitleOnImage.Width, TitleOnImage.Height);

			StrLabel = LocRM.GetString("TitleOff");
			TitleOffImage = MnResource.GetPicture(StrLabel);
			TitleOffImage = MnPaintLib.CreateClipImage(TitleOffImage, 0, 0, TitleOffImage.Width, TitleOffImage.Height);
		}

		// ボタン初期設定
		private void MakeButton()
		{
			string StrLabel;
			System.IO.Stream sr;
			try
			{
				// The same resource string names the layout file; it is read again below to choose
				// per-language text offsets.
				StrLabel = LocRM.GetString("buttonXML");
				sr = MnResource.GetXml(StrLabel);
				PartsMan = new MnPartsManager(this, sr);
				sr.Close();
			}
			catch
			{
				Trace.WriteLine("XML FILE OPEN ERROR");
			}

			string StrFileName = LocRM.GetString("buttonXML");

			// buttonのフォント設定
			Color FontColor = Color.FromArgb(77, 77, 77);

			// installボタン
			InstallBtnName = LocRM.GetString("INSTALLBUTTON_STR");
			InstallBtn = (MnButton)PartsMan.GetPartsObj(InstallBtnName);
			InstallBtn.FontNormalColor = FontColor;
			InstallBtn.ButtonName = InstallBtnName;
			// The German and French layout files each get their own horizontal text offset and
			// every other file uses a default; for Install that is 12, 20 and 27. One point is
			// reused for pushed, hover and disabled states so the label does not shift.
			if( StrFileName == "Basede.xml" )
			{
				InstallBtn.FontNormalPoint = new Point( 12,  3);
				InstallBtn.FontPushPoint = InstallBtn.FontNormalPoint;
				InstallBtn.FontHoverPoint = InstallBtn.FontNormalPoint;
				InstallBtn.FontDisablePoint = InstallBtn.FontNormalPoint;
			}
			else if( StrFileName == "Basefr.xml" )
			{
				InstallBtn.FontNormalPoint = new Point( 20,  3);
				InstallBtn.FontPushPoint = InstallBtn.FontNormalPoint;
				InstallBtn.FontHoverPoint = InstallBtn.FontNormalPoint;
				InstallBtn.FontDisablePoint = InstallBtn.FontNormalPoint;
			}
			else
			{
				InstallBtn.FontNormalPoint = new Point( 27,  3);
				InstallBtn.FontPushPoint = InstallBtn.FontNormalPoint;
				InstallBtn.FontHoverPoint = InstallBtn.FontNormalPoint;
				InstallBtn.FontDisablePoint = InstallBtn.FontNormalPoint;
			}
			// Key presses on any button come back to OnKeyDown, which is how Enter and Alt+F4 work
			// while a button has focus.
			InstallBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);

			// rebootボタン
			RebootBtnName = LocRM.GetString("REBOOTBUTTON_STR");
			RebootBtn = (MnButton)PartsMan.GetPartsObj(RebootBtnName);
			RebootBtn.FontNormalColor = FontColor;
			RebootBtn.ButtonName = RebootBtnName;
			if( StrFileName == "Basede.xml" )
			{
				RebootBtn.FontNormalPoint = new Point( 18,  3);
				RebootBtn.FontPushPoint = RebootBtn.FontNormalPoint;
				RebootBtn.FontHoverPoint = RebootBtn.FontNormalPoint;
				RebootBtn.FontDisablePoint = RebootBtn.FontNormalPoint;
			}
			else if( StrFileName == "Basefr.xml" )
			{
				RebootBtn.FontNormalPoint = new Point( 5,  3);
				RebootBtn.FontPushPoint = RebootBtn.FontNormalPoint;
				RebootBtn.FontHoverPoint = RebootBtn.FontNormalPoint;
				RebootBtn.FontDisablePoint = RebootBtn.FontNormalPoint;
			}
			else
			{
				RebootBtn.FontNormalPoint = new Point( 22,  3);
				RebootBtn.FontPushPoint = RebootBtn.FontNormalPoint;
				RebootBtn.FontHoverPoint = RebootBtn.FontNormalPoint;
				RebootBtn.FontDisablePoint = RebootBtn.FontNormalPoint;
			}
			RebootBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);

			// cancelボタン
			CancelBtnName = LocRM.GetString("CANCELBUTTON_STR");
			CancelBtn = (MnButton)PartsMan.GetPartsObj(CancelBtnName);
			CancelBtn.FontNormalColor = FontColor;
			CancelBtn.ButtonName = CancelBtnName;
			if( StrFileName == "Basede.xml" )
			{
				CancelBtn.FontNormalPoint = new Point( 12,  3);
				CancelBtn.FontPushPoint = CancelBtn.FontNormalPoint;
				CancelBtn.FontHoverPoint = CancelBtn.FontNormalPoint;
				CancelBtn.FontDisablePoint = CancelBtn.FontNormalPoint;
			}
			else if( StrFileName == "Basefr.xml" )
			{
				CancelBtn.FontNormalPoint = new Point( 18,  3);
				CancelBtn.FontPushPoint = CancelBtn.FontNormalPoint;
				CancelBtn.FontHoverPoint = CancelBtn.FontNormalPoint;
				CancelBtn.FontDisablePoint = CancelBtn.FontNormalPoint;
			}
			else
			{
				CancelBtn.FontNormalPoint = new Point( 22,  3);
				CancelBtn.FontPushPoint = CancelBtn.FontNormalPoint;
				CancelBtn.FontHoverPoint = CancelBtn.FontNormalPoint;
				CancelBtn.FontDisablePoint = CancelBtn.FontNormalPoint;
			}
			CancelBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);

			// closeボタン
			CloseActiveBtnName = LocRM.GetString("CLOSEBUTTON_STR");
			CloseActiveBtn = (MnButton)PartsMan.GetPartsObj(CloseActiveBtnName);
			// The inactive close button is fetched by a fixed part name rather than a localised
			// one.
			CloseNonActiveBtn = (MnButton)PartsMan.GetPartsObj("CloseNonActive");
			CloseActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			CloseNonActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);

			// Reboot stays disabled until DrawFinish enables it.
			RebootBtn.Enabled = false;

			// One handler serves all buttons and tells them apart by the sender's Name.
			PartsMan.MnButtonClick +=new EventHandler(Btn_MnButtonClickEvent);
		}
		// プログレスバー初期設定
		private void MakeProgressBar()
		{
			Progress = new MnProgress();
			Image tempImage = MnResource.GetPicture("Progresspng");
			// Left, centre and right pieces come from one image at x 112, 121 and 130, each 8 px
			// wide; the background row is at y 16 (12 px high), the fill row at y 29 (10 px high).
			Progress.BackImage_Left   = MnPaintLib.CreateClipImage(tempImage, 112, 16, 8, 12);
			Progress.BackImage_Center = MnPaintLib.CreateClipImage(tempImage, 121, 16, 8, 12);
			Progress.BackImage_Right  = MnPaintLib.CreateClipImage(tempImage, 130, 16, 8, 12);

			Progress.Image_Left       = MnPaintLib.CreateClipImage(tempImage, 112, 29, 8, PROG_1MOD_DIV);
			Progress.Image_Center     = MnPaintLib.CreateClipImage(tempImage, 121, 29, 8, PROG_1MOD_DIV);
			Progress.Image_Right      = MnPaintLib.CreateClipImage(tempImage, 130, 29, 8, PROG_1MOD_DIV);
			Progress.Size = new System.Drawing.Size(304, 12);
			Progress.Location = new Point(48, 113);
			Progress.Value = 0;
			Progress.Max = PROG_MAX_SPAN;
			Progress.RightMargin = 1;
			Progress.LeftMargin = 1;
			Progress.Visible = true;

			this.Controls.Add(Progress);

			// Each module gets an equal slice of the 500-unit scale, split into ten steps; the
			// module count must be nonzero. Example: 4 modules give a slice of 125 and a step of
			// 12; above 50 modules the step rounds to 0 and is raised to 1.
			ProgressModuleSpan = Progress.Max / InstModule.GetModuleIndex();
			ProgressModuleStep = ProgressModuleSpan / PROG_1MOD_DIV;
			if (ProgressModuleStep <= 0)
			{
				ProgressModuleStep = 1;
			}

			// The timer ends up stopped; only the install action starts it.
			timer = new System.Windows.Forms.Timer();
			timer.Enabled = true;
			timer.Interval = PROG_TIME_INTV;
			timer.Tick += new EventHandler(OnProgress);
			timer.Stop();
		}
		//入力状態に従ってBASE画面表示
		private void DrawBase(Graphics g)
		{
			// CLOSE and CANCEL draw no body, so the buttons keep whatever state the last draw
			// routine left them in.
			Point BasePt = new Point(0, 0);
			g.DrawImage(BaseGroundImage, BasePt);

			// タイトル描画
			switch (WinActive)
			{
				case WINACTIVE.ACTIVE:
					g.DrawImage(TitleOnImage, BasePt);
					break;
				case WINACTIVE.DEACTIVE:
					g.DrawImage(TitleOffImage, BasePt);
					break;
			}

			switch (InstStatus)
			{
				case STATUS.WELCOME:
					DrawWelcome(g);
					break;
				case STATUS.INSTALLING:
					DrawInstalling(g);
					break;
				case STATUS.FINISH:
					DrawFinish(g);
					break;
			}
		}
		// Welcome画面描画
		private void DrawWelcome(Graphics g)
		{
			string StrLabel;
			int DrawX = 0;
			int DrawY =0;

			StrLabel = LocRM.GetString("WELCOME_STR_REGION");
			if (StrLabel == "FR" || StrLabel == "DE")
			{
				DrawY = -12;
				DrawX = 24;
			}
			else
			{
				DrawX = 24;
				DrawY = -4;
			}

			StrLabel = LocRM.GetString("WELCOME_STR1");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				DrawX + 24, 50 + DrawY);
			StrLabel = LocRM.GetString("WELCOME_STR2");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				DrawX + 24, 71 + DrawY);
			StrLabel = LocRM.GetString("WELCOME_STR3");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				DrawX + 24, 92 + DrawY);
			StrLabel = LocRM.GetString("WELCOME_STR4");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				DrawX + 24, 113 + DrawY);

			//リアルプレイヤーの項目名チェック
			StrLabel = LocRM.GetString("WELCOME_STR7");
			// A non-empty WELCOME_STR7 adds a third line: STR5 turns black at 134 + DrawY, above
			// gray STR6 and STR7 at fixed y 153 and 174. Otherwise STR5 and STR6 are gray at 147
			// and 168.
			if (StrLabel != "")
			{
				//項目名が見つかったとき
				StrLabel = LocRM.GetString("WELCOME_STR5");
				g.DrawString(
					StrLabel, this.Font,
					new SolidBrush(ColDef.PANEL_STRING_BLACK),
					DrawX + 24, 134 + DrawY);
				StrLabel = LocRM.GetString("WELCOME_STR6");
				g.DrawString(
					StrLabel, this.Font,
					new SolidBrush(ColDef.PANEL_STRING_GRAY),
					DrawX + 24, 153);
				StrLabel = LocRM.GetString("WELCOME_STR7");
				g.DrawString(
					StrLabel, this.Font,
					new SolidBrush(ColDef.PANEL_STRING_GRAY),
					DrawX + 24, 174);
			}
			else
			{
				//項目名が見つからなかったとき
				StrLabel = LocRM.GetString("WELCOME_STR5");
				g.DrawString(
					StrLabel, this.Font,
					new SolidBrush(ColDef.PANEL_STRING_GRAY),
					DrawX + 24, 147);
				StrLabel = LocRM.GetString("WELCOME_STR6");
				g.DrawString(
					StrLabel, this.Font,
					new SolidBrush(ColDef.PANEL_STRING_GRAY),
					DrawX + 24, 168);
			}

			InstallBtn.Enabled = true;
			InstallBtn.Show();
			RebootBtn.Enabled = false;
			RebootBtn.Hide();
			CancelBtn.Enabled = true;
			CancelBtn.Show();
			// The active close button is shown and takes focus unless Install or Cancel already
			// has it, so Enter acts on a visible button.
			if (this.WinActive == WINACTIVE.ACTIVE)
			{
				CloseActiveBtn.Enabled = true;
				CloseActiveBtn.Show();
				CloseNonActiveBtn.Enabled = false;
				CloseNonActiveBtn.Hide();
				if (InstallBtn.Focused == false && CancelBtn.Focused == false)
				{
					CloseActiveBtn.Focus();
				}
			}
			else
			{
				CloseActiveBtn.Enabled = false;
				CloseActiveBtn.Hide();
				CloseNonActiveBtn.Enabled = true;
				CloseNonActiveBtn.Show();
			}
			Progress.Hide();
			this.WinActiveBefore = this.WinActive;
		}
		//インストール中画面描画
		private void DrawInstalling(Graphics g)
		{
			string StrLabel;
			Font fnt = this.Font;

			// FR uses a smaller 9 pt font and every other language the 14 px form font; a new Font
			// is built on each paint.
			StrLabel = LocRM.GetString("INST_STR_REGION");
			if (StrLabel == "FR")
			{
				fnt = new Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			}
			else
			{
				fnt = new Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			}

			if (InstModuleStr != null)
			{
				// The status line is prefix + module name + suffix, drawn above the progress bar.
				StrLabel = LocRM.GetString("INST_STR1") + InstModuleStr + LocRM.GetString("INST_STR2");
				g.DrawString(
					StrLabel, fnt,
					new SolidBrush(ColDef.PANEL_STRING_BLACK),
					46, 87);
			}

			// Only Cancel and a close button stay usable while installing.
			InstallBtn.Enabled = false;
			InstallBtn.Hide();
			RebootBtn.Enabled = false;
			RebootBtn.Hide();
			CancelBtn.Enabled = true;
			CancelBtn.Show();

			if (this.WinActive == WINACTIVE.ACTIVE)
			{
				CloseActiveBtn.Enabled = true;
				CloseActiveBtn.Show();
				CloseNonActiveBtn.Enabled = false;
				CloseNonActiveBtn.Hide();
				if (CancelBtn.Focused == false)
				{
					CloseActiveBtn.Focus();
				}
			}
			else
			{
				CloseActiveBtn.Enabled = false;
				CloseActiveBtn.Hide();
				CloseNonActiveBtn.Enabled = true;
				CloseNonActiveBtn.Show();
			}
			Progress.Show();
			this.WinActiveBefore = this.WinActive;
		}
		// Finish画面描画
		private void DrawFinish(Graphics g)
		{
			//インストール完了画面
			string StrLabel;
			int DrawX = 0;
			int DrawY = 0;

			// Both branches give the same offsets, so the text lands at x 52 with lines at y 50,
			// 71 and 92 and gray notes at 131 and 152.
			StrLabel = LocRM.GetString("FINISH_STR_REGION");
			if (StrLabel == "FR" || StrLabel == "DE")
			{
				DrawX = 24;
				DrawY = -8;
			}
			else
			{
				DrawX = 24;
				DrawY = -8;
			}

			StrLabel = LocRM.GetString("FINISH_STR1");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				DrawX + 28, 58 + DrawY);
			StrLabel = LocRM.GetString("FINISH_STR2");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				DrawX + 28, 79 + DrawY);
			StrLabel = LocRM.GetString("FINISH_STR3");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_BLACK),
				DrawX + 28, 100 + DrawY);
			StrLabel = LocRM.GetString("FINISH_STR4");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_GRAY),
				DrawX + 28, 139 + DrawY);
			StrLabel = LocRM.GetString("FINISH_STR5");
			g.DrawString(
				StrLabel, this.Font,
				new SolidBrush(ColDef.PANEL_STRING_GRAY),
				DrawX + 28, 160 + DrawY);

			InstallBtn.Enabled = false;
			InstallBtn.Hide();
			// This is the only place Reboot becomes usable.
			RebootBtn.Enabled = true;
			RebootBtn.Show();
			CancelBtn.Enabled = true;
			CancelBtn.Show();

			if (this.WinActive == WINACTIVE.ACTIVE)
			{
				CloseActiveBtn.Enabled = true;
				CloseActiveBtn.Show();
				CloseNonActiveBtn.Enabled = false;
				CloseNonActiveBtn.Hide();
				if (RebootBtn.Focused == false && CancelBtn.Focused == false)
				{
					CloseActiveBtn.Focus();
				}
			}
			else
			{
				CloseActiveBtn.Enabled = false;
				CloseActiveBtn.Hide();
				CloseNonActiveBtn.Enabled = true;
				CloseNonActiveBtn.Show();
			}
			Progress.Hide();
			this.WinActiveBefore = this.WinActive;
		}

		// Base終了メソッド
		private void BaseClose()
		{
			// Shows Error8 before the install has finished and Error9 after; BaseCancel behaves
			// the same. Neither closes anything, and each caller raises ApliClose afterwards.
			if (InstStatus != STATUS.FINISH)
			{
				MessageBox.Show(LocRM.GetString("Error8"), LocRM.GetString("ErrorTitle_8"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				MessageBox.Show(LocRM.GetString("Error9"), LocRM.GetString("ErrorTitle_9"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		// Base中止メソッド
		private void BaseCancel()
		{
			if (InstStatus != STATUS.FINISH)
			{
				MessageBox.Show(LocRM.GetString("Error8"), LocRM.GetString("ErrorTitle_8"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				MessageBox.Show(LocRM.GetString("Error9"), LocRM.GetString("ErrorTitle_9"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		// Base画面再描画
		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			DrawBase(g);
			base.OnPaint(pe);
		}

		protected override void OnResize(EventArgs e)
		{
			// Pins the window to 400×240, the designer's client size; with no border the two sizes
			// match.
			this.Size = new System.Drawing.Size(400, 240);
			base.OnResize(e);
		}

		// ボタン押下
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only a left press starts a drag, but the point is recorded for any button.
			if (e.Button == MouseButtons.Left)
			{
				this.MouseIsDown = true;
			}
			this.MouseDownPoint = new Point(e.X, e.Y);
			base.OnMouseDown(e);
		}

		// ウィンドウ移動
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.MouseIsDown && (e.Button == MouseButtons.Left))
			{
				// The form moves with the pointer, so the client-relative press point stays under
				// the cursor and each move applies only the new delta. Example: a press at (10,10)
				// with the pointer at (15,12) moves the form 5 right and 2 down.
				this.Top += (e.Y - this.MouseDownPoint.Y);
				this.Left += (e.X - this.MouseDownPoint.X);
			}

			base.OnMouseMove(e);
		}

		// ウィンドウ移動終了
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.MouseIsDown = false;
			base.OnMouseUp(e);
		}

		// Active時の処理
		private void Form_Actived(object sender, EventArgs e)
		{
			this.WinActive = WINACTIVE.ACTIVE;
			this.Invalidate();	// サイズを指定しない場合は全領域
		}

		// 非Active時の処理
		private void Form_DeActived(object sender, EventArgs e)
		{
			this.WinActive = WINACTIVE.DEACTIVE;
			this.Invalidate();	// サイズを指定しない場合は全領域
		}

		// ボタン押下イベント
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			// The screen is passed as sender, but ReceiveScreen is cleared, so listeners get no
			// receiving screen.
			ApliCloseEventArgs e2 = new ApliCloseEventArgs(this);
			e2.ReceiveScreen = null;

			// The args must be a MouseEventArgs; anything but a left click is ignored.
			if (((MouseEventArgs)e).Button == MouseButtons.Left)
			{

				// Install is a separate if, so after the install starts the else-if chain falls
				// through to Invalidate, and the repaint switches to the installing view.
				if (((MnButton)sender).Name == this.InstallBtnName)
				{
					InstModule.StartInstall();
					InstStatus = STATUS.INSTALLING;
					timer.Start();
				}
				if (((MnButton)sender).Name == this.RebootBtnName)
				{
					// Flag 2 equals the Reboot constant below; the status change and ApliClose
					// follow whatever the call returns.
					DoExitWindows(2);		// ユーザにはリブートを気にさせないように行う。
					InstStatus = STATUS.FINISH;
					timer.Stop();

					OnApliClose(e2);
				}
				else if (((MnButton)sender).Name == this.CancelBtnName)
				{
					timer.Stop();
					BaseCancel();

					OnApliClose(e2);
				}
				else if (((MnButton)sender).Name == this.CloseActiveBtnName)
				{
					timer.Stop();
					BaseClose();

					OnApliClose(e2);
				}
				else
				{
					Invalidate();
				}
			}
		}
		// ボタン押下イベント(Enter)
		private void CheckButtonStatus()
		{
			ApliCloseEventArgs e2 = new ApliCloseEventArgs(this);
			e2.ReceiveScreen = null;

			// Mirrors the click handler but picks the action by which button holds focus, so Enter
			// on Install starts the install and then repaints.
			if (this.InstallBtn.Focused == true)
			{
				InstModule.StartInstall();
				InstStatus = STATUS.INSTALLING;
				timer.Start();
			}
			if (this.RebootBtn.Focused == true)
			{
				DoExitWindows(2);		// ユーザにはリブートを気にさせないように行う。
				InstStatus = STATUS.FINISH;
				timer.Stop();

				OnApliClose(e2);
			}
			else if (this.CancelBtn.Focused == true)
			{
				timer.Stop();
				BaseCancel();

				OnApliClose(e2);
			}
			else if (this.CloseActiveBtn.Focused == true || this.CloseNonActiveBtn.Focused == true)
			{
				timer.Stop();
				BaseClose();

				OnApliClose(e2);
			}
			else
			{
				Invalidate();
			}
		}
		// ショートカットキー受付
		private void ReceiveShortcutKey(KeyEventArgs e)
		{
			ApliCloseEventArgs e2 = new ApliCloseEventArgs(this);
			e2.ReceiveScreen = null;

			// Alt+F4 sets CANCEL, stops the timer, shows the cancel message and raises ApliClose.
			// OnKeyDown sets AltKeyF from the same F4 press before calling here, so a single
			// Alt+F4 is enough.
			if (e.KeyCode == Keys.F4)
			{
				if (this.AltKeyF == true)
				{
					InstStatus = STATUS.CANCEL;
					timer.Stop();
					BaseCancel();
					OnApliClose(e2);
				}
			}
		}

		//モジュール変更
		private void ModuleChange(object sender, NordaLio.MusicServer.Appli.MCInstall.Install.InstEventArgs e)
		{
			// The name is stored in every state, but the screen reacts only while installing:
			// "Finish" fills the bar and the repaint shows the finished view.
			this.InstModuleStr = e.str;

			if (this.InstStatus == STATUS.INSTALLING)
			{
				if (this.InstModuleStr == "Finish")
				{
					this.InstStatus = STATUS.FINISH;
					this.Progress.Value = this.Progress.Max;
				}
				Invalidate();
			}
		}

		// progressイベント
		protected void OnProgress(object sender, EventArgs e)
		{
			// Index 0 means no module has started, so the bar waits. Index i owns span·(i−1) to
			// span·i: the bar jumps to the start of that range, then grows one step per tick while
			// below its end and while one more step stays under Max. Example with span 125, step
			// 12, index 2: 125, 137, … 245, then 257, where it stops.
			if (InstModule.GetNowProcessIndex() > 0)
			{
				if ((Progress.Value) < ProgressModuleSpan * (InstModule.GetNowProcessIndex() - 1))
				{
					Progress.Value = ProgressModuleSpan * (InstModule.GetNowProcessIndex() - 1);
				}
				if ((ProgressModuleSpan * InstModule.GetNowProcessIndex() > Progress.Value)
					&& (Progress.Value + ProgressModuleStep < Progress.Max))
				{
					Progress.Value = Progress.Value + ProgressModuleStep;
				}
			}
		}
		// onKeyDownを受け取るイベント
		private void OnKeyDown(object sender, MnButton.OrgKeyEventArgs e)
		{
			// Enter runs the focused button's action, then every key still goes through the
			// shortcut check and the form's own key handling.
			if(e.ke.KeyValue == 13)
			{
				// EnterKey受信時
				CheckButtonStatus();
			}
			else
			{
				if (e.ke.Alt == true)
				{
					AltKeyF = true;
				}
			}
			ReceiveShortcutKey(e.ke);
			base.OnKeyDown(e.ke);
		}

		//以下PC強制終了プログラム
		#region Win32Api
		//windows32:フォアグラウンド化
		[DllImport("user32.dll")]
		private static extern int GetWindowThreadProcessId(
			IntPtr hWnd,        // ウィンドウのハンドル
			IntPtr ProcessId     // プロセスIDへのポインタ
			);
		[DllImport("user32.dll")]
		private static extern IntPtr GetForegroundWindow();
		[DllImport("user32.dll")]
		private static extern bool AttachThreadInput(
			int idAttach,   // アタッチするスレッドID
			int idAttachTo, // アタッチ先のスレッドID
			bool fAttach    // アタッチするがアタッチ解除するか
			);
		[DllImport("kernel32.dll")]
		private static extern int GetCurrentThreadId();
		//windows32:PCShutDown
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct LUID_AND_ATTRIBUTES
		{
			/// <summary>
			/// Pack = 4 keeps the 8-byte Luid from padding this entry to 16 bytes, giving the
			/// 12-byte layout Win32 uses; TOKEN_PRIVILEGES embeds exactly one such entry.
			/// </summary>
			public long Luid;
			public int Attributes;
		};
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct TOKEN_PRIVILEGES
		{
			public int PrivilegeCount;
			public LUID_AND_ATTRIBUTES Privileges;
		}
		//windows32:PCRestart
		[DllImport("user32.dll", SetLastError=true)]
		private static extern bool ExitWindowsEx(int flag, int reserved);
		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, ref IntPtr TokenHandle);
		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref long lpLuid);
		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern bool AdjustTokenPrivileges(IntPtr TokenHandle, bool DisableAllPrivileges, ref TOKEN_PRIVILEGES NewState, int BufferLength, IntPtr PreviousState, IntPtr ReturnLength);
		
		/// <summary>
		/// ExitWindowsEx flag bits, which can be combined, e.g. Reboot | Force = 6.
		/// </summary>
		public const int Logoff = 0;
		public const int Shutdown = 1;
		public const int Reboot = 2;
		public const int Force = 4;
		public const int Poweroff = 8;
		public const int ForceIfHung = 16;
		#endregion Win32Api

		// PCシャットダウン用プログラム
		private static void SetShutdownPrivilege()
		{
			// Enables SeShutdownPrivilege on the process token, which ExitWindowsEx needs; each
			// failing API call throws an Exception named after it, and DoExitWindows turns that
			// into false.
			IntPtr  hProcess = System.Diagnostics.Process.GetCurrentProcess().Handle;
			IntPtr  hToken  = System.IntPtr.Zero;
			if (OpenProcessToken(hProcess, 40, ref hToken) == false)
			{
				//アクセス権情報が渡ってこなかったのでエラー
				throw new Exception("OpenProcessToken");
			}

			long luid = 0;
			if (LookupPrivilegeValue(null, "SeShutdownPrivilege", ref luid) == false)
			{
				//シャットダウン権情報が渡ってこなかったのでエラー
				throw new Exception("LookupPrivilegeValue");
			}

			TOKEN_PRIVILEGES tp = new TOKEN_PRIVILEGES();

			// A count of 1 matches the single inline entry in TOKEN_PRIVILEGES.
			tp.PrivilegeCount = 1;
			tp.Privileges.Luid = luid;
			tp.Privileges.Attributes = 2;   //SE_PRIVILEGE_ENABLED
			if (AdjustTokenPrivileges(hToken, false, ref tp, 0, System.IntPtr.Zero, System.IntPtr.Zero) == false)
			{
				//セキュリティー特権が取れなかったので
				throw new Exception("AdjustTokenPrivileges");
			}
		}

		// PC強制終了プログラム
		public static bool DoExitWindows(int flag)
		{
			// Returns false when the privilege cannot be enabled, otherwise whatever ExitWindowsEx
			// returns.
			try 
			{
				SetShutdownPrivilege();
			}
			catch (Exception)
			{
				//エラー
				return false;
			}

			bool retValue = ExitWindowsEx(flag, 0);

			return retValue;
		}

		// フォアグラウンド化
		public void ForegroundWindow()
		{
			int hForegroundWindow, dwCurrentThread;
				
			// Win32 APIを使用してフォアグラウンドの情報を取得しなおす
			hForegroundWindow   = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
			dwCurrentThread     = GetCurrentThreadId();
				
			AttachThreadInput(dwCurrentThread, hForegroundWindow, true);
			this.Activate();
			AttachThreadInput(dwCurrentThread, hForegroundWindow, false);
		}

		// ここから Event 処理
		public class ApliCloseEventArgs : EventArgs
		{
			/// <summary>
			/// The constructor stores the screen, but every caller in this class then sets
			/// ReceiveScreen to null.
			/// </summary>
			public ApliCloseEventArgs(Object screen)
			{
				this.ReceiveScreen = screen;
			}
			private Object receiveScreen;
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
		// ApliCloseイベントのハンドラ型
		public delegate void ApliCloseEventHandler(
			Object sender,
			ApliCloseEventArgs e);
		
		//ApliCloseイベントの定義
		public event ApliCloseEventHandler ApliClose;
 
		// ApliCloseイベントを発生させます
		private void OnApliClose(ApliCloseEventArgs e)
		{
			// イベントを発生させます
			if (ApliClose != null)
			{
				// Raised after Reboot, Cancel, Close or Alt+F4; this class calls no Close itself,
				// so ending the application is up to ApliClose subscribers.
				ApliClose(this, e);
			}
		}
	}
}
