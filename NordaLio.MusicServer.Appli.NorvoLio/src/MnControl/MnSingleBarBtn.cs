/*
 * Draws a bar-shaped button that shows a caption and an optional up, down or neutral sort mark,
 * and turns mouse and Return-key input into state changes and events. Each image property cuts a
 * vertical strip of six frames into one image per state. OnPaint picks a frame from the current
 * BtnStatus, the active flag and the focus flag, hands it to MnImageLine for the background, and
 * then draws the name with the sort mark after it. A left press or Return sets Push, raises
 * MnButtonStartEvent and starts a timer that raises MnButtonDownHoldEvent after StartTime and then
 * every IntervalTime. Release restores the earlier state and raises MnButtonEndEvent. Clicks cycle
 * the sort state, and when CursorChangeF is set a 10-pixel edge turns drags into SizeChange events
 * that carry the horizontal movement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnSingleBarBtn の概要の説明です。
	/// </summary>
	/// 
	public class MnSingleBarBtn : System.Windows.Forms.Control
	{
		#region メンバ変数
		//マウス押下時のイベントの設定
		private bool MouseDownF = true;

		//ボタンの状態を制御するパラメーター
		public enum BtnStatus{
			/// <summary>
			/// The Make... methods look frames up by name, not by enum value, so this order differs
			/// from the row order inside the image strips.
			/// </summary>
			Normal,
			Push,
			High,
			Disable,
			Hover,
		};
		/// <summary>
		/// Current state. Change it through CheckStatus so that the change event and the repaint
		/// fire.
		/// </summary>
		private BtnStatus btnStatus;
		private System.Drawing.Color nameCol = Color.FromArgb(255,255,255);
		private Font nameFont = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);
		/// <summary>
		/// State to return to after a press or a hover ends. Only High is restored as itself; every
		/// other value falls back to Normal.
		/// </summary>
		private BtnStatus BeforeStatus;
		/// <summary>
		/// True cycles the sort mark through three states. False only swaps UP and DOWN (see
		/// ChangeSortMarkStatus).
		/// </summary>
		private bool threeTimesToggleF = true;
		private int namePx = 5;

		/// <summary>
		/// Background painter. The Make...Btn methods rebuild it on every paint, before LinePaint
		/// is called.
		/// </summary>
		protected MnImageLine BarBtn;
		/// <summary>
		/// Frame chosen by MakeMark during each paint. It is drawn only when sortBtnVisibleF is
		/// set, and it must not be null then, because DrawImage and SortMark.Width both need it.
		/// </summary>
		private Image SortMark;
		
		//ソート用
		public enum SortBtnStatus{
			UP,
			DOWN,
			NOMAL,
		};
		/// <summary>
		/// Starts as DOWN. With three-way toggling the first click moves it to NOMAL.
		/// </summary>
		private SortBtnStatus sortStatus = SortBtnStatus.DOWN;

		//イベント用
		private EventHandler buttonStartHandler;
		/// <summary>
		/// Raised when a left press or a Return press turns the button to Push.
		/// </summary>
		public event EventHandler MnButtonStartEvent{
			add{buttonStartHandler += value;}
			remove{buttonStartHandler -= value;}
		}

		/// <summary>
		/// The constructor subscribes setChangeStartTime first, and delegates run in subscription
		/// order. So the hold delay is reset to StartTime before any outside handler of this event
		/// runs.
		/// </summary>
		private EventHandler buttonEndHandler;
		public event EventHandler MnButtonEndEvent{
			add{buttonEndHandler += value;}
			remove{buttonEndHandler -= value;}
		}

		/// <summary>
		/// Raised on each timer tick while a press is held.
		/// </summary>
		private EventHandler buttonDownHoldHandler;
		public event EventHandler MnButtonDownHoldEvent{
			add{buttonDownHoldHandler += value;}
			remove{buttonDownHoldHandler -= value;}
		}
		/// <summary>
		/// The constructor adds btnChangeStatus first, so the control repaints synchronously before
		/// outside handlers see the new state.
		/// </summary>
		private EventHandler changeStatusHandler;
		public event EventHandler MnChangeStatusEvent{
			add{changeStatusHandler += value;}
			remove{changeStatusHandler -= value;}
		}

		//どっかのだれかさんが作ったタイマー
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Delay in milliseconds before the first hold tick. intervalTime is the gap between the
		/// later ticks.
		/// </summary>
		private int startTime;
		private int intervalTime;
		//focusF:フォーカスのステータス

		protected bool focuF;

		//バーの文字を表示するかどうかフラグ
		private bool barnameVisibleF = true;

		/// <summary>
		/// Set when a press lands on the resize edge. While it is set, mouse moves report
		/// horizontal deltas through SizeChange until mouse up clears it.
		/// </summary>
		private bool SizeChgF;
		/// <summary>
		/// Last pointer position in screen coordinates. It is the base for the next drag delta.
		/// </summary>
		public Point StartPoint;

		//ソート用のイベント設定
		public delegate void SortStatusChangeEventHandler(object sender, SortStatusChangeEventArgs e);
		private SortStatusChangeEventHandler sortStatusChangeHandler;
		/// <summary>
		/// Carries the sort state after a toggle.
		/// </summary>
		public class SortStatusChangeEventArgs : System.EventArgs{
			private SortBtnStatus SortStatus;
			public SortStatusChangeEventArgs(SortBtnStatus status){
				SortStatus = status;
			}
			public SortBtnStatus Status{
				set{SortStatus = value;}
				get{return SortStatus;}
			}
		}

		//リサイズイベント用
		public delegate void SizeChangeEventHandler(object sender, SizeChangeEventArgs e);
		private SizeChangeEventHandler sizeChangeHandler;
		/// <summary>
		/// Carries the horizontal pointer movement in pixels since the last reported move.
		/// </summary>
		public class SizeChangeEventArgs : System.EventArgs{
			private int moveX;
			public SizeChangeEventArgs(int x){
				moveX = x;
			}
			public int X{
				set{moveX = value;}
				get{return moveX;}
			}
		}

		#region 画像部分
		//ボタンに使う画像
		private Image barImg;
		/// <summary>
		/// The ...A images are the frames used while ActiveF is true. The plain ones are used
		/// otherwise.
		/// </summary>
		private Image barImgA;
		protected Image BarNomal;
		private Image BarPush;
		protected Image BarFocus;
		private Image BarDisable;
		private Image BarHover;
		private Image BarHigh;
		private Image BarNomalA;
		private Image BarPushA;
		private Image BarFocusA;
		private Image BarDisableA;
		private Image BarHoverA;
		private Image BarHighA;
		/// <summary>
		/// Size of one row of BarImg. BarImgA does not update these values, so its frames are drawn
		/// with BarImg's size.
		/// </summary>
		protected int BarImgH;
		protected int BarImgW;
		
		private Image barImgU;
		private Image barImgUA;
		private Image UpNomal;
		private Image UpPush;
		private Image UpFocus;
		private Image UpDisable;
		private Image UpHover;
		private Image UpHigh;
		private Image UpNomalA;
		private Image UpPushA;
		private Image UpFocusA;
		private Image UpDisableA;
		private Image UpHoverA;
		private Image UpHighA;
		private int UpImgH;
		private int UpImgW;
		
		private Image barImgD;
		private Image barImgDA;
		private Image DownNomal;
		private Image DownPush;
		private Image DownFocus;
		private Image DownDisable;
		private Image DownHover;
		private Image DownHigh;
		private Image DownNomalA;
		private Image DownPushA;
		private Image DownFocusA;
		private Image DownDisableA;
		private Image DownHoverA;
		private Image DownHighA;
		private int DownImgH;
		private int DownImgW;
		private Image barImgN;
		private Image barImgNA;
		private Image NomalNomal;
		private Image NomalPush;
		private Image NomalFocus;
		private Image NomalDisable;
		private Image NomalHover;
		private Image NomalHigh;
		private Image NomalNomalA;
		private Image NomalPushA;
		private Image NomalFocusA;
		private Image NomalDisableA;
		private Image NomalHoverA;
		private Image NomalHighA;
		private int NomalImgH;
		private int NomalImgW;
		#endregion
		/// <summary>
		/// Whether OnPaint draws the sort mark.
		/// </summary>
		bool sortBtnVisibleF;
		bool activeF;
		string barname;
		/// <summary>
		/// Which edge of the control acts as the resize grip when CursorChangeF is set.
		/// </summary>
		public enum CursorChangePoint{RIGHT,LEFT};
		CursorChangePoint cursorPoint;
		bool cursorChangeF;
		/// <summary>
		/// Extra vertical offset in pixels, added to the caption's computed y position.
		/// </summary>
		int specialOffset;

		#endregion

		#region プロパティ(バーの高さ調整用プロパティ)
		/// <summary>
		/// Drops the sign and turns zero into 10, so the interval stays positive; e.g. -500 stores
		/// 500. It writes timer.Interval directly, so the timer must exist before this is set.
		/// </summary>
		public int StartTime{
			set{
				if(value>0){
					startTime = value;
					timer.Interval = value;
				}else if(value<0){
					startTime = -value;
					timer.Interval = -value;
				}else{
					startTime = 10;
					timer.Interval = 10;
				}
			}
			get{return startTime;}
			
		}

		/// <summary>
		/// Same rule as StartTime, but the value is only stored. It reaches the timer on the first
		/// hold tick.
		/// </summary>
		public int IntervalTime{
			set{
				if(value>0){
					intervalTime = value;
				}else if(value<0){
					intervalTime = -value;
				}else{
					intervalTime = 10;
				}
			}
			get{return intervalTime;}
			
		}
		#endregion

		#region プロパティ(ボタンの状態操作用プロパティ)
		/// <summary>
		/// Assigning the current state does nothing. A real change raises MnChangeStatusEvent,
		/// whose internal handler repaints at once, and then invalidates.
		/// </summary>
		private BtnStatus CheckStatus{
			set{
				if(btnStatus != value){		
					btnStatus = value;
					OnMnChangeStatus(new EventArgs());
					Invalidate();// 再描画をかける
				}
			}
			get{return btnStatus;}
		}
		/// <summary>
		/// Also sets BeforeStatus, so a High state set from outside survives later press and
		/// release cycles.
		/// </summary>
		public BtnStatus ButtonStatus{
			set{
				BeforeStatus = value;
				CheckStatus = value;
			}
			get{return CheckStatus;}
		}
		#endregion

		#region プロパティ(ボタンの状態設定プロパティ)
		/// <summary>
		/// Splits the image into six rows of Height/6 pixels, top to bottom: Normal, Push, Focus,
		/// Disable, Hover, High. E.g. a 132-pixel-tall strip gives 22-pixel rows starting at y 0,
		/// 22, 44, 66, 88 and 110. Integer division drops any leftover pixels at the bottom.
		/// </summary>
		public Image BarImg{
			set{
				barImg = value;
				int h = barImg.Height/6;
				int w = barImg.Width;
				BarImgH = h;
				BarImgW = w;
				BarNomal = MnPaintLib.CreateClipImage(barImg,0,0,w,h);
				BarPush = MnPaintLib.CreateClipImage(barImg,0,h,w,h);
				BarFocus = MnPaintLib.CreateClipImage(barImg,0,h*2,w,h);
				BarDisable = MnPaintLib.CreateClipImage(barImg,0,h*3,w,h);
				BarHover = MnPaintLib.CreateClipImage(barImg,0,h*4,w,h);
				BarHigh = MnPaintLib.CreateClipImage(barImg,0,h*5,w,h);
			}
			get{return barImg;}
		}
		/// <summary>
		/// Same six-row split for the active-state frames. It leaves BarImgH and BarImgW unchanged.
		/// </summary>
		public Image BarImgA{
			set{
				barImgA = value;
				int h = barImgA.Height/6;
				int w = barImgA.Width;
				BarNomalA = MnPaintLib.CreateClipImage(barImgA,0,0,w,h);
				BarPushA = MnPaintLib.CreateClipImage(barImgA,0,h,w,h);
				BarFocusA = MnPaintLib.CreateClipImage(barImgA,0,h*2,w,h);
				BarDisableA = MnPaintLib.CreateClipImage(barImgA,0,h*3,w,h);
				BarHoverA = MnPaintLib.CreateClipImage(barImgA,0,h*4,w,h);
				BarHighA = MnPaintLib.CreateClipImage(barImgA,0,h*5,w,h);
			}
			get{return barImgA;}
		}
		#region アップボタンの画像プロパティ
		/// <summary>
		/// Sort mark frames for the UP sort state, cut into the same six rows as BarImg.
		/// </summary>
		public Image UpImg{
			set{
				barImgU = value;
				int h = barImgU.Height/6;
				int w = barImgU.Width;
				UpImgH = h;
				UpImgW = w;
				UpNomal = MnPaintLib.CreateClipImage(barImgU,0,0,w,h);
				UpPush = MnPaintLib.CreateClipImage(barImgU,0,h,w,h);
				UpFocus = MnPaintLib.CreateClipImage(barImgU,0,h*2,w,h);
				UpDisable = MnPaintLib.CreateClipImage(barImgU,0,h*3,w,h);
				UpHover = MnPaintLib.CreateClipImage(barImgU,0,h*4,w,h);
				UpHigh = MnPaintLib.CreateClipImage(barImgU,0,h*5,w,h);
			}
			get{return barImgU;}
		}
		/// <summary>
		/// Active-state UP frames, in the same row order as UpImg.
		/// </summary>
		public Image UpImgA{
			set{
				barImgUA = value;
				int h = barImgUA.Height/6;
				int w = barImgUA.Width;
				UpNomalA = MnPaintLib.CreateClipImage(barImgUA,0,0,w,h);
				UpPushA = MnPaintLib.CreateClipImage(barImgUA,0,h,w,h);
				UpFocusA = MnPaintLib.CreateClipImage(barImgUA,0,h*2,w,h);
				UpDisableA = MnPaintLib.CreateClipImage(barImgUA,0,h*3,w,h);
				UpHoverA = MnPaintLib.CreateClipImage(barImgUA,0,h*4,w,h);
				UpHighA = MnPaintLib.CreateClipImage(barImgUA,0,h*5,w,h);
			}
			get{return barImgUA;}
		}
		#endregion
		#region ダウンボタンの画像プロパティ
		/// <summary>
		/// Sort mark frames for the DOWN sort state, with the same row layout.
		/// </summary>
		public Image DownImg{
			set{
				barImgD = value;
				int h = barImgD.Height/6;
				int w = barImgD.Width;
				DownImgH = h;
				DownImgW = w;
				DownNomal = MnPaintLib.CreateClipImage(barImgD,0,0,w,h);
				DownPush = MnPaintLib.CreateClipImage(barImgD,0,h,w,h);
				DownFocus = MnPaintLib.CreateClipImage(barImgD,0,h*2,w,h);
				DownDisable = MnPaintLib.CreateClipImage(barImgD,0,h*3,w,h);
				DownHover = MnPaintLib.CreateClipImage(barImgD,0,h*4,w,h);
				DownHigh = MnPaintLib.CreateClipImage(barImgD,0,h*5,w,h);
			}
			get{return barImgD;}
		}
		public Image DownImgA{
			set{
				barImgDA = value;
				int h = barImgDA.Height/6;
				int w = barImgDA.Width;
				DownNomalA = MnPaintLib.CreateClipImage(barImgDA,0,0,w,h);
				DownPushA = MnPaintLib.CreateClipImage(barImgDA,0,h,w,h);
				DownFocusA = MnPaintLib.CreateClipImage(barImgDA,0,h*2,w,h);
				DownDisableA = MnPaintLib.CreateClipImage(barImgDA,0,h*3,w,h);
				DownHoverA = MnPaintLib.CreateClipImage(barImgDA,0,h*4,w,h);
				DownHighA = MnPaintLib.CreateClipImage(barImgDA,0,h*5,w,h);
			}
			get{return barImgDA;}
		}
		#endregion
		#region ノーマルボタンの画像プロパティ
		/// <summary>
		/// Sort mark frames for the NOMAL sort state, with the same row layout.
		/// </summary>
		public Image NomalImg{
			set{
				barImgN = value;
				int h = barImgN.Height/6;
				int w = barImgN.Width;
				NomalImgH = h;
				NomalImgW = w;
				NomalNomal = MnPaintLib.CreateClipImage(barImgN,0,0,w,h);
				NomalPush = MnPaintLib.CreateClipImage(barImgN,0,h,w,h);
				NomalFocus = MnPaintLib.CreateClipImage(barImgN,0,h*2,w,h);
				NomalDisable = MnPaintLib.CreateClipImage(barImgN,0,h*3,w,h);
				NomalHover = MnPaintLib.CreateClipImage(barImgN,0,h*4,w,h);
				NomalHigh = MnPaintLib.CreateClipImage(barImgN,0,h*5,w,h);
			}
			get{return barImgN;}
		}
		public Image NomalImgA{
			set{
				barImgNA = value;
				int h = barImgNA.Height/6;
				int w = barImgNA.Width;
				NomalNomalA = MnPaintLib.CreateClipImage(barImgNA,0,0,w,h);
				NomalPushA = MnPaintLib.CreateClipImage(barImgNA,0,h,w,h);
				NomalFocusA = MnPaintLib.CreateClipImage(barImgNA,0,h*2,w,h);
				NomalDisableA = MnPaintLib.CreateClipImage(barImgNA,0,h*3,w,h);
				NomalHoverA = MnPaintLib.CreateClipImage(barImgNA,0,h*4,w,h);
				NomalHighA = MnPaintLib.CreateClipImage(barImgNA,0,h*5,w,h);
			}
			get{return barImgNA;}
		}
		#endregion
		#endregion

		#region プロパティ（バーに表示する文字）
		public bool SortBtnVisibleF{
			set{sortBtnVisibleF = value;}
			get{return sortBtnVisibleF;}
		}
		/// <summary>
		/// Changing the caption repaints. The caption's measured width also decides where the sort
		/// mark sits.
		/// </summary>
		public string BarName{
			set{barname = value;this.Invalidate();}
			get{return barname;}
		}
		/// <summary>
		/// The setter does not invalidate, so a new colour shows on the next repaint.
		/// </summary>
		public Color NameCol{
			set{nameCol = value;}
			get{return nameCol;}
		}

		/// <summary>
		/// Clearing it also clears the focus flag, so the Focus frame is not used even while the
		/// control still holds input focus.
		/// </summary>
		public virtual bool ActiveF{
			set{
				activeF = value;
				if(activeF==false)focuF=false;
				this.Invalidate();
			}
			get{return activeF;}
		}
		
		/// <summary>
		/// The setter does not invalidate; a new font changes both the caption position and the
		/// sort mark position on the next repaint.
		/// </summary>
		public Font NameFont{
			set{nameFont = value;}
			get{return nameFont;}
		}
		public bool ThreeTimesToggleF{
			set{threeTimesToggleF = value;}
			get{return threeTimesToggleF;}
		}
		/// <summary>
		/// Left x of the caption in pixels. The Push state adds one more pixel.
		/// </summary>
		public int NamePx{
			set{namePx = value;}
			get{return namePx;}
		}
		#endregion

		#region プロパティ(カーソル変更用)
		public CursorChangePoint CursorPoint{
			set{
				cursorPoint = value;
			}
			get{return cursorPoint;}
		}
		public bool CursorChangeF{
			set{
				cursorChangeF = value;
			}
			get{return cursorChangeF;}
		}
		#endregion

		#region プロパティ(ソートボタン用)
		/// <summary>
		/// Setting the state here repaints but raises no SortStatusChange, unlike
		/// ChangeSortMarkStatus.
		/// </summary>
		public SortBtnStatus SortStatus{
			set{sortStatus = value;this.Invalidate();}
			get{return sortStatus;}
		}
		
		public bool BarnameVisibleF{
			set{	barnameVisibleF = value;}
			get{return barnameVisibleF;}
		}

		public int SpecialOffset{
			set{specialOffset = value;}
			get{return specialOffset;}
		}
		#endregion

		/// <summary>
		/// The timer is created before StartTime and IntervalTime are set, because StartTime writes
		/// timer.Interval.
		/// </summary>
		public MnSingleBarBtn()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint,true);
			SetStyle(ControlStyles.DoubleBuffer,true);

			timer = new System.Windows.Forms.Timer();
			timer.Enabled = true;
			StartTime = 3000;
			IntervalTime = 1000;
			timer.Tick += new EventHandler(OnMnButtonHoldDown);

			// Setting Enabled above starts the timer, so it is stopped again here and runs only
			// while a press is held.
			timer.Stop();
			buttonEndHandler += new EventHandler(setChangeStartTime);
			changeStatusHandler += new EventHandler(btnChangeStatus);

			MouseLeave += new EventHandler(changeStatusLeave);
			GotFocus += new EventHandler(MnSingleBarBtn_GotFocus);
			LostFocus += new EventHandler(MnSingleBarBtn_LostFocus);
		}
		#region OnPaint(OnPaint)
		//描画メソッド
		protected override void OnPaint(PaintEventArgs pe){
			// Each Make...Btn branch also calls MakeMark, so BarBtn and SortMark both match the
			// current state before anything is drawn.
			if(activeF){
				MakeActiveBtn();
			}else{
				MakepassiveBtn();
			}
			BarBtn.LinePaint(pe);
			Point p = new Point();
			p = CalcuNamePosition(pe.Graphics);
			if(barnameVisibleF){
				pe.Graphics.DrawString(barname,nameFont,new SolidBrush(nameCol),p);
			}
			// The position comes from the caption's measured size even when the caption is hidden,
			// so the mark does not move when BarnameVisibleF changes.
			int sortLoc = CalcuSortPosition(p,pe.Graphics);
			if(sortBtnVisibleF){
				// Drawn at the top edge at the image's own size.
				pe.Graphics.DrawImage(SortMark,new Rectangle(sortLoc,0,SortMark.Width,SortMark.Height));
			}
			base.OnPaint (pe);
		}
		#region 各メソッド
		#region ボタンの描画メソッド
		private void MakeActiveBtn(){
			// The bar strip is always 22 pixels high, whatever the control's Height.
			Rectangle wkRect = new Rectangle(0,0,Width,22);
			switch(btnStatus){
				case BtnStatus.Normal:
					MakeNomalBtn(wkRect,true);
					MakeMark(true,btnStatus);
					break;
				case BtnStatus.Push:
					MakePushBtn(wkRect,true);
					MakeMark(true,btnStatus);
					break;
				case BtnStatus.Disable:
					MakeDisableBtn(wkRect,true);
					MakeMark(true,btnStatus);
					break;
				case BtnStatus.Hover:
					MakeHoverBtn(wkRect,true);
					MakeMark(true,btnStatus);
					break;
				case BtnStatus.High:
					MakeHighBtn(wkRect,true);
					MakeMark(true,btnStatus);
					break;
			}
		}
		private void MakepassiveBtn(){
			Rectangle wkRect = new Rectangle(0,0,Width,22);
			switch(btnStatus){
				case BtnStatus.Normal:
					MakeNomalBtn(wkRect,false);
					MakeMark(false,btnStatus);
					break;
				case BtnStatus.Push:
					MakePushBtn(wkRect,false);
					MakeMark(false,btnStatus);
					break;
				case BtnStatus.Disable:
					MakeDisableBtn(wkRect,false);
					MakeMark(false,btnStatus);
					break;
				case BtnStatus.Hover:
					MakeHoverBtn(wkRect,false);
					MakeMark(false,btnStatus);
					break;
				case BtnStatus.High:
					MakeHighBtn(wkRect,false);
					MakeMark(false,btnStatus);
					break;
			}
		}
		#region 通常ボタンの作成
		/// <summary>
		/// Only the Normal state has a focused variant, and only while the button is active.
		/// </summary>
		protected virtual void MakeNomalBtn(Rectangle wkRect,bool activeFlag){
			if(activeFlag){
				if(focuF){
					// MnImageLine gets a piece size of (BarImgW-2)/3 by BarImgH. E.g. a
					// 62-pixel-wide strip gives 20 by BarImgH.
					BarBtn = new MnImageLine(BarFocusA,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
				}else{
					BarBtn = new MnImageLine(BarNomalA,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
				}
			}else{
				BarBtn = new MnImageLine(BarNomal,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
				
			}
		}
		#endregion
		#region プッシュボタンの作成
		protected virtual void MakePushBtn(Rectangle wkRect,bool activeFlag){
			if(activeFlag){
				BarBtn = new MnImageLine(BarPushA,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}else{
				BarBtn = new MnImageLine(BarPush,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}
		}
		#endregion
		#region Disableボタンの作成
		private void MakeDisableBtn(Rectangle wkRect,bool activeFlag){
			if(activeFlag){
				BarBtn = new MnImageLine(BarDisableA,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}else{
				BarBtn = new MnImageLine(BarDisable,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}
		}
		#endregion
		#region Hoverボタンの作成
		private void MakeHoverBtn(Rectangle wkRect,bool activeFlag){
			if(activeFlag){
				BarBtn = new MnImageLine(BarHoverA,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}else{
				BarBtn = new MnImageLine(BarHover,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}
		}
		#endregion
		#region Highボタンの作成
		private void MakeHighBtn(Rectangle wkRect,bool activeFlag){
			if(activeFlag){
				BarBtn = new MnImageLine(BarHighA,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}else{
				BarBtn = new MnImageLine(BarHigh,new Size((BarImgW-2)/3,BarImgH),wkRect, MnImageLine.DrawDirection.Horizon);
			}
		}
		#endregion
		#endregion
		//バーに表示される文字の位置を算定する
		private Point CalcuNamePosition(Graphics g){
			Point p = new Point();
			// Measured with the control's width and height as the layout area.
			SizeF nameSize = g.MeasureString(this.BarName,nameFont,new Size(Width,Height));
			switch(btnStatus){
				case BtnStatus.Normal:
					// The cast applies before the division, so the halving is integer. With
					// BarImgH 22 and a string 15.4 pixels tall, 6.6 becomes 6, then 3, and adding
					// 1 gives y = 4 before specialOffset.
					p = new Point(namePx,(int)(BarImgH - nameSize.Height)/2 + 1 + specialOffset);
					break;
				case BtnStatus.Push:
					// Push moves the caption one pixel right and one pixel further down, to y = 5
					// in the same example.
					p = new Point(namePx+1,(int)(BarImgH - nameSize.Height)/2+ 2 + specialOffset);
					break;
				case BtnStatus.Disable:
					p = new Point(namePx,(int)(BarImgH - nameSize.Height)/2 + 1 + specialOffset);
					break;
				case BtnStatus.Hover:
					p = new Point(namePx,(int)(BarImgH - nameSize.Height)/2 + 1 + specialOffset);
					break;
				case BtnStatus.High:
					p = new Point(namePx,(int)(BarImgH - nameSize.Height)/2 + 1 + specialOffset);
					break;
			}
			return p;
		}

		//ソート用ボタンの位置を算定する
		private int CalcuSortPosition(Point loc, Graphics g){
			SizeF nameSize = g.MeasureString(this.BarName,nameFont,new Size(Width,Height));
			// E.g. a caption at x 5 that measures 40.7 pixels wide puts the mark at 5 + 40 + 2 =
			// 47.
			return loc.X + (int)(nameSize.Width) + 2;
		}

		//ソート用ボタンを作成する
		protected virtual void MakeMark(bool activeFlag,BtnStatus status){
			// Picks the mark image set from sortStatus and uses the same button state for the row,
			// so the mark and the bar show matching frames.
			switch(sortStatus){
				case SortBtnStatus.DOWN:
					MakeDownMark(activeFlag,status);
					break;
				case SortBtnStatus.UP:
					MakeUpMark(activeFlag,status);
					break;
				case SortBtnStatus.NOMAL:
					MakeNomalMark(activeFlag,status);
					break;
			}
		}

		//ソート用下ボタンの作成
		private void MakeDownMark(bool activeFlag,BtnStatus status){
			// Active and passive choose rows the same way. Only Normal has a focused frame, picked
			// when focuF is set.
			if(activeFlag){
				switch(status){
					case BtnStatus.Normal:
						if(focuF){
							SortMark =DownFocusA;
						}else{
							SortMark =DownNomalA;
						}
						break;
					case BtnStatus.Push:
						SortMark =DownPushA;
						break;
					case BtnStatus.Disable:
						SortMark =DownDisableA;
						break;
					case BtnStatus.Hover:
						SortMark =DownHoverA;
						break;
					case BtnStatus.High:
						SortMark =DownHighA;
						break;
				}
			}else{
				switch(status){
					case BtnStatus.Normal:
						if(focuF){
							SortMark =DownFocus;
						}else{
							SortMark =DownNomal;
						}
						break;
					case BtnStatus.Push:
						SortMark =DownPush;
						break;
					case BtnStatus.Disable:
						SortMark =DownDisable;
						break;
					case BtnStatus.Hover:
						SortMark =DownHover;
						break;
					case BtnStatus.High:
						SortMark =DownHigh;
						break;
				}
			}

		}

		//ソート用上ボタンの作成
		private void MakeUpMark(bool activeFlag,BtnStatus status){
			if(activeFlag){
				switch(status){
					case BtnStatus.Normal:
						if(focuF){
							SortMark =UpFocusA;
						}else{
							SortMark =UpNomalA;
						}
						break;
					case BtnStatus.Push:
						SortMark =UpPushA;
						break;
					case BtnStatus.Disable:
						SortMark =UpDisableA;
						break;
					case BtnStatus.Hover:
						SortMark =UpHoverA;
						break;
					case BtnStatus.High:
						SortMark =UpHighA;
						break;
				}
			}else{
				switch(status){
					case BtnStatus.Normal:
						if(focuF){
							SortMark =UpFocus;
						}else{
							SortMark =UpNomal;
						}
						break;
					case BtnStatus.Push:
						SortMark =UpPush;
						break;
					case BtnStatus.Disable:
						SortMark =UpDisable;
						break;
					case BtnStatus.Hover:
						SortMark =UpHover;
						break;
					case BtnStatus.High:
						SortMark =UpHigh;
						break;
				}
			}
		}

		//ソート用Nomalボタンの作成
		private void MakeNomalMark(bool activeFlag,BtnStatus status){
			if(activeFlag){
				switch(status){
					case BtnStatus.Normal:
						if(focuF){
							SortMark =NomalFocusA;
						}else{
							SortMark =NomalNomalA;
						}
						break;
					case BtnStatus.Push:
						SortMark =NomalPushA;
						break;
					case BtnStatus.Disable:
						SortMark =NomalDisableA;
						break;
					case BtnStatus.Hover:
						SortMark =NomalHoverA;
						break;
					case BtnStatus.High:
						SortMark =NomalHighA;
						break;
				}
			}else{
				switch(status){
					case BtnStatus.Normal:
						if(focuF){
							SortMark =NomalFocus;
						}else{
							SortMark =NomalNomal;
						}
						break;
					case BtnStatus.Push:
						SortMark =NomalPush;
						break;
					case BtnStatus.Disable:
						SortMark =NomalDisable;
						break;
					case BtnStatus.Hover:
						SortMark =NomalHover;
						break;
					case BtnStatus.High:
						SortMark =NomalHigh;
						break;
				}
			}
		}
		#endregion
		#endregion
		#region OnResize(OnResize)
		protected override void OnResize(EventArgs e){
			base.OnResize (e);
		}
		#endregion

		#region デバイス変数設定(設定変更の場合はここに追記していく)
		//デバイス変数設定
		private void setChangeStartTime(object sender, EventArgs e){
			// Resets the delay so that the next press again waits StartTime before its first hold
			// tick.
			timer.Interval = StartTime;
		}

		//再描画
		private void btnChangeStatus(object sender, EventArgs e){
			// Update paints at once instead of waiting for the queued paint message.
			this.Invalidate();
			this.Update();
		}

		//ステータスをマウスが出て行ったら戻しておく
		private void changeStatusLeave(object sender,EventArgs e){
			// A disabled button is left alone. A hovering one returns to High or Normal, and the
			// Normal path also advances the sort mark when the cursor is the default arrow.
			if(CheckStatus != BtnStatus.Disable){
				if(CheckStatus == BtnStatus.Hover){
					if(BeforeStatus == BtnStatus.High){
						CheckStatus = BtnStatus.High;
					}else{
						CheckStatus = BtnStatus.Normal;
						if(this.Cursor == Cursors.Default){
							ChangeSortMarkStatus();
						}
					}
				}else if(CheckStatus == BtnStatus.Push){
					CheckStatus = BtnStatus.Push;
				}
			}
		}

		#region マウス用イベントハンドラ
		//マウスが押された時の設定
		protected override void OnMouseDown(MouseEventArgs me){
			// Sets the field, not ActiveF, so the focus flag is not reset here; the state change
			// below does the repaint.
			base.OnMouseDown (me);
			activeF = true;
			// MouseDownF is false while the pointer is over the resize edge, so a press there
			// starts a resize drag instead of a click.
			if(MouseDownF){
				Focus();
				focuF = true;
				if(CheckStatus != BtnStatus.Disable){
					if(me.Button == MouseButtons.Left){
						// Starts the hold timer. The first tick comes after StartTime.
						timer.Start();
						if(TabStop){
							Focus();
							focuF = true;
						}
						BeforeStatus = CheckStatus;
						CheckStatus = BtnStatus.Push;
						OnMnButtonStartEvent(new EventArgs());
						// With the default cursor the click cycles the sort mark at once and
						// returns to Normal right after the start event. BeforeStatus still holds
						// the earlier state for mouse up.
						if(Cursor == Cursors.Default){
							ChangeSortMarkStatus();
							CheckStatus = BtnStatus.Normal;
						}
					}else if(me.Button == MouseButtons.Right){
						if(TabStop){
							Focus();
							focuF = true;
						}
						BeforeStatus = CheckStatus;
						CheckStatus = BtnStatus.Push;
					}
				}
			}else{
				// Records the screen position so that OnMouseMove can report drag deltas.
				if(Cursor == Cursors.VSplit){
					SizeChgF = true;
					StartPoint = Cursor.Position;
				}
			}
		}
		//マウスが放された時の設定
		protected override void OnMouseUp(MouseEventArgs me){
			base.OnMouseUp (me);
			if(CheckStatus != BtnStatus.Disable){
				if(me.Button == MouseButtons.Left){
					// The timer stops before the end event. That event's internal handler then
					// resets the interval to StartTime.
					timer.Stop();
					if(BeforeStatus == BtnStatus.High){
						CheckStatus = BtnStatus.High;
					}else{
						CheckStatus = BtnStatus.Normal;
					}
					OnMnButtonEndEvent(new EventArgs());
				}else if(me.Button == MouseButtons.Right){
					if(BeforeStatus == BtnStatus.High){
						CheckStatus = BtnStatus.High;
					}else{
						CheckStatus = BtnStatus.Normal;
					}
				}
			}
			// A resize drag ends here whatever the button state is.
			if(SizeChgF){
				SizeChgF = false;
				this.Cursor = Cursors.Default;
			}
		}
		#region マウスが動いた時の設定
		protected override void OnMouseMove(MouseEventArgs e)
		{
		    // Screen coordinates, to match StartPoint.
		    Point nowLocation  = Cursor.Position;
			if(cursorChangeF){
				if(CursorPoint == CursorChangePoint.LEFT){
					// Within 10 pixels of the left edge the cursor becomes the split cursor, and
					// presses there are treated as resize starts.
					if(e.X<10){
						this.Cursor = Cursors.VSplit;
						MouseDownF = false;
					}else{
						this.Cursor = Cursors.Default;
						MouseDownF = true;
					}
				}else if(CursorPoint == CursorChangePoint.RIGHT){
					// E.g. with Width 120, x from 111 to 119 counts as the right edge.
					if(e.X>(this.Width-10)){
						this.Cursor = Cursors.VSplit;
						MouseDownF = false;
					}else{
						this.Cursor = Cursors.Default;
						MouseDownF = true;
					}
			
				}
			}
			if(SizeChgF){
				if(Cursor == Cursors.VSplit){
					// E.g. StartPoint.X 400 and the pointer at 412 report +12, and 412 becomes the
					// new base. Each event carries only the step since the previous one.
					int mv = nowLocation.X - StartPoint.X;
					StartPoint = nowLocation;
					OnSizeChange(new SizeChangeEventArgs(mv));
				}
			}
			base.OnMouseMove(e);
		}
		#endregion
		#endregion
		#region キー用イベントハンドラ
		//キーが押された時の設定
		protected override void OnKeyDown(KeyEventArgs ke){
			base.OnKeyDown (ke);
			if(CheckStatus != BtnStatus.Disable){
				// Return starts a press only from Normal or Hover, so a High button ignores it.
				if(CheckStatus == BtnStatus.Normal || CheckStatus == BtnStatus.Hover){
					if(ke.KeyCode == Keys.Return){
						timer.Start();
						BeforeStatus = CheckStatus;
						CheckStatus = BtnStatus.Push;
						OnMnButtonStartEvent(new EventArgs());
						Focus();
					}
				}
			}
		}

		//キーが放された時の設定
		protected override void OnKeyUp(KeyEventArgs ke){
			base.OnKeyUp (ke);
			if(CheckStatus != BtnStatus.Disable){
				if(ke.KeyCode == Keys.Return){
					timer.Stop();
					// Releasing Return cycles the sort mark before the state is restored, so the
					// repaint from that state change shows the new mark.
					ChangeSortMarkStatus();
					if(BeforeStatus == BtnStatus.High){
						CheckStatus = BtnStatus.High;
					}else{
						CheckStatus = BtnStatus.Normal;
					}
					OnMnButtonEndEvent(new EventArgs());
				}
			}
		}
		#endregion
		//ソートマークを変更する
		private void ChangeSortMarkStatus(){
			// Three-way mode cycles NOMAL to UP to DOWN and back to NOMAL. Two-way mode swaps UP
			// and DOWN and keeps NOMAL as it is. The event is raised even when nothing changed,
			// and the field is set directly, so the repaint comes from the caller's state change.
			if(threeTimesToggleF){
				switch(sortStatus){
					case SortBtnStatus.NOMAL:
						sortStatus = SortBtnStatus.UP;
						break;
					case SortBtnStatus.UP:
						sortStatus = SortBtnStatus.DOWN;
						break;
					case SortBtnStatus.DOWN:
						sortStatus = SortBtnStatus.NOMAL;
						break;
				}
			}else{
				switch(sortStatus){
					case SortBtnStatus.UP:
						sortStatus = SortBtnStatus.DOWN;
						break;
					case SortBtnStatus.DOWN:
						sortStatus = SortBtnStatus.UP;
						break;
				}
			}
			OnSortStatusChange(new SortStatusChangeEventArgs(sortStatus));
		}
		#region イベント発生
		//ソート用設定を変更
		private void OnSortStatusChange(SortStatusChangeEventArgs e){
			// Raised only if a handler is subscribed.
			if(sortStatusChangeHandler != null){
				sortStatusChangeHandler(this,e);
			}
		}
		public event SortStatusChangeEventHandler SortStatusChange{
			add{sortStatusChangeHandler += value;}
			remove{sortStatusChangeHandler -= value;}
		}

		//リサイズの設定
		private void OnSizeChange(SizeChangeEventArgs e){
			if(sizeChangeHandler != null){
				sizeChangeHandler(this,e);
			}
		}
		public event SizeChangeEventHandler SizeChange{
			add{sizeChangeHandler += value;}
			remove{sizeChangeHandler -= value;}
		}

		//ステータスが変わった時の設定
		protected void OnMnChangeStatus(System.EventArgs e){
			if(changeStatusHandler != null){
				changeStatusHandler(this,e);
			}
		}

		//常時ボタンが押された時の設定
		protected void OnMnButtonHoldDown(Object sender, EventArgs e){
			// After the first tick the timer switches to the repeat gap. With the defaults, ticks
			// come about 3000, 4000 and 5000 ms after the press.
			timer.Interval = IntervalTime;
			if(buttonDownHoldHandler != null){
				buttonDownHoldHandler(this,e);
			}
		}

		//通常ボタンの押している時間の設定
		protected void OnMnButtonStartEvent(System.EventArgs e){
			if(buttonStartHandler != null){
				buttonStartHandler(this,e);
			}
		}
		protected void OnMnButtonEndEvent(System.EventArgs e){
			if(buttonEndHandler != null){
				buttonEndHandler(this,e);
			}
		}
		#endregion
		#endregion

		#region HoverButtonの制御用メソッド
		private void changeStatusHover(object sender,EventArgs e){
			if(CheckStatus != BtnStatus.Disable){
				if(btnStatus != BtnStatus.Push){
					BeforeStatus = CheckStatus;
					CheckStatus = BtnStatus.Hover;
				}
			}
		}
	
		#endregion

		#region イベントレシーバ
		private void MnSingleBarBtn_GotFocus(object sender, System.EventArgs e)
		{
			// Focus changes only the Normal frame, and only while the button is active.
			focuF = true;
			this.Invalidate();
		}

		private void MnSingleBarBtn_LostFocus(object sender, System.EventArgs e)
		{
			focuF = false;
			this.Invalidate();
		}
		#endregion
	}
}
