/*
 * Hosts the list of search-result tracks and lets the user add chosen rows to a playlist. The
 * constructor builds a header and a button area from the "FileImport2.xml" layout, then wires the
 * buttons, the sort bar and the list to their handlers. PAddTracks holds the selected row numbers:
 * line selection and the select-all controls rebuild it, and a sort change empties it. The Add
 * button turns those row numbers into track object IDs through ResultListMan.CurrentTracks, raises
 * AddPlaylistEvent and sets the parent form's DialogResult. Resizing reruns StaticDataMake and
 * then sizes the list from the ListRect it computes, so frames and list follow the panel size.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog {
	/// <summary>
	/// 検索結果ボックスクラス
	/// </summary>
	public class SearchResultPanel : SlidePanelTrans {

		// プレイリスト追加イベント
		public delegate void AddToPlaylistEventHandler(object sender, AddPlaylistArgs args);
		/// <summary>
		/// Raised only by the Add handler, and only when a subscriber exists, the playlist is found
		/// and at least one row is selected.
		/// </summary>
		public event AddToPlaylistEventHandler AddPlaylistEvent;
		public class AddPlaylistArgs : EventArgs {
			public int PlaylistID;
			public int[] TrackIDs;
			public AddPlaylistArgs(int playlistID, int[] trackIDs) {
				this.PlaylistID = playlistID;
				// The IDs are cloned, so later changes to the caller's array do not reach
				// handlers; a null array makes Clone throw.
				this.TrackIDs = (int[])trackIDs.Clone();
			}
		}
		// Form関連
		private Form ParentForm;
		
		// 各種コントロール
		private ToolTip ScreenTool;
		/// <summary>
		/// Header strip images for the inactive and active state; TopPanel_Paint picks one by
		/// ActiveF.
		/// </summary>
		private MnImageLine TopBar, TopBarA;
		private MnFrameShadow ListFrame;
		/// <summary>
		/// Set by StaticDataMake once SingleBtn exists; TopPanel_Resize places and sizes the scroll
		/// view and list inside it.
		/// </summary>
		private Rectangle ListRect;
		private MnFrameShadow SingleBtnFrame;
		private Rectangle SingleBtnRect;
		/// <summary>
		/// Reassigned in the constructor: it first loads the top-panel parts, then the bottom-panel
		/// parts, and keeps the latter.
		/// </summary>
		private MnPartsManager PartsMan;
		private MnButton AddBtn, CancelBtn;
		private MnSingleBarBtn SingleBtn;
		private static Image Frameimg;
		private static int FrameimgW;
		private static Image SingleBtnFrameimg;
		private static int SingleBtnFrameimgW;
		private static Image TopBarImage, TopBarImageA;
		private static int TopBarImageH,TopBarImageW;
		private MnListView ResultList;
		private MnVirtualScrollView ResultSclView;
		private MnOnOffButton AllBtn,AllBtnA;
		/// <summary>
		/// Fills ResultList from MLibV; its CurrentTracks is indexed by the row numbers in
		/// PAddTracks.
		/// </summary>
		public SearchResultList ResultListMan;
		// 楽曲ライブラリコレクションオブジェクト
		private MLibVirtual MLibV;
		// プレイリストID
		private int PlayListID;
		// ダイアログ
		private AnimetionDlg exedlg, exeStopdlg;
		/// <summary>
		/// Resolved once, in the static constructor, and shared by every dialog this panel opens.
		/// </summary>
		private static string MESSAGETITLE, ERRORTITLE, WARNINGTITLE;
		private static string OKBTN, CANCELBTN;
		// 非同期処理用
		private ObjectCollection AsyncProcCollect;
		/// <summary>
		/// Written by ObjCollect_AsyncProc when work finishes; ExecDlgModalStopOpen picks its
		/// message from it.
		/// </summary>
		private ErrorCode AsyncError;
		/// <summary>
		/// Exists only while ExecDlgModalStopOpen waits for an abort to finish; null the rest of
		/// the time.
		/// </summary>
		private AutoResetEvent AsyncErrorSetEvent;
		private bool AsyncProcAbortF,AsyncStopProcF;
		// 楽曲リストエンジン
		private TrackCollection currentTracks;
		/// <summary>
		/// Holds row numbers (boxed ints) of selected list lines, not track IDs; the Add handler
		/// converts them.
		/// </summary>
		public ArrayList PAddTracks = new ArrayList();
		private bool activeF;				// アクティブフラグ

		/// <summary>
		/// スタティック領域の初期化
		/// </summary>
		static SearchResultPanel()
		{
			// listBar用イメージ
			Image srcImg =  MnResource.GetPicture("list_bar_e_png");
			// Both header images are cut from the same sheet; height and width are cached for
			// layout and paint.
			TopBarImage = MnPaintLib.CreateClipImage(srcImg, 32, 48, 26, 22);	
			TopBarImageA = MnPaintLib.CreateClipImage(srcImg, 32, 70, 26, 22);	
			TopBarImageH = TopBarImage.Height;
			TopBarImageW = TopBarImage.Width;

			// 枠イメージ
			Image border =  MnResource.GetPicture("tripartition_png");
			// Corner size for the frames is derived as (width - 2) / 3; a 26-pixel-wide image, for
			// example, gives 8.
			Frameimg = MnPaintLib.CreateClipImage(border, 0,  64, 26, 26);
			FrameimgW = Frameimg.Width;
			// 上部バー
			SingleBtnFrameimg = MnPaintLib.CreateClipImage(border, 0, 0, 26, 26);
			SingleBtnFrameimgW = SingleBtnFrameimg.Width;
			// メッセージ
			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");			
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SearchResultPanel(Form parent, MLibVirtual mvir, int playlistID) : base(parent) {
			// Layout switches of the base panel: only the top part is used and its height is
			// fixed.
			TopPanelOnly = true;
			TopCanResize = false;

			this.ParentForm = parent;
			this.MLibV = mvir;
			this.PlayListID = playlistID;
			// 過去タイトル表示禁止
			PropertyDispF = false;
			// パネルサイズの固定
			TopCanResize = false;
			// Heights are pinned at 60 for the top part and 0 for the others.
			TopPanelHMin = 60;
			TopPanelHDef = 60;
			DownPanelHMin = 0;
			PropPanelHMin = 0;
			// 静的データの生成
			StaticDataMake();

			// 上部領域
			TopPanel.Paint +=new PaintEventHandler(TopPanel_Paint);
			// The StaticDataMake call above ran before SingleBtn existed, so only the header lines
			// exist until TopPanel_Resize builds the frames.
			TopPanel.Resize += new EventHandler(TopPanel_Resize);
			Stream xml;
			// If loading fails only a trace line is written; the part lookups below still run
			// against PartsMan.
			try {
				xml = MnResource.GetXml("FileImport2.xml");
				PartsMan = new MnPartsManager(TopPanel, xml, "SearchResultPanelTop");
				// The stream is closed once the parts manager has been built from it.
				xml.Close();
			} catch {
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// パーツの取得
			AddBtn = (MnButton)PartsMan.GetPartsObj("add");
			CancelBtn = (MnButton)PartsMan.GetPartsObj("cancel");

			// 名前の付加
			AddBtn.ButtonName = MnResource.GetString("Search_AddBtn");
			FontFamily ff = new FontFamily("Arial");
			AddBtn.nameFont = new Font(ff, 14, FontStyle.Regular, GraphicsUnit.Pixel);
									
			CancelBtn.ButtonName = MnResource.GetString("Dlg_Close");
			CancelBtn.nameFont = new Font(ff, 14, FontStyle.Regular, GraphicsUnit.Pixel);

			//メッセージ受取関連関数
			AddBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
			// The add action is tied to the start event, while the click handler acts only on
			// "cancel".
			AddBtn.MnButtonStartEvent += new EventHandler(AddBtn_MnButtonStartEvent);
			CancelBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);

			// 下部領域
			DownPanel.Paint += new PaintEventHandler(DownPanel_Paint);
			DownPanel.Resize += new EventHandler(DownPanel_Resize);
			try {
				xml = MnResource.GetXml("FileImport2.xml");
				// From here PartsMan refers to the bottom panel's parts.
				PartsMan = new MnPartsManager(DownPanel, xml, "SearchResultPanelDown");
				xml.Close();
			} catch {
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// パーツの取得
			AllBtn = (MnOnOffButton)PartsMan.GetPartsObj("ResultAll");
			AllBtnA = (MnOnOffButton)PartsMan.GetPartsObj("ResultAllA");
			// Both select-all toggles also stay hidden, because the ActiveF setter hides them in
			// either state.
			AllBtn.Visible = false;
			AllBtn.TabStop = false;

			//メッセージ受取関連関数
			AllBtn.MnButtonStartEvent += new EventHandler(AllBtn_MnChangeStatusEvent);
			// Both toggles share one handler, which tells them apart by Name.
			AllBtnA.MnButtonStartEvent += new EventHandler(AllBtn_MnChangeStatusEvent);

			// 上部バー
			Image srcImg =  MnResource.GetPicture("list_bar_e_png");
			// Header bar above the list; its sort state changes go to SingleBtn_SortStatusChange.
			SingleBtn = new MnSingleBarBtn();
			SingleBtn.Size = new Size(100, 23);
			SingleBtn.Location = new Point(0, 0);
			SingleBtn.BarName = MnResource.GetString("FileHDDM_Titile");
			// ListBar
			SingleBtn.BarImg = MnPaintLib.CreateClipImage(srcImg, 502, 0, 26, 138);
			SingleBtn.BarImgA = MnPaintLib.CreateClipImage(srcImg, 393, 0, 26, 138);
			// UpImg
			SingleBtn.UpImg = MnPaintLib.CreateClipImage(srcImg, 538, 0, 8, 138);
			SingleBtn.UpImgA = MnPaintLib.CreateClipImage(srcImg, 429, 0, 8, 138);
			// DownImg
			SingleBtn.DownImg = MnPaintLib.CreateClipImage(srcImg, 529, 0, 8, 138);
			SingleBtn.DownImgA = MnPaintLib.CreateClipImage(srcImg, 420, 0, 8, 138);
			// NormalImg
			SingleBtn.NomalImg = MnPaintLib.CreateClipImage(srcImg, 511, 0, 8, 138);
			SingleBtn.NomalImgA = MnPaintLib.CreateClipImage(srcImg, 402, 0, 8, 138);
			
			SingleBtn.SortBtnVisibleF = true;
			SingleBtn.NameCol = ColDef.BARBTN_STRING_WHITE;
			SingleBtn.ThreeTimesToggleF = true;
			SingleBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
			TopPanel.Controls.Add(SingleBtn);
			//メッセージ受取関連関数
			SingleBtn.SortStatusChange += new MnSingleBarBtn.SortStatusChangeEventHandler(SingleBtn_SortStatusChange);

			// 検索結果リスト
			// 背景とフレーム表示
			Image imgScr = MnResource.GetPicture("scroll_png");
			//ビューをリストとして使用する
			this.ResultList = new MnListView();
			this.ResultList.ParentObjNo = -1;									//###20070209eject削除クリックを全選択検知しないように
			this.ResultList.LineMode = MnList.DispMode.LINE_FIRST;			//###20070209eject削除クリックを全選択検知しないように
			this.ResultList.BackColor = ColDef.PANEL_TOPBACK;
			//ビューを垂直スクロールビューにセット
			ResultSclView = new MnVirtualScrollView(TopPanel.Controls, this.ResultList, new Point(3, SingleBtn.Height +6));
			ResultSclView.SclObjWidth = TopPanel.Width;
			Image srcBtnImg1 = MnPaintLib.CreateClipImage(imgScr, 60, 0, 12, 40);
			ResultSclView.VsclBar.TopBtnSet = srcBtnImg1;
			Image srcBtnImg2 = MnPaintLib.CreateClipImage(imgScr, 72, 0, 12, 40);
			ResultSclView.VsclBar.BottomBtnSet = srcBtnImg2;
			Image srcBtnImg3 = MnPaintLib.CreateClipImage(imgScr, 88, 0, 12, 26);
			ResultSclView.VsclBar.SclBarImage = srcBtnImg3;
			Image srcBtnImg4 = MnPaintLib.CreateClipImage(imgScr, 104, 0, 12, 26);
			ResultSclView.VsclBar.SclBoxImage = srcBtnImg4;
			ResultSclView.VsclBar.BarUpDownMagin = 3;
			//メッセージ受取関連関数
			ResultSclView.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(TopSclView_BackDraw);
			ResultList.BackDraw += new MnList.BackDrawEventHandler(this.TopListView_BackDraw);
			this.ResultList.AllSelect += new MnListView.AllSelectEventHandler(this.ResultList_AllSelect);
			// Built after the list is configured, since it drives that list's content.
			this.ResultListMan = new SearchResultList(ResultList, MLibV);

			//メッセージ受取関連関数
			this.ResultList.LineSelect += new MnListView.LineSelectEventHandler(ResultList_LineSelect);
			ResultSclView.MouseAttach += new MnVirtualScrollView.MouseAttachEventHandler(Panel_MouseAttach);
			
            // タブ順設定
			int ct = 1;
			// Tab order runs 1 to 4: sort bar, list, Add, Close.
			SingleBtn.TabIndex = ct++;
			ResultSclView.TabIndex = ct++;
			AddBtn.TabIndex = ct++;
			CancelBtn.TabIndex = ct++;

			//ツールチップの文字列
            ScreenTool = new ToolTip();
            // Each toggle gets the same tooltip text.
            ScreenTool.SetToolTip(AllBtn, MnResource.GetString("Tool_All"));
			ScreenTool.SetToolTip(AllBtnA, MnResource.GetString("Tool_All"));
            ScreenTool.SetToolTip(AddBtn, MnResource.GetString("Tool_AddtoPlayListBtn"));
            ScreenTool.SetToolTip(CancelBtn, MnResource.GetString("Tool_CloseBtn"));
			//実行ダイアログ
			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), "");
			// Same message in both dialogs; only this one carries a stop button label, and
			// ExecDlgModalStopOpen uses it.
			exeStopdlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"), MnResource.GetString("Dlg_Stop"));
		}
		/// <summary>
		/// 静的データの生成
		/// </summary>
		private void StaticDataMake() {
            // ImageLine生成
        	Rectangle rect = new Rectangle(0,0,TopPanel.Width, TopBarImageH);
        	// The strip spans the panel width at the image height and is tiled in (width - 2) / 3
        	// pieces.
        	TopBar = new MnImageLine(TopBarImage, new Size((TopBarImageW -2) /3, TopBarImageH), rect, MnImageLine.DrawDirection.Horizon);
        	TopBarA = new MnImageLine(TopBarImageA, new Size((TopBarImageW -2) /3, TopBarImageH), rect, MnImageLine.DrawDirection.Horizon);
			// Skipped on the constructor call because SingleBtn does not exist yet. ListRect
			// height is the panel height minus header, Add button and 20 pixels of margins; a
			// 300-pixel panel with a 22-pixel bar and a 30-pixel button gives 300 - 72 = 228.
			if (SingleBtn != null) {
				// 上部領域
				ListRect= new Rectangle(new Point(7, SingleBtn.Location.Y), new Size(TopPanel.Width - 14, TopPanel.Height - (TopBarImage.Height + 7 + AddBtn.Height + 7 +6)));
				ListFrame = new MnFrameShadow(Frameimg, (FrameimgW -2) /3, ListRect);
				SingleBtnRect = new Rectangle(new Point(7, SingleBtn.Location.Y), new Size(TopPanel.Width - 14, SingleBtn.Height));
				SingleBtnFrame = new MnFrameShadow(SingleBtnFrameimg, (SingleBtnFrameimgW -2) /3, SingleBtnRect);
			}
			// Repaint so the new lines and frames are drawn.
			Invalidate();
		}
		/// <summary>
		/// 全選択ボタンクリック処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AllBtn_MnChangeStatusEvent(object sender, EventArgs e) {
			MnOnOffButton btn = (MnOnOffButton)sender;
			switch (btn.Name) {
				case "ResultAll":
					// While the toggle reports On the selection is cleared; otherwise every line
					// is selected. Either branch sets the twin toggle so both show the same state.
					if (AllBtn.CheckStatus == MnOnOffButton.BtnStatus.On) {
						ResultList.SetAllLineStatus(MnListView.MaskSelect, false);
						PAddTracks.Clear();
						AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.On;
					} else {
						ResultList.SetAllLineStatus(MnListView.MaskSelect, true);
						PAddTracks.Clear();
						// PAddTracks becomes 0 to AllLine - 1; for 3 lines that is 0, 1, 2.
						for (int i = 0; i < ResultList.AllLine; i++) {
							PAddTracks.Add(i);
						}
						AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.Off;
					}
					break;
				case "ResultAllA":
					if (AllBtnA.CheckStatus == MnOnOffButton.BtnStatus.On) {
						ResultList.SetAllLineStatus(MnListView.MaskSelect, false);
						PAddTracks.Clear();
						AllBtn.CheckStatus = MnOnOffButton.BtnStatus.On;
					} else {
						ResultList.SetAllLineStatus(MnListView.MaskSelect, true);
						PAddTracks.Clear();
						for (int i = 0; i < ResultList.AllLine; i++) {
							PAddTracks.Add(i);
						}
						AllBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
					}
					break;
			}
		}
		/// <summary>
		/// ソートボタンクリックイベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SingleBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e) {
			// Sorting reorders rows, so stored row numbers would point at other tracks and are
			// dropped.
			if (PAddTracks.Count != 0) {
				PAddTracks.Clear();
			}
			// DOWN sorts by title descending and UP ascending. Any other state restores the
			// unsorted collection from CurrentTracks and reloads the list.
			if (e.Status == MnSingleBarBtn.SortBtnStatus.DOWN) {
				this.ResultListMan.TitleSortAscend = false;	
			} else if (e.Status== MnSingleBarBtn.SortBtnStatus.UP) {
				this.ResultListMan.TitleSortAscend = true;	
			} else {
				this.ResultListMan.CurrentTracks = currentTracks;
				ResultListMan.ClearSort();
				ResultListMan.InitData();
			}
		}
		/// <summary>
		/// Btnのクリックイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e) {
			MnButton btn = (MnButton)sender;
			switch (btn.Name) {
				case "cancel":
					// Closing the parent form is the panel's only close path.
					ParentForm.Close();
					break;
			}
		}
		/// <summary>
		/// 追加ボタンクリック処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AddBtn_MnButtonStartEvent(object sender, EventArgs e) {
			MnButton btn = (MnButton)sender;
			switch (btn.Name) {
				case "add":
					// Playlist IDs -1 and -2 each get their own warning and add nothing.
					if (PlayListID == -1) {  
						MessageBoxDlg _msgDlg = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("Search_Err0"), "W",DialogResult.OK, "", DialogResult.OK, OKBTN);
						_msgDlg.ShowDialog();
					} else if (PlayListID == -2) {
						MessageBoxDlg _msgDlg = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("MusicLib_Err3"), "W",DialogResult.OK, "", DialogResult.OK, OKBTN);
						_msgDlg.ShowDialog();
					} else {
						if (PAddTracks.Count > 0) {
							// Looks the playlist up by object ID; if nothing is found no event
							// fires, yet DialogResult is still set to OK below.
							FilterOperation filter = new FilterOperation(Property.ObjectID, Operator.Equal, PlayListID);
							ObjectItem objItem = null;
							ObjectCollection plCol = this.MLibV.Mlib.GetCollectionDirect(filter, null);
							if (plCol != null && plCol.Count > 0){
								objItem = plCol[0];
								TrackCollection plTracks = (TrackCollection)plCol[0].ChildItems;
								if (PAddTracks.Count != 0){
									int[] _trackIDs = new int[PAddTracks.Count];
									for (int i = 0; i < PAddTracks.Count; i++) {
										// Row number to track ID: with PAddTracks {0, 2} the IDs
										// of rows 0 and 2 of the current, possibly sorted,
										// collection are sent.
										_trackIDs[i] = this.ResultListMan.CurrentTracks[(int)PAddTracks[i]].ObjectID;
									}
									if (AddPlaylistEvent != null) {
										AddPlaylistArgs _args = new AddPlaylistArgs(PlayListID, _trackIDs);
										AddPlaylistEvent(this, _args);
									}
								}
							}
						} else {
							// With nothing selected the warning is shown, the button is reset and
							// the method returns before DialogResult is set.
							MessageBoxDlg _msgDlg = new MessageBoxDlg(WARNINGTITLE, MnResource.GetString("Search_Err2"), "W",DialogResult.OK, "", DialogResult.OK, OKBTN);
							_msgDlg.ShowDialog();
							AddBtn.ButtonStatus = MnButton.BtnStatus.Normal;
							return;
						}
						// Setting DialogResult on a form shown with ShowDialog closes it.
						this.ParentForm.DialogResult = DialogResult.OK;
					}
					// Returns the Add button to Normal after the warning branches and after a
					// completed add.
					AddBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					break;
			}
		}
		/// <summary>
		///　ライン選択処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ResultList_LineSelect(object sender, MnListView.LineSelectEventArgs e) {
			// The out call replaces PAddTracks with the list's current selection, then the toggles
			// are synced to it.
			PAddTracks.Clear();
			ResultList.GetSelectline(out PAddTracks);
			AllBtnReset();
		}
		/// <summary>
		/// 上部パネル描画イベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void TopPanel_Paint(object sender, PaintEventArgs e) {
			base.TopPanel_Paint(sender,e);
			// 検索結果の文字列
			string strResult = MnResource.GetString("Search_Result");
			Brush brushWhite = new SolidBrush(ColDef.STRING_WHITE);
			SizeF fsize = new SizeF();
			FontFamily ff = new FontFamily("Arial");
			Font cf = new Font(ff, 14.0F, FontStyle.Regular, GraphicsUnit.Pixel);
			// The header strip follows the active state, like SingleBtn.
			if (ActiveF) {
				TopBarA.LinePaint(e);
			} else {
				TopBar.LinePaint(e);
			}
			fsize = e.Graphics.MeasureString(strResult, cf,new Size(TopPanel.Width,TopPanel.Height));
			// Centers text in the strip: the difference is truncated before halving, so a 22-pixel
			// bar and 16.5-pixel text give (int)5.5 / 2 = 2.
			e.Graphics.DrawString(strResult, cf, brushWhite, 5, (int)(TopBarImageH - fsize.Height)/2);

			// 枠
			ListFrame.ShadowFillPaint(e.Graphics);
			SingleBtnFrame.ShadowFillPaint(e.Graphics);
		}
		/// <summary>
		/// 下部パネル描画イベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void DownPanel_Paint(object sender, PaintEventArgs e) {
		}
		/// <summary>
		/// 上部パネルのリサイズイベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TopPanel_Resize(object sender, EventArgs e) {
			// Order matters: buttons are placed first, StaticDataMake then reads SingleBtn's
			// position and AddBtn's height, and the list is sized last from the new ListRect.
			SingleBtn.Location = new Point(7, TopBarImage.Height + 7);
			SingleBtn.Size = new Size(TopPanel.Width - 15, SingleBtn.Height);

			// Close sits 7 pixels from the right and bottom edges, and Add sits 6 pixels to its
			// left.
			CancelBtn.Location = new Point(TopPanel.Width - (CancelBtn.Width + 7), TopPanel.Height  - CancelBtn.Height - 7);
			AddBtn.Location = new Point(CancelBtn.Location.X - 6 - AddBtn.Width, TopPanel.Height  - AddBtn.Height - 7);

			// 枠と背景データの生成
			StaticDataMake();

			// リストのサイズ変更
			ResultSclView.Location = new Point(ListRect.Location.X + 3, ListRect.Location.Y + SingleBtn.Height + 4);
			ResultSclView.Size = new Size(ListRect.Width - 10, ListRect.Height - SingleBtn.Height - 8);
			ResultList.Size = new Size(ListRect.Width - 10, ListRect.Height - SingleBtn.Height - 8);
			// The second column takes the width left after the first column and 20 pixels; a
			// 400-pixel list with a 50-pixel first column gives 330.
			ResultList.columns[1].width = ResultList.Width -(20 + ResultList.columns[0].width);
			// Base-class backgrounds for the list and its scroll bar are rebuilt at the new sizes.
			ControlStaticDataMakeDown(ResultSclView.Height, ResultSclView.Width);
			ControlStaticDataMakeDownScl(ResultSclView.VsclBar.Height, ResultSclView.VSclBarWidth);
			TopPanel.Invalidate();
		}
		/// <summary>
		/// スクロールビューの背景描画イベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TopSclView_BackDraw(object sender, PaintEventArgs e) {
			// Passes the scroll view's own position and size, plus the panel height, to the shared
			// background painter.
			Point sPos = ResultSclView.Location;
			Point cpos = new Point(sPos.X, ResultSclView.Location.Y);
			// 左下を始点
			CntrlBlueBackDraw(cpos, ResultSclView.Size, e.Graphics, Height);
		}
		/// <summary>
		/// リストビューの背景描画イベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TopListView_BackDraw(object sender, PaintEventArgs e) {
			Point sPos = ResultList.Location;
			Point cpos = new Point(sPos.X, ResultList.Location.Y);
			// 左下を始点
			CntrlBlueBackDraw(cpos, ResultList.Size, e.Graphics, Height);
		}
		/// <summary>
		/// 下部パネルのリサイズイベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownPanel_Resize(object sender, EventArgs e) {
		}
		/// <summary>
		///	全選択ボタンの再描画処理
		/// </summary>
		private void AllBtnReset() {
			// Both toggles mirror whether the list reports every track selected.
			if(ResultList.IsSelectAllTrack){
				AllBtn.CheckStatus = MnOnOffButton.BtnStatus.On;
				AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.On;
			}else{
				AllBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
				AllBtnA.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}
		}
		/// <summary>
		/// リストボックスの全選択ボタンクリックイベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ResultList_AllSelect(object sender, MnListView.AllSelectEventArgs e) {
			// Does the same as the toggles' select-all branch but leaves the toggle states as they
			// are.
			ResultList.SetAllLineStatus(MnListView.MaskSelect, true);
			PAddTracks.Clear();
			for (int i = 0; i < ResultList.AllLine; i++) {
				PAddTracks.Add(i);
			}
		}
		#region ■実行ダイアログのモーダル画面システム
		/// <summary>
		/// ShowDialog blocks until the dialog closes. If it closes with OK while a collection is
		/// set, work is aborted and this thread waits until ObjCollect_AsyncProc signals the event.
		/// </summary>
		private void ExecDlgModalStopOpen() {
			AsyncProcAbortF = false;
			// 実行ダイアログを開く
			DialogResult rt = exeStopdlg.ShowDialog();
			// Okならば処理を停止する
			if (rt == DialogResult.OK) {
				if (AsyncProcCollect != null) {
					// The event is created before the abort so the Finished callback finds it
					// non-null and can release WaitOne.
					AsyncErrorSetEvent = new AutoResetEvent(false);
					AsyncErrorSetEvent.Reset();
					AsyncProcAbortF = true;
					AsyncProcCollect.AbortAsyncProc();//  非同期処理を停止する
					AsyncErrorSetEvent.WaitOne();
					AsyncErrorSetEvent = null;
				}
			}
			// 処理が中断/終了した処理エラー表示
			string str;
			// Only these six codes show a message; any other code, including none, shows nothing.
			switch ((int)AsyncError) {
				case (int)ErrorCode.NowPlaying:
					//ユーザーが停止しました。
					str = MnResource.GetString("MusicLib_Err7");
					MessageBoxDlg _msgDlg = new MessageBoxDlg(WARNINGTITLE, str, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
					_msgDlg.ShowDialog();
					break;
				case (int)ErrorCode.NowRipping:
					//媒体が変更されています。
					str = MnResource.GetString("MusicLib_Err8");
					MessageBoxDlg _msgDlg2 = new MessageBoxDlg(WARNINGTITLE, str, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
					_msgDlg2.ShowDialog();
					break;
				case (int)ErrorCode.NotDeleteTrackOfAutoImport:
					//自動吸い出し確認メッセージ
					str = MnResource.GetString("AutoImportWarning");
					MessageBoxDlg _msgDlg3 = new MessageBoxDlg(WARNINGTITLE, str, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
					_msgDlg3.ShowDialog();
					break;
				case (int)ErrorCode.NotDeleteDiscOfAutoImport:
					//自動吸い出し確認メッセージ
					str = MnResource.GetString("AutoImportWarning2");
					MessageBoxDlg _msgDlg4 = new MessageBoxDlg(WARNINGTITLE, str, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
					_msgDlg4.ShowDialog();
					break;
				case (int)ErrorCode.TrackMaxOver:
					//トラック数オーバー
					str = MnResource.GetString("VErr_TrackMaxOver");
					MessageBoxDlg _msgDlg5 = new MessageBoxDlg(ERRORTITLE, str, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
					_msgDlg5.ShowDialog();
					break;
				case (int)ErrorCode.AlreadyExist:
					//重複エラー
					str = MnResource.GetString("VErr_AlreadyExist");
					MessageBoxDlg _msgDlg6 = new MessageBoxDlg(ERRORTITLE, str, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
					_msgDlg6.ShowDialog();
					break;
			}
		}
		private void ExecDlgModalStopClose() {
			// Runs only for a stoppable task that the user did not abort. It polls up to 10 times
			// at 100 ms, one second in all, for the dialog to appear before closing it, then
			// clears both flags.
			if (AsyncStopProcF && !AsyncProcAbortF) {
				// 1秒間タイムアウトを待つ
				for (int i = 0; !exeStopdlg.Visible && i < 10; i++) {
					Thread.Sleep(100);
				}
				// これで開かなかったら、表示されないとする．
				if (exeStopdlg.Visible) {
					exeStopdlg.Close();
				}
			}
			AsyncProcAbortF = false;
			AsyncStopProcF = false;
		}
		/// <summary>
		/// CDロムコレクション非同期イベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void ObjCollect_AsyncProc(object sender, AsyncProcEventArgs args) {
			// Reacts only when the sender is this panel and the code is Finished: it stores the
			// error, wakes any waiter and closes the stop dialog.
			if (this.Equals(sender)) {
				if ((int)args.Code == (int)AsyncProcCode.Finished) {
					AsyncError = args.Error;//  非同期処理が終了時のハンドリング
					if (AsyncErrorSetEvent != null) {
						AsyncErrorSetEvent.Set();
					}
					ExecDlgModalStopClose();
				}
			}
		}
		#endregion
		#region ★メソッド抜粋
		/// <summary>
		/// Switches the target playlist and enables or disables Add to match.
		/// </summary>
		public void SetPlaylistID(int playlistID, bool playlistF) {
			this.PlayListID = playlistID;
			if (playlistF) {
				AddBtn.ButtonStatus = MnButton.BtnStatus.Normal;
			} else {
				AddBtn.ButtonStatus = MnButton.BtnStatus.Disable;
			}
		}
		/// <summary>
		/// アクティブ状態プロパティ
		/// </summary>
		public bool ActiveF {
			get {
				return activeF;
			}
			// Both branches hide both select-all toggles and repaint; only SingleBtn's state and
			// the header image differ.
			set {
				activeF = value;
				if (activeF){
					activeF = true;
					this.SingleBtn.ActiveF = true;
					this.AllBtnA.Visible = false;
					this.AllBtn.Visible = false;
					TopPanel.Invalidate();
					this.SingleBtn.Invalidate();
				}else{
					activeF = false;
					this.SingleBtn.ActiveF = false;
					this.AllBtnA.Visible = false;
					this.AllBtn.Visible = false;
					TopPanel.Invalidate();
					this.SingleBtn.Invalidate();
				}
				Invalidate();
			}
		}
		public TrackCollection CurrentTracks {
			get {
				return this.currentTracks;
			}
			// Ends any list edit before the collection is swapped; the stored collection is what
			// clearing the sort restores.
			set {
				ResultList.EditFinishEnd();
				this.currentTracks = value;
			}
		}
		#endregion
	}
}
