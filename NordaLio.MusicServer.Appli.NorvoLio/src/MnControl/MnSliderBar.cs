// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnSliderBar.cs, namespace renamed.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl 
{
	/// <summary>
	/// A horizontal slider that draws a track image and a knob at LeftMargin + BackSize * value /
	/// MaxValue. Pressing the mouse either starts a drag or jumps to the pointer, and releasing the
	/// left button raises SlideUpdate. External writes to SliderValue are ignored while the user
	/// holds the mouse.
	/// </summary>
	public class MnSliderBar : System.Windows.Forms.Control 
	{
		private Image				PBackImage;
		private Image				PBackImageH;
		private Image				PSliderBar;
		private Image				PSliderBarH;
		private int					PSliderValue;
		private int					PMaxValue;
		private int					PLeftMargin;
		private int					PRightMargin;
		private int					PBackSize;

		/// <summary>
		/// MoveFlag marks a drag in progress and MouseDownFlag a click-jump; both are cleared on
		/// left-button release.
		/// </summary>
		private bool				MoveFlag;
		private bool				MouseDownFlag;

		private SliderVerEventHandler slideUpdateHandler;
		/// <summary>
		/// Forces the highlighted images even at value 0.
		/// </summary>
		private bool				PHighlightF;
		public MnSliderBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, true);

			// MouseDownイベントデリゲートを作成
			MouseDown += 
				new System.Windows.Forms.MouseEventHandler( MnSliderBar_MouseDown );
			MouseMove += new System.Windows.Forms.MouseEventHandler(MnSliderBar_MouseMove);
			MouseUp += new System.Windows.Forms.MouseEventHandler(MnSliderBar_MouseUp);

			this.MoveFlag	=	false;
			// The track starts 6 pixels from each edge by default.
			this.PLeftMargin	=	6;
			this.PRightMargin	=	6;
		}

		/// <summary>
		/// The OnPaint method is called when a paint message is received.  Paint
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The highlighted images are used whenever the value is nonzero or HighlightF is set.
			// MaxValue is a divisor and must not be 0. With BackSize 100, MaxValue 50 and value
			// 25, the knob is drawn at x = 6 + 50 = 56.
			if (	( 0 != this.PSliderValue ) || ( true == this.PHighlightF )	)
			{
				pe.Graphics.DrawImage(this.PBackImageH, 0, 0);
				pe.Graphics.DrawImage(this.PSliderBarH, PLeftMargin + this.PBackSize * this.PSliderValue / this.PMaxValue, 0);
			}
			else
			{
				pe.Graphics.DrawImage(this.PBackImage, 0, 0);
				pe.Graphics.DrawImage(this.PSliderBar, PLeftMargin + this.PBackSize * this.PSliderValue / this.PMaxValue, 0);
			}

			base.OnPaint(pe);
		}

		/// <summary>
		/// スライドバー上で、マウスボタンが押された時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnSliderBar_MouseDown( object sender, MouseEventArgs e )
		{
			// Right-button presses are ignored; other buttons go on.
			if ( e.Button == MouseButtons.Right )
			{
				return;
			}

			// Converts the pointer's x to value units. When that falls in the tested span, the
			// press starts a drag and leaves the value unchanged.
			if ( ( ( e.X - this.PLeftMargin )*this.PMaxValue/this.BackSize ) >= this.PSliderValue && (( e.X - this.PLeftMargin ) * this.PMaxValue / this.BackSize ) <= ( this.PSliderValue + this.PSliderBar.Width ))
			{
				
				MoveFlag = true;
				return;
			}
			if (e.X > this.PLeftMargin && e.X < this.Width - this.PRightMargin)
			{
				this.MouseDownFlag	=	true;
				// Jumps to the pointer: x 56 with margin 6, MaxValue 50 and BackSize 100 gives 50
				// * 50 / 100 = 25.
				this.PSliderValue = (e.X - this.PLeftMargin) * this.PMaxValue / this.BackSize;

				if (this.PSliderValue >= 100)
				{
					this.PSliderValue = 100;
					OnSlideUpdate( new SliderVerEventArgs(this.PSliderValue));
				}

				Invalidate();
			}
		}

		/// <summary>
		/// スライドバーのドラッグ時に呼ばれるメソッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnSliderBar_MouseMove( object sender, MouseEventArgs e )
		{
			// During a drag the value follows the pointer only while the knob stays inside the
			// track; outside it, the last value is kept.
			if ( true == this.MoveFlag && e.X > this.PLeftMargin && e.X <= ( this.Width - ( this.PRightMargin + this.PSliderBar.Width ) ) )
			{

				this.PSliderValue = (e.X - this.PLeftMargin) * this.PMaxValue / this.BackSize;
				Invalidate();
				
			}
		}

		/// <summary>
		/// スライドバー上でマウスボタンが離された時に呼ばれるメソッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnSliderBar_MouseUp( object sender, MouseEventArgs e )
		{
			// On left-button release the press ends and SlideUpdate is raised with the current
			// value, even if it did not change.
			if (e.Button == MouseButtons.Left)
			{
				this.MoveFlag = false;
				this.MouseDownFlag	=	false;
				OnSlideUpdate( new SliderVerEventArgs(this.PSliderValue));
			}
		}
		
		private void OnSlideUpdate( SliderVerEventArgs e )
		{
			if (slideUpdateHandler != null)
			{
				slideUpdateHandler( this, e );
			}
		}

		public delegate void SliderVerEventHandler( object sender, SliderVerEventArgs e );

		public class SliderVerEventArgs : EventArgs
		{
			private int percent;

			public SliderVerEventArgs( int Svalue )
			{

				this.Percent = 100 * Svalue / 100;
			}

			public int Percent
			{
				set
				{
					this.percent = value;
				}
				get
				{
					return percent;
				}
			}
		}

		public event SliderVerEventHandler SlideUpdate
		{
			add
			{
				// lock(this) serializes adding and removing handlers.
				lock(this)
				{
					slideUpdateHandler += value;
				}
			}
			remove
			{
				lock(this)
				{
					slideUpdateHandler -= value;
				}
			}
		}

		public Image BackImage
		{
			set
			{
				this.PBackImage = value;
			}
			get
			{
				return this.PBackImage;
			}
		}

		public Image SliderBar
		{
			set
			{
				this.PSliderBar = value;
			}
			get
			{
				return this.PSliderBar;
			}
		}

		public int SliderValue
		{
			set
			{
				// Writes made during a drag or click are dropped, not deferred, so they do not
				// fight the user's input.
				if ( !this.MoveFlag && !this.MouseDownFlag )
				{
					this.PSliderValue = value;
					Invalidate();
				}
			}
			get
			{
				return this.PSliderValue;
			}
		}

		public int MaxValue
		{
			set
			{
				this.PMaxValue = value;
			}
			get
			{
				return this.PMaxValue;
			}
		}

		/// <summary>
		/// The pixel length over which the whole range maps; the mouse handlers divide by it, so it
		/// must be nonzero.
		/// </summary>
		public int BackSize
		{
			set
			{
				this.PBackSize = value;
			}
			get
			{
				return this.PBackSize;
			}

		}		

		public Image BackImageH
		{
			set
			{
				this.PBackImageH = value;
			}
			get
			{
				return this.PBackImageH;
			}
		}
		public Image SliderBarH
		{
			set
			{
				this.PSliderBarH = value;
			}
			get
			{
				return this.PSliderBarH;
			}
		}
		public bool HighlightF
		{
			set
			{
				this.PHighlightF = value;
			}
			get
			{
				return this.PHighlightF;
			}
		}
	}
}
