/*
 * A borderless dialog form that draws its own frame: a shadow texture, a gradient strip along the
 * bottom, a title bar with an optional icon and text that changes look when the form gains or
 * loses activation, and a gray outer border. The frame and header images are clipped once from two
 * resource pictures in the static constructor and shared by every instance. Each instance then
 * builds its size-dependent drawing objects in StaticDataMake, which runs again when thisWidth or
 * thisHeight is set. Dragging with the left button on the form's surface moves the window, and
 * releasing Escape sets DialogResult to Cancel.
 */
#region Using ディレクティブ

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;

#endregion // Using

namespace NordaLio.MusicServer.Appli.MCIcfSetting.Screen
{
	/// <summary>
	/// DialogScreen の概要の説明です。
	/// </summary>
	public class DialogScreen2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;

		//	タイトルバー移動用の変数群
		private Point	MouseDownPoint;	//	マウス押下時のMousePoint保存用
		/// <summary>
		/// Set by a left-button press and cleared by a left-button release; while it is true,
		/// OnMouseMove shifts the form.
		/// </summary>
		private bool	MouseIsDown;	//	スクリーン移動のためのマウス押下状態確認用

		//	ヘッダー用のObject
		private MnImageLine			HeadBarA;
		private MnImageLine			HeadBar;

		//	基本プロパティ
		private			bool		ActiveF;	//	アクティブ非アクティブを示すフラグ

		//	staticなメンバー　ドキュメントからClone()する
		//	ヘッダーバー
        private static Image HeaderImage;
        /// <summary>
        /// Cached heights of the clipped header images, used to size the title bar rectangle and to
        /// center the icon and text vertically.
        /// </summary>
        private static int HeaderImageH;
        private static Image HeaderImageA;
        private static int HeaderImageAH;
        //	シャドー付のアプリケーションフレーム
        private static Image BackTopImage;
        private static Image BackTopGradSize;
        private static Image BackTopShadow;
        private static Image BackTopGrad;
        private static int BackTopGradH;
        private static int BackTopGradSizeH;

        private MnFrameShadow TopFrame;
        private MnImageLine TopGradLineSize;
        private MnImageLine TopGradLine;

		private static Font		SmallFont;

        /// <summary>
        /// Runs once before the first instance is created, so every dialog shares the same clipped
        /// images and font.
        /// </summary>
        static DialogScreen2()
        {
            //	再度Resoucceから取得
            Image image = MnResource.GetPicture("dialog_barpng");
            HeaderImage = MnPaintLib.CreateClipImage(image, 216, 24, 26, 22);
            HeaderImageH = HeaderImage.Height;
            HeaderImageA = MnPaintLib.CreateClipImage(image, 216, 0, 26, 22);
            HeaderImageAH = HeaderImageA.Height;

            Image image2 = MnResource.GetPicture("windowpng");
            BackTopImage = MnPaintLib.CreateClipImage(image2, 0, 0, 26, 26);
            BackTopGradSize = MnPaintLib.CreateClipImage(image2, 0, 32, 26, 74);
            BackTopGradSizeH = BackTopGradSize.Height;
            BackTopShadow = MnPaintLib.CreateClipImage(image2, 22, 32, 4, 74);
            BackTopGrad = MnPaintLib.CreateClipImage(image2, 0, 112, 26, 74);
            BackTopGradH = BackTopGrad.Height;

            FontFamily FFamily = new FontFamily("Arial");
            SmallFont = new Font(FFamily, (float)14, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        //タイトルのプロパティ
        private Image PTitleimg;	//	非アクティブ時のアイコン
        private Image PTitleimgA;	//	アクティブ時のアイコン
        private int PTitleX;	//	アイコンイメージ開始Ｘ座標
        private string PTitleStr;	//	出力文字
        private Color PStrColA = ColDef.DLG_Title_WHITEBLUE;	//	アクティブ時の文字色
        private Color PStrCol = ColDef.BARBTN_STRING_GRAY;		//	非アクティブ時の文字色
        /// <summary>
        /// Instance field initializers run after the static constructor, so SmallFont is already
        /// set here.
        /// </summary>
        private Font PStrFont = SmallFont;

		public DialogScreen2()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// With these three styles, all drawing is done in OnPaint into an off-screen buffer,
			// and no separate background erase happens.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// StaticDataMake reads Width and Height, so it must run after InitializeComponent has
			// set the 300x300 client size.
			StaticDataMake();	//	Static用のData作成

			ActiveF = true;		//	初期描画はアクティブ状態
		}

		public DialogScreen2(int dialogwidth,int dialogheight)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// Width and Height are assigned before StaticDataMake, so the frame objects are built
			// for the requested size.
			Width = dialogwidth;
			Height = dialogheight;

			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			StaticDataMake();	//	Static用のData作成

			ActiveF = true;		//	初期描画はアクティブ状態
		}

