/*
 * Shows a borderless settings dialog for choosing which file formats to import (WAVE, MP3, ATRAC3)
 * and whether folder names or file information take priority during import. The constructor copies
 * the four flags from the given FileSET into private fields, then builds the format panel (skipped
 * in manual mode), the priority panel and the OK, Cancel and Close buttons from part definitions
 * in "Dlg.xml". The panels must be built before tab indexes and tooltips are set, because those
 * steps use the buttons the panels create. Pressing OK rewrites the fields from the button states,
 * and the WAVEF, MP3F, OMGF and ImportPri properties expose those fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// SettingFILE の概要の説明です。
	/// </summary>
	public class SettingFILE : DialogScreen2
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Creates and holds the OK, Cancel and Close buttons from the "DlgBase" section; its
		/// events route to the two button handlers.
		/// </summary>
		private MnPartsManager PartsMan;
		private System.Windows.Forms.ToolTip ScreenTool;
		private MnButton OKbtn;
		private MnButton Cancelbtn;
		private MnButton Closebtn;
		private DlgPanel LeftPanel;
		/// <summary>
		/// Used for both panels: SettingFile_Paint_Importing overwrites it, so after construction
		/// it holds the right panel's manager.
		/// </summary>
		private MnPartsManager PartsManLeft;
		private MnOnOffButton Wavwbtn;
		private MnOnOffButton MP3btn;
		private MnOnOffButton Atrac3btn;
		private DlgPanel RightPanel;
		private MnOnOffButton FileInformatonbtn;
		private MnOnOffButton DirectoryNamebtn;
		private MnRadioBox Radiobox;
		private FileSET FileSet;

		private static string MESSAGETITLE = MnResource.GetString("Message");
		private static string ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
		private static string WARNINGTITLE = MnResource.GetString("Warning_title");
		private static string OKBTN = MnResource.GetString("Dlg_OK");
		private static string CANCELBTN = MnResource.GetString("Dlg_Cancel");
		/// <summary>
		/// Start from the FileSET values and are overwritten from the button states when OK is
		/// pressed.
		/// </summary>
		private bool waveF;
		private bool omgF;
		private bool mp3F;
		private bool importPri;
		/// <summary>
		/// When true, the format panel and its three buttons are never created, so every use of
		/// them is guarded by this flag.
		/// </summary>
		private bool PManualF;

		/// <summary>
		///デザイナ サポートに必要なコンストラクタです。
		/// </summary>
		public SettingFILE(FileSET DlgFileSet,bool f) : base(300, 172)
		{
			// thisWidth and thisHeight are set only in manual mode; they bound text measurement
			// and set the radio box width in SettingFile_Paint_Importing.
			PManualF = f;
			this.Size = new System.Drawing.Size(300, 172);
			if (PManualF == true) {
				this.thisWidth = 300;
				this.thisHeight = 172;
			}

			FontFamily fFamily = new FontFamily("Arial");
			this.Font = new Font(fFamily, 14f, FontStyle.Regular, GraphicsUnit.Pixel);

			InitializeComponent();
			this.FileSet  =DlgFileSet;
			
			// Must run before the panels are built, because they read these properties to set each
			// button's initial On/Off state.
			this.OMGF =this.FileSet.OMGF;
			this.MP3F =this.FileSet.MP3F;
			this.WAVEF =this.FileSet.WAVEF;
			this.ImportPri=this.FileSet.ImportPri;

			StaticDataMake();

			if (PManualF == false) {
				SettingFile_Paint_Format();
			} 
			SettingFile_Paint_Importing();
			
			// Runs after the panels because it positions OK, Cancel and Close from the form's
			// Width and Height.
			SettingFile_Paint_Base();
			// Non-manual order: WAVE 1, MP3 2, ATRAC3 3, file info 4, folder name 5, OK 6, Cancel
			// 7, Close 8; in manual mode file info starts at 1 and Close ends at 5.
			int tabindex=1;
			if (PManualF == false) {
				Wavwbtn.TabIndex =tabindex++;
				MP3btn.TabIndex =tabindex++;
				Atrac3btn.TabIndex =tabindex++;
			}
			FileInformatonbtn.TabIndex =tabindex++;
			DirectoryNamebtn.TabIndex =tabindex++;
			OKbtn.TabIndex =tabindex++;
			Cancelbtn.TabIndex =tabindex++;
			Closebtn.TabIndex =tabindex++;


			this.ScreenTool = new ToolTip();
			this.ScreenTool.SetToolTip(this.Closebtn , MnResource.GetString("Tool_DialogCloseBtn")); 
			this.ScreenTool.SetToolTip(this.OKbtn , MnResource.GetString("Tool_OKBtn")); 
			this.ScreenTool.SetToolTip(this.Cancelbtn , MnResource.GetString("Tool_CancelBtn")); 
			// These handlers change the Close button's colour to show whether the dialog has
			// focus.
			this.Activated += new System.EventHandler(this.SettingFILE_Activated);
			this.Deactivate += new System.EventHandler(this.SettingFILE_Deactivate);
        }
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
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

		#region Windows フォーム デザイナで生成されたコード 
      
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("FileE_SettingaBtn");
			this.Text = MnResource.GetString("FileE_SettingaBtn");
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SettingFile_Paint);
		}
		#endregion

		protected override void StaticDataMake()
		{
			base.StaticDataMake();
			Image upimg;
			upimg = MnResource.GetPicture("dialog_bar_e_png"); 
			// Cuts two 190x22 strips from the same bar image, at x 576 with y 72 and y 48.
			Tileimg = MnPaintLib.CreateClipImage(upimg,576,72,190,22);
			TileimgA = MnPaintLib.CreateClipImage(upimg,576,48,190,22);
			TitleStr = MnResource.GetString("FileE_SettingaBtn");
			string thew = MnResource.GetString("IMPORTFILES_Width");
			// Convert.ToInt16 throws if the resource string is not a number.
			TitleW = System.Convert.ToInt16(thew);
		}
		/// <summary>
		/// Handler wired in InitializeComponent that draws nothing.
		/// </summary>
		private void SettingFile_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}
		private void SettingFile_Paint_Base()
		{
			System.IO.Stream st;
			// The catch swallows any exception, whether from opening the resource or from building
			// the parts, and only writes a trace line.
			try
			{
				st = MnResource.GetXml("Dlg.xml");
				PartsMan = new MnPartsManager(this, st, "DlgBase");
				st.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
            #region イベント追加
			
			OKbtn = (MnButton)PartsMan.GetPartsObj("OK");
			Cancelbtn = (MnButton)PartsMan.GetPartsObj("Cancel");
			Closebtn = (MnButton)PartsMan.GetPartsObj("Close");
			OKbtn.ButtonName = MnResource.GetString("Vrf_OKBtn");
			// At 300x172 this puts OK at (103,137), Cancel at (199,137) and Close at (282,3).
			OKbtn.Location = new Point( this.Width-197, this.Height-35);
			Cancelbtn.ButtonName = MnResource.GetString("Dlg_Cancel");
			Cancelbtn.Location = new Point( this.Width-101, this.Height-35);
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			Closebtn.Location = new Point( this.Width-18, 3);
			// Cancel and Close are handled on click, while OK is handled on the start event by
			// btn_MnButtonStartEvent.
			PartsMan.MnButtonClick     += new EventHandler(Btn_MnButtonClickEvent);
			PartsMan.MnButtonStartEvent+= new EventHandler(btn_MnButtonStartEvent);
			#endregion
		}
		private void SettingFile_Paint_Format()
		{
			// The left panel has a fixed position and size and is only built in non-manual mode.
			LeftPanel = new DlgPanel();
			LeftPanel.Location = new Point( 9, 30);
			LeftPanel.Size = new Size(195, 133);
			LeftPanel.PanelTitle = MnResource.GetString("SetCD_Format");
			LeftPanel.BackColor = ColDef.BACK_COLOR_BULE;
			LeftPanel.PanelTitleColor = ColDef.DLG_Title_WHITE;
			System.IO.Stream st;
			try
			{
				st = MnResource.GetXml("Dlg.xml");
				PartsManLeft = new MnPartsManager(LeftPanel, st, "FileSettingDlgLeft");
				st.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			#region イベント情報記述
			Wavwbtn = (MnOnOffButton)PartsManLeft.GetPartsObj("WAVE_F");
			Wavwbtn.StringColor = ColDef.DLG_Title_BULE;
			Wavwbtn.OnText = Wavwbtn.OffText = MnResource.GetString("IMPORT_FILE_WAVE");
			Wavwbtn.BackColor = ColDef.BACK_COLOR_BULE;

			MP3btn = (MnOnOffButton)PartsManLeft.GetPartsObj("MP3_F");
			MP3btn.StringColor = ColDef.DLG_Title_BULE;
			MP3btn.OnText = MP3btn.OffText = MnResource.GetString("IMPORT_FILE_MP3");
			MP3btn.BackColor = ColDef.BACK_COLOR_BULE;

			Atrac3btn = (MnOnOffButton)PartsManLeft.GetPartsObj("ATRAC3_F");
			Atrac3btn.StringColor = ColDef.DLG_Title_BULE;
			Atrac3btn.OnText = Atrac3btn.OffText = MnResource.GetString("IMPORT_FILE_OPEN_MG");
			Atrac3btn.BackColor = ColDef.BACK_COLOR_BULE;
			#endregion
			//チェックセット
			Wavwbtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			// Every button is first reset to Off, then only those whose flag is true are turned
			// On, so each button matches its flag.
			this.MP3btn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			this.Atrac3btn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			if( WAVEF==true )
				Wavwbtn.CheckStatus = MnOnOffButton.BtnStatus.On;
			if( MP3F==true )
				MP3btn.CheckStatus = MnOnOffButton.BtnStatus.On;
			if( OMGF==true )
				Atrac3btn.CheckStatus = MnOnOffButton.BtnStatus.On;

			//ボタン共通登録
			this.Controls.Add(LeftPanel);
		}
		/// <summary>
		/// The priority panel sits at the left in manual mode and beside the format panel
		/// otherwise; its size follows the form, 278x94 at 300x172.
		/// </summary>
		private void SettingFile_Paint_Importing()
		{
			RightPanel = new DlgPanel();
			if (PManualF == true) {
				RightPanel.Location = new Point( 11, 33);
			}else{
				RightPanel.Location = new Point( 212, 30);
			}
			RightPanel.Size = new Size(this.Width-22, this.Height-78);
			RightPanel.PanelTitle = MnResource.GetString("SetFILE_Priority2");
			RightPanel.PanelTitleColor = ColDef.DLG_Title_WHITE;
			System.IO.Stream st;
			try
			{
				st = MnResource.GetXml("Dlg.xml");
				// Reassigns the shared manager field; the left panel's manager is no longer
				// referenced here.
				PartsManLeft = new MnPartsManager(RightPanel, st, "FileSettingDlgRight");
				st.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			#region イベント情報記述
			FileInformatonbtn = (MnOnOffButton)PartsManLeft.GetPartsObj("FileInformaton");
			FileInformatonbtn.StringColor = ColDef.DLG_Title_BULE;
			FileInformatonbtn.OnText = FileInformatonbtn.OffText = MnResource.GetString("IMPORT_FILE_FILEINFO");
			SizeF len;
			// Graphics.FromHwnd needs the form's window handle, so reading Handle here creates it
			// if it does not exist yet.
			Graphics g = Graphics.FromHwnd(this.Handle);
			len = g.MeasureString(FileInformatonbtn.OnText, this.Font, new SizeF(thisWidth, thisHeight));
			// Each button is as wide as its measured text plus 30 pixels; text that measures 120.6
			// becomes 150.
			FileInformatonbtn.Width  = (int)len.Width+30;
			FileInformatonbtn.BackDraw +=new MnOnOffButton.BackDrawEventHandler(this.FileInformatonbtn_BackDraw);
					
			DirectoryNamebtn = (MnOnOffButton)PartsManLeft.GetPartsObj("DirectoryName");
			DirectoryNamebtn.StringColor = ColDef.DLG_Title_BULE;
			DirectoryNamebtn.OnText = DirectoryNamebtn.OffText = MnResource.GetString("IMPORT_FILE_FOLDERNAME");
			len = g.MeasureString(DirectoryNamebtn.OnText, this.Font, new SizeF(thisWidth, thisHeight));
			DirectoryNamebtn.Width = (int)len.Width+30;
			DirectoryNamebtn.BackDraw +=new MnOnOffButton.BackDrawEventHandler(this.DirectoryNamebtn_BackDraw);

			Radiobox = (MnRadioBox)PartsManLeft.GetPartsObj("ImportingPriority");
			// Uses thisWidth, so at 300 the radio box is 240 wide.
			Radiobox.Width = this.thisWidth-60;
			Radiobox.BackDraw +=new MnRadioBox.BackDrawEventHandler(this.Radiobox_BackDraw);
			#endregion
			//チェックセット
			FileInformatonbtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			// Exactly one of the two buttons ends up On: folder name if ImportPri is true, file
			// information otherwise.
			DirectoryNamebtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			if( ImportPri == true )
				DirectoryNamebtn.CheckStatus = MnOnOffButton.BtnStatus.On;
			else
			   FileInformatonbtn.CheckStatus = MnOnOffButton.BtnStatus.On;

			//ボタン共通登録
			this.Controls.Add(RightPanel);
		}
		/// <summary>
		/// Cancel and Close both end the dialog with Cancel; any other button name falls through
		/// with no effect.
		/// </summary>
		private void  Btn_MnButtonClickEvent(Object sender,EventArgs e)
		{
			string thebtnname =((MnButton)sender).Name;
			switch( thebtnname)
			{
				case "Cancel":
				case "Close":
					DialogResult = System.Windows.Forms.DialogResult.Cancel;
					break;
			}
		}
		/// <summary>
		/// Handles OK: it rebuilds the flags from the buttons and closes with OK only when the
		/// selection passes the check.
		/// </summary>
		private void  btn_MnButtonStartEvent(Object sender,EventArgs e)
		{
			string thebtnname =((MnButton)sender).Name;
			switch( thebtnname)
			{
				case "OK":
					bool okf=true;
					if (PManualF == false) {
						// The three format flags are rebuilt from the buttons only outside manual
						// mode; in manual mode they keep their constructor values.
						this.omgF=false;
						this.mp3F=false;
						this.waveF=false;
						if(Wavwbtn.CheckStatus == MnOnOffButton.BtnStatus.On)
							waveF=true;
						if(MP3btn.CheckStatus == MnOnOffButton.BtnStatus.On)
							mp3F=true;
						if(Atrac3btn.CheckStatus == MnOnOffButton.BtnStatus.On)
							omgF=true;
						// If no format is selected, a warning is shown and okf stays false, so the
						// dialog stays open; the fields have still been overwritten.
						if(omgF==false && mp3F==false && waveF==false)
						{
							MessageBoxDlg infodlg = new MessageBoxDlg(WARNINGTITLE,MnResource.GetString("SettingFile_Err0"),"W",DialogResult.OK, "", DialogResult.OK, OKBTN);
							infodlg.ShowDialog();
							okf=false;
						}
					}
				// The priority flag is updated even when the format check failed.
				this.importPri=false;
				if(DirectoryNamebtn.CheckStatus == MnOnOffButton.BtnStatus.On)
					importPri=true;

				if(okf==true) DialogResult = System.Windows.Forms.DialogResult.OK;
				// Puts the OK button back to Normal whether or not the dialog closes.
				OKbtn.ButtonStatus = MnButton.BtnStatus.Normal;
				break;
			}
		}
		
		/// <summary>
		/// WAVEファイル取込み
		/// </summary>
		public bool WAVEF
		{
			set { this.waveF = value; } 
			get { return this.waveF; } 
		}
		/// <summary>
		/// ATRAC3ファイル取込み
		/// </summary>
		public bool OMGF
		{
			set { this.omgF = value; } 
			get { return this.omgF; } 
		}
		/// <summary>
		/// MP3ファイル取込み
		/// </summary>
		public bool MP3F
		{
			set { this.mp3F = value; } 
			get { return this.mp3F; } 
		}
		/// <summary>
		/// 取込み優先
		/// </summary>
		public bool ImportPri
		{
			set { this.importPri = value; } 
			get { return this.importPri; } 
		}
		/// <summary>
		/// 手動ソース転送
		/// </summary>
		public bool ManualF
		{
			// Only stores the flag and repaints; panels chosen in the constructor are not rebuilt.
			set{ this.PManualF=value;this.Invalidate();}
			get{ return this.PManualF;}
		}
		// イベントをアクティブに遅れた場合。
		private void SettingFILE_Activated(object sender, System.EventArgs e)
		{
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}
		// イベントが反対に送られるときに発生します
		private void SettingFILE_Deactivate(object sender, System.EventArgs e)
		{
			// The darker grey marks the dialog as inactive; Activated restores the lighter grey.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		/// <summary>
		/// Each BackDraw handler passes its control's location, size and the form height to
		/// CntrlBlueBackDraw using the Graphics of the paint event.
		/// </summary>
		private void FileInformatonbtn_BackDraw  (object sender,System.Windows.Forms.PaintEventArgs e)
		{
			Point location;
			Point partLocation = FileInformatonbtn.Location;
			location = new Point(partLocation.X,FileInformatonbtn.Location.Y);
			CntrlBlueBackDraw(location,FileInformatonbtn.Size,e.Graphics,this.Height);
		}
		private void DirectoryNamebtn_BackDraw  (object sender,System.Windows.Forms.PaintEventArgs e)
		{
			Point location;
			Point partLocation = DirectoryNamebtn.Location;
			location = new Point(partLocation.X,DirectoryNamebtn.Location.Y);
			CntrlBlueBackDraw(location,DirectoryNamebtn.Size,e.Graphics,this.Height);
		}
		private void Radiobox_BackDraw  (object sender,System.Windows.Forms.PaintEventArgs e)
		{
			Point location;
			Point partLocation = Radiobox.Location;
			location = new Point(partLocation.X,Radiobox.Location.Y);
			CntrlBlueBackDraw(location,Radiobox.Size,e.Graphics,this.Height);
		}
	}
}
