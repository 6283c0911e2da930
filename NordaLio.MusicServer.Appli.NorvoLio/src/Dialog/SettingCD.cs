/*
 * Shows a modal recording-settings dialog for CD import and hands the user's choices back through
 * four public properties. The constructor copies the auto-eject and disc-text settings from the
 * CDRip.CDRipVirtual it is given. It then builds, in order, the base buttons, the format and
 * bitrate panel, the optional auto-eject panel and the CD-information panel, each from a named
 * section of Dlg.xml through an MnPartsManager. Format buttons rebuild the bitrate drop-down from
 * that object's matching bitrate list, and the drop-down menus and combo boxes copy their
 * selection into the drop-down button text. OK writes codec, bitrate, text source and auto-eject
 * into the properties and sets DialogResult.OK; Cancel and Close set DialogResult.Cancel and
 * change no property.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// Fixed 400×275 dialog on the DialogScreen2 base; its controls are taken from Dlg.xml part
	/// definitions, not created by the designer code below.
	/// </summary>
	public class SettingCD : Screen.DialogScreen2
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Manager for the DlgBase parts; it supplies OK, Cancel and Close and raises MnButtonClick
		/// for them, which Btn_MnButtonClickEvent tells apart by button name.
		/// </summary>
		private Common.MnPartsManager PartsMan;
		/// <summary>
		/// Reused by three sections: the format panel, then the auto-eject panel if shown, then the
		/// information panel each assign a new manager here, so it ends up holding the last one.
		/// Each section fetches its parts right after building the manager, so the overwrite loses
		/// no control reference.
		/// </summary>
		private Common.MnPartsManager PartsManLeft;

		// ボタン
		private MnControl.MnButton OKbtn;
		private MnControl.MnButton Cancelbtn;
		private MnControl.MnButton Closebtn;

		// フォーマット
		private MnControl.MnOnOffButton Wavwbtn;
		private MnControl.MnOnOffButton Atrac3btn;
		private MnControl.MnOnOffButton Atrac3plusbtn;
		private MnControl.MnRadioBox AudioFormat;

		// ビットレート
		private MnControl.MnDropDown BitRateDrop;
		/// <summary>
		/// Set together with every rebuild of the bitrate items and in the same order, so a combo
		/// index is also an index into this list.
		/// </summary>
		private System.Collections.ArrayList CurBitrateArray;	//	選択中のビットレート配列

		// CDDB/CDText
		private MnControl.MnDropDown DDboxCDInfo;

		// Auto Eject
		private MnControl.MnOnOffButton EjectOFFbtn;
		private MnControl.MnOnOffButton EjectONbtn;
		private MnControl.MnRadioBox Ejectbox;
		/// <summary>
		/// Copy of the constructor flag; when false the auto-eject panel and its buttons are never
		/// created, so each use of EjectONbtn or EjectOFFbtn is guarded by it.
		/// </summary>
		private Boolean AutoEjectShowF;

		private DlgPanel LeftPanel;
		private DlgPanel RightPanelUp;
		private DlgPanel RightPanelDown;

		/// <summary>
		/// Source of the starting settings and of the three bitrate lists; this dialog reads it but
		/// does not write to it.
		/// </summary>
		private CDRip.CDRipVirtual	CDRipV;
		
		// public
		private Library.McVirtualMan.Codec	ConvertCodec;				//	エンコードフォーマット(Wave/AT3/ATPlus)
		/// <summary>
		/// Results for the caller: only the OK branch of Btn_MnButtonClickEvent writes codecType
		/// and curBitrate, so after Cancel or Close they keep the default values of their types.
		/// </summary>
		private Library.McVirtualMan.Codec	codecType;					//	フォーマットタイプ(Wave/AT3/ATPlus)
		private int						curBitrate;					//　　Bitrate
		public Library.McVirtualMan.Codec CodecType {
			set {
				codecType 	= value;
			}
			get {
				return codecType;
			}
		}
		public int CurBitrate {
			set {
				curBitrate = value;
			}
			get {
				return curBitrate;
			}
		}

		/// <summary>
		/// Starts as CDRipV.AutoEjectF and is overwritten on OK only when the auto-eject panel is
		/// shown, so with the panel hidden the caller gets the original value back.
		/// </summary>
		private Boolean	autoEjectF;
		public Boolean AutoEjectF {
			set {
				autoEjectF = value;
			}
			get {
				return autoEjectF;
			}
		}

		// CDDB/CDText
		private Library.McVirtualMan.DiscTextInfo curTextInfo;
		/// <summary>
		/// Starts as CDRipV.CurTextInfo; it selects the initial CD-information entry and the entry
		/// restored whenever that drop-down opens, and OK replaces it with the chosen entry.
		/// </summary>
		public Library.McVirtualMan.DiscTextInfo CurTextInfo {
			set {
				curTextInfo = value;
			}
			get {
				return curTextInfo;
			}
		}

		/// <summary>
		/// 「録音設定」ダイアログのコンストラクタ。
		/// </summary>
		/// <param name="cdripv">CD−DAアクセス用ビジネスロジック。</param>
		public SettingCD(CDRip.CDRipVirtual cdripv, Boolean AutoEjectShow) : base(400, 275)
		{
			// Sets the same 400×275 size passed to the base; the button positions in
			// SettingCD_Paint_Base are computed from this Width and Height.
			this.Size = new System.Drawing.Size(400,275);
			this.Font = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), 14, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			//
			// 必要なコンストラクタ コードです。
			//
			InitializeComponent();
			// CDRipV must be set before the Paint helpers run, since the format panel reads its
			// codec and bitrate lists and the eject and information panels read the two values
			// copied next.
			this.CDRipV		= cdripv;

			this.AutoEjectF 	= this.CDRipV.AutoEjectF;
			this.CurTextInfo	= this.CDRipV.CurTextInfo;

			this.AutoEjectShowF = AutoEjectShow;

			//
			// ダイアログ表示初期化
			//
			StaticDataMake();
			// Order matters: the base parts come first, and the tab-order code below needs every
			// control these calls create; the auto-eject controls exist only when AutoEjectShowF
			// is true.
			this.SettingCD_Paint_Base();
			this.SettingCD_Paint_Format();

			if (AutoEjectShowF) this.SettingCD_Paint_AutoEject();

			this.SettingCD_Paint_Information();

			// キーボードからのアクセスをサポートする為、フォーカス順を明示
			int i = 1;
			// Indices run from 1: with the eject panel shown, WAVE 1, ATRAC3plus 2, bitrate 3,
			// eject ON 4, eject OFF 5, CD information 6, OK 7, Cancel 8, Close 9; without it, CD
			// information becomes 4 and Close 7.
			this.Wavwbtn.TabIndex 		= i; i++;
			// The ATRAC3 choice is hidden and ATRAC3plus takes its place. If CDRipV already uses
			// ATRAC3, the hidden button was set On by the format panel, and OK returns ATRAC3 as
			// long as it stays On.
			this.Atrac3btn.Hide();
			this.Atrac3plusbtn.Location	= this.Atrac3btn.Location;			// 非表示になった物はタブキーによるフォーカスが出来ないため、上順ボタンを移動
			this.Atrac3plusbtn.TabIndex 	= i; i++;
			this.BitRateDrop.TabIndex 	= i; i++;

			if (AutoEjectShowF)
			{
			this.EjectONbtn.TabIndex 	= i; i++;
			this.EjectOFFbtn.TabIndex 	= i; i++;
			}

			this.DDboxCDInfo.TabIndex 	= i; i++;
			this.OKbtn.TabIndex 		= i; i++;	// OK
			this.Cancelbtn.TabIndex 	= i; i++;	// キャンセル
			this.Closebtn.TabIndex 		= i; i++;	// 閉じる

			// Registered last, after every control exists, because both handlers recolour
			// Closebtn.
			this.Activated += new EventHandler(SettingCD_Activated);
			this.Deactivate += new EventHandler(SettingCD_Deactivate);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases the designer container only on an explicit dispose, then lets the base form
			// dispose its child controls.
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
			this.Name = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("CDRip_Menu_RecSet");
			this.Text = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("CDRip_Menu_RecSet");
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SettingCD_Paint);
		}
		#endregion

		/// <summary>
		/// Runs the base setup first, then replaces the title-bar images, title text and title
		/// width with this dialog's own values.
		/// </summary>
		protected override void StaticDataMake()
		{
			base.StaticDataMake();

			// タイトル画像
			System.Drawing.Image TempImage		= Resource.MnResource.GetPicture("dialog_bar_e_png");
			// Both title images are 270×22 cuts from the same bitmap at x 576: Tileimg from y 24
			// and TileimgA from y 0.
			this.Tileimg 			= MnControl.Lib.MnPaintLib.CreateClipImage(
				TempImage, 576, 24, 270, 22);
			this.TileimgA 			= MnControl.Lib.MnPaintLib.CreateClipImage(
				TempImage, 576, 0, 270, 22);

			// 文字列
			this.TitleStr 			= Resource.MnResource.GetString("FileE_SettingaBtn");
			string s				= Resource.MnResource.GetString("RECORD_FROM_CD_Width");
			// The width is stored as text in the resources; Convert.ToInt16 throws FormatException
			// if it is not a whole number and OverflowException above 32767.
			this.TitleW 			= System.Convert.ToInt16(s);
		}

		private void SettingCD_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}
		/// <summary>
		/// 「録音設定」ベース画面を描画します。
		/// </summary>
		/// <nodoc />
		private void SettingCD_Paint_Base()
		{
			Stream xmlStream;

			// On any failure only a trace line is written. PartsMan then stays null and the first
			// GetPartsObj call below throws NullReferenceException, so the dialog cannot open
			// without the DlgBase section; the other panel sections follow the same pattern.
			try
			{
				xmlStream	= Resource.MnResource.GetXml("Dlg.xml");
				PartsMan	= new Common.MnPartsManager(this, xmlStream, "DlgBase");
				xmlStream.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			this.OKbtn 			= (MnControl.MnButton)PartsMan.GetPartsObj("OK");
			this.OKbtn.ButtonName	= Resource.MnResource.GetString("Dlg_OK");
			// With Width 400 and Height 275, OK sits at (203, 240), Cancel at (299, 240) and the
			// close box at (382, 3) in the title bar.
			this.OKbtn.Location		= new System.Drawing.Point( this.Width - 197, this.Height - 35 );

			this.Cancelbtn 			= (MnControl.MnButton)PartsMan.GetPartsObj("Cancel");
			this.Cancelbtn.ButtonName = Resource.MnResource.GetString("Dlg_Cancel");
			this.Cancelbtn.Location	= new System.Drawing.Point( this.Width - 101, this.Height - 35 );

			this.Closebtn 			= (MnControl.MnButton)PartsMan.GetPartsObj("Close");
			this.Closebtn.BackColor	= Common.ColDef.DLG_BARCOLOR_LGRAY;
			this.Closebtn.Location	= new System.Drawing.Point( this.Width - 18, 3 );

			// One handler serves all three buttons and tells them apart by Name, so its cases must
			// match the part names in Dlg.xml.
			this.PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);
		}
		/// <summary>
		/// 「録音設定」フォーマットタブを描画します。
		/// </summary>
		/// <nodoc />
		private void SettingCD_Paint_Format()
		{
			// 左側のパネル作成
			this.LeftPanel 		= new DlgPanel(193, 185);
			// Spans the dialog width below the title bar, 378 wide from x 11 and from y 33 to 127,
			// with one title for the format choices and a second one for the bitrate.
			this.LeftPanel.Location = new System.Drawing.Point(11,33);
			this.LeftPanel.Size		= new System.Drawing.Size(378,94);
			this.LeftPanel.PanelTitle 	= Resource.MnResource.GetString("Prop_Codec"); 	// 録音条件
			this.LeftPanel.PanelTitle2 	= Resource.MnResource.GetString("Porp_Bitrate");
			this.LeftPanel.PanelTitleColor = Common.ColDef.DLG_Title_WHITE;	// タイトルの文字色

			Stream xmlStream;

			try
			{
				xmlStream	= Resource.MnResource.GetXml("Dlg.xml");
				PartsManLeft	= new Common.MnPartsManager(LeftPanel, xmlStream, "SettingDlgLeft");
				xmlStream.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// Each format button shows the same text in both states; its click handler acts only
			// when the click leaves it On.
			this.Wavwbtn 			= (MnControl.MnOnOffButton)PartsManLeft.GetPartsObj("WAVE");
			this.Wavwbtn.OnText 	= this.Wavwbtn.OffText = Resource.MnResource.GetString("IMPORT_FILE_WAVE");
			this.Wavwbtn.StringColor= Common.ColDef.DLG_Title_BULE;
			this.Wavwbtn.Width		= 160;
			this.Wavwbtn.Location	= new System.Drawing.Point(0, 6);
			this.Wavwbtn.MnButtonClickEvent	+= new System.EventHandler(this.BtnWave_Click);
			this.Wavwbtn.BackDraw	+= new MnControl.MnOnOffButton.BackDrawEventHandler(this.Wavwbtn_BackDraw);

			this.Atrac3btn 			= (MnControl.MnOnOffButton)PartsManLeft.GetPartsObj("ATRAC3");
			this.Atrac3btn.OnText 	= this.Atrac3btn.OffText = Resource.MnResource.GetString("Convert_ATRAC3");
			this.Atrac3btn.StringColor = Common.ColDef.DLG_Title_BULE;
			this.Atrac3btn.Width		= 160;
			this.Atrac3btn.MnButtonClickEvent	+= new System.EventHandler(this.BtnATRAC3_Click);
			this.Atrac3btn.BackDraw	+= new MnControl.MnOnOffButton.BackDrawEventHandler(this.Atrac3btn_BackDraw);

			this.Atrac3plusbtn 			= (MnControl.MnOnOffButton)PartsManLeft.GetPartsObj("ATRAC3plus");
			this.Atrac3plusbtn.OnText 	= this.Atrac3plusbtn.OffText = Resource.MnResource.GetString("Convert_ATRAC3plus");
			this.Atrac3plusbtn.StringColor	= Common.ColDef.DLG_Title_BULE;
			this.Atrac3plusbtn.Width		= 160;
			this.Atrac3plusbtn.MnButtonClickEvent	+= new System.EventHandler(this.BtnATRAC3plus_Click);
			this.Atrac3plusbtn.BackDraw	+= new MnControl.MnOnOffButton.BackDrawEventHandler(this.Atrac3plusbtn_BackDraw);

			this.AudioFormat 	= (MnControl.MnRadioBox)PartsManLeft.GetPartsObj("AudioFormat");
			this.AudioFormat.Location 	= new System.Drawing.Point(12, 31);
			this.AudioFormat.Width	= 170;
			this.AudioFormat.Height = 60;
			this.AudioFormat.BackDraw 	+= new MnControl.MnRadioBox.BackDrawEventHandler(this.AudioFormat_BackDraw);

			this.BitRateDrop = (MnControl.MnDropDown)PartsManLeft.GetPartsObj("BitRateDrop");
			this.BitRateDrop.StringColor	= Common.ColDef.DLG_Title_BULE;
			this.BitRateDrop.Location	= new System.Drawing.Point(228, 46);
			this.BitRateDrop.ComboBox.Width	= 115;
			// The list starts empty, so only the codec branch below fills it.
			this.BitRateDrop.ComboBox.Items.Clear();

			// 現在のCDのパラメータに基づいて、IMPORT画面を再構成する。
			// エンコードの種類のラジオボタン。
			// エンコードのビットレートのドロップダウンボックス。
			this.Wavwbtn.CheckStatus		= MnControl.MnOnOffButton.BtnStatus.Off;
			// All three buttons start Off, so afterwards exactly one is On, or none for a codec
			// outside the three filled cases.
			this.Atrac3btn.CheckStatus		= MnControl.MnOnOffButton.BtnStatus.Off;
			this.Atrac3plusbtn.CheckStatus	= MnControl.MnOnOffButton.BtnStatus.Off;
			int i;
			int index;

			// The stored codec decides which button is On, which list fills the drop-down, and
			// what CurBitrateArray holds.
			this.ConvertCodec	= CDRipV.CodecType;
			switch(this.ConvertCodec) {
				case	Library.McVirtualMan.Codec.ATRAC3:	//0x0010:
					this.Atrac3btn.CheckStatus	= MnControl.MnOnOffButton.BtnStatus.On;
					this.CurBitrateArray	= CDRipV.Atrac3Bitrate;
					// Each rate is shown in whole kilobits per second: 128000 becomes "128" plus
					// the localized unit, and integer division drops the remainder, so 1411200
					// shows as 1411.
					for( i=0; i<CDRipV.Atrac3Bitrate.Count; i++ )
					{
						this.BitRateDrop.ComboBox.Items.Add( (int)(CDRipV.Atrac3Bitrate[i]) / 1000 + Resource.MnResource.GetString("CDRip_kbps") );
					}

					//現在のビットレートを表示。
					index = CDRipV.Atrac3Bitrate.BinarySearch(CDRipV.CurBitrate);
					// BinarySearch works only on a list sorted in ascending order and needs the
					// stored rate to equal an entry exactly; a miss returns a negative index, and
					// the first entry is selected instead. The other two cases do the same.
					if (index >= 0) {
						this.BitRateDrop.ComboBox.SelectedIndex	= index;
					}
					else {
						this.BitRateDrop.ComboBox.SelectedIndex	= 0;
					}
					break;
				case	Library.McVirtualMan.Codec.ATRAC3plus:	//0x0012:
					this.Atrac3plusbtn.CheckStatus	= MnControl.MnOnOffButton.BtnStatus.On;
					this.CurBitrateArray	= CDRipV.Atrac3PlusBitrate;
					for( i=0; i<CDRipV.Atrac3PlusBitrate.Count; i++ )
					{
						this.BitRateDrop.ComboBox.Items.Add( (int)(CDRipV.Atrac3PlusBitrate[i]) / 1000 + Resource.MnResource.GetString("CDRip_kbps") );
					}

					//現在のビットレートを表示。
					index = CDRipV.Atrac3PlusBitrate.BinarySearch(CDRipV.CurBitrate);
					if (index >= 0) {
						this.BitRateDrop.ComboBox.SelectedIndex	= index;
					}
					else {
						this.BitRateDrop.ComboBox.SelectedIndex	= 0;
					}
					break;
				// WAVE also gets a bitrate list, CDRipV.WaveBitrate, and is handled the same way
				// as the two ATRAC formats.
				case	Library.McVirtualMan.Codec.PCM:		//0x0001:
					this.Wavwbtn.CheckStatus		= MnControl.MnOnOffButton.BtnStatus.On;
					this.CurBitrateArray	= CDRipV.WaveBitrate;
					for( i=0; i<CDRipV.WaveBitrate.Count; i++) {
						this.BitRateDrop.ComboBox.Items.Add( (int)(CDRipV.WaveBitrate[i]) / 1000 + Resource.MnResource.GetString("CDRip_kbps") );
					}

					//現在のビットレートを表示。
					index = CDRipV.WaveBitrate.BinarySearch(CDRipV.CurBitrate);
					if (index >= 0) {
						this.BitRateDrop.ComboBox.SelectedIndex	= index;
					}
					else {
						this.BitRateDrop.ComboBox.SelectedIndex	= 0;
					}
					break;
				// Leaves every radio button Off and CurBitrateArray unset.
				case	Library.McVirtualMan.Codec.ADPCM_G726:		//0x0011:
					break;
			}
			// Items[SelectedIndex] needs one of the three cases above to have chosen an index. For
			// WAVE2 or any other codec, the list stays empty, SelectedIndex is -1 and the button
			// keeps its text until a format is picked. Each bitrate list must also hold at least
			// one entry, or setting SelectedIndex to 0 throws.
			if (this.BitRateDrop.ComboBox.SelectedIndex >= 0) {
				this.BitRateDrop.DownButton.ButtonName	=	this.BitRateDrop.ComboBox.Items[this.BitRateDrop.ComboBox.SelectedIndex].ToString();
			}
		
			// The handlers are attached only after the initial selection, so that selection raises
			// none of them; this is why the button text is set by hand just above.
			this.BitRateDrop.ComboBox.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
			this.BitRateDrop.MenuSelect		+= new MnControl.MnDropDown.MenuSelectEventHandler(this.BitRateDrop_MenuSelect);
			// Opening the list selects the rate stored in CDRipV again; see
			// BitRateDropMenu_DropDown.
			this.BitRateDrop.ComboBox.DropDown += new EventHandler(this.BitRateDropMenu_DropDown);

			this.Controls.Add(LeftPanel);
		}

		private void SettingCD_Paint_Information()
		{
			//SettingCD_Paint_Information CDDB表示形式。
			this.RightPanelUp = new DlgPanel();
			// Lower right, spanning x 203 to 389 below the format panel, beside the auto-eject
			// panel at x 11 to 193.
			this.RightPanelUp.Location		= new System.Drawing.Point(203,136);
			this.RightPanelUp.Size			= new System.Drawing.Size(186,94);
			this.RightPanelUp.PanelTitle	= Resource.MnResource.GetString("SetCD_Information");
			this.RightPanelUp.PanelTitleColor	= Common.ColDef.DLG_Title_WHITE;	// タイトルの文字色
			this.RightPanelUp.BackColor		= Common.ColDef.BACK_COLOR_BULE;

			Stream xmlStream;

			try
			{
				xmlStream	= Resource.MnResource.GetXml("Dlg.xml");
				PartsManLeft	= new Common.MnPartsManager(RightPanelUp, xmlStream, "SettingDlgRightUp");
				xmlStream.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			this.DDboxCDInfo 	= (MnControl.MnDropDown)PartsManLeft.GetPartsObj("CDDB2orCDTextDrop");
			this.DDboxCDInfo.StringColor	= Common.ColDef.DLG_Title_BULE;
			this.DDboxCDInfo.Location	= new System.Drawing.Point(36, 46);
			this.DDboxCDInfo.ComboBox.Items.Clear();
			string[] menu = { NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("SetCD_Information_CDDB2"), NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("SetCD_Information_CDTEXT")};
			// Index 0 must be the CDDB entry and index 1 the CD-Text entry, because the initial
			// selection below and the OK handler both map indices to DiscTextInfo in that order.
			this.DDboxCDInfo.MenuItems = menu;
			// Any DiscTextInfo value other than CDDB selects the CD-Text entry.
			if (CurTextInfo == Library.McVirtualMan.DiscTextInfo.CDDB) {
				this.DDboxCDInfo.ComboBox.SelectedIndex = 0;
			}
			else {
				this.DDboxCDInfo.ComboBox.SelectedIndex = 1;
			}
			// Set by hand because the SelectedIndexChanged handler is attached only on the next
			// line.
			this.DDboxCDInfo.DownButton.ButtonName	= this.DDboxCDInfo.ComboBox.Items[this.DDboxCDInfo.ComboBox.SelectedIndex].ToString();
			this.DDboxCDInfo.ComboBox.SelectedIndexChanged += new EventHandler(this.DDboxCDInfo_SelectedIndexChanged);
			this.DDboxCDInfo.MenuSelect		+= new MnControl.MnDropDown.MenuSelectEventHandler(this.DDboxCDInfo_MenuSelect);
			this.DDboxCDInfo.ComboBox.DropDown += new EventHandler(this.ComboBox_DropDown);
			this.Controls.Add(RightPanelUp);
		}

		private void SettingCD_Paint_AutoEject()
		{
			// Lower-left panel, 182×94 at (11, 136). When AutoEjectShowF is false this method is
			// not called and that area stays empty.
			this.RightPanelDown = new DlgPanel();
			this.RightPanelDown.Location		= new System.Drawing.Point(11,136);
			this.RightPanelDown.Size			= new System.Drawing.Size(182,94);
			this.RightPanelDown.PanelTitle		= Resource.MnResource.GetString("SetCD_AutoEject");
			this.RightPanelDown.PanelTitleColor	= Common.ColDef.DLG_Title_WHITE;	// タイトルの文字色

			Stream xmlStream;

			try
			{
				xmlStream	= Resource.MnResource.GetXml("Dlg.xml");
				PartsManLeft	= new Common.MnPartsManager(RightPanelDown, xmlStream, "SettingDlgRightDown");
				xmlStream.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			this.EjectOFFbtn 	= (MnControl.MnOnOffButton)PartsManLeft.GetPartsObj("AutoEjectOFF");
			this.EjectOFFbtn.StringColor= Common.ColDef.DLG_Title_BULE;
			this.EjectOFFbtn.Location	= new System.Drawing.Point(0, 26);
			this.EjectOFFbtn.OnText 	= this.EjectOFFbtn.OffText = Resource.MnResource.GetString("SetCD_AutoEject_OFF");
			this.EjectOFFbtn.BackDraw	+= new MnControl.MnOnOffButton.BackDrawEventHandler(this.EjectOFFbtn_BackDraw);

			this.EjectONbtn 	= (MnControl.MnOnOffButton)PartsManLeft.GetPartsObj("AutoEjectON");
			this.EjectONbtn.StringColor	= Common.ColDef.DLG_Title_BULE;
			this.EjectONbtn.OnText 		= this.EjectONbtn.OffText = Resource.MnResource.GetString("SetCD_AutoEject_ON");
			this.EjectONbtn.BackDraw	+= new MnControl.MnOnOffButton.BackDrawEventHandler(this.EjectONbtn_BackDraw);

			this.Ejectbox		= (MnControl.MnRadioBox)PartsManLeft.GetPartsObj("AutoEject");
			this.Ejectbox.BackDraw	+= new MnControl.MnRadioBox.BackDrawEventHandler(this.Ejectbox_BackDraw);

			//現在のCDのパラメータに基づいて、IMPORT画面を再構成する。
			//エンコードの種類のラジオボタン。
			EjectOFFbtn.CheckStatus = MnControl.MnOnOffButton.BtnStatus.Off;
			// Both buttons start Off and exactly one is then set On from AutoEjectF, so the OK
			// handler can read the ON button alone.
			EjectONbtn.CheckStatus 	= MnControl.MnOnOffButton.BtnStatus.Off;
			if (AutoEjectF == true)
			{
				this.EjectONbtn.CheckStatus	= MnControl.MnOnOffButton.BtnStatus.On;
			}
			else {
				this.EjectOFFbtn.CheckStatus = MnControl.MnOnOffButton.BtnStatus.On;
			}

			this.Controls.Add(RightPanelDown);
		}

		/// <summary>
		/// 左側のパネルの背景の描画
		/// </summary>
		/// <nodoc />
		protected void LeftPanel_Paint(object sender, PaintEventArgs e)
		{
		}

		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			// Only PartsMan raises this event, so sender is one of the three DlgBase buttons; a
			// name that matches no case leaves DialogResult untouched and the dialog open.
			MnControl.MnButton button = (MnControl.MnButton)sender;
			switch( button.Name )
			{
				case "OK":
					// The bitrate is read from CurBitrateArray at the combo's index. This works
					// only because the combo items were added from that same array in the same
					// order. With no bitrate listed (a codec the dialog opened with but does not
					// offer, and no format picked since), the codec and bitrate stay as they were.
					// Any other state that is neither WAVE nor ATRAC3 ends up as ATRAC3PLUS.
					if (this.BitRateDrop.ComboBox.SelectedIndex < 0) {
						this.CodecType				= this.CDRipV.CodecType;
						this.CurBitrate 			= this.CDRipV.CurBitrate;
					}
					else if (	// 選択中Btn  値の引数の取得
						this.Wavwbtn.CheckStatus == MnControl.MnOnOffButton.BtnStatus.On )
					{
						this.CodecType				= Library.McVirtualMan.Codec.PCM;
						this.CurBitrateArray 			= this.CDRipV.WaveBitrate;
						this.CurBitrate 			= (int)CurBitrateArray[this.BitRateDrop.ComboBox.SelectedIndex];
					}
					else if (
						this.Atrac3btn.CheckStatus == MnControl.MnOnOffButton.BtnStatus.On )
					{
						this.CodecType 				= Library.McVirtualMan.Codec.ATRAC3;
						this.CurBitrateArray 			= this.CDRipV.Atrac3Bitrate;
						this.CurBitrate 			= (int)CurBitrateArray[this.BitRateDrop.ComboBox.SelectedIndex];
					}
					else {
						this.CodecType 				= Library.McVirtualMan.Codec.ATRAC3plus;
						this.CurBitrateArray 			= this.CDRipV.Atrac3PlusBitrate;
						this.CurBitrate 			= (int)CurBitrateArray[this.BitRateDrop.ComboBox.SelectedIndex];
					}

					// CDDBorCDText
					if (this.DDboxCDInfo.ComboBox.SelectedIndex == 0) {
						// Index 0 is the CDDB entry of the menu built in
						// SettingCD_Paint_Information; any other index, including -1, maps to
						// CD-Text.
						this.CurTextInfo	 		= Library.McVirtualMan.DiscTextInfo.CDDB;
					}
					else {
						this.CurTextInfo	 		= Library.McVirtualMan.DiscTextInfo.CDText;
					}

					// AutoEject
					if (AutoEjectShowF) {
						// The eject buttons exist only when their panel was built; otherwise
						// AutoEjectF keeps the value copied from CDRipV.
						if (this.EjectONbtn.CheckStatus == MnControl.MnOnOffButton.BtnStatus.On)
						{
							AutoEjectF = true;
						}
						else {
							AutoEjectF = false;
						}
					}

					// On a form shown with ShowDialog, setting DialogResult closes it with that
					// result.
					DialogResult = System.Windows.Forms.DialogResult.OK;
				    break;
				case "Cancel":
					DialogResult = System.Windows.Forms.DialogResult.Cancel;
					break;
				// The title-bar close box ends the dialog the same way as Cancel.
				case "Close":
					// 閉じる。
					DialogResult = System.Windows.Forms.DialogResult.Cancel;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Waveボタンを押された時のイベント                    
		/// </summary>
		/// <nodoc />
		private void BtnWave_Click(object sender, System.EventArgs e)
		{
			// Nothing happens unless the click left this button On.
			if (	// 選択中Btn  値の引数の取得
				Wavwbtn.CheckStatus != MnControl.MnOnOffButton.BtnStatus.On )
			{
				return;
			}

			// 録音タイプの変更
			this.ConvertCodec		= Library.McVirtualMan.Codec.PCM;		// Waveで設定
			this.CurBitrateArray 	= this.CDRipV.WaveBitrate;

			// bitrateの更新
			this.BitRateDrop.ComboBox.Items.Clear();
			for( int i=0; i<this.CDRipV.WaveBitrate.Count; i++ ) {
				// The rebuilt items use a fixed "Kbps" suffix, not the localized CDRip_kbps text
				// used when the dialog opens.
				this.BitRateDrop.ComboBox.Items.Add( (int)(this.CDRipV.WaveBitrate[i]) / 1000 + "Kbps" );
			}

			// The match is made against CDRipV.CurBitrate, the rate the dialog opened with, so
			// switching formats and back does not keep a rate picked earlier in the dialog.
			int cur = CDRipV.WaveBitrate.BinarySearch(CDRipV.CurBitrate);
			if (cur < 0) {
				this.BitRateDrop.ComboBox.SelectedIndex	= 0;
			}
			else {
				this.BitRateDrop.ComboBox.SelectedIndex	= cur;
			}
			// Invalidate repaints the drop-down button with its new text.
			this.BitRateDrop.DownButton.ButtonName	= this.BitRateDrop.ComboBox.Items[this.BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRateDrop.DownButton.Invalidate();
		}

		/// <summary>
		/// ATRACPLUSボタンを押された時のイベント                    
		/// </summary>
		/// <nodoc />
		private void BtnATRAC3plus_Click(object sender, System.EventArgs e)
		{
			// Same steps as BtnWave_Click, using the ATRAC3plus bitrate list.
			if (	// 選択中Btn  値の引数の取得
				Atrac3plusbtn.CheckStatus != MnControl.MnOnOffButton.BtnStatus.On )
			{
				return;
			}

			// 録音タイプの変更
			this.ConvertCodec		= Library.McVirtualMan.Codec.ATRAC3plus;
			this.CurBitrateArray		= this.CDRipV.Atrac3PlusBitrate;

			// bitrateの更新
			this.BitRateDrop.ComboBox.Items.Clear();
			for( int i=0; i<this.CDRipV.Atrac3PlusBitrate.Count; i++ ) {
				this.BitRateDrop.ComboBox.Items.Add( (int)(this.CDRipV.Atrac3PlusBitrate[i]) / 1000 + "Kbps" );
			}
			
			int cur = CDRipV.Atrac3PlusBitrate.BinarySearch(CDRipV.CurBitrate);
			if (cur < 0) {
				this.BitRateDrop.ComboBox.SelectedIndex	= 0;
			}
			else {
				this.BitRateDrop.ComboBox.SelectedIndex	= cur;
			}
			this.BitRateDrop.DownButton.ButtonName	= this.BitRateDrop.ComboBox.Items[this.BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRateDrop.DownButton.Invalidate();
		}

		/// <summary>
		/// ATRACボタンを押された時のイベント                    
		/// </summary>
		/// <nodoc />
		private void BtnATRAC3_Click(object sender, System.EventArgs e)
		{
			// Same steps as BtnWave_Click, using the ATRAC3 bitrate list.
			if (	// 選択中Btn  値の引数の取得
				Atrac3btn.CheckStatus != MnControl.MnOnOffButton.BtnStatus.On )
			{
				return;
			}

			//録音タイプの変更
			this.ConvertCodec	= Library.McVirtualMan.Codec.ATRAC3;
			this.CurBitrateArray	= this.CDRipV.Atrac3Bitrate;

			// bitrateの更新
			this.BitRateDrop.ComboBox.Items.Clear();
			for( int i=0; i<this.CDRipV.Atrac3Bitrate.Count; i++ ) {
				this.BitRateDrop.ComboBox.Items.Add( (int)(this.CDRipV.Atrac3Bitrate[i]) / 1000 + "Kbps" );
			}
			
			int cur = CDRipV.Atrac3Bitrate.BinarySearch(CDRipV.CurBitrate);
			if (cur < 0) {
				this.BitRateDrop.ComboBox.SelectedIndex	= 0;
			}
			else {
				this.BitRateDrop.ComboBox.SelectedIndex	= cur;
			}

			this.BitRateDrop.DownButton.ButtonName	= this.BitRateDrop.ComboBox.Items[this.BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRateDrop.DownButton.Invalidate();
		}

		/// <summary>
		/// The close box takes the LGRAY colour while the dialog is active and LGRAYD while it is
		/// inactive; Invalidate redraws the form with it.
		/// </summary>
		private void SettingCD_Activated(object sender, System.EventArgs e)
		{
			this.Closebtn.BackColor		= Common.ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}
		private void SettingCD_Deactivate(object sender, System.EventArgs e)
		{
			this.Closebtn.BackColor		= Common.ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		/// <summary>
		/// Each BackDraw handler passes its control's Location and Size and the dialog height to
		/// DialogScreen2.CntrlBlueBackDraw, which paints behind that one control.
		/// </summary>
		private void Wavwbtn_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.Point PageOffset = new System.Drawing.Point(this.Wavwbtn.Location.X, this.Wavwbtn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(PageOffset, this.Wavwbtn.Size, e.Graphics, this.Height);
		}
		private void Atrac3btn_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.Point PageOffset = new System.Drawing.Point(this.Atrac3btn.Location.X, this.Atrac3btn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(PageOffset, this.Atrac3btn.Size, e.Graphics, this.Height);
		}
		private void Atrac3plusbtn_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.Point PageOffset = new System.Drawing.Point(this.Atrac3plusbtn.Location.X, this.Atrac3plusbtn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(PageOffset, this.Atrac3plusbtn.Size, e.Graphics, this.Height);
		}
		private void AudioFormat_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.Point PageOffset = new System.Drawing.Point(this.AudioFormat.Location.X, this.AudioFormat.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(PageOffset, this.AudioFormat.Size, e.Graphics, this.Height);
		}
		private void EjectOFFbtn_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.Point PageOffset = new System.Drawing.Point(this.EjectOFFbtn.Location.X, this.EjectOFFbtn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(PageOffset, this.EjectOFFbtn.Size, e.Graphics, this.Height);
		}
		private void EjectONbtn_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.Point PageOffset = new System.Drawing.Point(this.EjectONbtn.Location.X, this.EjectONbtn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(PageOffset, this.EjectONbtn.Size, e.Graphics, this.Height);
		}
		private void Ejectbox_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e) {
			System.Drawing.Point PageOffset = new System.Drawing.Point(this.Ejectbox.Location.X, this.Ejectbox.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(PageOffset, this.Ejectbox.Size, e.Graphics, this.Height);
		}

		/// <summary>
		/// MenuNumber is used directly as the combo index, so the custom menu must list the same
		/// entries in the same order as ComboBox.Items.
		/// </summary>
		private void BitRateDrop_MenuSelect(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown.MenuSelectEventArgs e)
		{
			this.BitRateDrop.ComboBox.SelectedIndex	= e.MenuNumber;
			this.BitRateDrop.DownButton.ButtonName	= this.BitRateDrop.ComboBox.Items[this.BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRateDrop.DownButton.Invalidate();
		}
		/// <summary>
		/// Same as BitRateDrop_MenuSelect, for the CD-information drop-down.
		/// </summary>
		private void DDboxCDInfo_MenuSelect(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnDropDown.MenuSelectEventArgs e)
		{
			this.DDboxCDInfo.ComboBox.SelectedIndex		= e.MenuNumber;
			this.DDboxCDInfo.DownButton.ButtonName		= this.DDboxCDInfo.ComboBox.Items[this.DDboxCDInfo.ComboBox.SelectedIndex].ToString();
			this.DDboxCDInfo.DownButton.Invalidate();
		}
		/// <summary>
		/// Each time the CD-information list opens, its selection is reset from CurTextInfo. That
		/// value changes only on OK, so the selection goes back to the one the dialog opened with.
		/// </summary>
		private void ComboBox_DropDown(object sender, EventArgs e)
		{
			if (CurTextInfo == Library.McVirtualMan.DiscTextInfo.CDDB) {
				this.DDboxCDInfo.ComboBox.SelectedIndex	= 0;
			}
			else {
				this.DDboxCDInfo.ComboBox.SelectedIndex	= 1;
			}
		}
		/// <summary>
		/// Picks the list by which format button is On, falling back to ATRAC3plus when neither
		/// WAVE nor ATRAC3 is On, then selects CDRipV.CurBitrate in it or the first entry. The
		/// combo therefore returns to the stored rate each time the list opens.
		/// </summary>
		private void BitRateDropMenu_DropDown(object sender, EventArgs e)
		{
			int cur;

			if (this.Wavwbtn.CheckStatus == MnControl.MnOnOffButton.BtnStatus.On) {
				cur = CDRipV.WaveBitrate.BinarySearch(CDRipV.CurBitrate);
			}
			else if (this.Atrac3btn.CheckStatus == MnControl.MnOnOffButton.BtnStatus.On) {
				cur = CDRipV.Atrac3Bitrate.BinarySearch(CDRipV.CurBitrate);
			}
			else {
				cur = CDRipV.Atrac3PlusBitrate.BinarySearch(CDRipV.CurBitrate);
			}
			if (cur < 0) {
				this.BitRateDrop.ComboBox.SelectedIndex	= 0;
			}
			else {
				this.BitRateDrop.ComboBox.SelectedIndex	= cur;
			}
		}
		/// <summary>
		/// Keeps the drop-down button text equal to the selected item. It needs a SelectedIndex of
		/// 0 or more, since Items[-1] throws ArgumentOutOfRangeException.
		/// </summary>
		private void ComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.BitRateDrop.DownButton.ButtonName	= this.BitRateDrop.ComboBox.Items[this.BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRateDrop.DownButton.Invalidate();
		}
		/// <summary>
		/// Same as ComboBox_SelectedIndexChanged, for the CD-information drop-down.
		/// </summary>
		private void DDboxCDInfo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.DDboxCDInfo.DownButton.ButtonName	= this.DDboxCDInfo.ComboBox.Items[this.DDboxCDInfo.ComboBox.SelectedIndex].ToString();
			this.DDboxCDInfo.DownButton.Invalidate();
		}
	}
}
