/*
 * Implements a web-radio station editor panel with three areas. The top area has a drop-down for
 * the station name and a box for the URL; the lower area lists the programs of the selected
 * station; the property area shows details of the selected program. The static constructor clips
 * the shared bar images once. The instance constructor builds the controls, partly from an XML
 * parts layout, wires their events and sets the minimum panel heights. ResetData stores the
 * selected station index in SelectStation and cascades through ResetProgramData to
 * ResetPropertyData. Name and URL edits are written back to MLibV.AllStation followed by Update,
 * and name changes also raise StationPanelDataReset.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;


namespace NordaLio.MusicServer.Appli.NorvoLio.WebRadio {
	public partial class ProgramPanel : SlidePanelTrans {
		/***************************/
		//イメージ群
		/***************************/
		//タイトル文字列
		private static Image TitleStringImageA;	//Alive
		/// <summary>
		/// Each A/D image pair is chosen in the paint handlers by ActiveF: the A image while the
		/// panel is active, the D image otherwise.
		/// </summary>
		private static Image TitleStringImageD;	//Dead
		//プロパティタイトル文字列
		private static Image PropertyTitleA;	//Alive
		private static Image PropertyTitleD;	//Dead
		//プロパティバー
		private static Image PropertyBarImageD;	//	Dead
		private static Image PropertyBarImageA;	//	Alive
		//トラックリストバー下部
		private static Image DownFringeBarImage;	//トラックリストバー下部Dead
		private static Image DownFringeBarImageA;	//トラックリストバー下部Alive
		//タイトルバー
		private static Image TitleBarImageA;	//タイトルバー(Alive)
		private static Image TitleBarImageD;	//タイトルバー(Dead)
		//局名の横の表示
		private static Image EditStInfoBarImage;
		//ラジオ局編集
		private static Image EditStNameBarImage;
		//URL編集
		private static Image EditStURLBarImage;
		//DiskIcon
		private static Image DiscIcon;

		/// <summary>
		/// Heights are read back from the clipped images in the static constructor and used as the
		/// heights of the image-line rectangles built in the StaticDataMake methods.
		/// </summary>
		private static int TitleBarImageH;
		private static int PropertyBarImageH;
		private static int DownFringeBarImageH;

		private static int TitleStringImageAW;
		private static int TitleStringImageDW;
		private static int PropertyTitleAW;
		private static int PropertyTitleDW;
		private static int EditStInfoBarImageH;
		private static int EditStNameBarImageH;
		private static int EditStURLBarImageH;

		/***************************/
		//コントロール群
		/***************************/
		//タイトルバー
		private MnImageLine TitleBar;
		private MnImageLine TitleBarA;
		//プロパティパネルバー
		private MnImageLine PropertyBar;
		private MnImageLine PropertyBarA;
		//トラックリストバー
		private MnImageLine DownFringeBar;
		private MnImageLine DownFringeBarA;
		//局名の横の表示
		MnImageLine EditStInfoBar;
		//ラジオ局編集
		MnImageLine EditStNameBar;
		//URL編集
		MnImageLine EditStURLBar;


		/// <summary>
		/// Created from the "ProgramTopPanel" section of WebRadio.xml; the station drop-down is
		/// fetched from it by the part name "StationSel".
		/// </summary>
		private MnPartsManager PartsMan;
		//トラックリスト
		MnListView TrackList;
		MnVirtualScrollView TrackListScl;
		/// <summary>
		/// Fills TrackList with the programs of the station index passed to InitData from
		/// ResetProgramData.
		/// </summary>
		PlistTrackData TracklistData;
		//プロパティリスト
		MnListView ProListView;
		MnVirtualScrollView ProSclView;
		/// <summary>
		/// Fills ProListView with the properties of one program item, or clears it through
		/// InitData.
		/// </summary>
		PropertyList ProListMan;
		//ラジオ局選択
		MnEditDropDown StationSelBtn;
		//本体データライブラリ
		private WebRadioVirtual MLibV;
		//URL編集
		MnTextBox TextBoxURL;
		//ToolChip
		ToolTip ScreenTool;

		//ステーションを選択した時の1秒ウエイト用
		System.Windows.Forms.Timer LineSelectTime;


		/// <summary>
		/// イメージリソースをメモリ上に展開しておく
		/// </summary>
		static ProgramPanel() {
			// A static constructor runs once for the type before first use, so every panel
			// instance shares these clipped images. Sizes are read back from the results instead
			// of repeating the literals.
			Image imgTri = MnResource.GetPicture("tripartition_png");
			Image imgTitle = MnResource.GetPicture("title_bar_e_png");
			Image imgIcon = MnResource.GetPicture("icon_png");
			Image imgList = MnResource.GetPicture("list_bar_e_png");

			//タイトルバーイメージ
			TitleStringImageA = MnPaintLib.CreateClipImage(imgTitle, 27, 264, 240, 22);
			TitleStringImageAW = TitleStringImageA.Width;
			TitleStringImageD = MnPaintLib.CreateClipImage(imgTitle, 27, 240, 240, 22);
			TitleStringImageDW = TitleStringImageD.Width;
			//タイトルパネルバー
			TitleBarImageA = MnPaintLib.CreateClipImage(imgTitle, 0, 264, 26, 22);
			TitleBarImageD = MnPaintLib.CreateClipImage(imgTitle, 0, 240, 26, 22);
			TitleBarImageH = TitleBarImageD.Height;

			//局名の横の表示
			EditStInfoBarImage = MnPaintLib.CreateClipImage(imgTri, 0, 0, 26, 24);
			EditStInfoBarImageH = EditStInfoBarImage.Height;
			//ラジオ局編集
			EditStNameBarImage = MnPaintLib.CreateClipImage(imgTri, 0, 32, 26, 28);
			EditStNameBarImageH = EditStNameBarImage.Height;
			//URL編集
			EditStURLBarImage = MnPaintLib.CreateClipImage(imgTri, 64, 32, 26, 24);
			EditStURLBarImageH = EditStURLBarImage.Height;

			//ディスクのマーク
			DiscIcon = MnPaintLib.CreateClipImage(imgIcon, 145, 138, 14, 13);

			//下枠バーイメージ
			DownFringeBarImage = MnPaintLib.CreateClipImage(imgList, 220, 0, 26, 22);
			DownFringeBarImageA = MnPaintLib.CreateClipImage(imgList, 84, 0, 26, 22);
			DownFringeBarImageH = DownFringeBarImage.Height;

			//プロパティタイトルイメージ
			PropertyTitleA = MnPaintLib.CreateClipImage(imgList, 704, 22, 88, 22);
			PropertyTitleAW = PropertyTitleA.Width;
			PropertyTitleD = MnPaintLib.CreateClipImage(imgList, 704, 0, 88, 22);
			PropertyTitleDW = PropertyTitleD.Width;
			//プロパティパネルバー
			PropertyBarImageA = MnPaintLib.CreateClipImage(imgList, 0, 70, 26, 22);
			PropertyBarImageD = MnPaintLib.CreateClipImage(imgList, 0, 48, 26, 22);
			PropertyBarImageH = PropertyBarImageD.Height;
		}

		//*****************
		//初期化
		//*****************
		private int SelectStation = -1;
		//コンストラクタ
		public ProgramPanel(WebRadioVirtual mvir, Form parent)
			: base(parent) {
			// Stored first because the station list further down reads MLibV.AllStation.
			MLibV = mvir;

			// The image-line rectangles take the panel widths current at this point;
			// TopPanel_Resize rebuilds them whenever the top panel changes size.
			StaticDataMake();	//イメージラインを作成する
			Image ImgScroll = MnResource.GetPicture("scroll_png");

			//親パネルのイベント
			TopPanel.Resize += new EventHandler(TopPanel_Resize);
			//イベントハンドラ
			TopPanel.Enter += new EventHandler(Panel_Enter);
			TopPanel.Leave += new EventHandler(Panel_Leave);

			//パーツマネージャ
			try {
				// Any exception while opening the XML or building the parts is caught and only
				// written to trace output; stream.Close runs only on success.
				System.IO.Stream stream = MnResource.GetXml("WebRadio.xml");
				PartsMan = new MnPartsManager(this.TopPanel, stream, "ProgramTopPanel");
				stream.Close();
			} catch { Trace.WriteLine("XMLファイルのOPENに失敗"); }
			// The drop-down's events cover the whole name-edit cycle: MenuSelect copies a preset
			// station, EditFinish and Leave commit or cancel a typed name, and Enter selects all
			// text.
			StationSelBtn = (MnEditDropDown)PartsMan.GetPartsObj("StationSel");
			StationSelBtn.MnSelectedIndexChanged += new EventHandler(StationSelBtn_MnSelectedIndexChanged);
			StationSelBtn.MenuSelect += new MnEditDropDown.MenuSelectEventHandler(StationSelBtn_MenuSelect);
			StationSelBtn.baseMnTextBox.TextBoxEditFinish += new MnTextBox.TextBoxEditFinishEventHander(TextBoxStation_EditFinish);
			StationSelBtn.baseMnTextBox.Leave += new EventHandler(TextBoxStation_Leave);		//Enterまで待ってエディット
			StationSelBtn.baseMnTextBox.Enter += new EventHandler(baseMnTextBox_Enter);
			StationSelBtn.BackColor = ColDef.EDITBOX_BACK_GRAY;
			StationSelBtn.baseMnTextBox.BaseTextBoxBackColor = StationSelBtn.BackColor;
			StationSelBtn.Font = TopPanel.Font;
			// Items are added in Default_st order, so combo index i holds
			// Default_st[i].Web_STname; ResetData later rebuilds this list the same way.
			StationSelBtn.baseComboBox.Items.Clear();
			StationCollection ScL = MLibV.AllStation;
			for (int i = 0; i < ScL.Default_stcount; i++) {
				StationSelBtn.baseComboBox.Items.Add(ScL.Default_st[i].Web_STname);
			}

			//ツールチップ
			this.ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(StationSelBtn.baseMnButtonDown, MnResource.GetString("Tool_StationSel"));

			//局名編集情報
			TopPanel.Height = 262;

			// The URL box is built in code instead of through the parts manager. Its inner text
			// box is placed at y = -2 inside the 16-pixel-high control.
			TextBoxURL = new MnTextBox();
			TextBoxURL.Size = new System.Drawing.Size(200, 16);
			TextBoxURL.Location = new Point(15, 92);
			TextBoxURL.BackColor = ColDef.EDITBOX_BACK_GRAY;
			TextBoxURL.TabStop = false;
			TextBoxURL.BaseTextBoxSize = new System.Drawing.Size(200, 16);
			TextBoxURL.BaseTextBoxLocation = new Point(0, -2);
			TextBoxURL.BaseTextBoxBackColor = TextBoxURL.BackColor;
			TextBoxURL.Font = TopPanel.Font;
			TextBoxURL.ForeColor = ColDef.STRING_WHITE;
			TextBoxURL.TextAlign = HorizontalAlignment.Left;
			TextBoxURL.TextBoxEditFinish += new MnTextBox.TextBoxEditFinishEventHander(TextBoxURL_EditFinish);
			// Leaving the URL box commits the edit, as the Leave handler on the station name box
			// does.
			TextBoxURL.Leave += new EventHandler(TextBoxURL_Leave);		//Enterまで待ってエディット
			TextBoxURL.Enter += new EventHandler(TextBoxURL_Enter);
			TopPanel.Controls.Add(TextBoxURL);


			//下部情報のイベント
			DownPanel.Resize += new EventHandler(DownPanel_Resize);
			//イベントハンドラ
			DownPanel.Enter += new EventHandler(Panel_Enter);
			DownPanel.Leave += new EventHandler(Panel_Leave);

			// Builds the lower-panel bar rectangles from DownPanel.Width; DownPanel_Resize
			// rebuilds them.
			StaticDataMakeDown();

			//リストのｺﾝﾄﾛｰﾙイベント
			TrackList = new MnListView();
			TrackList.AllowDrop = false;
			TrackList.LineMode = MnList.DispMode.LINE_FIRST;	//ラインモード
			TrackList.SelectOneF = true;
			TrackList.LineSelect += new MnListView.LineSelectEventHandler(TrackList_LineSelect);
			TrackList.DoubleClick += new MnListView.DoubleClickEventHandler(TrackList_DoubleClick);	//ダブルクリック

			// The scroll view hosts TrackList inside DownPanel at (3, 28), below the 22-pixel
			// fringe bar drawn at the top.
			TrackListScl = new MnVirtualScrollView(this.DownPanel.Controls, TrackList, new Point(3, 28));
			TrackListScl.TabStop = false;
			TrackListScl.SclObjWidth = 255;
			TrackListScl.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);

			//スクロールバーの画像をセット
			Image ScrollTopBack, ScrollBottomBack, ScrollBarBack, ScrollBoxBack;
			// Each of the two scroll views gets its own clipped copies of the four scroll-bar
			// images, taken from the same regions of scroll_png.
			ScrollTopBack = MnPaintLib.CreateClipImage(ImgScroll, 120, 0, 12, 40);
			TrackListScl.VsclBar.TopBtnSet = ScrollTopBack;
			ScrollBottomBack = MnPaintLib.CreateClipImage(ImgScroll, 132, 0, 12, 40);
			TrackListScl.VsclBar.BottomBtnSet = ScrollBottomBack;
			ScrollBarBack = MnPaintLib.CreateClipImage(ImgScroll, 148, 0, 12, 26);
			TrackListScl.VsclBar.SclBarImage = ScrollBarBack;
			ScrollBoxBack = MnPaintLib.CreateClipImage(ImgScroll, 164, 0, 12, 26);
			TrackListScl.VsclBar.SclBoxImage = ScrollBoxBack;

			TrackList.BackDraw += new MnList.BackDrawEventHandler(ControlDownPanelPaint);
			TrackListScl.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlDownPanelPaintScl);

			// Bound to TrackList and MLibV here; it is filled only when ResetProgramData calls
			// InitData.
			TracklistData = new PlistTrackData(TrackList, MLibV);


			//プロパティ情報のイベント
			PropertyPanel.Paint += new PaintEventHandler(PropertyPanel_Paint);
			PropertyPanel.Resize += new EventHandler(PropertyPanel_Resize);
			//イベントハンドラ
			PropertyPanel.Enter += new EventHandler(Panel_Enter);
			PropertyPanel.Leave += new EventHandler(Panel_Leave);

			StaticDataMakeProp();

			//リストのｺﾝﾄﾛｰﾙイベント
			ProListView = new MnListView();
			ProListView.AllowDrop = false;
			ProListView.LineMode = MnList.DispMode.LINE_FIRST;	//ラインモード
			ProListView.TabStop = false;

			// The property list is hosted at (7, 28) inside PropertyPanel, under the property
			// title bar.
			ProSclView = new MnVirtualScrollView(this.PropertyPanel.Controls, ProListView, new Point(7, 28));
			ProSclView.TabStop = false;
			ProSclView.SclObjWidth = 255; //リストビューの横幅
			ProSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);

			//スクロールバーの画像をセット
			ScrollTopBack = MnPaintLib.CreateClipImage(ImgScroll, 120, 0, 12, 40);
			ProSclView.VsclBar.TopBtnSet = ScrollTopBack;
			ScrollBottomBack = MnPaintLib.CreateClipImage(ImgScroll, 132, 0, 12, 40);
			ProSclView.VsclBar.BottomBtnSet = ScrollBottomBack;
			ScrollBarBack = MnPaintLib.CreateClipImage(ImgScroll, 148, 0, 12, 26);
			ProSclView.VsclBar.SclBarImage = ScrollBarBack;
			ScrollBoxBack = MnPaintLib.CreateClipImage(ImgScroll, 164, 0, 12, 26);
			ProSclView.VsclBar.SclBoxImage = ScrollBoxBack;

			ProListView.BackDraw += new MnList.BackDrawEventHandler(ControlPRopPanelPaint);
			ProSclView.VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(ControlPRopPanelPaintScl);

			ProListMan = new PropertyList(ProListView);

			//*********************
			//初期サイズ
			//*********************
			TopPanelHMin = 118;
			DownPanelHMin = 128;
			PropPanelHMin = 185;

			TopPanelHDef = 118;
			PropPanelHDef = 200;

			TopCanResize = false;

			//ターブ
			int tabindex = 0;
			this.StationSelBtn.TabIndex = tabindex;
			tabindex++;
			this.TextBoxURL.TabIndex = tabindex;
			tabindex++;
			this.TrackListScl.TabIndex = tabindex;
			tabindex++;
			this.ProSclView.TabIndex = tabindex;
			tabindex++;


			//ステーションを選択した時の1秒ウエイト
			LineSelectTime = new System.Windows.Forms.Timer();
			LineSelectTime.Interval = 500;						//USERの操作時間を考えて500に
			LineSelectTime.Tick += new System.EventHandler(this.LineSelectTime_Tick);
		}

		/// <summary>
		/// タイトル部のイメージラインを作成する
		/// </summary>
		private void StaticDataMake() {
			//タイトルバー
			Rectangle titleBarInitRect = new Rectangle(0, 0, Width, TitleBarImageH);			//注意::見せたい横幅がキーです
			this.TitleBar = new MnImageLine(TitleBarImageD, new Size(8, TitleBarImageH), titleBarInitRect, MnImageLine.DrawDirection.Horizon);
			this.TitleBarA = new MnImageLine(TitleBarImageA, new Size(8, TitleBarImageH), titleBarInitRect, MnImageLine.DrawDirection.Horizon);

			Rectangle EditStInfoInitRect = new Rectangle(7, 29, TopPanel.Width - 14, EditStInfoBarImageH);
			EditStInfoBar = new MnImageLine(EditStInfoBarImage, new Size(8, EditStInfoBarImageH), EditStInfoInitRect, MnImageLine.DrawDirection.Horizon);
			Rectangle EditStNameInitRect = new Rectangle(7, 52, TopPanel.Width - 14, EditStNameBarImageH);
			EditStNameBar = new MnImageLine(EditStNameBarImage, new Size(8, EditStNameBarImageH), EditStNameInitRect, MnImageLine.DrawDirection.Horizon);
			Rectangle EditStURLInitRect = new Rectangle(7, 87, TopPanel.Width - 14, EditStURLBarImageH);
			EditStURLBar = new MnImageLine(EditStURLBarImage, new Size(8, EditStURLBarImageH), EditStURLInitRect, MnImageLine.DrawDirection.Horizon);
		}

		/// <summary>
		/// 下部パネルのイメージラインを作成する
		/// </summary>
		private void StaticDataMakeDown() {
			// Rebuilt on every DownPanel resize so the fringe bar spans the new width; the A and D
			// lines share one rectangle.
			Rectangle downFringeInitRect = new Rectangle(0, 0, DownPanel.Width, DownFringeBarImageH);
			this.DownFringeBar = new MnImageLine(DownFringeBarImage, new Size(8, DownFringeBarImageH), downFringeInitRect, MnImageLine.DrawDirection.Horizon);
			this.DownFringeBarA = new MnImageLine(DownFringeBarImageA, new Size(8, DownFringeBarImageH), downFringeInitRect, MnImageLine.DrawDirection.Horizon);
		}

		/// <summary>
		/// プロパティパネルのイメージラインを作成する
		/// </summary>
		private void StaticDataMakeProp() {
			// Rebuilt on every PropertyPanel resize; both lines share one rectangle whose width is
			// taken from TopPanel.
			Rectangle propertyInitRect = new Rectangle(0, 0, TopPanel.Width, PropertyBarImageH);
			this.PropertyBar = new MnImageLine(PropertyBarImageD, new Size(8, PropertyBarImageH), propertyInitRect, MnImageLine.DrawDirection.Horizon);
			this.PropertyBarA = new MnImageLine(PropertyBarImageA, new Size(8, PropertyBarImageH), propertyInitRect, MnImageLine.DrawDirection.Horizon);
		}

		//******************
		//パネルのイベント
		//******************
		protected override void TopPanel_Paint(object sender, PaintEventArgs e) {
			// The base paint runs first, and the bars and title are drawn over it. The title is
			// centred: with a 300-pixel panel and a 240-pixel title image, x = (300 - 240) / 2 =
			// 30.
			base.TopPanel_Paint(sender, e);
			if (ActiveF) {
				TitleBarA.LinePaint(e);	//Active
				e.Graphics.DrawImage(TitleStringImageA, (TopPanel.Width - TitleStringImageA.Width) / 2, 0);
			} else {
				TitleBar.LinePaint(e);	//Dead
				e.Graphics.DrawImage(TitleStringImageD, (TopPanel.Width - TitleStringImageD.Width) / 2, 0);
			}
			//局名の横の表示
			EditStInfoBar.LinePaint(e);
			//ラジオ局編集
			EditStNameBar.LinePaint(e);
			//URL編集
			EditStURLBar.LinePaint(e);

			//文字列
			string str;
			// The label is placed 6 pixels right and 3 down inside the info bar, in a
			// 20-pixel-high box. A new StringFormat and brush are created on every paint.
			StringFormat Sf = new StringFormat();
			Sf.LineAlignment = StringAlignment.Near;
			Sf.Alignment = StringAlignment.Near;
			str = MnResource.GetString("WebRadio_Edit_Station_Infomation");
			e.Graphics.DrawString(str, TopPanel.Font, new SolidBrush(ColDef.STRING_WHITE),
				new RectangleF(EditStInfoBar.DrawRect.Location.X + 6, EditStInfoBar.DrawRect.Location.Y + 3,
					EditStInfoBar.DrawRect.Size.Width - 5, 20), Sf);
			//ディスクのマーク
			e.Graphics.DrawImage(DiscIcon, EditStNameBar.DrawRect.Left + 9, EditStNameBar.DrawRect.Top + 7);
		}

		/// <summary>
		/// Paints the fringe bar across the top of the program list, then the label 5 pixels in and
		/// 3 down.
		/// </summary>
		protected override void DownPanel_Paint(object sender, PaintEventArgs e) {
			base.DownPanel_Paint(sender, e);
			if (ActiveF) {
				DownFringeBarA.LinePaint(e);
			} else {
				DownFringeBar.LinePaint(e);
			}
			//文字列
			string str;
			StringFormat Sf = new StringFormat();
			Sf.LineAlignment = StringAlignment.Near;	//縦に寄せて描画
			Sf.Alignment = StringAlignment.Near;

			str = MnResource.GetString("WebRadio_program");
			e.Graphics.DrawString(str, DownPanel.Font, new SolidBrush(ColDef.STRING_WHITE),
				new RectangleF(DownFringeBar.DrawRect.Location.X + 5, DownFringeBar.DrawRect.Location.Y + 3,
					DownFringeBar.DrawRect.Size.Width - 5, 20), Sf);
		}

		/// <summary>
		/// The property title is centred the same way as the top title: a 300-pixel panel and an
		/// 88-pixel title give x = 106.
		/// </summary>
		protected override void PropertyPanel_Paint(object sender, PaintEventArgs e) {
			base.PropertyPanel_Paint(sender, e);
			if (ActiveF) {
				PropertyBarA.LinePaint(e);
				e.Graphics.DrawImage(PropertyTitleA, (PropertyPanel.Width - PropertyTitleA.Width) / 2, 0);
			} else {
				PropertyBar.LinePaint(e);
				e.Graphics.DrawImage(PropertyTitleD, (PropertyPanel.Width - PropertyTitleD.Width) / 2, 0);
			}
		}

		/// <summary>
		/// Each size is derived from the panel width. For width 300, the drop-down is 252, its text
		/// box 230, its inner box 250, and the down button sits at x = 235. StationSelBtn is
		/// null-checked because this handler is attached before the parts manager is created.
		/// </summary>
		private void TopPanel_Resize(object sender, EventArgs e) {
			//パーツマネージャのコントロールの配置変更
			if (StationSelBtn != null) {
				StationSelBtn.Size = new Size(TopPanel.Width - 48, StationSelBtn.Height);
				StationSelBtn.TextBoxSize = new Size(TopPanel.Width - 70, StationSelBtn.Height);
				StationSelBtn.MnTextBoxSize = new Size(TopPanel.Width - 50, StationSelBtn.Height);
				StationSelBtn.DownBtnLocation = new Point(TopPanel.Width - 65, 3);
				StationSelBtn.baseComboBox.Size = new Size(TopPanel.Width - 50, StationSelBtn.Height);
			}
			StaticDataMake();

			//URL編集
			if (TextBoxURL != null) {
				TextBoxURL.Size = new Size(TopPanel.Width - 25, TextBoxURL.Height);
				TextBoxURL.BaseTextBoxSize = new Size(TopPanel.Width - 30, TextBoxURL.Height);
			}

			//表示しているパネルの再描画
			TopPanel.Invalidate();
			DownPanel.Invalidate();
		}

		/// <summary>
		/// For a 300 x 200 panel, the list and its scroll view become 294 x 162 (38 pixels allow
		/// for the bar and margins), and column 1 becomes 244 wide. Column 1 is the only column
		/// resized.
		/// </summary>
		private void DownPanel_Resize(object sender, EventArgs e) {
			//ｺﾝﾄﾛｰﾙのﾘｻｲｽﾞ
			if (TrackListScl != null) {
				TrackListScl.Size = new Size(DownPanel.Width - 6, DownPanel.Height - 38);
				TrackList.Size = new Size(DownPanel.Width - 6, DownPanel.Height - 38);
				TrackList.columns[1].width = DownPanel.Width - 56; //最後の列のみ自動リサイズ可能
			}

			StaticDataMakeDown();
			ControlStaticDataMakeDown(TrackListScl.Height, TrackListScl.Width);
			ControlStaticDataMakeDownScl(TrackListScl.VsclBar.Height, TrackListScl.VSclBarWidth);
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}

		/// <summary>
		/// Width leaves 6 + 8 pixels of margin. For a 300-pixel panel the list is 286 wide; if
		/// column 0 were 80, column 1 would get 286 - 80 - 20 = 186.
		/// </summary>
		private void PropertyPanel_Resize(object sender, EventArgs e) {
			//ｺﾝﾄﾛｰﾙのﾘｻｲｽﾞ
			ProSclView.Size = new Size(PropertyPanel.Width - 6 - 8, PropertyPanel.Height - 34);
			ProListView.Size = new Size(PropertyPanel.Width - 6 - 8, PropertyPanel.Height - 34);
			ProListView.columns[1].width = ProListView.Width - ProListView.columns[0].width - 20; //最後の列のみ自動リサイズ可能
			StaticDataMakeProp();
			ControlStaticDataMakeProp(ProSclView.Height, ProSclView.Width);
			ControlStaticDataMakePropScl(ProSclView.VsclBar.Height, ProSclView.VSclBarWidth);
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();

		}

		/// <summary>
		/// トラックリスト選択
		/// </summary>
		private void TrackList_LineSelect(object sender, MnListView.LineSelectEventArgs e) {
			// SelectStation is -1 until ResetData receives a non-negative index; without a
			// station, clicks are ignored.
			if (SelectStation == -1) {
				return;	//局が有りません
			}
			//ステーションの選択取得
			MLibV.AllStation[SelectStation].ProgramItems.SelectProgram = (e.SelectLine - 1);
			// Stopping and starting again resets the countdown, so quick successive clicks trigger
			// only one property refresh.
			if (LineSelectTime != null) {
				if (LineSelectTime.Enabled) {
					LineSelectTime.Stop();
				}
				LineSelectTime.Start();
			}

		}

		/// <summary>
		/// Stopped first so the timer fires once per burst of selections, not every 500 ms.
		/// </summary>
		private void LineSelectTime_Tick(object sender, EventArgs e) {
			LineSelectTime.Stop();
			ResetPropertyData(SelectStation);
		}

		private void Btn_MnButtonClickEvent(object sender, EventArgs e) {
			OnMouseAttach(new EventArgs());
		}

		//パネルの内容を更新します
		public delegate void StationPanelUpdateEventHandler();
		public event StationPanelUpdateEventHandler StationPanelDataReset;
		/// <summary>
		/// Raised after the station name or preset changes so the owner of this panel can refresh
		/// its own station display.
		/// </summary>
		private void StationPanelReset() {
			StationPanelDataReset();
		}

		delegate void InvokeHandler(int selectStation);
		/// <summary>
		/// パネルをリセットする
		/// </summary>
		public void ResetData(int selectStation) {
			// When called from another thread, the call is re-run synchronously on the TopPanel's
			// UI thread, and this invocation returns.
			if (TopPanel.InvokeRequired) {
				this.TopPanel.Invoke(new InvokeHandler(ResetData), new object[] { selectStation });
				return;
			}

			// Every field is cleared first. For a negative index the name, URL and drop-down stay
			// empty, but the program list is still reset below.
			SelectStation = selectStation;
			StationSelBtn.baseComboBox.Items.Clear();
			StationSelBtn.baseMnTextBox.Text = "";
			TextBoxURL.Text = "";
			if (selectStation >= 0) {
				StationCollection ScL = MLibV.AllStation;
				for (int i = 0; i < ScL.Default_stcount; i++) {
					StationSelBtn.baseComboBox.Items.Add(ScL.Default_st[i].Web_STname);
				}
				// The drop-down height follows the preset count up to a cap: 12 presets give 12
				// visible items, while 150 presets give 99.
				if (ScL.Default_stcount < 100) {
					StationSelBtn.baseComboBox.MaxDropDownItems = ScL.Default_stcount;
				} else {
					StationSelBtn.baseComboBox.MaxDropDownItems = 99;
				}

				//局名
				StationSelBtn.baseMnTextBox.Text = ScL[selectStation].Title1;
				//局名URL
				TextBoxURL.Text = ScL[selectStation].URL;
			}

			// Called for every index, including negative ones, so the program list and properties
			// always follow the new selection.
			ResetProgramData(selectStation);
		}
		delegate void InvokeHandler2(int selectStation);
		/// <summary>
		/// 楽曲リストをリセットする
		/// </summary>
		public void ResetProgramData(int selectStation) {
			// The same UI-thread marshalling as in ResetData, but checked on DownPanel because
			// this method is also public and can be called on its own.
			if (DownPanel.InvokeRequired) {
				this.DownPanel.Invoke(new InvokeHandler2(ResetProgramData), new object[] { selectStation });
				return;
			}

			TracklistData.InitData(selectStation);			//リスト更新 
			ResetPropertyData(selectStation);
		}
		/// <summary>
		/// プロパティ一覧をリセットする
		/// </summary>
		/// <param name="selectStation"></param>
		public void ResetPropertyData(int selectStation) {
			// Has no thread marshalling of its own; it is reached from ResetProgramData after
			// marshalling and from the timer tick on the UI thread. An empty station collection
			// clears the list.
			if (MLibV.AllStation.Count == 0) {
				//有効なステーションが無い
				ProListMan.InitData();
				return;
			}

			//プロパティの更新
			if (selectStation >= 0) {
				StationCollection sCl = MLibV.AllStation;
				Station s = sCl[selectStation];
				// Properties are shown only for a current station with a program list.
				// SelectProgram -1 or an invalid station clears the list. A null program item
				// leaves the list unchanged, and a negative index skips everything.
				if ((s.IsCurrent)                             //選択ステーションが有効
				&& (s.ProgramItems != null)                   //楽曲リストが有効	
				) {
					int currentselect = sCl[selectStation].ProgramItems.SelectProgram;
					if (currentselect != -1) {
						ObjectItem trk = sCl[selectStation].ProgramItems[currentselect];
						if (trk != null) {
							ProListMan.PropDataSet(trk);
							PropertyPanel.Invalidate();
						}
					} else {
						ProListMan.InitData();
					}
				} else {
					ProListMan.InitData();
				}
			}
		}

		//**************
		//ｲﾍﾞﾝﾄ
		//**************
		//アクティブ化（関数で処理する）
		bool activeF = false;
		/// <summary>
		/// Setting true behaves like entering the panel and puts focus in the station name box.
		/// Setting false repaints through Panel_Leave; only this setter clears activeF, because
		/// Panel_Leave does not.
		/// </summary>
		public bool ActiveF {
			get {
				return this.activeF;
			}
			set {
				this.activeF = value;
				if (this.activeF) {
					Panel_Enter(this, new EventArgs());
					//ステーションのエディトボックス　フォーカスセット
					this.StationSelBtn.baseMnTextBox.baseTextBox.Focus();
				} else {
					Panel_Leave(this, new EventArgs());
				}
			}
		}

		//イベントハンドラ
		private void Panel_Enter(object sender, EventArgs e) {
			activeF = true;
			//再描画
			TopPanel.Invalidate();
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}
		//イベントハンドラ
		private void Panel_Leave(object sender, EventArgs e) {
			//再描画
			TopPanel.Invalidate();
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}
		/// <summary>
		/// ステーションリスト変更イベント
		/// （MnEditDropDownのｲﾍﾞﾝﾄではない）
		/// </summary>
		private void StationSelBtn_MnSelectedIndexChanged(object sender, EventArgs e) {
			//何もしない。ダミーイベントです
		}

		/// <summary>
		/// 局名編集中断(ターゲットを変更した場合)
		/// </summary>
		private void TextBoxStation_EditFinish(object o, MnTextBox.TextBoxEditFinishEventArgs e) {
			if (e.result) {
				TextBoxStation_Leave(o, e);
			} else {
				//"ｷｬﾝｾﾙ"
				if (SelectStation >= 0) {
					StationSelBtn.baseMnTextBox.Text = MLibV.AllStation[SelectStation].Title1;
				}
			}
		}

		/// <summary>
		/// URL編集中断(ターゲットを変更した場合)
		/// </summary>
		private void TextBoxURL_EditFinish(object o, MnTextBox.TextBoxEditFinishEventArgs e) {
			if (e.result) {
				TextBoxURL_Leave(o, e);
			} else {
				//"ｷｬﾝｾﾙ"
				if (SelectStation >= 0) {
					TextBoxURL.Text = MLibV.AllStation[SelectStation].URL;
				}
			}
		}

		/// <summary>
		/// 局名編集
		/// </summary>
		private void TextBoxStation_Leave(object sender, EventArgs e) {
			// A committed name is followed by a collection Update and the StationPanelDataReset
			// event.
			if (SelectStation >= 0 && MLibV.AllStation[SelectStation].Title1 != StationSelBtn.baseMnTextBox.Text) {	//同じ値を入れると他のイベントが動くため（Tabで移動するとき）のガード
				MLibV.AllStation[SelectStation].Title1 = StationSelBtn.baseMnTextBox.Text;
				MLibV.AllStation.Update();
				StationPanelReset();
			}
		}

		/// <summary>
		/// URL編集
		/// </summary>
		private void TextBoxURL_Leave(object sender, EventArgs e) {
			// Unlike the name edit, a URL change saves with Update but raises no panel-reset
			// event.
			if (SelectStation >= 0 && MLibV.AllStation[SelectStation].URL != TextBoxURL.Text) {	//同じ値を入れると他のイベントが動くため（Tabで移動するとき）のガード
				MLibV.AllStation[SelectStation].URL = TextBoxURL.Text;
				MLibV.AllStation.Update();
			}
		}

		/// <summary>
		/// 局名編集クリック
		/// </summary>
		private void baseMnTextBox_Enter(object sender, EventArgs e) {
			//全選択
			StationSelBtn.baseMnTextBox.baseTextBox.SelectAll();
		}
		/// <summary>
		/// URL編集クリック
		/// </summary>
		private void TextBoxURL_Enter(object sender, EventArgs e) {
			//全選択
			TextBoxURL.baseTextBox.SelectAll();
		}

		/// <summary>
		/// プロパティ一覧の非表示モード
		/// </summary>
		public override bool PropertyDispF {
			get {
				return base.PropertyDispF;
			}
			set {
				base.PropertyDispF = value;
				if (ProListView != null) {
					ProListView.TabStop = value;
				}
			}
		}
		/// <summary>
		/// プリセットのラジオ局を選択して格納
		/// </summary>
		private void StationSelBtn_MenuSelect(object sender, MnEditDropDown.MenuSelectEventArgs e) {
			// Copies the chosen preset's name, URL and text encoding into the selected station.
			// The URL goes into TextBoxURL first and is then stored from the box. MenuNumber
			// indexes the preset list used here.
			if (SelectStation >= 0) {
				TextBoxURL.Text = MLibV.wlib.AllStation.Default_st[e.MenuNumber].Web_URL;
				MLibV.AllStation[SelectStation].Title1 = MLibV.wlib.AllStation.Default_st[e.MenuNumber].Web_STname;
				MLibV.AllStation[SelectStation].URL = TextBoxURL.Text;
				MLibV.AllStation[SelectStation].TextEncode = MLibV.wlib.AllStation.Default_st[e.MenuNumber].Web_TxtCodec;
				MLibV.AllStation.Update();
				StationPanelReset();
			}
		}

		/// <summary>
		/// トラックリストダブルクリック
		/// </summary>
		private void TrackList_DoubleClick(object sender, MnListView.LineSelectEventArgs e) {
			//ステーションの選択取得
			MLibV.AllStation[SelectStation].ProgramItems.SelectProgram = (e.SelectLine - 1);
			MLibV.PlayClick(SelectStation);
		}

		/// <summary>
		/// 編集中の内容を確定する
		/// </summary>
		public void EditFinish() {
			bool editFlg = false;
			//局名URLの変更チェック
			bool stationSettingF = false;
			if (SelectStation >= 0) {
				if (MLibV.AllStation[SelectStation].Title1 != StationSelBtn.baseMnTextBox.Text) {
					MLibV.AllStation[SelectStation].Title1 = StationSelBtn.baseMnTextBox.Text;
					editFlg = true;
					stationSettingF = true;
				}
				if (MLibV.AllStation[SelectStation].URL != TextBoxURL.Text) {
					MLibV.AllStation[SelectStation].URL = TextBoxURL.Text;
					editFlg = true;
				}
			}

			if (editFlg) {
				MLibV.AllStation.Update();
			}

			if (stationSettingF) {
				StationPanelReset();
			}
		}
	}
}
