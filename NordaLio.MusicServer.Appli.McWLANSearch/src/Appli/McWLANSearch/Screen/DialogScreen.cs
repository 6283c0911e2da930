/*
 * Draws a borderless dialog with its own chrome: a tiled background, header and footer bars that
 * switch between active and inactive images as the form gains or loses focus, an optional title
 * icon and text, a resize grip and a gray border. The static constructor cuts the shared images
 * from resource bitmaps once for all instances, while each instance builds its bar and background
 * lines from its current size. Mouse handling takes the place of a system frame. Pressing in a
 * thin strip along an edge or in the bottom-right corner starts a resize, and pressing elsewhere
 * drags the window. Every Resize event rebuilds the size-dependent pieces and repaints, OnResize
 * keeps the size at or above Limit, and releasing Escape sets DialogResult to Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McWLANSearch.Common;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;
using NordaLio.MusicServer.Appli.McWLANSearch.Resource;
using NordaLio.MusicServer.Appli.McWLANSearch.Screen;

namespace NordaLio.MusicServer.Appli.McWLANSearch.Screen
{
	/// <summary>
	/// DialogScreen の概要の説明です。
	/// </summary>
	public class DialogScreen : System.Windows.Forms.Form
	{
		/// <summary>
		/// Thickness in pixels of the edge and corner strips that start a resize.
		/// </summary>
		public const int RESIZEWIDTH = 4;	

		/// <summary>
		/// 必要なデザイナ変数。
		/// </summary>
		private System.ComponentModel.Container components;	

		//リサイズ
		private ResizeDirection ResizeDir;

		//リサイズ用矩形
		private Rectangle RsRectUp;
		private Rectangle RsRectLeft;
		private Rectangle RsRectRight;
		private Rectangle RsRectDown;
		private Rectangle RsRectArc;

		//リサイズ x/y 保管
		private Point StartPoint;
		/// <summary>
		/// Client point where a move drag began; StartPoint instead holds the screen position of
		/// the last cursor point handled during a resize.
		/// </summary>
		private Point MouseDownPoint;
		private bool MouseIsDown;

		//ヘッダーバーアクティブ
		private MnImageLine HeadBarA;
		//ヘッダーバー非アクティブ
		private MnImageLine HeadBar;
		//フッターバー非アクティブ
		private MnImageLine FootBar;
		//フッターバーアクティブ
		private MnImageLine FootBarA;

		//背景フラット
		private static Image WhiteFlat;
		private static int WhiteFlatH;
		private static int WhiteFlatW;

		//白背景リピート
		private MnImageLine WhiteImageRep;
		private static Image WhiteBack;
		private static int WhiteBackH;

		/// <summary>
		/// Selects the active or inactive header, footer, icon and text colour when painting.
		/// </summary>
		private bool ActiveF;

		//ヘッダーバー
		private static Image HeaderImage;
		private static int HeaderImageH;

		//アクティブ-ヘッダーバー
		private static Image HeaderImageA;
		private static int HeaderImageW;

		private static Image FooterImage;
		private static int FooterImageH;

		private static Image FooterImageA;
		private static int FooterImageW;

		//リサイズ画像
		private static Image ResizeImage;
		private static int ResizeImageW;
		private static int ResizeImageH;

		//アクティブ-非アクティブ画像 オブジェクトメンバ
		//非アクティブのアイコン
		private Image PTitleimg;
		//アクティブのアイコン
		private Image PTitleimgA;
		//タイトル部分のX位置
		private int PTitleX;
		//タイトル文字列
		private string PTitleStr;
		//フォント色A
		private Color PStrColA = ColDef.BARBTN_STRING_WHITE;
		//フォント色
		private Color PStrCol = ColDef.BARBTN_STRING_GRAY;
		//文字列フォント
		private Font PStrFont = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);

		//最小サイズ
		private Size limit;

		private enum ResizeDirection
		{
			NONE = 0,
			TOP = 1,
			LEFT = 2,
			RIGHT = 3,
			BOTTOM = 4,
			EDGE = 5,
		}
		
		/// <summary>
		/// Header and footer are cut with identical arguments, so the footer shows the same bar
		/// images as the header.
		/// </summary>
		static DialogScreen()
		{
			//ビットマップの読み込み
			Image imgBack = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetPicture("backgorund.png");
			Image imgBar = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetPicture("dialog_bar.png");

			Image imgResize = NordaLio.MusicServer.Appli.McWLANSearch.Resource.MnResource.GetPicture("button_window.png");

			HeaderImage =	MnPaintLib.CreateClipImage(imgBar, 984, 72, 26, 22);

			HeaderImageA =	MnPaintLib.CreateClipImage(imgBar, 984, 48, 26, 22);

																   
			HeaderImageH = HeaderImage.Height;
			HeaderImageW = HeaderImage.Width;

			FooterImage =	MnPaintLib.CreateClipImage(imgBar, 984, 72, 26, 22);

			FooterImageA =	MnPaintLib.CreateClipImage(imgBar, 984, 48, 26, 22);

			FooterImageH = FooterImage.Height;
			FooterImageW = FooterImage.Width;

			ResizeImage = MnPaintLib.CreateClipImage(imgResize, 95, 19, 19, 19);



			ResizeImageW = ResizeImage.Width;
			ResizeImageH = ResizeImage.Height;

			WhiteFlat = MnPaintLib.CreateClipImage(imgBack, 64, 192,  32, 32 );

			WhiteFlatH =	WhiteFlat.Height;
			WhiteFlatW =	WhiteFlat.Width;

			WhiteBack = MnPaintLib.CreateClipImage(imgBack, 540, 0, 11, 300);
				
			WhiteBackH = WhiteBack.Height;
		}


		/// <summary>
		/// InitializeComponent must run first because it sets the 640x640 client size that
		/// StaticDataMake and ResizeRectCulc read.
		/// </summary>
		public DialogScreen()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Together these styles make the form paint everything itself into a back buffer,
			// which avoids flicker while dragging and resizing.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			FontFamily ff = new FontFamily("Arial");
			this.Font = new Font(ff, 14, FontStyle.Regular, GraphicsUnit.Pixel);

			StaticDataMake();
			ResizeRectCulc();

			this.Resize += new EventHandler(SearchDlg_Resize);

			//アクティブ
			ActiveF = true;
			BackGroundMake();
		}

		/// <summary>
		/// ロード時に動的に作るデータ
		/// </summary>
		private void StaticDataMake()
		{
			// The header spans the top of the form and the footer the bottom, both full width, so
			// these lines must be rebuilt whenever the size changes.
			Rectangle rect =
				new Rectangle(0, 0, Width, HeaderImageH);

			HeadBar = new MnImageLine(HeaderImage,
				new Size((HeaderImageW-2)/3, HeaderImageH),
				rect,
				MnImageLine.DrawDirection.Horizon);

			HeadBarA = new MnImageLine(HeaderImageA,
				new Size((HeaderImageW-2)/3, HeaderImageH),
				rect,
				MnImageLine.DrawDirection.Horizon);

			rect =
				new Rectangle(0, Height-FooterImageH,
				Width, FooterImageH);

			FootBar = new MnImageLine(FooterImage,
				new Size((FooterImageW-2)/3, FooterImageH),
				rect,
				MnImageLine.DrawDirection.Horizon);
			FootBarA = new MnImageLine(FooterImageA,
				new Size((FooterImageW-2)/3, FooterImageH),
				rect,
				MnImageLine.DrawDirection.Horizon);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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
		
		#region Windows Form Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogScreen));
			// 
			// DialogScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 640);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogScreen";
			this.Text = "Search";
		}
		#endregion



		#region ペイント関係ルーチン
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Chrome is painted before base.OnPaint so that Paint handlers draw on top of it.
			BackGroundPaintG(pe.Graphics);
			base.OnPaint (pe);
		}
		#endregion

		// リサイズ（制限あり） 

		protected override void OnResize(EventArgs e)
		{
			// The default Limit of 0x0 never triggers these clamps; each axis is clamped on its
			// own.
			if (limit.Width > Width)
			{
				Width = limit.Width;
			}
			if (limit.Height > Height)
			{
				Height = limit.Height;
			}

			base.OnResize (e);
		}

		//背景
		private void BackGroundPaintG(Graphics g)
		{
			// Layers are drawn back to front: flat tile over the whole form, white strip, header
			// with icon and title, footer, grip, then border. The icon is centred vertically in
			// the header, and the text starts three pixels right of the icon, or right of PTitleX
			// when there is no icon.
			SizeF sf;
			Brush bruAct =
				new SolidBrush(PStrColA);

			Brush bruNAc =
				new SolidBrush(PStrCol);
			
			//画面全体の背景（画面上色抜け部分整備）
			MnPaintLib.PatternDraw(g, WhiteFlat,
				new Rectangle(0, 0, Width, Height),
				new Rectangle(0, 0,  WhiteFlatW, WhiteFlatH));

			//白背景（ヘッダー/フッター部分除く）
			WhiteImageRep.LinePaintG(g);

			//ヘッダー部分のタイトル描画
			if (ActiveF == true) {
				HeadBarA.LinePaintG(g);
				if (PTitleimgA != null) {
					g.DrawImage(PTitleimgA,
						PTitleX,
						(HeaderImageH - PTitleimgA.Height)/2);
				}
				if (PTitleStr != null) {
					sf = g.MeasureString(PTitleStr, PStrFont,
						new SizeF(Width, Height));
					g.DrawString(PTitleStr, PStrFont, bruAct,
						PTitleX + (PTitleimgA != null ? PTitleimgA.Width : 0) + 3,
						((float)HeaderImageH - sf.Height)/ 2);
				}

				//フッターバー
				FootBarA.LinePaintG(g);
			}
			else {
				HeadBar.LinePaintG(g);
				if (PTitleimg != null) {
					g.DrawImage(PTitleimg,
						PTitleX,
						(HeaderImageH - PTitleimg.Height) / 2);
				}
				if (PTitleStr != null) {
					sf = g.MeasureString(PTitleStr, PStrFont,
						new SizeF(Width, Height));
					g.DrawString(PTitleStr, PStrFont, bruNAc,
						PTitleX + (PTitleimg != null ? PTitleimg.Width : 0) + 3,
						((float)HeaderImageH - sf.Height) / 2);
				}

				//フッターバー
				FootBar.LinePaintG(g);
			}

			// Both states use the inactive footer's rectangle, which StaticDataMake makes the same
			// as the active one. The grip sits two pixels from the right edge, centred in the
			// footer.
			g.DrawImage(ResizeImage, Width - ResizeImageW - 2,
				((FooterImageH - ResizeImageH) / 2) + FootBar.DrawRect.Top);


			// Width-1 and Height-1 keep the one-pixel outline inside the form, because
			// DrawRectangle covers width plus one pixels.
			g.DrawRectangle(new Pen(Color.FromArgb(129,125,125),1),
				0,
				0,
				Width-1,
				Height-1);
		}
		//---------------------------------------------------------------------------


		//アクティブ処理
		protected override void OnActivated(EventArgs e)
		{
			// Invalidate repaints the chrome with the active images.
			ActiveF = true;
			this.Invalidate();
			base.OnActivated (e);
		}

		//非アクティブ処理
		protected override void OnDeactivate(EventArgs e)
		{
			ActiveF = false;
			this.Invalidate();
			base.OnDeactivate (e);
		}
		
		//サイズ変更時処理
		private void BackGroundMake()
		{
			// 背景白リピート
			Rectangle rect =
				new Rectangle(0, 0,
				Width, WhiteBackH);

			// The strip starts at the top of the form, is full width and is one background image
			// tall.
			WhiteImageRep = new MnImageLine(WhiteBack,
				new Size(3, WhiteBackH),
				rect,
				MnImageLine.DrawDirection.Horizon);
		}

		//---------------------------------------------------------------------------



		// リサイズ開始

		protected override void OnMouseDown(MouseEventArgs e)
		{
			//右クリック
			if (e.Button == MouseButtons.Right) {
				// The right button neither resizes nor drags, and MouseIsDown stays unset.
				return;
			}

			//リサイズ方向矩形領域を調べる
			Point pt =new Point(e.X, e.Y);

			// The corner is tested first because it overlaps the bottom and right strips; at the
			// top-left corner the top strip wins over the left.
			if (RsRectArc.Contains(pt))
			{
				Cursor = Cursors.SizeNWSE;
				ResizeDir = DialogScreen.ResizeDirection.EDGE;
			}
			else if (RsRectUp.Contains(pt))
			{
				Cursor =	Cursors.SizeNS;
				ResizeDir = DialogScreen.ResizeDirection.TOP;
			}
			else if (RsRectDown.Contains(pt))
			{
				Cursor = Cursors.SizeNS;
				ResizeDir = DialogScreen.ResizeDirection.BOTTOM;
			}
			else if (RsRectLeft.Contains(pt))
			{
				Cursor = Cursors.SizeWE;
				ResizeDir = DialogScreen.ResizeDirection.LEFT;
			}
			else if (RsRectRight.Contains(pt))
			{
				Cursor = Cursors.SizeWE;
				ResizeDir = DialogScreen.ResizeDirection.RIGHT;
			}
			else {
				// Any other point starts a move drag, remembered in client coordinates.
				MouseDownPoint = pt;
			}

			if (ResizeDir != ResizeDirection.NONE)
			{
				// Screen coordinates are used because the form itself moves during a resize;
				// Capture keeps mouse events coming once the cursor leaves the form.
				StartPoint = Cursor.Position;
				Capture = true;
			}
			MouseIsDown = true;
			base.OnMouseDown (e);
		}

		// リサイズ中

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point pos = new Point(e.X, e.Y);
			if (ResizeDir == DialogScreen.ResizeDirection.NONE
				&& MouseIsDown == true) {
				if (SystemInformation.WorkingArea.Contains(PointToScreen(pos))) {				
					// The form follows the cursor, so the client offset from the press point is
					// each step's delta. Example: pressed at (100,10) and moved to (105,12), the
					// form shifts 5 right and 2 down, and the cursor is back at (100,10) in client
					// terms. The form moves only while the cursor's screen point lies inside the
					// working area.
					Top += e.Y - MouseDownPoint.Y;
					Left += e.X - MouseDownPoint.X;
				}
			}
			// Besides setting the cursor, this runs the resize step on every move.
			MouseCursorChange(pos);
			base.OnMouseMove (e);
		}

		// リサイズ完了

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// MouseIsDown is cleared by any button but the right one, which never sets it.
			// Capture and the resize direction are reset for any button.
			if(e.Button != MouseButtons.Right)
				MouseIsDown = false;
			StartPoint = Point.Empty;

			Capture = false;

			ResizeDir = ResizeDirection.NONE;
			base.OnMouseUp (e);
		}
		//---------------------------------------------------------------------------



		/// <summary>
		/// リサイズで使用する矩形の計算
		/// </summary>
		private void ResizeRectCulc()
		{
			//上
			RsRectUp =
				new Rectangle(0, 0,
				Width, RESIZEWIDTH);

			//左
			RsRectLeft =
				new Rectangle(0, 0,
				RESIZEWIDTH, Height);

			//右
			RsRectRight =
				new Rectangle(Width - RESIZEWIDTH,
				0,
				RESIZEWIDTH,
				Height);

			//下
			RsRectDown =
				new Rectangle(0,
				Height - RESIZEWIDTH,
				Width,
				RESIZEWIDTH);

			//右下角
			RsRectArc =
				new Rectangle(Width - RESIZEWIDTH,
				Height - RESIZEWIDTH,
				RESIZEWIDTH, RESIZEWIDTH);
		}
		//---------------------------------------------------------------------------


		// 移動のときのマウスカーソルの切り替え

		/// <summary>
		/// リサイズ場所に応じたマウスカーソルの切り替え
		/// </summary>
		/// <param name="mousep">マウスの位置</param>
		private void MouseCursorChange(Point mousep)
		{
			// The cursor follows the hover position only when no resize is running, so the shape
			// picked at mouse down stays for the whole resize.
			if(ResizeDir == ResizeDirection.NONE)
			{
				if (RsRectArc.Contains(mousep))//右下角
				{
					Cursor = Cursors.SizeNWSE;
				}
				else if (RsRectUp.Contains(mousep))//上
				{
					Cursor = Cursors.SizeNS;
				}
				else if (RsRectDown.Contains(mousep))//下
				{
					Cursor = Cursors.SizeNS;
				}
				else if (RsRectLeft.Contains(mousep))//左
				{
					Cursor = Cursors.SizeWE;
				}
				else if (RsRectRight.Contains(mousep))//右
				{
					Cursor = Cursors.SizeWE;
				}
				else
				{
					Cursor =	Cursors.Default;
				}
			}
			WinResize();
		}

		// リサイズ中のウィンドウ変更

		private void WinResize()
		{
			// Each call applies only the movement since the previous call, then StartPoint moves
			// to the cursor. For TOP and LEFT the size grows by as much as the edge moves outward,
			// so the opposite edge stays put. Example: start y 300, cursor at 290 gives Height +10
			// and Top -10.
			if (ResizeDir == ResizeDirection.NONE)
				return;

			Point mousep;
			mousep = Cursor.Position;
			//右下角
			if (ResizeDir == ResizeDirection.EDGE)
			{
				Width += mousep.X - StartPoint.X;
				Height += mousep.Y - StartPoint.Y;;
			}
			//上
			else if (ResizeDir == ResizeDirection.TOP)
			{
				Height += -(mousep.Y-StartPoint.Y);
				Top += mousep.Y - StartPoint.Y;;
			}
			//下
			else if (ResizeDir == ResizeDirection.BOTTOM)
			{
				Height += mousep.Y - StartPoint.Y;
			}
			//左
			else if (ResizeDir == ResizeDirection.LEFT)
			{
				Width += -(mousep.X-StartPoint.X);
				Left += mousep.X - StartPoint.X;;
			}
			//右
			else if (ResizeDir == ResizeDirection.RIGHT)
			{
				Width += mousep.X-StartPoint.X;
			}
			//開始座標の更新
			StartPoint = mousep;
		}
		//---------------------------------------------------------------------------


		private void SearchDlg_Resize(Object sender, EventArgs e)
		{
			// The bars, the background strip and the hit rectangles all depend on Width and
			// Height, so each is rebuilt before repainting. At 640x640 the right strip starts at x
			// 636 and the corner square at 636,636.
			StaticDataMake();
			BackGroundMake();
			ResizeRectCulc();
			Invalidate() ;
		}

		//設定で表示するパネルに対してこのイベントを追加する
		//フォームのサイズ変更を有効にするためにある
		public void Panel_MouseAttach(Object sender, EventArgs e)
		{
		}

		//エスケープ
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Raises this form's key events for messages bound for child controls, so OnKeyUp sees
			// Escape even when a child has focus.
			ProcessKeyEventArgs(ref m);
			return  base.ProcessKeyPreview (ref m);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			Keys k = e.KeyCode;

			if (k ==	Keys.Escape)
			{
				// For a form shown with ShowDialog, setting DialogResult closes it.
				DialogResult =	System.Windows.Forms.DialogResult.Cancel;
			}
			base.OnKeyUp (e);
		}
		//---------------------------------------------------------------------------

		

		//アクティブ-非アクティブ画像 パブリック 
		public Image Tileimg
		{
			// None of the title setters invalidate, so changes appear only at the next repaint.
			get { return PTitleimg; }
			set { PTitleimg = value; }
		}
		public Image TileimgA
		{
			get { return PTitleimgA; }
			set { PTitleimgA = value; }
		}

		public int TitleX
		{
			get { return PTitleX; }
			set { PTitleX = value; }
		}
		public string TitleStr
		{
			get { return PTitleStr; }
			set { PTitleStr = value; }
		}
		public Color StrColA
		{
			get { return PStrColA; }
			set { PStrColA = value; }
		}
		public Color StrCol
		{
			get { return PStrCol; }
			set { PStrCol = value; }
		}
		public Font StrFont
		{
			get { return PStrFont; }
			set { PStrFont = value; }
		}
		//---------------------------------------------------------------------------

	
		public Size Limit
		{
			// Minimum size that OnResize enforces.
			get { return limit; }
			set { limit = value; }
		}
	}
}
