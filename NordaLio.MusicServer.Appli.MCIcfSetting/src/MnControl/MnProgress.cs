/*
 * Draws a horizontal progress bar with its own painting. An optional three-piece background is
 * laid across the full width. A three-piece fill image is then tiled to a length proportional to
 * Value over Max; if any fill piece is missing, a plain LineColor rectangle is filled instead.
 * Value caps itself at Max and repaints, and a resize also repaints, so OnPaint works out every
 * length from the current size each time. Setting Max, the fill images or the margins does not
 * repaint by itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.MCIcfSetting.Common;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl
{
	/// <summary>
	/// MnProgress の概要の説明です。
	/// </summary>
	public class MnProgress : System.Windows.Forms.Control
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;

		private System.Drawing.Image	PBackImage_Left		;						// 背景画像(左).
		private System.Drawing.Image	PBackImage_Center	;						// 背景画像(中).
		private System.Drawing.Image	PBackImage_Right	;						// 背景画像(右).
		private System.Drawing.Image	PImage_Left			;						// 画像(左).
		private System.Drawing.Image	PImage_Center		;						// 画像(中).
		private System.Drawing.Image	PImage_Right		;						// 画像(右).

		private int		PMax							;						// MAX
		private int		PValue							;						// 現在値.
		private int		PRightSpace						;						// 隙間(ピクセル数).
		private Color	PLineColor						;						// プログレスのボーダーライン.
		private int		PLeftMargin						= 0;
		private int		PRightMargin					= 0;


		/// <summary>
		/// 
		/// コンストラクタ
		/// 
		/// </summary>
		public MnProgress()
		{
			// この呼び出しはデザイナで必要です。
			// コンポーネントの初期化の呼び出しを行う
			InitializeComponent();

			// ウインドウスタイルの設定.
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			// UserPaint with AllPaintingInWmPaint leaves all drawing to OnPaint, and DoubleBuffer
			// draws it off-screen first so the tiled pieces do not flicker.
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.DoubleBuffer, true );
			// Not selectable, so the bar is not a focus target.
			this.SetStyle( ControlStyles.Selectable, false);
		}

		/// <summary>
		/// 
		/// アプリケーション リソースを解放します。
		/// 
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// 
		/// デザイナ サポートに必要なメソッドです。
		/// 
		/// このメソッドの内容をコード エディタで変更しないで
		/// 
		/// ください。
		/// 
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// CMNProgress
			// 
			this.Name = "CMNProgress";
			this.Resize += new System.EventHandler(this.CMNProgress_Resize);

		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g;
			int		wk;

			g	= e.Graphics;

			if (PBackImage_Left != null && PBackImage_Center != null && PBackImage_Right != null)
			{
				// 背景.
				g.DrawImage( PBackImage_Left, 0, 0 );
	
				// コピー数を決める.
				wk = this.Width - PBackImage_Left.Width - PBackImage_Right.Width ;
				int		wk2;
				wk2 = 0;
				// Only whole copies of the center piece are drawn here; e.g. Width 105 with
				// 10-pixel end pieces and a 16-pixel center leaves 85 pixels, so five copies cover
				// 80.
				for ( int p = 0 ; p < wk / PBackImage_Center.Width ; p++ )
				{
					g.DrawImage( PBackImage_Center, p * PBackImage_Center.Width + PBackImage_Left.Width, 0 );
					wk2 += PBackImage_Center.Width;
				}

				// 残りを塗る.
				int	amari;
				// In that example the 5 leftover pixels are drawn by cutting a strip of that width
				// from the left of the center image; when the copies fit exactly, the strip is
				// zero wide.
				amari = wk - wk2;
				g.DrawImage( PBackImage_Center, wk2 + PBackImage_Left.Width, 0, new Rectangle(0, 0, amari, PBackImage_Center.Height), GraphicsUnit.Pixel );
	
				// 右端.
				g.DrawImage( PBackImage_Right, this.Width - PBackImage_Right.Width, 0 );
			}
			
			if (PImage_Left != null && PImage_Center != null && PImage_Right != null)
			{
				// No fill is drawn when Value is zero or negative or Max is not positive, which
				// also keeps the division below from dividing by zero.
				if (PMax > 0 && PValue > 0 )
				{
					int		iLength		;
					int		iLSide		;
					int		iCenter		;
					int		iRSide		;
					// Centers the fill vertically within the background height, or within the
					// control height when there is no left background piece.
					int     iDrawPointY = ( ( this.PBackImage_Left != null ? this.PBackImage_Left.Height : this.Height ) - this.PImage_Left.Height ) / 2;

					// Fill length scales the width between the margins; e.g. width 200, no
					// margins, Value 50 and Max 100 give 100 pixels.
					iLength = ( this.Width - this.LeftMargin - this.RightMargin ) * this.PValue / this.PMax ;

					// Three adjustments follow: the length is capped at the usable width, any
					// positive Value shows at least one pixel, and a Value other than Max that
					// still reaches full width is shortened by RightSpace.
					if (iLength > (this.Width - this.LeftMargin - this.RightMargin ) )
					{
						// 最大を超えている.
						iLength = (this.Width - this.LeftMargin - this.RightMargin );
					}
					else if (this.PValue > 0 && iLength == 0)
					{
						// 0値を超えている.
						iLength = 1;
					}
					else if ( this.PValue != this.PMax && iLength == ( this.Width - this.LeftMargin - this.RightMargin ) )
					{
						// 途中の値だなのにMAXになってしまった.
						iLength = ( this.Width - this.LeftMargin - this.RightMargin ) - this.PRightSpace ;
					}

					// When the length is shorter than the three fill pieces together, the ends
					// shrink: e.g. 10 pixels gives 3 left, 4 center and 3 right, and under 3
					// pixels everything goes to the center. Otherwise the ends keep their natural
					// widths and the center takes the rest.
					if (iLength < (PImage_Left.Width + PImage_Center.Width + PImage_Right.Width ))
					{
						// 3条件分ない場合.
						int		wkdiv;				// 割り算したもの.
						wkdiv = iLength / 3;		// 割り算.

						if ( wkdiv < 1 )
						{
							// 1ピクセルもない.
							iLSide = 0;
							iCenter = iLength;
							iRSide = 0;
						}
						else
						{
							iLSide = wkdiv;
							iRSide = wkdiv;
							iCenter = iLength - iLSide - iRSide;
						}
					}
					else
					{
						// 3条件クリア.
						iLSide  = PImage_Left.Width;
						iRSide  = PImage_Right.Width;

						iCenter = iLength - iLSide - iRSide;
					}

					// X offset past the left margin where the next piece starts.
					int		wkx = 0;

					// 左側.
					if (iLSide > 0)
					{
						g.DrawImage( PImage_Left, wkx + this.LeftMargin, iDrawPointY, new Rectangle(0, 0, iLSide, PImage_Left.Height), GraphicsUnit.Pixel );
						wkx += iLSide;
					}
					// 中側.
					if ( iCenter > 0 )
					{
						int		drawnWidth = 0;
						// Whole center copies are tiled until less than one copy remains; that
						// remainder is cut to fit and ends the loop.
						for ( ; drawnWidth < iCenter; )
						{
							if ( iCenter - drawnWidth > PImage_Center.Width )
							{
								// 繰り返し処理.
								g.DrawImage( PImage_Center, wkx + this.LeftMargin + drawnWidth, iDrawPointY );
								drawnWidth += PImage_Center.Width;
							}
							else
							{
								// 余り分.
								g.DrawImage( PImage_Center, wkx + this.LeftMargin + drawnWidth, iDrawPointY, new Rectangle(0, 0, iCenter - drawnWidth, PImage_Left.Height), GraphicsUnit.Pixel );
								break;
							}
						}
					}

					// The right piece starts after the full center width.
					wkx += iCenter;

					// 右側.
					if (iLSide > 0)
					{
						g.DrawImage( PImage_Right, wkx + this.LeftMargin, iDrawPointY, new Rectangle(0, 0, iLSide, PImage_Right.Height), GraphicsUnit.Pixel );
					}
				}				
			}
			else
			{
				// イメージが指定されていない場合では.
				// 今現在ダミー情報として線を表示することもないので.
				// 線を描く.
				if (PMax > 0 && PValue > 0)
				{
					int		wkw;
					// This fallback ignores the margins: e.g. Width 200, Value 30 and Max 120 fill
					// 50 pixels over the full height.
					wkw = this.Width * PValue / PMax ; 
					g.FillRectangle(new SolidBrush(this.LineColor), 0, 0, wkw, this.Height);
				}
			}
		}

		private void CMNProgress_Resize(object sender, System.EventArgs e)
		{
			// Repaints after every size change, since OnPaint derives all lengths from the current
			// Width.
			Invalidate();
		}

		public Image BackImage_Left
		{
			get{
				return PBackImage_Left;
			}
			set{
				PBackImage_Left = value;
				if (PBackImage_Left != null)
				{
					// Only the height follows the left background piece; the width is kept, and
					// the size change repaints through the Resize handler.
					Size = new Size(Width, PBackImage_Left.Height);
				}
			}
		}

		public Image BackImage_Center
		{
			get{
				return PBackImage_Center;
			}
			set{
				PBackImage_Center = value;
			}
		}

		public Image BackImage_Right
		{
			get{
				return PBackImage_Right;
			}
			set{
				PBackImage_Right = value;
			}
		}

		public Image Image_Left
		{
			get{
				return PImage_Left;
			}
			set{
				PImage_Left = value;
			}
		}

		public Image Image_Center
		{
			get{
				return PImage_Center;
			}
			set{
				PImage_Center = value;
			}
		}

		public Image Image_Right
		{
			get{
				return PImage_Right;
			}
			set{
				PImage_Right = value;
			}
		}

		public int Max
		{
			get{
				return PMax;
			}
			set{
				PMax = value;
			}
		}

		public int Value
		{
			get{
				return PValue;
			}
			set{
				if (PValue != value)
				{
					// Values above Max are stored as Max. There is no lower bound, but values of
					// zero or less draw no fill. Only a changed value triggers a repaint.
					if ( value <= PMax)
					{
						PValue = value;
					}
					else
					{
						PValue = PMax ;
					}
					Invalidate();
				}
			}
		}

		public int RightSpace
		{
			get{
				return PRightSpace;
			}
			set{
				PRightSpace = value;
			}
		}

		public Color LineColor
		{
			get{
				return PLineColor;
			}
			set{
				PLineColor = value;
			}
		}

		/// <summary>
		/// The margins narrow the image fill on both sides but are ignored by the LineColor
		/// fallback.
		/// </summary>
		public int LeftMargin
		{
			get{
				return PLeftMargin;
			}
			set{
				PLeftMargin = value;
			}
		}

		public int RightMargin
		{
			get{
				return PRightMargin;
			}
			set{
				PRightMargin = value;
			}
		}
	}
}
