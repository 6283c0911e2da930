/*
 * Runs a borderless dialog that guides a wireless-device search through three steps stored in
 * Step: Search shows instructions and a Next button, StartUP opens the ServerManager and counts
 * down from MAX_SERACH_TIME with a one-second timer, and Error shows failure text and a Retry
 * button. Every button click arrives through the parts manager built from the WLANSearch.xml
 * layout. Each click changes Step and the ServerManager state, then invalidates the form. The
 * Paint handler then resizes the window for the current step, draws that step's text and sets
 * which buttons are visible. When the ServerManager reports a device URL, the dialog ends with
 * Cancel and opens that URL if it is http or https. The window position is kept in a registry
 * value as "left,top,right,bottom", and TRACE is defined so the Trace.WriteLine call on layout
 * failure is compiled in.
 */
#define TRACE
#region 名前空間のインポート
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.Win32;

// // // アプリケーション共通 // // //
using NordaLio.MusicServer.Appli.McWLANSearch.Common;					// 共通ファイル
using NordaLio.MusicServer.Appli.McWLANSearch.Screen;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl;				// 独自コントロール

// // // 共通リソース // // //
using NordaLio.MusicServer.Appli.McWLANSearch.Resource;

// // // サービス // // //
using NordaLio.MusicServer.Service;
using NordaLio.MusicServer.Service.MimeLia;

// // // ライブラリ // // //
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;			// ライブラリ

#endregion
namespace NordaLio.MusicServer.Appli.McWLANSearch.Dialog
{
	/// <summary>
	///    WLANSearchDlg の概要の説明です。
	/// </summary>
	public class WLANSearchDlg : NordaLio.MusicServer.Appli.McWLANSearch.Screen.DialogScreen2
	{
		#region 定数定義エリア
		/// <summary>
		/// Seconds for the StartUP countdown. Next copies this into timerCount, so the first
		/// StartUP paint shows "3:00".
		/// </summary>
		private const int			MAX_SERACH_TIME		= 180;			// ＣＤ情報検索タイムアウトＭＡＸ(秒)
		#endregion
		#region private属性

		private System.ComponentModel.Container components = null;	// 必須警告変数
		private System.Windows.Forms.ToolTip ScreenTool;				// ツールチップ

		/// <summary>
		/// Built from the WLANSearch.xml layout in the constructor. Every MnButton field below is
		/// fetched from it by name, so those lookups depend on the layout loading.
		/// </summary>
		private MnPartsManager					 PartsMan;				// パーツ管理クラス
		private NordaLio.MusicServer.Appli.McWLANSearch.MnControl.MnButton						CloseBtn;				// ×
		private NordaLio.MusicServer.Appli.McWLANSearch.MnControl.MnButton						RetryBtn;				// Ｒｅｔｒｙ
		private NordaLio.MusicServer.Appli.McWLANSearch.MnControl.MnButton						RetryBtnLong;			// Ｒｅｔｒｙ（Ｌｏｎｇ）
		private NordaLio.MusicServer.Appli.McWLANSearch.MnControl.MnButton						CancelBtn;				// Ｃａｎｃｅｌ
		private NordaLio.MusicServer.Appli.McWLANSearch.MnControl.MnButton						NextBtn;				// Ｎｅｘｔ

		/// <summary>
		/// Holds a StepID cast to int. Button clicks and the timer write it, and Paint reads it to
		/// pick the window size, text and button visibility.
		/// </summary>
		private int							Step;					// ステップ

		private enum StepID			// ステップ
		{
			Search = 0,	// 検索
			StartUP,	// 起動
			Error,		// エラー発生

		};

		// メッセージリソースの取得
		static string MESSAGETITLE  = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Message");		// メッセージタイトル
		static string ERRORTITLE	= NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("CDRip_ErrTitle");// エラータイトル
		static string OKBTN			= NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Dlg_OK");			// ＯＫ
		static string CANCELBTN		= NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Dlg_Cancel");		// キャンセル

