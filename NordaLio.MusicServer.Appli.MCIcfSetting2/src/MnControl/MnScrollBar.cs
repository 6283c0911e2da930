// Copied from NordaLio.MusicServer.Appli.MCInstall/src/MnControl/MnScrollBar.cs by way of NordaLio.MusicServer.Appli.MCIcfSetting/src/MnControl/MnScrollBar.cs for MCIcfSetting2 (namespace renamed).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl
{
	/// <summary>
	/// Owner-drawn vertical scroll bar counted in 1-based lines: Max is the total number of lines,
	/// DispLine is Height / LineHeight, and TopLine is the first visible line. The thumb BoxRect
	/// sits between the two arrow button rectangles, and position changes raise ScrollChange.
	/// </summary>
	public class MnScrollBar : System.Windows.Forms.Control
	{
	   #region 定数

		/// <summary>
		/// Auto-repeat states for a held arrow button: the first tick in a Low mode only switches
		/// to the matching Speed mode at 80 ms, and each later tick scrolls one line.
		/// </summary>
		private enum TimerModeID : int
		{
			Stop,
			Low_UpBtn,
			Low_DownBtn,
			Speed_UpBtn,
			Speed_DownBtn
		}

		public enum ScrollID : int
		{
			LineUp,
			LineDown,
			PageUP,
			PageDown
		}

	    #endregion

		#region スクロールバー部品のプロパティ
		/// <summary>
		/// 行の高さ
		/// 新しく設定したら自動的に DispLine が再計算される。
		/// </summary>
		public int LineHeight
		{
			get{return this.PLineHeight;}
			set{
				// A value of 0 is stored but leaves DispLine and the layout unchanged. Otherwise,
				// for example, Height 160 and LineHeight 20 give DispLine 8.
				this.PLineHeight=value;
					if (value != 0)
				  {
					  this.PDispLine = this.Height /value;
					  this.CalucSize();
					  Invalidate();
				  }
			}
		}
		/// <summary>
		/// スクロールバーの上ボタンの画像
		/// </summary>
		public System.Drawing.Image TopBtnSet
		{
			// The image is a vertical strip of three equal states: normal at the top, pushed in
			// the middle and hover at the bottom, as chosen in OnPaint.
			get{return this.PTopBtnSet;}
			set{this.PTopBtnSet=value;}
		}
		/// <summary>
		/// スクロールバーの下ボタンの画像
		/// </summary>
		public System.Drawing.Image BottomBtnSet
		{
			get{return this.PBottomBtnSet;}
			set{this.PBottomBtnSet=value;}
		}
		/// <summary>
		/// スクロールバーの背景色
		/// </summary>
		public System.Drawing.Color BarColor
		{
			get{return this.PBarColor;}
			// The Col3D thumb shading colours are computed only in the constructor, so setting
			// BarColor later changes the background but not the thumb edges.
			set{this.PBarColor = value;
				this.BackColor = BarColor;
				Invalidate();}
		}

		/// <summary>
		/// 最大行数
		/// 最大行数がスクロールボックスの大きさを決定し、
		/// 設定値が DispLine を超えたらスクロールを開始する
		/// </summary>
		public int Max
		{
			get{return this.PMax;}
			set{this.PMax=value;
				// CalucSize may change TopLine through its setter, which raises ScrollChange on
				// its own before the one below.
				this.CalucSize();
			    Invalidate();
				if (this.scrollChangeHandler !=null)
				{
					ScrollChangeEventArgs e = new ScrollChangeEventArgs();
					this.scrollChangeHandler.Invoke(this, e);
				}
			}
		}
		/// <summary>
		/// スクロールしてある際に、表示領域バーの最大以下の値を入れないと
		/// Max から DispLine 分をさっぴいた値に修正される。
		/// </summary>
		public int TopLine
		{
			get{return this.PTopLine;}
			set{
				// Clamps the value to 1 .. Max-DispLine+1, for example Max 50 and DispLine 8 allow
				// at most 43, so setting 60 stores 43. When every line fits (Max <= DispLine), the
				// value is always 1.
				if (value <= 0 )
				{
					this.PTopLine = 1;
				}
				else
				{
					if (Max > DispLine)
					{
						if (value > Max - DispLine +1)
						{
							this.PTopLine = Max - DispLine + 1;
						}
						else
						{
							this.PTopLine = value;
						}
					}
					else
					{
						this.PTopLine=1;
					}
				}

				this.CalucBoxLocation();
				Invalidate();
				if (this.scrollChangeHandler !=null)
				{
					ScrollChangeEventArgs e = new ScrollChangeEventArgs();
					this.scrollChangeHandler.Invoke(this, e);
				}
			}
		}

		/// <summary>
		/// 表示できる最大行数
		/// </summary>
		public int DispLine
		{
			get{return this.PDispLine;}
		}

		/// <summary>
		/// 表示できる最終行数
		/// </summary>
		public int DispLastLine
		{
			get{
				// Last visible line, capped at Max: TopLine 43 with DispLine 8 gives 50, while Max
				// 5 with TopLine 1 gives 5.
				int a = this.TopLine  + this.DispLine -1;
				if (a > this.Max)
				{
					a = this.Max;
				}
				return a;
				;}
		}
		#endregion

		#region 　イベントの定義
		public delegate void ScrollChangeEventHandler(
			object sender,
			ScrollChangeEventArgs e);
		public event ScrollChangeEventHandler ScrollChange
		{
			add { this.scrollChangeHandler += value; }
			remove { this.scrollChangeHandler -= value; }
		}
		#endregion

		#region デリゲートの定義
		ScrollChangeEventHandler scrollChangeHandler;
		#endregion

		#region コンストラクタ
		public MnScrollBar()
		{
			// With UserPaint and double buffering, all painting happens in OnPaint on an
			// off-screen buffer.
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint,true);
			SetStyle(ControlStyles.DoubleBuffer,true);
			InitializeComponent();
			// The button images come from the hidden picture boxes' resources, which
			// InitializeComponent must load before this line.
			this.TopBtnSet = this.pictureBox1.BackgroundImage;
			this.BottomBtnSet = this.pictureBox2.BackgroundImage;
			this.BarColor = Color.FromArgb(124,132,172);
			
			this.BackColor = this.BarColor;
			// Max and DispLine are still 0 here, so the setter stores 1.
			this.TopLine = 1;
			Byte r,b,g;
			r = this.BarColor.R;
			b = this.BarColor.B;
			g = this.BarColor.G;
			// Thumb bevel colours: Col3D1 is 66 lighter and Col3D2 33 lighter, each channel capped
			// at 255; Col3D3 is 33 darker, floored at 0; Col3D4 is black. From 124,132,172 this
			// gives 190,198,238, then 157,165,205 and 91,99,139. The byte channels add as int, so
			// the sums cannot wrap.
			this.Col3D1 = Color.FromArgb((r+66)>255?255:r+66,(g+66)>255?255:g+66,(b+66)>255?255:b+66);
			this.Col3D2 = Color.FromArgb((r+33)>255?255:r+33,(g+33)>255?255:g+33,(b+33)>255?255:b+33);
			this.Col3D3 = Color.FromArgb((r-33)<0?0:r-33,(g-33)<0?0:g-33,(b-33)<0?0:b-33);
			this.Col3D4 = Color.FromArgb(0,0,0);
			
			this.scrollTimer.Enabled = false;
			this.TimerStatus = TimerModeID.Stop;}
		#endregion

		#region 各ボタンの状態
		enum ArBtnStatus
		{
			Normal,
			Hover,
			Push
		}
		#endregion

		#region 各種変数
		private Color PBarColor; //スクロールバーの背景色
		private int PMax; // テーブルの行数
		private int PTopLine; // テーブルの一行目
		private int PDispLine; // テーブルで表示できる行数
		private Image PTopBtnSet; // スクロールボタンの上
		private Image PBottomBtnSet; // スクロールボタンの下

		private ArBtnStatus TopStatus;
		private ArBtnStatus BottomStatus;
		/// <summary>
		/// MouseDownF marks a thumb drag in progress, and DownY holds the last mouse Y so each move
		/// applies only the new delta.
		/// </summary>
		private bool MouseDownF;
		private Rectangle TopRect;
		private Rectangle BottomRect;
		private bool HoverF;
		private Rectangle BoxRect;
		private int DownY;
		/// <summary>
		/// Range of the thumb's top edge while dragging, starting below the top button and as tall
		/// as the track minus the thumb.
		/// </summary>
		private Rectangle MoveRangeRect;
		private int PLineHeight;
		private Color Col3D1,Col3D2,Col3D3,Col3D4;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Timer scrollTimer;
		private System.ComponentModel.IContainer components;
		#endregion

        #region スクロールバーデザインの計算系
		/// <summary>
		/// Lays out both button rectangles (a third of their image height each), then the thumb.
		/// For example, Height 160 with 48-pixel images gives 16-pixel buttons and a 128-pixel
		/// track; DispLine 8 and Max 32 give a thumb of 128*8/32 = 32 pixels. That leaves c = 96,
		/// so TopLine 13 places the thumb 96*12/24 = 48 pixels below the top button.
		/// </summary>
		private void CalucSize()
		{

			if ( this.LineHeight !=0 )
			{
				this.PDispLine = this.Height / this.LineHeight;
			}
			TopRect = new Rectangle(0,0,TopBtnSet.Width,TopBtnSet.Height/3);
			BottomRect = new Rectangle(0,Height-BottomBtnSet.Height/3,
										BottomBtnSet.Width,BottomBtnSet.Height/3);
			int a,b;
			if (DispLine >= Max)
			{
			 b = 0;
				TopLine = 1;
			}
			else
			{
				a = Height-TopRect.Height-BottomRect.Height;
				b = a * DispLine/Max;
			}
			BoxRect	= new Rectangle(0,TopRect.Height,Width,b);
			if (b > 0)
			{
				a = Height-TopRect.Height-BottomRect.Height;
				int c = a-b;
				// tablenumberが小さくなってスクロールボックスがムーブレンジ外だったらスクロールボックスを補正する
				if ((DispLine) >  (Max - TopLine+1))
				{
					TopLine -= ((DispLine) - (Max - TopLine+1));
				}
				int m = c*(TopLine-1)/(Max - DispLine);
				BoxRect.Offset(0,m);
				MoveRangeRect = new Rectangle(BoxRect.X,TopRect.Height,BoxRect.Width,c);
			}
		}

		/// <summary>
		/// Keeps the thumb height and recomputes only its Y from TopLine, using the same proportion
		/// as CalucSize.
		/// </summary>
		void CalucBoxLocation()
		{
			// BoxRectの模様替え
			if (BoxRect.Height > 0)
			{
				int a = Height-TopRect.Height-BottomRect.Height;
				int c = a - BoxRect.Height;
				int d;
				if (Max > DispLine)
				{
					d = c*(TopLine-1)/(Max - DispLine);
				}
				else
				{
					d = 0;
				}
				BoxRect.Y = TopRect.Height;
				BoxRect.Offset(0,d);
			}
		}

		/// <summary>
		/// Inverse of CalucBoxLocation, turning thumb position into a line. With a 96-pixel move
		/// range and Max-DispLine 24 there are 4 pixels per line, so a thumb 48 pixels down gives
		/// TopLine 13. It writes PTopLine directly, so the dragged thumb is not snapped back and no
		/// event fires here.
		/// </summary>
		void CulcTopLine()
		{
			if (Max-DispLine <= 0)
			{
				TopLine = 1;
				return;
			}
			float a = Max-DispLine;
			float b = MoveRangeRect.Height;
			float c = b / a;
			float d = BoxRect.Y - MoveRangeRect.Y;
			float PDiv = ((int)d/c);
			PTopLine = (int)PDiv+1;
			if (TopLine+DispLine - 1 > Max)
			{
				PTopLine = Max - DispLine + 1;
			}
		}
		#endregion

		#region スクロールバーデザインのペイント

		/// <summary>
		/// BoxRectの影の色を指定したRectの周りに配置していく
		/// </summary>
		/// <param name="drawRect">書きたい四角</param>
		/// <param name="gc">書くための場所</param>
     	void ShadowBox(Rectangle drawRect, Graphics gc)
		{
		 	// Draws a two-pixel bevel: Col3D1 and Col3D2 on the top and left edges, black and then
		 	// Col3D3 on the bottom and right edges.
		 	Rectangle tRect;
			SolidBrush tBrush = new SolidBrush(this.Col3D1);

			tRect = new Rectangle(drawRect.X,drawRect.Y,drawRect.Width-1,1);
			gc.FillRectangle(tBrush,tRect);

			tRect = new Rectangle(drawRect.X,drawRect.Y,1,drawRect.Height-1);
			gc.FillRectangle(tBrush,tRect);

			tBrush = new SolidBrush(this.Col3D2);

			tRect = new Rectangle(drawRect.X+1,drawRect.Y+1,drawRect.Width-3,1);
			gc.FillRectangle(tBrush,tRect);

			tRect = new Rectangle(drawRect.X+1,drawRect.Y+1,1,drawRect.Height-3);
			gc.FillRectangle(tBrush,tRect);

			tBrush = new SolidBrush(this.Col3D4);
			tRect = new Rectangle(drawRect.Right-1,drawRect.Y,1,drawRect.Height);
			gc.FillRectangle(tBrush,tRect);

			tRect = new Rectangle(drawRect.X,drawRect.Bottom-1,drawRect.Width,1);
			gc.FillRectangle(tBrush,tRect);

			tBrush = new SolidBrush(this.Col3D3);
			tRect = new Rectangle(drawRect.Right-2,drawRect.Y+1,1,drawRect.Height-2);
			gc.FillRectangle(tBrush,tRect);

			tRect = new Rectangle(drawRect.X+1,drawRect.Bottom-2,drawRect.Width-2,1);
			gc.FillRectangle(tBrush,tRect);
			
		}

#endregion

#region コントロールのペイント系
		protected override void OnPaint(PaintEventArgs e)
		{
			Point a;
			// まずはTopRectを描く
			if (this.TopStatus == ArBtnStatus.Normal) {a = new Point(0,0);}
			else
			{
				if (this.TopStatus == ArBtnStatus.Push) {a = new Point(0,TopBtnSet.Height/3);}
				else{a = new Point(0,TopBtnSet.Height*2/3);}
			}
			Rectangle b = new Rectangle(a,TopRect.Size);
			if (TopBtnSet != null)
			{
				e.Graphics.DrawImage(TopBtnSet,TopRect, b, GraphicsUnit.Pixel);
			}
			// つぎはBottomRectを描く			
			if (this.BottomStatus == ArBtnStatus.Normal) {a = new Point(0,0);}
			else
			{
				if (this.BottomStatus == ArBtnStatus.Push) {a = new Point(0,BottomBtnSet.Height/3);}
				else{a = new Point(0,BottomBtnSet.Height*2/3);}
			}
			b = new Rectangle(a,BottomRect.Size);
			if (TopBtnSet != null)
			{
				e.Graphics.DrawImage(BottomBtnSet,BottomRect, b, GraphicsUnit.Pixel);
			}
			// BoxRectの鋳型を作る
			if (BoxRect.Height > 0)
			{
				ShadowBox(BoxRect,e.Graphics);
			}
			base.OnPaint(e);
		}
		#endregion

		#region マウスイベント
		private void CScrollBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any move over the control marks both arrows as Hover, and repainting happens only
			// when that state actually changes.
			ArBtnStatus old = this.TopStatus;
			HoverF = true;
			this.TopStatus = ArBtnStatus.Hover;
			this.BottomStatus = ArBtnStatus.Hover;
			if (old != this.TopStatus)
			{
				Invalidate();
				Update();
			}
			if (MouseDownF && BoxRect.Height >0 )
			{
				int a = e.Y - DownY;
				BoxRect.Offset(0,a);
				// Clamps the thumb's top edge to the move range; with range Y 16 and height 96,
				// the top stays within 16 to 112.
				if (BoxRect.Y > MoveRangeRect.Bottom)
				{
					BoxRect.Y = MoveRangeRect.Bottom;
				}
				else if (BoxRect.Y < MoveRangeRect.Top)
				{
					BoxRect.Y = MoveRangeRect.Top;
				}
				DownY = e.Y;
				CulcTopLine();
				Invalidate();
				Update();
				if (this.scrollChangeHandler !=null)
				{
					ScrollChangeEventArgs b = new ScrollChangeEventArgs();
					this.scrollChangeHandler.Invoke(this, b);
				}
			}
		}

		private void CScrollBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (HoverF == true) 
			{
				TopStatus = ArBtnStatus.Hover;
				BottomStatus = ArBtnStatus.Hover;
			}
			else
			{
				TopStatus = ArBtnStatus.Normal;
				BottomStatus = ArBtnStatus.Normal;
			}
			MouseDownF = false;
			// Stops auto-repeat and restores the 500 ms first delay for the next press. The click
			// action itself happens on release, so each arrow press scrolls one more line here.
			this.scrollTimer.Enabled = false;
			this.scrollTimer.Interval = 500;
			Rectangle topR = new Rectangle(0,this.TopRect.Height,this.Width,this.BoxRect.Top - this.TopRect.Bottom);
			Rectangle bottomR = new Rectangle(0,this.BoxRect.Bottom,this.Width,this.BottomRect.Top);
			if (TopRect.Contains(e.X,e.Y)) 
			{
				MoveTopLine(ScrollID.LineUp);
			}
			else if (BottomRect.Contains(e.X,e.Y))
			{
				MoveTopLine(ScrollID.LineDown);
			}
			else
			{
				if (!BoxRect.Contains(e.X,e.Y))
				{
					// Track clicks above the thumb page up; clicks below it fall in bottomR, whose
					// height BottomRect.Top reaches past the track, and page down.
					if (e.Y < BoxRect.Y)
					{
						MoveTopLine(ScrollID.PageUP);
					}
					else if (topR.Contains(e.X,e.Y) || bottomR.Contains(e.X,e.Y))
					{
						MoveTopLine(ScrollID.PageDown);
					}
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Line steps move only when there is room. PageUp from 20 with DispLine 8 gives 12, and
		/// from 5 gives 1. PageDown with Max 50 moves 30 to 38, while 36 goes to the last page, 43.
		/// The TopLine setter has already raised ScrollChange, and it is raised again below.
		/// </summary>
		public void MoveTopLine(ScrollID id)
		{
			bool a = false;
			switch( id )
			{
				case ScrollID.LineUp:
					if (this.TopLine > 1) 
					{
						this.TopLine -= 1;
						a =true;
					}
					break;
				case ScrollID.LineDown:
					if (this.TopLine + this.DispLine - 1 < Max)
					{
						this.TopLine += 1;
						a =true;
					}
					break;
				case ScrollID.PageUP:				
					if (TopLine - DispLine > 0) 
					{
						TopLine -= DispLine;
					}
					else
					{
						TopLine = 1;
					}
					a =true;
					break;
				case ScrollID.PageDown:
					if (Max < DispLine)
					{
						this.TopLine = 1;
					}
					else if (TopLine + DispLine -1 + DispLine < Max)
					{
						TopLine += DispLine;
					}
					else
					{
						TopLine =  Max - DispLine + 1;
					}
					a =true;
					break;
			}
			if (a)
			{
				CalucBoxLocation();
				if (this.scrollChangeHandler !=null)
				{
					ScrollChangeEventArgs b = new ScrollChangeEventArgs();
					this.scrollChangeHandler.Invoke(this, b);
				}
			}
			Invalidate();
		}


		private void CScrollBar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (TopRect.Contains(e.X,e.Y))
			{
				// Pressing an arrow shows it pushed and starts the timer in slow mode; it does not
				// scroll until the first tick or the release.
				TopStatus = ArBtnStatus.Push;
				this.scrollTimer.Enabled = true;
				TimerStatus = TimerModeID.Low_UpBtn;
			}
			if (BottomRect.Contains(e.X,e.Y))
			{
				BottomStatus = ArBtnStatus.Push;
				this.scrollTimer.Enabled = true;
				TimerStatus = TimerModeID.Low_DownBtn;
			}
			this.Invalidate();
			if (BoxRect.Contains(e.X,e.Y))
			{
				// Pressing on the thumb begins a drag handled in CScrollBar_MouseMove.
				MouseDownF = true;
				DownY = e.Y;
			}
		}

		private void CScrollBar_MouseLeave(object sender, System.EventArgs e)
		{
			HoverF = false;
			TopStatus = ArBtnStatus.Normal;
			BottomStatus = ArBtnStatus.Normal;
			Invalidate();
			Update();
		}
		#endregion
		private void CScrollBar_Resize(object sender, System.EventArgs e)
		{
			// DispLine and every rectangle depend on Height and Width, so the whole layout is
			// recomputed.
			this.CalucSize();
			Invalidate();
			if (this.scrollChangeHandler !=null)
			{
				ScrollChangeEventArgs ee = new ScrollChangeEventArgs();
				this.scrollChangeHandler.Invoke(this, ee);
			}
		}

		private void CScrollBar_Click(object sender, System.EventArgs e)
		{
		
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MnScrollBar));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.scrollTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
			this.pictureBox1.Location = new System.Drawing.Point(17, 17);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Visible = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
			this.pictureBox2.Location = new System.Drawing.Point(0, 136);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(16, 16);
			this.pictureBox2.TabIndex = 1;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.Visible = false;
			// 
			// scrollTimer
			// 
			this.scrollTimer.Interval = 500;
			this.scrollTimer.Tick += new System.EventHandler(this.scrollTimer_Tick);
			// 
			// MnScrollBar
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	this.pictureBox2,
																	this.pictureBox1});
			this.Resize += new System.EventHandler(this.CScrollBar_Resize);
			this.Click += new System.EventHandler(this.CScrollBar_Click);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseMove);
			this.MouseLeave += new System.EventHandler(this.CScrollBar_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseDown);
			this.ResumeLayout(false);

		}
		#endregion 

		TimerModeID TimerStatus;
		private void scrollTimer_Tick(object sender, System.EventArgs e)
		{
			// Stop ignores ticks, so a tick that arrives after release has no effect.
			switch (TimerStatus)
			{
				case TimerModeID.Stop:
					break;
				case TimerModeID.Low_UpBtn:
					this.scrollTimer.Interval = 80;
					TimerStatus = TimerModeID.Speed_UpBtn;
					break;
				case TimerModeID.Speed_UpBtn:
					MoveTopLine(ScrollID.LineUp);
					break;
				case TimerModeID.Low_DownBtn:
					this.scrollTimer.Interval = 80;
					TimerStatus = TimerModeID.Speed_DownBtn;
					break;
				case TimerModeID.Speed_DownBtn:
					MoveTopLine(ScrollID.LineDown);
					break;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					// components owns the scroll timer, so disposing it also disposes the timer.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}

}
