/*
 * Shows a fixed-size, borderless progress message for a file copy or a CD import, with an icon and
 * name in an image bar and a "done of total" count below it. The static constructor cuts the
 * shared bar, icon and frame images once, and each instance takes its mode, name and counts
 * through the constructor. StaticDataMake turns the current form size into the frame, background
 * and bar rectangles, and it is called again on every resize before the buttons are moved.
 * MessageDlg_Paint draws only from those rectangles and the stored fields. The OK and close
 * buttons end the dialog by setting DialogResult.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// メッセージダイアログ
	/// </summary>
	public class MessageDlg : DialogScreen2
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		MnPartsManager PartsMan;
		ToolTip ScreenTool;
		MnButton OKbtn;
		MnButton Closebtn;

		/// <summary>
		/// Header and footer texts around the counts in file mode, read from resources in the
		/// constructor.
		/// </summary>
		string FileStrH;		//ファイル読み込み中		
		string FileStrF;		//取り込み中		
		string CommonCenterStr;
		/// <summary>
		/// Header and footer texts around the counts in CD mode.
		/// </summary>
		string CDStrH;    //インポート中
		string CDStrF;		 //件件を  


		/// <summary>
		/// Name drawn inside the bar. Its measured height also sets the height of the text box in
		/// the ARTIST and FILE cases.
		/// </summary>
		string InfoStr;
		/// <summary>
		/// Total and finished counts joined into the progress line. They are only set in the
		/// constructor.
		/// </summary>
		int AllTracks;
		int CompleteTracks;


		#region 出力矢印画像
		/// <summary>
		/// Rebuilt by StaticDataMake on every resize. Its DrawRect is where the icon, the name and
		/// the progress line are placed.
		/// </summary>
		MnImageLine MessageBar;
		private static Image MessageBarImage;
		private static int MessageBarImageH;
		private static int MessageBarImageW;
		#endregion
		#region 音ぷアイコン
		private static Image OnpuIconImage = null;
		private static int OnpuIconImageH = 0;
		#endregion
		#region ディスクアイコン
		private static Image DiscIcon = null;
		private static int DiscIconH = 0;
		#endregion
		#region アーチストアイコン
		private static Image ArtistIcon = null;
		private static int ArtistIconH = 0;
		#endregion
		#region 枠
		MnFrameShadow Frame;
		Rectangle FrameRect;		//枠					

		Rectangle BackRect;			//枠

		private static Image Frameimg;
		private static int FrameimgW = 0;
		#endregion

		/// <summary> 
		/// このダイアログ窓のモードを設定する
		/// 
		/// true	ファイルコピー
		/// false	CDインポート
		/// </summary>
		private bool fileF;
		/// <summary>
		/// 表示する情報はファイルか？
		/// </summary>
		public bool FileF
		{
			get
			{
				return fileF;
			}
			set
			{
				fileF = value;
			}
		}
		#region fringe
		/// <summary>
		/// どこからの呼び出しかを確認する
		/// </summary>
		public enum fringe
		{
			FILE,
			DISC,
			ARTIST,
			
		}
		/// <summary>
		/// Picks the icon drawn in the bar, separately from FileF, which picks the texts and title
		/// images. The constructor casts its int argument straight to this type, so 0 is FILE, 1 is
		/// DISC and 2 is ARTIST. Any other value reaches the default branch in Paint, and no icon
		/// or name is drawn.
		/// </summary>
		fringe Pfringe;
		public fringe Fringe
		{
			get
			{
				return Pfringe;
			}
			set
			{
				Pfringe = value;
			}
		}
		#endregion


        /// <summary>
        /// 静的ロード
        /// </summary>
        static MessageDlg()
        {
            //コントロールのサイズ調整
            //矢印画像
            Image imgA = MnResource.GetPicture("tripartition_png");
            // The static constructor runs once before the first instance is made, so every dialog
            // shares these clipped images.
            MessageBarImage = MnPaintLib.CreateClipImage(imgA, 64, 32, 26, 24);
            MessageBarImageH = MessageBarImage.Height;
            MessageBarImageW = MessageBarImage.Width;
            Image imgF = MnResource.GetPicture("icon_png");
            //音符
            OnpuIconImage = MnPaintLib.CreateClipImage(imgF, 16, 136, 15, 15);
            OnpuIconImageH = OnpuIconImage.Height;
            //CD
            DiscIcon = MnPaintLib.CreateClipImage(imgF, 0, 136, 16, 16);
            DiscIconH = DiscIcon.Height;
            //アーチスト
            ArtistIcon = MnPaintLib.CreateClipImage(imgF, 48, 136, 16, 16);
            ArtistIconH = ArtistIcon.Height;

            //建てのサイズ調整
             Frameimg = MnPaintLib.CreateClipImage(imgA, 64, 64, 26, 26);
             FrameimgW = Frameimg.Width;
        }
		#region コンストラクタ
		/// <summary>
		/// f chooses file mode (true) or CD mode (false). ffringe is cast to fringe.
		/// </summary>
		public MessageDlg(bool f, string str, int ffringe, int alltrack, int completetrack)
			: base(400, 240)
		{
			FileF = f;

			InfoStr = str;

			Fringe = (fringe)ffringe;

			AllTracks = alltrack;

			CompleteTracks = completetrack;
			//移動範囲計算用
			this.Size = new Size(400, 240);


			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			//Aero対応
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Paints everything in the Paint handler with double buffering, which avoids flicker.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

            // ダイアログなどで使用しているフォントを変更する
          
            FontFamily fontFamily = new FontFamily("Arial");

            // The font size is given in pixels, so text size does not change with the screen DPI.
            this.Font = new Font(fontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel);

			//XMLデータを読み込んでパーツのインスタンスを作る
			Stream fs;
			try
			{
				// The parts described in the "MessageDlg" section of Dlg.xml are created as
				// controls on this form. The OK and close buttons are then looked up by the names
				// "ok" and "close".
				fs = MnResource.GetXml("Dlg.xml");
				PartsMan = new MnPartsManager(this, fs, "MessageDlg");
				fs.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// These lookups use PartsMan, so they must come after the XML has loaded.
			OKbtn = (MnButton)PartsMan.GetPartsObj("ok");
			Closebtn = (MnButton)PartsMan.GetPartsObj("close");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;

			//ボタン名をリソースから取得して
			OKbtn.ButtonName = MnResource.GetString("Dlg_OK");

			//パーツマネージャにイベント関数を登録
			PartsMan.MnButtonStartEvent += new EventHandler(Btn_MnButtonClickEvent);

			//静的データの作成
			StaticDataMake();

			this.Resize += new EventHandler(MessageDlg_Resize);		//サイズ変更時

			//ダイアログタイトルの画像作成
			Image BarImage = MnResource.GetPicture("dialog_bar_e_png");

			// The mode picks a pair of title bar images and a title width. The width resource must
			// hold a whole number that fits Int16, or Convert throws.
			if (fileF)
			{

				TileimgA = MnPaintLib.CreateClipImage(BarImage, 576, 48, 190, 22);	//下地
				Tileimg = MnPaintLib.CreateClipImage(BarImage, 576, 72, 190, 22);		//背景も

				string imgwidth = MnResource.GetString("IMPORTFILES_Width");
				TitleW = Convert.ToInt16(imgwidth);

			}
			else
			{
				TileimgA = MnPaintLib.CreateClipImage(BarImage, 576, 0, 270, 22);	//下地
				Tileimg = MnPaintLib.CreateClipImage(BarImage, 576, 24, 270, 22);		//背景も

				string imgwidth = MnResource.GetString("RECORD_FROM_CD_Width");
				TitleW = Convert.ToInt16(imgwidth);
			}

			TitleStr = MnResource.GetString("Message");


			FileStrH = MnResource.GetString("MsgDlg_File_Header");		//ファイル読み込み中
			FileStrF = MnResource.GetString("MsgDlg_File_Footer");		//取り込み中
			CDStrH = MnResource.GetString("MsgDlg_CD_Header");
			CDStrF = MnResource.GetString("MsgDlg_CD_Footer");
			CommonCenterStr = MnResource.GetString("MsgDlg_Common");

			this.Activated += new EventHandler(MessageDlg_Activated);	//ダイアログがアクティブになったとき
			this.Deactivate += new EventHandler(MessageDlg_Deactivate);	//ダイアログが非アクティブになったとき
			this.Paint += new PaintEventHandler(MessageDlg_Paint);								//とにかく再描画


		
			//ツールチップ
			ScreenTool = new ToolTip();

			// Both tooltips share one ToolTip instance.
			ScreenTool.SetToolTip(Closebtn, MnResource.GetString("Tool_DialogCloseBtn"));

			ScreenTool.SetToolTip(OKbtn, MnResource.GetString("Tool_OKBtn"));

		}
		#endregion

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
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
			this.Name = MnResource.GetString("Message");
			this.Text = MnResource.GetString("Message");

		}
		#endregion
		#region 静的データの作成
		/// <summary>
		/// 静的データの作成
		/// </summary>
		protected override void StaticDataMake()
		{
			base.StaticDataMake();

			// For 400x240 the frame is at (9,33) with size 380x162, and the background inset by 2
			// on each side is at (11,35) with size 376x158.
			FrameRect = new Rectangle(new Point(9, 33), new Size(this.Width - 20, this.Height - 78));
			// The frame image is split into thirds after 2 pixels are removed. For example, a
			// width of 26 gives 8.
			Frame = new MnFrameShadow(Frameimg, (FrameimgW - 2) / 3, FrameRect);
			BackRect = new Rectangle(FrameRect.X + 2, FrameRect.Y + 2, FrameRect.Width - 4, FrameRect.Height - 4);

			//表示領域
			Rectangle MessageRect = new Rectangle(FrameRect.X + (12), FrameRect.Y + (56), FrameRect.Width - (12 * 2), MessageBarImageH);
			MessageBar = new MnImageLine(MessageBarImage, new Size((MessageBarImageW - 2) / 3, MessageBarImageH), MessageRect, MnImageLine.DrawDirection.Horizon);
		}
		#endregion
		#region ボタンを押した時
		/// <summary>
		/// ボタンを押した時
		/// </summary>
		void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			MnButton obj = (MnButton)sender;
			// Setting DialogResult on a form shown with ShowDialog closes it and returns this
			// value. Buttons with any other name do nothing here.
			switch (obj.Name)
			{
				case "ok":
					//OK
					DialogResult = DialogResult.OK;
					break;
				case "close":
					//Close
					DialogResult = DialogResult.Cancel;
					break;
				default:
					break;


			}

		}
		#endregion

		#region 移動領域リサイズに関するイベント
		/// <summary>
		/// 移動可能な領域を指定するイベント
		/// </summary>
		void MessageDlg_Resize(object sender, EventArgs e)
		{
			#region サイズ毎にボタン位置を再設定
			//ボタンをサイズによって変更

			//サイズ変更に関わる矩形を再作成
			StaticDataMake();

			//ボタンをダイアログサイズに合わせて移動させる
			OKbtn.Location = new Point(this.Width - (OKbtn.Width + 11), this.Height - (OKbtn.Height + 11));
			// OK stays 11 pixels in from the bottom-right corner, and close stays 3 pixels in from
			// the top-right corner.
			Closebtn.Location = new Point(this.Width - (Closebtn.Width + 3), 3);
			#endregion

		}
		#endregion
		#region アクティベートに関するイベント
		/// <summary>
		/// ダイアログがフォーカスされた時
		/// </summary>
		private void MessageDlg_Activated(object sender, EventArgs e)
		{
			// The close button is lighter while the dialog is active and darker while it is not.
			// Invalidate repaints the rest of the dialog to match.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}
		/// <summary>
		/// ダイアログのフォーカスがはずれた時
		/// </summary>
		private void MessageDlg_Deactivate(object sender, EventArgs e)
		{
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}
		#endregion
		#region 再描画に関するイベント
		/// <summary>
		/// とにかく再描画
		/// </summary>
		private void MessageDlg_Paint(object sender, PaintEventArgs e)
		{
			//描画対象
			Brush StringBrush = new SolidBrush(ColDef.PANEL_STRING_BLACK);				//通常 ! PANEL_STRING_D_GRAY
			Brush StringBrush_White = new SolidBrush(ColDef.BARBTN_STRING_WHITE);		//通常 ! PANEL_STRING_D_GRAY
			Brush SearchBrash = new SolidBrush(ColDef.TEXT_SEARCH_PANEL);
			// Measured once here and reused as the height of the name's box in the ARTIST and FILE
			// cases.
			SizeF measureFileName = e.Graphics.MeasureString(InfoStr, this.Font, new SizeF(1000, this.Height));		//拡張子含む表示幅
																													//テキストフォーマット設定
			StringFormat TempFormat = new  StringFormat();
			// When the name is wider than its box, it is cut at a word boundary and ends with an
			// ellipsis.
			TempFormat.Trimming = StringTrimming.EllipsisWord;
			//枠描画
			Frame.ShadowPaint(e);

			// Order matters: the frame shadow, then the background, then the bar, and then the
			// text on top.
			e.Graphics.FillRectangle(SearchBrash, BackRect);		//表示領域
			MessageBar.LinePaint(e);

			if (fileF)
			{
                // With CompleteTracks 3 and AllTracks 10 this becomes header + "3 " + center + "
                // 10 " + footer.
                string fileHStr = FileStrH + (CompleteTracks) + " " + CommonCenterStr + " " + AllTracks + " " + FileStrF;

                //文字数確認
              SizeF measureCom = e.Graphics.MeasureString(fileHStr, this.Font, new SizeF(1000, this.Height));		//拡張子含む表示幅
                // Right-aligned to the bar's right edge by measuring the text first. If that edge
                // is at 377 and the text is 150 wide, drawing starts at x 227, 13 pixels below the
                // bar.
                e.Graphics.DrawString(fileHStr, this.Font, StringBrush,
                                    new Rectangle(MessageBar.DrawRect.Right - (int)measureCom.Width, MessageBar.DrawRect.Bottom + 13, this.Width, this.Height));
            }
            else
            {
                string CDStr = CDStrH + (CompleteTracks) + " " + CommonCenterStr + " " + AllTracks + " " + CDStrF;

//文字数確認
                SizeF measureCD = e.Graphics.MeasureString(CDStr, this.Font, new SizeF(1000, this.Height));//拡張子含む表示幅
                e.Graphics.DrawString(CDStr, this.Font, StringBrush,
                                    new Rectangle(MessageBar.DrawRect.Right - (int)measureCD.Width, MessageBar.DrawRect.Bottom + 13, this.Width, this.Height));
            }

            // The icon is centred vertically in the bar: with a bar 24 pixels tall and a 16-pixel
            // icon, it sits 4 pixels below the top. The name starts 20 pixels in from the bar's
            // left edge, past the icon.
            switch (Fringe)
            {
                case fringe.ARTIST:

                    //描画
                    e.Graphics.DrawImage(ArtistIcon, MessageBar.DrawRect.Left + 5, MessageBar.DrawRect.Top + (MessageBarImageH - ArtistIconH) / 2);
                    //アーチスト名
                    e.Graphics.DrawString(InfoStr, this.Font, StringBrush_White, new Rectangle(MessageBar.DrawRect.Left + 20, MessageBar.DrawRect.Top + 3, MessageBar.DrawRect.Width - (5 + ArtistIcon.Width), (int)measureFileName.Height), TempFormat);
                    break;
                case fringe.DISC:
                    //描画
                    e.Graphics.DrawImage(DiscIcon, MessageBar.DrawRect.Left + 5, MessageBar.DrawRect.Top + (MessageBarImageH - DiscIconH) / 2);
                    //トラック名
                    e.Graphics.DrawString(InfoStr, this.Font, StringBrush_White, new Rectangle(MessageBar.DrawRect.Left + 20, MessageBar.DrawRect.Top + 3, MessageBar.DrawRect.Width - (5 + DiscIcon.Width), this.Font.Height), TempFormat);
                    // In this case the box height is the font height, not the measured height of
                    // the name.
                    break;
                case fringe.FILE:
                    //描画

                    e.Graphics.DrawImage(OnpuIconImage, MessageBar.DrawRect.Left + 5, MessageBar.DrawRect.Top + (MessageBarImageH - OnpuIconImageH) / 2);
                    //ファイル名
                    e.Graphics.DrawString(InfoStr, this.Font, StringBrush_White, new Rectangle(MessageBar.DrawRect.Left + 20, MessageBar.DrawRect.Top + 3, MessageBar.DrawRect.Width - (5 + OnpuIconImage.Width), (int)measureFileName.Height), TempFormat);
                    break;

                default:
                    break;


            }

        }

		#endregion

	}
}
