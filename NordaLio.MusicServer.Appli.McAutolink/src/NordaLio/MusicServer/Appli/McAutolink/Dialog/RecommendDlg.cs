/*
 * Shows a borderless dialog that lists recommended folders from the virtual music library and lets
 * the user tick which ones to watch. The resulting flags are then sent to a separately running
 * task-tray process over .NET remoting. The constructor works in this order: folder list,
 * XML-defined buttons, scrolling list view, saved window position, launcher-mode check, tab order,
 * layout through StaticDataMake and SetWidth, and finally the starting tick state of each row.
 * FolderInfo, Watchpath and the list rows share one ordering, so folder index f is list line f+1.
 * A value under the Windows Run key chooses between OK/Cancel/close and Next/Skip, where Next/Skip
 * also start the server main screen through CallICF.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
 
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.McAutolink.Common;
using NordaLio.MusicServer.Appli.McAutolink.MnControl;
using NordaLio.MusicServer.Appli.McAutolink.Resource;
using NordaLio.MusicServer.Appli.McAutolink.MnControl.Lib;
using NordaLio.MusicServer.Appli.McAutolink.Screen;

namespace NordaLio.MusicServer.Appli.McAutolink.Dialog 
{
	///////////////////////////////////////////////////////////////////////
	//おすすめフォルダ選択スクリーン
	///////////////////////////////////////////////////////////////////////	
	public class RecommendDlg : DialogScreen2
	{	
		//定数・外部公開変数定義
	    //----------------------------------------------------------
		private const int SCREEN_WIDTH = 600;						//スクリーンのデフォルト幅
		/// <summary>
		/// Together with SCREEN_WIDTH, this is the size ReadScreenPos always applies; a saved
		/// rectangle whose width or height differs is rejected.
		/// </summary>
		private const int SCREEN_HEIGHT = 300;						//スクリーンのデフォルト高さ
		/// <summary>
		/// Slack allowed when a saved right edge exceeds the working-area width; it also insets the
		/// message text in RecommendDlg_Paint.
		/// </summary>
		private const int SCREEN_WIDTH_MARGIN = 5;					//スクリーンの余白
		private static string RegKeyName;							//LocalMachineレジストリキー:AUTOLINKセクション
		private static string RegKeyNameServer;						//LocalMachineレジストリキー:MCREW Music Serverセクション
		private static string AutoLinkName;							//レジストリ：AUTOLINK
		private static string INSTALLName;							//レジストリ：サーバ側インストールパス
		private static string CONTENTPATHName;						//レジストリ：サーバ側コンテンツパス
		/// <summary>
		/// The executable names are appended directly to the InstallPath value, so that value must
		/// end with a path separator.
		/// </summary>
		private static string ICF_FILE_NAME;						//インポートエンジン名 
		private static string TASKTRAR_FILE_NAME;					//タスクトレイ名
		
		//その他定義
		//----------------------------------------------------------
		private System.ComponentModel.Container components;

		//スクリーン生成時引数
		//----------------------------------------------------------
	    private VirtualMusicLibrary MLibV; 							//ミュージックライブラリ

		/// <summary>
		/// Filled by GetRecommendFolder. Entry f corresponds to list line f+1, and its Flag is
		/// rewritten on OK or Next before the whole array is sent to the task tray.
		/// </summary>
		private SuperviseFolderInfo[] FolderInfo;					//ドライブ情報
		private ToolTip ScreenTool;                      			//ToolTip
		private MnPartsManager PartsMan;
		private MnButton CloseBtn;                                  //解除ボタン
		private MnButton OkBtn;										//完了ボタンButton
		private MnButton CancelBtn;									//キャンセルボタンButton
		private MnButton NextBtn;									//NEXTボタンButton
		private MnButton SkipBtn;									//SKIPボタンButton
		/// <summary>
		/// True when the AUTOLINK Run entry points at an existing file; it selects Next/Skip over
		/// OK/Cancel/close and triggers the sample import.
		/// </summary>
		private bool RunRegistFlag;									//ランチャ起動フラグ

		/// <summary>
		/// Recomputed by StaticDataMake; RecommendDlg_Resize places the scroll view inside it.
		/// </summary>
		private Rectangle ListRect;				// リストのフレームサイズ
		private static Image ListFrameImage;
		private static int ListFrameImageW;
		private	MnFrameShadow ListFrame;			// リストフレーム

		public MnListView TopListView;			//推奨フォルダリストビュー
		private MnScrollView TopSclView;		//推奨フォルダスクロールビュー
		public RecommendList TopListMan;		//推奨フォルダリスト情報

		/// <summary>
		/// Equals the count returned by GetRecommendFolder; zero makes OK and Next skip the flag
		/// update.
		/// </summary>
		private int FolderInfoCount;			//ドライブ数

		private static string MESSAGETITLE = MnResource.GetString("Message");
		private static string ERRORTITLE= MnResource.GetString("CDRip_ErrTitle");
		private static string OKBTN = MnResource.GetString("Dlg_OK");
		private static string CANCELBTN = MnResource.GetString("Dlg_Cancel");
		/// <summary>
		/// Paths copied from FolderInfo in the same order; SetWidth measures them and RecommendList
		/// receives them.
		/// </summary>
		private System.Collections.ArrayList Watchpath = new System.Collections.ArrayList();             // recomend folder Path

		//初期化処理
		static RecommendDlg()
		{
			// Windows Run key; CheckRunRegist reads the AUTOLINK value from it.
			RegKeyName     = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
			RegKeyNameServer = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
			AutoLinkName = "AUTOLINK";
			INSTALLName = "InstallPath";
			CONTENTPATHName = "ContentPath";
			ICF_FILE_NAME   = @"MCIcfLauncher.exe";
			TASKTRAR_FILE_NAME   = @"McTaskTray.exe";

			//ビットマップのロード
			Image bmp = MnResource.GetPicture("tripartition_png");	
			// A 26x26 frame clip is made once for all instances; StaticDataMake derives the frame
			// border width from its width.
			ListFrameImage = MnPaintLib.CreateClipImage(bmp, 0, 64, 26, 26);
			ListFrameImageW = ListFrameImage.Width;

		}

		//コンストラクタ
		public RecommendDlg(VirtualMusicLibrary mvir):base(SCREEN_WIDTH, SCREEN_HEIGHT)
		{
		    int w;

			MLibV = mvir;
			FolderInfo = null;
			//ワッチフォルダ情報を取得
			int count = MLibV.GetRecommendFolder(out FolderInfo);
			FolderInfoCount = count;
			for(w = 0; w < count; w ++)
			{
				//監視パスの設定
				Watchpath.Add(FolderInfo[w].Path);
			}
			//登録用スクリーンサイズ設定
			this.Size = new System.Drawing.Size(SCREEN_WIDTH, SCREEN_HEIGHT);
			//Visual Studio .NET のフォーム デザイナでは、
			//この呼び出しが必要です。
			InitializeComponent();
			// User painting with double buffering, since Paint draws the text and the frame shadow
			// directly on the form.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			//パーツ登録
			Stream textstream;
			// Parts come from the "Recommend" section of the XML; if loading fails, only a trace
			// line is written.
			try
			{
				//パーツデザイン
				textstream = MnResource.GetXml("FileImport2_xml");
				//パーツ作成
				PartsMan = new MnPartsManager(this, textstream, "Recommend");
				textstream.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			//終了ボタンのイベント交換
			CloseBtn = (MnButton)PartsMan.GetPartsObj("close");
			CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			// One handler serves every parts button and tells them apart by Name.
			PartsMan.MnButtonClick += new EventHandler(PartsMan_MnButtonClick);
			//完了ボタンのイベント交換
			OkBtn = (MnButton)PartsMan.GetPartsObj("Ok");
			OkBtn.ButtonName = MnResource.GetString("Dlg_OK");
			//キャンセルボタンのイベント交換
			CancelBtn = (MnButton)PartsMan.GetPartsObj("Cancel");
			CancelBtn.ButtonName = MnResource.GetString("Dlg_Cancel");
			//NEXTボタンのイベント交換
			NextBtn = (MnButton)PartsMan.GetPartsObj("Next");
			NextBtn.ButtonName = MnResource.GetString("Dlg_Next");
			//SKIPボタンのイベント交換
			SkipBtn = (MnButton)PartsMan.GetPartsObj("Skip");
			SkipBtn.ButtonName = MnResource.GetString("Dlg_Skip");

			//画像パーツ
			Image bmp = MnResource.GetPicture("dialog_bar_e_png");
			//上帯画像
			Tileimg  = MnPaintLib.CreateClipImage(bmp, 664, 168, 359, 22);
			TileimgA = MnPaintLib.CreateClipImage(bmp, 664, 144, 359, 22);

			Image bmpScl = MnResource.GetPicture("scroll_png");   //タテスクロールバー

			//推奨フォルダリストビュー
			TopListView = new MnListView();
			TopListView.LineMode = MnList.DispMode.LINE_FIRST;
			TopListView.BackColor = ColDef.PANEL_TOPBACK;
			TopListView.SelectOneF = false;
			TopListView.StringClickOK = true;
			TopListView.BackDraw += new MnList.BackDrawEventHandler(TopListView_BackDraw);
			TopListView.LineSelect+= new MnListView.LineSelectEventHandler(TopListView_LineSelect);
			TopSclView = new MnScrollView(TopListView);
			// ListRect is still empty here; the real position and size are set when SetWidth calls
			// RecommendDlg_Resize.
			TopSclView.Location = new Point(this.ListRect.Top + 3, this.ListRect.Left + 3);
			TopSclView.BackColor = ColDef.PANEL_TOPBACK;
			TopSclView.BackDraw += new MnScrollView.BackDrawEventHandler(TopSclView_BackDraw);


			//縦スクロールバーパーツの準備
			Image VsclUpImg   = MnPaintLib.CreateClipImage(bmpScl,  0, 0, 12, 40);		//上
			Image VsclDownImg = MnPaintLib.CreateClipImage(bmpScl, 12, 0, 12, 40);		//下
			Image VsclImg     = MnPaintLib.CreateClipImage(bmpScl, 28, 0, 12, 26);		//下地
			Image SclVbarImg  = MnPaintLib.CreateClipImage(bmpScl, 44, 0, 12, 26);		//スクロールボックス

			TopSclView.VsclBar.TopBtnSet = VsclUpImg;
			TopSclView.VsclBar.BottomBtnSet = VsclDownImg;
			TopSclView.VsclBar.SclBarImage = VsclImg;				//下地
			TopSclView.VsclBar.SclBoxImage = SclVbarImg;			//スクロールボックス
			TopSclView.VsclBar.BarUpDownMagin = 3;

			//横スクロールバーパーツの準備
			Image HsclLeftImg  = MnPaintLib.CreateClipImage(bmpScl, 180, 0, 8, 60);		//左
			Image HsclRightImg = MnPaintLib.CreateClipImage(bmpScl, 188, 0, 8, 60);		//右
			Image SclHbarImg   = MnPaintLib.CreateClipImage(bmpScl, 200, 0, 26, 12);	//下地
			Image SclHboxImg   = MnPaintLib.CreateClipImage(bmpScl, 200, 16, 26, 12);	//スクロールボックス
			TopSclView.HsclBar.LeftBtnSet = HsclLeftImg;
			TopSclView.HsclBar.RightBtnSet = HsclRightImg;
			TopSclView.HsclBar.SclBarImage = SclHbarImg;
			TopSclView.HsclBar.SclBoxImage  = SclHboxImg;

			this.Controls.Add(TopSclView);
			// Built after the list view exists; TopListView_LineSelect reads TopListMan.Path with
			// the zero-based index e.SelectLine - 1.
			TopListMan = new RecommendList(TopListView, Watchpath);

			//イベントの交換
			this.Activated += new EventHandler(RecommendDlg_Activated);
			this.Deactivate +=new EventHandler(RecommendDlg_Deactivate);
 
			//スクリーン位置の復元
			this.ReadScreenPos();

			//イベントの交換
			this.Resize += new System.EventHandler(RecommendDlg_Resize);
			this.Paint += new System.Windows.Forms.PaintEventHandler(RecommendDlg_Paint);


			// ランチャから起動されていたら、コンテンツのインポート
			this.RunRegistFlag = CheckRunRegist();
			if(this.RunRegistFlag == true)
			{
				// ランチャ起動中
				ImportSampleContents();
			}


			//タブオーダー設定
			int i = 1;
			// Normal mode gives scroll view 1, OK 2, Cancel 3 and close 4; launcher mode gives 1,
			// Next 2, Skip 3 and close 4.
			TopSclView.TabIndex = i;	i ++;

			if(this.RunRegistFlag == false)
			{
				OkBtn.TabIndex = i;		i ++;
				CancelBtn.TabIndex = i;	i ++;
			}
			else
			{
				NextBtn.TabIndex = i;	i ++;
				SkipBtn.TabIndex = i;	i ++;
			}
			CloseBtn.TabIndex = i;
			//ToolTipの設定
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(OkBtn, MnResource.GetString("Tool_SimplePlistOKBtn"));
			ScreenTool.SetToolTip(CancelBtn, MnResource.GetString("Tool_CancelBtn"));
			ScreenTool.SetToolTip(NextBtn, MnResource.GetString("Tool_NextBtn"));
			ScreenTool.SetToolTip(SkipBtn, MnResource.GetString("Tool_SkipBtn"));
			ScreenTool.SetToolTip(CloseBtn, MnResource.GetString("Tool_DialogCloseBtn"));


			// StaticDataMake must run before SetWidth, because SetWidth ends by calling
			// RecommendDlg_Resize, which reads ListRect.
			StaticDataMake();
			//文字列の右寄せ水平量を設定
			SetWidth();

			//自動起動用ランチャの起動有無により非表示ボタンのセット
			if(this.RunRegistFlag == false)
			{
				// OK/Cancel and Next/Skip share the same bottom-right positions, so only one pair
				// is shown at a time.
				OkBtn.Visible = true;
				CancelBtn.Visible = true;
				CloseBtn.Visible = true;
				NextBtn.Visible = false;
				SkipBtn.Visible = false;
			}
			else
			{
				OkBtn.Visible = false;
				CancelBtn.Visible = false;
				CloseBtn.Visible = false;
				NextBtn.Visible = true;
				SkipBtn.Visible = true;
			}

			//ドライブリストの登録状態に応じてセレクト情報を設定
			//通常ランチャ
			if(this.RunRegistFlag == false)
			{
				// On becomes ticked; OnGray stays unticked with MaskStatus6 set; any other flag is
				// left unticked.
				for(int f = 0; f < count; f ++)
				{
					//登録（未チェック、アイコン：取込）にチェック
					if(FolderInfo[f].Flag == SuperviseFlag.On)
						TopListView.SetLineStatus(f + 1, MnListView.MaskSelect, true);
					//解除（未チェック、アイコン隠し）にチェック
					else if(FolderInfo[f].Flag == SuperviseFlag.OnGray)
					{
						TopListView.SetLineStatus(f + 1, MnListView.MaskSelect, false);
						TopListView.SetLineStatus(f + 1, MnListView.MaskStatus6, true);
					}
					//未登録（未チェック、アイコン無し）
					else
						TopListView.SetLineStatus(f + 1, MnListView.MaskSelect, false);
				}
			}

			//自動起動ランチャ
			else
			{
				//すべてのパスをアイコン：取込に
				for(int i3 = 0; i3 < count; i3 ++)
				{
					// Every row starts ticked, then checkIcon unticks each row that lies under
					// another listed path and marks it MaskStatus6.
					TopListView.SetLineStatus(i3 + 1, MnListView.MaskSelect, true);
				}
				//親パスが取込の場合は、子パスはアイコン：隠し
				for(int i4 = 0; i4 < FolderInfoCount; i4 ++)
					checkIcon(FolderInfo[i4].Path);
			}

		}

		//指定パス配下の子パスのチェックを外し
		//子ディレクトリ監視（初期値：子の監視しない）を付与する。
		private void checkIcon(string cpath)
		{
			// The added backslash limits matches to descendants. For "C:\Music", "C:\Music\Rock"
			// matches, but "C:\Music2" and the path itself do not.
			string chPath = cpath+"\\";

			// Scans every folder, so a path nested several levels deep is marked by each of its
			// listed ancestors.
			for(int chck = 0; chck < this.FolderInfoCount; chck ++)
			{
				if(FolderInfo[chck].Path.StartsWith(chPath) == true)
				{
					//外す
					TopListView.SetLineStatus(chck + 1, MnListView.MaskSelect, false);
					//子ディレクトリ監視（初期値：子の監視しない）を付与する。
					TopListView.SetLineStatus(chck + 1, MnListView.MaskStatus6, true);
				}
			}
		}


		//以下Design時に自動生成される物
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Borderless, with no maximize or minimize, and positioned manually so that ReadScreenPos
		/// controls placement.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			//ウィンドウ枠なし
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			//最大化最小化を禁止
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("RecommendDlg_Title");
			this.Text = MnResource.GetString("RecommendDlg_Title");
			//スクリーン位置を自分で設定する
			this.StartPosition = FormStartPosition.Manual;
		}

		// リサイズ時に再設定が必要なデータ作成
		protected override void StaticDataMake()
		{
			// For the default 600x300 form, ListRect is at (11,55) and sized 578x199, since
			// 300-122+21 = 199.
			base.StaticDataMake();
			// リストのフレームサイズ
			ListRect = new Rectangle(new Point(11 ,55), new Size(this.Width - 22, this.Height - 122 + 21));
			// シャドウ付きフレーム
			ListFrame = new MnFrameShadow(ListFrameImage, (ListFrameImageW - 2) / 3, ListRect); 
		}

		//リサイズイベント
		private void RecommendDlg_Resize(object sender, System.EventArgs e)
		{
			//パーツ位置の再計算
			this.StaticDataMake();
			//スクロールバー付きのリストボックスの位置を再設定する
			this.TopSclView.Location = new Point(this.ListRect.Location.X + 9, this.ListRect.Location.Y + 4 + 9);
			// With ListRect (11,55,578,199), the view sits at (20,68) from (11+9, 55+4+9), and its
			// size is 566x182 from (578-12, 199-8-9).
			this.TopSclView.Size = new Size(this.ListRect.Width - 12 , this.ListRect.Height - 8 - 9);
			// The second column takes the rest of the list width, after the first column and 10
			// px.
			TopListView.columns[1].width = TopListView.Width - (TopListView.columns[0].width + 10);

			//終了ボタン
			this.CloseBtn.Location =  new Point(this.Width - (this.CloseBtn.Width +  2), 3);
			//完了ボタン
			this.OkBtn.Location =  new Point(this.Width - (this.CancelBtn.Width + this.OkBtn.Width + 15), this.Height - (this.OkBtn.Height + 10));
			//キャンセルボタン
			this.CancelBtn.Location =  new Point(this.Width - (this.CancelBtn.Width + 10), this.Height - (this.CancelBtn.Height + 10));

			//NEXTボタン
			this.NextBtn.Location =  new Point(this.Width - (this.SkipBtn.Width + this.NextBtn.Width + 15), this.Height - (this.NextBtn.Height + 10));
			//SKIPボタン
			this.SkipBtn.Location =  new Point(this.Width - (this.SkipBtn.Width + 10), this.Height - (this.SkipBtn.Height + 10));

			// In the placements above, both button pairs put the right button 10 px from the right
			// edge, the left button 5 px to its left, and both 10 px above the bottom.
			this.Invalidate();
		}

		//文字列の右寄せ水平量を設定
		private void SetWidth()
		{
	        //Ｇｒａｐｈｉｃｓオブジェクトの作成
	        Graphics grp = Graphics.FromHwnd(Handle);
	        //フォントファミリオブジェクトの作成
	        FontFamily fnt = new FontFamily("Arial");
	        //フォントの作成
	        this.Font = new Font(fnt, 14, FontStyle.Regular, GraphicsUnit.Pixel);
			//推奨フォルダリストが無い場合は動かさない
			if(Watchpath.Count == 0)
				return;
	        //最も幅の広いパス文字列の計測
	        SizeF filesize = grp.MeasureString(Watchpath[0].ToString(),
	                                        this.Font,
	                                        new SizeF(10000, this.Height));
	        // Keeps the widest measurement among all paths; each measurement allows up to 10000 px
	        // of width.
	        for(int  j1 = 1; j1 < Watchpath.Count; j1 ++)
	        {
	            SizeF filesize2 = grp.MeasureString(Watchpath[j1].ToString(),
	                                            this.Font,
	                                            new SizeF(10000, this.Height));
	            if(filesize.Width < filesize2.Width)
	                filesize = filesize2;
	        }
	        SizeF textSize = filesize;

			int colWidth = TopListView.columns[1].width;

			// With the widest path at 500 px and the column at 400 px, the scroll width becomes
			// 540; a column of 600 px would be kept as is.
			if(colWidth < (int)textSize.Width + 40)
				this.TopSclView.SclObjWidth = (int)textSize.Width + 40;
			else
				this.TopSclView.SclObjWidth = colWidth;

			//ドライブリストの再配置
			RecommendDlg_Resize(this, new EventArgs());
		}

		/// <summary>
		/// The close button background follows window activation: normal gray when active, darker
		/// gray when inactive.
		/// </summary>
		private void RecommendDlg_Activated(object sender, System.EventArgs e)
		{
			//活性時は通常色
			this.CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}

		private void RecommendDlg_Deactivate(object sender, System.EventArgs e)
		{
			//非活性時は暗い色
			this.CloseBtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		//描画イベント
		private void RecommendDlg_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Brush brush = new SolidBrush(ColDef.PANEL_STRING_BLACK);
			string text = MnResource.GetString("Message_RecommendDlg");

			// The message box starts at (12,33); on the 600 px form it is 576 px wide and 36 px
			// tall, above the list frame at y=55.
			e.Graphics.DrawString(text, Font, brush, new RectangleF(SCREEN_WIDTH_MARGIN + 7 , 36 - 3, Width - SCREEN_WIDTH_MARGIN * 4 - 4, 36));
			this.ListFrame.ShadowFillPaint(e.Graphics);
		}

		// 終了／OKボタン操作
		private void PartsMan_MnButtonClick(object sender, EventArgs e)
		{
			// Names come from the XML parts definition.
			switch(((MnButton)sender).Name)
			{
				//ダイアログ画面の終了
				case "close":
				// Close and Cancel both save the position and end with DialogResult.Cancel.
				WriteScreenPos();
				DialogResult = DialogResult.Cancel;
				break;
			//OKボタン押下
			case "Ok":

				bool isPort;

				WriteScreenPos();

				// With no folders, nothing is sent to the tray and the dialog closes with OK.
				if(this.FolderInfoCount == 0)
				{
					//選択ドライブ数0の時は、何もせず終了
					this.DialogResult = DialogResult.OK;
					break;
				}

				//familyフォルダは常に入っているものとする
				for(int i = 0 ; i < FolderInfo.Length ; i++)
					FolderInfo[i].Flag = SuperviseFlag.OnGray;
				//選択したドライブについてのみ、FolderInfoに情報を反映
				ArrayList selector = new ArrayList();
				TopListView.GetSelectline(out selector);
				for(int n = 0; n < selector.Count; n ++)
					FolderInfo[ ((int)selector[n]) ].Flag = SuperviseFlag.On;
				//アイコン付き（6）も付与
				ArrayList selectorMz = new ArrayList();
				TopListView.GetSelectlineMask(MnListView.MaskStatus6, out selectorMz);
				for(int k = 0; k < selectorMz.Count; k ++)
					FolderInfo[ ((int)selectorMz[k]) ].Flag = SuperviseFlag.On;
				
				//TaskTrayが起動しているかどうか確認し、していなければ起動する
				isPort = CheckTaskTray();
				// If the tray is not running, it is started and the thread waits three seconds
				// before connecting.
				bool isTrayStart = false;
				if(isPort == false)
				{
					isTrayStart = StartTaskTray();
					System.Threading.Thread.Sleep(3000);
				}
				if(isPort == true || isTrayStart == true)
				{
					//再検索指示
					try
					{
						RemoteEvent ev = null;
						// The port comes from the registry; -1 means not found and is turned into
						// an exception, so one catch reports every failure.
						int num = GetTaskTrayRemotePort();
						if(num != -1)
						{
							// Proxy for the tray's "allupdate" remoting object on the local
							// machine; SendEvent2 passes the whole FolderInfo array with
							// RecommendModified.
							ev = (RemoteEvent) Activator.GetObject(
									typeof(NordaLio.MusicServer.Library.McVirtualMan.RemoteEvent), 
									"tcp://localhost:"+num+"/allupdate");
							ev.SendEvent2(UpdateType.RecommendModified, FolderInfo);
						}
						else
						{
							throw new ApplicationException("remote error");
						}
					}
					catch
					{
						// On any failure the error is shown and DialogResult stays unset, so the
						// dialog remains open.
						MessageBoxDlg errMonitor = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("Module_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
						errMonitor.ShowDialog();
						break;
					}
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBoxDlg errMonitor = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("Module_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
					errMonitor.ShowDialog();
					break;
				}
				break;

			//キャンセルボタン押下
			case "Cancel":
				WriteScreenPos();
				DialogResult = DialogResult.Cancel;
				break;

			//NEXTボタン押下
			case "Next":
				WriteScreenPos();
				// In launcher mode with no folders, only the server main screen is started, and
				// its success decides OK or Cancel.
				if(this.FolderInfoCount == 0)
				{
					//選択ドライブ数0の時は、単にサーバ新規登録を起動し終了			
					bool sucssess = false;
					//サーバメイン画面起動
					sucssess = CallICF();
					if(sucssess == true)
						DialogResult = DialogResult.OK;
					else
						DialogResult = DialogResult.Cancel;
					break;
				}

				//TaskTrayが起動しているかどうか確認し、していなければエラー
				bool isPortN = CheckTaskTray();
				if(isPortN == false)
				{
					MessageBoxDlg trayerr = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("Module_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
					trayerr.ShowDialog();
					break;
				}

				//familyフォルダは常に入っているものとする
				for(int j = 0 ; j < FolderInfo.Length ; j++)
					FolderInfo[j].Flag = SuperviseFlag.OnGray;
				//選択したドライブについてのみ、FolderInfoに情報を反映
				ArrayList selector2 = new ArrayList();
				TopListView.GetSelectline(out selector2);
				for(int n2 = 0; n2 < selector2.Count; n2 ++)
					FolderInfo[ ((int)selector2[n2]) ].Flag = SuperviseFlag.On;
				//アイコン付き（6）も付与
				ArrayList selectorMz2 = new ArrayList();
				TopListView.GetSelectlineMask(MnListView.MaskStatus6, out selectorMz2);
				for(int k2 = 0; k2 < selectorMz2.Count; k2 ++)
					FolderInfo[ ((int)selectorMz2[k2]) ].Flag = SuperviseFlag.On;

				//再検索指示
				try
				{
					RemoteEvent ev = null;
					int num = GetTaskTrayRemotePort();
					if(num != -1)
					{
						ev = (RemoteEvent) Activator.GetObject(
							typeof(NordaLio.MusicServer.Library.McVirtualMan.RemoteEvent), 
							"tcp://localhost:"+num+"/allupdate");
						ev.SendEvent2(UpdateType.RecommendModified, FolderInfo);
					}
					else
					{
						throw new ApplicationException("remote error");
					}
				}
				catch
				{
					// A failure here is reported, but the flow still continues to CallICF.
					MessageBoxDlg errMonitor = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("Module_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
					errMonitor.ShowDialog();
				}	
				//サーバメイン画面起動
				bool sucssessb = false;
				sucssessb = CallICF();
				if(sucssessb == true)
					DialogResult = DialogResult.OK;
				else
					DialogResult = DialogResult.Cancel;
				break;

			//SKIPボタン押下
			case "Skip":
				
				//サーバ起動
				bool sucssessc = false;
				// Skip sends nothing and does not save the window position.
				sucssessc = CallICF();
				if(sucssessc == true)
					DialogResult = DialogResult.OK;
				else
					DialogResult = DialogResult.Cancel;
				break;
			}

		}


		//autolink起動チェック
		bool CheckRunRegist()
		{
			string execPath = null;

			try
			{
				// If the Run key is missing, GetValue throws; the catch then shows the error and
				// returns false.
				RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyName);
				execPath = (string)key.GetValue(AutoLinkName);
				key.Close();
			}
			catch
			{
				MessageBoxDlg errDlg = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("AutoLink_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
				errDlg.ShowDialog();
				return false;
			}

			// A missing value or a path to a file that does not exist yields false, which means
			// normal mode.
			if(File.Exists( execPath ) == false)
				return false;

			return true;
		}

		//ICF（サーバメイン画面）を起動
		bool CallICF()
		{
			string execPath = null;
			string serverPath = null;
	
			// レジストリから、サーバインストールパスを取得
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyNameServer);
				// InstallPath is concatenated with the file name without a separator.
				execPath = (string)key.GetValue(INSTALLName);
				key.Close();
			}
			catch
			{
				MessageBoxDlg errDlg = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("ICF_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
				errDlg.ShowDialog();
				return false;
			}

			// インストールパスが正しくない可能性
			if(File.Exists( execPath + ICF_FILE_NAME ) == false)
			{
				MessageBoxDlg errDlg = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("ICF_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
				errDlg.ShowDialog();
				return false;

			}
			// 起動するサーバのパス
			serverPath = execPath + ICF_FILE_NAME;  

			bool isStart = false;
			try
			{
				Process cmdExec = new Process();
				cmdExec.StartInfo.FileName = serverPath;
				// The return of Process.Start decides OK or Cancel in the caller; an exception
				// shows the error and returns false.
				isStart = cmdExec.Start();
			}
			catch
			{
				MessageBoxDlg errDlg = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("ICF_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
				errDlg.ShowDialog();
				return false;
			}

			return isStart;
		}

//スクロールバー
		//スクロールビューの背景描画処理
		private void TopListView_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics grp = e.Graphics;

			Point pos = TopListView.Location;
			Point viewPos1 = new Point(pos.X, TopListView.Location.Y);
			// Both BackDraw handlers paint the blue background from the control's location and
			// size, together with the form height.
			DialogScreen2.CntrlBlueBackDraw(viewPos1, TopListView.Size, grp, this.Height);
		}

		private void TopSclView_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics grp = e.Graphics;

			Point pos = TopSclView.Location;
			Point viewPos1 = new Point(pos.X, TopSclView.Location.Y); 
			DialogScreen2.CntrlBlueBackDraw(viewPos1, TopSclView.Size, grp, this.Height);
		}

		//TaskTrayが起動しているかチェックする
		//TaskTrayをmutexでモニタする
		bool CheckTaskTray()
		{
			bool isPort = false;
			bool uniq;
			// The tray is detected by a machine-wide named mutex. If it cannot be taken at once,
			// another process holds it and the tray counts as running.
			Mutex mutex = Win32Mutex.CreateMutexForEveryone(false, "Global\\McTrayIconMutex",out uniq);
			if(!mutex.WaitOne(0,false))
			{
				// mutex獲得できなかったので、TaskTrayが起動中
				isPort = true;
			}
			else
			{
				// mutex獲得できたので、TaskTrayに接続できない
				isPort = false;
				// Acquiring the mutex means no tray holds it, so the handle is closed and false is
				// returned.
				mutex.Close();
			}

			return isPort;
		}

		//McTaskTrayを起動する
		bool StartTaskTray()
		{
			string execPath = null;
			string taskTrayPath = null;

			// レジストリから、サーバインストールパスを取得
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyNameServer);
				execPath = (string)key.GetValue(INSTALLName);
				key.Close();
			}
			catch
			{
				MessageBoxDlg errDlg = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("Module_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
				errDlg.ShowDialog();
				return false;
			}

			// インストールパスが正しくない可能性
			if(File.Exists( execPath + TASKTRAR_FILE_NAME ) == false)
			{
				MessageBoxDlg errDlg = new MessageBoxDlg(ERRORTITLE, MnResource.GetString("Module_Err"), "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
				errDlg.ShowDialog();
				return false;
			}

			// Follows the same install-path rule as CallICF; exceptions from Start are not caught
			// inside this method.
			taskTrayPath = execPath + TASKTRAR_FILE_NAME;

			//起動
			Process cmdExec = new Process();
			cmdExec.StartInfo.FileName = taskTrayPath;
			bool isStart = false;
			isStart = cmdExec.Start();

			return isStart;
		}

		//チェック行変更	選択行の設定
		private void TopListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			// Runs after a row's tick changes and acts on the clicked row's new state.
			System.Collections.ArrayList ChangeArrayNormal = new ArrayList();
			System.Collections.ArrayList ChangeArrayStatus = new ArrayList() ;
			TopListView.GetSelectline(out ChangeArrayNormal);
			TopListView.GetSelectlineMask(MnListView.MaskStatus6, out ChangeArrayStatus);

			// e.SelectLine is one-based; the trailing backslash limits matches to descendants.
			string chooseString = TopListMan.Path[e.SelectLine - 1].ToString() + "\\";
			

			// If the row is now ticked, every descendant is unticked and marked MaskStatus6, so
			// the parent covers it.
			bool ret = ChangeArrayNormal.Contains(e.SelectLine - 1);

			//アイコン：なし → アイコン：取込
			if(ret == true)
			{
				for(int cnv = 0; cnv < TopListMan.Path.Count; cnv ++)
				{
					string chkString = TopListMan.Path[cnv].ToString();
					if(chkString.StartsWith(chooseString) == true)
					{
						//アイコン：隠し以外
						TopListView.SetLineStatus(cnv + 1, MnListView.MaskSelect, false);
						//子ディレクトリ監視（親）を付与
						TopListView.SetLineStatus(cnv + 1, MnListView.MaskStatus6, true);
					}
				}
				return;
			}

			//アイコン：取込 → アイコン：なし
			else
			{
				// If the row is now unticked and not itself MaskStatus6, every descendant loses
				// MaskStatus6 and is ticked again. Unticking a MaskStatus6 row changes nothing
				// else.
				if(ChangeArrayStatus.Contains(e.SelectLine - 1) == false)
				{
				for(int cnv = 0; cnv < TopListMan.Path.Count; cnv ++)
				{
					string chkString = TopListMan.Path[cnv].ToString();
					if(chkString.StartsWith(chooseString) == true)
					{
						//子ディレクトリ監視を外す
						TopListView.SetLineStatus(cnv + 1, MnListView.MaskStatus6, false);
						TopListView.SetLineStatus(cnv + 1, MnListView.MaskSelect, true);
					}
				}
				return;
				}
			}
		}



		//コンテンツのインポート
		private void ImportSampleContents()
		{
			Microsoft.Win32.RegistryKey regKey = null;
			string contentPath = "" ;

			try
			{
				regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyNameServer);

				if(regKey != null)
				{
					// The sample folder is the Sample subfolder of the ContentPath value.
					contentPath = (string)regKey.GetValue(CONTENTPATHName) + @"\Sample";
					regKey.Close();
				}

				if(Directory.Exists(contentPath))
				{
					TrackCollection tracks = MLibV.AllTracks;
					Format[] includeFormats = new Format[6];
					includeFormats[0] = Format.OMA;
					includeFormats[1] = Format.MP3;
					includeFormats[2] = Format.WAV;
					includeFormats[3] = Format.WindowsMedia;
					includeFormats[4] = Format.MPEG4Audio;
					includeFormats[5] = Format.AAC;
					
					ArrayList deleteds = new ArrayList();
					ArrayList succeededs = new ArrayList();
					
					// Adds files of the six listed formats from that folder to all tracks. The
					// deleted and succeeded lists are not examined, and any exception is
					// swallowed.
					tracks.SyncAddItems(contentPath, includeFormats, false, ref deleteds, ref succeededs, false);
				}
			}
			catch{}
		}

		//タスクトレイのリモートポート取得
		private int GetTaskTrayRemotePort()
		{
			int port = -1;
			try
			{
				RegistryKey subkey = Registry.LocalMachine.OpenSubKey(RegKeyNameServer, false);
				if (subkey != null)
				{
					try
					{
						// The value must be stored as an integer; if it is missing or of another
						// type, the port stays -1.
						port = (int)subkey.GetValue("$port-task");
					}
					catch
					{
					}
					subkey.Close();
				}
			}
			catch
			{
			}
			return port;
		}

		//ダイアログの前回終了位置を記録
		public void WriteScreenPos()
		{
			try
			{
				//セーブデータ
				Rectangle dataWT = this.DesktopBounds;
				// Stored as "Left,Top,Right,Bottom", for example "100,50,700,350" for a 600x300
				// window at (100,50).
				string dataWindow = dataWT.Left.ToString() + "," +  
									dataWT.Top.ToString()  + "," +  
									dataWT.Right.ToString() + "," +  
									dataWT.Bottom.ToString();

				//書きこみ
				RegistryKey wrtKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sony Corporation\Mcrew Music Server\WinPos");
				wrtKey.SetValue("Autolink", dataWindow);
				wrtKey.Close();
			}
			catch
			{
			}
		}

		
		//ダイアログの前回終了位置を読みこみ
		public void ReadScreenPos()
		{
			string str;
			RegistryKey key;
			int[] work;
			int readCount;
			//データ読みこみ
			try
			{
				// An absent value yields "0,0,0,0", which fails validation because 0+600 is not 0,
				// so the window goes to (50,50).
				key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sony Corporation\Mcrew Music Server\WinPos");
				str = (string) key.GetValue("Autolink", "0,0,0,0");
				key.Close();

				//カンマで分離
				work = new int[4];
				readCount = 0;
				// Takes three comma-delimited fields; j>0 skips an empty leading field, which
				// leaves 0 and is not counted. "100,50,700,350" gives 100, 50 and 700 and leaves
				// "350".
				for (int i = 0; i < 3; i ++)
				{
					work[i] = 0;
					int j = str.IndexOf(',');
					if (j > 0)
					{
						string s = str.Remove(j);
						work[i] = int.Parse(s);
						str = str.Remove(0 , j + 1);
						readCount ++;
					}
				}
				bool isValid = true;
				if (readCount != 3)
				{
					isValid = false;
				}
				// The remainder becomes Bottom only if all three earlier fields were read.
				if (str != "")
				{
					if (isValid)
					{
						work[3] = int.Parse(str);
					}
				}
				//エラーチェック

				//画面情報
				Rectangle screenRect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
				int sw = screenRect.Width;			//画面幅
				int sh = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;		//画面高さ

				// The rectangle must match the fixed 600x300 size and fit the primary working
				// area, with 5 px slack on the right. "100,50,700,350" on a 1920x1040 area passes
				// every check.
				if (work[0] < 0 || work[0] + SCREEN_WIDTH > (sw + SCREEN_WIDTH_MARGIN) || work[0] + SCREEN_WIDTH != work[2])
				{
					isValid = false;
				}
				if (work[1] < 0 || work[1] + SCREEN_HEIGHT > sh || work[1] + SCREEN_HEIGHT != work[3])
				{
					isValid = false;
				}
				if (work[2] < SCREEN_WIDTH || work[2] > (sw + SCREEN_WIDTH_MARGIN))
				{
					isValid = false;
				}
				if (work[3] < SCREEN_HEIGHT || work[3] > sh)
				{
					isValid = false;
				}
				if (!isValid)
				{
					// Any failed check falls back to (50,50).
					work[0] = 50;
					work[1] = 50;
					work[2] = work[0] + SCREEN_WIDTH;
					work[3] = work[1] + SCREEN_HEIGHT;
				}

                //座標
                //出力先変数
                int cr_x = work[0];
                int cr_y = work[1];
                int cr_width = SCREEN_WIDTH;
                int cr_height = SCREEN_HEIGHT;

                Rectangle dataRect = new Rectangle(cr_x, cr_y, cr_width, cr_height);

                // The size is always the fixed 600x300; only left and top come from the saved
                // data.
                DesktopBounds = dataRect;
			}
			catch
			{
				// A parse or registry exception lands here and uses the same (50,50) default.
				work = new int[4];
				work[0] = 50;
				work[1] = 50;
				work[2] = work[0] + SCREEN_WIDTH;
				work[3] = work[1] + SCREEN_HEIGHT;

                //座標
                //出力先変数
                int cr_x = work[0];
                int cr_y = work[1];
                int cr_width = SCREEN_WIDTH;
                int cr_height = SCREEN_HEIGHT;

                Rectangle dataRect = new Rectangle(cr_x, cr_y, cr_width, cr_height);

                DesktopBounds = dataRect;
			}
		}
	}
}
