/*
 * Shows a small borderless dialog that asks before clearing the CDDB cache and reports the answer
 * through DialogResult. The constructor sizes the form and builds the background and icon clips.
 * It then loads the button layout from the CDDBDlg.xml resource into an MnPartsManager, labels the
 * buttons and routes their clicks to Btn_MnButtonClickEvent. Painting draws the panel background,
 * the question icon and the message. Activation and deactivation recolor the close button and
 * repaint.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// CDDB cache clear dialog.
	/// </summary>
	public class CDDBCache : DialogScreen2
	{
		// 他ｺ対応Temp 2005/12/13
		private System.ComponentModel.Container components = null;

		//Static Data.
		Rectangle PanelBackRect;
		Image Question;
		Image BackImage;


		//マネージャ
		MnPartsManager PartsMan;
		//部品
		MnButton OKbtn;
		MnButton Cancelbtn;
		MnButton Closebtn;

		//Label
		Font TitleFont;
		Font MsgFont;
		
		//他ｺ対応Temp 2005/12/13
		public CDDBCache()
		{
			InitializeComponent();

			//Initialize size.
			Size = new Size(272, 182);
			this.Font = new Font(new FontFamily("Arial"),14, FontStyle.Regular, GraphicsUnit.Pixel);

			//Make static data.
			StaticDataMake();
			
			//コントロール情報を読み込む
			try
			{
				Stream strm = MnResource.GetXml("CDDBDlg.xml");
				this.PartsMan = new MnPartsManager(this,strm,"CDDBCache");
				strm.Close();
			}
			catch
			{
				// A failed load is only traced and the constructor carries on; the part lookups
				// below then run with PartsMan still null and throw.
				Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}
			
			//ボタンに文字をセットする
			OKbtn = (MnButton)this.PartsMan.GetPartsObj("CacheOK");
			OKbtn.ButtonName = MnResource.GetString("Dlg_OK");
			Cancelbtn = (MnButton)this.PartsMan.GetPartsObj("CacheCancel");
			Cancelbtn.ButtonName = MnResource.GetString("Dlg_Cancel");
			Closebtn = (MnButton)this.PartsMan.GetPartsObj("CacheClose");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			//ボタンイベント追加
			this.PartsMan.MnButtonClick += new EventHandler(this.Btn_MnButtonClickEvent);
			

			TitleFont = this.Font;
			MsgFont = this.Font;

			//ボタンセットアップ
			Image TileTable = MnResource.GetPicture("dialog_bar_e_png");
			// Two 150x22 strips are clipped from the bar sheet at y 120 and y 96 into base-class
			// fields, alongside the title text and its width.
			Tileimg = MnPaintLib.CreateClipImage(TileTable, 360, 120, 150, 22);
			TileimgA =  MnPaintLib.CreateClipImage(TileTable, 360, 96 , 150, 22);
			TitleStr = MnResource.GetString("CDDB_CacheClear");
			string TitleW = MnResource.GetString("Gracenote_CDDB_Width");
			// The width resource must hold a number that fits a short, or Convert.ToInt16 throws.
			this.TitleW  = Convert.ToInt16(TitleW);	

			int dummy = 0;
			// Tab order runs OK 0, Cancel 1, Close 2.
			this.OKbtn.TabIndex = dummy;		dummy ++;
			this.Cancelbtn.TabIndex = dummy;	dummy ++;
			this.Closebtn.TabIndex = dummy;		dummy ++;
			this.Cancelbtn = this.Closebtn;

			this.Activated	+= new EventHandler(this.CDDBCache_Activated);
			this.Deactivate	+= new EventHandler(this.CDDBCache_Deactivate);

		}


		//他ｺ対応Temp 2005/12/13
		/// <summary>
		/// Clean up any controls being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
				components.Dispose();

			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// Settings
			//
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("CDRip_Menu_CDDBSet");
			this.Text = MnResource.GetString("CDRip_Menu_CDDBSet");
			this.Paint += new PaintEventHandler(this.SettingCD_Paint);
		}



		#endregion Windows Form Designer generated code
		/// <summary>
		/// Make drawing datas.
		/// </summary>
		protected override void StaticDataMake() 
		{
			base.StaticDataMake();

			PanelBackRect = new Rectangle(12,34,248,102);
			Image BackTable = MnResource.GetPicture("tripartition_png");
			// Source y is 41*1+32 = 73, so an 8x8 tile is clipped at (9,73).
			BackImage = MnPaintLib.CreateClipImage(BackTable, 9, 41*1+32, 8, 8);
			Image ExplainTable = MnResource.GetPicture("icon_png");
			Question = MnPaintLib.CreateClipImage(ExplainTable, 184, 56, 30, 30);
		}


		/// <summary>
		/// 画面描画.
		/// </summary>
		/// <param name="e">Paint event arguments.</param>
		private void SettingCD_Paint(object sender, System.Windows.Forms.PaintEventArgs e) 
		{
			// The 8x8 tile and its full source rectangle are handed to PatternDraw to draw across
			// the 248x102 panel at (12,34).
			MnPaintLib.PatternDraw(e.Graphics, BackImage, PanelBackRect
													, new Rectangle(0,0,8, 8));

			e.Graphics.DrawImage(Question, 38, 56+3);

			String String = MnResource.GetString("CDDB_CacheCearMsg");
			// The message wraps inside a 165x100 box to the right of the icon.
			e.Graphics.DrawString(String, this.MsgFont, new SolidBrush(ColDef.DLG_Title_BLACK), new Rectangle(73, 56+8, 165, 100));
		}

		/// <summary>
		/// Secect button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			
			// Part names from the XML decide the result: OK closes with OK, Cancel and Close both
			// close with Cancel, and any other name is ignored.
			switch( ((MnButton)sender).Name )
			{
			case "CacheOK":
				//1
				this.DialogResult = DialogResult.OK;
				this.Close();
				break;
			case "CacheCancel":
				//2
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				break;
			case "CacheClose":
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				break;
			}
		}

        /// <summary>
		/// フォーカスGET
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDDBCache_Activated(object sender, EventArgs e)
		{
			// Active state uses the same bar color the constructor sets, and Invalidate repaints
			// the dialog.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}

		/// <summary>
		/// フォーカスOUT
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDDBCache_Deactivate(object sender, EventArgs e)
		{
			// Losing focus switches the close button to DLG_BARCOLOR_LGRAYD and repaints.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}
	}
}
