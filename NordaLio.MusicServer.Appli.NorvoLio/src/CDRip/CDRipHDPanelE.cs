/*
 * Shows the progress of ripping a CD into the music library on a sliding panel. The static
 * constructor loads skin clips and captions once. The instance constructor builds two progress
 * bars and a disc-name control, and TopPanel_Paint draws every other label and value itself.
 * Status, disc-creation and device events from CDRipVirtual are moved onto the UI thread and
 * update shared counters (RegistAllTrack, RegistComplete, RegistTotal, CurDisc, CurTrackObj) that
 * the paint handler reads. A rip goes Begin, then Progress and TargetCreated for each track, then
 * Finished, and RipEnd resets the counters to -1. Showing the panel creates the database disc and
 * recomputes sizes, and hiding it cancels a running rip.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

using NordaLio.MusicServer.Library.McVirtualMan;

using System.IO;
using System.Management;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
    public class CDRipHDPanelE : SlidePanelTrans
    {
        /// <summary>
        /// The A images are drawn while the panel is active and the D images while it is not; the
        /// widths are cached so the text can be centred on each paint.
        /// </summary>
        private static Image TitleStringImageA;	//タイトル文字画像
		private static int TitleStringImageAW;	//タイトル文字画像幅
		private static Image TitleStringImageD;	//タイトル文字画像
		private static int TitleStringImageDW;	//タイトル文字画像幅
		private static Image Arrow;
        
        private static Image DiscIcon;
       
		//スキン
		private static Image TitleBarImage;		//タイトルバー
		private static Image TitleBarImageA;		//タイトルバー
		private static Image Line1Image;		//区切り線1
		private static Image AtitleAreaImage;
		private static Image AtitleNameImage;

		private static int TitleBarImageH;		//タイトルバー高さ		
		private static int Line1ImageH;			//区切り線1高さ		
		private static int AtitleAreaImageH;
		private static int AtitleNameImageH;

		//static描画
		private MnImageLine TitleBar;
		private MnImageLine TitleBarA;
		private MnImageLine Line1;
		private MnImageLine Line2;
		private MnImageLine AtitleArea;
		private MnImageLine AtitleName;

		//str
		private static string MESSAGETITLE;		//メッセージタイトル
		private static string ERRORTITLE;		//エラータイトル
		private static string WARNINGTITLE;		//警告メッセージタイトル
		private static string INFOTITLE;		//情報タイトル
		private static string OKBTN;			//OKボタン
		private static string CANCELBTN;		//キャンセルボタン

        /// <summary>
        /// Holds whole gigabytes; LibTotalM then holds only the first decimal digit, but when
        /// LibTotalG is 0 it holds whole megabytes instead (see CulcTotalData).
        /// </summary>
        private ulong LibTotalG;				//ライブラリー容量合計G
        private ulong LibTotalM;				//ライブラリー容量合計M
        /// <summary>
        /// Gremain holds whole gigabytes of free space and Mremain its first decimal digit.
        /// </summary>
        private ulong Gremain;					//HDD残容量満杯で０
        private ulong Mremain;					//HDD残容量満杯で０

        /// <summary>
        /// Holds seconds, which the paint handler splits into min:sec; a value of 0 or less shows
        /// only the MB unit, and RipEnd and ejection set it to -1.
        /// </summary>
        private int RegistTotal;				//登録中の所要時間
		private int RegistTotalByte;			//登録中のファイル合計サイズ
        /// <summary>
        /// After RipEnd these are -1, and the paint handler shows "--" placeholders while
        /// RegistAllTrack is not positive.
        /// </summary>
        private int RegistAllTrack;				//登録する総トラック
        private int RegistComplete;				//登録完了したトラック数
        
		/// <summary>
		/// One-based for display; RipStart stores the zero-based track number plus one.
		/// </summary>
		private int CurrentTrack;				//現在の登録トラック
		private int CurDiscID;					//登録したDISC ID
		private ObjectItem CurDisc;				//現在の登録DISC
		private ObjectItem CurTrackObj;			//現在の登録トラック

		//Progress
		private MnProgress RegistTotalPrg;			//登録合計
		private MnProgress CurrentPrg;				//現在の登録曲

		//引用
		private CDRipVirtual CDRipV;			//仮想

		//Font
		private Font SmallFont;					//小さなフォント
		private MnDrawString CurDiscName;		//狭い部分に表示したい文

		/// <summary>
		/// Backing field for ActiveF, which picks the active or inactive title bar at paint time.
		/// </summary>
		private bool activeF;

		/// <summary>
		/// スキン画像・文字列の読み込み
		/// </summary>
		static CDRipHDPanelE()
		{
			Image titleImage = MnResource.GetPicture("title_bar_e_png");
			Image partsImage = MnResource.GetPicture("tripartition_png");
			Image iconImage = MnResource.GetPicture("icon_png");

			//タイトル文字
			TitleStringImageA = MnPaintLib.CreateClipImage(titleImage, 27, 120, 240, 22);
			TitleStringImageAW = TitleStringImageA.Width;
			TitleStringImageD = MnPaintLib.CreateClipImage(titleImage, 27, 96, 240, 22);
			TitleStringImageDW = TitleStringImageD.Width;

			//タイトルバー
			TitleBarImage = MnPaintLib.CreateClipImage(titleImage, 0, 96, 26, 22);
			TitleBarImageA = MnPaintLib.CreateClipImage(titleImage, 0, 120, 26, 22);
			TitleBarImageH = TitleBarImage.Height;

			//区切り線1
			Line1Image = MnPaintLib.CreateClipImage(partsImage, 112, 0, 26, 8);
			Line1ImageH = Line1Image.Height;

			Arrow = MnPaintLib.CreateClipImage(iconImage, 216, 72, 12, 11);

			AtitleAreaImage = MnPaintLib.CreateClipImage(partsImage, 0, 0, 26, 23);
			AtitleAreaImageH = AtitleAreaImage.Height;
			AtitleNameImage = MnPaintLib.CreateClipImage(partsImage, 32, 32, 26, 23);
			AtitleNameImageH = AtitleNameImage.Height;

			DiscIcon = MnPaintLib.CreateClipImage(iconImage, 0, 136, 16, 16);

			//文字列
			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			WARNINGTITLE = MnResource.GetString("Warning_title");
			INFOTITLE = MnResource.GetString("Information_title");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");
		}

		public CDRipHDPanelE(CDRipVirtual ripVirtual, Form parent)
            :base(parent)
        {			
			//上パネルのみ幅ドラッグ可能
			TopPanelOnly = true;
			
			//冗長
			TopCanResize = false;
			// Uses a pixel-sized font so the text keeps the fixed row spacing (30, 50, 81, 123,
			// 159) at any DPI.
			FontFamily font = new FontFamily("Arial");
			SmallFont = new Font(font, 12, FontStyle.Regular, GraphicsUnit.Pixel);
			
			//staticDataの作成。
			StaticDataMake();
			
			//****コントロール配置****
			Image partsImage = MnResource.GetPicture("tripartition_png");

			//登録合計
			RegistTotalPrg = new MnProgress();
			RegistTotalPrg.BackImage_Left = MnPaintLib.CreateClipImage(partsImage, 112, 40, 8, 16);
			RegistTotalPrg.BackImage_Center = MnPaintLib.CreateClipImage(partsImage, 121, 40, 8, 16);
			RegistTotalPrg.BackImage_Right = MnPaintLib.CreateClipImage(partsImage, 130, 40, 8, 16);
			RegistTotalPrg.Image_Left = MnPaintLib.CreateClipImage(partsImage, 112, 57, 8, 14);
			RegistTotalPrg.Image_Center = MnPaintLib.CreateClipImage(partsImage, 121, 57, 8, 14);
			RegistTotalPrg.Image_Right = MnPaintLib.CreateClipImage(partsImage, 130, 57, 8, 14);
	
			// Height comes from the 16 px background clip; the width of 250 is only initial,
			// because resizing sets it to TopPanel.Width - 22, leaving 11 px on each side to match
			// x = 11.
			RegistTotalPrg.Size = new Size(250, RegistTotalPrg.BackImage_Left.Height);
			RegistTotalPrg.Location = new Point(11, 103);
		
			RegistTotalPrg.Value = 0;
			// 1000 is only a starting range; RipStart replaces Max with the track count.
			RegistTotalPrg.Max = 1000;

			RegistTotalPrg.RightMargin = 1;
			RegistTotalPrg.LeftMargin = 1;
		
			TopPanel.Controls.Add(RegistTotalPrg);
			
			//現在の登録曲
			CurrentPrg = new MnProgress();
			CurrentPrg.BackImage_Left = MnPaintLib.CreateClipImage(partsImage, 112, 72, 8, 8);
			CurrentPrg.BackImage_Center = MnPaintLib.CreateClipImage(partsImage, 121, 72, 8, 8);
			CurrentPrg.BackImage_Right = MnPaintLib.CreateClipImage(partsImage, 130, 72, 8, 8);
			CurrentPrg.Image_Left = MnPaintLib.CreateClipImage(partsImage, 112, 81, 8, 6);
			CurrentPrg.Image_Center = MnPaintLib.CreateClipImage(partsImage, 121, 81, 8, 6);
			CurrentPrg.Image_Right = MnPaintLib.CreateClipImage(partsImage, 130, 81, 8, 6);

			CurrentPrg.Size = new Size(250, CurrentPrg.BackImage_Left.Height);
			CurrentPrg.Location = new Point(11, 147);

			CurrentPrg.Value = 0;
			// RipStart replaces this Max with the per-track value from the Begin event.
			CurrentPrg.Max = 1000;

			CurrentPrg.RightMargin = 1;
			CurrentPrg.LeftMargin = 1;	

			TopPanel.Controls.Add(CurrentPrg);

			//登録DISC名
			//WriteStringを中央に描くとプロパティエラー
			CurDiscName = new MnDrawString();
			CurDiscName.Location = new Point(35, 216);
			CurDiscName.StringPointt = new Point(0, -1);
			CurDiscName.WriteFont = TopPanel.Font;
			CurDiscName.BackDraw += new MnDrawString.BackDrawEventHandler(CurDiscName_BackDraw);
			TopPanel.Controls.Add(CurDiscName);

			//以後は描画は自前で
			
			//****終了****
			
            //***CDRip取得
			CDRipV = ripVirtual;
			
			//***RIPイベント登録***
			CDRipV.CDRipStatus += new CDRipVirtual.CDRipStatusEventHandler(CDRipV_CDRipStatus);
			CDRipV.CreateDisc +=new CDRipVirtual.CreateDiscEventHandler(CDRipV_CreateDisc);
			CDRipV.DevChange +=new CDRipVirtual.DevChangeEventHandler(CDRipV_DevChange);

			//幅変更イベント
			TopPanel.Resize +=new EventHandler(TopPanel_Resize);

			//***サイズセット***
			TopPanelHMin = 272;
			DownPanelHMin = 0;
			PropPanelHMin = 0;

			TopPanel.TabStop = true;
        }

		/// <summary>
		/// 容量集計
		/// </summary>
		public void CulcTotalData()
		{
			//HDDの総容量はローカルパスを示すもののドライブだけ見ればOK
			//WMIで取得する

			//McEnvでContentPathを取得する。
			MnEnv mEnv = new MnEnv();
			// Only the drive holding the content path is measured for free space; if the path does
			// not exist, all totals keep their previous values.
			string contentPath = mEnv.ContentPath;

			//有効なパスかどうか判断する
			if (!System.IO.Directory.Exists(contentPath))
			{
				//なかった場合は何もしない
				return ;
			}

			try
			{
				ManagementObject disk = new ManagementObject();
				// Builds a WMI object path such as Win32_LogicalDisk='C:' from the first character
				// of the content path.
				string diskPath = "Win32_LogicalDisk" + "='" + contentPath.Substring(0, 1) + @":'";
				disk.Path = new ManagementPath(diskPath);
				
				PropertyDataCollection props = disk.Properties;
				
				ulong free = (ulong)props["FreeSpace"].Value;
				//単位をMBに
				ulong allM = free / 1000000;
				Gremain = allM / 1000;
				//小数点１位の値だけ
				Mremain = (allM / 100) - (Gremain * 10);
			}
			catch
			{
				// If WMI fails, Gremain and Mremain keep their earlier values and the library
				// total is still computed.
				Trace.WriteLine("HDD残容量の取得に失敗");
			}
			
			ulong allFileSize = CDRipV.Mlib.FileSize;
			//単位をMBに
			allFileSize = allFileSize / 1000000;
			
			LibTotalG = allFileSize / 1000;

			// Example: 850,000,000 bytes gives 850 MB and LibTotalG 0, so LibTotalM is 850 and is
			// shown as "850.0" with the MB unit.
			if (LibTotalG > 0)
			{
				//小数点１位の値だけ
				LibTotalM = (allFileSize / 100) - (LibTotalG * 10);
			}
			else 
			{
				LibTotalM = allFileSize;
			}
		}

		/// <summary>
		/// 静的データ作成
		/// </summary>
		private void StaticDataMake()
		{
			//上パネルのスキン描画

			//描画矩形
			Rectangle rect;
			//タイトルバー
			rect = new Rectangle(0, 0, TopPanel.Width, TitleBarImageH);
			// Every line spans the full TopPanel.Width in tiles 8 px wide; the fixed Y offsets (0,
			// 69, 178, 189) line up with the text rows used in TopPanel_Paint.
			TitleBar = new MnImageLine(TitleBarImage, new Size(8, TitleBarImageH), rect, NorvoLio.MnControl.Lib.MnImageLine.DrawDirection.Horizon);
			TitleBarA = new MnImageLine(TitleBarImageA, new Size(8, TitleBarImageH), rect, NorvoLio.MnControl.Lib.MnImageLine.DrawDirection.Horizon);
			//区切り線1
			rect = new Rectangle(0, 69, TopPanel.Width, Line1ImageH);
			Line1 = new MnImageLine(Line1Image, new Size(8, Line1ImageH), rect, NorvoLio.MnControl.Lib.MnImageLine.DrawDirection.Horizon);
			//区切り線2
			rect = new Rectangle(0, 178, TopPanel.Width, Line1ImageH);
			Line2 = new MnImageLine(Line1Image, new Size(8, Line1ImageH), rect, NorvoLio.MnControl.Lib.MnImageLine.DrawDirection.Horizon);

			//アルバム見出し
			rect = new Rectangle(7, 189, TopPanel.Width - 14, AtitleAreaImageH);
			AtitleArea = new MnImageLine(AtitleAreaImage, new Size(8, AtitleAreaImageH), rect, NorvoLio.MnControl.Lib.MnImageLine.DrawDirection.Horizon);
			//アルバム名
			rect = new Rectangle(7, AtitleArea.DrawRect.Bottom, TopPanel.Width - 14, AtitleNameImageH);
			AtitleName = new MnImageLine(AtitleNameImage, new Size(8, AtitleNameImageH), rect, NorvoLio.MnControl.Lib.MnImageLine.DrawDirection.Horizon);
		}
		
        /// <summary>
        /// 描画処理
        /// </summary>
		/// <remarks>下記描画より上位の処理</remarks>
		protected override void TopPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//描画系
			//文字列書き込み
			String str;
			//文字
			Brush stringBlackBrush = new SolidBrush(ColDef.PANEL_STRING_BLACK);
			Brush stringGrayBrush = new SolidBrush(ColDef.PANEL_STRING_GRAY);
			Brush stringWhiteBrush = new SolidBrush(ColDef.PANEL_STRING_WHITE);

			// Base painting runs first so that everything below is drawn over it.
			base.TopPanel_Paint(sender, e);

			//上パネルのスキン描画
			//タイトルバー＋文字
			if (this.ActiveF)
			{
				TitleBarA.LinePaint(e);
				e.Graphics.DrawImage(TitleStringImageA,(TopPanel.Width - TitleStringImageAW) / 2, 0);		
			}
			else 
			{
				TitleBar.LinePaint(e);
				e.Graphics.DrawImage(TitleStringImageD,(TopPanel.Width - TitleStringImageDW) / 2, 0);		
			}
		
			//コントロールと画像、以外の固定で表示する文字列
			//ライブラリー容量合計：HDD残容量
			str =  MnResource.GetString("CDRip_LibraryTotalHeader");
			e.Graphics.DrawString(str, SmallFont, stringGrayBrush, 9, 30);
			str =  MnResource.GetString("CDRip_HDDRemain");
			e.Graphics.DrawString(str, SmallFont, stringGrayBrush, 9, 50);

			//区切り線1
			Line1.LinePaint(e);

			//登録合計 
			str =  MnResource.GetString("CDRip_RegistTotal");
			e.Graphics.DrawString(str, SmallFont, stringGrayBrush, 9, 81);  		
			//完了
			str = MnResource.GetString("CDRip_Complete");
			// The "complete" label is right-aligned 8 px from the edge, and tempLeft sits 2 px
			// further left so the "n of m" text drawn later ends just before the label.
			SizeF completeSize = e.Graphics.MeasureString(str, SmallFont, new SizeF(TopPanel.Width, TopPanel.Height));
			e.Graphics.DrawString(str, SmallFont, stringGrayBrush, TopPanel.Width - 8 - completeSize.Width , 123);  
			int tempLeft = TopPanel.Width - 10 - (int)completeSize.Width;

			//区切り線2
			Line2.LinePaint(e);

			//アルバム					
			//AtitleArea.DrawRect.Left,AtitleArea.DrawRect.Topに描画
			AtitleArea.LinePaint(e);
			str = MnResource.GetString("CDRip_Album");
			e.Graphics.DrawString(str, TopPanel.Font , new SolidBrush(ColDef.PANEL_STRING_WHITE), AtitleArea.DrawRect.Left + 7, AtitleArea.DrawRect.Top + 3);
			AtitleName.LinePaint(e);
			e.Graphics.DrawImage(DiscIcon, AtitleName.DrawRect.Left + 8, AtitleName.DrawRect.Top + 3);
			
			//値集計値表示
			if (LibTotalG > 0)
			{
				// Builds "G.M" by joining the whole-gigabyte count and the decimal digit as
				// strings, e.g. 12 and 3 become "12.3".
				str =  LibTotalG.ToString() + "." + LibTotalM.ToString() + MnResource.GetString("CDRip_GByte");
			}
			else
			{
				str = LibTotalM.ToString("N1") + MnResource.GetString("CDRip_MByte");
			}
			//ライブラリー容量合計 
			SizeF libTotalSize = e.Graphics.MeasureString(str, SmallFont, new SizeF(TopPanel.Width, TopPanel.Height));
			e.Graphics.DrawString(str, SmallFont, stringBlackBrush, TopPanel.Width - 8 - libTotalSize.Width , 30);  

			//HDD残容量
			str =  Gremain.ToString() + "." +  Mremain.ToString() + MnResource.GetString("CDRip_GByte");
			SizeF hDDRemainSize = e.Graphics.MeasureString(str, SmallFont, new SizeF(TopPanel.Width, TopPanel.Height));
			e.Graphics.DrawString(str, SmallFont, stringBlackBrush, TopPanel.Width - 8 - hDDRemainSize.Width , 50);  

			//登録中の所要時間,ファイルサイズ/ファイルサイズ,詳細時間/総時間
			int min;
			int sec;

			// Example: RegistTotal 185 gives min 3 and sec 5, shown as "3:05/" followed by the
			// size with one decimal.
			if (RegistTotal > 0)
			{
				min = RegistTotal / 60;
				sec = RegistTotal % 60;
				str = min.ToString() + ":" + sec.ToString().PadLeft(2, '0') + "/" + RegistTotalByte.ToString("N1") + MnResource.GetString("CDRip_MByte");
			}
			else 
			{
				str =  MnResource.GetString("CDRip_MByte");
			}
			
			//登録合計 
			SizeF totalUsedSize = e.Graphics.MeasureString(str, SmallFont, new SizeF(TopPanel.Width, TopPanel.Height));
			e.Graphics.DrawString(str, SmallFont, stringBlackBrush, TopPanel.Width - 8 - totalUsedSize.Width , 81);  				  
			//部分登録
			if (RegistAllTrack > 0)
			{
				str = RegistComplete.ToString() + " " +  MnResource.GetString("CDRip_Complete2") + " " + RegistAllTrack.ToString();
			}
			else 
			{
				str = "-- " +  MnResource.GetString("CDRip_Complete2") + " -- ";
			}
			SizeF partRegistSize = e.Graphics.MeasureString(str, SmallFont, new SizeF(TopPanel.Width, TopPanel.Height));
			e.Graphics.DrawString(str, SmallFont, stringBlackBrush, tempLeft - partRegistSize.Width, 123);  

			//トラック＆トラック名,ディスク名
			if (CurTrackObj != null)
			{
				// The label starts with the one-based track number; the track title comes from the
				// disc's child item that RipStart picked.
				str = CurrentTrack.ToString() + "  " + CurTrackObj.Title1;
				SizeF trackSize = e.Graphics.MeasureString(str, SmallFont, new SizeF(TopPanel.Width, TopPanel.Height));
				
				//テンプレートサイズ以上だったら矢印を入れ込んで前文切る
				if ((TopPanel.Width - trackSize.Width - 15 - 10) < 11)
				{
					e.Graphics.DrawImage(Arrow, 11, 161);
					StringFormat stringformat = new StringFormat();
					stringformat.Trimming = StringTrimming.EllipsisCharacter;
					Rectangle strRect = new Rectangle(TopPanel.Width - (TopPanel.Width - 26), 159 , TopPanel.Width - 15 - 10 - 11, 14);
					e.Graphics.DrawString(str,SmallFont, stringBlackBrush, strRect, stringformat);				
				}
				else 
				{
					// Right-aligns the text with a 10 px margin and puts the arrow 15 px to its
					// left.
					e.Graphics.DrawString(str, SmallFont, stringBlackBrush, TopPanel.Width - trackSize.Width - 10, 159);  
					//矢印文字幅15px
					e.Graphics.DrawImage(Arrow, TopPanel.Width - trackSize.Width - 15 - 10 , 161);
				}
			}
		
			if (CurDisc != null)
			{
				// Only sets the text on the child control; that control paints it itself.
				CurDiscName.Stringtext = CurDisc.Title1.ToString();
			}
			else
			{
				CurDiscName.Stringtext = "";
			}
			CurDiscName.WriteBrush = stringWhiteBrush;
		}
        
        /// <summary>
        /// パネルサイズ変更イベント
        /// </summary>
        private void TopPanel_Resize(object sender, EventArgs e)
        {
            // The skin lines hold their own rectangles, so they must be rebuilt on every width
            // change or they would keep the old width.
            TopPanel.SuspendLayout();
            //再生成
            StaticDataMake();
            //連動サイズ変更
			RegistTotalPrg.Size = new Size(TopPanel.Width - 22, RegistTotalPrg.BackImage_Left.Height);
			CurrentPrg.Size = new Size(TopPanel.Width - 22, CurrentPrg.BackImage_Left.Height);
			// The disc-name control is 32 px narrower than the album-name strip, leaving room on
			// its left for DiscIcon.
			CurDiscName.Size = new Size(AtitleName.DrawRect.Width -32, 16);
		   	
			Invalidate();
			TopPanel.ResumeLayout();
        }

        #region リップイベント
        /// <summary>
        /// リップイベント
        /// </summary>
        private void CDRipV_CDRipStatus(object sender, ConvEventArgs e)
        {
            // Status events are ignored while the panel is hidden.
            if (!Visible) return;

			//スレッド
			//コントロール作成はメインスレッドでしか行えないので、Invokeメソッドでメインスレッドで実行させる
			if(this.TopPanel.InvokeRequired)
			{
				// Invoke is synchronous and calls this same handler again on the UI thread with
				// the same arguments.
				this.TopPanel.Invoke(new CDRipVirtual.CDRipStatusEventHandler(CDRipV_CDRipStatus), new object[] {sender, e});
				return;
			}

            switch (e.Code)
            {
                case NotifyConvert.Begin:
				{
					//開始
					RipStart(e.StatusLong, e.ProgressNo);
					break;
				}
                case NotifyConvert.Failed:
				{
					string message = MnResource.GetString("CDRip_RipFail");
					string title =  MnResource.GetString("CDRip_ErrTitle");

					if (Visible == true)
					{	
						string btn =  MnResource.GetString("Dlg_OK");
						MessageBoxDlg msDlg = new MessageBoxDlg(ERRORTITLE, message, "E", DialogResult.OK, "", DialogResult.OK, OKBTN);
						msDlg.ShowDialog();
					}
					//リップ失敗は状態戻し
					RegistTotalPrg.Value = 0;
					CurrentPrg.Value = 0;

					break;
				}
                case NotifyConvert.Progress:
				{
					//プログレス
					//部分プログレスの時間
					CurrentPrg.Value = e.StatusLong;
					break;
				}
                case NotifyConvert.TargetCreated:
				{
					// TargetCreated marks one track as finished.
					RipUpdate(e.ProgressNo);
					break;
				}
				case NotifyConvert.Aborted:
				{
					//不正な数値
					MessageBoxDlg msDlg = new MessageBoxDlg(INFOTITLE, MnResource.GetString("CDRip_Err"), "I", DialogResult.OK, "", DialogResult.OK, OKBTN);
					msDlg.ShowDialog();
					break;
				}
				case NotifyConvert.Finished:
				{
					//リップ終わり
					//登録済みのトラックがあれば完了画面を表示
					if (RegistComplete != 0)
					{
						MessageDlg msgDlg = new MessageDlg(false, CurDisc != null ? CurDisc.Title1.ToString() : "", 1, RegistAllTrack, RegistComplete);
						msgDlg.ShowDialog();
					}
					RipEnd();

					//容量を再集計
					CulcTotalData();
					break;
				}
            }
        }

		/// <summary>
		/// リッピング開始
		/// </summary>
		/// <param name="max"></param>
		/// <param name="trackNo"></param>
		private void RipStart(int max, int trackNo)
		{
			// RipTracks lists the track numbers in rip order; disc-level setup happens only when
			// the event is for the first of them.
			Array ableTracks = CDRipV.RipTracks;
			//念のため
			if (ableTracks.Length <= 0)
			{
				return ;
			}

			if((int)ableTracks.GetValue(0) == trackNo)
			{
				//最初のトラックの時だけ情報登録
				CurDisc = CDRipV.Mlib.AllDiscs.GetItemFromObjectID(this.CurDiscID);

				//所要時間、サイズの記録
				RegistTotalPrg.Max = ableTracks.Length;
				RegistTotalPrg.Value = 0;

				//**完了画面用
				RegistAllTrack = ableTracks.Length;
				RegistComplete = 0;

				int tempTime = 0;
				int tempSize = 0;
				CDRipV.GetRegistTrackTotalSize(ref tempTime, ref tempSize);
	
				RegistTotal = tempTime;
				RegistTotalByte = tempSize;
			}

			CurrentPrg.Max = max;
			CurrentPrg.Value = 0;

			CurrentTrack = trackNo + 1;
			// trackNo is used as a zero-based index into the disc's child items, so CurDisc must
			// not be null here.
			CurTrackObj = CurDisc.ChildItems[trackNo];

			Invalidate();
		}

		private void RipUpdate(int trackNo)
		{
			Array ableTracks = CDRipV.RipTracks;
			//念のため
			if (ableTracks.Length <= 0)
			{
				return ;
			}

			CurrentPrg.Value = 0;

			//トラックナンバーから現在の登録位置を参照する
			int trackNo2 = 0;
			// Finds the position of trackNo within RipTracks; for tracks {2, 5, 7} and trackNo 5
			// the loop stops at 1, and the overall bar becomes 2.
			for (; trackNo != (int)ableTracks.GetValue(trackNo2) && trackNo2 < ableTracks.Length; trackNo2++)
			{
			}

			RegistTotalPrg.Value = trackNo2 + 1;
			//コンプリートは別でカウント
			RegistComplete ++;

			Invalidate();

			//最後のトラックなら、カレントプログレスに合計値を入力
			if (trackNo2 == ableTracks.Length - 1)
			{
				CurrentPrg.Value = this.CurrentPrg.Max;
			}
		}


		/// <summary>
		/// 終了処理
		/// </summary>
		private void RipEnd()
		{
			RegistTotalPrg.Value = 0;
			// The -1 values make the paint handler fall back to its placeholder text; CurDisc is
			// kept, so the disc name stays on screen.
			RegistAllTrack = -1;

			CurrentPrg.Value = 0;

			RegistComplete = -1;
			RegistTotal = -1;
			CurrentTrack = -1;
			CurTrackObj = null;

			CDRipV.Mlib.Reading(ObjectClass.Disc);

			Invalidate();
		}

		/// <summary>
		/// 停止処理
		/// </summary>
		private void RipCancel()
		{
		}

		/// <summary>
		/// DISC作成イベント
		/// </summary>
		private void CDRipV_CreateDisc(object sender, CDRipVirtual.CreateDiscEventArgs e)
		{
			if(this.TopPanel.InvokeRequired)
			{
				this.TopPanel.Invoke(new CDRipVirtual.CreateDiscEventHandler(CDRipV_CreateDisc), new object[] {sender, e});
				return;
			}

			//作ったDISCのIDを念のため記録
			CurDiscID = (int)e.MakeDisc[0];
		
			//現在のDISC更新
			CurDisc = CDRipV.Mlib.AllDiscs.GetItemFromObjectID((int)e.MakeDisc[0]);
			Invalidate();
		}

		/// <summary>
		/// CD抜けイベント
		/// </summary>
		private void CDRipV_DevChange(object sender, DeviceChangeEventArgs e)
		{
			if(this.TopPanel.InvokeRequired)
			{
				this.TopPanel.Invoke(new CDRipVirtual.DevChangeEventHandler(CDRipV_DevChange), new object[] {sender, e});
				return;
			}

			//デバイス取り出しのみ
			if (e.Change == DeviceChange.Media_Ejected)
			{
				//描画消し
				CurDisc = null;
				CurTrackObj = null;
				RegistTotal = -1;
				Invalidate();
			}
		}
		#endregion


		/// <summary>
		/// Active時はフォーカスを持たせる
		/// </summary>
		private void CDRipHDPanelE_Enter(object sender, EventArgs e)
		{
			// Sets the field directly instead of going through ActiveF, so no focus change happens
			// here; the repaint only swaps the title bar.
			activeF = true;
			Invalidate();
			
		}

		/// <summary>
		/// 非Active時は表示を戻す
		/// </summary>
		private void CDRipHDPanelE_Leave(object sender, EventArgs e)
		{
			activeF = false;
			Invalidate();
		}
		
		/// <summary>
		/// ドライブチェンジイベントが発生した際に素の再生成を行う
		/// </summary>
		public void CDPanelMan_DriveChange(object sender, System.EventArgs e)
		{
			//ディスク抜けの場合
			if (this.CDRipV.Disc == null)
            {
                CurDisc = null;
                CurTrackObj = null;
                RegistTotal = -1;
                Invalidate();
            }
		}
		
		#region プロバティ
		public bool ActiveF
		{
			get {return activeF;}
			// Setting ActiveF to true moves the keyboard focus to TopPanel, and both true and
			// false trigger a repaint for the title bar.
			set 
			{	
				activeF = value;
				//フォーカスを移す
				if (activeF)
				{
					TopPanel.Focus();
				}
				Invalidate();
			}
		}
		/// <summary>
		/// 設定はもうしてあるので、表示にかかわることはここで作る
		/// </summary>
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			// Hiding the panel during a rip cancels it and resets the counters; showing it creates
			// the database disc, looks the disc up and recomputes the totals before base.Visible,
			// so the first paint already has values.
			set
			{
				//表示すると状態が更新されます
				if (value == false)
				{
					//非表示時はリップを止める
					if (CDRipV.IsRipping)
					{
						CDRipV.CDRipCancel();
						RipEnd();
					}
				}
				else 
				{
					//登録DISC取得
					CurDiscID = CDRipV.CreateToDatabase();
					CurDisc = CDRipV.Mlib.AllDiscs.GetItemFromObjectID(CurDiscID);

					CulcTotalData();
				}
				
				base.Visible = value;
			}
		}
		#endregion
		
		/// <summary>
		/// Tiles the 8x16 area at (9, 4) of the album-name image across the whole control, so the
		/// name's background matches the strip beneath it.
		/// </summary>
		private void CurDiscName_BackDraw(object sender, PaintEventArgs e)
		{
			//背景描画
			MnPaintLib.PatternDraw(e.Graphics, AtitleNameImage, new Rectangle(0, 0, CurDiscName.Size.Width, CurDiscName.Size.Height),
				new Rectangle(9, 4, 8, 16));
		}
    }
}