		//　--------------------------------------------------------------------------
		//
		//　機能	：	Static用のData作成
		//
		//　I/F     ：   void StaticDataMake()
		//             
		//　戻り値	：	なし
		//
		//　備考	：   各フォームで使用するStaticデータを作成する
		//             フォーム切り替え先のフォームで動作が実行される
		//			
		//　--------------------------------------------------------------------------
        
		protected virtual void StaticDataMake()
		{
			//	シャドーフレーム作成　タイトルバーの部分はカット
			int GradLocY, CalGradH;
			// Places the gradient at the bottom of the form.
			CulcGradHeight(Height, BackTopGradH, out GradLocY, out CalGradH);
            
			// The shadow frame starts 22 pixels down, leaving the title bar area out.
			Rectangle rect = new Rectangle(0, 22, Width, Height - 22);
			TopFrame = new MnFrameShadow(BackTopImage, 8, rect);

			Rectangle padRect = new Rectangle(0, GradLocY, Width, CalGradH);
			TopGradLineSize = new MnImageLine(BackTopGradSize, new Size(8, BackTopGradSizeH), padRect, MnImageLine.DrawDirection.Horizon);
			TopGradLine = new MnImageLine(BackTopGrad, new Size(8, BackTopGradH), padRect, MnImageLine.DrawDirection.Horizon);

			//	Title作成
			Rectangle rct = new Rectangle(0, 0, Width, HeaderImageH);
			// Both bars share one rectangle whose height comes from the inactive header image;
			// which bar is drawn depends on ActiveF.
			HeadBar = new MnImageLine(HeaderImage, new Size(8, HeaderImageH), rct, MnImageLine.DrawDirection.Horizon);
			HeadBarA = new MnImageLine(HeaderImageA, new Size(8, HeaderImageAH), rct, MnImageLine.DrawDirection.Horizon);
		}

		//　--------------------------------------------------------------------------
		//
		//　機能	：	CulcGradHeight
		//
		//　I/F     ：   void CulcGradHeight(int y, int GradOffsetH, out int gradLocY, out int calGradH)
		//             
		//　戻り値	：	なし
		//
		//　備考	：   Frameなどの表示のためのサイズを求める。
		//　        ：   Title以外の部分のＹ開始座標、高さを求める
		//			  
		//　--------------------------------------------------------------------------


