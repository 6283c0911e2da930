/*
 * Builds a search panel with three tabs (artist, album, track), each holding a text box, plus a
 * search button. On a click, the text in the active tab becomes a Like filter over every track in
 * the library, joined with a non-empty FilePath condition and sorted by Title1. The result goes
 * out through the TextSerch event, and a warning dialog follows when nothing matched. The button's
 * layout comes from an XML resource through MnPartsManager, and the background frame images are
 * clipped once in the static constructor and shared by all instances. StaticDataMake rebuilds the
 * frame geometry whenever the panel is resized.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Text;


using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog {
	public class TextSearchPanel : Panel {

		private MnButton			SearchBtn;

		//Parts Mng
		private MnPartsManager		PartsMan;
	
		//Tooltip
		private ToolTip				ScreenTool;

		/// <summary>
		/// Library source; every search filters its AllTracks collection.
		/// </summary>
		private MLibVirtual			MLibV;

		/// <summary>
		/// OnTab on this control picks the search field: 0 is artist, 1 is album and 2 is track,
		/// matching the order the panels are added to TabObje.
		/// </summary>
		private MnTabControl		tabView;
		private TextInputPanel		ArtistPanel;
		private TextInputPanel		AlbumPanel;
		private TextInputPanel		TrackPanel;


		///////////////////////////////////////////////////////////
		//Background image
		///////////////////////////////////////////////////////////
		private static int		BackTopGradH;
		/// <summary>
		/// Cached heights of the clipped images, used by StaticDataMake to size and place the
		/// gradient strip.
		/// </summary>
		private static int		BackTopGradSizeH;
		private static Image	BackTopImage;
		private static Image	BackTopGradSize;
		private static Image	BackTopShadow;
		private static Image	BackTopGrad;



		//Background frame
		private MnFrameShadow		TopFrame;
		private MnImageLine			TopGradLineSize;
		private MnImageLine			TopGradLine;

		/// <summary>
		/// Runs once per process, so every instance shares these clips of "window_png" rather than
		/// clipping again for each panel.
		/// </summary>
		static TextSearchPanel() {
			//Get Resource
			Image	im = MnResource.GetPicture( "window_png" );
			//TOP
			BackTopImage	= MnPaintLib.CreateClipImage( im, 0, 0, 26, 26 );
			BackTopGradSize	= MnPaintLib.CreateClipImage( im, 0, 32, 26, 74 );
			BackTopGradSizeH= BackTopGradSize.Height;
			BackTopShadow	= MnPaintLib.CreateClipImage( im, 22, 32, 4, 74 );
			BackTopGrad		= MnPaintLib.CreateClipImage( im, 0, 112, 26, 74 );
			BackTopGradH	= BackTopGrad.Height;
		}

		////////////////////////////////////////////////////
		//Constracter
		////////////////////////////////////////////////////
		public TextSearchPanel(MLibVirtual mvir) {
			// Kept for the click handler, which reads AllTracks from it on each search.
			MLibV = mvir;

			// These styles together give flicker-free custom painting, since OnPaint draws the
			// frame shadow itself.
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.DoubleBuffer, true );

			Stream st;


			//XMLファイルを開く
			try {
				// The stream is closed once MnPartsManager has read the "SearchRfnTextPanel"
				// section. An open or parse failure is only traced.
				st = MnResource.GetXml( "FileImport2.xml" );
				
				//XML解析スレッドを走らせる
				PartsMan = new MnPartsManager( this, st, "SearchRfnTextPanel" );

				st.Close();
			} catch {
				Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}

			// SearchBtn exists only as a part built from the XML, so PartsMan must be set up
			// before this line.
			SearchBtn		= (MnButton)PartsMan.GetPartsObj( "Search" );
			FontFamily	Ft		= new FontFamily("Arial");

			//Set Parameter
			SearchBtn.ButtonName	= MnResource.GetString( "Search_SearchBtn" );

			//Edit
			SearchBtn.MnButtonClickEvent	+= new EventHandler( SearchBtn_MnButtonClickEvent );

			//Artist
			ArtistPanel				= new TextInputPanel();
			// The 100x100 sizes are temporary; OnResize replaces them with sizes taken from the
			// tab control.
			ArtistPanel.Size		= new System.Drawing.Size(100, 100);
			ArtistPanel.BackColor	= ColDef.BACK_COLOR_BULE;
			ArtistPanel.BackDraw	+= new TextInputPanel.BackDrawEventHandler( ArtistPanel_BackDraw );

			//Album
			AlbumPanel				= new TextInputPanel();
			AlbumPanel.Size			= new System.Drawing.Size(100, 100);
			AlbumPanel.BackColor	= ColDef.BACK_COLOR_BULE;
			AlbumPanel.BackDraw		+= new TextInputPanel.BackDrawEventHandler( AlbumPanel_BackDraw );

			//Track
			TrackPanel				= new TextInputPanel();
			TrackPanel.Size			= new System.Drawing.Size(100, 100);
			TrackPanel.BackColor	= ColDef.BACK_COLOR_BULE;
			TrackPanel.BackDraw		+= new TextInputPanel.BackDrawEventHandler( TrackPanel_BackDraw );

			//TabControl
			tabView	= new MnTabControl();
			tabView.Location	= new System.Drawing.Point(7, 7);
			tabView.Size		= new System.Drawing.Size(100, 100);
			// Three tabs, matching the three panels in alist and the three names in sar.
			tabView.TabNum		= 3;

			//Set Parameter
			Image	im	= MnResource.GetPicture("tripartition_png");
			// Each tab-bar piece comes from "tripartition_png". The left, center and right pieces
			// sit at x 0, 32 and 64; the off, on and on-focused states sit at y 104, 152 and 176.
			tabView.OnBarLeft	= MnPaintLib.CreateClipImage( im, 0, 152, 26, 23 );
			tabView.OnBarLeftFocus	= MnPaintLib.CreateClipImage( im, 0, 176, 26, 23 );
			tabView.OffBarLeft	= MnPaintLib.CreateClipImage( im, 0, 104, 26, 23 );
			tabView.OnBarCenter	= MnPaintLib.CreateClipImage( im, 32, 152, 26, 23 );
			tabView.OnBarCenterFocus	= MnPaintLib.CreateClipImage( im, 32, 176, 26, 23 );
			tabView.OffBarCenter	= MnPaintLib.CreateClipImage( im, 32, 104, 26, 23 );
			tabView.OnBarRight	= MnPaintLib.CreateClipImage( im, 64, 152, 26, 23 );
			tabView.OnBarRightFocus	= MnPaintLib.CreateClipImage( im, 64, 176, 26, 23 );
			tabView.OffBarRight	= MnPaintLib.CreateClipImage( im, 64, 104, 26, 23 );
			tabView.frameimg	= MnPaintLib.CreateClipImage( im, 0, 64, 26, 26 );
			tabView.shadowimg	= MnPaintLib.CreateClipImage( im, 0, 91, 26, 8 );

			// The artist tab is selected at start.
			tabView.OnTab		= 0;
			tabView.PanelLocation	= new Point( 5, 27 );
			
			// The list order fixes which panel each tab index shows, and the click handler's
			// switch relies on that same order.
			ArrayList	alist	= new ArrayList();
			alist.Add( ArtistPanel );
			alist.Add( AlbumPanel );
			alist.Add( TrackPanel );

			tabView.TabObje	= alist;
			string[]	sar	= new string[3];
			sar[0]	= MnResource.GetString("Search_ARTIST");
			sar[1]	= MnResource.GetString("Search_ALBUM");
			sar[2]	= MnResource.GetString("Search_TRACK");
			tabView.TabName		= sar;
			tabView.StringF		= true;
			tabView.PFont		= new Font(Ft, (float)14, FontStyle.Regular, GraphicsUnit.Pixel);

			this.Controls.Add( tabView );

			//TabIndex Set
			int	TabCnt	= 1;
			// The tab control gets tab index 1 and the search button gets 2.
			tabView.TabIndex	= TabCnt++;
			SearchBtn.TabIndex	= TabCnt;

			//////////////////////////////////////////////
			//Edit obj.Tooltip
			//////////////////////////////////////////////
			ScreenTool					= new ToolTip();
			ScreenTool.SetToolTip( SearchBtn, MnResource.GetString("Tool_TextSearchBtn") );


			//////////////////////////////////////////////
			//Make for the BackGround static opject
			//////////////////////////////////////////////
			StaticDataMake();
			
		}

		
		////////////////////////////////////////////////////
		//OVER RIDE for the DRAW
		////////////////////////////////////////////////////
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			base.OnPaint( e );

			////////////////////////////////////////////////////
			//Margin drawing
			////////////////////////////////////////////////////
			TopFrame.ShadowFillPaint( e.Graphics );

		}




		////////////////////////////////////////////////////////////
		//Function for the Back Ground Image Make.
		////////////////////////////////////////////////////////////
		private void StaticDataMake() {
			// Builds the frame and gradient strips from the current Width and Height. It is called
			// from the constructor and again from each OnResize, so the geometry follows the panel
			// size.
			Rectangle		NRect, GrRect;
			int				Gy, Gh;



			//Top
			CulcGradHeight( Height, BackTopGradH, out Gy, out Gh );
			// The shadow frame covers the whole client area, and the gradient strip is placed at
			// the bottom using the result of CulcGradHeight.
			NRect		= new Rectangle( 0, 0, Width, Height );
			TopFrame	= new MnFrameShadow( BackTopImage, 8, NRect );
			GrRect		= new Rectangle( 0, Gy, Width, Gh );
			TopGradLineSize	= new MnImageLine( BackTopGradSize, new Size(8, BackTopGradSizeH), GrRect, MnImageLine.DrawDirection.Horizon );
			TopGradLine		= new MnImageLine( BackTopGrad, new Size(8, BackTopGradH), GrRect, MnImageLine.DrawDirection.Horizon );
			
		}

		////////////////////////////////////////////////////////////////
		//OVER RIDE for the Resized
		////////////////////////////////////////////////////////////////
		protected override void OnResize(EventArgs e) {
			//static data make
			StaticDataMake();


			//ConTrol position
			tabView.Size		= new Size( Width - 14, 90 );
			// Example: at Width 300, tabView becomes 286x90 and each input panel becomes 278x57
			// (90 - 23 - 10). The button is right-aligned under the tab control with a 6 pixel
			// gap.
			ArtistPanel.Size	= new Size( tabView.Width - 8, tabView.Height - 23 - 10 );
			AlbumPanel.Size		= new Size( tabView.Width - 8, tabView.Height - 23 - 10 );
			TrackPanel.Size		= new Size( tabView.Width - 8, tabView.Height - 23 - 10 );
			SearchBtn.Location	= new Point(tabView.Right - SearchBtn.Width, tabView.Bottom + 6);

			tabView.Invalidate();
			ArtistPanel.Invalidate();
			AlbumPanel.Invalidate();
			TrackPanel.Invalidate();

			// The base call comes after the layout, so Resize subscribers already see the new
			// child sizes.
			base.OnResize( e );
		}

		/// <summary>
		/// Fits the gradient to the bottom of a strip of height h. Example with gradH 74: h 200
		/// gives gradLocY 126 and calGradH 74, while h 50 gives gradLocY 0 and calGradH 50, which
		/// clips the gradient to the panel.
		/// </summary>
		private void CulcGradHeight(int h, int gradH, out int gradLocY, out int calGradH) {
			if ( h <= gradH ) {
				calGradH	= h;
				gradLocY	= 0;
			} else {
				calGradH	= gradH;
				gradLocY	= h - gradH;
			}
		}

		////////////////////////////////////////////////////////////////
		//Button Click で、テキスト検索を実行する
		////////////////////////////////////////////////////////////////
		private void SearchBtn_MnButtonClickEvent(object sender, EventArgs e) {
			// These stay null when the active tab's text is empty or OnTab is out of range. In
			// that case no event is raised and no warning is shown.
			TrackCollection		tcol	= null;
			FilterOperation		fil		= null;
			SortOperation		sort	= null;

			//適切なTabが反転しているかどうか
			switch ( tabView.OnTab ) {
				case 0:
					//Artist Serch
					if ( ArtistPanel.TextBox.Text != null && ArtistPanel.TextBox.Text.Length != 0 ) {
						// Like matching on the artist field; &= adds the file-path condition to
						// the same filter.
						fil		= new FilterOperation( Property.Artist1, Operator.Like, ArtistPanel.TextBox.Text );
						// Besides the text match, only tracks with a file are kept (not those of a disc in the drive).
						fil		&= new FilterOperation( Property.FilePath, Operator.NotEqual, "" );
						sort	= new SortOperation( Property.Title1, true );
						tcol	= (TrackCollection)MLibV.AllTracks.GetFilterCollection( fil, sort );

						// Subscribers get the result even when it is empty, and they receive it
						// before the no-hit dialog opens.
						OnTextSerch( new TextSerchEventArgs( tcol ) );
					}
					break;
				case 1:
					//Album Serch
					if ( AlbumPanel.TextBox.Text != null && AlbumPanel.TextBox.Text.Length != 0 ) {
						fil		= new FilterOperation( Property.DiscName, Operator.Like, AlbumPanel.TextBox.Text );
						fil		&= new FilterOperation( Property.FilePath, Operator.NotEqual, "" );
						sort	= new SortOperation( Property.Title1, true );
						tcol	= (TrackCollection)MLibV.AllTracks.GetFilterCollection( fil, sort );

						OnTextSerch( new TextSerchEventArgs( tcol ) );
					}
					break;
				case 2:
					//Track Serch
					if ( TrackPanel.TextBox.Text != null && TrackPanel.TextBox.Text.Length != 0 ) {
						fil		= new FilterOperation( Property.Title1, Operator.Like, TrackPanel.TextBox.Text );
						fil		&= new FilterOperation( Property.FilePath, Operator.NotEqual, "" );
						sort	= new SortOperation( Property.Title1, true );
						tcol	= (TrackCollection)MLibV.AllTracks.GetFilterCollection( fil, sort );

						OnTextSerch( new TextSerchEventArgs( tcol ) );
					}
					break;

				default:
					break;
			}
			
			//検索件数が無い場合?
			if ( tcol != null && tcol.Count == 0 ) {
				//Set Err dialog
				string		Errstr	= MnResource.GetString( "Search_Err3" );

				//display err message.
				MessageBoxDlg			MBox;

				// A warning box with a single OK button; ShowDialog blocks until the user closes
				// it.
				MBox = new MessageBoxDlg( MnResource.GetString( "Warning_title" ), Errstr, "W", DialogResult.OK, "", System.Windows.Forms.DialogResult.OK, MnResource.GetString( "Dlg_OK" ) );

				MBox.ShowDialog();
			}
		}

		////////////////////////////////////////////////////////////////
		//Text serch event
		////////////////////////////////////////////////////////////////
		public delegate void TextSerchEventHandler(object sender, TextSerchEventArgs e);
		/// <summary>
		/// Carries the filtered, sorted track collection from a search. HitTracks is writable, so a
		/// handler can replace it.
		/// </summary>
		public class TextSerchEventArgs : EventArgs {
			private TrackCollection		PHitTracks;

			public TextSerchEventArgs( TrackCollection hitTracks ) {
				PHitTracks	= hitTracks;
			}

			public TrackCollection HitTracks {
				get { return PHitTracks; }
				set { PHitTracks = value; }
			}
		}

		////////////////////////////////////////////////////////////////
		//Event Serch
		////////////////////////////////////////////////////////////////
		public event TextSerchEventHandler	TextSerch;
		/// <summary>
		/// The null check skips raising the event when nothing is subscribed.
		/// </summary>
		private void OnTextSerch(TextSerchEventArgs e) {
			if ( TextSerch != null ) {
				TextSerch(this, e);
			}
		}

		////////////////////////////////////////////////////////////////
		//Back Draw -- Artist Panel
		////////////////////////////////////////////////////////////////
		private void ArtistPanel_BackDraw(object sender, PaintEventArgs e) {
			// The three BackDraw handlers differ only in which panel they describe. Each passes
			// that panel's location and size, with this panel's Height, to the shared blue
			// background painter.
			Point		gp		= new Point( ArtistPanel.Location.X, ArtistPanel.Location.Y );
			Screen.DialogScreen2.CntrlBlueBackDraw( gp, ArtistPanel.Size, e.Graphics, Height );
		}

		////////////////////////////////////////////////////////////////
		//Back Draw -- Album Panel
		////////////////////////////////////////////////////////////////
		private void AlbumPanel_BackDraw(object sender, PaintEventArgs e) {
			Point		gp		= new Point( AlbumPanel.Location.X, AlbumPanel.Location.Y );
			Screen.DialogScreen2.CntrlBlueBackDraw( gp, AlbumPanel.Size, e.Graphics, Height );
		}

		////////////////////////////////////////////////////////////////
		//Back Draw -- Track Panel
		////////////////////////////////////////////////////////////////
		private void TrackPanel_BackDraw(object sender, PaintEventArgs e) {
			Point		gp		= new Point( TrackPanel.Location.X, TrackPanel.Location.Y );
			Screen.DialogScreen2.CntrlBlueBackDraw( gp, TrackPanel.Size, e.Graphics, Height );
		}

		////////////////////////////////////////////////////////////////
		//Property
		////////////////////////////////////////////////////////////////
		public int LimitHeigt {
			// A fixed value that does not depend on the current size or contents.
			get { return 400; }
		}
	}
}
