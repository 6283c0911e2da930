/*
 * Borderless dialog form that paints its own frame and handles moving and resizing by mouse. Bar
 * and background images are built once in the static constructor from resource pictures and shared
 * by all instances. Each instance wraps them in MnImageLine strips sized to the form, and the
 * Resize handler rebuilds those strips and the 4-pixel edge hit rectangles before repainting.
 * Mouse-down picks a resize edge or records a drag point, mouse-move then moves or resizes the
 * form, and mouse-up ends both. Activation switches between two header and footer looks, Escape
 * sets a Cancel result, and Limit sets a minimum size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting.Common;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.Screen
{
	/// <summary>
	/// ダイアログ画面.
	/// </summary>
	public class DialogScreen : System.Windows.Forms.Form
	{
		// 定数.
		public const		int			RESIZEWIDTH			= 4;			// リサイズ幅.

		private System.ComponentModel.Container components;
		/// <summary>
		/// NONE while no resize drag is running; mouse-down on an edge sets it and mouse-up clears
		/// it.
		/// </summary>
		private ResizeDirection ResizeDir;							// リサイズ方向.
		private Rectangle	RsRectTop;								// 上枠部矩形.
		private Rectangle	RsRectLeft;								// 左枠部矩形.
		private Rectangle	RsRectRight;							// 右枠部矩形.
		private Rectangle	RsRectBottom;							// 下枠部矩形.
		private Rectangle	RsRectEdge;								// 右下エッジ部矩形.
		/// <summary>
		/// Screen position of the cursor at the last resize step; each resize delta is measured
		/// from it.
		/// </summary>
		private Point		StartPoint;								// 開始位置.
		/// <summary>
		/// Client position where a move drag started; the form is shifted so this point stays under
		/// the cursor.
		/// </summary>
		private	Point		MouseDownPoint;							// マウスがダウンされたときの位置.
		/// <summary>
		/// Set by left-button down and cleared by left-button up; window moving happens only while
		/// it is set.
		/// </summary>
		private bool		MouseIsDown;							// Mouse状態フラグ.

		/// <summary>
		/// HeadBarA and FootBarA are painted while the form is active, HeadBar and FootBar while it
		/// is not.
		/// </summary>
		private MnImageLine HeadBarA;
		private MnImageLine HeadBar;
		private MnImageLine FootBar;
		private MnImageLine FootBarA;

		private static Image WhiteFlat;
		private static int	WhiteFlatH;
		private static int	WhiteFlatW;
		private MnImageLine		 WhiteImageRep;						// わくの部分.
		private static Image WhiteBack;
		private static int	WhiteBackH;

		/// <summary>
		/// Chooses the active or inactive header, footer, title image and text color at paint time.
		/// </summary>
		private bool ActiveF;

		private static Image HeaderImage;
		private static int	HeaderImageH;
		private static Image HeaderImageA;
		private static int	HeaderImageW;
		private static Image FooterImage;
		private static int	FooterImageH;
		private static Image FooterImageA;
		private static int	FooterImageW;

		private static Image ResizeImage;
		private static int	 ResizeImageW;
		private static int	 ResizeImageH;

		/// <summary>
		/// Painting draws PTitleimgA while the form is active and PTitleimg while it is inactive.
		/// </summary>
		private Image		PTitleimg;							// タイトルイメージ.(acitive時)
		private Image		PTitleimgA;							// タイトルイメージ.(Deacitive時)
		private int			PTitleX;							// タイトルの左端.
		private string		PTitleStr;							// タイトル文字列.
		private	Color		PStrColA				= ColDef.BARBTN_STRING_WHITE;
		private	Color		PStrCol					= ColDef.BARBTN_STRING_GRAY;
		/// <summary>
		/// Title font, kept apart from the form's Font that the constructor sets.
		/// </summary>
		private	Font		PStrFont				= new Font(new FontFamily( "Arial" ), 14, FontStyle.Regular, GraphicsUnit.Pixel );

		/// <summary>
		/// Minimum size; it is empty by default, so no minimum applies until Limit is set.
		/// </summary>
		private	Size		limit;									// 下限サイズ.

		// リサイズの方向を定義する
		private enum ResizeDirection { 
			NONE,					// リサイズは行われていない
			TOP,					// 上辺からのリサイズ
			LEFT,					// 左辺からのリサイズ
			RIGHT,					// 右辺からのリサイズ
			BOTTOM,					// 下辺からのリサイズ
			EDGE					// 右下の角からのリサイズ
		};


		/// <summary>
		/// Runs once before the first instance is created. Header and footer are built from the
		/// same source regions of the bar picture, and the size fields cache the resulting image
		/// sizes.
		/// </summary>
		static DialogScreen()
		{
			// イメージを読み込みタイル化する.
			Image	whitetileimg	= MnResource.GetPicture( "backgorundpng" );
			Image	bartileimg		= MnResource.GetPicture( "dialog_barpng"  );
			Image	btntileimg		= MnResource.GetPicture( "button_windowpng"  );

			HeaderImage   = MnPaintLib.CreateClipImage( bartileimg, 752, 72, 26, 22 );
			HeaderImageA  = MnPaintLib.CreateClipImage( bartileimg, 752, 48, 26, 22 );
			HeaderImageH  = HeaderImage.Height;
			HeaderImageW  = HeaderImage.Width;
			FooterImage   = MnPaintLib.CreateClipImage( bartileimg, 752, 72, 26, 22 );
			FooterImageA  = MnPaintLib.CreateClipImage( bartileimg, 752, 48, 26, 22 );
			FooterImageH  = FooterImage.Height;
			FooterImageW  = FooterImage.Width;
			ResizeImage  = MnPaintLib.CreateClipImage( btntileimg, 95, 19, 19, 19 );
			ResizeImageW = ResizeImage.Width;
			ResizeImageH = ResizeImage.Height;

			WhiteFlat  = MnPaintLib.CreateClipImage( whitetileimg, 64, 192, 32, 32 );
			WhiteFlatH = WhiteFlat.Height;
			WhiteFlatW = WhiteFlat.Width;
			WhiteBack  = MnPaintLib.CreateClipImage( whitetileimg, 480,  0, 11, 300 );
			WhiteBackH = WhiteBack.Height;
		}

		public DialogScreen()
		{
			InitializeComponent();
			
			// ウインドウスタイルの設定.
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.DoubleBuffer, true );
			
			// フォントの作成.
			FontFamily	ff  = new FontFamily( "Arial" );
			Font		fnt = new Font(ff,14, FontStyle.Regular, GraphicsUnit.Pixel );
			
			// フォントの作成.
			Font		=   fnt		;

			// テーブルヘッダー.
			StaticDataMake();
			// Bars, hit rectangles and the background strip must exist before the first paint; the
			// Resize hook keeps them in step with later size changes.
			ResizeRectCulc();

			this.Resize += new EventHandler(SearchDlg_Resize);
			
			ActiveF = true;

			BackGroundMake();
		}

		private void StaticDataMake()
		{
			// ヘッダー.
			Rectangle	rect;
			rect	= new Rectangle(0, 0, this.Width, HeaderImageH);
            // Both header bars span the full width at the top. The segment size passed is one
            // third of the image width less 2; e.g. a 32-pixel image gives 10.
            HeadBar  = new MnImageLine( HeaderImage, new Size((HeaderImageW - 2)/3, HeaderImageH), rect, MnImageLine.DrawDirection.Horizon);
            HeadBarA = new MnImageLine(HeaderImageA, new Size((HeaderImageW - 2)/3, HeaderImageH), rect, MnImageLine.DrawDirection.Horizon);
			// フッター.
			rect	= new Rectangle(0, this.Height - FooterImageH, this.Width, FooterImageH);
            // Footer bars cover the bottom FooterImageH pixels, so their position depends on
            // Height.
            FootBar  = new MnImageLine( FooterImage, new Size((FooterImageW - 2)/3, FooterImageH), rect, MnImageLine.DrawDirection.Horizon);
            FootBarA = new MnImageLine(FooterImageA, new Size((FooterImageW - 2)/3, FooterImageH), rect, MnImageLine.DrawDirection.Horizon);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogScreen));
			this.SuspendLayout();
			// 
			// DialogScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(640, 640);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogScreen";
			this.Text = "Search";
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			BackGroundPaintG(pe.Graphics);

			base.OnPaint(pe);
		}

		/// <summary>
		/// 最小サイズの制限.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// Raising the size to the minimum assigns Width or Height, which causes a nested
			// resize before this call continues.
			if (limit.Width > this.Width)
			{
				this.Width  = limit.Width ;
			}
			if (limit.Height > this.Height)
			{
				this.Height = limit.Height;
			}
			
			base.OnResize(e);
		}

		private void BackGroundPaintG( Graphics g ) 
		{
			SizeF	leng;

			Brush	stringcolb		= new SolidBrush(PStrColA);
			Brush	stringcolbgray	= new SolidBrush(PStrCol);

			// 背景.
			MnPaintLib.PatternDraw(g, 
				WhiteFlat,
				new Rectangle( 0, 0, this.Width, this.Height),
				new Rectangle( 0, 0, WhiteFlatW, WhiteFlatH ));

			// 背景のわくブロック.
			WhiteImageRep.LinePaintG( g );

			// Layers are drawn in order: tiled background, top frame strip, then the header, title
			// and footer for the current state, so each later layer covers the earlier ones.
			if ( ActiveF == true )
			{
				// ヘッダー.
				HeadBarA.LinePaintG(g );

				if (PTitleimgA != null)
				{
					// ウインドウのタイトルイメージ.
					g.DrawImage(PTitleimgA, PTitleX ,( HeaderImageH - PTitleimgA.Height ) / 2);
				}
				// Title text sits 3 pixels right of the title image, or of TitleX when there is
				// none, and is centered in the header height using its measured height.
				if (PTitleStr != null)
				{
					// フォント描画幅を取得する
					leng	= g.MeasureString( PTitleStr, PStrFont, new SizeF(Width, Height) );
					// ウインドウのタイトル文字列.
					g.DrawString(PTitleStr, PStrFont, stringcolb,
						PTitleX + (PTitleimgA != null ? PTitleimgA.Width : 0) + 3, ( HeaderImageH - leng.Height ) / 2);
				}

				// フッター.
				FootBarA.LinePaintG( g );
			}
			else
			{
				// ヘッダー.
				HeadBar.LinePaintG(g );

				if (PTitleimg != null)
				{
					// ウインドウのタイトルイメージ.
					g.DrawImage(PTitleimg, PTitleX ,( HeaderImageH - PTitleimg.Height ) / 2);
				}
				if (PTitleStr != null)
				{
					// フォント描画幅を取得する
					leng	= g.MeasureString( PTitleStr, PStrFont, new SizeF(Width, Height) );
					// ウインドウのタイトル文字列.
					g.DrawString(PTitleStr, PStrFont,stringcolbgray,
						PTitleX + (PTitleimg != null ? PTitleimg.Width : 0) + 3, ( HeaderImageH - leng.Height ) / 2);
				}
				// フッター.
				FootBar.LinePaintG( g );
			}

			// リサイズイメージ.
			g.DrawImage(ResizeImage, this.Width - ResizeImageW - 2, ( FooterImageH - ResizeImageH ) / 2 + FootBar.DrawRect.Top);
			// The resize grip above sits 2 pixels from the right edge, centered in the footer. The
			// border uses Width-1 and Height-1 so the one-pixel pen stays inside the form.
			g.DrawRectangle(new Pen(Color.FromArgb(129,125,125),1.0f), 0, 0, this.Width-1, this.Height-1);
		}

		/// <summary>
		/// アクティベート.
		/// </summary>
		protected override void OnActivated( EventArgs e )
		{	
			// The repaint switches the header, title and footer to the active look.
			ActiveF   = true;

			this.Invalidate();
		
			base.OnActivated(e);
		}

		/// <summary>
		/// 非アクティベート.
		/// </summary>
		protected override void OnDeactivate( EventArgs e )
		{
			ActiveF   = false;

			this.Invalidate();

			base.OnDeactivate(e);
		}

		private void BackGroundMake()
		{
			Rectangle	rect;

			rect			= new Rectangle(0, 0, this.Width, WhiteBackH);
			// Top strip across the full width, WhiteBackH high, with a 3-pixel segment size.
			WhiteImageRep	= new MnImageLine(WhiteBack, new Size(3, WhiteBackH), rect, MnImageLine.DrawDirection.Horizon);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Point clickp = new Point(e.X, e.Y);

			// The corner square lies inside both the right and bottom strips, so it is tested
			// first; a click in the top-left corner matches TOP before LEFT.
			if (RsRectEdge.Contains(clickp))
			{
				Cursor = Cursors.SizeNWSE;
				ResizeDir = ResizeDirection.EDGE;
			}
			else if (RsRectTop.Contains(clickp))
			{
				Cursor = Cursors.SizeNS;
				ResizeDir = ResizeDirection.TOP;
			}
			else if (RsRectBottom.Contains(clickp))
			{
				Cursor = Cursors.SizeNS;
				ResizeDir = ResizeDirection.BOTTOM;
			}
			else if (RsRectLeft.Contains(clickp))
			{
				Cursor = Cursors.SizeWE;
				ResizeDir = ResizeDirection.LEFT;
			}
			else if (RsRectRight.Contains(clickp))
			{
				Cursor = Cursors.SizeWE;
				ResizeDir = ResizeDirection.RIGHT;
			}
			else
			{
				// どの方向でもない場合
				// ウインドウを移動させるためクリック位置を記憶
				MouseDownPoint = clickp;
			}

			// A press of any button on an edge starts a resize. The screen cursor position becomes
			// the reference, and mouse capture keeps move events coming after the cursor leaves
			// the form.
			if (ResizeDir != ResizeDirection.NONE)
			{
				// リサイズを行う場合
				StartPoint = Cursor.Position;
				Capture = true;
			}
			// Only the left button enables moving.
			if (e.Button == MouseButtons.Left)
			{
				MouseIsDown = true;
			}

			base.OnMouseDown (e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{

			Point mousep;

			mousep	= new Point(e.X, e.Y);

			// e.X and e.Y are client coordinates, which shift as the form moves, so the offset
			// from the grab point is the step still needed; e.g. grabbed at (50,10) and now at
			// (60,12), the form moves 10 right and 2 down.
			if (ResizeDir == ResizeDirection.NONE && MouseIsDown)
			{
				// ウインドウの移動
				Top  = Top  + (e.Y - MouseDownPoint.Y);
				Left = Left + (e.X - MouseDownPoint.X);
			}

			// 移動・リサイズの判別と、カーソル形式の決定
			MouseCursorChange (mousep);
			base.OnMouseMove (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				MouseIsDown = false;
			}

			// Drag state is reset on release of any button, so any release ends a resize.
			StartPoint = Point.Empty;
			Capture = false;
			ResizeDir = ResizeDirection.NONE;

			base.OnMouseUp (e);
		}


		/// <summary>
		/// 
		/// リサイズ能となる矩形を計算する
		/// 
		/// マウスで指定できる
		/// 
		/// クライアント領域の一部をリサイズ領域とし、上下左右と
		/// 
		/// 右下の位置に矩形を作成した
		/// 
		/// </summary>
		private void ResizeRectCulc()
		{
			// Four-pixel strips run along each edge, plus a bottom-right square; e.g. at 640x640
			// the right strip starts at x 636 and the corner is (636,636,4,4).
			RsRectTop      = new Rectangle( 0, 0                , this.Width , RESIZEWIDTH );
			RsRectLeft     = new Rectangle( 0, 0                , RESIZEWIDTH, this.Height );
			RsRectRight    = new Rectangle( this.Width - RESIZEWIDTH, 0, RESIZEWIDTH, this.Height );
			RsRectBottom   = new Rectangle( 0, this.Height - RESIZEWIDTH, this.Width , RESIZEWIDTH );
			RsRectEdge     = new Rectangle( this.Width - RESIZEWIDTH, this.Height - RESIZEWIDTH, RESIZEWIDTH, RESIZEWIDTH );
		}

		/// <summary>
		/// 
		/// マウスで指定できる位置により
		/// 
		/// カーソル形状を変える
		/// 
		/// </summary>
		void MouseCursorChange(Point mousep)
		{
			// The cursor shape follows the hover position only while no resize is running; during
			// a resize it keeps the shape set at mouse-down.
			if (ResizeDir == ResizeDirection.NONE)
			{
				if (RsRectEdge.Contains(mousep))
				{
					this.Cursor = Cursors.SizeNWSE;
				}
				else if (RsRectTop.Contains(mousep))
				{
					this.Cursor = Cursors.SizeNS;
				}
				else if (RsRectBottom.Contains(mousep))
				{
					this.Cursor = Cursors.SizeNS;
				}
				else if (RsRectLeft.Contains(mousep))
				{
					this.Cursor = Cursors.SizeWE;
				}
				else if (RsRectRight.Contains(mousep))
				{
					this.Cursor = Cursors.SizeWE;
				}
				else
				{
					this.Cursor = Cursors.Default;
				}
			}

			// ウインドウのリサイズ処理
			WinResize();
		}

	
		/// <summary>
		/// 
		/// ウインドウのリサイズ処理
		/// 
		/// </summary>
		private void WinResize()
		{
			// Called on every mouse move; returns at once unless a resize drag is running.
			if (ResizeDir == ResizeDirection.NONE)
			{
				return;
			}

			// Cursor.Position is in screen coordinates, so the delta does not change when the form
			// moves under the cursor.
			Point p = Cursor.Position;
			if (ResizeDir == ResizeDirection.EDGE)
			{
				Width  = Width  + (p.X - StartPoint.X);
				Height = Height + (p.Y - StartPoint.Y);
			}
			else if (ResizeDir == ResizeDirection.TOP)
			{
				// Dragging the top edge up 5 pixels adds 5 to Height and moves Top up 5, keeping
				// the bottom edge in place; LEFT does the same horizontally.
				Height = Height + (StartPoint.Y - p.Y);
				Top    = Top    + (p.Y - StartPoint.Y);
			}
			else if (ResizeDir == ResizeDirection.BOTTOM)
			{
				Height = Height + (p.Y - StartPoint.Y);
			}
			else if (ResizeDir == ResizeDirection.LEFT)
			{
				Width  = Width  + (StartPoint.X - p.X);
				Left   = Left   + (p.X - StartPoint.X);
			}
			else if (ResizeDir == ResizeDirection.RIGHT)
			{
				Width  = Width  + (p.X - StartPoint.X);
			}
			// Moving the reference makes each step apply only the motion since the previous mouse
			// move.
			StartPoint = p;
		}

		private void SearchDlg_Resize(object sender, System.EventArgs e)
		{									 
			// All size-dependent geometry is rebuilt before invalidating, so the next paint and
			// hit tests use the new size.
			StaticDataMake();
			BackGroundMake();
			ResizeRectCulc();
			this.Invalidate();
		}

		public void Panel_MouseAttach( object sender, EventArgs e)
		{
		}

		/// <summary>
		/// 
		/// キーボードプレビューをする.
		/// 
		/// </summary>
		protected override bool ProcessKeyPreview( ref System.Windows.Forms.Message m )
		{
			// Raises this form's own key events for keystrokes aimed at child controls, so OnKeyUp
			// sees Escape even when a child has focus.
			this.ProcessKeyEventArgs(ref m);
			
			return base.ProcessKeyPreview (ref m);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			Keys k = e.KeyCode;

			// For a form shown with ShowDialog, setting DialogResult closes it and returns Cancel.
			if ( k == Keys.Escape )
			{
				// Escapeキー.
				this.DialogResult = DialogResult.Cancel;
			}

			base.OnKeyUp (e);
		}

		/// <summary>
		/// Title image used while inactive. These setters do not repaint, so a change shows at the
		/// next paint.
		/// </summary>
		public Image Tileimg
		{
			get{
				return PTitleimg;
			}
			set{
				PTitleimg = value;
			}
		}

		/// <summary>
		/// Title image used while the form is active.
		/// </summary>
		public Image TileimgA
		{
			get{
				return PTitleimgA;
			}
			set{
				PTitleimgA = value;
			}
		}

		public int TitleX
		{
			get{
				return PTitleX;
			}
			set{
				PTitleX = value;
			}
		}

		public string TitleStr
		{
			get{
				return PTitleStr;
			}
			set{
				PTitleStr = value;
			}
		}

		/// <summary>
		/// 
		/// Color.
		/// 
		/// </summary>
		public Color StrColA
		{
			get{
				return PStrColA;
			}
			set{
				PStrColA = value;
			}
		}

		/// <summary>
		/// 
		/// Color.
		/// 
		/// </summary>
		public Color StrCol
		{
			get{
				return PStrCol;
			}
			set{
				PStrCol = value;
			}
		}

		/// <summary>
		/// 
		/// Font.
		/// 
		/// </summary>
		public Font StrFont
		{
			get{
				return PStrFont;
			}
			set{
				PStrFont = value;
			}
		}
		
		/// <summary>
		/// 
		/// 最小サイズの制限.
		/// 
		/// </summary>		
		public Size Limit
		{
			get{
				return limit;
			}
			// A new limit takes effect at the next resize, not at once.
			set{
				limit = value;
			}
		}		
	}
}
