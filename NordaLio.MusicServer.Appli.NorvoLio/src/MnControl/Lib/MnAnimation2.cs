/*
 * Steps a clip rectangle over one source image through an array of nodes, driven by a WinForms
 * timer and a state machine held in AnimType. In Basic each node's region is shown for its delay.
 * With Loop on, reaching the end hands over to SlideX, then SlideY, then Bright, and the end of
 * Bright returns to Basic. Start must run first to place the rectangle and start the timer. The
 * tick handler moves the rectangle and usually raises AnimationChange, after which the owner calls
 * Draw, which paints according to the current state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib
{
	/// <summary>
	/// アニメーション表示
	/// </summary>
	public class MnAnimation2 : Component
	{
		/// <summary>
		/// One frame: the top-left corner of its region in the source image and, for Basic mode,
		/// how many milliseconds it stays before the next frame.
		/// </summary>
		public class MnAnimationNode2
		{
			public int x;
			public int y;
			public int delay;

			public MnAnimationNode2( int ax, int ay, int d )
			{
				x = ax;
				y = ay;
				delay = d;
			}
		};

		public MnAnimationNode2[]	animData;

		private	int AnimUpdateTime = 1;
		private Timer AnimTimer;

		private DateTime prevTime;

		private System.ComponentModel.IContainer components = null;

		private Rectangle	PRect;
		private Image		PSrcImage;
		private bool		PLoop;
		private int			PFrame;
		private int			PFrameTime;

		/// <summary>
		/// Opacity used by Bright; it rises 0.05 per tick and goes back to 0 once past 1.
		/// </summary>
		private float		alpha;
		private Rectangle	nextRect;
		private Rectangle	tmpRect;
		private int			count;

		public	TypeAnimation	AnimType = TypeAnimation.Basic;

		public event EventHandler AnimationChange;

		public MnAnimation2( Image img, MnAnimationNode2[] anim, int aw, int ah )
		{
			PSrcImage		= img;
			animData		= anim;
			this.PRect		= new Rectangle( 0, 0, aw, ah );
			components		= new System.ComponentModel.Container();
			AnimTimer		= new System.Windows.Forms.Timer(this.components);
			this.AnimTimer.Interval	= AnimUpdateTime;
			AnimTimer.Tick			+= new System.EventHandler(this.AnimTimer_Tick);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				Stop();
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public void Draw( Graphics g, int x, int y )
		{
			if( SrcImage != null )
			{
				if( this.AnimType == TypeAnimation.Basic )
				{
					g.DrawImage( this.SrcImage, x, y, this.Rect, GraphicsUnit.Pixel );
				}
				else if( AnimType == TypeAnimation.Bright )
				{
					//透過処理に書き換え.

					Bitmap dstBitmap	= new Bitmap( SrcImage.Width, SrcImage.Height );
					// The whole source is drawn onto a white canvas with its alpha scaled by the
					// color matrix, so alpha 0 gives plain white and 1 gives the image unchanged.
					// Only Rect of that canvas is then copied out, and the canvas is rebuilt on
					// every call.
					Graphics dstGraphics = Graphics.FromImage( dstBitmap );
					dstGraphics.Clear( Color.White );

					System.Drawing.Imaging.ColorMatrix myColorMatrix	= new System.Drawing.Imaging.ColorMatrix();
					myColorMatrix.Matrix00 = 1.0f;
					myColorMatrix.Matrix11 = 1.0f;
					myColorMatrix.Matrix22 = 1.0f;
					myColorMatrix.Matrix33 = this.alpha; //不透明度の指定 
					myColorMatrix.Matrix44 = 1.0f;

					System.Drawing.Imaging.ImageAttributes  ia = new System.Drawing.Imaging.ImageAttributes();
					ia.SetColorMatrix( myColorMatrix ); //不透明度を画像属性に設定 

					dstGraphics.DrawImage( SrcImage, new Rectangle(0, 0, SrcImage.Width, SrcImage.Height), 0, 0, SrcImage.Width, SrcImage.Height, GraphicsUnit.Pixel, ia );
				
					g.DrawImage( dstBitmap, x, y, this.Rect, GraphicsUnit.Pixel );

					dstGraphics.Dispose();
					dstBitmap.Dispose();
				}
				else if( AnimType == TypeAnimation.SlideX )
				{
					g.DrawImage( this.SrcImage, x, y, this.Rect, GraphicsUnit.Pixel );
				}
				else if( AnimType == TypeAnimation.SlideY )
				{
					// PRect.Y doubles as the wipe depth. With PRect.Y = 10 and a 50-pixel-high
					// Rect, source rows 10–49 of the current column are drawn at y+10 and rows 0–9
					// of the next node's column at y, so the next frame covers the current one
					// from the top down.
					this.tmpRect	= new Rectangle( this.Rect.X, this.Rect.Y, this.Rect.Width, this.Rect.Height - this.PRect.Y );

					g.DrawImage( this.SrcImage, x, y + this.PRect.Y, this.tmpRect, GraphicsUnit.Pixel );
					g.DrawImage( this.SrcImage, x, y, this.nextRect, GraphicsUnit.Pixel );
				}
			}
		}

		/// <summary>
		/// Resets to the first node with zero frame time and raises AnimationChange so the owner
		/// paints it. prevTime is recorded just before the timer starts so the first tick measures
		/// from now. A null array is ignored, and the array must hold at least one node.
		/// </summary>
		public void	Start( bool loop )
		{
			if( animData == null ) return;

			Loop	= loop;

			this.PRect.X	= animData[0].x;
			this.PRect.Y	= animData[0].y;
			Frame			= 0;
			FrameTime		= 0;
			OnAnimChange( new EventArgs() );

			prevTime		= DateTime.Now;
			AnimTimer.Start();
		}
		public void	Stop()
		{
			if( AnimTimer != null ) AnimTimer.Stop();
		}

		private void AnimTimer_Tick(object sender, System.EventArgs e)
		{
			DateTime now	= DateTime.Now;
			TimeSpan span	= now - prevTime;

			FrameTime		+= (int)span.TotalMilliseconds;
			prevTime		= now;

			if( AnimType == TypeAnimation.Basic )
			{
				// フレームを切り替え
				if( FrameTime > animData[Frame].delay )
				{
					Frame			+= 1;
					FrameTime		= 0;

					// Past the last node with Loop set, the rectangle goes to column 0 at the
					// first node's row and the 10 ms SlideX phase begins. Without Loop the timer
					// stops and the last frame stays shown.
					if( Frame >= animData.Length )
					{
						if( Loop == true )
						{
							Frame	= 0;
							this.PRect.X	= 0;
							this.PRect.Y	= animData[Frame].y;

							this.AnimType	= TypeAnimation.SlideX;
							this.IntervalTime	= 10;
						}
						else
						{
							this.AnimTimer.Stop();
						}
					}
					else
					{
						this.PRect.X	= animData[Frame].x;
						this.PRect.Y	= animData[Frame].y;
						OnAnimChange( new EventArgs() );
					}
				}
			}
			else
			{
				//アニメーションの種類
				if( AnimType == TypeAnimation.SlideX )
				{
					//左から右へスライド
					this.PRect.X ++;
					// SlideX ends once X exceeds the image width, for example after 301 ticks for
					// a 300-pixel-wide image starting from X = 0. The rectangle then returns to
					// the origin for SlideY.
					if( this.PRect.X > this.PSrcImage.Width )
					{
						this.PRect.X	= 0;
						this.PRect.Y	= 0;

						this.AnimType	= TypeAnimation.SlideY;
						this.IntervalTime	= 10;
						return;
					}
					this.OnAnimChange( new EventArgs() );
				}
				else if( AnimType == TypeAnimation.SlideY )
				{
					//上から下にスライド
					this.PRect.Y ++;
					// A wipe ends when PRect.Y passes the image height or no next node exists, and
					// count then moves on. With three nodes, the first wipe leaves count at 1 and
					// continues from node 1's column. The second reaches count 2 = Length - 1 and
					// switches to Bright at 150 ms.
					if( PRect.Y > this.PSrcImage.Height || this.count + 1 >= this.animData.Length )
					{
						if( ( ++ this.count ) >= this.animData.Length -1 )
						{
							count			= 0;
							this.PRect.X	= 0;
							this.PRect.Y	= 0;

							this.AnimType	= TypeAnimation.Bright;
							this.IntervalTime	= 150;
							return;
						}
						else
						{
							this.PRect.X	= this.animData[this.count].x;
							this.PRect.Y	= 0;
						}
					}
					this.nextRect	= new Rectangle( this.animData[this.count+1].x, 0, this.PRect.Width, this.PRect.Y );
					this.OnAnimChange( new EventArgs() );
				}
				else if( this.AnimType == TypeAnimation.Bright )
				{
					// Each completed fade advances Frame and moves Rect to that node. After the
					// last node, Frame returns to 0 and the 1 ms Basic state resumes.
					this.alpha	+= 0.05f;
					if( this.alpha > 1.0f )
					{
						this.alpha= 0.0f;

						Frame			+= 1;
						FrameTime		= 0;

						if( Frame >= animData.Length )
						{
							Frame		= 0;
							this.AnimType	=TypeAnimation.Basic;
							this.IntervalTime	= 1;
						}
						else
						{
							this.PRect.X	= animData[Frame].x;
							this.PRect.Y	= animData[Frame].y;
						}
					}
					this.OnAnimChange( new EventArgs() );
				}
			}
		}
		protected void OnAnimChange( EventArgs e )
		{
			if( AnimationChange != null )
				AnimationChange( this, e );
		}

		#region Propeties...

		public Rectangle Rect
		{
			get{ return PRect; }
			set{ PRect = value; }
		}
		public Image SrcImage
		{
			get{ return PSrcImage; }
			set{ PSrcImage = value; }
		}
		public Image CurrentImage
		{
			get
			{
				return CMNImageNode.CreateClipImage( SrcImage, Rect );
			}
		}
		public bool Loop
		{
			get{ return PLoop; }
			set{ PLoop = value; }
		}
		public int Frame
		{
			get{ return PFrame; }
			set{ PFrame = value; }
		}
		public int FrameTime
		{
			get{ return PFrameTime; }
			set{ PFrameTime = value; }
		}

		public int IntervalTime
		{
			get
			{
				return this.AnimUpdateTime;
			}
			set
			{
				this.AnimUpdateTime	= value;
				this.AnimTimer.Interval	= this.AnimUpdateTime;
			}
		}

		public TypeAnimation AnimationType
		{
			get
			{
				return this.AnimType;
			}
			set
			{
				this.AnimType	= value;
			}
		}
		#endregion
	}
}
