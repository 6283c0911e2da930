/*
 * Draws a header-style bar button by hand. The bar image, an optional caption and an optional sort
 * mark are each picked from strips cut out of caller-supplied images, chosen by button status,
 * active flag and focus. Mouse and Return-key input move the status between Normal, Hover, Push
 * and High, and a press also advances the sort state, which is reported through SortStatusChange.
 * A WinForms timer waits StartTime milliseconds after a press and then raises
 * MnButtonDownHoldEvent every IntervalTime milliseconds until release. When CursorChangeF is on,
 * the pointer near the chosen edge shows a split cursor, and dragging there raises SizeChange with
 * horizontal deltas instead of pressing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;


namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
	/// <summary>
	/// MnSingleBarBtn の概要の説明です。
	/// </summary>
	public class MnSingleBarBtn : System.Windows.Forms.Control
	{
		/// <summary>ボタンのステータス</summary>
		public enum BtnStatus
		{	
			Normal,	//ステータスは「通常」
			Push,	//ステータスは「ボタン投下」
			High,	//ステータスは「ハイライト」
			Disable,//ステータスは「無効」
			Hover,	//ステータスは「ホバー(ハイライト中)」
		}

		/// <summary>
		/// Selects which edge of the control OnMouseMove treats as the resize zone; it only matters
		/// while CursorChangeF is true.
		/// </summary>
		public enum CursorChangePoint
		{
			RIGHT,
			LEFT
		}

		/// <summary>
		/// 押している状態の設定フラグ
		/// <para>★ControlStyleの設定により、押されている状態にも関わらず、</para>
		/// <para>　呼ばれてしまう描画処理にてステータスがボタン投下の状態になるのを防止</para>
		/// </summary>
		private bool MouseDownF = true;

		//---------------------------------------------
		//変数宣言
		//---------------------------------------------
		/// <summary>ボタンのステータス</summary>
		private BtnStatus btnStatus;
		/// <summary>ボタン画像</summary>
		private  MnImageLine BarBtn;
		/// <summary>ソートマーク画像</summary>
		private Image SortMark;
		/// <summary>フォーカスフラグ</summary>
		private bool focuF;
		/// <summary>フォントの色</summary>
		private Color nameCol = Color.FromArgb(255,255,255);
		/// <summary>フォント</summary>
		private Font nameFont = new Font(new FontFamily("Arial"),14,FontStyle.Regular,GraphicsUnit.Pixel);
		/// <summary>タイマー</summary>
		private System.Windows.Forms.Timer timer;
		/// <summary>タイマー開始時間</summary>
		private int startTime;
		/// <summary>タイマーインターバル時間</summary>
		private int intervalTime;
		/// <summary>リサイズフラグ</summary>
		private bool SizeChgF;
		/// <summary>マウスポき位置</summary>
		public Point StartPoint;
		
		/// <summary>画像(通常)</summary>
		private Image barImg;
		/// <summary>画像(通常)(Active)</summary>
		private Image barImgA;
		/// <summary>画像(通常)(Nomal)</summary>
		private Image BarNomal;
		/// <summary>画像(通常)(Push)</summary>
		private Image BarPush;
		/// <summary>画像(通常)(Focus)</summary>
		private Image BarFocus;
		/// <summary>画像(通常)(Disable)</summary>
		private Image BarDisable;
		/// <summary>画像(通常)(Hover)</summary>
		private Image BarHover;
		/// <summary>画像(通常)(High)</summary>
		private Image BarHigh;
		/// <summary>画像(通常)(Nomal)</summary>
		private Image BarNomalA;
		/// <summary>画像(通常)(Push)</summary>
		private Image BarPushA;
		/// <summary>画像(通常)(Focus)</summary>
		private Image BarFocusA;
		/// <summary>画像(通常)(Disable)</summary>
		private Image BarDisableA;
		/// <summary>画像(通常)(Hover)</summary>
		private Image BarHoverA;
		/// <summary>画像(通常)(High)</summary>
		private Image BarHighA;

		/// <summary>画像(下降)</summary>
		private Image upImg;
		/// <summary>画像(下降)(Active)</summary>
		private Image upImgA;
		/// <summary>画像(下降)(Nomal)</summary>
		private Image UpNomal;
		/// <summary>画像(下降)(Push)</summary>
		private Image UpPush;
		/// <summary>画像(下降)(Focus)</summary>
		private Image UpFocus;
		/// <summary>画像(下降)(Disable)</summary>
		private Image UpDisable;
		/// <summary>画像(下降)(Hover)</summary>
		private Image UpHover;
		/// <summary>画像(下降)(High)</summary>
		private Image UpHigh;
		/// <summary>画像(下降)(Nomal)</summary>
		private Image UpNomalA;
		/// <summary>画像(下降)(Push)</summary>
		private Image UpPushA;
		/// <summary>画像(下降)(Focus)</summary>
		private Image UpFocusA;
		/// <summary>画像(下降)(Disable)</summary>
		private Image UpDisableA;
		/// <summary>画像(下降)(Hover)</summary>
		private Image UpHoverA;
		/// <summary>画像(下降)(High)</summary>
		private Image UpHighA;

		/// <summary>画像(上昇)</summary>
		private Image downImg;
		/// <summary>画像(上昇)(Active)</summary>
		private Image downImgA;
		/// <summary>画像(上昇)(Nomal)</summary>
		private Image DownNomal;
		/// <summary>画像(上昇)(Push)</summary>
		private Image DownPush;
		/// <summary>画像(上昇)(Focus)</summary>
		private Image DownFocus;
		/// <summary>画像(上昇)(Disable)</summary>
		private Image DownDisable;
		/// <summary>画像(上昇)(Hover)</summary>
		private Image DownHover;
		/// <summary>画像(上昇)(High)</summary>
		private Image DownHigh;
		/// <summary>画像(上昇)(Nomal)</summary>
		private Image DownNomalA;
		/// <summary>画像(上昇)(Push)</summary>
		private Image DownPushA;
		/// <summary>画像(上昇)(Focus)</summary>
		private Image DownFocusA;
		/// <summary>画像(上昇)(Disable)</summary>
		private Image DownDisableA;
		/// <summary>画像(上昇)(Hover)</summary>
		private Image DownHoverA;
		/// <summary>画像(上昇)(High)</summary>
		private Image DownHighA;

		/// <summary>画像(なし)</summary>
		private Image nomalImg;
		/// <summary>画像(なし)(Active)</summary>
		private Image nomalImgA;
		/// <summary>画像(なし)(Nomal)</summary>
		private Image NomalNomal;
		/// <summary>画像(なし)(Push)</summary>
		private Image NomalPush;
		/// <summary>画像(なし)(Focus)</summary>
		private Image NomalFocus;
		/// <summary>画像(なし)(Disable)</summary>
		private Image NomalDisable;
		/// <summary>画像(なし)(Hover)</summary>
		private Image NomalHover;
		/// <summary>画像(なし)(High)</summary>
		private Image NomalHigh;
		/// <summary>画像(なし)(Nomal)</summary>
		private Image NomalNomalA;
		/// <summary>画像(なし)(Push)</summary>
		private Image NomalPushA;
		/// <summary>画像(なし)(Focus)</summary>
		private Image NomalFocusA;
		/// <summary>画像(なし)(Disable)</summary>
		private Image NomalDisableA;
		/// <summary>画像(なし)(Hover)</summary>
		private Image NomalHoverA;
		/// <summary>画像(なし)(High)</summary>
		private Image NomalHighA;

		/// <summary>ソートボタン表示フラグ</summary>
		private bool sortBtnVisibleF;
		/// <summary>ソートボタンのステータス</summary>
		private SortBtnStatus  sortStatus = SortBtnStatus.DOWN;

		/// <summary>画像(通常)高さ</summary>
		private int BarImgH;
		/// <summary>画像(通常)横幅</summary>
		private int BarImgW;
		/// <summary>画像(通常)上昇高さ</summary>
		private int UpImgH;
		/// <summary>画像(通常)上昇横幅</summary>
		private int UpImgW;
		/// <summary>画像(通常)下降高さ</summary>
		private int DownImgH;
		/// <summary>画像(通常)下降横幅</summary>
		private int DownImgW;
		/// <summary>画像(なし)高さ</summary>
		private int NomalImgH;
		/// <summary>画像(なし)横幅</summary>
		private int NomalImgW;

		/// <summary>バーネーム</summary>
		private string barname;

		/// <summary>バーネーム表示フラグ</summary>
		private bool barnameVisibleF = true;

		/// <summary>アクティブフラグ</summary>
		private bool activeF;

		/// <summary>カーソル変化ポイント</summary>
		private CursorChangePoint cursorPoint;
		/// <summary>カーソル変化フラグ</summary>
		private bool cursorChangeF;

		/// <summary>ツリーを切り替えるかのフラグ</summary>
		private bool treeTimesToggleF = true;

		/// <summary>テキストの開始ポイント</summary>
		private int namePx = 5;
		/// <summary>ボタンの前ステータス</summary>
		private BtnStatus BeforeStatus;
		///<summary>まうす。Handle</summary>
		public event EventHandler MnButtonStartEvent;
		/// <summary>
		/// Raised on a left-button release that does not end a resize drag, and on Return release.
		/// The constructor subscribes setChangeStartTime first, so the hold delay is reset before
		/// any later subscriber runs.
		/// </summary>
		public event EventHandler MnButtonEndEvent;
		/// <summary>
		/// Raised on each tick of the hold timer: first StartTime milliseconds after the press,
		/// then every IntervalTime milliseconds until a release stops the timer.
		/// </summary>
		public event EventHandler MnButtonDownHoldEvent;
		/// <summary>
		/// Raised by the CheckStatus setter only when the status really changes. The constructor
		/// hooks btnChangeStatus to it, so every change repaints at once.
		/// </summary>
		public event EventHandler MnChangeStatusEvent;

		/// <summary>
		/// Carries the sort state after ChangeSortMarkStatus has advanced it; handlers read it
		/// through Status.
		/// </summary>
		public class SortStatusChangeEventArgs : EventArgs 
		{ 
			private SortBtnStatus SortStatus;
			public SortStatusChangeEventArgs(SortBtnStatus status) 
			{ 
				this.SortStatus = status; 
			} 
			public SortBtnStatus Status 
			{ 
				get 
				{ 
					return SortStatus; 
				} 
				set 
				{ 
					SortStatus = value;
				} 
			} 
		}

		public delegate void SortStatusChangeEventHandler(
			object sender,
			SortStatusChangeEventArgs e);
		/// <summary>
		/// The control's own sort field changes before this is raised, so handlers can also read
		/// SortStatus on the sender.
		/// </summary>
		public event SortStatusChangeEventHandler SortStatusChange;

		/// <summary>
		/// ChangeSortMarkStatus cycles in the order NOMAL, UP, DOWN. The field starts at DOWN, so
		/// the first toggle in three-state mode gives NOMAL.
		/// </summary>
		public enum SortBtnStatus
		{
			UP,
			DOWN,
			NOMAL
		}

		/// <summary>
		/// Carries the horizontal pointer movement, in screen pixels, since the previous move event
		/// of a resize drag; a positive value means rightward.
		/// </summary>
		public class SizeChangeEventArgs : EventArgs 
		{ 
			private int moveX;
			public SizeChangeEventArgs(int x) 
			{ 
				this.moveX = x; 
			} 
			public int X 
			{ 
				get 
				{ 
					return moveX; 
				} 
				set 
				{ 
					moveX = value;
				} 
			} 
		}

		public delegate void SizeChangeEventHandler(
			object sender,
			SizeChangeEventArgs e);
		/// <summary>
		/// Raised from OnMouseMove during a resize drag. The control does not change its own width,
		/// so a handler has to apply X.
		/// </summary>
		public event SizeChangeEventHandler SizeChange;


		/// <summary>
		/// All painting happens in WM_PAINT with double buffering, because OnPaint redraws the
		/// whole surface each time.
		/// </summary>
		public MnSingleBarBtn()
		{
			//再描画関係&描画をバッファ
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer,true);
			
			// Setting Enabled and then calling Stop leaves the timer not running; only a left
			// press or a Return key-down starts it.
			timer = new Timer();
			timer.Enabled = true;
			// Goes through the property so that timer.Interval is set as well, and the first tick
			// after a press waits 3000 ms. IntervalTime only takes effect after that first tick.
			StartTime = 3000;
			IntervalTime = 1000;
			timer.Tick += new EventHandler(OnMnButtonHoldDown);
			timer.Stop();

			//表示(前回時刻)終了イベントハンドラに
			MnButtonEndEvent += new EventHandler(setChangeStartTime);
			//ステータス変化イベントハンドラに
			MnChangeStatusEvent += new EventHandler(btnChangeStatus);

			//子カーソルが当選コントロールから出た時
			this.MouseLeave += new EventHandler(changeStatusLeave);
			// Entering saves the current status in BeforeStatus and shows Hover; leaving restores
			// High from BeforeStatus, or else returns to Normal.
			this.MouseEnter += new EventHandler(changeStatusHover);

			//フォーカスイベントハンドラの設定
			this.GotFocus += new EventHandler(MnSingleBarBtn_GotFocus);
			// Focus changes only flip focuF and repaint. focuF swaps in the focus strip when the
			// status is Normal.
			this.LostFocus += new EventHandler(MnSingleBarBtn_LostFocus);
		}

		
		#region //描画

		/// <summary>
		/// 再描画
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs  pe)
		{

			// OnPaint rebuilds BarBtn and SortMark on every paint from the current status, active
			// flag, focus and sort state. State changes therefore only need to invalidate and
			// never rebuild images themselves.
			Point NamePoint = new Point();

			if (activeF)
			{
				MakeActiveBtn();
			}
			else
			{
				MakepassiveBtn();
			}

			//骨
			BarBtn.LinePaint(pe);

			// The caption position is computed even when the caption is hidden, because the sort
			// mark is placed just after where the text would be.
			NamePoint = CalcuNamePosition(pe.Graphics);
			if (barnameVisibleF)
			{
				//バー名表示
				pe.Graphics.DrawString(barname,nameFont,new SolidBrush(nameCol),NamePoint);
			}

			// The mark is drawn at the top edge at its natural size, whether or not the caption is
			// visible.
			int SortPoint = CalcuSortPosition(NamePoint, pe.Graphics);
			if (sortBtnVisibleF)
			{
				//ソートマーク表示
				pe.Graphics.DrawImage(SortMark,new Rectangle(SortPoint, 0,SortMark.Width, SortMark.Height));
			}

			// Calling base last lets Paint event subscribers draw over the bar, caption and mark.
			base.OnPaint (pe);
		}

		//アクティブ
		private void MakeActiveBtn()
		{
			// The bar is always laid out 22 pixels high from the top, whatever the control's
			// Height. The same status drives both the bar strip and the mark strip.
			Rectangle NomalRect	 = new Rectangle(0, 0, this.Width, 22);
			
			//ステータスを見て切り替えを行う

			switch (CheckStatus)
			{
				case BtnStatus.Normal://Normal
					MakeNomalBtn(NomalRect, true);
					MakeMark(true, CheckStatus);
					break;
				case BtnStatus.Push://Push
					MakePushBtn(NomalRect, true);
					MakeMark(true, CheckStatus);
					break;
				case BtnStatus.Disable://Disable
					MakeDisableBtn(NomalRect, true);
					MakeMark(true,CheckStatus);
					break;
				case BtnStatus.Hover: //Hover
					MakeHoverBtn(NomalRect, true);
					MakeMark(true, CheckStatus);
					break;
				case BtnStatus.High://High
					MakeHighBtn(NomalRect, true);
					MakeMark(true, CheckStatus);
					break;
			}
		}

		//通常
		private void MakepassiveBtn()
		{
			// Same dispatch as MakeActiveBtn, but it uses the strips cut from BarImg and the mark
			// images without the A suffix.
			Rectangle NomalRect	 = new Rectangle(0, 0, this.Width, 22);
			
			//ステータスを見て切り替えを行う

			switch (CheckStatus)
			{
				case BtnStatus.Normal://Normal
					MakeNomalBtn(NomalRect, false);
					MakeMark(false, CheckStatus);
					break;
				case BtnStatus.Push://Push
					MakePushBtn(NomalRect, false);
					MakeMark(false, CheckStatus);
					break;
				case BtnStatus.Disable://Disable
					MakeDisableBtn(NomalRect, false);
					MakeMark(false,CheckStatus);
					break;
				case BtnStatus.Hover: //Hover
					MakeHoverBtn(NomalRect, false);
					MakeMark(false, CheckStatus);
					break;
				case BtnStatus.High://High
					MakeHighBtn(NomalRect, false);
					MakeMark(false, CheckStatus);
					break;
			}
		}

		/// <summary>普通アクティブ</summary>
		private void MakeNomalBtn(Rectangle wkRect, bool activeFlag)
		{
			// Only the active Normal bar swaps in the focus strip; the passive Normal bar ignores
			// focuF. The size passed is (BarImgW - 2) / 3 with integer division, so a
			// 62-pixel-wide strip gives 20 by BarImgH. All five bar methods pass this same size.
			if (activeFlag)
			{
				if(focuF)
				{
					BarBtn = new MnImageLine(BarFocusA, new Size((BarImgW - 2) / 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
				}
				else
				{
					BarBtn = new MnImageLine(BarNomalA, new Size((BarImgW - 2) / 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
				}
			}
			else
			{
				BarBtn = new MnImageLine(BarNomal, new Size((BarImgW - 2) / 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
		}

		/// <summary>プッシュアクティブ</summary>
		private void MakePushBtn(Rectangle wkRect, bool activeFlag)
		{
			// Push, Disable, Hover and High differ from Normal only in the strip they pass; none
			// of them looks at focuF.
			if (activeFlag)
			{
				BarBtn = new MnImageLine(BarPushA, new Size((BarImgW  - 2)/ 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
			else
			{
				BarBtn = new MnImageLine(BarPush, new Size((BarImgW  - 2)/ 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
		}
		/// <summary>無効</summary>
		private void MakeDisableBtn(Rectangle wkRect, bool activeFlag)
		{
			if (activeFlag)
			{
				BarBtn = new MnImageLine(BarDisableA, new Size((BarImgW - 2) / 3, BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
			else
			{
				BarBtn = new MnImageLine(BarDisable, new Size((BarImgW - 2) / 3, BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
		}
		/// <summary>ホバーアクティブ</summary>
		private void MakeHoverBtn(Rectangle wkRect, bool activeFlag)
		{
			if (activeFlag)
			{
				BarBtn = new MnImageLine(BarHoverA, new Size((BarImgW - 2) / 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
			else
			{
				BarBtn = new MnImageLine(BarHover, new Size((BarImgW - 2) / 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
		}
		/// <summary>ハイライトアクティブ</summary>
		private void MakeHighBtn(Rectangle wkRect, bool activeFlag)
		{
			if (activeFlag)
			{
				BarBtn = new MnImageLine(BarHighA, new Size((BarImgW - 2) / 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
			else
			{
				BarBtn = new MnImageLine(BarHigh, new Size((BarImgW - 2) / 3 , BarImgH), wkRect, MnImageLine.DrawDirection.Horizon);			
			}
		}
		#endregion //描画

		//バー名描画位置算出
		private Point CalcuNamePosition(Graphics g)
		{
			// Measures the caption within the control's bounds so it can be centred in the bar
			// strip height BarImgH, not in the control's Height.
			Point NamePoint = new Point();
			SizeF StrSize = g.MeasureString(BarName, nameFont , new Size(this.Width, this.Height));

			switch (CheckStatus)
			{
				case BtnStatus.Normal://Normal
					// The cast applies to the difference before it is halved. With BarImgH 22 and
					// a text height of 16.4, (int)5.6 = 5, and then 5 / 2 = 2.
					NamePoint = new Point(namePx, (int)(BarImgH - StrSize.Height)/2);
					break;
				case BtnStatus.Push://Push
					// Push moves the caption one pixel right and one pixel down; every other
					// status uses the same position.
					NamePoint = new Point(namePx+1, (int)(BarImgH - StrSize.Height)/2+1);
					break;
				case BtnStatus.Disable://Disable
					NamePoint = new Point(namePx, (int)(BarImgH - StrSize.Height)/2);
					break;
				case BtnStatus.Hover: //Hover
					NamePoint = new Point(namePx, (int)(BarImgH - StrSize.Height)/2);
					break;
				case BtnStatus.High://High
					NamePoint = new Point(namePx, (int)(BarImgH - StrSize.Height)/2);
					break;
			}

			return NamePoint;
		}


		//ソートマーク描画位置算出
		private int CalcuSortPosition(Point loc, Graphics g)
		{
			// Measures the caption again with the same font and bounds, then adds 2 pixels. For
			// example, namePx 5 and width 40.7 give 5 + 40 + 2 = 47.
			SizeF sz = g.MeasureString(BarName, nameFont ,new Size(this.Width, this.Height));
			return (loc.X + (int)sz.Width + 2);
		}

		//ソートマーク描画
		private void MakeMark(bool activeFlag, BtnStatus status)
		{
			//ステータスを見て切り替えを行う
			switch (sortStatus)
			{
				// sortStatus picks which of the three mark image sets is used; the active flag and
				// status then pick the strip within it.
				case SortBtnStatus.DOWN:
					MakeDownMark(activeFlag, status);
					break;
				case SortBtnStatus.UP:
					MakeUpMark(activeFlag, status);
					break;
				case SortBtnStatus.NOMAL:
					MakeNomalMark(activeFlag, status);
					break;
			}
		}

		/// <summary>
		/// Picks from the Down set: A-suffixed strips when active, plain ones otherwise. For Normal
		/// status the focus strip replaces the normal one whenever focuF is set, active or not.
		/// </summary>
		private void MakeDownMark(bool activeFlag, BtnStatus status)
		{
			if (activeFlag)
			{
				switch (status)
				{
					case BtnStatus.Normal://Normal
						if (focuF)
						{
							SortMark = DownFocusA;
						}
						else
						{
							SortMark = DownNomalA;
						}
						break;
					case BtnStatus.Push://Push
						SortMark = DownPushA;
						break;
					case BtnStatus.Disable://Disable
						SortMark = DownDisableA;
						break;
					case BtnStatus.Hover: //Hover
						SortMark = DownHoverA;
						break;
					case BtnStatus.High://High
						SortMark = DownHighA;
						break;
				}			
			}
			else
			{
				switch (status)
				{
					case BtnStatus.Normal://Normal
						if (focuF)
						{
							SortMark = DownFocus;
						}
						else
						{
							SortMark = DownNomal;
						}
						break;
					case BtnStatus.Push://Push
						SortMark = DownPush;
						break;
					case BtnStatus.Disable://Disable
						SortMark = DownDisable;
						break;
					case BtnStatus.Hover: //Hover
						SortMark = DownHover;
						break;
					case BtnStatus.High://High
						SortMark = DownHigh;
						break;
				}			
			}
		}

		/// <summary>
		/// Same choice as MakeDownMark, made from the Up set.
		/// </summary>
		private void MakeUpMark(bool activeFlag, BtnStatus status)
		{
			if (activeFlag)
			{
				switch (status)
				{
					case BtnStatus.Normal://Normal
						if (focuF)
						{
							SortMark = UpFocusA;
						}
						else
						{
							SortMark = UpNomalA;
						}
						break;
					case BtnStatus.Push://Push
						SortMark = UpPushA;
						break;
					case BtnStatus.Disable://Disable
						SortMark = UpDisableA;
						break;
					case BtnStatus.Hover: //Hover
						SortMark = UpHoverA;
						break;
					case BtnStatus.High://High
						SortMark = UpHighA;
						break;
				}			
			}
			else
			{
				switch (status)
				{
					case BtnStatus.Normal://Normal
						if (focuF)
						{
							SortMark = UpFocus;
						}
						else
						{
							SortMark = UpNomal;
						}
						break;
					case BtnStatus.Push://Push
						SortMark = UpPush;
						break;
					case BtnStatus.Disable://Disable
						SortMark = UpDisable;
						break;
					case BtnStatus.Hover: //Hover
						SortMark = UpHover;
						break;
					case BtnStatus.High://High
						SortMark = UpHigh;
						break;
				}			
			}
		}

		/// <summary>
		/// Same choice again, made from the Nomal set that is shown for SortBtnStatus.NOMAL.
		/// </summary>
		private void MakeNomalMark(bool activeFlag, BtnStatus status)
		{
			if (activeFlag)
			{
				switch (status)
				{
					case BtnStatus.Normal://Normal
						if (focuF)
						{
							SortMark = NomalFocusA;
						}
						else
						{
							SortMark = NomalNomalA;
						}
						break;
					case BtnStatus.Push://Push
						SortMark = NomalPushA;
						break;
					case BtnStatus.Disable://Disable
						SortMark = NomalDisableA;
						break;
					case BtnStatus.Hover: //Hover
						SortMark = NomalHoverA;
						break;
					case BtnStatus.High://High
						SortMark = NomalHighA;
						break;
				}			
			}
			else
			{
				switch (status)
				{
					case BtnStatus.Normal://Normal
						if (focuF)
						{
							SortMark = NomalFocus;
						}
						else
						{
							SortMark = NomalNomal;
						}
						break;
					case BtnStatus.Push://Push
						SortMark = NomalPush;
						break;
					case BtnStatus.Disable://Disable
						SortMark = NomalDisable;
						break;
					case BtnStatus.Hover: //Hover
						SortMark = NomalHover;
						break;
					case BtnStatus.High://High
						SortMark = NomalHigh;
						break;
				}			
			}
		}

		/// <summary>
		/// OnResize
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}

		//開始前スタートタイム変更
		private void setChangeStartTime(object sender, EventArgs e)
		{
			// Runs as a MnButtonEndEvent handler. OnMnButtonHoldDown has shortened the interval to
			// IntervalTime, so this makes the next press wait the full StartTime again.
			timer.Interval = StartTime;
		}
		//ButtonStatus変化時イベント
		private void btnChangeStatus(object sender, EventArgs e)
		{
			// Update paints synchronously instead of waiting for the message queue, so the new
			// look shows even while a long handler is still running.
			Invalidate();
			Update();
		}

		//子コントロールからマウスが出た時
		private void changeStatusLeave(object sender, EventArgs e)
		{
			// A disabled button ignores leave. From Hover, the status goes back to High if that
			// was the status on entering, and to Normal otherwise.
			if(CheckStatus != BtnStatus.Disable)
			{
				if (CheckStatus == BtnStatus.Hover)
				{
					if(BeforeStatus == BtnStatus.High)
					{
						CheckStatus = BtnStatus.High;
					}
					else
					{
						CheckStatus = BtnStatus.Normal;
						// With the default cursor, outside the resize zone, leaving from Hover to
						// Normal also advances the sort state and raises SortStatusChange.
						if (Cursor == System.Windows.Forms.Cursors.Default)
						{							
							ChangeSortMarkStatus();
						}
					}										
				}
				else if(CheckStatus == BtnStatus.Push)
				{
					// Assigning the same value does nothing in the CheckStatus setter, so a
					// pressed button stays Push outside the control until release.
					CheckStatus = BtnStatus.Push;
				}
			}
		}

		/// <summary>
		/// マウスダウン設定
		/// </summary>
		/// <param name="me"></param>
		protected override void OnMouseDown(MouseEventArgs me)
		{
			// activeF is set on every press, including a press on a disabled button or on the
			// resize edge.
			base.OnMouseDown(me);
			activeF = true;
			// MouseDownF is false only while OnMouseMove shows the split cursor at the edge. In
			// that case the press can only start a resize drag, not a click.
			if (MouseDownF)
			{
				Focus();
				focuF = true;
				if(CheckStatus != BtnStatus.Disable)
				{
					if (me.Button == MouseButtons.Left)
					{
						//マウスが押されていたら開始からタイマー開始

						timer.Start();
						if (TabStop)
						{
							this.Focus();
							focuF = true;
						}
						// Saving the prior status lets release return to High. Any other saved
						// status, including Hover, comes back as Normal.
						BeforeStatus = CheckStatus;
						CheckStatus = BtnStatus.Push;//Push
						OnMnButtonStartEvent(new System.EventArgs());//オリジナルイベント

						// For the mouse, the sort state advances on the left press itself, not on
						// release, and only with the default cursor.
						if (Cursor == System.Windows.Forms.Cursors.Default)
						{
							ChangeSortMarkStatus();
						}
					}
					else if (me.Button == MouseButtons.Right)
					{
						// A right press shows Push but starts no timer, raises no start event and
						// leaves the sort state alone.
						if (TabStop)
						{
							this.Focus();
							focuF = true;
						}
						BeforeStatus = CheckStatus;
						CheckStatus = BtnStatus.Push;//Push
					}
				}
			}
			else
			{
				// StartPoint is in screen coordinates, which do not shift when a SizeChange
				// handler resizes or moves the control under the pointer.
				if (Cursor == System.Windows.Forms.Cursors.VSplit)
				{
					SizeChgF = true;
					StartPoint = Cursor.Position;
				}
			}
		}

		/// <summary>
		/// マウスアップ設定
		/// </summary>
		/// <param name="me"></param>
		protected override void OnMouseUp(MouseEventArgs me)
		{
			// For a disabled button only the resize cleanup below runs.
			base.OnMouseUp(me);
			if (CheckStatus != BtnStatus.Disable)
			{
				// A left release that ends a resize drag skips the click path, so no
				// MnButtonEndEvent is raised for it and the status stays as it was.
				if (me.Button == MouseButtons.Left && !SizeChgF)
				{
					//マウスが離されたとき（開始から）
					timer.Stop();
					if(BeforeStatus == BtnStatus.High)
					{
						CheckStatus = BtnStatus.High;
					}
					else
					{
						CheckStatus = BtnStatus.Normal;//Normal
					}
					// Raised after the status is restored, so handlers see Normal or High;
					// setChangeStartTime runs first as the earliest subscriber.
					OnMnButtonEndEvent(new System.EventArgs());//オリジナルイベント
				}
				else if (me.Button == MouseButtons.Right)
				{
					if(BeforeStatus == BtnStatus.High)
					{
						CheckStatus = BtnStatus.High;
					}
					else
					{
						CheckStatus = BtnStatus.Normal;//Normal
					}
				}
			}
			// Ends a drag whatever the button or status. MouseDownF is left as it was, so until
			// the next move event a press neither clicks nor starts a drag.
			if (SizeChgF)
			{
				this.SizeChgF = false;
				Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// マウスムーブ設定
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// The screen position is read here for the drag delta, while the edge tests below use
			// e.X in client coordinates.
			Point wkPoint = Cursor.Position;
			if (cursorChangeF)
			{
				if (cursorPoint == CursorChangePoint.LEFT)
				{
					// The left zone is X 0 to 9: X 9 gives VSplit and X 10 gives Default.
					if (e.X < 10)
					{
						Cursor = Cursors.VSplit;
						MouseDownF = false;
					}
					else
					{
						Cursor = Cursors.Default;
						MouseDownF = true;
					}
				}
				else if (cursorPoint ==  CursorChangePoint.RIGHT)
				{
					// The right zone depends on Width: with Width 100, X 91 and above gives VSplit
					// and X 90 and below gives Default.
					if (e.X > (Width - 10))
					{
						Cursor = Cursors.VSplit;
						MouseDownF = false;
					}
					else
					{
						Cursor = Cursors.Default;
						MouseDownF = true;
					}
				}
			}
			// A drag keeps raising SizeChange only while the cursor is still VSplit. If the
			// pointer leaves the edge zone, the cursor turns Default and moves are ignored, though
			// SizeChgF stays set until mouse up.
			if (SizeChgF)
			{
				if (Cursor == System.Windows.Forms.Cursors.VSplit)
				{
					// The delta is measured from the previous move, not from the press, and
					// StartPoint is then rebased. Screen X 300 at the press, then 306, then 304,
					// gives 6 and then -2.
					int DisplaceX = wkPoint.X - StartPoint.X;
					StartPoint = wkPoint;
					OnSizeChange(new SizeChangeEventArgs(DisplaceX));//オリジナルイベント
				}
			}

			// Calling base last means MouseMove subscribers already see the updated cursor.
			base.OnMouseMove (e);
		}


		/// <summary>
		/// キーボードダウン設定
		/// </summary>
		/// <param name="ke"></param>
		protected override void OnKeyDown(KeyEventArgs ke)
		{
			base.OnKeyDown(ke);

			// Return starts a press only from Normal or Hover. Once the status is Push,
			// auto-repeated key-down messages fall through, so the timer and the start event fire
			// once per press.
			if (CheckStatus != BtnStatus.Disable)
			{
				if (CheckStatus == BtnStatus.Normal || CheckStatus == BtnStatus.Hover)
				{
					if (ke.KeyCode == Keys.Return) 
					{
						//リターンだったらタイマー開始
						timer.Start();
						BeforeStatus = CheckStatus;
						CheckStatus = BtnStatus.Push;//Push
						OnMnButtonStartEvent(new System.EventArgs());//オリジナルイベント
						Focus();
					}
				}
			}
		}

		/// <summary>
		/// キーボードアップ設定
		/// </summary>
		/// <param name="ke"></param>
		protected override void OnKeyUp(KeyEventArgs ke)
		{
			base.OnKeyUp(ke);
			
			if (CheckStatus != BtnStatus.Disable)
			{
				// With the keyboard the sort state advances on release, before the status is
				// restored. This branch does not check the status, so a Return released while High
				// also toggles and raises MnButtonEndEvent, even though key-down did nothing.
				if (ke.KeyCode == Keys.Return) 
				{
					//リターンだったらタイマーストップ
					timer.Stop();

					ChangeSortMarkStatus();

					if(BeforeStatus == BtnStatus.High)
					{
						CheckStatus = BtnStatus.High;
					}
					else
					{
						CheckStatus = BtnStatus.Normal;//Normal
					}					
					OnMnButtonEndEvent(new System.EventArgs());//オリジナルイベント
				}
			}
		}

		//ソートマークをステータスによって変更
		private void ChangeSortMarkStatus()
		{
			// Three-state mode cycles NOMAL → UP → DOWN → NOMAL. Two-state mode swaps UP and DOWN
			// and leaves NOMAL as it is. No Invalidate is called here; the status change each
			// caller makes queues the repaint that shows the new mark.
			if(treeTimesToggleF)
			{
				switch (sortStatus)
				{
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
			}
			else
			{
				switch (sortStatus)
				{
					case SortBtnStatus.UP:
						sortStatus = SortBtnStatus.DOWN;
						break;
					case SortBtnStatus.DOWN: 
						sortStatus = SortBtnStatus.UP;
						break;
				}
			}
			// Raised after every toggle, even when two-state mode leaves NOMAL unchanged.
			OnSortStatusChange(new SortStatusChangeEventArgs(sortStatus));
		}

		//子からソートステータスが変更された場合
		private void OnSortStatusChange(SortStatusChangeEventArgs e) 
		{ 
			if (SortStatusChange != null) 
			{ 
				SortStatusChange(this, e); 
			} 
		}

		//子から大きさ変更の場合
		private void OnSizeChange(SizeChangeEventArgs e) 
		{ 
			if (SizeChange != null) 
			{ 
				SizeChange(this, e); 
			} 
		}

		//MnChangeStatusイベントを発生させるメソッド

		/// <summary>
		/// ステータスが変更された場合のオリジナルイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnChangeStatus(EventArgs e)
		{

			// Each raiser checks for subscribers first, because invoking an event with no handlers
			// would throw.
			if ( MnChangeStatusEvent != null)
			{
				MnChangeStatusEvent( this, e);

			}
		}

		/// <summary>
		/// タイマーによるボタン長押しのオリジナルイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnButtonHoldDown(object sender, EventArgs e)
		{
			// The first tick comes StartTime after the press. Switching Interval here makes every
			// later tick come IntervalTime apart, for example 3000, then 1000, 1000 and so on
			// until release.
			timer.Interval = IntervalTime;

			if ( MnButtonDownHoldEvent != null)
			{
				MnButtonDownHoldEvent( this, e);

			}
		}

		/// <summary>
		/// ボタン押し始めオリジナルイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnButtonStartEvent(EventArgs e)
		{

			if ( MnButtonStartEvent != null)
			{
				MnButtonStartEvent( this, e);

			}
		}

		/// <summary>
		/// ボタン押し終わりのオリジナルイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnButtonEndEvent(EventArgs e)
		{

			if ( MnButtonEndEvent != null)
			{
				MnButtonEndEvent( this, e);

			}
		}

		/// <summary>
		/// ホバー変更
		/// </summary>
		private void changeStatusHover(object sender, EventArgs e)
		{
			// Reads btnStatus directly, which is the same as CheckStatus. When the pointer
			// re-enters a button that is still pressed, it stays Push and BeforeStatus is not
			// overwritten, so release still restores the status from before the press.
			if(CheckStatus != BtnStatus.Disable && btnStatus != BtnStatus.Push)
			{
				BeforeStatus = CheckStatus;
				CheckStatus = BtnStatus.Hover;//Hover
			}

		}

		//フォーカスがコントロールに行った時の処理
		private void MnSingleBarBtn_GotFocus(object sender, EventArgs e)
		{
			focuF = true;
			this.Invalidate();
		}

		//フォーカスがコントロールから抜けた時の処理
		private void MnSingleBarBtn_LostFocus(object sender, EventArgs e)
		{
			focuF = false;
			this.Invalidate();
		}
		#region プロパティ

		//ロングボタンの開始時のタイマー時間設定
		public int StartTime
		{
			get 
			{
				return startTime;
			}
			set
			{
				// Zero becomes 10 ms and a negative value becomes its absolute value, so -500
				// stores 500. The timer's Interval is written at once as well.
				if(value > 0)
				{
					startTime =value;
					timer.Interval = value;
				}
				else if(value < 0)
				{
					startTime = -value;
					timer.Interval = -value;
				}
				else
				{
					startTime = 10;
					timer.Interval = 10;
				}
			}
		}

		//ロングボタンの間隔時のタイマー時間設定
		public int IntervalTime
		{
			get 
			{
				return intervalTime;
			}
			set
			{
				// Applies the same sign and zero rules as StartTime but only stores the value; it
				// reaches the timer at the next hold tick.
				if(value > 0)
				{
					intervalTime =value;
				}
				else if(value < 0)
				{
					intervalTime = -value;
				}
				else
				{
					intervalTime = 10;
				}
			}
		}
		//ステータス簡便化
		private BtnStatus CheckStatus
		{
			get
			{
				return btnStatus;
			}

			set
			{
				// Setting the same status does nothing: no event and no repaint. A real change
				// raises MnChangeStatusEvent, whose built-in handler repaints synchronously, and
				// then queues a further repaint.
				if (btnStatus != value)
				{
					btnStatus = value;
					OnMnChangeStatus(new EventArgs());//オリジナルイベント
					this.Invalidate();
				}
			}
		}

		/// <summary>ステータス</summary>
		public BtnStatus ButtonStatus
		{
			get
			{
				return CheckStatus;
			}
			set
			{
				// Setting BeforeStatus as well makes later leave and release events restore this
				// value when it is High; any other value falls back to Normal.
				BeforeStatus = value;
				CheckStatus = value;	
			}
		}

		/// <summary>画像(通常)</summary>
		public Image BarImg
		{
			set
			{
				barImg = value;

				//高さと幅を算出
				int wkH = barImg.Height / 6;
				int wkW = barImg.Width;

				BarImgH = wkH;
				BarImgW = wkW;

				BarNomal	= MnPaintLib.CreateClipImage(barImg, 0, 0, wkW, wkH);				
				BarPush		= MnPaintLib.CreateClipImage(barImg, 0, wkH, wkW, wkH);
				BarFocus	= MnPaintLib.CreateClipImage(barImg, 0, 2*wkH, wkW, wkH);
				BarDisable	= MnPaintLib.CreateClipImage(barImg, 0, 3*wkH, wkW, wkH);
				BarHover	= MnPaintLib.CreateClipImage(barImg, 0, 4*wkH, wkW, wkH);
				BarHigh		= MnPaintLib.CreateClipImage(barImg, 0, 5*wkH, wkW, wkH);
			}
			get
			{
				return barImg;
			}
		}

		/// <summary>画像(通常)(アクティブ)</summary>
		public Image BarImgA
		{
			set
			{
				barImgA = value;

				//高さと幅を算出
				int wkH = barImgA.Height / 6;
				int wkW = barImgA.Width;

				BarNomalA	= MnPaintLib.CreateClipImage(barImgA, 0, 0, wkW, wkH);				
				BarPushA	= MnPaintLib.CreateClipImage(barImgA, 0, wkH, wkW, wkH);
				BarFocusA	= MnPaintLib.CreateClipImage(barImgA, 0, 2*wkH, wkW, wkH);
				BarDisableA	= MnPaintLib.CreateClipImage(barImgA, 0, 3*wkH, wkW, wkH);
				BarHoverA	= MnPaintLib.CreateClipImage(barImgA, 0, 4*wkH, wkW, wkH);
				BarHighA	= MnPaintLib.CreateClipImage(barImgA, 0, 5*wkH, wkW, wkH);
			}
			get
			{
				return barImgA;
			}
		}

		/// <summary>画像(下降)</summary>
		public Image UpImg
		{
			set
			{
				upImg = value;

				//高さと幅を算出
				int wkH = upImg.Height / 6;
				int wkW = upImg.Width;

				UpImgH = wkH;
				UpImgW = wkW;

				UpNomal		= MnPaintLib.CreateClipImage(upImg, 0, 0, wkW, wkH);				
				UpPush		= MnPaintLib.CreateClipImage(upImg, 0, wkH, wkW, wkH);
				UpFocus		= MnPaintLib.CreateClipImage(upImg, 0, 2*wkH, wkW, wkH);
				UpDisable	= MnPaintLib.CreateClipImage(upImg, 0, 3*wkH, wkW, wkH);
				UpHover		= MnPaintLib.CreateClipImage(upImg, 0, 4*wkH, wkW, wkH);
				UpHigh		= MnPaintLib.CreateClipImage(upImg, 0, 5*wkH, wkW, wkH);
			}
			get
			{
				return upImg;
			}
		}

		/// <summary>画像(下降)(アクティブ)</summary>
		public Image UpImgA
		{
			set
			{
				upImgA = value;

				//高さと幅を算出
				int wkH = upImgA.Height / 6;
				int wkW = upImgA.Width;

				UpNomalA	= MnPaintLib.CreateClipImage(upImgA, 0, 0, wkW, wkH);				
				UpPushA		= MnPaintLib.CreateClipImage(upImgA, 0, wkH, wkW, wkH);
				UpFocusA	= MnPaintLib.CreateClipImage(upImgA, 0, 2*wkH, wkW, wkH);
				UpDisableA	= MnPaintLib.CreateClipImage(upImgA, 0, 3*wkH, wkW, wkH);
				UpHoverA	= MnPaintLib.CreateClipImage(upImgA, 0, 4*wkH, wkW, wkH);
				UpHighA		= MnPaintLib.CreateClipImage(upImgA, 0, 5*wkH, wkW, wkH);
			}
			get
			{
				return upImgA;
			}
		}

		/// <summary>画像(上昇)</summary>
		public Image DownImg
		{
			set
			{
				downImg = value;

				//高さと幅を算出
				int wkH = downImg.Height / 6;
				int wkW = downImg.Width;

				DownImgH = wkH;
				DownImgW = wkW;

				DownNomal		= MnPaintLib.CreateClipImage(downImg, 0, 0, wkW, wkH);				
				DownPush		= MnPaintLib.CreateClipImage(downImg, 0, wkH, wkW, wkH);
				DownFocus		= MnPaintLib.CreateClipImage(downImg, 0, 2*wkH, wkW, wkH);
				DownDisable		= MnPaintLib.CreateClipImage(downImg, 0, 3*wkH, wkW, wkH);
				DownHover		= MnPaintLib.CreateClipImage(downImg, 0, 4*wkH, wkW, wkH);
				DownHigh		= MnPaintLib.CreateClipImage(downImg, 0, 5*wkH, wkW, wkH);

			}
			get
			{
				return downImg;
			}
		}

		/// <summary>画像(上昇)(アクティブ)</summary>
		public Image DownImgA
		{
			set
			{
				downImgA = value;

				//高さと幅を算出
				int wkH = downImgA.Height / 6;
				int wkW = downImgA.Width;

				DownNomalA		= MnPaintLib.CreateClipImage(downImgA, 0, 0, wkW, wkH);				
				DownPushA		= MnPaintLib.CreateClipImage(downImgA, 0, wkH, wkW, wkH);
				DownFocusA		= MnPaintLib.CreateClipImage(downImgA, 0, 2*wkH, wkW, wkH);
				DownDisableA	= MnPaintLib.CreateClipImage(downImgA, 0, 3*wkH, wkW, wkH);
				DownHoverA		= MnPaintLib.CreateClipImage(downImgA, 0, 4*wkH, wkW, wkH);
				DownHighA		= MnPaintLib.CreateClipImage(downImgA, 0, 5*wkH, wkW, wkH);

			}
			get
			{
				return downImgA;
			}
		}

		/// <summary>画像(なし)</summary>
		public Image NomalImg
		{
			set
			{
				nomalImg = value;

				//高さと幅を算出
				int wkH = nomalImg.Height / 6;
				int wkW = nomalImg.Width;

				NomalImgH = wkH;
				NomalImgW = wkW;

				NomalNomal		= MnPaintLib.CreateClipImage(nomalImg, 0, 0, wkW, wkH);				
				NomalPush		= MnPaintLib.CreateClipImage(nomalImg, 0, wkH, wkW, wkH);
				NomalFocus		= MnPaintLib.CreateClipImage(nomalImg, 0, 2*wkH, wkW, wkH);
				NomalDisable	= MnPaintLib.CreateClipImage(nomalImg, 0, 3*wkH, wkW, wkH);
				NomalHover		= MnPaintLib.CreateClipImage(nomalImg, 0, 4*wkH, wkW, wkH);
				NomalHigh		= MnPaintLib.CreateClipImage(nomalImg, 0, 5*wkH, wkW, wkH);
			}
			get
			{
				return nomalImg;
			}
		}

		/// <summary>画像(なし)(アクティブ)</summary>
		public Image NomalImgA
		{
			set
			{
				nomalImgA = value;

				//高さと幅を算出
				int wkH = nomalImgA.Height / 6;
				int wkW = nomalImgA.Width;
				
				NomalNomalA		= MnPaintLib.CreateClipImage(nomalImgA, 0, 0, wkW, wkH);				
				NomalPushA		= MnPaintLib.CreateClipImage(nomalImgA, 0, wkH, wkW, wkH);
				NomalFocusA		= MnPaintLib.CreateClipImage(nomalImgA, 0, 2*wkH, wkW, wkH);
				NomalDisableA	= MnPaintLib.CreateClipImage(nomalImgA, 0, 3*wkH, wkW, wkH);
				NomalHoverA		= MnPaintLib.CreateClipImage(nomalImgA, 0, 4*wkH, wkW, wkH);
				NomalHighA		= MnPaintLib.CreateClipImage(nomalImgA, 0, 5*wkH, wkW, wkH);
			}
			get
			{
				return nomalImgA;
			}
		}

		/// <summary>ソートボタン表示フラグ</summary>
		public bool SortBtnVisibleF
		{
			// Changing mark visibility, caption colour, font, offset or caption visibility does
			// not invalidate; the change shows at the next paint.
			set
			{
				sortBtnVisibleF = value;
			}
			get
			{
				return sortBtnVisibleF;
			}
			
		}

		/// <summary>バーネーム表示</summary>
		public String BarName
		{
			set
			{
				barname = value;
				this.Invalidate();
			}
			get
			{
				return barname;
			}
		}

		/// <summary>バーネームの色</summary>
		public Color NameCol
		{
			set
			{
				nameCol = value;
			}
			get
			{
				return nameCol;
			}
		}

		/// <summary>アクティブのフラグ</summary>
		public bool ActiveF
		{
			set
			{
				// Deactivating also clears focuF. A later activation shows the plain Normal strip
				// until a press or a GotFocus sets focuF again.
				activeF = value;
				if (!activeF)
				{
					focuF = false;
				}
				Invalidate();
			}
			get
			{
				return activeF;
			}
		}

		public Font NameFont
		{
			set
			{
				nameFont = value;
			}
			get
			{
				return nameFont;
			}
		}

		public bool TreeTimesToggleF
		{
			set
			{
				// Chooses between three-state and two-state cycling in ChangeSortMarkStatus.
				treeTimesToggleF = value;
			}
			get
			{
				return treeTimesToggleF;
			}
		}

		/// <summary>Name開始位置(X)</summary>
		public int NamePx
		{
			set
			{
				// Left offset of the caption, to which Push adds 1. The sort mark position follows
				// from it.
				namePx = value;
			}
			get
			{
				return namePx;
			}

		}

		/// <summary>カーソルが変化するポイント</summary>
		public CursorChangePoint CursorPoint
		{
			set
			{
				cursorPoint = value;
			}
			get
			{
				return cursorPoint;
			}
		}

		/// <summary>カーソルが変化するポイント</summary>
		public bool CursorChangeF
		{
			set
			{
				// When off, OnMouseMove leaves the cursor and MouseDownF exactly as they are.
				cursorChangeF = value;
			}
			get
			{
				return cursorChangeF;
			}
		}

		/// <summary>ソートステータス</summary>
		public SortBtnStatus SortStatus
		{
			set
			{
				// Setting the sort state from code repaints but raises no SortStatusChange; only
				// toggles from input raise it.
				sortStatus = value;
				this.Invalidate();
			}
			get
			{
				return sortStatus;
			}

		}

		/// <summary>バーネーム表示フラグ</summary>
		public bool BarnameVisibleF
		{
			set
			{
				barnameVisibleF = value;
			}
			get
			{
				return barnameVisibleF;
			}
			
		}
		#endregion
	}

}
