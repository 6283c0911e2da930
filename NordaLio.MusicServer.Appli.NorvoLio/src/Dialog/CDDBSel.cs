/*
 * Shows a dialog listing candidate CDDB matches for a disc under album, artist and language
 * headers, and records which row was picked and how the dialog was closed. Either constructor
 * builds the fixed header bars and panels through StaticDataMake and loads the buttons from the
 * "CDDBSel" section of CDDBDlg.xml. It then wraps an MnListView in an MnScrollView and hands the
 * view and the disc to CDDBSelData, which fills the rows. Selecting a row stores its index in
 * SelNo. Accept closes with DialogResult.OK; the cancel and close buttons close with
 * DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class CDDBSel : DialogScreen2
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;
		private MnFrameShadow	PanelBackGround;
		private MnFrameShadow	PanelCenter;
		private MnImageLine		AlbumBar;
		private MnImageLine		ArtistBar;
		private MnImageLine		LangBar;
		private MnImageLine		CenterLineDel;
		private Image			TitleCenterImageL;
		private Image			TitleCenterImageR;
		
		private MnPartsManager	PartsMan;
		private MnButton		Cancelbtn;
		private MnButton		Closebtn;
		private MnButton        Acceptbtn;
		/// <summary>
		/// Only one of PCDisc and PDisc is set, depending on which constructor ran; the other stays
		/// null.
		/// </summary>
		private CDDisc			PCDisc;
		private Disc			PDisc;
		/// <summary>
		/// Fills DownListView with the candidate rows for the disc it was given.
		/// </summary>
		private CDDBSelData		DownListMan;
		private MnListView		DownListView;
		private MnScrollView	DownSclView;
		/// <summary>
		/// Backing field for SelNo; stays 0 if the user never selects a line.
		/// </summary>
		int selNo = 0;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CDDBSel(CDDisc discobj)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.Font = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);

			PCDisc = discobj;
			// Must run before the scroll view is placed below, because the view's location and
			// size are taken from AlbumBar and PanelBackGround, which StaticDataMake creates.
			StaticDataMake();
			
			Stream xml;
			try 
			{
				// The button parts and their placement come from this XML resource; the lookups by
				// name below depend on it.
				xml = MnResource.GetXml("CDDBDlg.xml");
				PartsMan	= new MnPartsManager(this,xml,"CDDBSel");
				xml.Close();
			}
			catch 
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// The names passed to GetPartsObj are the same ones Btn_MnButtonClickEvent switches
			// on, so renaming a part in the XML means changing both places.
			Acceptbtn			= (MnButton)PartsMan.GetPartsObj("AcceptMatch");
			Acceptbtn.ButtonName= MnResource.GetString("CDDB_Accept");
			Acceptbtn.nameFont	= this.Font;
			Cancelbtn			= (MnButton)PartsMan.GetPartsObj("SelCancel");
			Cancelbtn.ButtonName= MnResource.GetString("Dlg_Cancel");
			Closebtn			= (MnButton)PartsMan.GetPartsObj("SelClose");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			// One handler on the parts manager serves every button and tells them apart by Name.
			PartsMan.MnButtonClick	+= new System.EventHandler(Btn_MnButtonClickEvent);

			Image VSclImage = MnResource.GetPicture("scroll_png");
			
			DownListView 			= new MnListView();
			DownListView.LineMode	= MnList.DispMode.LINE_FIRST;
			DownListView.LineSelect += new MnListView.LineSelectEventHandler( DownListView_LineSelect );
			
			// BackPaint paints the column colours behind the rows whenever the list draws its
			// background.
			DownListView.BackDraw	+= new MnList.BackDrawEventHandler( BackPaint );

			DownSclView			= new MnScrollView( DownListView );
			// Placed 2 pixels inside the panel just under the header bars; CDDBSel_Resize later
			// moves it to a 5/4 pixel inset.
			DownSclView.Location= new Point( AlbumBar.DrawRect.Left+2, AlbumBar.DrawRect.Bottom+2);
			DownSclView.Size	= new Size( PanelBackGround.DrawRect.Width-4, PanelBackGround.DrawRect.Height-4);
			DownListView.Size	= DownSclView.Size;
			DownSclView.TabStop = false;
			Image clip;
			// Each clip is a 12-pixel-wide slice of the scroll bitmap: the arrow buttons are 40
			// high at x 60 and 72, the bar and thumb 26 high at x 88 and 104.
			clip = MnPaintLib.CreateClipImage( VSclImage, 60,  0, 12, 40);
			DownSclView.VsclBar.TopBtnSet = clip;
			clip = MnPaintLib.CreateClipImage( VSclImage, 72,  0, 12, 40);
			DownSclView.VsclBar.BottomBtnSet = clip;
			clip = MnPaintLib.CreateClipImage( VSclImage, 88,  0, 12, 26);
			DownSclView.VsclBar.SclBarImage = clip;
			clip = MnPaintLib.CreateClipImage( VSclImage, 104,  0, 12, 26);
			DownSclView.VsclBar.SclBoxImage = clip;
			this.Controls.Add( DownSclView );
			
			DownListMan		= new CDDBSelData( DownListView, PCDisc );
			DownListMan.InitData();

			Image tileimageo = MnResource.GetPicture("dialog_bar_e_png");

			// Two 150-by-22 strips from the same bitmap, taken at y 120 and y 96; the Disc
			// constructor cuts them 139 pixels wide instead.
			Tileimg			= MnPaintLib.CreateClipImage( tileimageo,360,120, 150,22);
			TileimgA		= MnPaintLib.CreateClipImage( tileimageo,360,96, 150,22);

			String tstring = MnResource.GetString("Gracenote_CDDB_Width");
			// The resource string must hold a whole number in the Int16 range, otherwise
			// Convert.ToInt16 throws and construction fails.
			TitleW = System.Convert.ToInt16(tstring);

			int tab_count=0;

			// Tab order runs list, Accept, Cancel, Close (indexes 0 to 3).
			DownSclView.TabIndex = tab_count++;
			Acceptbtn.TabIndex = tab_count++;
			Cancelbtn.TabIndex = tab_count++;
			Closebtn.TabIndex = tab_count++;
			// From here on the Cancelbtn field refers to the same object as Closebtn.
			Cancelbtn=Closebtn;
		
			this.Activated+= new EventHandler(this.CDDBSel_Activated);
			this.Deactivate+= new EventHandler(this.CDDBSel_Deactivate);
			this.Resize += new EventHandler(this.CDDBSel_Resize);
		}

		/// <summary>
		/// Same construction as the CDDisc overload, but the Disc is stored in PDisc and passed to
		/// CDDBSelData, and the title strips are 139 instead of 150 pixels wide.
		/// </summary>
		public CDDBSel(Disc discobj)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.Font = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);

			PDisc = discobj;
			StaticDataMake();
			
			Stream xml;
			try 
			{
				xml = MnResource.GetXml("CDDBDlg.xml");
				PartsMan	= new MnPartsManager(this,xml,"CDDBSel");
				xml.Close();
			}
			catch 
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			Acceptbtn			= (MnButton)PartsMan.GetPartsObj("AcceptMatch");
			Acceptbtn.ButtonName= MnResource.GetString("CDDB_Accept");
			Acceptbtn.nameFont	= this.Font;
			Cancelbtn			= (MnButton)PartsMan.GetPartsObj("SelCancel");
			Cancelbtn.ButtonName= MnResource.GetString("Dlg_Cancel");
			Closebtn			= (MnButton)PartsMan.GetPartsObj("SelClose");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			PartsMan.MnButtonClick	+= new System.EventHandler(Btn_MnButtonClickEvent);

			Image VSclImage = MnResource.GetPicture("scroll_png");

			DownListView 			= new MnListView();
			DownListView.LineMode	= MnList.DispMode.LINE_FIRST;
			DownListView.LineSelect += new MnListView.LineSelectEventHandler( DownListView_LineSelect );

			DownListView.BackDraw	+= new MnList.BackDrawEventHandler( BackPaint );

			DownSclView			= new MnScrollView( DownListView );
			DownSclView.Location= new Point( AlbumBar.DrawRect.Left+2, AlbumBar.DrawRect.Bottom+2);
			DownSclView.Size	= new Size( PanelBackGround.DrawRect.Width-4, PanelBackGround.DrawRect.Height-4);
			DownListView.Size	= DownSclView.Size;
			DownSclView.TabStop = false;
			Image clip;
			clip = MnPaintLib.CreateClipImage( VSclImage, 60,  0, 12, 40);
			DownSclView.VsclBar.TopBtnSet = clip;
			clip = MnPaintLib.CreateClipImage( VSclImage, 72,  0, 12, 40);
			DownSclView.VsclBar.BottomBtnSet = clip;
			clip = MnPaintLib.CreateClipImage( VSclImage, 88,  0, 12, 26);
			DownSclView.VsclBar.SclBarImage = clip;
			clip = MnPaintLib.CreateClipImage( VSclImage, 104,  0, 12, 26);
			DownSclView.VsclBar.SclBoxImage = clip;
			this.Controls.Add( DownSclView );

			DownListMan		= new CDDBSelData( DownListView, PDisc );
			DownListMan.InitData();

			Image tileimage = MnResource.GetPicture("dialog_bar_e_png");

			Tileimg			= MnPaintLib.CreateClipImage( tileimage,360,120, 139,22);
			TileimgA		= MnPaintLib.CreateClipImage( tileimage,360,96, 139,22);

			String tstring = MnResource.GetString("Gracenote_CDDB_Width");
			TitleW = System.Convert.ToInt16(tstring);

			int tab_count=0;

			DownSclView.TabIndex = tab_count++;
			Acceptbtn.TabIndex = tab_count++;
			Cancelbtn.TabIndex = tab_count++;
			Closebtn.TabIndex = tab_count++;
			Cancelbtn=Closebtn;

			Activated+= new EventHandler(this.CDDBSel_Activated);
			Deactivate+= new EventHandler(this.CDDBSel_Deactivate);
			this.Resize += new EventHandler(this.CDDBSel_Resize);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only when called from Dispose; the base form gets
			// the call in both cases.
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(400, 272);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("CDRip_Menu_GetCDDBInfo");
			this.Text = MnResource.GetString("CDRip_Menu_GetCDDBInfo");
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SettingCD_Paint);
        }
		#endregion

		/// <summary>
		/// Builds the fixed geometry used by SettingCD_Paint and the layout code: three header bars
		/// side by side at y 59, a 378-by-145 background panel under them, a differently shaded
		/// panel under the artist column and a vertical divider at that column's right edge.
		/// </summary>
		protected override void	StaticDataMake()
		{
			base.StaticDataMake();
			//CDDBの文字背景バー	
			Image TitleBarImage;
			Image tileimage = MnResource.GetPicture("tripartition_png");
			TitleBarImage = MnPaintLib.CreateClipImage( tileimage, 0, 0, 26, 23 );
			// AlbumBar spans 147 pixels from x 11; each following bar starts at the previous bar's
			// DrawRect.Right, so the headers sit edge to edge with widths 147, 146 and 85.
			Rectangle R = new Rectangle( 11, 59, 147, TitleBarImage.Height );
			AlbumBar = new MnImageLine( TitleBarImage,
				new Size( 8, TitleBarImage.Height ),
				R, MnImageLine.DrawDirection.Horizon );
			
			Rectangle R1 = AlbumBar.DrawRect;
			R = new Rectangle( R1.Right, 59, 146, TitleBarImage.Height );
			ArtistBar = new MnImageLine( TitleBarImage,
				new Size( 8, TitleBarImage.Height ),
				R, MnImageLine.DrawDirection.Horizon );
			Rectangle R2 = ArtistBar.DrawRect;
			R = new Rectangle( R2.Right, 59, 85, TitleBarImage.Height );
			LangBar = new MnImageLine( TitleBarImage,
				new Size( 8, TitleBarImage.Height ),
				R, MnImageLine.DrawDirection.Horizon );
			// Left and right halves of the separator drawn where two header bars meet.
			TitleCenterImageL = MnPaintLib.CreateClipImage( tileimage, 27, 0, 8, 23 );
			TitleCenterImageR = MnPaintLib.CreateClipImage( tileimage, 36, 0, 8, 23 );

			//全体背景
			Image BackImg;
			BackImg = MnPaintLib.CreateClipImage( tileimage, 0, 64, 26, 26 );	
			Rectangle R0 = AlbumBar.DrawRect;
			// Starts under AlbumBar and spans all three columns.
			R = new Rectangle( R0.Left, AlbumBar.DrawRect.Bottom, 378,145);
			PanelBackGround = new MnFrameShadow( BackImg, 8, R );

			//下部のBox
			BackImg = MnPaintLib.CreateClipImage( tileimage, 32, 64, 26, 26 );	
			Rectangle R5 = ArtistBar.DrawRect;
			// Same top and height as PanelBackGround but only the artist column's width, so that
			// column is shaded apart from the others.
			R = new Rectangle( R5.Left, AlbumBar.DrawRect.Bottom,
				ArtistBar.DrawRect.Width , PanelBackGround.DrawRect.Height );
			PanelCenter = new MnFrameShadow( BackImg, 8, R );

			//language
			Image CenterLine;
			CenterLine = MnPaintLib.CreateClipImage( tileimage, 32, 64, 8, 26 );	
			Rectangle R6 = ArtistBar.DrawRect;
			// An 8-pixel strip ending at the artist column's right edge, dividing it from the
			// language column.
			R = new Rectangle( R6.Right - 8, ArtistBar.DrawRect.Bottom,
				8, PanelBackGround.DrawRect.Height);
			CenterLineDel = new MnImageLine( CenterLine,
				new Size( 8, 8 ),
				R, MnImageLine.DrawDirection.Vertical );
		}

		/// <summary>
		/// Draws back to front: caption, panels, divider, bars, separators, then column titles, so
		/// the titles land on top of the bars.
		/// </summary>
		private void SettingCD_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//背景再構築と書き換え
			String discstr= MnResource.GetString("CDDB_FoundDisc2");
			e.Graphics.DrawString(discstr, this.Font, new SolidBrush(ColDef.DLG_Title_BLACK), 9, 33);

			PanelBackGround.ShadowFillPaint(e.Graphics);
			PanelCenter.ShadowFillPaint(e.Graphics);
			CenterLineDel.LinePaint(e);
			AlbumBar.LinePaint(e);
			ArtistBar.LinePaint(e);
			LangBar.LinePaint(e);
			// Each separator pair straddles a boundary: the left half covers the last 8 pixels of
			// one bar, the right half the first 8 pixels of the next.
			e.Graphics.DrawImage(TitleCenterImageL, AlbumBar.DrawRect.Right - 8, 59);
			e.Graphics.DrawImage(TitleCenterImageR, AlbumBar.DrawRect.Right, 59);
			e.Graphics.DrawImage(TitleCenterImageL, ArtistBar.DrawRect.Right - 8, 59);
			e.Graphics.DrawImage(TitleCenterImageR, ArtistBar.DrawRect.Right, 59);
			String Ttile;
			Ttile = MnResource.GetString("CDDB_Album");
			e.Graphics.DrawString(Ttile, this.Font, new SolidBrush(ColDef.DLG_Title_WHITE),
				AlbumBar.DrawRect.Left +7, AlbumBar.DrawRect.Top+3);
			Ttile = MnResource.GetString("CDDB_Artist");
			e.Graphics.DrawString(Ttile, this.Font, new SolidBrush(ColDef.DLG_Title_WHITE),
				ArtistBar.DrawRect.Left +6, ArtistBar.DrawRect.Top+3);
			Ttile = MnResource.GetString("CDDB_Language");
			e.Graphics.DrawString(Ttile, this.Font, new SolidBrush(ColDef.DLG_Title_WHITE),
				LangBar.DrawRect.Left +5, LangBar.DrawRect.Top+3);
		}

		/// <summary>
		/// Fills the whole list with the panel colour, then a navy strip from x 142 to 288, 146
		/// pixels wide like ArtistBar, so the artist column stays shaded behind the rows.
		/// </summary>
		public void BackPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			SolidBrush backbrush = new SolidBrush(ColDef.PANEL_TOPBACK);
			Rectangle drawrect = new Rectangle(0, 0, DownListView.Width, DownListView.Height);
			e.Graphics.FillRectangle(backbrush, drawrect);

			backbrush = new SolidBrush(ColDef.DLG_BACK_NAVY);
			drawrect = new Rectangle(142, 0, 146, DownListView.Height);
			e.Graphics.FillRectangle(backbrush, drawrect);

		}

		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			// Names not listed here fall through and leave the dialog open.
			switch( ((MnButton)sender).Name )
			{
				case "AcceptMatch":
				{
					// Setting DialogResult before Close makes ShowDialog return this value.
					this.DialogResult = DialogResult.OK;
					Close();
				}
					break;
				case "SelCancel":
				case "SelClose":
				{
					this.DialogResult = DialogResult.Cancel;
					Close();
				}
					break;
			}
		}


		private void DownListView_LineSelect(object sender, MnListView.LineSelectEventArgs e)
		{
			SelNo = e.SelectLine - 1;
		}

		public int SelNo
		{
			get{
				return(selNo);
			}
			set{
				selNo = value;
			}
		}

		
		private void CDDBSel_Activated(object sender, System.EventArgs e)
		{
			// The close button is lighter while the dialog is active and darker (LGRAYD) while
			// inactive; Invalidate repaints with the change.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}
		private void CDDBSel_Deactivate(object sender, System.EventArgs e)
		{
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}
		private void CDDBSel_Resize(object sender, System.EventArgs e)
		{
			// Accept stays 35 pixels above the bottom edge and Close 2 pixels from the right at y
			// 3; the list gets a 5/4 pixel inset and is 6 pixels smaller than the background panel
			// each way.
			Acceptbtn.Location	 = new Point(11,this.Height - (35));
			Closebtn.Location = new System.Drawing.Point( this.Width - (Closebtn.Width+2), 3);
			DownSclView.Location= new Point( AlbumBar.DrawRect.Left+5, AlbumBar.DrawRect.Bottom+4);
			DownSclView.Size	= new Size(PanelBackGround.DrawRect.Width-6, PanelBackGround.DrawRect.Height-6);
			// The inner list is kept the same size as its scroll view.
			DownListView.Size	= DownSclView.Size;
		}
	}
}
