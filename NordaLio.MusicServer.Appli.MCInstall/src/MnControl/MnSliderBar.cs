/*
 * A custom slider control whose OnPaint draws the background through MnImageLine and the thumb
 * image at x = Width * value / MaxValue. Pressing within two pixels of the thumb starts a drag
 * that MouseMove follows until the left button is released; pressing elsewhere jumps to the
 * clicked spot.
 */
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCInstall.Common;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	/// <summary>
	/// MnSliderBar の概要の説明です。
	/// </summary>
	public class MnSliderBar : System.Windows.Forms.Control
	{
		Image PBackImage;	//コントロールを構成する画像
		Image PSliderBar;	//コントロールを構成する画像
		int PSiderValue;	//現在値
		int PMaxValue;		//最大値
		MnImageLine BackGround;
		bool MouseIsDown = false;

		public MnSliderBar()
		{
			MouseDown += new MouseEventHandler(MnSliderBar_MouseDown);
			MouseMove	+= new MouseEventHandler(MnSliderBar_MouseMove);
			MouseUp += new MouseEventHandler(MnSliderBar_MouseUp);
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle rec = new Rectangle(new Point(0,0), this.Size);
			BackGround = new MnImageLine(PBackImage,new Size(5,20),rec,MnImageLine.DrawDirection.Horizon);
			BackGround.LinePaint(pe);
			// BackImage, SliderBar and a nonzero MaxValue must be set before painting, since
			// integer division by zero throws. Example: width 200, MaxValue 100, value 50 puts the
			// thumb at x 100.
			pe.Graphics.DrawImage(PSliderBar,Size.Width * PSiderValue / PMaxValue,2);
			base.OnPaint (pe);
		}
		public System.Drawing.Image BackImage
		{
			get
			{
				return PBackImage;
			}
			set
			{
				PBackImage = value;
			}
		}
		public System.Drawing.Image SliderBar
		{
			get
			{
				return PSliderBar;
			}
			set
			{
				PSliderBar = value;
			}
		}
		public int SiderValue
		{
			get
			{
				return PSiderValue;
			}
			set
			{
				PSiderValue = value;
				// Values of zero or below are stored as 2; the mouse handlers write PSiderValue
				// directly and skip this rule.
				if (PSiderValue <= 0)
					PSiderValue = 2;

				Invalidate();
			}
		}
		public int MaxValue
		{
			get
			{
				return PMaxValue;
			}
			set
			{
				PMaxValue = value;
			}
		}

		private void MnSliderBar_MouseDown(object sender, MouseEventArgs e)
		{
			if(Size.Width * PSiderValue / PMaxValue - 2 <= e.X && e.X <= Size.Width * PSiderValue / PMaxValue + 2)
				MouseIsDown = true;
			else
			{
				// Clicks count only from x 2 to Width minus 2 minus the thumb width, e.g. 2 to 178
				// for a 20-pixel thumb on 200; a click at 60 sets the value to 60 * 100 / 200 =
				// 30.
				if(e.X <= (Size.Width - (2 + SliderBar.Width))&& e.X >= 2)
				{
					PSiderValue = e.X * PMaxValue / Size.Width;
					Invalidate();
				}
			}
		}

		private void MnSliderBar_MouseMove(object sender, MouseEventArgs e)
		{
			if(MouseIsDown == true)
			{
				if(e.X <= (Size.Width - (2 + SliderBar.Width))&& e.X >= 2)
				{
					PSiderValue = e.X * PMaxValue / Size.Width;
					Invalidate();
				}
			}
		}

		private void MnSliderBar_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				MouseIsDown = false; 
			}
		}
	}
}
