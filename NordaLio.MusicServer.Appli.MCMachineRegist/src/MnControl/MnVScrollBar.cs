// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnVScrollBar.cs (namespace renamed to MCMachineRegist).
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// MnVScrollBar の概要の説明です。
	/// </summary>
	public class MnVScrollBar : System.Windows.Forms.Control
	{
		// メッセージマップ

		public delegate void ScrollChangeEventHandler(object sender, ScrollChangeEventArgs e);
		/// <summary>
		/// Raised after the visible window moves or is recomputed: while dragging, on arrow and
		/// page steps, on every TopLine or Max set, and on resize. It carries no data, so a handler
		/// reads TopLine or DispLastLine back from the control.
		/// </summary>
		public event ScrollChangeEventHandler ScrollChange;

		public delegate void BarSizeChangeEventHandler(object sender, BarSizeChangeEventArgs e);
		/// <summary>
		/// Raised by CalucSize only when the thumb height differs from the previous one, or on
		/// demand through SizeChangeEventThrow; the argument holds the thumb height in pixels, 0
		/// when no thumb is shown.
		/// </summary>
		public event BarSizeChangeEventHandler BarSizeChange;

		public delegate void MouseAttachEventHandler(object sender, System.EventArgs e);
		/// <summary>
		/// Raised at the start of every mouse press, before any hit testing of buttons or thumb.
		/// </summary>
		public event MouseAttachEventHandler MouseAttach;

		public delegate void BackDrawEventHandler(object sender, PaintEventArgs e );
		/// <summary>
		/// Raised first in OnPaint, so a handler's drawing lies under the buttons and thumb painted
		/// afterwards.
		/// </summary>
		public event BackDrawEventHandler BackDraw;
		
		// Other

		public enum ScrollID
		{
			/// <summary>
			/// Steps for MoveTopLine: one line, or one page of DispLine lines, up or down.
			/// </summary>
			LineUp,	LineDown, PageUP, PageDown
		};
		public class ScrollChangeEventArgs : System.EventArgs
		{
			public ScrollChangeEventArgs()
			{
			}
		}
		public class BarSizeChangeEventArgs : System.EventArgs
		{
			private int barHeight;
			public BarSizeChangeEventArgs( int height)
			{
				BarHeight = height;
			}
			public int BarHeight
			{
				get
				{
					return barHeight;
				}
				set
				{
					barHeight = value;
				}
			}
		}
		/// <summary>
		/// Arrow button look; OnPaint picks a strip of the button image from it.
		/// </summary>
		private enum ArBtnStatus 
		{
			Normal,
				Hover,
				Push
		};

		/// <summary>
		/// Hover and leave set both buttons together, but only the pressed button becomes Push on
		/// mouse down.
		/// </summary>
		private ArBtnStatus TopStatus;
		private ArBtnStatus BottomStatus;

		/// <summary>
		/// Set in MouseDown only when the press lands on the thumb; MouseMove drags only while it
		/// is set, and MouseUp clears it.
		/// </summary>
		private bool MouseDownF;
		/// <summary>
		/// Arrow areas, each as wide as its image and one fifth of the image height tall.
		/// </summary>
		private Rectangle TopRect;
		private Rectangle BottomRect;
		/// <summary>
		/// Set by any mouse move and cleared on leave; MouseUp uses it to choose Hover or Normal
		/// for the buttons.
		/// </summary>
		private bool HoverF;
		/// <summary>
		/// Thumb rectangle in control coordinates; height 0 means no thumb, which turns off
		/// dragging, CalucBoxLocation and thumb painting.
		/// </summary>
		private Rectangle BoxRect;
		/// <summary>
		/// Mouse Y at the last drag step; each move offsets the thumb by the difference and then
		/// stores the new Y.
		/// </summary>
		private int DownY;
		/// <summary>
		/// Top is the highest thumb position and Height the free pixels (track minus thumb), which
		/// CulcTopLine divides into lines.
		/// </summary>
		private Rectangle MoveRangeRect;

		/// <summary>
		/// Bevel shades made by SetBarColorInfo: base color plus 66, plus 33, minus 33, and black.
		/// </summary>
		private Color Col3D1, Col3D2, Col3D3, Col3D4;

		/// <summary>
		/// A Low state marks the first tick after an arrow press, which only speeds up the timer;
		/// the Speed states then move one line per tick.
		/// </summary>
		private enum TimerModeID
		{
			Stop,
			Low_UpBtn, Low_DownBtn,
			Speed_UpBtn, Speed_DownBtn
		};
		private TimerModeID TimerStatus;

		//===============================================================
		public MnVScrollBar()
		{
			// Custom, double-buffered painting, so the thumb can be redrawn on every drag step
			// without flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint,true);
			SetStyle(ControlStyles.DoubleBuffer,true);

			// Must run before the image reads below, since the picture boxes holding the default
			// arrow images are created here.
			InitializeComponent();

			// DefaultImage
			TopBtnSet = pictureBox1.BackgroundImage;
			// Each image setter calls CalucSize only once both images exist, so this second set
			// triggers the first layout; Max is still 0, so the division by LineHeight is skipped.
			BottomBtnSet = pictureBox2.BackgroundImage;
			// Through the setter: Max and DispLine are both 0, so TopLine becomes 1.
			TopLine =1;

			// Def Space
			barUpDownMagin = 5;
			// Set through the property, so CalucSize runs again with both margins in place.
			BoxMargin = 1;
	
			// Bar Color
			SetBarColorInfo(BarColor);
			// BarColor is unset here, so every channel is 0 and the shades become 66,66,66,
			// 33,33,33, 0,0,0 and black. The repeat timer stays off until an arrow is pressed.
			scrollTimer.Enabled = false;
			TimerStatus = TimerModeID.Stop;
		}

		/// <summary>
		/// components owns scrollTimer, so disposing it stops and releases the timer.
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
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		/// <summary>
		/// Starts at 500 ms; MouseUp resets it to that after the 80 ms repeat rate.
		/// </summary>
		private System.Windows.Forms.Timer scrollTimer;
		private System.ComponentModel.IContainer components;
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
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
			// Controls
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


		// 色を変更
		private void SetBarColorInfo(System.Drawing.Color barColor)
		{
			// Each channel is shifted and clamped to 0..255; with R = 200 the shades get 255 (266
			// clamped), 233, 167 and 0.
			byte r, b, g;

			r = barColor.R;
			b = barColor.B;
			g = barColor.G;

			Col3D1 = System.Drawing.Color.FromArgb(	(r+66>255)?255:r+66,
													(g+66>255)?255:g+66,
													(b+66>255)?255:b+66);
			Col3D2 = System.Drawing.Color.FromArgb(	(r+33>255)?255:r+33,
													(g+33>255)?255:g+33,
													(b+33>255)?255:b+33);
			Col3D3 = System.Drawing.Color.FromArgb(	(r-33<0)?0:r-33,
													(g-33<0)?0:g-33,
													(b-33<0)?0:b-33);
			Col3D4 = System.Drawing.Color.FromArgb(	0,
													0,
													0);
		}
	

		#region サイズ定義処理

		/// <summary>
		/// Re-announces the current thumb height without recomputing layout.
		/// </summary>
		public void SizeChangeEventThrow()
		{
			OnBarSizeChange(new BarSizeChangeEventArgs(this.BoxRect.Height));
		}

		/// <summary>
		/// Lays out buttons, thumb size, thumb position and drag range from Height, LineHeight, Max
		/// and TopLine. Example: Height 200, 16x80 button images, margins 5 and 1 give a track of
		/// 200-16-16-10-2 = 156 px; with Max 100 and DispLine 10 the thumb is 156*10/100 = 15 px.
		/// </summary>
		private void CalucSize()
		{
			int barSpcSize, boxSize, noDispMax, barMoveMax;

			// キャッシュ
			Rectangle saveBoxRect = BoxRect;

			if( Max <= 0 )
			{
				// 行をなくす
				boxSize = 0;
			}
			else
			{
				// Whole lines that fit; LineHeight must be nonzero here whenever Max is positive,
				// or the integer division throws.
				this.PDispLine = Height / LineHeight;
			}

			// ResetUp,Down
			TopRect = new Rectangle(0,
									0,
									TopBtnSet.Width,
									TopBtnSet.Height/5);
			BottomRect = new Rectangle( 0,
										Height-BottomBtnSet.Height/5+1,
										BottomBtnSet.Width,
										BottomBtnSet.Height/5);
			if( Max <= 0 )
			{
				boxSize = 0;
			} 
			else if ( DispLine >= Max ) // Nextを敷き詰めているので、これ以上進むのはあり得ない
			{
				// Everything fits, so no thumb is drawn and the view returns to the first line.
				boxSize = 0;
				TopLine = 1;
			} 
			else 
			{
				barSpcSize = Height - TopRect.Height - BottomRect.Height - BarUpDownMagin*2 - BoxMargin*2;
				boxSize = barSpcSize*DispLine/Max;

				// Keeps the thumb grabbable: Max 1000 with DispLine 10 on a 156 px track gives 1
				// px, raised to 5.
				if ( boxSize < 5 )	// 細すぎるので再設定
				{
					boxSize = 5;
				}
			}

			// The thumb starts at the top of the track, below the top button and both margins, and
			// is moved down below.
			BoxRect = new Rectangle( 0, 
									 TopRect.Height + BarUpDownMagin+BoxMargin,
									 Width, 
									 boxSize);
	  
			// ボタンの位置を決めて、リストの位置から求めずに。。。
			// こっちを先に計算して、Listから誘導
	  
			if( boxSize > 0 )
			{
				barSpcSize = Height - TopRect.Height - BottomRect.Height - BarUpDownMagin*2-BoxMargin*2;
				barMoveMax = barSpcSize - boxSize;
				// 表示よりも、リストの最後の項目が上に向くまで、boxは下に行かないようにする。
				if( DispLine > (Max - TopLine + 1 ))
				{
					// これより下になることはない
					this.PTopLine = Max - DispLine + 1;
				}

				// ここからAbsolutePosition計算
				noDispMax = Max - DispLine;
				// Offset proportional to hidden lines above: 141 free px, TopLine 46, 90 hidden
				// lines give 141*45/90 = 70 px.
				int moveLine = barMoveMax * (TopLine-1) / noDispMax;
				BoxRect.Offset( 0,	moveLine );

				this.MoveRangeRect = new Rectangle( 
					BoxRect.X, 
					TopRect.Height + BarUpDownMagin+BoxMargin,
					BoxRect.Width, 
					barMoveMax );
			}
			// Compares against the thumb cached at entry, so BarSizeChange fires only on a real
			// height change.
			if( saveBoxRect.Height != boxSize )
			{
				// 大きさが変わながら形を保つのは　最小処理を行う
				OnBarSizeChange(new BarSizeChangeEventArgs(boxSize));
			}
		}

		/// <summary>
		/// Repositions the thumb for the current TopLine without changing its height, with the same
		/// formula as CalucSize.
		/// </summary>
		private void CalucBoxLocation()
		{
			int barSpcSize, moveSpcSize, noDispMax;

			if( BoxRect.Height > 0 )
			{
				barSpcSize = Height - TopRect.Height - BottomRect.Height - BarUpDownMagin*2-BoxMargin*2;
				moveSpcSize = barSpcSize - BoxRect.Height;

				if( Max <= DispLine )
					noDispMax = 0;
				else
					noDispMax = moveSpcSize * (TopLine-1) / (Max-DispLine);

				BoxRect.Y = TopRect.Height+BarUpDownMagin+BoxMargin;
				BoxRect.Offset(0,noDispMax);
			}
		}
		#endregion

		/// <summary>
		/// TopLineの計算（MouseUp と Change 時）
		/// </summary>
		private void CulcTopLine()
		{
			// Nothing to scroll, so the view stays on the first line.
			if( Max-DispLine <= 0)
			{
				this.TopLine=1;
				return;
			}

			// 倍率
			float pitch = (float)(Max-DispLine);
			// 移動範囲
			float rangeH = (float)this.MoveRangeRect.Height;

			// １行移動する分の長さ
			float oneline = rangeH/pitch;

			// スクロールバー用の余白計算
			float py2 = (float)BoxRect.Y - (float)MoveRangeRect.Y;

			if( py2 >= MoveRangeRect.Height ){
				this.PTopLine = Max-DispLine+1;
			} else {
				// 小数点以下切り捨てる。このため、ほとんど見えていないと、
				// 一個前が必ず表示されることに成りがち。
				float linepos = (int)py2/oneline;
				// Maps the thumb back to a line: 141 free px over 90 hidden lines is about 1.567
				// px per line, so a thumb 70 px down gives 44.68, truncated to TopLine 45.
				// PTopLine is written directly, so no event is raised here; callers raise
				// ScrollChange.
				this.PTopLine = (int)linepos+1;
			}
			// 以下はエラーチェック　（ここを非難するような状態が発生しないように、
			// 上記のチェックIfを厳しくしたので、実施することは無いはず）
			if( TopLine+DispLine-1 > Max )
			{
				this.PTopLine = Max-DispLine+1;
			}
		}

		// 立体感
		private void ShadowBox(Rectangle drawRect, Graphics gc )
		{
			// Draws a bevel around drawRect: light top and left edges, a second lighter inner
			// line, black right and bottom edges, and an inner shadow in the darker shade.
			Rectangle rectSpc;

			SolidBrush bsh = new SolidBrush(Col3D1);	// 内側
			rectSpc = new Rectangle(drawRect.X, drawRect.Y, drawRect.Width-1, 1);
			gc.FillRectangle(bsh, rectSpc);
			rectSpc = new Rectangle(drawRect.X, drawRect.Y, 1, drawRect.Height-1);
			gc.FillRectangle(bsh, rectSpc);

			bsh = new SolidBrush(Col3D2);	// 外側
			rectSpc = new Rectangle(drawRect.X+1, drawRect.Y+1, drawRect.Width-3, 1);
			gc.FillRectangle(bsh, rectSpc);
			rectSpc = new Rectangle(drawRect.X+1, drawRect.Y+1, 1, drawRect.Height-3);
			gc.FillRectangle(bsh, rectSpc);

			bsh = new SolidBrush(Col3D4);	// 外側
			rectSpc = new Rectangle(drawRect.Right-1, drawRect.Y, 1, drawRect.Height);
			gc.FillRectangle(bsh, rectSpc);
			rectSpc = new Rectangle(drawRect.X, drawRect.Bottom-1, drawRect.Width, 1);
			gc.FillRectangle(bsh, rectSpc);

			bsh = new SolidBrush(Col3D3);	// 影
			rectSpc = new Rectangle(drawRect.Right-2, drawRect.Y+1, 1, drawRect.Height-2);
			gc.FillRectangle(bsh, rectSpc);
			rectSpc = new Rectangle(drawRect.X+1, drawRect.Bottom-2, drawRect.Width-2, 1);
			gc.FillRectangle(bsh, rectSpc);

		}

		protected override void OnPaint(PaintEventArgs e)
		{
			OnBackDraw(e);

			Point imagepos=default(Point);

			// Button Draw
			// Up Button Select
			if( TopStatus == ArBtnStatus.Normal ){
				// 0
				imagepos = new Point( 0,0 );
			} else if( TopStatus == ArBtnStatus.Push ){
				// 1/5
				imagepos = new Point(0,TopBtnSet.Height/5);
			} else {
				// 2/5
				imagepos = new Point(0,TopBtnSet.Height*2/5);
			}
			// Button images are read as vertical strips one fifth of the image height: strip 0 for
			// Normal, 1 for Push, 2 for Hover; a 16x80 image gives the Push strip at y 16.
			Rectangle rectImage = new Rectangle(imagepos, TopRect.Size );
			if( TopBtnSet != null)
			{
				e.Graphics.DrawImage(TopBtnSet, TopRect, rectImage,GraphicsUnit.Pixel);
			}

			// Down Button Select
			if ( BottomStatus == ArBtnStatus.Normal ){
				imagepos = new Point(0,0);
			} else if( BottomStatus == ArBtnStatus.Push ){
				imagepos = new Point(0,BottomBtnSet.Height/5);
			} else {
				imagepos = new Point(0,BottomBtnSet.Height*2/5);
			}
			rectImage = new Rectangle(imagepos, BottomRect.Size );
			if( TopBtnSet != null)
			{
				e.Graphics.DrawImage(BottomBtnSet, BottomRect, rectImage,GraphicsUnit.Pixel);
			}
			
			// Box Draw
			if(this.SclBoxImage != null)
			{
				// With a thumb image set, track and thumb are both drawn from images instead of
				// the solid fill.
				DrawImageBarAndBox(e.Graphics);
			}
			else if( BoxRect.Height > 0 )
			{
				SolidBrush deepBrush = new SolidBrush(BoxColor);
				Rectangle BoxBoldRect = BoxRect;
				// Leaves 2 px of track visible on each side of the thumb.
				BoxBoldRect.Inflate(-2,0);	// 横ボーダー開け
				e.Graphics.FillRectangle( deepBrush, BoxBoldRect );
			}
			base.OnPaint (e);
		}

		
		private void DrawImageBarAndBox(Graphics gc)
		{
			// line down limit
			MnImageLine lineBox;

			// Track between the arrows minus the margins; SclBarImage must be set whenever
			// SclBoxImage is, since its size is read here.
			Rectangle barline = new Rectangle(0, this.TopRect.Bottom+BarUpDownMagin, this.Width, this.Height-TopRect.Height-BottomRect.Height-BarUpDownMagin*2);
			lineBox = new MnImageLine(
				SclBarImage,
				new Size(SclBarImage.Width, (SclBarImage.Height-2)/3),
				barline,
				MnImageLine.DrawDirection.Vertical );
			lineBox.LinePaintGLimit(gc);

			if(BoxRect.Height > 0)
			{
				Rectangle boxline = this.BoxRect;
				lineBox = new MnImageLine(
					SclBoxImage,
					new Size(SclBoxImage.Width, (SclBoxImage.Height-2)/3),
					boxline,
					MnImageLine.DrawDirection.Vertical );
				lineBox.LinePaintGLimit(gc);
			}

		}

		// MouseEvent group

		private void CScrollBar_MouseMove(object sender, MouseEventArgs e)
		{

			// MoveRange外のマウス入力を無視するには、AttachMouse方法必要っぽい
			ArBtnStatus saveTopBtnStatus = TopStatus;

			// Any move sets hover on both arrows, but the control repaints only when the top
			// arrow's state actually changed.
			HoverF = true;
			TopStatus = ArBtnStatus.Hover;
			BottomStatus = ArBtnStatus.Hover;
			if( saveTopBtnStatus != TopStatus)
			{
				this.Invalidate();
				this.Update();
			}

			if( MouseDownF && BoxRect.Height > 0) 
			{
				// 動き変更分のみ書き変える
				int m = e.Y - DownY;
				BoxRect.Offset(0, m );

				// Clamps the thumb top to the drag range; at Bottom the thumb's lower edge meets
				// the end of the track.
				if( BoxRect.Y > MoveRangeRect.Bottom )
				{
					BoxRect.Y = MoveRangeRect.Bottom;
				} 
				else if( BoxRect.Y < MoveRangeRect.Top )
				{
					BoxRect.Y = MoveRangeRect.Top;
				}
				DownY = e.Y;
				// Converts the new pixel position back to TopLine before repainting and raising
				// ScrollChange.
				CulcTopLine();

				Invalidate();
				Update();
				OnScrollChange(new ScrollChangeEventArgs() );
			}
		}

		/// <summary>
		/// Ends a drag and auto-repeat, then treats the release point as a click: arrow steps one
		/// line, thumb does nothing, above the thumb pages up, below pages down. Releasing on an
		/// arrow after auto-repeat still steps one more line.
		/// </summary>
		private void CScrollBar_MouseUp(object sender, MouseEventArgs e)
		{
			if( HoverF ) {
				TopStatus = ArBtnStatus.Hover;
				BottomStatus = ArBtnStatus.Hover;
			}
			else
			{
				TopStatus = ArBtnStatus.Normal;
				BottomStatus = ArBtnStatus.Normal;
			}
			MouseDownF = false;
			scrollTimer.Enabled = false;
			// So the next press again waits 500 ms before repeating.
			scrollTimer.Interval = 500;	//これを越した時は、はやいという建前。
			// Boxの領域
			Rectangle boxArea1 = new Rectangle( 0, TopRect.Height, this.Width, BoxRect.Top - TopRect.Bottom);
			Rectangle boxArea2 = new Rectangle( 0, BoxRect.Bottom, this.Width, BottomRect.Top);
			if (TopRect.Contains(e.X, e.Y))
			{
				MoveTopLine( ScrollID.LineUp );
			}
			else if (BottomRect.Contains(e.X, e.Y) )
			{
				MoveTopLine( ScrollID.LineDown );
			}
			else if (BoxRect.Contains(e.X, e.Y) )
			{
				// ノーアクション
			}
				// ぼっくす以上下ならページUp/Down
			else if( e.Y < BoxRect.Y ) 
			{
				MoveTopLine( ScrollID.PageUP);
			}
			else if( boxArea1.Contains(e.X,e.Y) || boxArea2.Contains(e.X,e.Y) )
			{
				MoveTopLine( ScrollID.PageDown);
			}

			this.Invalidate();
		}

		/// <summary>
		/// 矢印・上下、ページ切替時。
		/// </summary>
		/// <param name="id">どっち行くか</param>
		public void MoveTopLine( ScrollID id )
		{
			// 移動したらMouseMoveのようにBoxの再位置決めをする
			switch(id)
			{
				case ScrollID.LineUp:
					// 「少なくとも"０行"はない」ので
					// 上に行く時は-1行が最小限。
					if( TopLine > 1)	// 一番最上部の行より大きい
					{
						TopLine -= 1;
						CalucBoxLocation();
						OnScrollChange(new ScrollChangeEventArgs() );
					}
					break;
				case ScrollID.LineDown:
					// TopLineが最大Max行めでなければ下に行ける。
					if((TopLine+DispLine-1) < Max)
					{
						TopLine += 1;
						CalucBoxLocation();
						OnScrollChange(new ScrollChangeEventArgs() );
					}
					break;
				case ScrollID.PageUP:
					// TopLine 15 with DispLine 10 goes to 5; TopLine 8 goes to 1.
					if( TopLine - DispLine > 0)
					{
						TopLine -= DispLine;
					} else {
						TopLine = 1;
					}
					CalucBoxLocation();
					OnScrollChange(new ScrollChangeEventArgs() );
					break;
				case ScrollID.PageDown:
					// ＤｉｓｐＬｉｎｅ分下に行き過ぎ無い時
					if(Max < DispLine)
					{
						this.TopLine = 1;
					}
					else if(TopLine+(DispLine-1)+DispLine < Max)
					{
						this.TopLine += DispLine;
					} 
						// 行きすぎ、最大行を通過してしまう時
						// Max-DispLineを基準にし、画面最大行数をDispLine固定として割りだす
					else
					{
						this.TopLine = Max-DispLine+1;
					}
					CalucBoxLocation();
					OnScrollChange(new ScrollChangeEventArgs() );
					break;
			}
			this.Invalidate();
		}
		/// <summary>
		/// スクロールバーの表示位置を変更する。
		/// </summary>
		/// <param name="requestline">表示しなければならない行番号</param>
		public void MoveDispLine( int requestline )
		{	
			// Out-of-range or already visible lines leave the view unchanged.
			if( requestline < 1)
				return;
			if ( requestline > Max )
				return;//内の行しか無効

			// すでに画面に出ている行は無効
			if( requestline >= TopLine && requestline < (TopLine+DispLine) )
					return;
	
			if( requestline < TopLine )
			{
				// 必要な行が含まれるように、topLineをずらす Uｐ
				TopLine = requestline;
				return;
			} 
			else if( requestline >= (TopLine+DispLine) )
			{
				// 必要な行が含まれるように、topLineをずらす Down
				int i = requestline -(TopLine+DispLine-1);
				TopLine = TopLine+i;
				return;
			}
		}

		/// <summary>
		/// An arrow press sets Push and starts the timer; its first tick after 500 ms only switches
		/// to 80 ms repeats. A press on the thumb starts a drag from this Y.
		/// </summary>
		private void CScrollBar_MouseDown(object sender, MouseEventArgs e)
		{
			OnMouseAttach(new EventArgs());

			if (TopRect.Contains(e.X, e.Y))
			{
				TopStatus = ArBtnStatus.Push;
				scrollTimer.Enabled = true;
				TimerStatus = TimerModeID.Low_UpBtn;
			}
			if(BottomRect.Contains(e.X, e.Y))
			{
				BottomStatus = ArBtnStatus.Push;
				scrollTimer.Enabled = true;
				TimerStatus = TimerModeID.Low_DownBtn;
			}
			this.Invalidate();

			if ( BoxRect.Contains(e.X, e.Y)==true )
			{
				MouseDownF=true;
				DownY = e.Y;
			}
		}

		private void CScrollBar_MouseLeave(object sender, EventArgs e)
		{
			HoverF = false;
			TopStatus = ArBtnStatus.Normal; 
			BottomStatus = ArBtnStatus.Normal; 
			this.Invalidate();
			this.Update();
		}

		/// <summary>
		/// Height changes DispLine and the track length, so the whole layout is recomputed.
		/// </summary>
		private void CScrollBar_Resize(object sender, EventArgs e)
		{
			SuspendLayout();
			CalucSize();
			this.Invalidate();
			OnScrollChange(new ScrollChangeEventArgs() );
			ResumeLayout();
		}

		private void CScrollBar_Click(object sender, EventArgs e)
		{
		}

		private void OnScrollChange(ScrollChangeEventArgs e)
		{
			if(ScrollChange!= null)
			{
				ScrollChange(this, e);
			}
		}

		private void OnBarSizeChange(BarSizeChangeEventArgs e)
		{
			if(BarSizeChange!= null)
			{
				BarSizeChange(this, e);
			}
		}
		#region 設定

		/// <summary>
		/// A value of 0 is stored but skips the recompute, avoiding the division by LineHeight;
		/// Height 200 with LineHeight 18 gives DispLine 11.
		/// </summary>
		public int LineHeight
		{
			get
			{
				return PLineHeight;
			}
			set
			{
				this.PLineHeight = value;
				if(value != 0)
				{
					this.PDispLine = Height/value;
					CalucSize();
					this.Invalidate();
				}
			}
		}

		public System.Drawing.Image TopBtnSet
		{
			get
			{
				return PTopBtnSet;
			}
			set
			{
				PTopBtnSet = value;
				if( BottomBtnSet != null )
				{
					CalucSize();
				}
			}
		}

		public Image BottomBtnSet
		{
			get
			{
				return PBottomBtnSet;
			}
			set
			{
				PBottomBtnSet = value;
				if( TopBtnSet != null )
				{
					CalucSize();
				}
			}
		}

		public System.Drawing.Color BarColor
		{
			get
			{
				return PBarColor;
			}
			set
			{
				PBarColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Fill color of the thumb when no SclBoxImage is set.
		/// </summary>
		public System.Drawing.Color BoxColor
		{
			get
			{
				return PBoxColor;
			}
			set
			{
				PBoxColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Max Items
		/// </summary>
		public int Max
		{
			get
			{
				return PMax;
			}
			// Recomputes layout, which returns TopLine to 1 when all lines fit, then raises
			// ScrollChange.
			set
			{
				PMax = value;
				CalucSize();
				Invalidate();
				OnScrollChange(new ScrollChangeEventArgs() );
			}
		}

		/// <summary>
		/// Display Top Line
		/// </summary>
		public int TopLine
		{
			get
			{
				return PTopLine;
			}
			set
			{
				// Clamps to 1..Max-DispLine+1: with Max 100 and DispLine 10, setting 95 stores 91.
				// Every set moves the thumb and raises ScrollChange, even when the value is
				// unchanged.
				if(value <=0)
				{
					PTopLine = 1;
				} else if ( Max > DispLine )
				{
					if( value > (Max - DispLine+1) )
					{
						PTopLine = Max-DispLine+1;
					} else {
						PTopLine = value;
					}
				} else {
					PTopLine = 1;
				}
				CalucBoxLocation();
				Invalidate();
				OnScrollChange(new ScrollChangeEventArgs() );
			}
		}

		/// <summary>
		/// 表示可能数
		/// </summary>
		public int DispLine
		{
			// Set only by CalucSize and the LineHeight setter, from Height / LineHeight.
			get
			{
				return PDispLine;
			}
		}

		/// <summary>
		/// リストの表示範囲の最後の行番号を返す。
		/// </summary>
		public int DispLastLine
		{
			get
			{
				// TopLine 1, DispLine 10, Max 4 gives 10, clamped to 4.
				int dispLastLine = TopLine + DispLine -1;
				if(dispLastLine > Max)
				{
					dispLastLine = Max;
				}
				return dispLastLine;
			}
		}

		public Image SclBarImage
		{
			get
			{
				return this.sclBarImage;
			}
			// Setting the image does not repaint; the change shows on the next paint.
			set
			{
				this.sclBarImage = value;
			}
		}

		public Image SclBoxImage
		{
			get
			{
				return this.sclBoxImage;
			}
			set
			{
				this.sclBoxImage = value;
			}
		}

		/// <summary>
		/// Gap between each arrow button and the track; changing it recomputes the layout.
		/// </summary>
		public int BarUpDownMagin
		{
			get
			{
				return this.barUpDownMagin;
			}
			set
			{
				this.barUpDownMagin = value;
				this.CalucSize();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Extra gap at each end of the thumb's travel; changing it recomputes the layout.
		/// </summary>
		public int BoxMargin
		{
			get
			{
				return this.boxMargin;
			}
			set
			{
				this.boxMargin = value;
				this.CalucSize();
				this.Invalidate();
			}
		}
		#endregion
	
		#region メンバ変数
		private int PMax;
		/// <summary>
		/// CalucSize and CulcTopLine write this directly, skipping the TopLine setter's relocation
		/// and event.
		/// </summary>
		private int PTopLine;
		private int PDispLine;

		private System.Drawing.Image PTopBtnSet;
		private System.Drawing.Image PBottomBtnSet;

		private int PLineHeight;

		private Color PBarColor;
		private Color PBoxColor;
		private Image sclBarImage;
		private Image sclBoxImage;

		private int barUpDownMagin;
		private int boxMargin;
		#endregion

		/// <summary>
		/// Drives arrow auto-repeat; it stops only when MouseUp disables the timer, and TimerStatus
		/// is left as is until the next press sets it.
		/// </summary>
		private void scrollTimer_Tick(object sender, System.EventArgs e)
		{
			switch( TimerStatus ) {
				case TimerModeID.Low_UpBtn:
					scrollTimer.Interval = 80;
					TimerStatus = TimerModeID.Speed_UpBtn;
					break;
				case TimerModeID.Speed_UpBtn:
					MoveTopLine(	ScrollID.LineUp );
					break;
				case TimerModeID.Low_DownBtn:
					scrollTimer.Interval = 80;
					TimerStatus = TimerModeID.Speed_DownBtn;
					break;
				case TimerModeID.Speed_DownBtn:
					MoveTopLine(	ScrollID.LineDown );
					break;
				default:
					break;
			}
		}
		
		#region マウス相手外し
		private void OnMouseAttach(EventArgs e)
		{
			if(MouseAttach != null)
			{
				MouseAttach(this, e);
			}
		}
		#endregion

		#region SCB専用操作関連
		/// <summary>
		/// Protected, so a derived control can raise the background hook itself.
		/// </summary>
		protected void OnBackDraw(PaintEventArgs e)
		{
			if(BackDraw != null)
			{
				BackDraw(this, e);
			}
		}
		#endregion
	}
}
