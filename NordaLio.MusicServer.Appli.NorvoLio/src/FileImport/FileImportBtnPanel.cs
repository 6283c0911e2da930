/*
 * Provides the import panel's Import and Stop buttons and turns their clicks into a BtnClick event
 * that carries the clicked button's name. The buttons are loaded from the "BtnPanel" part of the
 * FileImport2.xml resource through a parts manager, and both sit at the same spot. The constructor
 * shows Import and hides Stop; both buttons are public, so callers switch between them. OnPaint
 * reads ImportBtn.Visible to choose which caption to draw under the button, taking the text and X
 * offsets from string resources. The panel background and each button's background are drawn
 * through WhitePlaneScreen, using points in the parent's coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using MyCom  = NordaLio.MusicServer.Appli.NorvoLio.Common;
using MnPanel    = NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using MyRes  = NordaLio.MusicServer.Appli.NorvoLio.Resource;
using MyScr  = NordaLio.MusicServer.Appli.NorvoLio.Screen;
using MyPnl = NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	/// <summary>
	/// FileImportBtnPanel の概要の説明です。
	/// </summary>
	public class FileImportBtnPanel : System.Windows.Forms.Panel
	{
        /// <summary>
        /// MnPartsManager
        /// </summary>
        private MyCom.MnPartsManager        PartsMan;

		//ツールチップが収納されている。
		private System.Windows.Forms.ToolTip ScreenTool;

        // 「Import」ボタン
        public MnPanel.MnButton                 ImportBtn;
        // 「ストップ」ボタン
        public MnPanel.MnButton                 ImportStopBtn;

		// クリックイベント定義
		public event BtnClickEventHandler BtnClick;

		/// <summary>
		/// ボタンクリックイベントハンドラ
		/// </summary>
		public delegate void BtnClickEventHandler(
			object sender, 
			MyPnl.RunBtnPanel.BtnClickEventArgs e);

		
		/// <summary>
		/// ボタンパネルのコンストラクタ
		/// </summary>
		public FileImportBtnPanel()
		{
			// スタイル設定
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Together with AllPaintingInWmPaint, these styles send all drawing through OnPaint
			// into a double buffer, so the background and captions are drawn in one pass.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// XMLリソース参照
			try
			{
				// The stream is needed only while the parts manager is being built, and it is
				// closed right after.
				System.IO.Stream stream = MyRes.MnResource.GetXml ("FileImport2.xml");
				// The manager is created from the stream and the "BtnPanel" key, and the buttons
				// are fetched from it by name below.
				PartsMan    = new MyCom.MnPartsManager(this, stream, "BtnPanel");
				stream.Close ();
			}
			catch
			{
				// A failed load is only traced, and construction goes on to the button lookups
				// below.
				Trace.WriteLine( "XMLファイルのOPENに失敗");
			}
			// インターフェースのボタンを取得
			ImportBtn  = (MnPanel.MnButton)this.PartsMan.GetPartsObj("Import");
			ImportStopBtn = (MnPanel.MnButton)this.PartsMan.GetPartsObj("ImportStop");
			// Import starts visible and Stop hidden. OnPaint picks its caption from
			// ImportBtn.Visible, so after a visibility change the right caption shows only once
			// the panel repaints.
			ImportStopBtn.Visible = false;
			ImportBtn.Visible = true;

			// These handlers fill each button's area with the same white plane as the panel.
			ImportBtn.BackDraw += new MnPanel.MnButton.BackDrawEventHandler(this.ImportBtn_BackDraw);
			ImportStopBtn.BackDraw += new MnPanel.MnButton.BackDrawEventHandler(this.ImportStopBtn_BackDraw);
			// One handler serves both buttons and tells them apart by the sender's Name.
			PartsMan.MnButtonClick += new EventHandler(PartsMan_MnButtonClick);

			// TabStop設定
			ImportBtn.TabStop  = false;
			ImportStopBtn.TabStop  = false;

			// ツールチップ生成
			ScreenTool = new System.Windows.Forms.ToolTip();
			// Each button gets its own tooltip text from the string resources.
			ScreenTool.SetToolTip(ImportBtn,   MyRes.MnResource.GetString("Tool_ImportStart"));	
			ScreenTool.SetToolTip(ImportStopBtn, MyRes.MnResource.GetString("Tool_ImportStop"));
		}

        /// <summary>
        /// 描画処理
        /// [override]
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            //バックグラウンド
            MyScr.WhitePlaneScreen.CntrlWhiteBackDraw(this.Location, this.Size, e.Graphics);
            // A 14-pixel Arial font and a brush are created on every paint and used for all
            // captions.
            Font drawFont = new Font(new System.Drawing.FontFamily("Arial"), 14, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel);
            SolidBrush drawBrush = new SolidBrush(MyCom.ColDef.SETTINGINFO_STRING_BRACK);

            // If Import is visible, one caption is drawn under the Import button; otherwise the
            // Stop caption is drawn.
            if (ImportBtn.Visible == true)
            {
                string messageString1 = MyRes.MnResource.GetString("FileBtn_ImportBtn");
                SizeF measSize = e.Graphics.MeasureString(messageString1, drawFont, new SizeF(this.Width, this.Height));

                // The X position comes from a numeric string resource, and Convert.ToInt16 throws
                // FormatException if the text is not a number. The caption box starts 1 pixel
                // below the button and is 27 pixels high.
                string X_offset = MyRes.MnResource.GetString("Import_LocationX");
                int X_location = System.Convert.ToInt16(X_offset);

                //VA文字列描画
                e.Graphics.DrawString(messageString1, drawFont, drawBrush,
                                    new RectangleF(X_location, (float)(ImportBtn.Location.Y + ImportBtn.Height + 1), (float)this.Width, 27f));
            }
            else
            {
                string messageString2 = MyRes.MnResource.GetString("FileBtn_ImportStopBtn");
                SizeF measSize = e.Graphics.MeasureString(messageString2, drawFont, new SizeF(this.Width, this.Height));

                // Importstop_Line gives the number of lines in the Stop caption. A value of 2
                // draws two separate resource strings; any other number draws
                // FileBtn_ImportStopBtn on one line.
                string line_offset = MyRes.MnResource.GetString("Importstop_Line");
                int line_location = System.Convert.ToInt16(line_offset);

                if (line_location == 2)
                {
                    string X_offset1 = MyRes.MnResource.GetString("Importstop_LocationX2_1");
                    int X_location2_1 = System.Convert.ToInt16(X_offset1);
                    string messageString3 = MyRes.MnResource.GetString("Importstop_String1");

                    // The second line starts 13 pixels below the first. Both boxes reach to 5
                    // pixels above the button's bottom edge plus the panel's height: with Height
                    // 80, button Y 5 and button height 40, each box is 80 − (5 + 40 + 5) = 30
                    // pixels high.
                    string X_offset2 = MyRes.MnResource.GetString("Importstop_LocationX2_2");
                    int X_location2_2 = System.Convert.ToInt16(X_offset2);
                    string messageString4 = MyRes.MnResource.GetString("Importstop_String2");

                    //VA文字列描画
                    e.Graphics.DrawString(messageString3, drawFont, drawBrush,
                                                      new RectangleF(X_location2_1, ImportStopBtn.Location.Y + ImportStopBtn.Height + 1, this.Width,
                                                      (float)(this.Height - (ImportStopBtn.Location.Y + ImportStopBtn.Height + 5))));
                    //VA文字列描画
                    e.Graphics.DrawString(messageString4, drawFont, drawBrush,
                                                      new RectangleF(X_location2_2, ImportStopBtn.Location.Y + ImportStopBtn.Height + 1 + 13, this.Width,
                                                      (float)(this.Height - (ImportStopBtn.Location.Y + ImportStopBtn.Height + 5))));
                }
                else
                {
                    string X_offset1 = MyRes.MnResource.GetString("Importstop_LocationX1");
                    int X_location1 = System.Convert.ToInt16(X_offset1);

                    //VA文字列描画
                    e.Graphics.DrawString(messageString2, drawFont, drawBrush,
                                                      new RectangleF(X_location1, ImportStopBtn.Location.Y + ImportStopBtn.Height + 1, this.Width,
                                                      (float)(this.Height - (ImportStopBtn.Location.Y + ImportStopBtn.Height + 5))));
                }
            }

            // The base call runs after the panel's own drawing, so Paint subscribers draw on top
            // of it.
            base.OnPaint(e);
        }

        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // Centres the button horizontally, moved 6 pixels left, at 5 pixels from the top. For
            // example, Width 120 and button width 60 give X = (120 − 60) / 2 − 6 = 24.
            ImportBtn.Location = new System.Drawing.Point((this.Width - ImportBtn.Width) / 2 - 6, 5);
            // Stop also uses ImportBtn.Width, so both buttons get exactly the same location.
            ImportStopBtn.Location = new System.Drawing.Point((this.Width - ImportBtn.Width) / 2 - 6, 5);

            base.OnResize(e);
        }

		/// <summary>
		/// ボタンクリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PartsMan_MnButtonClick(object sender, EventArgs e)
		{
			// Passes the clicked button's Name on in a BtnClickEventArgs; the cast requires the
			// sender to be an MnButton.
			OnBtnClick(new MyPnl.RunBtnPanel.BtnClickEventArgs(((MnPanel.MnButton)sender).Name));
		}

		/// <summary>
		/// ボタンクリック
		/// </summary>
		/// <param name="e"></param>
		protected void OnBtnClick(MyPnl.RunBtnPanel.BtnClickEventArgs e)
		{
			// When nothing is subscribed, the click is dropped.
			if (BtnClick != null) 
			{
				BtnClick(this,e);
			}
		}

		/// <summary>
		/// 共通背景画像を先に描画(実行完了ボタン)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ImportBtn_BackDraw(object sender, PaintEventArgs e)
		{
			Point cPoint;
			Point btnPoint = this.Location;

			// 色再設定
			cPoint = new Point(btnPoint.X + ImportBtn.Location.X, this.Location.Y + ImportBtn.Location.Y);

			// The point is the button's top-left corner in the parent's coordinates, that is, the
			// panel's Location plus the button's offset. This is the same kind of point OnPaint
			// passes for the whole panel, so the white plane is drawn for the button's own area.
			MyScr.WhitePlaneScreen.CntrlWhiteBackDraw(cPoint, ImportBtn.Size, e.Graphics);
		}

		/// <summary>
		/// 共通背景画像を先に描画(ストップボタン)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ImportStopBtn_BackDraw(object sender, PaintEventArgs e)
		{
			Point cPoint;
			Point btnPoint = this.Location;

			// 色再設定
			cPoint = new Point(btnPoint.X + ImportStopBtn.Location.X, btnPoint.Y + ImportStopBtn.Location.Y);

			// Uses the same calculation as the Import handler, applied to the Stop button's area.
			MyScr.WhitePlaneScreen.CntrlWhiteBackDraw(cPoint, ImportStopBtn.Size, e.Graphics);
		}
	}
}
