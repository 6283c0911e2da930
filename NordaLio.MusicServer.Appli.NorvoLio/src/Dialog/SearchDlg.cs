/*
 * Hosts a search dialog with a two-tab query area on the left (refine and keyword) and a result
 * list on the right. Each tab panel's search event hands its hit tracks to the result panel, which
 * rebuilds its list. The constructor builds the controls in order: the panels, the tab control,
 * the shadow panels, the result panel, and the parts manager that supplies the close button. It
 * then fills the result list from the library's search collection. Resizing lays the controls out
 * from the form size and rebuilds the shadow lines. Add-to-playlist requests from the result panel
 * are forwarded through one shared delegate field.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Text;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

using NordaLio.MusicServer.Library.McVirtualMan;

using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// 検索ダイアログ
	/// </summary>
	public class SearchDlg : DialogScreen
	{
		/// <summary>
		/// コポーネント
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// ライブラリ仮想層
		/// </summary>
		private MLibVirtual MLibV;

		/// <summary>
		/// 部品マネージャ
		/// </summary>
		private MnPartsManager PartsMan;

		/// <summary>
		/// トゥールチップ
		/// </summary>
		private ToolTip ScreenTool;

		//------------------------------ 以下部品定義-------------------------------
		/// <summary>
		/// 閉じるボタン
		/// </summary>
		private MnButton CloseBtn;

		/// <summary>
		/// タブコントローラー
		/// </summary>
		private MnTabControl tabView;

		/// <summary>
		/// 検索結果パネル
		/// </summary>
		private SearchResultPanel ResultPanel;

		/// <summary>
		/// 絞込み検索パネル
		/// </summary>
		private SearchRfnPanel RfnPanel;

		/// <summary>
		/// テキスト検索パネル
		/// </summary>
		private TextSearchPanel TextPanel;

		/// <summary>
		/// シャドウ背景パネル
		/// </summary>
		private ShadowPanelBase ShadowBottomPanel;

		/// <summary>
		/// パネルシャドウ
		/// </summary>
		static Image shadowUnderImage;

		/// <summary>
		/// ラインシャドウ
		/// </summary>
		private MnImageLine UnderShadow;

		/// <summary>
		/// Height of the bottom shadow strip, cached once so layout and painting need not query the
		/// image again.
		/// </summary>
		static int shadowUnderImageH;

		/// <summary>
		/// シャドウ背景パネル
		/// </summary>
		private ShadowPanelBase ShadowRightPanel;

		/// <summary>
		/// パネルシャドウ
		/// </summary>
		static Image shadowRightImage;

		/// <summary>
		/// ラインシャドウ
		/// </summary>
		private MnImageLine RightShadow;

		/// <summary>
		/// Width of the right shadow strip, used for the right panel's width and to extend the
		/// bottom panel so the two shadows meet at the corner.
		/// </summary>
		static int shadowRightImageW;

		//------------------------------- 部品定義終端 -------------------------------

		private SearchResultPanel.AddToPlaylistEventHandler addPlaylistHandler;
		/// <summary>
		/// Runs once before the first dialog is built, so every instance shares the two clipped
		/// strips cut from one shadow picture.
		/// </summary>
		static SearchDlg()
		{
			Image shadow = MnResource.GetPicture("window_shadow_png");
			shadowUnderImage = MnPaintLib.CreateClipImage(shadow, 0, 26, 38, 12);
			shadowUnderImageH = shadowUnderImage.Height;
			shadowRightImage = MnPaintLib.CreateClipImage(shadow, 39, 0, 12, 38);
			shadowRightImageW = shadowRightImage.Width;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SearchDlg(MLibVirtual mvir, int playlistID)
		{
			// Stored first because the refine, text and result panels all take the library layer
			// in their constructors.
			MLibV = mvir;

			//InitializeComponent(); を呼び出す
			InitializeComponent();

			//ダブルバッファリングを指定
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			Limit = new Size(582, 512);

			//--------------------------絞り込みパネル作成------------------
			RfnPanel = new SearchRfnPanel(MLibV);
			// A refine search ends in RfnPanel_RfnSerch, which pushes the hits into the result
			// list.
			RfnPanel.RfnSerch += new SearchRfnPanel.RfnSerchEventHandler(RfnPanel_RfnSerch);

			//--------------------------文字列検索パネル作成----------------
			TextPanel = new TextSearchPanel(MLibV);
			TextPanel.TextSerch += new TextSearchPanel.TextSerchEventHandler(TextPanel_TextSerch);

			//タブボタンの位置合わせ
			tabView = new MnTabControl();
			// The tab count must match the two names below and the two panels in TabObje.
			tabView.TabNum = 2;
			tabView.TabShadowF = false;
			tabView.FrameF = false;

			string[] tabname = { MnResource.GetString("Search_Narrow"), MnResource.GetString("Search_KeyWord") };
			tabView.TabName = tabname;
			tabView.StringF = true;
			FontFamily family = new FontFamily("Arial");
			tabView.PFont = new Font(family, 14, FontStyle.Regular, GraphicsUnit.Pixel);

			Image img2 = MnResource.GetPicture("tripartition_png");
			// Every bar image is clipped from one sprite sheet; the left and right pieces use
			// identical source rectangles.
			tabView.OnBarLeft = MnPaintLib.CreateClipImage(img2, 96, 152, 26, 22);
			tabView.OnBarLeftFocus = MnPaintLib.CreateClipImage(img2, 96, 176, 26, 22);
			tabView.OffBarLeft = MnPaintLib.CreateClipImage(img2, 96, 104, 26, 22);
			tabView.OnBarCenter = MnPaintLib.CreateClipImage(img2, 32, 152, 26, 22);
			tabView.OnBarCenterFocus = MnPaintLib.CreateClipImage(img2, 32, 176, 26, 22);
			tabView.OffBarCenter = MnPaintLib.CreateClipImage(img2, 32, 104, 26, 22);
			tabView.OnBarRight = MnPaintLib.CreateClipImage(img2, 96, 152, 26, 22);
			tabView.OnBarRightFocus = MnPaintLib.CreateClipImage(img2, 96, 176, 26, 22);
			tabView.OffBarRight = MnPaintLib.CreateClipImage(img2, 96, 104, 26, 22);

			tabView.frameimg = MnPaintLib.CreateClipImage(img2, 0, 64, 26, 26);
			tabView.shadowimg = MnPaintLib.CreateClipImage(img2, 0, 91, 26, 8);

			// Starting on tab 0 matters because initialize() only loads the full track list when
			// the refine tab is selected.
			tabView.OnTab = 0;
			tabView.PanelLocation = new Point(0, 22);
			// Matches PanelLocation, so the refine panel sits just under the 22-pixel tab bar.
			RfnPanel.Location = new Point(0, 22);
			tabView.TabObje = new System.Collections.ArrayList(new Control[] { RfnPanel, TextPanel });
			Controls.Add(tabView);

			tabView.TabChange += new MnTabControl.TabChangeEventHandler(tabView_TabChange);

			//シャドウ背景パネル(フォーカスを取らない）
			ShadowBottomPanel = new ShadowPanelBase();
			ShadowBottomPanel.Visible = true;

			ShadowBottomPanel.Paint += new PaintEventHandler(ShadowBottomPanel_Paint);

			Controls.Add(ShadowBottomPanel);

			//シャドウ背景パネル(フォーカスを取らない）
			ShadowRightPanel = new ShadowPanelBase();
			ShadowRightPanel.Visible = true;

			ShadowRightPanel.Paint += new PaintEventHandler(ShadowRightPanel_Paint);
			ShadowRightPanel.MouseEnter += new EventHandler(ShadowRightPanel_MouseEnter);

			Controls.Add(ShadowRightPanel);

			//---------------------検索結果パネル作成-----------------
			ResultPanel = new SearchResultPanel(this, MLibV, playlistID);
			// Tells the result panel it is hosted inside this dialog.
			ResultPanel.OnDialogF = true;
			ResultPanel.AddPlaylistEvent += new SearchResultPanel.AddToPlaylistEventHandler(ResultPanel_Addplaylist);
			//------------- MnPartsManager作成 -------------
			Stream partsData;
			// The parts manager builds the dialog's parts from the "SearchPanel" section of the
			// XML stream; the close button below is fetched from it by name.
			try
			{
				partsData = MnResource.GetXml("FileImport2.xml");					// 部品の設定
				PartsMan = new MnPartsManager(this, partsData, "SearchPanel");
				partsData.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			//---------- end MnPartsManager作成 ---------

			//---------------各種設定---------------
			CloseBtn = (MnButton)PartsMan.GetPartsObj("CloseBtn");
			CloseBtn.BackColor = ColDef.DLG_BARCOLOR_DGRAY;

			// Clicks on parts go to PartsMan_MnButtonClick, which closes the dialog for
			// "CloseBtn".
			PartsMan.MnButtonClick += new EventHandler(PartsMan_MnButtonClick);

			// Runs before the Resize handler is attached, so the list is filled before any layout
			// pass.
			initialize();
			this.Resize += new EventHandler(SearchDlg_Resize);
			Image img = MnResource.GetPicture("dialog_bar_e_png");
			Tileimg = MnPaintLib.CreateClipImage(img, 856, 24, 136, 22);
			TileimgA = MnPaintLib.CreateClipImage(img, 856, 0, 136, 22);

			TitleStr = MnResource.GetString("Search_DlgTitle");
			string temp = MnResource.GetString("MUSIC_LIBRARY_Width");
			// Convert.ToInt16 throws FormatException if the resource string is not numeric.
			TitleW = System.Convert.ToInt16(temp);

			// These handlers toggle the panels' active flags and the close button colour as focus
			// enters or leaves the dialog.
			Activated += new EventHandler(SearchDlg_Activated);
			Deactivate += new EventHandler(SearchDlg_Deactivate);
			//---------------------------------------
			ScreenTool = new ToolTip();

			//右サブパネル
			ScreenTool.SetToolTip(CloseBtn, MnResource.GetString("Tool_DialogCloseBtn"));

			// Builds the shadow lines for the panels' current sizes; SearchDlg_Resize rebuilds
			// them once real sizes are known.
			StaticDataMake();
		}
		/// <summary>
		/// シャドウ描画用のイメージラインを作成
		/// </summary>
		private void StaticDataMake()
		{
			//絞り込み用の影
			Rectangle ClientRectangle = new Rectangle(0, 0, ShadowBottomPanel.Width, shadowUnderImageH);
			// The line spans the full current width of the bottom panel, so it must be rebuilt
			// whenever that width changes.
			UnderShadow = new MnImageLine(shadowUnderImage, new Size(12, 12), ClientRectangle, MnImageLine.DrawDirection.Horizon);

			// Likewise spans the right panel's current height.
			Rectangle ClientRightRectangle = new Rectangle(0, 0, shadowRightImageW, ShadowRightPanel.Height);
			RightShadow = new MnImageLine(shadowRightImage, new Size(12, 12), ClientRightRectangle, MnImageLine.DrawDirection.Vertical);
		}
		/// <summary>
		/// 使われているリソースに対する後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are released when called from Dispose; base cleanup always
			// runs.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 544);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(640, 640);
			this.Text = MnResource.GetString("Search_DlgTitle");
		}
		/// <summary>
		/// Adds nothing beyond the base painting.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		/// <summary>
		/// Keeps the form tall enough for the taller of the result panel and the active tab panel.
		/// Example: result limit 400 and refine limit 450 on tab 0 gives 450 + 100 = 550, so a
		/// 500-high form grows to 550. Height is only ever raised.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			int max = this.Height;
			// Setting Size in InitializeComponent raises OnResize before tabView exists.
			if (tabView != null)
			{
				if (tabView.OnTab == 0)
				{
					if (ResultPanel.LimitHeigt > RfnPanel.LimitHeigt)
					{
						max = ResultPanel.LimitHeigt;
						max += 80;
					}
					else
					{
						max = RfnPanel.LimitHeigt;
						max += 100;
					}
				}
				else
				{
					if (ResultPanel.LimitHeigt > TextPanel.LimitHeigt)
					{
						max = ResultPanel.LimitHeigt;
						max += 80;
					}
					else
					{
						max = TextPanel.LimitHeigt;
						max += 80;
					}
				}

				// Assigning Height re-enters OnResize; in that nested call max no longer exceeds
				// Height, so the recursion stops.
				if (max > this.Height)
				{
					this.Height = max;
				}
			}
			// Raises Resize, which runs SearchDlg_Resize for the layout.
			base.OnResize(e);
		}

		//-------------------------イベントメソッド群-------------------------------

		//MnPartsManagerボタンイベント処理メソッド
		void PartsMan_MnButtonClick(object sender, EventArgs e)
		{
			// The sender is cast to MnButton, and the action is chosen by the part's name.
			switch (((MnButton)sender).Name)
			{
				case "CloseBtn":
					Close();
					break;
			}
		}

		//-------------------------
		private void TextPanel_TextSerch(object sender, TextSearchPanel.TextSerchEventArgs e)
		{
			// Both the list manager and the panel receive the same hit collection; InitData then
			// rebuilds the visible list from it.
			ResultPanel.ResultListMan.CurrentTracks = e.HitTracks;
			ResultPanel.CurrentTracks = e.HitTracks;
			ResultPanel.ResultListMan.InitData();
		}
		//---------------
		private void RfnPanel_RfnSerch(object sender, SearchRfnPanel.RfnSerchEventArgs e)
		{
			// Unlike a keyword search, a refine search also clears the pending tracks to add.
			ResultPanel.PAddTracks.Clear();
			ResultPanel.ResultListMan.CurrentTracks = e.HitTracks;
			ResultPanel.CurrentTracks = e.HitTracks;
			ResultPanel.ResultListMan.InitData();
		}

		//---------------------
		private void tabView_TabChange(object sender, MnTabControl.TabChangeEventArgs e)
		{
			// Pending additions are dropped on every tab switch. Tab 0 reloads all library tracks
			// and resets the refine filters, but only if the library has tracks. Tab 1 empties the
			// list until a keyword search runs.
			ResultPanel.PAddTracks.Clear();
			if (e.Tabindex == 0)
			{
				if (MLibV.AllTracks.Count > 0)
				{
					ResultPanel.ResultListMan.CurrentTracks = MLibV.AllTracks;
					ResultPanel.CurrentTracks = MLibV.AllTracks;
					ResultPanel.ResultListMan.InitData();
					RfnPanel.RfnPanelReset();
				}
			}
			else if (e.Tabindex == 1)
			{
				ResultPanel.ResultListMan.itemClear();
			}
		}

		private void initialize()
		{
			// On the refine tab, the list starts with every track from the library's search
			// collection.
			if (this.tabView.OnTab == 0)
			{
				SearchCollection srch = null;
				srch = MLibV.Search;
				ResultPanel.ResultListMan.CurrentTracks = srch.AllTracks;
				ResultPanel.CurrentTracks = srch.AllTracks;
				ResultPanel.ResultListMan.InitData();
			}
		}


		//Form要素に対するイベントメソッド===================
		private void SearchDlg_Resize(object sender, EventArgs e)
		{
			// Right-aligned with a 2-pixel margin, 3 pixels from the top.
			CloseBtn.Location = new Point(Width - (CloseBtn.Width + 2), 3);

			tabView.Location = new Point(12, 30);
			// At Width 640, the tabs are 301 wide (640/2 - 19) and 576 high (640 - 64), each panel under the 22 px bar.
			tabView.Size = new Size(Width / 2 - 7 - 12, Height - 64);
			// Both tab panels fill the tab area below the 22-pixel bar.
			RfnPanel.Size = TextPanel.Size = new Size(tabView.Width, tabView.Height - 22);

			// Starts 4 pixels in from the tab's left edge and reaches past its right edge by the
			// right shadow's width, so it covers the corner.
			ShadowBottomPanel.Size = new Size(tabView.Width - 4 + shadowRightImageW, shadowUnderImageH);
			ShadowBottomPanel.Location = new Point(4 + tabView.Left, tabView.Height + tabView.Top);

			ShadowRightPanel.Size = new Size(shadowRightImageW, tabView.Height);
			// Placed flush against the tab's right edge, as tall as the tab.
			ShadowRightPanel.Location = new Point(tabView.Right, tabView.Top);

			// The result panel begins where the right shadow ends; at width 640 it is 313 wide.
			ResultPanel.Location = new Point(ShadowRightPanel.Right, 30);
			ResultPanel.Size = new Size(Width / 2 - 7, Height - 52);

			// Rebuilds the shadow lines so they span the panels' new sizes.
			StaticDataMake();

			Invalidate();
			RfnPanel.Invalidate();
			ResultPanel.Invalidate();
			ShadowBottomPanel.Invalidate();
			ShadowRightPanel.Invalidate();
		}
		void ShadowBottomPanel_Paint(object sender, PaintEventArgs e)
		{
			// The white background is painted first, then the shadow line on top. The panel's
			// location is passed so the background lines up with the dialog.
			WhitePlaneScreen.CntrlWhiteBackDrawforDialog(ShadowBottomPanel.Location, ShadowBottomPanel.Size, e.Graphics);
			UnderShadow.LinePaint(e);

		}
		void ShadowRightPanel_Paint(object sender, PaintEventArgs e)
		{
			WhitePlaneScreen.CntrlWhiteBackDrawforDialog(ShadowRightPanel.Location, ShadowRightPanel.Size, e.Graphics);
			RightShadow.LinePaint(e);
		}
		//=====================================

		//-------------------------

		//MnPartsManagerボタンイベント処理メソッド
		void PartsMan_MnButtonEndEvent(object sender, EventArgs e)
		{
			// Closes on "CloseBtn", the same as the click handler.
			switch (((MnButton)sender).Name)
			{
				case "CloseBtn":
					Close();
					break;
			}
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (RfnPanel != null)
			{
				// Passes the current Control and Shift states on to the refine panel.
				RfnPanel.RceiveParentKey(e.Control, e.Shift);
			}
		}
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Sends the released-key modifier states as well, so the refine panel sees a modifier
			// being let go.
			RfnPanel.RceiveParentKey(e.Control, e.Shift);
		}
		private void ShadowRightPanel_MouseEnter(object sender, EventArgs e)
		{
			// Resets the cursor when the mouse enters the right shadow strip.
			Cursor = Cursors.Default;
		}
		private void SearchDlg_Activated(object sender, EventArgs e)
		{
			// Marks both panels active and lightens the close button while the dialog has focus.
			ResultPanel.ActiveF = true;
			RfnPanel.ActiveF = true;
			CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;

			Invalidate();
		}
		private void SearchDlg_Deactivate(object sender, EventArgs e)
		{
			// Clears the active flags and switches the close button to its inactive colour.
			ResultPanel.ActiveF = false;
			RfnPanel.ActiveF = false;
			CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
		}
		//-追加リスト番号のセット
		public void SetPlaylistID(int playlistID)
		{
			bool keyflag = false;
			// Looks up the library object whose ObjectID equals the given ID, unsorted.
			FilterOperation ft = new FilterOperation(Property.ObjectID,
						Operator.Equal, playlistID);
			ObjectCollection hpl = MLibV.Mlib.GetCollectionDirect(ft, (SortOperation)null);

			// keyflag becomes true only when the first hit is a smart or normal playlist. An
			// unknown ID or any other object class leaves it false.
			if (hpl != null && hpl.Count > 0)
			{
				ObjectClass classid = hpl[0].ClassID;
				if ((classid == ObjectClass.SmartPlayList) ||
				   (classid == ObjectClass.NormalPlayList))
				{
					keyflag = true;
				}
			}
			if (ResultPanel != null)
			{
				ResultPanel.SetPlaylistID(playlistID, keyflag);
			}
		}
		//-追加要求が発生したのでイベントを発行
		void ResultPanel_Addplaylist(object sender, SearchResultPanel.AddPlaylistArgs args)
		{
			// Forwards the result panel's request to whoever subscribed through AddPlaylistEvent.
			if (addPlaylistHandler != null)
			{
				addPlaylistHandler(sender, args);
			}
		}

		/// <summary>
		/// Synchronized accessors for the same delegate field that the public event uses.
		/// </summary>
		private event SearchResultPanel.AddToPlaylistEventHandler PAddPlaylistEvent
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				this.addPlaylistHandler += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				this.addPlaylistHandler -= value;
			}
		}

		public event SearchResultPanel.AddToPlaylistEventHandler AddPlaylistEvent
		{
			add
			{
				// The invocation list is scanned so that a handler already subscribed is not added
				// twice; re-adding it returns early and it still fires once.
				if (this.addPlaylistHandler != null)//もし、イベントが既に何かによって受け取られていたら
				{
					Delegate[] s = addPlaylistHandler.GetInvocationList();
					for (int n = 0; n < s.GetLength(0); n++)
					{
						if (s[n] == value) return;
					}
				}
				this.addPlaylistHandler += value;//それ以外だったら、イベントにこれを入れる。
			}
			remove
			{
				// Removal only removes the handler from the delegate field, with no check first.
				this.addPlaylistHandler -= value;
			}
		}
	}
}