        private void CulcGradHeight(int h, int gradH, out int gradLocY, out int calGradH)
        {
            // If the form is no taller than the gradient, the gradient covers the whole height
            // from y=0. Otherwise it sits at the bottom. For h=300 and gradH=74, gradLocY=226 and
            // calGradH=74; for h=50, the results are 0 and 50.
            if (h <= gradH)
            {
                calGradH = h;
                gradLocY = 0;
                return;
            }

            calGradH = gradH;
            gradLocY = h - gradH;
        }

		
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is only released on an explicit Dispose, not during
			// finalization.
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
		/// デザイナ サポートに必要なメソッドです。 
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogScreen2));
            this.SuspendLayout();
            // 
            // DialogScreen2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogScreen2";
            this.Text = "Search";
            this.ResumeLayout(false);

		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			// The paint order matters because each step draws over the previous one: the shadow
			// fill, then the bottom gradient, then the title bar, with the border drawn last on
			// top.
			TopFrame.ShadowFillPaint(pe.Graphics);	//	シャドーテクスチャに塗りつぶし

			TopGradLine.LinePaint(pe);		//	下部G

			TitleBarPaintG(pe.Graphics);	//	タイトルバー用
			
            //	外枠線
            pe.Graphics.DrawRectangle(new Pen(Color.FromArgb(129, 125, 125)), 0, 0, Width - 1, Height - 1);
            
            base.OnPaint(pe);
		}

		private void TitleBarPaintG(Graphics g)
		{
			// The text starts 3 pixels after the icon. For example, with TitleX=4 and a
			// 16-pixel-wide icon, the text starts at x=23; with no icon, it starts at x=7.
			int addwid = 0;	//	文字列開始座標オフセット出力用変数
			SizeF strsize;

			//	オブジェクト（ペイント用）
			Brush ACTIVEbrush = new SolidBrush(PStrColA);
			Brush brush = new SolidBrush(PStrCol);

			if (ActiveF == true)
			{
				//	塗りつぶしから描画
				HeadBarA.LinePaintG(g);

				//	Openリソースの描画
				if (PTitleimgA != null)
				{
                    //	アクティブ時　イメージを使う
					g.DrawImage(PTitleimgA, PTitleX, (HeaderImageAH - PTitleimgA.Height) / 2 );
					
					addwid = PTitleimgA.Width;
				}

				//	文字の描画
				if (PTitleStr != null)
				{
					// The form size is used as the layout bound, and the measured height centers
					// the text within the header height.
					strsize = g.MeasureString(PTitleStr, PStrFont, new SizeF(Width, Height));
					g.DrawString(PTitleStr, PStrFont, ACTIVEbrush, PTitleX + addwid + 3, (HeaderImageAH - strsize.Height) / 2);
				}
			}
			else
			{
				//	塗りつぶしから描画 非アクティブ
				HeadBar.LinePaintG(g);

				if (PTitleimg != null)
				{
					//	非アクティブ時　イメージを使う
                    g.DrawImage(PTitleimg, PTitleX, (HeaderImageH - PTitleimg.Height) / 2);
					addwid = PTitleimg.Width;
				}

				if (PTitleStr != null)
				{
					//	Y座標を移動すると、背景グラデーションをみて見栄えが良い位置に移動できる
					strsize = g.MeasureString(PTitleStr, PStrFont, new SizeF(Width, Height));
					// Inactive text is centered on the active header height and then drawn 2
					// pixels lower.
					g.DrawString(PTitleStr, PStrFont, brush, PTitleX + addwid + 3, (HeaderImageAH - strsize.Height) / 2 + 2);
				}
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			// The flag selects which title bar style TitleBarPaintG draws; Invalidate forces a
			// repaint so the change shows at once.
			ActiveF = true;
			Invalidate();
			base.OnActivated(e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			ActiveF = false;
			Invalidate();
			base.OnDeactivate(e);
		}

		//　---------------------
		//　タイトルバー移動用
		//　---------------------
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button starts a drag; other buttons leave MouseIsDown unchanged.
			if (e.Button == MouseButtons.Left)
			{
				MouseIsDown = true;
				Point p = new Point(e.X, e.Y);
				MouseDownPoint = p;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point pnow = new Point(e.X, e.Y);
			
			if (MouseIsDown == true)
			{
				// e.X and e.Y are relative to the form, and the form moves with the cursor, so the
				// offset from the grab point equals the cursor's movement. Pressing at (10,5) and
				// moving to (15,8) shifts the form 5 right and 3 down.
				Top = Top + e.Y - MouseDownPoint.Y;
				Left = Left + e.X - MouseDownPoint.X;
			}
			
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				MouseIsDown = false;
			}
			base.OnMouseUp(e);
		}

		public void Panel_MouseAttach(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// このフォーム内のすべてのキー入力情報を処理するための基本フォーム
		///	実装クラス。
		/// </summary>
		/// <param name="m"></param>
		/// 
		/// <returns>
		///	ProcessKeyEventArgsのreturn
		/// @seess			ProcessKeyEventArgs
		/// </returns>

		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			//   キー情報処理
			ProcessKeyEventArgs(ref m);
			// Raises this form's key events for keys meant for child controls, so OnKeyUp sees
			// Escape even when a child has focus.
			return	base.ProcessKeyPreview(ref m);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			Keys keyCode = e.KeyCode;

			switch(keyCode)
			{
				case Keys.Escape:
					// Setting DialogResult on a form shown with ShowDialog closes it.
					DialogResult = DialogResult.Cancel;
					break;
				default:
					break;
			}

			base.OnKeyUp(e);
		}

		//　---------------------------------
		//　タイトルバー　プロパティ
		//　---------------------------------
		public Image Tileimg
		{
			// Inactive title icon; when it is null, no icon is drawn and the text starts at TitleX
			// + 3.
			get
			{ return PTitleimg; }
			set
			{ PTitleimg = value; }
		}

		/// <summary>
		/// Active title icon, vertically centered in the active header.
		/// </summary>
		public Image TileimgA
		{
			get
			{ return PTitleimgA; }
			set
			{ PTitleimgA = value; }
		}

		/// <summary>
		/// X position of the icon, and the base position for the title text.
		/// </summary>
		public int TitleX
		{
			get
			{	return	PTitleX; }
			set
			{	PTitleX = value; }
		}

		public string TitleStr
		{
			get
			{ return PTitleStr; }
			set
			{ PTitleStr = value; }
		}

		/// <summary>
		/// Brushes are created from these colors on each paint, so a change shows on the next
		/// repaint; the setters do not call Invalidate.
		/// </summary>
		public Color StrColA
		{
			get
			{ return PStrColA; }
			set
			{ PStrColA = value; }
		}

		public Color StrCol
		{
			get
			{ return PStrCol; }
			set
			{ PStrCol = value; }
		}

		/// <summary>
		/// Shared by both states; by default it is the static 14-pixel Arial font.
		/// </summary>
		public Font StrFont
		{
			get
			{ return PStrFont; }
			set
			{ PStrFont = value; }
		}

		//	サイズ変更
		public int thisWidth
		{
			get
			{	return	Width;	}

			set
			{
				//	formの横サイズを変えたらstaticDataを作り直す
				Width = value;
				// Rebuilds the frame, gradient and header objects for the new width. Setting Width
				// directly skips this rebuild.
				StaticDataMake();
				Invalidate();
			}
		}

		public int thisHeight
		{
			get
			{	return	Height;	}

			set
			{
				//	formの縦サイズを変えたらstaticDataを作り直す
				Height = value;
				// Same rebuild for the height, so the bottom gradient is placed again by
				// CulcGradHeight.
				StaticDataMake();
				Invalidate();
			}
		}
	}
}