		// 静的データ
		static Image TreeFrameImage;		// シャドウ付イメージ
		/// <summary>
		/// Width of the clipped frame image. Paint derives the frame's edge value as (width - 2) /
		/// 3, which is 8 for a 26-pixel-wide clip.
		/// </summary>
		static int   TreeFrameImageW;		// シャドウ付イメージ横幅

		MnFrameShadow TreeFrame;		// 枠

		/// <summary>
		/// A Windows Forms timer, so Tick runs on the UI thread and can change Step and call
		/// Invalidate directly.
		/// </summary>
		System.Windows.Forms.Timer SreachRemainTime;	// 残り時間表示更新用タイマー
		/// <summary>
		/// Seconds left in the StartUP countdown. It is set to MAX_SERACH_TIME on Next and
		/// decremented once per tick.
		/// </summary>
		int	timerCount;									// 計測時間

		/// <summary>
		/// Created in the constructor and set to null in Closing. Open starts the search and Close
		/// stops it.
		/// </summary>
		ServerManager ServerMan;						// サーバマネージャ

		// 位置・サイズ保存用レジストリ用文字列
		static string RegKeyWinPos = @"SOFTWARE\Sony Corporation\Mcrew Music Server\WinPos";	// 位置・サイズ保存用レジストリ用文字列
		/// <summary>
		/// Name of the registry value under RegKeyWinPos that holds the saved window rectangle.
		/// </summary>
		static string WLANKey	= "WLAN";

