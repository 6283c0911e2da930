/*
 * Shows a dialog where the user picks a target codec and bit rate for the selected tracks, starts
 * the conversion through the track collection and then shows its progress. The constructor builds
 * two panels from layout sections of Dlg.xml and places them on the same spot: a settings panel
 * and a progress panel. Pressing OK hides the settings panel, shows the progress panel and calls
 * TTCollection.Convert. Progress arrives through the library's ConvertedEvent, which is moved onto
 * the UI thread before it updates the bar and labels. The flags SettingF, ConvertAbortF and
 * ConvertStart track which phase the dialog is in. Closing the window aborts a conversion that is
 * still running and always unsubscribes from the event.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Text;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// Modal dialog built on DialogScreen2. Its 400x172 size is passed to the base class and set
	/// again in the constructor.
	/// </summary>
	public class ConvertFormat : DialogScreen2
	{

		// コンポーネント デザイナ変数
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// One parts manager for each layout section of Dlg.xml: the base frame, the settings panel
		/// and the progress panel. Each one places its parts onto the control it is given.
		/// </summary>
		MnPartsManager PartsMan;
		MnPartsManager PartsMan2;
		MnPartsManager PartsMan3;

		MnButton OKbtn;
		MnButton Cancelbtn;
		MnButton Closebtn;
		MnButton DlgClosebtn;

		/// <summary>
		/// Both panels get the same location and size, and only one is visible at a time. The
		/// dialog switches from SettingDlg to ConvertDlg when OK is pressed.
		/// </summary>
		DlgPanel SettingDlg;
		DlgPanel ConvertDlg;
		/// <summary>
		/// True while the settings panel is showing. The close buttons use it to decide whether to
		/// report Cancel.
		/// </summary>
		bool SettingF;
		/// <summary>
		/// True while a conversion started here may still be running. The Closed handler calls
		/// AborConvert only when this is set.
		/// </summary>
		bool ConvertAbortF;

		MnProgress ConvertProgress;
		System.Windows.Forms.Label ConvertStatus;
		System.Windows.Forms.Label ConvertRatio;
		System.Windows.Forms.Label ConvertPercent;

		MnOnOffButton ATRAC3;
		MnOnOffButton ATRAC3plus;
		MnRadioBox	ConvertPriority;
		MnDropDown	BitRateDrop;

		/// <summary>
		/// BitRate is the entry of CurBitrateArray at the drop-down's selected index.
		/// CurBitrateArray is the list for the current codec, in the same order as the menu items.
		/// </summary>
		int BitRate;
		ArrayList CurBitrateArray;

		MLibVirtual MLibV;
		TrackCollection TTCollection;
		ArrayList SelectTrackList;
		string OutputPath;
		Codec ConvertCodec;

		/// <summary>
		/// Set just before Convert is called, so that the first Begin, Failed or OMAFailed
		/// notification resets the progress bar exactly once.
		/// </summary>
		bool ConvertStart;

		/// <summary>
		/// Filled by Convert through out parameters. ConvertTracks is the denominator in the ratio
		/// label, and ConvertLength times 100 becomes the progress bar maximum.
		/// </summary>
		int ConvertTracks;
		int ConvertLength;
		/// <summary>
		/// 1-based number of the track shown in the ratio label.
		/// </summary>
		int DispConvertCount;

		/// <summary>
		/// TrackLong is the StatusLong of the latest Begin notification and scales the Progress
		/// values. SucceededTotalLong starts at zero and grows by 100 for each track that succeeds
		/// or fails.
		/// </summary>
		long TrackLong;
		long SucceededTotalLong;

 		private static readonly string MESSAGETITLE;
 		private static readonly string ERRORTITLE;
		private static readonly string WARNINGTITLE;
		private static readonly string OKBTN;
		private static readonly string CANCELBTN;

		ConvEventHandler ConvertedEventHandler;

		/// <summary>
		/// Looks up the localized dialog titles and button captions once, for all instances.
		/// </summary>
		static ConvertFormat()
		{
			MESSAGETITLE = MnResource.GetString ("Message");
			ERRORTITLE = MnResource.GetString ("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString ("Warning_title");
			OKBTN = MnResource.GetString ("Dlg_OK");
			CANCELBTN = MnResource.GetString ("Dlg_Cancel");

		}

		/// <summary>
		/// Stores the library, tracks and output path, subscribes to conversion notifications and
		/// builds both panels. The handler is kept in a field so that the same delegate can be
		/// removed in ConvertFormat_Closed.
		/// </summary>
		public ConvertFormat (MLibVirtual mvir, TrackCollection ttcollection, ArrayList selecttracks, string outputPath)
			:base (400, 172)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.Font = new Font(new FontFamily("Arial"),14f,FontStyle.Regular, GraphicsUnit.Pixel);
			this.Size = new Size(400,172);

			MLibV = mvir;
			TTCollection = ttcollection;
			SelectTrackList = new ArrayList();
			SelectTrackList = selecttracks;
			OutputPath = outputPath;
			SettingF = true;
			ConvertAbortF = false;

			ConvertedEventHandler = new ConvEventHandler(this.Mlib_ConvertedEvent);
			MLibV.Mlib.ConvertedEvent += ConvertedEventHandler;

			//dlg.axis1	基本パーツ
			Stream xmlStream;
			try
			{
				xmlStream = MnResource.GetXml("Dlg.xml");
				PartsMan	 = new MnPartsManager (this, xmlStream, "ConvertDlgBase");
				xmlStream.Close ();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// The click handler below compares button Name values against these same part names.
			OKbtn = (MnButton) PartsMan.GetPartsObj ("ConvertOK");
			OKbtn.ButtonName = MnResource.GetString ("Dlg_OK");
			Cancelbtn = (MnButton) PartsMan.GetPartsObj ("ConvertCancel");
			Cancelbtn.ButtonName = MnResource.GetString ("Dlg_Cancel");
			Closebtn = (MnButton) PartsMan.GetPartsObj ("ConvertClose");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			Closebtn.ButtonName = MnResource.GetString ("Dlg_Close");
			DlgClosebtn = (MnButton) PartsMan.GetPartsObj ("DlgClose");
			DlgClosebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;

			// A single handler serves every button of this parts manager and tells them apart by
			// name.
			PartsMan.MnButtonClick += new System.EventHandler (this.Btn_MnButtonClickEvent);

			//Setting Window
			SettingDlg = new DlgPanel (193,185);
			SettingDlg.Location = new Point (11,33);
			SettingDlg.Size = new Size (378,94);

			SettingDlg.PanelTitle = MnResource.GetString ("Prop_Codec");
			SettingDlg.PanelTitle2 = MnResource.GetString ("Porp_Bitrate");
			SettingDlg.PanelTitleColor = ColDef.DLG_Title_WHITE;

			//formatdlg.axis1	基本パーツ
			try
			{
				xmlStream = MnResource.GetXml("Dlg.xml");
				PartsMan2 = new MnPartsManager (SettingDlg, xmlStream, "ConvertFile");
				xmlStream.Close ();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// ATRAC3 is set up like ATRAC3plus but is hidden further down, so only the ATRAC3plus
			// toggle is shown.
			ATRAC3 = (MnOnOffButton)PartsMan2.GetPartsObj ("BtnATRAC3");
			ATRAC3.OnText = ATRAC3.OffText = MnResource.GetString ("Convert_ATRAC3");
			ATRAC3.StringColor = ColDef.DLG_Title_BULE;
			ATRAC3.Font = new Font(new FontFamily("Arial"),14f,FontStyle.Regular, GraphicsUnit.Pixel);
			ATRAC3.Width = 160;
			ATRAC3.BackColor = ColDef.BACK_COLOR_BULE;
			ATRAC3.Click += new System.EventHandler (this.BtnATRAC3_Click);


			ATRAC3plus = (MnOnOffButton)PartsMan2.GetPartsObj ("BtnATRAC3plus");
			ATRAC3plus.OnText = ATRAC3plus.OffText = MnResource.GetString ("Convert_ATRAC3plus");
			ATRAC3plus.StringColor = ColDef.DLG_Title_BULE;
			ATRAC3plus.Font = ATRAC3.Font;
			ATRAC3plus.Width = 160;
			ATRAC3plus.BackColor = ColDef.BACK_COLOR_BULE;
			ATRAC3plus.Location = new Point (0,20);
			ATRAC3plus.Click += new System.EventHandler (this.BtnATRAC3plus_Click);
			ATRAC3plus.BackDraw += new MnOnOffButton.BackDrawEventHandler (this.ATRAC3plus_BackDraw);

			ConvertPriority = (MnRadioBox) PartsMan2.GetPartsObj("ConvertFilePriority");
			ConvertPriority.Location = new Point (12,30);
			ConvertPriority.Width = 170;
			ConvertPriority.Height = 60;
			ConvertPriority.BackColor = ColDef.BACK_COLOR_BULE;
			ConvertPriority.BackDraw += new MnRadioBox.BackDrawEventHandler (this.ConvertPriority_BackDraw);

			BitRateDrop = (MnDropDown) PartsMan2.GetPartsObj("ConvertBitRateDrop");
			BitRateDrop.StringColor = ColDef.DLG_Title_BULE;
			BitRateDrop.Font = this.Font;
			BitRateDrop.Location = new Point (228,46);

			BitRateDrop.ComboBox.Items.Clear();

			// Both toggles start Off. The switch then turns on the one that matches ConvertCodec
			// and fills the bit rate menu for that codec.
			ATRAC3.CheckStatus = MnOnOffButton.BtnStatus.Off;
			ATRAC3plus.CheckStatus = MnOnOffButton.BtnStatus.Off;
			ConvertCodec = Codec.ATRAC3plus;

			// ファイル変換フォーマットの初期状態
			switch (ConvertCodec) {
			case Codec.ATRAC3:
				ATRAC3.CheckStatus = MnOnOffButton.BtnStatus.On;
				CurBitrateArray = MLibV.Atrac3Bitrate;
				string[] bitratelist1 = new String [MLibV.Atrac3Bitrate.Count];
					for (int i = 0; i < MLibV.Atrac3Bitrate.Count; i++) {
						// Menu text is the bit rate divided by 1000 with integer division, so
						// 132000 becomes "132Kbps".
						bitratelist1[i] = ((int)MLibV.Atrac3Bitrate [i]/1000).ToString()+"Kbps";
					}
					BitRateDrop.MenuItems = bitratelist1;
				// ArrayList.BinarySearch needs the list sorted ascending. A negative result means
				// the library's current bit rate is not in this codec's list, so the first entry
				// is selected instead.
				int atindex1 = MLibV.Atrac3Bitrate.BinarySearch (MLibV.CurBitrate);

				if(atindex1 >= 0){
					BitRateDrop.ComboBox.SelectedIndex = atindex1;
				}else{
					BitRateDrop.ComboBox.SelectedIndex = 0;
				}

				break;

			case Codec.ATRAC3plus:
				ATRAC3plus.CheckStatus = MnOnOffButton.BtnStatus.On;
				CurBitrateArray = MLibV.Atrac3PlusBitrate;
				string[] bitratelist = new String [MLibV.Atrac3PlusBitrate.Count];
				for (int i = 0; i < MLibV.Atrac3PlusBitrate.Count; i++) {
					bitratelist[i] = ((int)MLibV.Atrac3PlusBitrate [i]/1000).ToString()+"Kbps";
				}
				BitRateDrop.MenuItems = bitratelist;
				int atindex2 = MLibV.Atrac3PlusBitrate.BinarySearch (MLibV.CurBitrate);

				if(atindex2 >= 0){
					BitRateDrop.ComboBox.SelectedIndex = atindex2;
				}else{
					BitRateDrop.ComboBox.SelectedIndex = 0;
				}

				break;
			}

			// Copies the chosen text onto the drop-down button and reads the numeric bit rate at
			// the same index. This relies on the menu items and CurBitrateArray having the same
			// length and order.
			BitRateDrop.DownButton.ButtonName = BitRateDrop.ComboBox.Items[BitRateDrop.ComboBox.SelectedIndex].ToString();
			BitRate = (int)CurBitrateArray[BitRateDrop.ComboBox.SelectedIndex];
			BitRateDrop.MenuSelect +=new MnDropDown.MenuSelectEventHandler (this.BitRateDrop_MenuSelect);

			this.Controls.Add (SettingDlg);

			//Progress Window
			ConvertDlg = new DlgPanel (false);
			ConvertDlg.Location = new Point (11,33);
			ConvertDlg.Size = new Size (378,94);
			ConvertDlg.Hide ();

			//dlg.axis1	基本パーツ
			try
			{
				xmlStream = MnResource.GetXml("Dlg.xml");
				PartsMan3	 = new MnPartsManager (ConvertDlg, xmlStream, "ConvertProgress");
				xmlStream.Close ();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			ConvertProgress = (MnProgress) PartsMan3.GetPartsObj ("ProgressBar");

			// Left, center and right pieces for the empty track and for the fill are cut from one
			// image sheet. The bar's height follows the background piece.
			Image img = MnResource.GetPicture ("tripartition_png");
			ConvertProgress.BackImage_Left = MnPaintLib.CreateClipImage (img, 112, 16, 8, 12);
			ConvertProgress.BackImage_Center = MnPaintLib.CreateClipImage (img, 121, 16, 8, 12);
			ConvertProgress.BackImage_Right = MnPaintLib.CreateClipImage (img, 130, 16, 8, 12);

			ConvertProgress.Image_Left = MnPaintLib.CreateClipImage (img, 112, 29, 8, 10);
			ConvertProgress.Image_Center = MnPaintLib.CreateClipImage (img, 121, 29, 8, 10);
			ConvertProgress.Image_Right = MnPaintLib.CreateClipImage (img, 130, 29, 8, 10);

			ConvertProgress.Size = new System.Drawing.Size (300,ConvertProgress.BackImage_Left.Height);
			ConvertProgress.Location = new System.Drawing.Point (38,45);
			ConvertProgress.RightMargin = 1;
			ConvertProgress.LeftMargin = 1;

			ConvertStatus = new System.Windows.Forms.Label ();
			ConvertStatus.Text = MnResource.GetString ("Convert_Setup");
			ConvertStatus.BackColor = ColDef.BACK_COLOR_BULE;
			ConvertStatus.Font = this.Font;
			ConvertStatus.Location = new Point (38,20);
			ConvertStatus.Size = new System.Drawing.Size (200,20);

			ConvertDlg.Controls.Add (ConvertStatus);

			ConvertPercent = new System.Windows.Forms.Label ();
			ConvertPercent.Text = "";
			ConvertPercent.BackColor = ColDef.BACK_COLOR_BULE;
			ConvertPercent.Font = this.Font;
			ConvertPercent.Location = new Point (278,58);
			ConvertPercent.Size = new System.Drawing.Size (60,20);
			ConvertPercent.TextAlign = ContentAlignment.MiddleRight;

			ConvertDlg.Controls.Add (ConvertPercent);

			ConvertRatio = new System.Windows.Forms.Label ();
			ConvertRatio.Text = "";
			ConvertRatio.BackColor = ColDef.BACK_COLOR_BULE;
			ConvertRatio.Font = this.Font;
			ConvertRatio.Location = new Point (238,20);
			ConvertRatio.Size = new System.Drawing.Size (100,20);
			ConvertRatio.TextAlign = ContentAlignment.MiddleRight;

			ConvertDlg.Controls.Add (ConvertRatio);

			this.Controls.Add (ConvertDlg);

			//dialog_bar_E.gif
			Image tileimg = MnResource.GetPicture ("dialog_bar_e_png");
			// Title bar tiles for the active and inactive states, cut from one image.
			this.Tileimg = MnPaintLib.CreateClipImage (tileimg,360,168,209,22);
			this.TileimgA = MnPaintLib.CreateClipImage (tileimg,360,144,209,22);

			string titleWidth = MnResource.GetString ("CONVERT_FORMAT_Width");
			// Convert.ToInt16 throws FormatException if the resource text is not a number.
			this.TitleW = System.Convert.ToInt16 (titleWidth);


			//TabIndex
			int tabIndex = 0;

			// ATRAC3 is hidden, so the tab order starts at ATRAC3plus.
			ATRAC3.Hide ();
			ATRAC3plus.TabIndex = tabIndex;	tabIndex++;
			BitRateDrop.TabIndex = tabIndex; tabIndex++;
			OKbtn.TabIndex = tabIndex; tabIndex++;
			Cancelbtn.TabIndex = tabIndex; tabIndex++;
			Closebtn.TabIndex = tabIndex; tabIndex++;
			// From here on Cancelbtn refers to the Close button, so the Hide calls in
			// Mlib_ConvertedEvent act on that button.
			Cancelbtn = Closebtn;

			this.Activated += new EventHandler (this.ConvertFormat_Activated);
			this.Deactivate += new EventHandler (this.ConvertFormat_Deactivate);
			this.Closed += new EventHandler (this.ConvertFormat_Closed);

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
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 12);
			this.ClientSize = this.Size;
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString ("Content_Menu_ConvertFormat");
			this.Text = MnResource.GetString ("Content_Menu_ConvertFormat");

		}
		#endregion
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

		}

		/// <summary>
		/// Handles every button of the base frame, matching on the button's Name: OK starts the
		/// conversion and the three close buttons end the dialog.
		/// </summary>
		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			switch (((MnButton)sender).Name) {
				case "ConvertOK":
					if (SelectTrackList.Count == 0) {
						DialogResult = DialogResult.Cancel;
					}
					SettingDlg.Hide ();
					ConvertDlg.Show ();
					OKbtn.Hide ();
					SettingF = false;
					// Set before Convert is called, so closing the window from this point on
					// requests an abort.
					ConvertAbortF = true;

					Thread.Sleep (100);
					ConvertStart = true;

					// Returns false when the conversion cannot start. The reason then comes from
					// GetLastError and is shown using the "VErr_" resource named after the error
					// code. The out values feed the progress calculations in Mlib_ConvertedEvent.
					bool convFlag = TTCollection.Convert (SelectTrackList.Count,SelectTrackList.ToArray (), ConvertCodec, BitRate,OutputPath,out ConvertTracks, out ConvertLength);
					if (convFlag == false) {

						//エラー
						ErrorCode errCode = TTCollection.GetLastError ();
						string errMessage = MnResource.GetString ("VErr_" + errCode.ToString ());
						MessageBoxDlg failedDlg = new MessageBoxDlg (ERRORTITLE, errMessage, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
						failedDlg.ShowDialog ();
						// Cleared before closing, so the Closed handler does not abort a
						// conversion that never started.
						ConvertAbortF = false;
						this.Close ();
					}

				break;

				case "ConvertCancel":
				case "ConvertClose":
				case "DlgClose":
					// During the settings phase the dialog reports Cancel. During conversion it
					// just closes, and ConvertFormat_Closed aborts the running conversion.
					if (SettingF) {
						DialogResult = DialogResult.Cancel;
					} else {
						SettingF = true;
					}
					this.Close ();
					break;
			}
		}


		/// <summary>
		/// Switches to ATRAC3plus and rebuilds the bit rate menu from that codec's list. It keeps
		/// the library's current bit rate if the list contains it and otherwise picks the first
		/// entry. BtnATRAC3_Click does the same for ATRAC3.
		/// </summary>
		private void BtnATRAC3plus_Click(object sender, System.EventArgs e)
		{
			ConvertCodec = Codec.ATRAC3plus;
			CurBitrateArray = MLibV.Atrac3PlusBitrate;
			BitRateDrop.ComboBox.Items.Clear ();
			string[] bitratelist = new String [MLibV.Atrac3PlusBitrate.Count];
			for (int i = 0; i < MLibV.Atrac3PlusBitrate.Count; i++) {
				bitratelist[i] = ((int)MLibV.Atrac3PlusBitrate [i]/1000).ToString()+"Kbps";
			}
			BitRateDrop.MenuItems = bitratelist;
			int atindex = MLibV.Atrac3PlusBitrate.BinarySearch (MLibV.CurBitrate);

			if(atindex >= 0){
				BitRateDrop.ComboBox.SelectedIndex = atindex;
			}else{
				BitRateDrop.ComboBox.SelectedIndex = 0;
			}

			BitRateDrop.DownButton.ButtonName = BitRateDrop.ComboBox.Items [BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRate = (int)CurBitrateArray [BitRateDrop.ComboBox.SelectedIndex];
			// Repaints the drop-down button so its new caption is shown at once.
			BitRateDrop.DownButton.Invalidate();

		}

		private void BtnATRAC3_Click(object sender, System.EventArgs e)
		{
			ConvertCodec = Codec.ATRAC3;
			CurBitrateArray = MLibV.Atrac3Bitrate;
			BitRateDrop.ComboBox.Items.Clear ();
			string[] bitratelist = new String [MLibV.Atrac3Bitrate.Count];
			for (int i = 0; i < MLibV.Atrac3Bitrate.Count; i++) {
				bitratelist[i] = ((int)MLibV.Atrac3Bitrate [i]/1000).ToString()+"Kbps";
			}
			BitRateDrop.MenuItems = bitratelist;
			int atindex = MLibV.Atrac3Bitrate.BinarySearch (MLibV.CurBitrate);
			
			if(atindex >= 0){
				BitRateDrop.ComboBox.SelectedIndex = atindex;
			}else{
				BitRateDrop.ComboBox.SelectedIndex = 0;
			}
			
			BitRateDrop.DownButton.ButtonName = BitRateDrop.ComboBox.Items [BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRate = (int)CurBitrateArray [BitRateDrop.ComboBox.SelectedIndex];
			BitRateDrop.DownButton.Invalidate();
			
		}
		
		/// <summary>
		/// Runs after the user picks a menu item. It updates the button caption and BitRate from
		/// the new SelectedIndex of the current codec's list.
		/// </summary>
		private void BitRateDrop_MenuSelect(object sender, MnDropDown.MenuSelectEventArgs e)
		{

			BitRateDrop.DownButton.ButtonName = BitRateDrop.ComboBox.Items[BitRateDrop.ComboBox.SelectedIndex].ToString();
			this.BitRate = (int)CurBitrateArray [BitRateDrop.ComboBox.SelectedIndex];
			BitRateDrop.DownButton.Invalidate();

		}

		/// <summary>
		/// Turns library notifications into UI updates. Each track counts for 100 units of the
		/// progress bar, and the percentage label shows Value against Max.
		/// </summary>
		private void Mlib_ConvertedEvent(object sender, ConvEventArgs args)
		{
			long val,ratio;
			ErrorCode errcode;
			string msg;

			// Notifications can be raised off the UI thread. Invoke runs this handler again on the
			// UI thread and waits for it, and the return keeps the calling thread from touching
			// the controls.
			if (this.InvokeRequired) {
				ConvEventHandler eventHandler = new ConvEventHandler (Mlib_ConvertedEvent);
				Object[] eventPara = new Object[]{sender,args};
				this.Invoke(eventHandler,eventPara);
				return;
			}

			switch (args.Code) {
				case NotifyConvert.Begin:
					// TrackLong must be set before any Progress notification for the track,
					// because it is the divisor there.
					TrackLong = args.StatusLong;
					if (ConvertStart) {
						ConvertStart = false;
						ConvertProgress.Value = 0;
						DispConvertCount = 1;
						ConvertProgress.Max = ConvertLength * 100;
					}
					break;
				case NotifyConvert.Progress:

					ConvertStatus.Text = MnResource.GetString ("Convert_Progress");
					ConvertRatio.Text = DispConvertCount.ToString () + "/" + ConvertTracks.ToString ();

					val = args.StatusLong;

					// With TrackLong 2000, val 500 and two tracks already done, ratio is 200 +
					// 500*100/2000 = 225. If ConvertLength is 4, then Max is 400 and the label
					// shows 225*100/400 = 56 %.
					ratio = SucceededTotalLong + val * 100 / TrackLong;
					// A value above the maximum is skipped rather than assigned, so Value stays
					// within the bar's range.
					if (ratio > ConvertProgress.Max) {
						break;
					}
					ConvertProgress.Value =(int) ratio;
					// Integer division truncates the percentage, so a value of 399 out of 400
					// shows 99 %.
					ConvertPercent.Text = ( ConvertProgress.Value * 100 / ConvertProgress.Max).ToString ()+ " %";

					break;

				case NotifyConvert.Succeeded:
					// Moves the bar to the exact boundary of the finished track, whatever the last
					// Progress value was.
					SucceededTotalLong += 100;
					ConvertProgress.Value =(int)SucceededTotalLong;
					ConvertPercent.Text = ( ConvertProgress.Value * 100 / ConvertProgress.Max).ToString () + " %";
					break;

				case NotifyConvert.OMAFailed:
					// A failure may arrive before any Begin, so the bar is initialized here too.
					// After that the error is shown modally, the track still counts as 100 units
					// and the ratio moves on.
					if (ConvertStart) {
						ConvertStart = false;
						Trace.WriteLine("ConvertStart(OMAFailed) = " + ConvertStart.ToString());
						ConvertProgress.Value = 0;
						DispConvertCount = 1;
						ConvertProgress.Max = ConvertLength * 100;
					}
					ConvertStatus.Text = MnResource.GetString ("Convert_Failed");
					// In failure notifications StatusLong carries an ErrorCode instead of a
					// position.
					errcode = (ErrorCode)args.StatusLong;
					msg = MnResource.GetString ("VErr_" + errcode.ToString ());
					MessageBoxDlg failDlg1 = new MessageBoxDlg(ERRORTITLE, msg, "E",DialogResult.OK,"",DialogResult.OK,OKBTN);
					failDlg1.ShowDialog ();

					SucceededTotalLong += 100;

					ConvertProgress.Value =(int)SucceededTotalLong;
					ConvertPercent.Text = ( ConvertProgress.Value * 100 / ConvertProgress.Max).ToString () + " %";
					DispConvertCount ++;
					ConvertRatio.Text = DispConvertCount.ToString () + "/" + ConvertTracks.ToString ();
					break;

				case NotifyConvert.Failed:
					// Handled the same way as OMAFailed: initialize if needed, show the error,
					// then count the track as done.
					if (ConvertStart) {
						ConvertStart = false;
						Trace.WriteLine("ConvertStart(OMAFailed) = " + ConvertStart.ToString());
						ConvertProgress.Value = 0;
						DispConvertCount = 1;
						ConvertProgress.Max = ConvertLength * 100;
					}
					ConvertStatus.Text = MnResource.GetString ("Convert_Failed");
					errcode = (ErrorCode)args.StatusLong;
					msg = MnResource.GetString ("VErr_" + errcode.ToString ());
					MessageBoxDlg failedDlg2 = new MessageBoxDlg(ERRORTITLE, msg, "E",DialogResult.OK,"",DialogResult.OK,OKBTN);
					failedDlg2.ShowDialog ();

					SucceededTotalLong += 100;

					ConvertProgress.Value =(int)SucceededTotalLong;
					ConvertPercent.Text = ( ConvertProgress.Value * 100 / ConvertProgress.Max).ToString () + " %";
					DispConvertCount ++;
					ConvertRatio.Text = DispConvertCount.ToString () + "/" + ConvertTracks.ToString ();
					break;

				case NotifyConvert.TargetCreated:
					// The counter stops at ConvertTracks, so the label never shows more tracks
					// than were requested.
					if (DispConvertCount < ConvertTracks) {
						DispConvertCount ++;
						ConvertRatio.Text = DispConvertCount.ToString () + "/" + ConvertTracks.ToString ();
					}
					break;

				case NotifyConvert.Aborted:
					// After an abort only the button is hidden, and the dialog stays open.
					Cancelbtn.Hide ();
					break;

				case NotifyConvert.Finished:
					// Forces the bar to 100 % whatever units were counted. ConvertAbortF is
					// cleared before closing so the Closed handler does not abort a conversion
					// that has finished.
					ConvertStatus.Text = MnResource.GetString ("Convert_Finished");
					ConvertPercent.Text = "100 %";
					ConvertProgress.Value = ConvertProgress.Max;
					Cancelbtn.Hide ();
					ConvertAbortF = false;
					this.Close ();
					break;
			}
		}

		/// <summary>
		/// The close button's color shows whether the dialog is active. ConvertFormat_Deactivate
		/// switches it to the darker shade.
		/// </summary>
		private void ConvertFormat_Activated(object sender, System.EventArgs e)
		{
			DlgClosebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			Invalidate();
		}

		private void ConvertFormat_Deactivate(object sender, System.EventArgs e)
		{
			DlgClosebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			Invalidate();
		}

		/// <summary>
		/// Aborts the conversion only if ConvertAbortF is still set. It always removes the event
		/// handler so the library no longer calls into this closed form.
		/// </summary>
		private void ConvertFormat_Closed(object sender, System.EventArgs e)
		{
			if (ConvertAbortF) {
				ConvertAbortF = false;
				TTCollection.AborConvert ();
			}
			MLibV.Mlib.ConvertedEvent -= ConvertedEventHandler;
		}

		/// <summary>
		/// Passes the control's bounds and the form height to the inherited CntrlBlueBackDraw,
		/// which paints the background behind the control. ConvertPriority_BackDraw does the same
		/// for the radio box.
		/// </summary>
		private void ATRAC3plus_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Point newPoint;
			Point pt = ATRAC3plus.Location;
			newPoint = new Point (pt.X, ATRAC3plus.Location.Y);

			CntrlBlueBackDraw (newPoint, ATRAC3plus.Size, e.Graphics, this.Height);
		}

		private void ConvertPriority_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Point newPoint;
			Point pt = ConvertPriority.Location;
			newPoint = new Point (pt.X, ConvertPriority.Location.Y);

			CntrlBlueBackDraw (newPoint, ConvertPriority.Size, e.Graphics, this.Height);
		}

	}
}
