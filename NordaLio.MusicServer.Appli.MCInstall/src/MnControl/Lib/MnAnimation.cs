/*
 * Plays a sprite-sheet animation by moving a fixed-size clip rectangle over one source image. Each
 * node gives a frame's top-left offset and how long it stays. Start puts the rectangle on node 0,
 * raises AnimationChange and starts a 30 ms WinForms timer. Each tick adds the real elapsed
 * milliseconds to FrameTime; once that passes the current node's delay, the rectangle moves to the
 * next node and the event fires again. Draw and CurrentImage read whatever rectangle is current.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl.Lib
{
	/// <summary>
	/// アニメーション可能なイメージを管理する。
	/// </summary>
	public class MnAnimation : System.ComponentModel.Component
	{
		public class MnAnimationNode{
			public int x;
			public int y;
			public int delay;

			public MnAnimationNode(int ax,int ay,int d)
			{
				x = ax;
				y = ay;
				delay = d;
			}
		}
		/// <summary>
		/// Frames change only on ticks, so a node stays on screen until the first tick after its
		/// delay has passed.
		/// </summary>
		private const int AnimUpdateTime = 30;

		private System.Drawing.Rectangle	PRect;
		private System.Drawing.Image		PSrcImage;
		public MnAnimationNode[]		animData;
		private bool					PLoop;
		private int						PFrame;
		private int						PFrameTime;
		private System.Windows.Forms.Timer AnimTimer;
		private System.DateTime			prevTime;
		private	System.ComponentModel.IContainer components;

		public MnAnimation(Image img,MnAnimationNode[] anim,int aw,int ah)
		{
			PSrcImage = img;
			animData = anim;
			// Width and height stay fixed; Start and the tick handler move only X and Y.
			PRect = new Rectangle(0,0,aw,ah);
			this.components = new System.ComponentModel.Container();
			AnimTimer = new System.Windows.Forms.Timer(this.components);
			AnimTimer.Interval = AnimUpdateTime;
			AnimTimer.Tick += new EventHandler(AnimTimer_Tick);
		}

		#region Component Designer generated code

		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。<br/>
		/// </summary>
		protected override void Dispose( bool disposing ) 
		{
			if( disposing && components != null )
			{
				Stop();
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		/// <summary>
		/// アニメーションを描く
		/// </summary>
		public void Draw(Graphics g,int x,int y)
		{
			if(SrcImage != null){
				g.DrawImage(SrcImage,x,y,Rect,GraphicsUnit.Pixel);
			}
		}

		#region メソッド

		public void Start(bool loop)
		{
			if(animData != null){
				Loop = loop;
				// animData needs at least one node, because node 0 is read here.
				PRect.X = animData[0].x;
				PRect.Y = animData[0].y;
				Frame = 0;
				FrameTime = 0;
				OnAnimChange(new EventArgs());
				// Resetting the clock keeps the first tick from counting time from before this
				// start.
				prevTime = DateTime.Now;
				AnimTimer.Start();
			}
		}

		public void Stop()
		{
			if(AnimTimer != null)
				AnimTimer.Stop();
		}
		#endregion
		#region システムイベント

		private void AnimTimer_Tick(object sender, System.EventArgs e)
		{
			DateTime now = DateTime.Now;
			TimeSpan span = now - prevTime;
			FrameTime += (int)span.TotalMilliseconds;
			prevTime = now;
			// The comparison is strict. With a delay of 100 and ticks every 30 ms, FrameTime reads
			// 30, 60, 90 and 120, so the frame advances on the fourth tick.
			if(FrameTime > animData[Frame].delay){
				Frame++;
				FrameTime = 0;

				// Without Loop, the timer stops here. Rect stays on the last node, no event fires,
				// and Frame is left at animData.Length until Start resets it.
				if(Frame >= animData.Length){
					if(Loop){
						Frame = 0;
					}else{
						AnimTimer.Stop();
						return;
					}
				}
				PRect.X = animData[Frame].x;
				PRect.Y = animData[Frame].y;
				OnAnimChange(new EventArgs());
			}
		}	
		#endregion


		#region 独自イベント

		private System.EventHandler animationChangeHandler;

		/// <summary>
		/// アニメーションが変化した
		/// </summary>
		public event EventHandler AnimationChange 
		{
			// Synchronized locks the instance, so adding and removing handlers from several
			// threads do not interleave.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add{
				animationChangeHandler += value;  
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove{
				animationChangeHandler -= value;  
			}
		}


		/// <summary>
		/// アニメーションが変化した
		/// </summary>
		protected void OnAnimChange(EventArgs e)
		{
			if (animationChangeHandler != null){
				animationChangeHandler(this,e);
			}

		}
		#endregion

		#region　プロパティ
		public System.Drawing.Rectangle Rect{
			get{return PRect;}
			set{PRect = value;}
		}
		public System.Drawing.Image SrcImage{
			get{return PSrcImage;}
			set{PSrcImage = value;}
		}
		public System.Drawing.Image CurrentImage{
			// Each read builds a new clipped image from the current Rect.
			get{return CMNImageNode.CreateClipImage(SrcImage,Rect);}
		}
		public bool Loop{
			get{return PLoop;}
			set{PLoop = value;}
		}
		public int Frame{
			get{return PFrame;}
			set{PFrame = value;}
		}
		public int FrameTime{
			get{return PFrameTime;}
			set{PFrameTime = value;}
		}
		#endregion
	}
}
