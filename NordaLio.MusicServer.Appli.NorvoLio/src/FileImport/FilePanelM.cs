/*
 * Drives a sliding panel that browses local folders, previews audio files, shows their tags and
 * imports the selected files into a track collection; it also registers watched folders. The
 * constructor builds a folder tree in the top panel, a file list in the down panel and a property
 * list, and wires their events to the handlers here. Selecting lines fills SelectionFile, and
 * after a 500 ms pause the focused line's tags are loaded. Transport buttons go through
 * RunButtonClick to PlayFile, whose timer and status events are marshalled to the UI thread and
 * re-raised as this class's events. Imports run asynchronously on a TrackCollection and report
 * back through SelectionDisk_ImportEvent. Folder registration opens a modal progress dialog that
 * the supervise events close, and CanOperation blocks user handlers while it is open.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;

using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using McVirtualMan = NordaLio.MusicServer.Library.McVirtualMan;



namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	public class FilePanelM : SlidePanelTrans
	{
		/// <summary>
		/// Carries PlayFile's Duration and Position, in whatever unit PlayFile reports them; raised
		/// on each play timer tick and once when a stopped file is loaded straight into pause.
		/// </summary>
		public class PlayTimerUpdateEventArgs : EventArgs
		{
			private int duration;
			private int    position;

			/// <summary>
			/// The second argument is the position.
			/// </summary>
			public PlayTimerUpdateEventArgs(int PlayFileDuration, int args)
			{
				this.duration = PlayFileDuration;
				this.position = args;
			}

			public int Duration
			{
				get{return this.duration;}
				set{this.duration = value;}
			}
			public int Position
			{
				get{return this.position;}
				set{this.position = value;}
			}
		}
		public delegate void PlayTimerUpdateEventHandler(
			Object sender,
			PlayTimerUpdateEventArgs e);

		/// <summary>
		/// Matches PlayTimerEventHandler so that GeneralFile_PlayTimerEvent can pass itself to
		/// Control.Invoke and run again on the UI thread.
		/// </summary>
		private delegate void FilePlayTimerEventHandler(
			Object sender,
			PlayTimerEventArgs args);



		/// <summary>
		/// Status plus a parameter: this class passes -1 when it reports a change it made itself,
		/// and forwards args.Param when it relays a status from PlayFile.
		/// </summary>
		public class StatusChgEventArgs : EventArgs
		{
			private PlayStatus st;
			private int pa;

			public StatusChgEventArgs(PlayStatus s, int p)
			{
				this.st = s;
				this.pa = p;
			}

			public PlayStatus Status
			{
				get{return this.st;}
				set{this.st = value;}
			}
			public int Param
			{
				get{return this.pa;}
				set{this.pa = value;}
			}
		}
		public delegate void StatusChgEventHandler(
			Object sender,
			StatusChgEventArgs e);

		/// <summary>
		/// Lets GeneralFile_StatusChangeEvent re-invoke itself on the UI thread.
		/// </summary>
		private delegate void FileStatusChangeEventHandler(
			Object sender,
			StatusChangeEventArgs args);

		/// <summary>
		/// ObjectID returns the album name given to the constructor; SelectionDisk_ImportEvent
		/// fills it from ImportPlaceName when an import finishes.
		/// </summary>
		public class ImportFinishEventArgs : EventArgs
		{
			string albumname;

			public ImportFinishEventArgs(string _AlbumName)
			{
				this.albumname = _AlbumName;
			}

			public string ObjectID
			{
				get{return this.albumname;}
				set{this.albumname = value;}
			}
		}
		public delegate void ImportFinishEventHandler(
			Object sender,
			ImportFinishEventArgs e);

		/// <summary>
		/// Raised once for each file result during an import: true on Succeeded, false on Failed.
		/// </summary>
		public class ImportUpEventArgs : EventArgs
		{
			bool Success;

			public ImportUpEventArgs(bool success)
			{
				this.Success = success;
			}

			public bool SuccessF
			{
				get{return this.Success;}
				set{this.Success = value;}
			}
		}
		public delegate void ImportUpEventHandler(
			Object sender,
			ImportUpEventArgs e);

		/// <summary>
		/// Lets SelectionDisk_ImportEvent re-invoke itself on the UI thread.
		/// </summary>
		private delegate void DiscImportEventEventHandler(
			Object sender,
			ImportEventArgs args);

		/// <summary>
		/// Track and Size run in parallel: Size[i] is the byte size of Track[i], or 0 when it could
		/// not be read. The list built by the field initializer is replaced by the constructor
		/// argument, which is this panel's FileSize object itself.
		/// </summary>
		public class ImportStartEventArgs : EventArgs
		{
			string[] importTrack;
			ArrayList importSize=new ArrayList();

			public ImportStartEventArgs(string[] importT, ArrayList size)
			{
				this.importTrack = importT;
				this.importSize = size;
			}

			public string[] Track
			{
				get{return this.importTrack;}
				set{this.importTrack = value;}
			}

			public ArrayList Size
			{
				get{return this.importSize;}
				set{this.importSize = value;}
			}
		}
		public delegate void ImportStartEventHandler(
			Object sender,
			ImportStartEventArgs e);

		/// <summary>
		/// Carries no data; it only signals that preview playback stopped.
		/// </summary>
		public class PlayStopEventArgs : EventArgs
		{
			public PlayStopEventArgs()
			{
			}
		}
		public delegate void PlayStopEventHandler(
			Object sender, 
			PlayStopEventArgs e);

		/// <summary>
		/// Carries no data; raised after folder registration starts or finishes.
		/// </summary>
		public class FolderRegisterEventArgs : EventArgs
		{
			public FolderRegisterEventArgs()
			{
			}
		}
		public delegate void FolderRegisterEventHandler(
			Object sender,
			FolderRegisterEventArgs e);

		/// <summary>
		/// Raised before an import when the HDD side is not stopped, and before a double-click
		/// preview.
		/// </summary>
		public delegate void StopRequestEventHandler(
			Object sender,
			EventArgs e);

		/// <summary>
		/// Compared with ActiveTab and with the Ontab argument of DragDrop_ImportStart.
		/// </summary>
		private enum TabID : int
		{
			ALBUM = 0,
			ARTIST = 1,
		}




		MLibVirtual MLibV;
		/// <summary>
		/// Zero-based line indexes into DownListMan.trackpath. DownListView_LineSelect and
		/// DownListView_AllSelect fill it; tree selection, sort changes and Finish clear it.
		/// </summary>
		ArrayList SelectionFile=new ArrayList();	//書き込み場所（ドラッグも含む）

		/// <summary>
		/// Set from outside. Import refuses with a warning while it is null, and it works on a
		/// clone rather than on this object.
		/// </summary>
		public TrackCollection SelectionDisk;
		/// <summary>
		/// Used for preview playback; MakePropety reads tags from it instead of PropertyFile when
		/// the selected path is the one already open.
		/// </summary>
		public LocalFile PlayFile;
		/// <summary>
		/// Opened and closed again for each property lookup of a file that is not the one being
		/// played.
		/// </summary>
		LocalFile PropertyFile;
		/// <summary>
		/// The collection that receives the current asynchronous import. ImportStop, the Abort
		/// answer of the failure dialog and the Visible setter abort it.
		/// </summary>
		private TrackCollection TrackCol;	//コピー実施セレクション
		/// <summary>
		/// Byte sizes of the paths in the current import, in the same order, rebuilt on each
		/// import.
		/// </summary>
		ArrayList FileSize = new ArrayList();	//C#追加
		DriveWatcher DriveDetection;
		/// <summary>
		/// Filled by GetSuperviseFolder when the recommend button is pressed.
		/// </summary>
		SuperviseFolderInfo[] SurveillanceFolder;
		ToolTip				ScreenTool;
		/// <summary>
		/// Last width reported by the tree's TreeSize event; the scroll content is never made
		/// narrower than this.
		/// </summary>
		int TreeNodeWidth;
		/// <summary>
		/// Set when the user stops the progress dialog; ExecDlgClose reads it to decide which
		/// dialog to close, then clears it.
		/// </summary>
		public bool ImportAbortF;
		/// <summary>
		/// Check state remembered from the import failure dialog; once it is no longer Off, later
		/// failures skip the dialog and only raise ImportUp(false).
		/// </summary>
		private MnOnOffButton.BtnStatus MessageDlgCheckStatus=MnOnOffButton.BtnStatus.Off;

		/// <summary>
		/// Set from outside; Import raises StopRequest first when it is anything other than
		/// Stopped.
		/// </summary>
		public PlayStatus HDDsideStatus;
		/// <summary>
		/// Set to false when an import starts; while it is false, DownListView_LineSelect ignores
		/// list clicks.
		/// </summary>
		public bool ImportFinishF = true;
		public int ActiveTab;
		/// <summary>
		/// Backing field of CanOperation; false while ExecDlgOpen's modal progress dialog is up.
		/// </summary>
		private bool canOperation = true;
		/// <summary>
		/// One-based list line of the file being played (FocusLine + 1), so its playing mark can be
		/// cleared when PlayFile reports Stopped.
		/// </summary>
		private int PlayTrackNumber;
		/// <summary>
		/// Album name given to DragDrop_ImportStart and reported in ImportFinish.
		/// </summary>
		public string ImportPlaceName;

		// 選択解除のタイマー
		System.Windows.Forms.Timer LineSelectTime;

        private MnImageLine TopBar;   // あまり意味がない
        private MnImageLine TopBarA;  // あまり意味がない
        private MnImageLine TopBarAuto;  // あまり意味がない
        private MnImageLine TopBarAutoA;  // あまり意味がない
        private MnImageLine PropertyBar;  // あまり意味がない
        private MnImageLine PropertyBarA;  // あまり意味がない
		/// <summary>
		/// Progress dialog with a stop button, shown while supervised folders are processed;
		/// ExeNonStopdlg replaces it after the user presses stop, until Finished arrives.
		/// </summary>
		ExecutingDlg Exedlg;
		AnimetionDlg ExeNonStopdlg;
		/// <summary>
		/// Zero-based index of the last clicked line; list line numbers are one-based, so line
		/// marks use FocusLine + 1.
		/// </summary>
		int FocusLine;

		MNTreeView TopTreeView;
		public TopTreeA TopTreeMan;
		MnTreeSclView TopTreeSclView;
		MnFrameShadow TreeFrame;
		/// <summary>
		/// Frame rectangle computed by StaticDataMake; TopPanel_Resize places the tree scroll view
		/// inside it.
		/// </summary>
		Rectangle TreeRect;
		FileSET SettingDlg;
		/// <summary>
		/// Label text recomputed on every top panel paint from SettingDlg.ImportPri.
		/// </summary>
		string ImportPriority;
		
		MnButton SetBtn;
		MnButton RecommendBtn;
		MnListView DownListView;
		MnVirtualScrollView DownSclView;
		DownList DownListMan;
		MnSingleBarBtn SingleBtn;
		MnOnOffButton AllBtn;
		MnOnOffButton AllBtnA;

		MnListView ProListView;
		MnVirtualScrollView ProSclView;
		PropertyList ProListMan;

		MnPartsManager PartsMan;

		/// <summary>
		/// Cut once by the static constructor from shared resource bitmaps and shared by all
		/// instances; each name ending in A is the variant drawn while the panel is active.
		/// </summary>
		static Image AudioFileImage;
		static Image AudioFileImageA;
		static int AudioFileImageW;
		static Image AudioFileBarImage;
		static Image AudioFileBarImageA;
		static int AudioFileBarImageH;
		static Image PropertyImage;
		static Image PropertyImageA;
		static int PropertyImageW;
		static Image PripertyBarImage;
		static Image PripertyBarImageA;
		static int PripertyBarImageH;
		static int PripertyBarImageW;
		static Image AutoTitleImage;
		static Image AutoTitleImageA;
		static int AutoTitleImageW;
		static Image AutoTitleBarImage;
		static Image AutoTitleBarImageA;
		static int AutoTitleBarImageH;

		static Image TreeFrameImage;
		static int TreeFrameImageW;


		/// <summary>
		/// Localized titles and button texts, loaded once for every dialog this panel opens.
		/// </summary>
		static string MESSAGETITLE;
		static string ERRORTITLE;
		static string WARNINGTITLE;
		static string INFOTITLE;
		static string OKBTN;
		static string CANCELBTN;

		public event PlayTimerUpdateEventHandler       PlayTimerUpdate;
		public event StatusChgEventHandler             StatusChg;
		public event ImportFinishEventHandler          ImportFinish;
		public event ImportUpEventHandler              ImportUp;
		public event ImportStartEventHandler           ImportStart;
		public event PlayStopEventHandler              PlayStop;
		public event StopRequestEventHandler StopRequest;
		public event FolderRegisterEventHandler FolderRegister;

		/// <summary>
		/// Backing field of ActiveF; Panel_Enter, Panel_Leave and This_Enter also set it directly.
		/// </summary>
		bool activeF = false;
		/// <summary>
		/// Chooses between the manual layout (tree, file list, properties, settings button) and the
		/// automatic one (tree and recommend button only). It is read when painting and resizing
		/// and by the Visible setter.
		/// </summary>
		private bool manualmode;
		//以下C#追加
		static FilePanelM()
		{
			// Each image below is a rectangle clipped from one of these three bitmaps, usually in
			// inactive and active pairs; widths and heights are cached for centring and line
			// building.
			Image TopShadow = MnResource.GetPicture("title_bar_e_png");
			Image ShadowL = MnResource.GetPicture("tripartition_png");
			Image DownShadow = MnResource.GetPicture("list_bar_e_png");

			AudioFileImage = MnPaintLib.CreateClipImage(TopShadow, 27, 48, 240, 22);
			AudioFileImageA = MnPaintLib.CreateClipImage(TopShadow, 27, 72, 240, 22);
			AudioFileImageW = AudioFileImage.Width;
			AudioFileBarImage = MnPaintLib.CreateClipImage(TopShadow, 0, 48, 26, 22);
			AudioFileBarImageA = MnPaintLib.CreateClipImage(TopShadow, 0, 72, 26, 22);
			AudioFileBarImageH = AudioFileBarImage.Height;

			AutoTitleImage = MnPaintLib.CreateClipImage(TopShadow, 27, 288, 240, 22);
			AutoTitleImageA = MnPaintLib.CreateClipImage(TopShadow, 27, 312, 240, 22);
			AutoTitleImageW = AutoTitleImage.Width;
			AutoTitleBarImage = MnPaintLib.CreateClipImage(TopShadow, 0, 288, 26, 22);
			AutoTitleBarImageA = MnPaintLib.CreateClipImage(TopShadow, 0, 312, 26, 22);
			AutoTitleBarImageH = AutoTitleBarImage.Height;

			TreeFrameImage =  MnPaintLib.CreateClipImage(ShadowL, 0, 64, 26, 26);
			TreeFrameImageW = TreeFrameImage.Width;

			PropertyImage = MnPaintLib.CreateClipImage(DownShadow, 704, 0, 88, 22);
			PropertyImageA = MnPaintLib.CreateClipImage(DownShadow, 704, 22, 88, 22);
			PropertyImageW =PropertyImage.Width;

			PripertyBarImage = MnPaintLib.CreateClipImage(DownShadow, 0, 48, 26, 22);
			PripertyBarImageA = MnPaintLib.CreateClipImage(DownShadow, 0, 70, 26, 22);
			PripertyBarImageH = PripertyBarImage.Height;
			PripertyBarImageW = PripertyBarImage.Width;

			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			INFOTITLE = MnResource.GetString("Information_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");
		}
		//ここまで

		public FilePanelM(MLibVirtual mvir, System.Windows.Forms.Form parent, DriveWatcher dr) : base(parent)
		{
			// At this point TopTreeSclView is still null, so the StaticDataMake call below builds
			// only the title bar lines; the tree frame and TreeRect are built on the first
			// TopPanel resize.
			MLibV = mvir;

			SettingDlg = new FileSET();

			PlayFile = this.MLibV.GeneralFile;
			PropertyFile = this.MLibV.GeneralFile;
			DriveDetection = dr;
			// The drive watcher starts before DriveChange is subscribed; its handler re-reads the
			// drive list into the tree.
			DriveDetection.Start();

			DriveDetection.DriveChange += new FolderChangeEventHandler(DriveDetection_DriveChange);

			StaticDataMake();

			// PlayFile's events go to handlers that check InvokeRequired, so they are safe to
			// raise from another thread.
			PlayFile.PlayTimerEvent += new PlayTimerEventHandler(GeneralFile_PlayTimerEvent);
			PlayFile.StatusChangeEvent += new StatusChangeEventHandler(GeneralFile_StatusChangeEvent);
			TopPanel.Paint += new PaintEventHandler(TopPanel_Paint);
			TopPanel.Resize += new EventHandler(TopPanel_Resize);

			TopPanel.BackColor = ColDef.PANEL_GRAY;
            // Top panel parts come from the NewFilePanel section of the embedded XML; an exception
            // only goes to the trace output.
            try
            {
                Stream stream = MnResource.GetXml("FileImport2.xml");
                PartsMan = new MnPartsManager(TopPanel, stream, "NewFilePanel");
                stream.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

			// Both buttons share Btn_MnButtonClickEvent, which tells them apart by Name
			// ("_RecommendBtn" and "_SetBtn").
			RecommendBtn = (MnButton)PartsMan.GetPartsObj("_RecommendBtn");
			RecommendBtn.ButtonName = MnResource.GetString("FileA_RecommendBtn");
			FontFamily family = new FontFamily("Arial");
			RecommendBtn.nameFont = new Font(family, 14.0F, FontStyle.Regular, GraphicsUnit.Pixel);
			RecommendBtn.MnButtonClickEvent +=new EventHandler(Btn_MnButtonClickEvent);
			
			SetBtn = (MnButton)PartsMan.GetPartsObj("_SetBtn");
			SetBtn.ButtonName = MnResource.GetString("FileE_SettingaBtn");
			SetBtn.nameFont = new Font(family, 14.0F, FontStyle.Regular, GraphicsUnit.Pixel);
			SetBtn.MnButtonClickEvent +=new EventHandler(Btn_MnButtonClickEvent);

			Image SLDATA = MnResource.GetPicture("tripartition_png");
			Image ScrollParts = MnResource.GetPicture("scroll_png");

			// The tree is read-only: no label editing and no expansion by the user. Its state
			// images are clipped from the tripartition bitmap.
			TopTreeView = new MNTreeView();
			TopTreeView.StrSelColor = ColDef.BARBTN_STRING_WHITE;
			TopTreeView.BoxSelColor = ColDef.LIST_DSEL_BACK;
			TopTreeView.EditF = false;
			TopTreeView.CanExpandF = false;
			TopTreeView.SelectImage = MnPaintLib.CreateClipImage(SLDATA, 144, 79, 26, 20);
			TopTreeView.SelectNoFocusImage = MnPaintLib.CreateClipImage(SLDATA, 144, 37, 26, 20) ;
			TopTreeView.SpecialSelectImage = MnPaintLib.CreateClipImage(SLDATA, 144, 100, 26, 20) ;
			TopTreeView.FocusImage = MnPaintLib.CreateClipImage(SLDATA, 144, 58, 26, 20) ;
			TopTreeView.NoFocusImage = MnPaintLib.CreateClipImage(SLDATA, 144, 16, 26, 20) ;
			TopTreeView.BoxImageF = true;
			TopTreeView.DragOverImage = MnPaintLib.CreateClipImage(SLDATA, 144, 163, 26, 20) ;
			TopTreeView.TreeSize   +=new MNTreeView.TreeSizeEventHandler(TopTreeView_TreeSize);
			TopTreeView.ItemSelect +=new MNTreeView.ItemEventHandler(TopTreeView_ItemSelect);
			TopTreeView.BackDraw += new MNTreeView.BackDrawEventHandler(TopTreeView_BackDraw);


			// The scroll view hosts the tree; this location and width are overwritten by
			// TopPanel_Resize and TopTreeView_TreeSize.
			TopTreeSclView = new MnTreeSclView(TopTreeView);
			TopTreeSclView.Location = new System.Drawing.Point(11,33);
			TopTreeSclView.TabStop =false;
			TopTreeSclView.SclObjWidth = 255;
			TopTreeSclView.BackColor = ColDef.BACK_COLOR_BULE;
			TopTreeSclView.MouseAttach +=new MnTreeSclView.MouseAttachEventHandler(Panel_MouseAttach);
			TopTreeSclView.BackDraw +=new MnTreeSclView.BackDrawEventHandler(TopTreeSclView_BackDraw);
			Image topbtn = MnPaintLib.CreateClipImage(ScrollParts, 0, 0, 12, 40);
			TopTreeSclView.VsclBar.TopBtnSet = topbtn;
			Image bottombtn = MnPaintLib.CreateClipImage(ScrollParts, 12, 0, 12, 40);
			TopTreeSclView.VsclBar.BottomBtnSet = bottombtn;
			Image barimg = MnPaintLib.CreateClipImage(ScrollParts, 28, 0, 12, 26);
			TopTreeSclView.VsclBar.SclBarImage = barimg;
			Image boximage = MnPaintLib.CreateClipImage(ScrollParts, 44, 0, 12, 26);
			TopTreeSclView.VsclBar.SclBoxImage = boximage;
			TopTreeSclView.VsclBar.BarUpDownMagin = 3;
			topbtn = MnPaintLib.CreateClipImage(ScrollParts, 180, 0, 8, 60);
			TopTreeSclView.HsclBar.LeftBtnSet = topbtn;
			bottombtn = MnPaintLib.CreateClipImage(ScrollParts, 188, 0, 8, 60);
			TopTreeSclView.HsclBar.RightBtnSet = bottombtn;
			barimg = MnPaintLib.CreateClipImage(ScrollParts, 200, 0, 26, 12);
			TopTreeSclView.HsclBar.SclBarImage = barimg;
			boximage = MnPaintLib.CreateClipImage(ScrollParts, 200, 16, 26, 12);
			TopTreeSclView.HsclBar.SclBoxImage = boximage;

			TopPanel.Controls.Add(TopTreeSclView);

			//TopTreeの生成
			TopTreeMan = new TopTreeA(TopTreeView, MLibV);

			// False means file tag information takes priority over the folder name when importing;
			// it is passed as the last argument of AsyncAddItems.
			SettingDlg.ImportPri=false;

			TopTreeView.Enter +=new EventHandler(TopTreeView_Enter);
			TopTreeView.Leave +=new EventHandler(TopTreeView_Leave);

			DownPanel.Paint += new PaintEventHandler(DownPanel_Paint);
			DownPanel.Resize += new EventHandler(DownPanel_Resize);

            // PartsMan is reassigned here, so from now on it refers to the down panel's parts,
            // which come from the DownPanel section of the same XML.
            try
            {
                Stream stream = MnResource.GetXml("FileImport2.xml");
                PartsMan = new MnPartsManager(DownPanel, stream, "DownPanel");
                stream.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

			// Both select-all buttons stay hidden: Panel_Enter and Panel_Leave set Visible to
			// false on both.
			AllBtn = (MnOnOffButton)PartsMan.GetPartsObj("All");
			AllBtnA = (MnOnOffButton)PartsMan.GetPartsObj("AllActive");
			DownPanel.Controls.Add(AllBtn);
			DownPanel.Controls.Add(AllBtnA);
			AllBtn.Visible=false;
			AllBtn.TabStop = false;

			// The file list for the selected folder; its virtual scroll view sits at (3,28), below
			// the 22-pixel sort bar.
			DownListView = new MnListView();
			DownListView.LineMode = MnList.DispMode.LINE_FIRST;
			DownListView.LineSelect +=new MnListView.LineSelectEventHandler(DownListView_LineSelect);
			DownListView.AllSelect +=new MnListView.AllSelectEventHandler(DownListView_AllSelect);
			DownSclView = new MnVirtualScrollView(DownPanel.Controls, DownListView, new System.Drawing.Point(3 , 28)) ;
			DownSclView.TabStop = false;
			DownSclView.SclObjWidth = 255;
			DownSclView.MouseAttach +=new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			topbtn = MnPaintLib.CreateClipImage(ScrollParts, 60, 0, 12, 40);
			DownSclView.VsclBar.TopBtnSet = topbtn;
			bottombtn = MnPaintLib.CreateClipImage(ScrollParts, 72, 0, 12, 40);
			DownSclView.VsclBar.BottomBtnSet = bottombtn;
			barimg = MnPaintLib.CreateClipImage(ScrollParts, 88, 0, 12, 26);
			DownSclView.VsclBar.SclBarImage = barimg;
			boximage = MnPaintLib.CreateClipImage(ScrollParts, 104, 0, 12, 26);
			DownSclView.VsclBar.SclBoxImage = boximage;
			DownSclView.VsclBar.BarUpDownMagin = 3;

			DownListView.BackDraw +=new MnList.BackDrawEventHandler(ControlDownPanelPaint);
			DownListView.DoubleClick +=new MnListView.DoubleClickEventHandler(DownListView_DoubleClick);
			DownSclView.VsclBar.BackDraw +=new MnVScrollBar.BackDrawEventHandler(ControlDownPanelPaintScl);
			//DownListMenager
			DownListMan = new DownList(DownListView, TopTreeView, PlayFile);
 			Image ListSort = MnResource.GetPicture("list_bar_e_png");

			// Header bar of the file list. It starts sorted UP and toggles between two states only
			// (ThreeTimesToggleF is false); each change flips DownListMan.SortDown.
			SingleBtn = new MnSingleBarBtn(); //こっちが不活性なほう
			SingleBtn.Size = new System.Drawing.Size(100,22);
			SingleBtn.Location = new System.Drawing.Point(AllBtn.Width,0);	//座標を確定させる
			SingleBtn.BarName = MnResource.GetString("FileM_Filename");
			SingleBtn.BarImg = MnPaintLib.CreateClipImage(ListSort, 220, 0, 26, 132);
			SingleBtn.BarImgA = MnPaintLib.CreateClipImage(ListSort, 84, 0, 26, 132);
			SingleBtn.UpImg = MnPaintLib.CreateClipImage(ListSort, 265, 0, 8, 132);
			SingleBtn.UpImgA = MnPaintLib.CreateClipImage(ListSort, 129, 0, 8, 132);
			SingleBtn.DownImg = MnPaintLib.CreateClipImage(ListSort, 256, 0, 8, 132);
			SingleBtn.DownImgA = MnPaintLib.CreateClipImage(ListSort, 120, 0, 8, 132);
			SingleBtn.NomalImg = MnPaintLib.CreateClipImage(ListSort, 229, 0 , 8, 132);
			SingleBtn.NomalImgA = MnPaintLib.CreateClipImage(ListSort, 93 , 0, 8, 132);
			SingleBtn.SortBtnVisibleF = true;
			SingleBtn.NameCol = ColDef.BARBTN_STRING_WHITE;
			SingleBtn.ThreeTimesToggleF = false;
			SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;

			DownPanel.Controls.Add(SingleBtn);
			SingleBtn.SortStatusChange +=new MnSingleBarBtn.SortStatusChangeEventHandler(SingleBtn_SortStatusChange);

			PropertyPanel.Paint +=new PaintEventHandler(PropertyPanel_Paint);
			PropertyPanel.Resize +=new EventHandler(PropertyPanel_Resize);

			StaticDataMakeProp();

			// The property list takes no drops; it is filled by MakePropety and emptied by
			// InitData.
			ProListView=new MnListView();
			ProListView.AllowDrop=false;
			ProListView.LineMode = MnList.DispMode.LINE_FIRST;
			ProListView.LineSelect +=new MnListView.LineSelectEventHandler(ProListView_LineSelect);
			ProSclView=new MnVirtualScrollView(PropertyPanel.Controls, ProListView,  new System.Drawing.Point( 7, 28));
			ProSclView.TabStop = false;
			ProSclView.SclObjWidth = 255;

			ProSclView.MouseAttach +=new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			topbtn = MnPaintLib.CreateClipImage(ScrollParts, 120, 0, 12, 40);
			ProSclView.VsclBar.TopBtnSet = topbtn;
			bottombtn = MnPaintLib.CreateClipImage(ScrollParts, 132, 0, 12, 40);
			ProSclView.VsclBar.BottomBtnSet = bottombtn;
			barimg = MnPaintLib.CreateClipImage(ScrollParts, 148, 0, 12, 26);
			ProSclView.VsclBar.SclBarImage = barimg;
			boximage = MnPaintLib.CreateClipImage(ScrollParts, 164, 0, 12, 26);
			ProSclView.VsclBar.SclBoxImage = boximage;
			ProSclView.VsclBar.BarUpDownMagin = 3;
			ProListView.BackDraw +=new MnList.BackDrawEventHandler(ControlPRopPanelPaint);
			ProSclView.VsclBar.BackDraw +=new MnVScrollBar.BackDrawEventHandler(ControlPRopPanelPaintScl);

			ProListMan = new PropertyList(ProListView);
			ProListMan.InitData();
			// Tab order for manual mode: tree, settings, select-all, header bar, list, property
			// list. The Visible setter sets it again for each mode.
			int i=1;
			TopTreeView.TabIndex = i++;
			SetBtn.TabIndex = i++;
			AllBtnA.TabIndex=i++;
			SingleBtn.TabIndex = i++;
			DownSclView.TabIndex = i++;
			ProListView.TabIndex = i++;

			this.ScreenTool = new System.Windows.Forms.ToolTip();
			ScreenTool.SetToolTip(this.SetBtn, MnResource.GetString("Tool_FileSettingsBtn"));
			ScreenTool.SetToolTip(this.RecommendBtn, MnResource.GetString("Tool_RecommendFolderBtn")); 
			ScreenTool.SetToolTip(this.AllBtnA, MnResource.GetString("Tool_All")); 
			ScreenTool.SetToolTip(this.AllBtn, MnResource.GetString("Tool_All")); 
			UpdateWatchNode();
			// Both dialogs are created once and reused by every ExecDlgOpen call.
			Exedlg = new ExecutingDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),MnResource.GetString("Dlg_Stop"));
			//BreakTest
			ExeNonStopdlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");
			this.MLibV.Mlib.SuperviseFolderEvent +=new SuperviseProcEventHandler(Mlib_SuperviseFolderEvent);
			// One-shot 500 ms delay: each line selection restarts it, and Tick stops it before
			// loading properties, so quick clicks load tags only for the last line.
			LineSelectTime = new System.Windows.Forms.Timer();
			LineSelectTime.Interval = 500;
			LineSelectTime.Tick +=new EventHandler(LineSelectTime_Tick);
		}

		void UpdateWatchNode()
		{
			TopTreeMan.UpdateWatch();
		}

		/// <summary>
		/// Rebuilds the title bar lines at the current TopPanel width and, once the scroll view
		/// exists, the tree frame. With a 300x250 panel and 22-pixel bars the frame sits at (7,29);
		/// it is 286x178 in manual mode, which leaves room below for the priority label and button,
		/// and 286x185 in automatic mode.
		/// </summary>
		void StaticDataMake()
		{
			Rectangle rtop = new Rectangle(0, 0, TopPanel.Width, AudioFileBarImageH);

			TopBar = new MnImageLine(AudioFileBarImage, new Size(8, AudioFileBarImageH), rtop, MnImageLine.DrawDirection.Horizon);
			TopBarA = new MnImageLine(AudioFileBarImageA, new Size(8, AudioFileBarImageH), rtop, MnImageLine.DrawDirection.Horizon);
			TopBarAuto = new MnImageLine(AutoTitleBarImage, new Size(8, AutoTitleBarImageH), rtop, MnImageLine.DrawDirection.Horizon);
			TopBarAutoA = new MnImageLine(AutoTitleBarImageA, new Size(8, AutoTitleBarImageH), rtop, MnImageLine.DrawDirection.Horizon);

			if (TopTreeSclView != null)
			{
				if (manualmode)
				{
					TreeRect = new Rectangle(new Point(7, rtop.Bottom + 7),
						new Size(TopPanel.Width - 14, TopPanel.Height - 29 - 43));

					// The corner size is (TreeFrameImageW - 2) / 3, which is 8 for the 26-pixel
					// frame clip.
					TreeFrame = new MnFrameShadow(TreeFrameImage, (TreeFrameImageW-2) / 3, TreeRect);
				}
				else
				{
					TreeRect = new Rectangle(new Point(7, rtop.Bottom + 7),
						new Size(TopPanel.Width - 14, TopPanel.Height - 73 + 8));
					TreeFrame = new MnFrameShadow(TreeFrameImage, (TreeFrameImageW-2) / 3, TreeRect);
				}
			}
		}
		/// <summary>
		/// One of four bar and title pairs is drawn from the ActiveF and manualmode flags. Each
		/// title image is centred: a 240-pixel title on a 300-pixel panel is drawn at x = 30.
		/// </summary>
		protected override void TopPanel_Paint(object sender, PaintEventArgs e)
		{
			base.TopPanel_Paint(sender,e);

			FontFamily family = new FontFamily("Arial");
			Font TitleFont = new Font(family, 12.0F, FontStyle.Regular, GraphicsUnit.Pixel);
			if (ActiveF)
			{
				if (manualmode)
				{
					TopBarA.LinePaint(e);
					e.Graphics.DrawImage(
						AudioFileImageA,
						new Point((TopPanel.Width - AudioFileImageW) / 2, 0) );
				}
				else
				{
					TopBarAutoA.LinePaint(e);
					e.Graphics.DrawImage(
						AutoTitleImageA,
						new Point((TopPanel.Width - AutoTitleImageW) / 2, 0) );
				}
			}
			else
			{
				if (manualmode)
				{
					TopBar.LinePaint(e);
					e.Graphics.DrawImage(
						AudioFileImage,
						new Point((TopPanel.Width - AudioFileImageW) / 2, 0) );
				}
				else
				{
					TopBarAuto.LinePaint(e);
					e.Graphics.DrawImage(
						AutoTitleImage,
						new Point((TopPanel.Width - AutoTitleImageW) / 2, 0) );
				}
			}

			// The frame shadow is painted after the title bar.
			TreeFrame.ShadowFillPaint(e.Graphics);

			if (manualmode)
			{
				string s2;
				Brush b1 = new SolidBrush(ColDef.PANEL_STRING_GRAY);
				Brush b2 = new SolidBrush(ColDef.SETTINGINFO_STRING_BRACK);

				// A true ImportPri shows the folder-name label; false shows the file-information
				// label.
				if (SettingDlg.ImportPri)	//フォルダー優先
				{ImportPriority = MnResource.GetString("FileE_FolderName");}
				else
				{ImportPriority = MnResource.GetString("FileE_FileInformation");}//ファイル情報優先

				s2 = MnResource.GetString("SetFile_Priority");
				// The label is drawn at x = 17, 14 pixels below the tree scroll view. The chosen
				// value follows at 17 plus the label's measured width, in the second colour.
				e.Graphics.DrawString(s2,
					TitleFont,
					b1,
					(float)24 - 7,
					(float)TopTreeSclView.Bottom + 14);
				SizeF strSize = e.Graphics.MeasureString(s2,
					TitleFont,
					new SizeF(this.Size.Width,this.Size.Height));

				string s1;
				s1 = ImportPriority;
				e.Graphics.DrawString(s1,
					TitleFont,
					b2,
					(float)24 - 7 + strSize.Width,
					(float)TopTreeSclView.Bottom + 14);
			}

		}

		/// <summary>
		/// StaticDataMake runs first so the scroll view can be placed 6,3 inside the new TreeRect
		/// and shrunk by 10 wide and 12 tall.
		/// </summary>
		private void TopPanel_Resize(object sender, EventArgs e)
		{
			TopPanel.SuspendLayout();
			StaticDataMake();
			TopTreeSclView.Location = new Point(TreeRect.Location.X+6, TreeRect.Location.Y+3);
			if (TopTreeSclView != null)
			{
				TopTreeSclView.Size = new Size(TreeRect.Width-10, TreeRect.Height-8-4);
				// Content width is TreeRect.Width - 24 unless the tree is wider. With a 286-pixel
				// frame, a 200-pixel tree gets 262 and a 400-pixel tree gets 400, which is
				// scrolled horizontally.
				if (TreeRect.Width > this.TreeNodeWidth)
				{
					TopTreeSclView.SclObjWidth = TreeRect.Width - 24;
					TopTreeSclView.Invalidate();
				}
				else
				{
					TopTreeSclView.SclObjWidth = this.TreeNodeWidth;
					TopTreeSclView.Invalidate();
				}
			}
			// Both buttons are anchored 7 pixels from the right edge, SetBtn 13 pixels from the
			// bottom and RecommendBtn 7. The Visible setter decides which of them is on the panel.
			SetBtn.Location = new Point(TopPanel.Width - (SetBtn.Width + 7), TopPanel.Height - (SetBtn.Height+13));
			RecommendBtn.Location =new Point(TopPanel.Width - (RecommendBtn.Width + 7),TopPanel.Height - (RecommendBtn.Height+7));
			TopPanel.Invalidate();
			TopPanel.ResumeLayout();
		}

		//以下C#追加

		protected override void DownPanel_Paint(object sender, PaintEventArgs e)
		{
			// Adds nothing to the base paint; the down panel's list and sort bar paint themselves.
			base.DownPanel_Paint (sender, e);
		}

		private void DownPanel_Resize(object sender, EventArgs e)
		{
			DownPanel.SuspendLayout();

			// List and scroll view fill the panel less 10 pixels of width and 38 of height (the
			// sort bar and margins).
			DownSclView.Size = new Size(DownPanel.Width-10, DownPanel.Height-38);
			DownListView.Size = new Size(DownPanel.Width-10, DownPanel.Height-38);

			SingleBtn.Size = new System.Drawing.Size(DownPanel.Width,22);//StaticImageを当てている訳ではないので幅の変更を行う
			SingleBtn.Location = new System.Drawing.Point(0,0);	//座標を確定させる
			SingleBtn.Invalidate();

			// The second column takes the width left after the first column and 20 more pixels.
			// With a 290-pixel list and a 100-pixel first column it becomes 170.
			DownListView.columns[1].width = ((DownListView.Width - (DownListView.columns[0].width + 20  )));
			// These base-class calls rebuild the background caches used by the BackDraw handlers
			// for the new sizes.
			ControlStaticDataMakeDown(DownSclView.Height, DownSclView.Width);
			ControlStaticDataMakeDownScl(DownSclView.VsclBar.Height, DownSclView.VSclBarWidth);

			DownPanel.Invalidate();
			DownPanel.ResumeLayout();
		}

		/// <summary>
		/// The end-cap size is (PripertyBarImageW - 2) / 3, which is 8 for the 26-pixel bar clip.
		/// </summary>
		void StaticDataMakeProp()
		{
			Rectangle rtop = new Rectangle(0, 0, TopPanel.Width, PripertyBarImageH);

			PropertyBar = new MnImageLine(PripertyBarImage, new Size((PripertyBarImageW - 2) / 3, PripertyBarImageH), rtop, MnImageLine.DrawDirection.Horizon);
			PropertyBarA = new MnImageLine(PripertyBarImageA, new Size((PripertyBarImageW - 2) / 3, PripertyBarImageH), rtop, MnImageLine.DrawDirection.Horizon);
		}
		protected override void PropertyPanel_Paint(object sender, PaintEventArgs e)
		{
			// Same scheme as the top panel: the active or inactive bar, with the property title
			// centred over it.
			base.PropertyPanel_Paint(sender,e);

			if (ActiveF)
			{
				PropertyBarA.LinePaint(e);
				e.Graphics.DrawImage(
					PropertyImageA,
					new Point((PropertyPanel.Width - PropertyImageW) / 2, 0) );
			}
			else
			{
				PropertyBar.LinePaint(e);
				e.Graphics.DrawImage(
					PropertyImage,
					new Point((PropertyPanel.Width - PropertyImageW) / 2, 0) );
			}
		}

		private void PropertyPanel_Resize(object sender, EventArgs e)
		{
			PropertyPanel.SuspendLayout();
			this.StaticDataMakeProp();

			// Same sizing rule as the down panel, with margins of 14 and 34 pixels; the second
			// column again takes the remaining width less 20.
			ProSclView.Size = new Size(PropertyPanel.Width-14, PropertyPanel.Height-34);
			ProListView.Size = new Size(PropertyPanel.Width-14, PropertyPanel.Height-34);
			ProListView.columns[1].width = (ProListView.Width - (ProListView.columns[0].width + 20)) ;
			ControlStaticDataMakeProp(ProSclView.Height, ProSclView.Width);
			ControlStaticDataMakePropScl(ProSclView.VsclBar.Height, ProSclView.VSclBarWidth);

			PropertyPanel.Invalidate();
			PropertyPanel.ResumeLayout();
		}

//再生コントロール(ダウン)
		public void RunButtonClick(object sender, RunBtnPanel.BtnClickEventArgs e)
		{
			//モーダルダイアログボックスが展開されている時
			if (!CanOperation)
			{return;}

			// Cleared for every button before the switch, not only for Import.
			this.FileSize.Clear();
			switch(e.BtnName)
			{
				case "Import":
					// Asks for HDD-side playback to stop first, then checks that a target
					// collection exists and that at least one file is selected, showing a warning
					// for either.
					if(this.HDDsideStatus != PlayStatus.Stopped)
					{	//HDD側ステータスがストップ以外のとき
						this.OnStopRequest(new EventArgs());
					}
					if(this.SelectionDisk == null)
					{	//書き込みディスクがセットされていないとき
						MessageBoxDlg dlg = new MessageBoxDlg(WARNINGTITLE,
							MnResource.GetString("FileManual_Err0"),
							"W",
							DialogResult.OK,
							"",
							DialogResult.OK,
							OKBTN );
						dlg.ShowDialog();
						break;
					}
					if(this.SelectionFile.Count <= 0)
					{	//ファイルが書き込みが選択されていないとき
						MessageBoxDlg dlg = new MessageBoxDlg(WARNINGTITLE,
							MnResource.GetString("FileManual_Err1"),
							"W",
							DialogResult.OK,
							"",
							DialogResult.OK,
							OKBTN );
						dlg.ShowDialog();
						break;
					}

					// Built in parallel with FileSize: entry i is the path at the list index
					// stored in SelectionFile[i].
					string[] trackpath = new string[this.SelectionFile.Count];

					for(int i = 0; i < this.SelectionFile.Count; i ++)
					{
						FileSystemInfo chkFile;

						try{
							// If FileInfo or Exists throws, the catch still records the path with
							// size 0, so both lists keep the same length and order.
							chkFile = new FileInfo(this.DownListMan.trackpath[(int)this.SelectionFile[i]].ToString());

							trackpath[i] = this.DownListMan.trackpath[(int)this.SelectionFile[i]].ToString();
							if(chkFile.Exists == true)
							{//denGが格納されていないファイルに存在確認を実行すると例外が出る（検証済み）のでちゃんと例外を発生させること！！
								// Paths over 255 characters get size 0 without Length being read:
								// a 300-character path adds 0.
								if( trackpath[i].ToString().Length > 255)
								{//ファイルパスが255バイトを超えていた場合は0を返す
									this.FileSize.Add(0);
								}
								else
								{
									int size;
									try{size = (int)((FileInfo)chkFile).Length;}catch{size = 0;};
									this.FileSize.Add(size);
								}
							}
							else
							{
								this.FileSize.Add(0);
							}
						}catch
						{
							trackpath[i] = this.DownListMan.trackpath[(int)this.SelectionFile[i]].ToString();
							this.FileSize.Add(0);
						}
					}

					// The import runs on the object returned by Clone, and ImportEvent is
					// subscribed there; SelectionDisk itself is not handed to AsyncAddItems.
					this.ImportFinishF= false;
					this.TrackCol = (TrackCollection)this.SelectionDisk.Clone();
					this.TrackCol.ImportEvent += new ImportEventHandler(SelectionDisk_ImportEvent);
					// Both tab branches pass the count, the paths and ImportPri as the
					// folder-name-priority flag.
					if (ActiveTab == (int)TabID.ARTIST )
					{
						if(this.SettingDlg.ImportPri)
						{this.TrackCol.AsyncAddItems(trackpath.Length, trackpath, true);}
						else
						{this.TrackCol.AsyncAddItems(trackpath.Length, trackpath, false);}

					}else
						{
						if(this.SettingDlg.ImportPri)
						{this.TrackCol.AsyncAddItems(trackpath.Length, trackpath, true);}
						else
						{this.TrackCol.AsyncAddItems(trackpath.Length, trackpath, false);}
					}

					// ImportStart is raised only after the asynchronous add has been started.
					this.OnImportStart(new ImportStartEventArgs(trackpath, this.FileSize));
					break;
				case "ImportStop":
					// Aborting is reported later through SelectionDisk_ImportEvent with the
					// Aborted code.
					if(this.TrackCol != null)
					{
						this.TrackCol.AbortAsyncAddItems();
					}
					break;
				case "Play":
					// A paused file is resumed whatever line is focused; only a successful Unpause
					// reports Playing.
					if(this.PlayFile.Status == PlayStatus.Paused)
					{
						bool status = PlayFile.Unpause();
						if(status == false){break;}
						this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));
						break;
					}

					// Nothing happens without a focused line or with an empty list, and nothing
					// happens when the focused file is already open and not stopped.
					if(this.FocusLine < 0){return;}
					if(this.DownListMan.trackpath.Count == 0){return;}

					string trackp = "";
					trackp = this.DownListMan.trackpath[FocusLine].ToString();

					if(trackp == this.PlayFile.FilePath && this.PlayFile.Status != PlayStatus.Stopped && this.PlayFile.Status != PlayStatus.Stopped)
					{
						break;
					}

					// If Open fails an error dialog is shown and the status is left as it was.
					bool b1 = this.PlayFile.Open(trackp);
					if(b1 == false)
					{
						MessageBoxDlg errdlg = new MessageBoxDlg(
							ERRORTITLE,
							MnResource.GetString("File_PlayErr0"),
							"E",
							DialogResult.OK,
							"",
							DialogResult.OK,
							OKBTN );
						errdlg.ShowDialog();
						break;
					}

					bool b2 = this.PlayFile.Play();
					if(b2 == false)
					{break;}

					// Marks the one-based line as playing and remembers it so
					// GeneralFile_StatusChangeEvent can clear that mark.
					this.DownListView.SetLineStatus(this.FocusLine + 1, MnListView.MaskStatus2, true);
					this.PlayTrackNumber = this.FocusLine + 1;
					this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));
					break;
				// Used by double-click. Unlike Play, it stops and closes whatever is playing or
				// paused and clears every playing mark before opening the focused file.
				case "PlayD":
					if(this.FocusLine < 0){return;}
					if(this.DownListMan.trackpath.Count == 0){return;}
					trackp = this.DownListMan.trackpath[this.FocusLine].ToString();
					if(trackp == this.PlayFile.FilePath && this.PlayFile.Status != PlayStatus.Stopped && this.PlayFile.Status != PlayStatus.Stopped)
					{
						break;
					}
					if(this.PlayFile.Status == PlayStatus.Playing || this.PlayFile.Status == PlayStatus.Paused)
					{
						this.PlayFile.Stop();
						this.PlayFile.Close();
						this.DownListView.SetAllLineStatus(MnListView.MaskStatus2, false);
					}

					bool b3 = this.PlayFile.Open(trackp);
					if(b3 == false)
					{
						MessageBoxDlg errdlg = new MessageBoxDlg(
							ERRORTITLE,
							MnResource.GetString("File_PlayErr0"),
							"E",
							DialogResult.OK,
							"",
							DialogResult.OK,
							OKBTN );
						errdlg.ShowDialog();
						// Stopped is reported on failure so listeners reset their transport state.
						this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Stopped, -1));
						break;
					}

					bool b4 = this.PlayFile.Play();
					if(b4 == false)
					{
						this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Stopped, -1));
						break;
					}

					this.DownListView.SetLineStatus(this.FocusLine + 1, MnListView.MaskStatus2, true);
					this.PlayTrackNumber = this.FocusLine + 1;
					this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));
					break;
				case "Stop":
					// Close, mark clearing and PlayStop happen only when Stop succeeds.
					if(this.PlayFile.Stop() == false){break;}
					this.PlayFile.Close();
					this.DownListView.SetAllLineStatus(MnListView.MaskStatus2, false);
					this.OnPlayStop(new PlayStopEventArgs());
					break;
				case "Pause":
					// From Stopped, the focused file is opened and paused at once. The timer
					// update at the end of this branch gives listeners its duration and position
					// straight away.
					if(this.PlayFile.Status == PlayStatus.Stopped)
					{
						if(this.FocusLine < 0){ return;}
						if(this.DownListMan.trackpath.Count == 0){return;}
						trackp = this.DownListMan.trackpath[this.FocusLine].ToString();
						bool b = this.PlayFile.Open(trackp);
						if(b == false)
						{
							MessageBoxDlg errdlg = new MessageBoxDlg(
								ERRORTITLE,
								MnResource.GetString("File_PlayErr0"),
								"E",
								DialogResult.OK,
								"",
								DialogResult.OK,
								OKBTN );
							errdlg.ShowDialog();
							break;
						}

						bool b5 = PlayFile.Pause();
						if(b5 == false){break;}

						this.DownListView.SetLineStatus(this.FocusLine + 1, MnListView.MaskStatus2, true);
						this.PlayTrackNumber = this.FocusLine + 1;

						this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Paused,  -1));
						this.OnPlayTimerUpdate(new PlayTimerUpdateEventArgs(PlayFile.Duration, PlayFile.Position));
						break;
					}

					// Paused resumes and Playing pauses; other statuses are ignored.
					if(this.PlayFile.Status == PlayStatus.Paused)
					{
						bool b6 = PlayFile.Unpause();
						if(b6 == false){break;}
						this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));
						break;
					}

					if(this.PlayFile.Status != PlayStatus.Playing){break;}

					bool b7 = PlayFile.Pause();
					if(b7 == false){break;}
					this.OnStatusChg(new StatusChgEventArgs(PlayStatus.Paused, -1));
					break;
				case "FF":
					// Hold-to-seek: Down starts fast forward or rewind, and any other button
					// status releases it.
					if(e.BStatus == RunBtnPanel.BtnStatus.Down)
					{PlayFile.FastForward();}else{PlayFile.ReleaseFF_FR();}
					break;
				case "Rew":
					if(e.BStatus == RunBtnPanel.BtnStatus.Down)
					{PlayFile.Rewind();}else{PlayFile.ReleaseFF_FR();}
					break;
			}
			// Repainted after every button so playing marks stay current.
			this.DownListView.Invalidate();
		}

		//以下C#追加
		private void DownListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			// Ignored while a modal dialog is up or an import is running. GetSelectline replaces
			// SelectionFile with the selected zero-based indexes. Clicking the third line gives
			// SelectLine 3, so FocusLine becomes 2.
			if(!CanOperation){return;}
			if (this.ImportFinishF == true)
			{
				this.SelectionFile.Clear();
				this.DownListView.GetSelectline(out this.SelectionFile);	//選択されているindexを返す
				FocusLine = e.SelectLine - 1;


				// Restarting the timer means properties load only after 500 ms with no further
				// selection.
				if( LineSelectTime == null ) { return; }
				if( LineSelectTime.Enabled == true ) {LineSelectTime.Stop();}
				LineSelectTime.Start();
			}
		}

		/// <summary>
		/// Does nothing when selLine is past the end of the list, and empties the property list for
		/// paths over 255 characters.
		/// </summary>
		void MakePropety(int selLine)
		{
			if(DownListMan.trackpath.Count <= selLine){return;}

			string source = DownListMan.trackpath[selLine].ToString();

			if( source.Length > 255)
			{
				ProListMan.InitData();
				return ;
			}

			// A case-insensitive match with the open playback file reads its tags without
			// reopening it, so playback is not disturbed.
			if(PlayFile.FilePath.ToLower().Equals(source.ToLower()))
			{
				this.ProListMan.PropDataSet(this.PlayFile.Title,
					this.PlayFile.DiscName,
					this.PlayFile.Artist,
					this.PlayFile.Genre,
					this.PlayFile.OriginalTrackNo.ToString(),
					this.MLibV.GetTimeString(this.PlayFile.Duration),
					this.PlayFile.Format,
					this.PlayFile.Bitrate,
					this.PlayFile.Codec,
					this.PlayFile.Composer,
					this.PlayFile.FileSize,
					this.PlayFile.Copyright,
					this.PlayFile.PCMSize,
					this.PlayFile.ReleaseDate);
			}
			else
			{
				// Other files are opened only for the lookup and closed right after; the list is
				// emptied if Open fails.
				bool test = PropertyFile.Open(source);
				if(test == false)
				{
					ProListMan.InitData();
					return;
				}
				this.ProListMan.PropDataSet(this.PropertyFile.Title,
					this.PropertyFile.DiscName,
					this.PropertyFile.Artist,
					this.PropertyFile.Genre,
					this.PropertyFile.OriginalTrackNo.ToString(),
					this.MLibV.GetTimeString(this.PropertyFile.Duration),
					this.PropertyFile.Format,
					this.PropertyFile.Bitrate,
					this.PropertyFile.Codec,
					this.PropertyFile.Composer,
					this.PropertyFile.FileSize,
					this.PropertyFile.Copyright,
					this.PropertyFile.PCMSize,
					this.PropertyFile.ReleaseDate);
				PropertyFile.Close();
			}
		}

		private void TopTreeView_ItemSelect(object o, MNTreeView.ItemEventArgs td)
		{
			// A new folder drops the old selection indexes, passes the node's full path through
			// SendData and empties the property list.
			if(!CanOperation){return;}
			SelectionFile.Clear();
			TopTreeView.ParentObjNo = -1;
			TopTreeView.SendData = TopTreeView.SelectedNode.FullPath;
			ProListMan.InitData();
		}
		//以下C#追加
		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			if(!CanOperation){return;}
			// The base mouse-attach notification is raised before any dialog opens.
			OnMouseAttach(new EventArgs());
			switch ( ((MnButton)sender).Name)
			{
				case "_SetBtn":
					// Edits SettingDlg modally; only OK copies ImportPri back, and Invalidate
					// repaints the priority label.
					SettingFILE SetDlg = new SettingFILE(this.SettingDlg, true);
					DialogResult result = SetDlg.ShowDialog();
					if(result == DialogResult.OK)
					{	//OKが押されているとき
						this.SettingDlg.ImportPri = SetDlg.ImportPri;
					}
					this.Invalidate();
					break;

				case "_RecommendBtn":
					// Supervised folders are fetched before RecommendDlg opens. On OK, ExecDlgOpen
					// blocks until the progress dialog closes, then FolderRegister is raised and
					// the watch nodes are refreshed.
					this.SurveillanceFolder = null;
					this.MLibV.Mlib.GetSuperviseFolder(out this.SurveillanceFolder);

					RecommendDlg dlg = new RecommendDlg(this.MLibV);
					DialogResult dlgResult = dlg.ShowDialog();
					if(dlgResult == DialogResult.OK)
					{
						this.ExecDlgOpen();

						string[] registDir = new string[1];
						registDir[0] = "";

						this.OnFolderRegister( new FolderRegisterEventArgs());	//ファイル転送しているコントロールを解除する

						this.TopTreeMan.UpdateWatch();
					}
					break;
			}
		}

		//PlayTimer更新
		void GeneralFile_PlayTimerEvent(object sender, PlayTimerEventArgs args)
		{
			// Invoke is synchronous, so the calling thread waits while this handler runs on the UI
			// thread.
			if(this.TopPanel.InvokeRequired)
			{
				this.TopPanel.Invoke(new FilePlayTimerEventHandler(this.GeneralFile_PlayTimerEvent), new Object[]{sender, args});
				return;
			}

			// Timer ticks that come in after playback stopped are dropped.
			if(this.PlayFile.Status == PlayStatus.Stopped || this.PlayFile.Status == PlayStatus.Stopped)
			{return;}

			this.OnPlayTimerUpdate(new PlayTimerUpdateEventArgs(args.Duration, args.Position));
		}
		private void OnPlayTimerUpdate(PlayTimerUpdateEventArgs e)
		{
			if(this.PlayTimerUpdate != null)
			{this.PlayTimerUpdate(this,e);}
		}

		void GeneralFile_StatusChangeEvent(object sender, StatusChangeEventArgs args)
		{
			// Marshalled to the UI thread in the same way as the timer event.
			if(this.TopPanel.InvokeRequired)
			{
				this.TopPanel.Invoke(new FileStatusChangeEventHandler(this.GeneralFile_StatusChangeEvent), new Object[]{sender, args});
				return;
			}

			Trace.WriteLine("STATUS:" + args.Status);
			// On Stopped the file is closed, its line mark cleared and PlayStop raised. Every
			// status, Stopped included, is then relayed with its original Param.
			if(args.Status == PlayStatus.Stopped || args.Status == PlayStatus.Stopped)
			{
				this.PlayFile.Close();
				this.DownListView.SetLineStatus(PlayTrackNumber, MnListView.MaskStatus2, false);
				this.DownListView.Invalidate();
				this.OnPlayStop(new PlayStopEventArgs());
			}
			this.OnStatusChg(new StatusChgEventArgs(args.Status, args.Param));
		}
		private void OnStatusChg(StatusChgEventArgs e)
		{
			if(this.StatusChg != null)
			{this.StatusChg(this, e);}
		}

		private void SingleBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
		{
			// A new sort order moves files to other lines, so the stored indexes are dropped
			// before the order flips.
			if(this.SelectionFile.Count != 0)
			{this.SelectionFile.Clear();}
			if(this.DownListMan.SortDown == true)
			{this.DownListMan.SortDown = false;}else{this.DownListMan.SortDown = true;}
		}

		private void OnImportFinish(ImportFinishEventArgs e)
		{
			if(this.ImportFinish != null)
			{this.ImportFinish(this, e);}
		}

		private void OnImportUp(ImportUpEventArgs e)
		{
			if(this.ImportUp != null)
			{this.ImportUp(this, e);}
		}

		void SelectionDisk_ImportEvent(object sender, ImportEventArgs args)
		{
			// Import notifications are handled on the UI thread so the dialogs and list below can
			// be used.
			if(this.TopPanel.InvokeRequired)
			{
				this.TopPanel.Invoke(new DiscImportEventEventHandler(this.SelectionDisk_ImportEvent), new Object[]{sender, args});
				return;
			}

			switch(args.Code)
			{
				// Succeeded and Failed each raise one ImportUp; Finished reports the album name
				// and clears the selection through Finish.
				case NotifyImport.Succeeded:
					this.OnImportUp(new ImportUpEventArgs(true));
					break;

				case NotifyImport.Finished:
					this.OnImportFinish(new ImportFinishEventArgs(this.ImportPlaceName));
					Finish();
					break;

				case NotifyImport.Failed:			//が来た場合はステータスのチェック処理を有効にする ここから
					// The failed file's path is measured in 14-pixel Arial wrapped at 308 pixels,
					// and that height sizes the message dialog, which is 352 pixels wide.
					string errorMessage = args.FilePath.ToString() ;
					FontFamily DrawFamily = new FontFamily("Arial");
					Font DrawFont=new Font(DrawFamily,14.0F,FontStyle.Regular,GraphicsUnit.Pixel);
					Graphics gra = Graphics.FromHwnd(TopPanel.Handle);
					SizeF strSize = gra.MeasureString(errorMessage, DrawFont, new SizeF(308, this.Height)) ;

					FileImportMessageDlg dlg = new FileImportMessageDlg(errorMessage, args.Error,352,(int)strSize.Height);
					dlg.CheckStatus = this.MessageDlgCheckStatus;

					// Shown only while the remembered check state is Off. OK stores the new check
					// state; Abort stores it and aborts the rest of the import. Other results
					// store nothing.
					if(dlg.CheckStatus == MnOnOffButton.BtnStatus.Off)	//元状態がOff（次にOkボタンが押されたらダイアログを表示しない）状態なら等価演算しない終了
					{
						DialogResult result = dlg.ShowDialog();
						if(result == DialogResult.OK)
						{
							this.MessageDlgCheckStatus = dlg.CheckStatus;
						}
						else if(result == DialogResult.Abort)
						{
							this.MessageDlgCheckStatus = dlg.CheckStatus;
							TrackCol.AbortAsyncAddItems();
						}
					}
					// Raised for every failure, whether or not the dialog was shown.
					this.OnImportUp(new ImportUpEventArgs(false));
					break;
				case NotifyImport.Aborted:
					MessageBoxDlg dlg2 = new MessageBoxDlg(
						INFOTITLE,
						MnResource.GetString("File_Err1"),
						"I",
						DialogResult.OK,
						"",
						DialogResult.OK,
						OKBTN );
					dlg2.ShowDialog();
					break;
			}
		}

		private void OnImportStart(ImportStartEventArgs e)
		{
			if(this.ImportStart != null)
			{this.ImportStart(this, e);}
		}

		private void Finish()
		{
			// Runs when an import finishes: drops the selection indexes and clears every line's
			// select flag.
			this.SelectionFile.Clear();
			this.DownListView.SetAllLineStatus(MnListView.MaskSelect, false);
			this.DownListView.Invalidate();
		}

		private void Panel_Enter(System.Object sender, System.EventArgs e)
		{
			// Unless the property list has focus, its tab stops follow PropertyDispF.
			if (!ProListView.ContainsFocus)
			{
				if (!this.PropertyDispF)
				{
					ProListView.TabStop = false;
					ProSclView.TabStop = false;
				}
				else
				{
					ProListView.TabStop = true;
					ProSclView.TabStop = true;
				}
			}

			// Sets the field directly so the ActiveF setter does not run again.
			activeF = true;
			this.TopPanel.Invalidate();
			this.AllBtn.Visible = false;
			this.AllBtnA.Visible = false;
			this.SingleBtn.ActiveF = true;
			this.PropertyPanel.Invalidate();
		}

		private void Panel_Leave(System.Object sender, System.EventArgs e)
		{
			activeF = false;

			this.TopPanel.Invalidate();
			this.AllBtn.Visible = false;
			this.AllBtnA.Visible = false;
			this.SingleBtn.ActiveF = false;
			this.PropertyPanel.Invalidate();
		}
		//C#追加部分終了
		private void TopTreeView_Enter(System.Object sender, System.EventArgs e)
		{
			// A focused tree draws its selection box in LIST_SEL_BACK; TopTreeView_Leave switches
			// back to LIST_DSEL_BACK.
			TopTreeView.Focus();
			TopTreeView.StrSelColor = ColDef.BARBTN_STRING_WHITE;
			TopTreeView.BoxSelColor = ColDef.LIST_SEL_BACK;
			TopPanel.Invalidate();
		}

		private void TopTreeView_Leave(System.Object sender, System.EventArgs e)
		{
			TopTreeView.StrSelColor = ColDef.BARBTN_STRING_WHITE;
			TopTreeView.BoxSelColor = ColDef.LIST_DSEL_BACK;
			TopPanel.Invalidate();
		}

		private void OnPlayStop(PlayStopEventArgs e)
		{
			if(this.PlayStop != null)
			{this.PlayStop(this, e);}
		}
		//以下C#追加

		private void TopTreeView_TreeSize(object sender, NordaLio.MusicServer.Appli.NorvoLio.MnControl.MNTreeView.TreeSizeEventArgs e)//ディレの高さが変わると通る（再描画したいわけじゃないが）
		{
			// Same width rule as TopTreeView_Resize: the content takes TreeRect.Width - 24 unless
			// the reported tree width is larger.
			TreeNodeWidth = e.Width;
			if (TreeRect.Width > e.Width)
			{
				TopTreeSclView.SclObjWidth = TreeRect.Width - 24;
				TopTreeSclView.Invalidate();
			}
			else
			{
				TopTreeSclView.SclObjWidth = e.Width;
				TopTreeSclView.Invalidate();
			}
		}
		//以下C#追加
		private void DownListView_DoubleClick(object sender, MnListView.LineSelectEventArgs e)	//ダブルクリックしたとき
		{
			// Raises StopRequest, then reuses RunButtonClick with "PlayD" so a double-click
			// replaces whatever is playing.
			if(!CanOperation){return;}

			this.OnStopRequest(new EventArgs());
			RunBtnPanel.BtnClickEventArgs arg = new RunBtnPanel.BtnClickEventArgs("PlayD");
			this.RunButtonClick(this, arg);
		}

		private void OnStopRequest(EventArgs e)
		{
			if(this.StopRequest != null)
			{this.StopRequest(this, e);}
		}
		//他の場所から使われているメソッド
		public void DragDrop_ImportStart(ArrayList file, TrackCollection HddAlbum, int Ontab, string AlbumName)
		{
			// Builds paths and sizes from the caller's list indexes with the same rules as Import.
			// HddAlbum is used as given, without Clone, and no check for a null target is made.
			this.FileSize.Clear();
			string[] path = new string[file.Count];

			for(int i = 0; i < file.Count; i ++)
			{
				FileSystemInfo chkFile;

				try{
					chkFile = new FileInfo(this.DownListMan.trackpath[(int)file[i]].ToString());

					path[i] = this.DownListMan.trackpath[(int)file[i]].ToString();
					if(chkFile.Exists == true)
					{//denGが格納されていないファイルに存在確認を実行すると例外が出る（検証済み）のでちゃんと例外を発生させること！！
						if( path[i].ToString().Length > 255)
						{//ファイルパスが255バイトを超えていた場合は0を返す
							this.FileSize.Add(0);
						}
						else
						{
							int size;
							try{size = (int)((FileInfo)chkFile).Length;}catch{size = 0;};
							this.FileSize.Add(size);
						}
					}
					else
					{
						this.FileSize.Add(0);
					}
				}catch
				{
					path[i] = this.DownListMan.trackpath[(int)file[i]].ToString();
					this.FileSize.Add(0);
				}
			}

			this.ImportFinishF= false;
			this.TrackCol = HddAlbum;
			this.TrackCol.ImportEvent += new ImportEventHandler(SelectionDisk_ImportEvent);
			if (Ontab == (int)TabID.ARTIST )
			{
				if(this.SettingDlg.ImportPri)
				{this.TrackCol.AsyncAddItems(path.Length, path, true);}
				else
				{this.TrackCol.AsyncAddItems(path.Length, path, false);}
			}
			else
			{
				if(this.SettingDlg.ImportPri)
				{this.TrackCol.AsyncAddItems(path.Length, path, true);}
				else
				{this.TrackCol.AsyncAddItems(path.Length, path, false);}
			}
			// Set after the import has started; ImportFinish reports it once Finished arrives.
			this.ImportPlaceName = AlbumName;
			this.OnImportStart(new ImportStartEventArgs(path, this.FileSize));
		}

		public void RceiveParentKey(bool controlKeyF, bool shiftKeyF, System.Windows.Forms.KeyEventArgs e)
		{
			// Forwards only the modifier flags to the list; the key event itself is not used.
			this.DownListView.RceiveParentKey(controlKeyF, shiftKeyF);
		}

		public void RunButtonClickA(object sender, RunBtnPanel.BtnClickEventArgs e)
		{
			if(!CanOperation){return;}

			switch(e.BtnName)
			{
				case "Dialog":
					break;
				case "regist":
					bool b1 = this.MLibV.Mlib.AddSuperviseFolder( this.TopTreeView.SelectedNode.FullPath.Replace("/\\", "\\"));	// "/\tmp" under the root "/" reads as a UNC path
					// AddSuperviseFolder returning false shows a warning and stops before any
					// dialog opens.
					if(b1 == false)
					{
						MessageBoxDlg dlg = new MessageBoxDlg(
							WARNINGTITLE,
							MnResource.GetString("CenterBtnWarning5"),
							"W",
							DialogResult.OK,
							"",
							DialogResult.OK,
							OKBTN );
						dlg.ShowDialog();
						return;
					}

					// Nodes with image index 5 or 6 also stop with a warning before the progress
					// dialog opens.
					if(this.TopTreeView.SelectedNode.ImageIndex==5 || this.TopTreeView.SelectedNode.ImageIndex==6)
					{//(足してディレクトリ)or(音楽(ですよね)ファイル)が選択されていたとき
						MessageBoxDlg warningdlg = new MessageBoxDlg(
							WARNINGTITLE,
							MnResource.GetString("CenterBtnWarning4"),
							"W",
							DialogResult.OK,
							"",
							DialogResult.OK,
							OKBTN );

						warningdlg.ShowDialog();
						return;
					}

					// Blocks until the progress dialog closes; the tree and watch nodes are then
					// rebuilt and FolderRegister is raised.
					this.ExecDlgOpen();
					this.TopTreeMan.MakeTree();
					string[] registDir=new string[this.TopTreeMan.WatchNode.Count];
					for(int i = 0; i < this.TopTreeMan.WatchNode.Count; i ++)
					{
						registDir[i] = this.TopTreeMan.WatchNode[i].ToString();
					}

					this.OnFolderRegister(new FolderRegisterEventArgs());//ファイル転送しているコントロールを解除する
					break;
			}
		}

		private void OnFolderRegister(FolderRegisterEventArgs e)
		{
			if(this.FolderRegister != null)
			{this.FolderRegister(this, e);}
		}

		private delegate void SuperviseFolderEventHandler(Object sender, SuperviseProcEventArgs args);


		private void Mlib_SuperviseFolderEvent(object sender, SuperviseProcEventArgs args)
		{
			// Invoke puts these events on the UI thread; ShowDialog's message loop in ExecDlgOpen
			// keeps handling them while that call waits.
			if(this.TopPanel.InvokeRequired)
			{
				this.TopPanel.Invoke(new SuperviseFolderEventHandler(this.Mlib_SuperviseFolderEvent), new Object[]{sender, args});
				return;
			}

			if(args.Code == NotifySuperviseProc.Begin)
			{
				Trace.WriteLine("Start");
				if(this.CanOperation == false)
				{return;}
			}
			else if(args.Code == NotifySuperviseProc.Searching)
			{
				try
				{
					// The progress dialog shows only the file name; a path FileInfo rejects is
					// skipped silently.
					FileInfo file = new FileInfo(args.FilePath);
					this.Exedlg.WaitFileName(file.Name);
					this.Exedlg.Invalidate();
				}
				catch{}
			}
			else if(args.Code == NotifySuperviseProc.Failed)
			{
				try
				{
					FileInfo file = new FileInfo(args.FilePath);
					this.Exedlg.WaitFileName(file.Name);
					this.Exedlg.Invalidate();
				}
				catch{}

				// Only missing-folder and missing-file errors show a dialog. The message key is
				// "VErr_" plus the error name, so FolderNoExist looks up "VErr_FolderNoExist".
				if((int)args.Error == (int)ErrorCode.FolderNoExist || (int)args.Error == (int)ErrorCode.FileNoExist)
				{
					string s = MnResource.GetString("VErr_" + args.Error.ToString());
					MessageBoxDlg dlg = new MessageBoxDlg(
						ERRORTITLE,
						s,"E",
						DialogResult.OK,
						"",
						DialogResult.OK,
						OKBTN );
					dlg.ShowDialog();
				}
			}
			else if(args.Code == NotifySuperviseProc.Finished)
			{
				Trace.WriteLine("Finished");
				// Finished is the only code that closes the progress dialog and unblocks the
				// panel.
				this.ExecDlgClose();
			}
			else if(args.Code == NotifySuperviseProc.Aborted)
			{
				Trace.WriteLine("Abort");
			}
		}

		private void ExecDlgOpen()
		{
			//モーダルダイアログを展開してからウォッチを起動
			this.CanOperation = false;
			// The flag is reset first so ExecDlgClose closes Exedlg unless the user presses stop.
			this.ImportAbortF = false;
			this.Exedlg.WaitFileName("");
			// Modal: this call returns only when the dialog closes. ExecDlgClose closes it with
			// Form.Close, which makes ShowDialog return Cancel rather than OK.
			DialogResult result = this.Exedlg.ShowDialog();

			// OK means the user pressed stop. The panel is unblocked, supervise processing is
			// aborted, and the non-stop dialog stays up until ExecDlgClose closes it.
			if(result == DialogResult.OK)
			{
				this.CanOperation = true;
				this.ImportAbortF = true;
				this.MLibV.Mlib.AbortSuperviseProc();
				//BreakTest
				this.ExeNonStopdlg.ShowDialog();
			}
			this.Exedlg.BringToFront();

		}

		public void AnimetionOpen()
		{
			// Public entry point to the blocking progress dialog.
			this.ExecDlgOpen();
		}
		private void ExecDlgClose()
		{
			if(!this.ImportAbortF)
			{
				// Finished can come in before the dialog is visible, so this polls up to 10 times
				// at 100 ms (about one second) on the UI thread before closing it.
				for(int i = 0; this.Exedlg.Visible == false && i < 10; i ++)
				{
					System.Threading.Thread.Sleep(100);		//ダイアログが表示されるまで待機
				}
				if(this.Exedlg.Visible) this.Exedlg.Close();
			}
			else
			{
				for(int i = 0; this.ExeNonStopdlg.Visible == false && i < 10; i ++)
				{
					System.Threading.Thread.Sleep(100);		//ダイアログが表示されるまで待機
				}
				if(this.ExeNonStopdlg.Visible) this.ExeNonStopdlg.Close();
				this.ImportAbortF = false;
			}
			// Whichever dialog was used, operations are re-enabled, FolderRegister is raised and
			// the watch nodes are refreshed.
			this.CanOperation = true;
			this.OnFolderRegister(new FolderRegisterEventArgs());//ファイル転送しているコントロールを解除する
			this.UpdateWatchNode();
		}

		public void Drop_Regist(string path)
		{
			// Rebuilds the tree, then registers the last entry of WatchNode as a supervised folder
			// and opens the blocking progress dialog.
			this.TopTreeMan.MakeTree();
			string[] registDir=new string[this.TopTreeMan.WatchNode.Count];

			for(int i = 0; i < this.TopTreeMan.WatchNode.Count; i ++)
			{
				registDir[i] = this.TopTreeMan.WatchNode[i].ToString();
			}

			this.MLibV.Mlib.AddSuperviseFolder(registDir[this.TopTreeMan.WatchNode.Count-1]);
			this.ExecDlgOpen();

			this.OnFolderRegister(new FolderRegisterEventArgs());//ファイル転送しているコントロールを解除する
		}

		public void Remove(string[] path)
		{
			//DirectoryManのRemove関数と名前が被るので名前を変更
			bool remove = this.MLibV.Mlib.DeleteSuperviseFolder(path);

			// The progress dialog opens only when the deletion was accepted.
			if(remove)
			{
				this.ExecDlgOpen();
			}
		}

		private void This_Enter(System.Object sender, System.EventArgs e)
		{
			// Used by ActiveF in automatic mode: it marks the panel active and repaints the title
			// without touching the list or property controls.
			activeF = true;
			TopPanel.Invalidate();
		}

		/// <summary>
		/// TopTreeViewで指定色の長方形の描き込みを行います
		/// </summary>
		/// <param name="sender">TopTreeView</param>
		/// <param name="e">TopTreeView.Handleを持つPaintEventArgs</param>
		private void TopTreeView_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//描画色、描画座標の決定 ここから
			Point drawPosition;
			// The base helper fills the control's rectangle with the blue background, using the
			// panel height for the gradient range.
			Point parentpanelPosition = TopTreeView.Location;

			drawPosition = new Point(parentpanelPosition.X , TopTreeView.Location.Y);
			//描画色、描画座標の決定 ここまで

			//抽出された部分を描き込み
			SlidePanelTrans.CntrlBlueBackDraw(drawPosition, TopTreeView.Size, e.Graphics, this.Height);
		}

		/// <summary>
		/// TopTreeSclViewで指定色の長方形の描き込みを行います
		/// </summary>
		/// <param name="sender">TopTreeSclView</param>
		/// <param name="e">TopTreeSclView.Handleを持つPaintEventArgs</param>
		private void TopTreeSclView_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//描画色、描画座標の決定 ここから
			Point drawPosition;
			// Same background fill as the tree's, for the scroll view's own rectangle.
			Point parentpanelPosition = TopTreeSclView.Location;

			drawPosition = new Point(parentpanelPosition.X , TopTreeSclView.Location.Y);
			//描画色、描画座標の決定 ここまで

			//抽出された部分を描き込み
			SlidePanelTrans.CntrlBlueBackDraw(drawPosition, TopTreeSclView.Size, e.Graphics, this.Height);
		}

		private void DriveDetection_DriveChange(object sender, FolderChangeEventArgs args)
		{
			// Re-reads the available drives into the tree whenever the drive watcher reports a
			// change.
			this.TopTreeMan.GetDrive();
		}

		/// <summary>
		/// DownListViewのすべてに対するAll選択要求処理を行います
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownListView_AllSelect(object sender, MnListView.AllSelectEventArgs e)
		{
			// Every line gets the select flag and SelectionFile holds 0 to AllLine - 1: three
			// lines give {0, 1, 2}.
			this.DownListView.SetAllLineStatus(MnListView.MaskSelect, true);

			
			SelectionFile.Clear();

			for(int i = 0; i < this.DownListView.AllLine; i ++)
			{
				this.SelectionFile.Add(i);
			}
		}

		private void ProListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			 ProListView.ParentObjNo=-1;
		}


		private void LineSelectTime_Tick( object sender, System.EventArgs e )	// ダイアログタイマ
		{
			// Stopped before loading, so each timer start gives a single lookup.
			LineSelectTime.Stop() ;
			MakePropety(FocusLine);
		}

		/// <summary>
		/// パネルのアクティブを設定・取得します
		/// </summary>
		/// <remarks>
		/// 可視状態にも影響します
		/// </remarks>
		public bool ActiveF
		{
			get
			{
				return activeF;
			}
			// Activating in manual mode focuses the tree unless the file list has focus, then runs
			// Panel_Enter. Automatic mode always focuses the tree and runs This_Enter only.
			// Deactivating runs both leave handlers.
			set
			{
				activeF = value;
				if(this.activeF)
				{
					if(this.manualmode)
					{
						if(!this.DownPanel.ContainsFocus)
						{
							this.TopTreeView.Focus();
						}

						this.Panel_Enter(this, new EventArgs());
						if(this.TopTreeView.ContainsFocus)
						{
							this.TopTreeView_Enter(this, new EventArgs());
						}
					}
					else
					{
						this.TopTreeView.Focus();
						this.This_Enter(this, new EventArgs());
						if(this.TopTreeView.ContainsFocus)
						{
							this.TopTreeView_Enter(this, new EventArgs());
						}
					}
				}
				else
				{
					this.Panel_Leave(this, new EventArgs());
					this.TopTreeView_Leave(this, new EventArgs());				
				}
				Invalidate();
			}
		}

		//C#追加終

		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			// Both hiding and showing stop and close preview playback, clear playing marks and
			// abort any running import.
			set
			{
				if(value == false)
				{
					PlayFile.Stop();
					PlayFile.Close();
					this.DownListView.SetAllLineStatus(MnListView.MaskStatus2, false);
					if(this.TrackCol != null)
					{
						this.TrackCol.AbortAsyncAddItems();
					}
				}
				else
				{
					PlayFile.Stop();
					PlayFile.Close();
					this.DownListView.SetAllLineStatus(MnListView.MaskStatus2, false);
					if(this.TrackCol != null)
					{
						this.TrackCol.AbortAsyncAddItems();
					}
					// Showing also restarts the drive watcher and applies manualmode. Manual mode
					// shows the settings button and three resizable panels with the minimum and
					// default heights below. Automatic mode shows only the top panel with the
					// recommend button and takes the list controls out of the tab order.
					DriveDetection.Start();

					if(manualmode)
					{
						this.TopCanResize = true;
						this.TopPanelOnly = false;

						//設定ボタンをつける
						this.TopPanel.Controls.Add(SetBtn);
						SetBtn.ButtonStatus = MnButton.BtnStatus.Normal;
						SetBtn.Visible = true;
						SetBtn.TabStop = true;
						//おススメフォルダーボタンをはがす
						this.TopPanel.Controls.Remove(this.RecommendBtn);

						this.AllBtn.TabStop = true;
						AllBtnA.TabStop = true;
						SingleBtn.TabStop = true;
						DownListView.TabStop = true;
						DownSclView.TabStop = true;
						ProListView.TabStop = true;
						ProSclView.TabStop = true;

						int tab=1;
						TopTreeView.TabIndex = tab++;
						SetBtn.TabIndex = tab++;
						AllBtnA.TabIndex=tab++;
						SingleBtn.TabIndex = tab++;
						DownSclView.TabIndex = tab++;
						ProListView.TabIndex = tab++;

						this.TopPanelHMin = 250 ;
						this.DownPanelHMin = 100 ;
						this.PropPanelHMin = 68 ;
						this.TopPanelHDef = 250 ;
						this.DownPanelHDef = 212 ;
						this.PropPanelHDef = 200 ;

						this.Invalidate();
					}
					else
					{
						this.TopCanResize =false;
						this.TopPanelOnly = true;

						//設定ボタンをはがす
						this.TopPanel.Controls.Remove(SetBtn);

						this.TopPanel.Controls.Add(this.RecommendBtn);
						this.RecommendBtn.Visible = true;
						this.RecommendBtn.TabStop = true;

						this.AllBtn.TabStop = false;
						AllBtnA.TabStop = false;
						SingleBtn.TabStop = false;
						DownListView.TabStop = false;
						DownSclView.TabStop = false;
						ProListView.TabStop = false;
						ProSclView.TabStop = false;

						int tab=1;
						TopTreeView.TabIndex = tab++;
						RecommendBtn.TabIndex = tab++;

						this.TopPanelHMin = 170 ;
						this.DownPanelHMin = 1 ;
						this.PropPanelHMin = 68 ;
						this.TopPanelHDef = 170 ;
						this.DownPanelHDef = 1 ;
						this.PropPanelHDef = 68 ;

						this.Invalidate();
					}
				}
				// The base Visible is set last, so layout and controls are in place before the
				// panel appears.
				base.Visible=value;
			}
		}

		/// <summary>
		/// False while the modal progress dialog is up; user handlers check it and return early.
		/// </summary>
		public bool CanOperation
		{
			get{return this.canOperation;}
			set{this	.canOperation = value;}
		}

		public bool Manualmode
		{
			// The setter only stores the flag; it takes effect on the next Visible = true, resize
			// or paint.
			get
			{return this.manualmode;}
			set
			{this.manualmode = value;}
		}

		
		public int FileNo
		{
			// Number of file paths in the current list.
			get
			{
				return this.DownListMan.trackpath.Count;
			}
		}
	}
}
