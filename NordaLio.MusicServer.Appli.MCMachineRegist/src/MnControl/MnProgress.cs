// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnProgress.cs (namespace renamed to MCMachineRegist).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib;//Mn

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// A progress bar made of an optional background track (left cap, repeated centre, right cap)
	/// and an optional fill drawn the same way within the margins. When any fill image is missing,
	/// a solid LineColor bar is drawn instead.
	/// </summary>
	public class MnProgress : System.Windows.Forms.Control
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;

		private Image PBackImage_Left;
		private Image PBackImage_Center;
		private Image PBackImage_Right;
		private Image PImage_Left;
		private Image PImage_Center;
		private Image PImage_Right;
		private int PMax;
		private int PValue;
		/// <summary>
		/// Pixels kept unfilled when the computed fill would reach full width but Value is still
		/// below Max, so the bar looks unfinished until it is complete.
		/// </summary>
		private int PRightSpace;
		private Color PLineColor;
		/// <summary>
		/// Insets of the image fill from the control edges. The background track and the LineColor
		/// fallback ignore them.
		/// </summary>
		private int PLeftMargin;
		private int PRightMargin;

		public MnProgress()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// Not selectable, so the bar never takes keyboard focus.
			SetStyle(ControlStyles.Selectable, false);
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

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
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
			Graphics g = e.Graphics;
			if(BackImage_Left != null && BackImage_Center != null && BackImage_Right != null){
				g.DrawImage(BackImage_Left, 0 , 0);
				// Example: Width 100 with 5-pixel caps and an 8-pixel centre tile gives 90 inner
				// pixels: 11 whole tiles (88 pixels), then a 2-pixel crop at x 93, then the right
				// cap at 95.
				int pbarrealwidth = Width - BackImage_Left.Width - BackImage_Right.Width;
				int cpoint = 0;
				int x;
				for(x = 0; x < pbarrealwidth/BackImage_Center.Width; x++){
					g.DrawImage(BackImage_Center, x * BackImage_Center.Width + BackImage_Left.Width , 0);
					cpoint += BackImage_Center.Width;
				}
				int surplus = pbarrealwidth - cpoint;
				g.DrawImage(BackImage_Center, cpoint + BackImage_Left.Width , 0, new Rectangle(0, 0, surplus, BackImage_Center.Height)  , GraphicsUnit.Pixel);
				g.DrawImage(BackImage_Right, Width - BackImage_Right.Width , 0);
			}
			if(Image_Left != null && Image_Center != null && Image_Right != null){
				if(Max > 0 && Value > 0){
					int centerwidth;
					int leftwidth;
					int rightwidth;
					// Centres the fill vertically on the track, which requires BackImage_Left to
					// be set whenever the fill images are set.
					int imagetop = (BackImage_Left.Height - Image_Left.Height) / 2;

					int pbarrealwidth = Width - LeftMargin - RightMargin;
					// Example: inner width 200, Value 30 and Max 100 give limit 60. The
					// multiplication happens before the division to keep precision.
					int limit = ((pbarrealwidth) * (Value)) / Max;
					// Clamps limit so any positive Value shows at least one pixel, and a value
					// short of Max never looks complete.
					if(limit > pbarrealwidth){
						limit = pbarrealwidth;
					}else if((Value > 0) && (limit == 0)){
						limit = 1;
					}else if((Value != Max) && (limit == pbarrealwidth)){
						limit = pbarrealwidth - RightSpace;
					}

					// A fill narrower than the three pieces together is split into thirds: limit
					// 10 gives 3, 4 and 3. When a third would be 0 (limit 2), everything goes to
					// the centre.
					if(limit < (Image_Left.Width + Image_Center.Width + Image_Right.Width)){
						int baseline = limit / 3;
						if(baseline < 1){
							centerwidth = limit;
							leftwidth = 0;
							rightwidth = 0;
						}else{
							leftwidth = baseline;
							rightwidth = baseline;
							centerwidth = limit - leftwidth - rightwidth;
						}
					}else{
						leftwidth = Image_Left.Width;
						rightwidth = Image_Right.Width;
						centerwidth = limit - leftwidth - rightwidth;
					}

					int left = 0;
					if(leftwidth > 0){
						g.DrawImage(Image_Left, left + LeftMargin , imagetop, new Rectangle(0, 0, leftwidth, Image_Left.Height)  , GraphicsUnit.Pixel);
						left += leftwidth;
					}
					if(centerwidth > 0){
						int point = 0;
						// The centre tile is repeated, and the last piece is cropped to the
						// remaining width.
						while(point < centerwidth){
							if(centerwidth - point > Image_Center.Width){
								g.DrawImage(Image_Center, left + LeftMargin + point , imagetop);
								point += Image_Center.Width;
							}else{
								g.DrawImage(Image_Center, left + LeftMargin + point , imagetop, new Rectangle(0, 0, centerwidth - point, Image_Left.Height)  , GraphicsUnit.Pixel);
								break;
							}
						}
					}
					left += centerwidth;
					if(leftwidth > 0){
						g.DrawImage(Image_Right, left + LeftMargin , imagetop, new Rectangle(0, 0, leftwidth, Image_Right.Height)  , GraphicsUnit.Pixel);
					}
				}
			}else{
				if(Max > 0 && Value > 0){
					// The fallback fills the full height with no margins, in proportion to
					// Value/Max.
					int pbarrealwidth = (Width) * (Value) / Max;
					g.FillRectangle(new SolidBrush(LineColor) , 0, 0, pbarrealwidth, Height);
				}
			}
		}

		private void CMNProgress_Resize(object sender, System.EventArgs e)
		{
			// The Resize handler is wired in InitializeComponent and repaints everything, since
			// the tiling depends on Width.
			Invalidate();
		}

		public Image BackImage_Left
		{
			get
			{
				return(PBackImage_Left);
			}
			set
			{
				PBackImage_Left = value;
				// The control height follows the left background image, and the width is kept.
				if(PBackImage_Left != null){
					this.Size = new Size( Width, PBackImage_Left.Height);
				}
			}
		}
		public Image BackImage_Center
		{
            get
			{
				return(PBackImage_Center);
			}
			set
			{
				PBackImage_Center = value;
			}
		}
		public Image BackImage_Right
		{
            get
			{
				return(PBackImage_Right);
			}
			set
			{
				PBackImage_Right = value;
			}
		}
		public Image Image_Left
		{
			get
			{
				return(PImage_Left);
			}
			set
			{
				PImage_Left = value;
			}
		}
		public Image Image_Center
		{
            get
			{
				return(PImage_Center);
			}
			set
			{
				PImage_Center = value;
			}
		}
		public Image Image_Right
		{
            get
			{
				return(PImage_Right);
			}
			set
			{
				PImage_Right = value;
			}
		}
		public int Max
		{
			get
			{
				return(PMax);
			}
			set
			{
				PMax = value;
			}
		}
		public int Value
		{
			get
			{
				return(PValue);
			}
			set
			{
				// Only a real change repaints. Values above Max are stored as Max, and zero or
				// negative values draw no fill. Changing Max later does not re-clamp Value.
				if(PValue != value){
					if(value <= PMax){
						PValue = value;
					}else{
						PValue = PMax;
					}
					Invalidate();
				}
			}
		}
		public int RightSpace
		{
			get
			{
				return(PRightSpace);
			}
			set
			{
				PRightSpace = value;
			}
		}
		public Color LineColor
		{
			get
			{
				return(PLineColor);
			}
			set
			{
				PLineColor = value;
			}
		}
		public int LeftMargin
		{
			get
			{
				return(PLeftMargin);
			}
			set
			{
				PLeftMargin = value;
			}
		}
		public int RightMargin
		{
			get
			{
				return(PRightMargin);
			}
			set
			{
				PRightMargin = value;
			}
		}
	}
}