		#endregion
		/// <summary>
		///コンストラクタ
		/// </summary>
		public WLANSearchDlg()
			: base(400, 360)
		{

			// ダイアログサイズ(固定)
			this.Size = new Size(400, 360);				// ダイアログサイズ

			// フォント設定
			FontFamily FF = new FontFamily("Arial");
			// The font size is given in pixels, so text height does not follow the display's DPI
			// setting.
			this.Font = new Font(FF, 14.0F, FontStyle.Regular, GraphicsUnit.Pixel);

			// Windows フォーム デザイナ サポートに必要です。
			InitializeComponent();

			// ちらつき防止DoubleBuffer
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle( ControlStyles.UserPaint, true);
			// UserPaint with AllPaintingInWmPaint and DoubleBuffer makes Paint draw into an
			// off-screen buffer, which avoids flicker on Invalidate.
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// パーツ管理クラスの作成
			Stream txmlFile = null;
			// If GetXml or the MnPartsManager constructor throws, only a trace line is written and
			// PartsMan stays null.
			try
			{
				txmlFile = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetXml("WLANSearch.xml");
				this.PartsMan = new MnPartsManager(this, txmlFile, "WLANSearch");
				txmlFile.Close();
			}
			catch{
                Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// 描画
			Step = (int)StepID.Search;		// ステップを検索へ
			this.Paint += new PaintEventHandler(WLANSearchDlg_Paint);

			// クローズ
			CloseBtn = (MnButton)PartsMan.GetPartsObj	("close");								// クローズボタンの取得
			CloseBtn.BackColor		= ColDef.DLG_BARCOLOR_LGRAY;								// フォーカスを持っている時の色に設定

			// One handler serves all layout buttons; it tells them apart by the button's Name from
			// the XML.
			PartsMan.MnButtonClick	+= new System.EventHandler(PartsMan_MnButtonClick);		// ボタンが押された

			// 再実行
			RetryBtn		= (MnButton)PartsMan.GetPartsObj		("Retry");				// Retryボタンなし：再実行ボタンの取得
			RetryBtn.ButtonName			= NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Dlg_Retry");	// ボタン名

			// Both retry variants are loaded. Paint shows RetryLong instead of Retry when the
			// "Dlg_Retry_Long" resource string is non-empty.
			RetryBtnLong	= (MnButton)PartsMan.GetPartsObj		("RetryLong");			// RetryLongボタンあり：再実行ボタンの取得
			RetryBtnLong.ButtonName		= NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Dlg_Retry");	// ボタン名

			// ｷｬﾝｾﾙ
			CancelBtn		= (MnButton)PartsMan.GetPartsObj		("Cancel");				// キャンセルボタンの取得
			CancelBtn.ButtonName		= NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Dlg_Cancel");	// ボタン名
            
            // 次へ
			NextBtn			= (MnButton)PartsMan.GetPartsObj		("Next");				// Nextボタンの取得
			NextBtn.ButtonName			= NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Dlg_Next");	// ボタン名

			// 背景
            Image BaseImage = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetPicture("dialog_bar_e.png");
			// Cuts two 347x22 strips from dialog_bar_e.png, at y 192 and y 216, into TileimgA and
			// Tileimg.
			TileimgA		= MnPaintLib.CreateClipImage(BaseImage, 0, 192, 347, 22);
			Tileimg			= MnPaintLib.CreateClipImage(BaseImage, 0, 216, 347, 22);

			// ハンドラ設定
			this.Activated	+= new EventHandler(WLANSearchDlg_Activated);			// アクティベート
			this.Deactivate += new EventHandler(WLANSearchDlg_Deactivate);			// ディアクティベート
			this.Resize		+= new EventHandler(WLANSearchDlg_Resize);				// リサイズ

			// Retry, RetryLong and Next share tab index 0 because Paint shows them in different
			// steps; Cancel gets 1 and Close gets 2.
			int tabIndexNo = 0;

			// 再試行
			this.RetryBtn.TabIndex = tabIndexNo;
			this.RetryBtnLong.TabIndex = tabIndexNo;
			this.NextBtn.TabIndex = tabIndexNo;
			tabIndexNo ++;
			// ｷｬﾝｾﾙ
			this.CancelBtn.TabIndex = tabIndexNo;
			tabIndexNo ++;
			// ｸﾛｰｽﾞ
			this.CloseBtn.TabIndex = tabIndexNo;

			// ツールチップ
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(this.RetryBtn,NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Tool_RetryBtn"));
			ScreenTool.SetToolTip(this.RetryBtnLong,NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Tool_RetryBtn"));
			ScreenTool.SetToolTip(this.CancelBtn,NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Tool_CancelBtn"));
			ScreenTool.SetToolTip(this.NextBtn,NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Tool_NextBtn"));
			ScreenTool.SetToolTip(this.CloseBtn,NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Tool_DialogCloseBtn"));	// ×ボタン

			// 静的データ
			StaticDataMake();

			// Initial visibility matches the Search step that Step was set to above.
			RetryBtn.Visible	= false;		// Ｒｅｔｒｙ
			RetryBtnLong.Visible= false;		// Ｒｅｔｒｙ（Ｌｏｎｇ）
			CancelBtn.Visible	= true;			// ｷｬﾝｾﾙ
			CloseBtn.Visible	= true;			// クローズ

			NextBtn.Visible		= true;			// Ｎｅｘｔ

			// 残り時間表示更新用タイマー
			SreachRemainTime			= new System.Windows.Forms.Timer();
			// One tick per second, so each tick removes one second from timerCount.
			SreachRemainTime.Interval	= 1000;		// 1秒ごと
			SreachRemainTime.Tick		+= new EventHandler(SreachRemainTime_Tick);

			// サーバイベント
			ServerMan					= new ServerManager();
			// Device URLs reported by the server manager end the dialog through
			// ServerMan_WLAN_URLGet.
			ServerMan.WLAN_URLGet		+= new ServerManager.WLAN_URLUP(ServerMan_WLAN_URLGet);

			// Stops the timer and releases the server manager whatever way the dialog closes.
			Closing						+= new CancelEventHandler(WLANSearchDlg_Closing);

			// 画面位置の読み込み
			ScreenSizeRead();
		}

		/// <summary>
		/// 画面情報書き込み
		/// </summary>
		private void ScreenSizeWrite()
		{
			// Opens the key for writing without creating it, so nothing is saved if the key is
			// missing. For example, Location (100,50) with size 400x230 is stored as
			// "100,50,500,280". This runs on every button click and in Dispose.
			RegistryKey SoftKey = Registry.LocalMachine.OpenSubKey(RegKeyWinPos, true);

			if (SoftKey != null)
			{
				SoftKey.SetValue(WLANKey,Location.X.ToString()+","+Location.Y.ToString()+","+
												(Location.X+Width).ToString()+","+(Location.Y+Height).ToString());
				SoftKey.Close();
			}
		}

		/// <summary>
		/// 画面情報読み込み
		/// </summary>
		private void ScreenSizeRead()
		{
			// A missing key or value leaves Location as it is. Only X and Y are restored; the size
			// stays as Paint sets it.
			RegistryKey SoftKey = Registry.LocalMachine.OpenSubKey(RegKeyWinPos);
			if (SoftKey != null)
			{
				string		regStr;
				regStr = "";

				// 文字列の取得
				regStr = (string)SoftKey.GetValue(WLANKey);

				// 値を数値に変換して扱います。
				Rectangle BakPos = reg_string_rectangle(regStr);
				// reg_string_rectangle returns -1 fields on failure, so any failed parse keeps the
				// current position.
				if (BakPos.X >= 0 && BakPos.Y >= 0 && BakPos.Width > 0 && BakPos.Height > 0)
				{
					// 読み込み成功
					Location = new Point(BakPos.X,BakPos.Y);		// データ読み込み
				}

				SoftKey.Close();
			}
		}

		/// <summary>
		/// 登録されている座標情報を分解
		/// </summary>
		/// <param name="stringPos"></param>
		/// <returns></returns>
		private Rectangle reg_string_rectangle(string stringPos)
		{
			// This all -1 rectangle is returned for a null string, a non-numeric part or a missing
			// comma. A missing comma makes IndexOf return -1, Remove then throws, and the catch
			// returns this value.
			Rectangle Pos = new Rectangle(-1,-1,-1,-1);

			try
			{
				if (stringPos != null)
				{
					string leftS,topS,rightS,bottomS;
					leftS = "";
					topS = "";
					rightS = "";
					bottomS = "";

					// Each pair of lines cuts off the text before the first comma and then drops
					// that part plus the comma. For example, "100,50,500,280" gives "100" and
					// leaves "50,500,280".
					leftS = stringPos.Remove(stringPos.IndexOf(","),stringPos.Length - stringPos.IndexOf(","));
					stringPos = stringPos.Remove(0,leftS.Length+1);
					topS = stringPos.Remove(stringPos.IndexOf(","),stringPos.Length - stringPos.IndexOf(","));
					stringPos = stringPos.Remove(0,topS.Length+1);
					rightS = stringPos.Remove(stringPos.IndexOf(","),stringPos.Length - stringPos.IndexOf(","));
					stringPos = stringPos.Remove(0,rightS.Length+1);
					bottomS = stringPos;

					Pos.X = int.Parse(leftS);
					Pos.Y = int.Parse(topS);
					// The stored right and bottom edges become width and height. For example, 500
					// - 100 gives 400.
					Pos.Width = int.Parse(rightS) - Pos.X;
					Pos.Height = int.Parse(bottomS) - Pos.Y;

					// 画面に収まるよう調節

					// X左端
					if (Pos.X  < 0)
					{
						Pos.X = 0;
					}
					// Y左端
					if (Pos.Y  < 0)
					{
						Pos.Y = 0;
					}

					// 基準とする矩形（ワークエリア）を取得します。
					Rectangle clientRectangle = SystemInformation.WorkingArea;

					// X右端
					if (Pos.X < clientRectangle.Width)
					{
						// フォームの右端が画面からはみ出したら修正
						if (Pos.X+Pos.Width > clientRectangle.Width)
						{
							// This pulls the window back inside the work area. For example, with a
							// work area 1280 wide, X 1000 and width 400, the right edge would be
							// 1400, so X becomes 880.
							Pos.X = clientRectangle.Width - Pos.Width;
						}
					}
					else
					{
						// A left edge beyond the work area invalidates the rectangle, so
						// ScreenSizeRead skips restoring the position.
						Pos.X = -1;
						Pos.Width = -1;
					}

					// Y右端
					if (Pos.Y < clientRectangle.Height)
					{
						// フォームの右端が画面からはみ出したら修正
						if (Pos.Y+Pos.Height > clientRectangle.Height)
						{
							Pos.Y = clientRectangle.Height - Pos.Height;
						}
					}
					else
					{
						Pos.Y = -1;
						Pos.Height = -1;
					}
				}
			}
			catch
			{
				// エラーの場合は初期値を返す
			}

			return(Pos);
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
		    // The position is saved before disposal on both the disposing and finalizer paths.
		    ScreenSizeWrite();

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
			this.AutoScaleBaseSize 		= new System.Drawing.Size(5, 12);
			this.FormBorderStyle		= System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox 			= false;
			this.MinimizeBox 			= false;

			// リソースによりTitle設定
			this.Name = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_Title");
			this.Text = Name;
		}
		#endregion

		// 静的データ作成
		protected override void StaticDataMake()
		{
			// 基底処理呼び出し
			base.StaticDataMake();

			// 画像
            Image img = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetPicture("tripartition.png");

			// 描画範囲分の枠・キャプション画像作成
			TreeFrameImage		= MnPaintLib.CreateClipImage(
									img,64,64,26,26);
			// TreeFrameImage is static and is rebuilt on every resize through StaticDataMake.
			TreeFrameImageW		= TreeFrameImage.Width;

		}

		/// <summary>
		/// リサイズイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WLANSearchDlg_Resize(object sender, EventArgs e)
		{
			// 静的データ作成
			StaticDataMake();

			// ボタン配置
			CloseBtn.Location		= new Point(this.Width - (CloseBtn.Width + 2),3);
			// Buttons are anchored to the bottom-right corner. Cancel sits 11 px from the right
			// edge, and Retry, RetryLong and Next sit left of it with a 6 px gap (17 - 11). All of
			// them are 10 px above the bottom.
			RetryBtn.Location		= new Point(this.Width - (CancelBtn.Width + RetryBtn.Width	+ 17),	this.Height - (RetryBtn.Height		+ 10));
			RetryBtnLong.Location	= new Point(this.Width - (CancelBtn.Width + RetryBtnLong.Width	+ 17),	this.Height - (RetryBtnLong.Height	+ 10));
			CancelBtn.Location		= new Point(this.Width - (CancelBtn.Width + 11),						this.Height - (CancelBtn.Height		+ 10));
			NextBtn.Location		= new Point(this.Width - (CancelBtn.Width + NextBtn.Width + 17),		this.Height - (NextBtn.Height		+ 10));

			// 再描画
			this.Invalidate();

			// 画面位置の読み込み
			ScreenSizeRead();
		}

		/// <summary>
		/// 戻るボタン　アクティベート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WLANSearchDlg_Activated(object sender, EventArgs e)
		{
			// A focused dialog shows the close button in light gray; Deactivate switches it to the
			// darker variant.
			this.CloseBtn.BackColor	= NordaLio.MusicServer.Appli.McWLANSearch.Common.ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}
		/// <summary>
		/// 戻るボタン　ディアクティベート
		/// </summary>
		private void WLANSearchDlg_Deactivate(object sender, EventArgs e)
		{
			this.CloseBtn.BackColor	= NordaLio.MusicServer.Appli.McWLANSearch.Common.ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		/// <summary>
		/// ボタンが押された
		/// </summary>
		private void PartsMan_MnButtonClick(object sender, EventArgs e)
		{
			// 画面位置を保存
			ScreenSizeWrite();

			// The case labels must match the part names in WLANSearch.xml.
			switch (((NordaLio.MusicServer.Appli.McWLANSearch.MnControl.MnButton)sender).Name)
			{
			  case "Next":
				  // Next moves to StartUP, restarts the countdown from MAX_SERACH_TIME and opens
				  // the server manager.
				  Step = (int)StepID.StartUP;

				  if (SreachRemainTime == null)
				  {
					  break;
				  }
				  if (SreachRemainTime.Enabled == true)
				  {
					  SreachRemainTime.Stop();
				  }

				  timerCount = MAX_SERACH_TIME;		// タイムアウトカウント初期化
				  SreachRemainTime.Start();				// 残り時間表示更新用タイマー開始

				  // If Open fails, the dialog goes straight to Error and stops the countdown
				  // before any tick.
				  if (ServerMan.Open() == false)
				  {
					  Step = (int)StepID.Error;
					  SreachRemainTime.Stop();
				  }
				  break;

              // 再実行ボタンを押された
              case "Retry":
              case "RetryLong":
				  // The timer is not stopped here because every path into Error has already
				  // stopped it: the failed Open above, Cancel, and the last tick.
				  Step = (int)StepID.Search;
				  ServerMan.Close();
				  break;

              case "Cancel":
				  // ｷｬﾝｾﾙが押された
				  ServerMan.Close();
				  SreachRemainTime.Stop();
				  // In Search or Error, Cancel closes the dialog. In StartUP it only aborts the
				  // search and shows Error, so the user can retry.
				  if (Step == (int)StepID.Search || Step == (int)StepID.Error)
				  {
					  // 検索かエラー
					  DialogResult = DialogResult.Cancel;		// ★ここの判定にて判断しています
				  }
				  Step = (int)StepID.Error;
				  break;

              case "close":
				  // ｸﾛｰｽﾞが押された
				  ServerMan.Close();
				  DialogResult = DialogResult.Cancel;		// ★ここの判定にて判断しています
				  break;

			}
			// 再描画
			this.Invalidate();

		}
		/// <summary>
		/// 描画
		/// </summary>
		private void WLANSearchDlg_Paint(object sender, PaintEventArgs e)
		{
			// ダイアログサイズ
			switch (Step)
			{
			  case (int)StepID.Search:
				  // Because Paint sets Size, a step change can raise Resize, which lays out the
				  // buttons again and re-reads the saved position.
				  this.Size	= new Size(400, 230);		// ダイアログサイズ
				  break;

			  case (int)StepID.StartUP:
				  this.Size	= new Size(400, 230);		// ダイアログサイズ
				  break;

			  case (int)StepID.Error:
				  this.Size	= new Size(400, 320);		// ダイアログサイズ
				  break;

			  default:
				  this.Size	= new Size(400, 360);		// ダイアログサイズ
				  break;

			}

			// 枠の作成
			Rectangle PosRect	= new Rectangle(11,32,this.Width-22,this.Height-78);
			Rectangle PosSizeS	= new Rectangle(PosRect.X,PosRect.Y,PosRect.Width,PosRect.Height+1);

			// A new MnFrameShadow is built on every paint from the current size.
			TreeFrame	= new MnFrameShadow(TreeFrameImage, (TreeFrameImageW - 2) / 3, PosSizeS);// シャドウ設定 SpaceでのPWwLSIZEをなくす
			// シャドウ付枠を描画
			TreeFrame.ShadowFillPaint(e.Graphics);

			// ブラシ作成
			SolidBrush	TextBush	= new SolidBrush(ColDef.PANEL_STRING_BLACK);

            String message;

			switch (Step)
			{
			  case (int)StepID.Search:
				  {
					  String message1;
					  message = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String1");
					  message1 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String1-2");
					  e.Graphics.DrawString(message,	this.Font, TextBush, new Point(20, 48));
					  e.Graphics.DrawString(message1,	this.Font, TextBush, new Point(20, 72));
					  String message2 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String4");
					  String message3 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String4-2");
					  e.Graphics.DrawString(message2,	this.Font, TextBush, new Point(20, 96));
					  e.Graphics.DrawString(message3,	this.Font, TextBush, new Point(20, 120));

					  RetryBtn.Visible		= false;			// Ｒｅｔｒｙ
					  RetryBtnLong.Visible	= false;			// Ｒｅｔｒｙ（Ｌｏｎｇ）
					  NextBtn.Visible		= true;				// Ｎｅｘｔ
				  }
				  break;

			  case (int)StepID.StartUP:
				  {
					  message = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String5");
					  // The remaining time is shown as m:ss. For example, timerCount 75 becomes
					  // 75000 ms and then "1:15".
					  String message1 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String6") + msec2time((long)(timerCount*1000));
					  e.Graphics.DrawString(message,	this.Font, TextBush, new Point(82, 88));
					  e.Graphics.DrawString(message1,	this.Font, TextBush, new Point(82, 112));

					  NextBtn.Visible	= false;				// Ｎｅｘｔ
				  }
				  break;

			  case (int)StepID.Error:
				  {
					  // 通信完了・エラー
					  message = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String7");
					  String message1 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String8");
					  String message3 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String8-1");
					  String message4 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String8-2");
					  String message5 = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("WLANSearchDlg_String8-3");
					  e.Graphics.DrawString(message,	this.Font, TextBush, new Point(20, 48));
					  e.Graphics.DrawString(message1,	this.Font, TextBush, new Point(20, 96));
					  e.Graphics.DrawString(message3,	this.Font, TextBush, new Point(20, 120));
					  e.Graphics.DrawString(message4,	this.Font, TextBush, new Point(20, 144));
					  e.Graphics.DrawString(message5,	this.Font, TextBush, new Point(20, 168));

					  // 再試行ボタン表示・非表示
					  if( NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetString("Dlg_Retry_Long").Length == 0)
					  {
						  RetryBtn.Visible		= true;			// Ｒｅｔｒｙ
					  }
					  else
					  {
						  RetryBtnLong.Visible	= true;			// Ｒｅｔｒｙ（Ｌｏｎｇ）
					  }
					  NextBtn.Visible		= false;			// Ｎｅｘｔ
				  }
				  break;

			}
		}

		/// <summary>
		/// 検索が残り時間更新タイマー
		/// </summary>
		private void SreachRemainTime_Tick(object sender, EventArgs e)
		{
			// The timer is stopped and restarted on each tick. After MAX_SERACH_TIME ticks,
			// timerCount reaches 0 and the dialog moves to Error with the search stopped.
			SreachRemainTime.Stop();
			timerCount--;
            if (timerCount > 0)
            {
                SreachRemainTime.Start();
            }
            else
            {
                Step = (int)StepID.Error;
                ServerMan.Close();		// 情報取得停止
            }

			// 再描画
			this.Invalidate();
		}

		/// <summary>
		/// Parameterless delegate used to hand work to BeginInvoke.
		/// </summary>
		private delegate void InvokeHandler();

		/// <summary>
		/// Whole minutes are not padded and seconds always take two digits. For example, 180000
		/// gives "3:00" and 65000 gives "1:05".
		/// </summary>
		public string msec2time(long msec)
		{
			string Str = null;

			long sec			= 0L;
			long min			= 0L;

			// 秒取得
			sec = msec/1000;
			// 分
			min = sec/60;
			sec -= min * 60;

			Str = min.ToString().PadLeft(1 , '0') + ":" + sec.ToString().PadLeft(2 , '0');

			return Str;
		}

		// URL取得（処理は上位に任せます。）
		private void UDPConnect_WLAN_URLGet(string Location)
		{
			OpenDevicePage(Location);
			DialogResult = DialogResult.Cancel;		// ★ここの判定にて判断しています
			this.Invalidate();
		}

		// 機器のWebページを開く（http/https のみ）
		private static void OpenDevicePage(string location)
		{
			Uri uri;
			// Only absolute http and https URLs are opened; any other string is ignored without an
			// error.
			if (Uri.TryCreate(location, UriKind.Absolute, out uri) &&
				(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				Process.Start(uri.AbsoluteUri);
			}
		}

		private void WLANSearchDlg_Closing(object sender, CancelEventArgs e)
		{
			SreachRemainTime.Stop();
			ServerMan.Close();
			// After closing, ServerMan is null, so the handlers that call ServerMan must not run
			// after this point.
			ServerMan = null;
		}

		private void ServerMan_WLAN_URLGet(string Location)
		{
			// The result is queued before the page opens, so the dialog ends even if the page does
			// not open. It is set on the UI thread: Mono raises Closing inside the setter, and
			// Closing joins this parse thread.
			BeginInvoke(new InvokeHandler(delegate { DialogResult = DialogResult.Cancel; }));		// ★ここの判定にて判断しています
			this.Invalidate();

			OpenDevicePage(Location);
		}
	}
}
