// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnScrollBar.cs (namespace renamed to McLogViewer).
using System.Resources;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// CScrollBar の概要の説明です
	/// </summary>
	public class MnScrollBar : Control
	{
		//文字列描画用の基本色
		private Color PBarColor;
		//最大表示行数
		private int PMax;
		//先頭表示行数
		private int PTopLine;
		/// <summary>
		/// Number of whole lines that fit in the control's height: Height / LineHeight.
		/// </summary>
		private int PDispLine;

		/// <summary>
		/// Arrow image strip with three states stacked vertically: Normal at the top, Push in the
		/// middle third and Hover in the bottom third. Each state is a third of the image height.
		/// </summary>
		private Image PTopBtnSet;
		private Image PBottomBtnSet;
		private int PLineHeight;

		private enum ArBtnStatus
		{
			Normal ,
			Hover  ,
			Push   
		};

		/// <summary>
		/// Selects which third of TopBtnSet OnPaint draws.
		/// </summary>
		private ArBtnStatus TopStatus;
		private ArBtnStatus BottomStatus;

		/// <summary>
		/// True while a press that started inside the thumb box is held; only then does MouseMove
		/// drag the box.
		/// </summary>
		private bool MouseDownF;

		private Rectangle TopRect;
		private Rectangle BottomRect;
		private bool HoverF;
		/// <summary>
		/// Thumb rectangle. A height of 0 means every line fits and no thumb is drawn.
		/// </summary>
		private Rectangle BoxRect;
		/// <summary>
		/// Mouse Y at the previous drag step, so each MouseMove moves the box by the change since
		/// the last event.
		/// </summary>
		private int DownY;
		/// <summary>
		/// Range for the box's top edge: from below the top arrow, with height equal to the track
		/// minus the box height.
		/// </summary>
		private Rectangle MoveRangeRect;
		private Color Col3D1;
		private Color Col3D2;
		private Color Col3D3;
		/// <summary>
		/// Auto-repeat state for a held arrow button, advanced by scrollTimer_Tick.
		/// </summary>
		private TimerModeID TimerStatus;
		private Color Col3D4;
		private PictureBox pictureBox1;
		private PictureBox pictureBox2;
		private Timer scrollTimer;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		//--------------------------------------------------------------------------
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NordaLio.MusicServer.Appli.McLogViewer.MnControl.MnScrollBar));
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
            // CScrollBar
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pictureBox2,
                                                                          this.pictureBox1
                                                                      });
            this.Resize += new System.EventHandler(this.CScrollBar_Resize);
            this.Click += new System.EventHandler(this.CScrollBar_Click);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseMove);
            this.MouseLeave += new System.EventHandler(this.CScrollBar_MouseLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseDown);
            this.ResumeLayout(false);

        }
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		//--------------------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			//--------------------------------------------
			//
			if( disposing )
			//--------------------------------------------
			{
				// The designer container owns scrollTimer, so disposing it also stops and releases
				// the timer.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		public enum ScrollID
		{
			LineUp   ,
			LineDown ,
			PageUP   ,
			PageDown 
		} ;

		public delegate void ScrollChangeEventHandler( object sender , ScrollChangeEventArgs e );

		public event ScrollChangeEventHandler ScrollChange;

		//----------------------------------------------------
		//
		public MnScrollBar()
		{
			SetStyle( ControlStyles.AllPaintingInWmPaint , true );
			SetStyle( ControlStyles.UserPaint , true );
			SetStyle( ControlStyles.DoubleBuffer , true );

			InitializeComponent();

			TopBtnSet = pictureBox1.BackgroundImage;
			BottomBtnSet = pictureBox2.BackgroundImage;

			// Col3D1..Col3D3 below are derived only once, from this colour. Setting BarColor later
			// changes the background but not the bevel colours.
			BarColor = Color.FromArgb(124,132,172);
			this.BackColor = BarColor;

			byte R,G,B;
			// With Max and LineHeight both still 0, the TopLine setter falls through to 1.
			TopLine = 1;

			//３Ｄアイコン作成用カラー値取得
			R = BarColor.R;
			B = BarColor.B;
			G = BarColor.G;

				// Lighter bevel colours, each channel clamped at 255. From (124,132,172), Col3D1
				// is (190,198,238), Col3D2 is (157,165,205) and Col3D3 is (91,99,139).
				Col3D1 = Color.FromArgb( 
										System.Math.Min( R+66 , 0xff)
										,
										System.Math.Min( G+66 , 0xff)
										,
											System.Math.Min( B+66 , 0xff)
										);

			Col3D2 = Color.FromArgb( 
				System.Math.Min( R+33 , 0xff)
				,
				System.Math.Min( G+33 , 0xff)
				,
				System.Math.Min( B+33 , 0xff)
				);
			Col3D3 = Color.FromArgb( 
				System.Math.Max( R-33 , 0x00)
				,
				System.Math.Max( G-33 , 0x00)
				,
				System.Math.Max( B-33 , 0x00)
				);
			Col3D4	= Color.FromArgb( 0x00,0x00,0x00);

			scrollTimer.Enabled = false;
			TimerStatus = TimerModeID.Stop;

		} // CScrollBar


		/// <summary>
		/// 1行の高さ
		/// </summary>
		public int LineHeight
		{
			get { return PLineHeight; }
			set 
			{
				PLineHeight = value;
				// A zero height is stored but skips the division. For Height 200 and LineHeight
				// 10, DispLine becomes 20.
				if( value != 0 )
				{
					PDispLine = Height / value;
					CalucSize();
					Invalidate();
				}
			}
		}


		//----------------------------------------------------
		//
		#region プロパティ

		/// <summary>
		/// ボタンセット
		/// </summary>
		public Image TopBtnSet
		{
			get{ return PTopBtnSet; }
			set{ PTopBtnSet = value;}
		}
		/// <summary>
		/// ボタンセット
		/// </summary>
		public Image BottomBtnSet
		{
			get{ return PBottomBtnSet; }
			set{ PBottomBtnSet = value;}
		}
		/// <summary>
		/// 文字列描画用の基本色
		/// </summary>
		public Color BarColor
		{
			get{ return PBarColor; }
			set
			{
				PBarColor = value;
				this.BackColor = BarColor;
				Invalidate();
			}
		}

		/// <summary>
		/// 最大表示行数
		/// </summary>
		public int Max
		{
			get{ return PMax; }
			set
			{
				PMax = value;
				// Box size and position depend on Max, so they are recalculated, and listeners are
				// notified even if TopLine stays the same.
				CalucSize();
				Invalidate();
				//ScrollChange中はイベントハンドラを呼ぶ
				if( ScrollChange != null )
				{
					ScrollChangeEventArgs e	= new ScrollChangeEventArgs();
					ScrollChange.Invoke( this , e );
				}
			}
		}

		/// <summary>
		/// 先頭表示行数
		/// </summary>
		public int TopLine
		{
			get{ return PTopLine; }
			set 
			{
				// Clamps TopLine to 1..Max-DispLine+1. With Max 100 and DispLine 20, setting 95
				// stores 81, and setting 0 or any value when everything fits stores 1.
				if( value <= 0 )
				{
					PTopLine = 1;
				}
				else if( Max > DispLine )
				{
					if( value > Max - DispLine + 1 )
					{
						PTopLine = Max - DispLine + 1;
					}
					else
					{
						PTopLine = value;
					}
				}
				else
				{
					PTopLine = 1;
				}
				// Moves the box to match the new TopLine and notifies ScrollChange listeners.
				CalucBoxLocation();
					
				Invalidate();
				
				//ScrollChange中はイベントハンドラを呼ぶ
				if( ScrollChange != null )
				{
					ScrollChangeEventArgs e	= new ScrollChangeEventArgs();
					ScrollChange.Invoke( this , e );
				}
			}
		}

		/// <summary>
		/// 表示項目数
		/// </summary>
		public int DispLine
		{
			get{ return PDispLine; }
		}
		/// <summary>
		/// 表示最終行数
		/// </summary>
		public int DispLastLine
		{
			get
			{
				// Last visible line, capped at Max: TopLine 95 with DispLine 20 and Max 100 gives
				// 114, which is reduced to 100.
				int	iDispLastLine	=	TopLine + DispLine - 1;
				//--------------------------------------------
				//
				if( iDispLastLine > Max )
				//--------------------------------------------
				{
					iDispLastLine		=	Max;
				}
				//--------------------------------------------
				//
				return	iDispLastLine;
				//--------------------------------------------
			}
		}

		#endregion

		//--------------------------------------------------------------------------
		private void CalucSize()
		{
			if( LineHeight != 0 )
			{
				PDispLine = Height / LineHeight ;
			}

			// Each arrow occupies one state-height of its image strip, at the top and at the
			// bottom of the control.
			TopRect = new Rectangle( 0,0,TopBtnSet.Width , TopBtnSet.Height/3);
			BottomRect = new Rectangle( 0,Height - BottomBtnSet.Height/3,BottomBtnSet.Width , BottomBtnSet.Height/3);

			int HBarRest;
			int BoxHeight;
			if( DispLine >= Max )	//bar全表示
			{
				BoxHeight = 0;
				TopLine = 1;
			}
			else
			{
				HBarRest = Height - TopRect.Height - BottomRect.Height;
				// The box height is proportional to the visible share of the track. For Height
				// 200, 16-pixel arrows, DispLine 20 and Max 100, the track is 168 and the box is
				// 168*20/100 = 33.
				BoxHeight = HBarRest * DispLine / Max;
			}

			BoxRect = new Rectangle( 0, TopRect.Height  ,this.Width , BoxHeight);
			//--------------------------------------------
			//
			if( BoxHeight > 0 )
			//--------------------------------------------
			{
			int HBoxRest;
			HBarRest = Height - TopRect.Height - BottomRect.Height;
			
			HBoxRest = HBarRest - BoxHeight;
			
			// If fewer than DispLine lines follow TopLine, pull TopLine back so the last page is
			// full. With Max 100, DispLine 20 and TopLine 90, TopLine becomes 81.
			if( DispLine > Max - TopLine + 1)
			{
				TopLine = TopLine - ( DispLine - ( Max - TopLine + 1 ) );
			}

			int toY;
			// Maps TopLine linearly onto the free track. With a free track of 135 and TopLine 41
			// of 80 steps, toY is 135*40/80 = 67.
			toY = HBoxRest * ( TopLine - 1 ) / ( Max - DispLine );

			BoxRect.Offset(0, toY);

			MoveRangeRect = new Rectangle( BoxRect.X , TopRect.Height , BoxRect.Width , HBoxRest );			
			}
		}
		//--------------------------------------------------------------------------
		//
		private void CalucBoxLocation()
		{

			int HBarRest;
			int HBoxRest;
			int toY;

			// Skipped when no box is shown.
			if( BoxRect.Height > 0 )
			{
			HBarRest = Height - TopRect.Height - BottomRect.Height;
			
			HBoxRest = HBarRest - BoxRect.Height;

			if( Max > DispLine )
			{
				toY = HBoxRest * ( TopLine - 1  ) / ( Max - DispLine ); //基準移動量計算
			}
			else
			{
				toY = 0;
			}
			
			// The offset is absolute from the top of the track, so Y is reset before it is
			// applied.
			BoxRect.Y = TopRect.Height;//Boxの立て位置リセット
			BoxRect.Offset( 0 , toY );//基準移動量ぶんボックス移動
			}
		}
		//--------------------------------------------------------------------------
		//
		private void CulcTopLine()
		{
			if( Max - DispLine <= 0 )
			{
				TopLine = 1;
			}
			else
			{
				// Inverse of CalucBoxLocation: pixels per line are the free track divided by
				// Max-DispLine. With 135/80 = 1.6875 and an offset of 67, the result is 39 + 1 =
				// 40.
				float max1 = Max - DispLine;
				float heigth1 = MoveRangeRect.Height;
				float WordHLen = heigth1 / max1;
				float offset1 = BoxRect.Y - MoveRangeRect.Y;
				float Offsetline = (int)offset1 / WordHLen;

				// Writes the field directly rather than the setter, so the box stays where it was
				// dragged and the caller raises ScrollChange itself.
				PTopLine = (int)Offsetline + 1;

				if( TopLine + DispLine - 1 > Max )
				{
					PTopLine = Max - DispLine + 1;
				}
			}
		}
		//--------------------------------------------------------------------------
		//
		private void ShadowBox( Rectangle drawRect , Graphics gc )	//ドロップシャドウ描画
		{
			Rectangle outRect;
			// Two-pixel bevel: outer Col3D1 and inner Col3D2 on the top and left edges, outer
			// black and inner Col3D3 on the right and bottom edges.
			SolidBrush br = new SolidBrush( Col3D1 );
			outRect = new Rectangle( drawRect.X , drawRect.Y , drawRect.Width-1 , 1);
			gc.FillRectangle( br ,outRect );	//非ホバー中のボタンの周り

			outRect = new Rectangle( drawRect.X , drawRect.Y , 1 , drawRect.Height-1);
			gc.FillRectangle( br ,outRect );

			br = new SolidBrush( Col3D2 );
			outRect = new Rectangle( drawRect.X+1 , drawRect.Y+1 , drawRect.Width-3 , 1);
			gc.FillRectangle( br ,outRect );	//非ホバー中のボタンの周り

			outRect = new Rectangle( drawRect.X+1 , drawRect.Y+1 , 1 , drawRect.Height-3);
			gc.FillRectangle( br ,outRect );

			br = new SolidBrush( Col3D4 );//ボタンの右と下
			outRect = new Rectangle( drawRect.Right-1 , drawRect.Y , 1 , drawRect.Height );
			gc.FillRectangle( br ,outRect );

			outRect = new Rectangle( drawRect.X , drawRect.Bottom-1 , drawRect.Width , 1 );
			gc.FillRectangle( br ,outRect );
			
			br = new SolidBrush( Col3D3 );//ボタンの右と下
			outRect = new Rectangle( drawRect.Right-2 , drawRect.Y+1 , 1 , drawRect.Height-2 );
			gc.FillRectangle( br ,outRect );
			outRect = new Rectangle( drawRect.X+1 , drawRect.Bottom-2 , drawRect.Width-2 , 1 );
			gc.FillRectangle( br ,outRect );
		}
		//--------------------------------------------------------------------------
		//
		protected override void OnPaint(PaintEventArgs e)
		{
			Point sb;
			// Picks the source third of the arrow strip: Normal at 0, Push at one third and Hover
			// at two thirds of the image height.
			if( TopStatus == ArBtnStatus.Normal )
			{
				sb = new Point( 0,0 );
			}
			else if( TopStatus == ArBtnStatus.Push )
			{
				sb = new Point( 0,TopBtnSet.Height/3 );
			}
			else
			{
				sb = new Point( 0,TopBtnSet.Height*2/3 );
			}

			Rectangle sourceRectTop = new Rectangle( sb , TopRect.Size );

			if( TopBtnSet != null )
			{
				e.Graphics.DrawImage( TopBtnSet , TopRect  , sourceRectTop , GraphicsUnit.Pixel);
			}

			if( BottomStatus == ArBtnStatus.Normal )
			{
				sb = new Point( 0,0 );
			}
			else if( BottomStatus == ArBtnStatus.Push )
			{
				sb = new Point( 0,BottomBtnSet.Height/3 );
			}
			else
			{
				sb = new Point( 0,BottomBtnSet.Height*2/3 );
			}
			Rectangle sourceRectBottom = new Rectangle( sb , BottomRect.Size );

			if( TopBtnSet != null )
			{
				e.Graphics.DrawImage( BottomBtnSet , BottomRect  , sourceRectBottom , GraphicsUnit.Pixel);
			}
			if( BoxRect.Height > 0 )
			{
				ShadowBox( BoxRect , e.Graphics);
			}

			base.OnPaint( e );
		}//OnPaint

		//--------------------------------------------------------------------------
		//
		private void CScrollBar_MouseMove(object sender, MouseEventArgs e)
		{
			ArBtnStatus orgStatus = TopStatus;

			HoverF = true;
			// Any movement over the control puts both arrows in Hover; the control repaints only
			// when the state actually changes.
			TopStatus = BottomStatus = ArBtnStatus.Hover;

			if( orgStatus != TopStatus )
			{
				Invalidate();
				Update();
			}

			//--------------------------------------------
			//
			if( MouseDownF && BoxRect.Height > 0)
			//--------------------------------------------
			{
				int dy = e.Y - DownY;
				
				// The box moves by the change since the last event, then is clamped to
				// MoveRangeRect.
				BoxRect.Offset( 0 , dy );
				
				//まず、BoxRectがMoveRangeRect内にあることを確認し
				//飛び出していたら、はみ出ないように調整
				if( BoxRect.Y > MoveRangeRect.Bottom  )
				{
					BoxRect.Y = MoveRangeRect.Bottom ;
				}
				else if( BoxRect.Y < MoveRangeRect.Top )
				{
					BoxRect.Y = MoveRangeRect.Top;
				}
				//ここで初めてDownYを変更
				DownY = e.Y;

				CulcTopLine();

				Invalidate();
				Update();
				
				//ScrollChange中はイベントハンドラを呼ぶ
				if( ScrollChange != null )
				{
					ScrollChangeEventArgs ee	= new ScrollChangeEventArgs();
					ScrollChange.Invoke( this , ee );
				}
			}// マウスでBarBoxをドラッグ中

		}// CScrollBar_MouseMove

		//--------------------------------------------------------------------------
		//
		private void CScrollBar_MouseUp(object sender, MouseEventArgs e)
		{
			if( HoverF )
			{
				TopStatus = BottomStatus = ArBtnStatus.Hover;
			}
			else
			{
				TopStatus = BottomStatus = ArBtnStatus.Normal;
			}

			// Releasing ends any drag and stops auto-repeat. The timer's delay is restored to 500
			// ms for the next press.
			MouseDownF = false;

			scrollTimer.Enabled = false;
			scrollTimer.Interval = 500;

			Rectangle cRect = new Rectangle( 0 , TopRect.Height , Width , BoxRect.Top - TopRect.Bottom );
			Rectangle dRect = new Rectangle( 0 , BoxRect.Bottom , Width , BottomRect.Top );

			// The release itself scrolls one line on an arrow, so a short click moves exactly one
			// line even if no timer tick has fired.
			if( TopRect.Contains( e.X,e.Y ) )
			{
				MoveTopLine( ScrollID.LineUp );
			}
			else if(BottomRect.Contains( e.X,e.Y ) )
			{
				MoveTopLine( ScrollID.LineDown );
			}
			else if( !BoxRect.Contains( e.X , e.Y ) )
			{
				// A release on the track above the box pages up; a release in cRect or dRect pages
				// down.
				if( e.Y < BoxRect.Y )
				{
					MoveTopLine( ScrollID.PageUP );
				}
				else if( cRect.Contains( e.X,e.Y ) || dRect.Contains( e.X , e.Y ) )
				{
					MoveTopLine( ScrollID.PageDown );
				}
			}
			Invalidate();
		}// CScrollBar_MouseUp

		//--------------------------------------------------------------------------
		//
		public void MoveTopLine( ScrollID id )
		{
			bool changeFlg = false;

			ScrollChangeEventArgs e;
			switch( id )
			{
				case ScrollID.LineUp:
					//--------------------------------------------
					//
					if( TopLine > 1 )
					//--------------------------------------------
						{
							TopLine = TopLine - 1;
							changeFlg = true;
						}
					break;
				case ScrollID.LineDown:
						//--------------------------------------------
						//
						if( TopLine + DispLine - 1 < Max )
						//--------------------------------------------
						{
							TopLine = TopLine + 1;
							changeFlg = true;
						}

					break;
				case ScrollID.PageUP:
					//--------------------------------------------
					//
					if( TopLine - DispLine > 0)
					//--------------------------------------------
					{
						TopLine = TopLine - DispLine;
					}
					else
					{
						TopLine = 1;
					}
					changeFlg = true;

					break;
				case ScrollID.PageDown:
					//--------------------------------------------
					//
					if( Max < DispLine )
					//--------------------------------------------
					{
						TopLine = 1;
					}
					else if( TopLine + DispLine - 1 + DispLine < Max )
					{
						TopLine = TopLine + DispLine;
					}
					else
					{
						TopLine = Max  - DispLine + 1;
					}
					changeFlg = true;
					break;

			}

			//--------------------------------------------
			//
			if( changeFlg )
			//--------------------------------------------
			{
				CalucBoxLocation();

				//ScrollChange中はイベントハンドラを呼ぶ
				if( ScrollChange != null )
				{
					e	= new ScrollChangeEventArgs();
					ScrollChange.Invoke( this , e );
				}
			}

			Invalidate();
		}

		//--------------------------------------------------------------------------
		//
		private void CScrollBar_MouseDown(object sender, MouseEventArgs e)
		{
			//--------------------------------------------
			//
			if( TopRect.Contains( e.X,e.Y ) )
			//--------------------------------------------
			{
				TopStatus = ArBtnStatus.Push;

				// Holding an arrow starts auto-repeat. The first tick, after 500 ms, only speeds
				// the timer up; later ticks scroll one line each.
				scrollTimer.Enabled = true;
				TimerStatus = TimerModeID.Low_UpBtn;
			}

			//--------------------------------------------
			//
			if(BottomRect.Contains( e.X,e.Y ))
			//--------------------------------------------
			{
				BottomStatus = ArBtnStatus.Push;
				
				scrollTimer.Enabled = true;
				TimerStatus = TimerModeID.Low_DownBtn;
			}

			Invalidate();
			
			//--------------------------------------------
			//
			if( BoxRect.Contains( e.X , e.Y ) )
			//--------------------------------------------
			{
				MouseDownF= true;
				DownY = e.Y;
			}
		}//CScrollBar_MouseDown
		//--------------------------------------------------------------------------
		//
		private void CScrollBar_MouseLeave(object sender, EventArgs e)
		{
			HoverF = false;
			TopStatus = BottomStatus = ArBtnStatus.Normal;
			Invalidate();
			Update();
		}// CScrollBar_MouseLeave
		

		//--------------------------------------------------------------------------
		//
		private void CScrollBar_Resize(object sender, EventArgs e)
		{
			// The line count and box geometry depend on Height, so both are recalculated on every
			// resize.
			CalucSize();
			Invalidate();
			//--------------------------------------------
			//
			if( ScrollChange != null )
			//--------------------------------------------
			{
				ScrollChangeEventArgs ee	= new ScrollChangeEventArgs();
				ScrollChange.Invoke( this , ee );
			}
		}// CScrollBar_Resize

		//--------------------------------------------------------------------------
		//
		private void CScrollBar_Click(object sender, EventArgs e)
		{
		}

		//ボタンクリック用
		enum TimerModeID
		{
			Stop ,
			Low_UpBtn   ,
			Low_DownBtn ,
			Speed_UpBtn ,
			Speed_DownBtn
		}

		//--------------------------------------------------------------------------
		//
		private void scrollTimer_Tick(object sender, EventArgs e)
		{
			switch( TimerStatus )
			{
				// The first tick after a press scrolls nothing; it switches the timer to 80 ms and
				// the fast mode.
				case TimerModeID.Low_UpBtn://初回上ボタンTick取得後
					scrollTimer.Interval = 80;
					TimerStatus = TimerModeID.Speed_UpBtn;

					break;
				case TimerModeID.Speed_UpBtn://スピード加速上ボタンTick取得後
					// Each fast tick scrolls one line until MouseUp disables the timer.
					MoveTopLine( ScrollID.LineUp );

					break;
				case TimerModeID.Low_DownBtn://初回下ボタンTick取得後
					scrollTimer.Interval = 80;
					TimerStatus = TimerModeID.Speed_DownBtn;

					break;
				case TimerModeID.Speed_DownBtn://スピード加速下ボタンTick取得後
					MoveTopLine( ScrollID.LineDown );

					break;
				default :
					break;
			}
		}//scrollTimer_Tick

	}

	//--------------------------------------------
	//
	public class ScrollChangeEventArgs : EventArgs{

		//----------------------------------------------------
		//
		public ScrollChangeEventArgs(){}

	}//public class ScrollChangeEventArgs

}
