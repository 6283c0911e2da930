/*
 * Implements an image-based button control that chooses one of several images from its current
 * state (Normal, Push, High, Disable, Hover) and can draw a caption on top. Mouse, Return-key,
 * hover, leave and visibility handlers move the state through the private CheckStatus property,
 * which raises MnChangeStatusEvent and repaints whenever the value actually changes. BeforeStatus
 * records the state before a press or hover, so release and leave can restore High or Normal. A
 * single timer drives repeat-while-held: a press starts it with StartTime as the first delay. Its
 * ticks raise MnButtonDownHoldEvent, whose built-in handler switches the interval to IntervalTime,
 * and the End event switches it back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	/// <summary>
	/// MnButtonクラスの説明です。
	/// </summary>
	public class MnButton : System.Windows.Forms.Control
	{
		/// <summary>
		/// MnButtonのイベント宣言
		/// </summary>
		public event EventHandler MnButtonDownHoldEvent;
		/// <summary>
		/// Raised by the CheckStatus setter after each real state change. The constructor
		/// subscribes btnChangeStatus first, so the control repaints before any outside handler
		/// runs.
		/// </summary>
		public event EventHandler MnChangeStatusEvent;
		/// <summary>
		/// Raised when a left press or a Return press puts the button into Push, after BeforeStatus
		/// and the state have been set.
		/// </summary>
		public event EventHandler MnButtonStartEvent;
		public event EventHandler MnButtonRightClickEvent;
		/// <summary>
		/// Raised on left release or Return release after the state has been restored. The
		/// constructor's own handler resets the timer interval to StartTime here.
		/// </summary>
		public event EventHandler MnButtonEndEvent;
		/// <summary>
		/// Raised from OnClick for left clicks and from OnKeyUp for Return, so a keyboard release
		/// counts as a click.
		/// </summary>
		public event EventHandler MnButtonClickEvent;

		/// <summary>
		/// Carries the KeyEventArgs of an accepted Return press to OrgOnKeyEvent subscribers.
		/// </summary>
		public class OrgKeyEventArgs : EventArgs
		{
			public KeyEventArgs ke;
		}
		/// <summary>
		/// ボタンの状態を表す列挙型
		/// </summary>
		public enum BtnStatus :int
		{
			Normal = 0,
			Push = 1,
			/// <summary>
			/// High is a resting state like Normal: hover keeps it, and release, leave and show
			/// restore it when BeforeStatus holds it.
			/// </summary>
			High = 2,
			Disable = 3,
			Hover = 4
		}

		/// <summary>
		/// MnButtonの時間を現したタイマー
		/// </summary>
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// 現在のボタンの状態
		/// </summary>
		private BtnStatus btnStatus;
		/// <summary>
		/// ボタンの状態が変化するまでの時間
		/// 単位はミリ秒
		/// </summary>
		private int startTime;
		
		/// <summary>
		/// ボタンの状態が変化しているときの時間
		/// 単位はミリ秒
		/// </summary>
		private int intervalTime;

		/// <summary>
		/// ノーマル時のボタンの画像
		/// </summary>
		private Image normalImage;
		/// <summary>
		/// プッシュ時のボタンの画像
		/// </summary>
		private Image pushImage;
		/// <summary>
		/// ノーマルからハイになる時のボタンの画像
		/// </summary>
		private Image highImage;
		/// <summary>
		/// 使用できない時のボタンの画像
		/// </summary>
		private Image disableImage;
		/// <summary>
		/// ホバー時の画像
		/// </summary>
		private Image hoverImage;
		/// <summary>
		/// フォーカス時の画像
		/// </summary>
		private Image focusImage;
		/// <summary>
		/// マウスがボタンから離れた時点での状態
		/// </summary>
		private BtnStatus BeforeStatus;
		/// <summary>
		/// 透明部分の色
		/// </summary>
		private Color transparentCol = Color.Empty;
		/// <summary>
		/// Color.Empty means the image is drawn unchanged. Any other colour is keyed out of a copy
		/// of the image in OnPaint.
		/// </summary>
		public Color TransparentCol
		{
			get
			{
				return this.transparentCol;
			}
			set
			{
				this.transparentCol = value;
			}
		}

		/// <summary>
		/// The StartTime assignment writes timer.Interval, so the timer has to be created before
		/// it.
		/// </summary>
		public MnButton()
		{
			
			// ダブルバッファリング処理を行う
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			this.Name = "MnButton";
			// The control stays 1x1 until the first paint with an image resizes it to that image.
			this.Size = new System.Drawing.Size(1, 1);
			
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// No transparent BackColor: under Mono a transparent button repaints its parent into itself
			// and is never drawn; the button images are opaque anyway.
			this.NormalImage = null;
			this.PushImage = null;
			this.HoverImage  = null;
			this.HighImage = null;
			this.DisableImage  = null;
			this.HoverImage = null;

			//初期化
			timer = new System.Windows.Forms.Timer();
			timer.Enabled = true;

			// This gives 3000 ms before the first hold tick, then a tick every 1000 ms while the
			// button is still held.
			this.StartTime		= 3000;		//ミリ秒
			this.IntervalTime	= 1000;		//ミリ秒

			timer.Tick  += new EventHandler(OnMnButtonHoldDown); 
			// The timer stays stopped until a left press or a Return press starts it.
			timer.Stop();

			//イベントハンドラーの登録
			this.MouseHover += new EventHandler(changeStatusHover);
			this.MnChangeStatusEvent += new EventHandler(btnChangeStatus);

			// These two handlers are subscribed before any outside handler, so the interval switch
			// happens first on each hold tick and on each release.
			this.MnButtonDownHoldEvent += new EventHandler(setChangeIntervalTime);
			this.MnButtonEndEvent += new EventHandler(setChangeStartTime);
			this.MouseLeave      += new EventHandler(changeStatusLeave);
			this.LostFocus       += new EventHandler(lostFocus);

			this.VisibleChanged  += new EventHandler(visibleChange);
			this.Enter			 += new EventHandler(MnButton_Enter);

			// ボタンに書かれている文字列
			buttonName = " ";

			// ボタンに書かれている文字列のフォント
			nameFont = new Font("Arial", 14f, FontStyle.Regular, GraphicsUnit.Pixel);

			// 文字の色と位置
			fontNormalColor   = Color.FromArgb(77, 77, 77);
			fontDisableColor  = Color.FromArgb(98,109,128);
			fontPushColor     = Color.FromArgb(77, 77, 77);
			// (-1, -1) means no position has been set, and OnPaint then computes a default
			// position for that state.
			fontNormalPoint   = new Point(-1, -1);
			fontPushPoint     = new Point(-1, -1);
			fontDisablePoint  = new Point(-1, -1);
			fontHighPoint     = new Point(-1, -1);
			fontHoverPoint    = new Point(-1, -1);

		}

		/// <summary>
		/// Chooses the image for the current state, resizes the control to that image and draws it,
		/// then draws the caption in that state's colour and position.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe){
            Image img;
			switch(this.btnStatus){
				case BtnStatus.Normal:
					// Only the Normal state has a focused variant. FocusImage falls back to
					// NormalImage when it is unset.
					if(this.Focused){
                        img = this.FocusImage;
					}else{
						img = this.normalImage;
					}
					break;
				case BtnStatus.Push:
					img = this.pushImage;
					break;
				case BtnStatus.High:
					img = this.highImage;
					break;
				case BtnStatus.Disable:
					img = this.disableImage;
					break;
				case BtnStatus.Hover:
					img = this.hoverImage;
					break;
				default:
					// Reached only with a value outside the enum; such a value is logged and drawn
					// with the normal image.
					System.Diagnostics.Trace.WriteLine("MnButtonの状態がおかしい!!");
					img = this.normalImage;
					break;

			}

			//アルファブレンド処理は行わない。imgが透過GIFである定義になる。
			if(img != null){
				// Setting the size inside the paint keeps the control exactly the size of the
				// image. With no image nothing is drawn and the size is left as it was.
				this.Width  = img.Width;
				this.Height = img.Height;

				if(this.TransparentCol == Color.Empty){
					pe.Graphics.DrawImageUnscaled(img,this.ClientRectangle); //イメージの伸縮等をしない
				}else{
					// The colour key is applied to a new copy made on every paint, so the stored
					// image is not altered.
					Bitmap temp = new Bitmap(img);
					temp.MakeTransparent(TransparentCol);
					pe.Graphics.DrawImage(temp,this.ClientRectangle);
				}

			}

			// ボタンに文字列を指定していたら
			if(this.buttonName != " "){

				// 座標指定のポインタがデフォルトだったら
				Point fontPoint = new Point(0, 0);

				// Text is drawn only when ButtonName is not exactly a single space, which is the
				// constructor's default. Each case uses its own point if one is set. Otherwise X =
				// (int)nameFont.SizeInPoints and Y centres the font height: a 40-pixel-high button
				// with a font height of 16 gives Y = (40 - 16) / 2 = 12.
				switch(btnStatus){
					
					// ノーマルの場合
					case BtnStatus.Normal:

						// 文字の座標指定が無かったら
						if(fontNormalPoint.X == -1 && fontNormalPoint.Y == -1){
                            fontPoint.X = (int)nameFont.SizeInPoints;
							fontPoint.Y = (this.Height - nameFont.Height)/2;
						}else{
							fontPoint = fontNormalPoint;
						}
						// this.Font returns nameFont, so the caption uses the font set through the
						// Font property.
						pe.Graphics.DrawString(buttonName,
							this.Font,
							new SolidBrush(fontNormalColor),
							fontPoint);
						break;

					// プッシュ状態の場合
					case BtnStatus.Push:

						// 文字の座標指定が無かったら
						if(fontPushPoint.X == -1 && fontPushPoint.Y == -1){
                            fontPoint.X = (int)nameFont.SizeInPoints;
							fontPoint.Y = (this.Height - nameFont.Height)/2;
						}else{
							fontPoint = fontPushPoint;
						}
						pe.Graphics.DrawString(buttonName,
							this.Font,
							new SolidBrush(fontPushColor),
							fontPoint);
						break;

					//　使用できない状態の場合
					case BtnStatus.Disable:

						// 文字の座標指定が無かったら
						if(fontDisablePoint.X == -1 && fontDisablePoint.Y == -1){
                            fontPoint.X = (int)nameFont.SizeInPoints;
							fontPoint.Y = (this.Height - nameFont.Height)/2;
						}else{
							fontPoint = fontDisablePoint;
						}
						pe.Graphics.DrawString(buttonName,
							this.Font,
							new SolidBrush(fontDisableColor),
							fontPoint);
						break;

					// ハイ状態の場合
					case BtnStatus.High:

						// 文字の座標指定が無かったら
						if(fontHighPoint.X == -1 && fontHighPoint.Y == -1){
                            fontPoint.X = (int)nameFont.SizeInPoints;
							fontPoint.Y = (this.Height - nameFont.Height)/2;
						}else{
							fontPoint = fontHighPoint;
						}
						// High and Hover have no colour of their own and use the Normal colour.
						pe.Graphics.DrawString(buttonName,
							this.Font,
							new SolidBrush(fontNormalColor),
							fontPoint);
						break;

					// ホバー状態の場合
					case BtnStatus.Hover:

						// 文字の座標指定が無かったら
						if(fontHoverPoint.X == -1 && fontHoverPoint.Y == -1){
                            fontPoint.X = (int)nameFont.SizeInPoints;
							fontPoint.Y = (this.Height - nameFont.Height)/2;
						}else{
							fontPoint = fontHoverPoint;
						}
						pe.Graphics.DrawString(buttonName,
							this.Font,
							new SolidBrush(fontNormalColor),
							fontPoint);
						break;
				}
			}
			base.OnPaint (pe);
		}

		/// <summary>
		/// Raised only for a Return press accepted in Normal or Hover, after the state has switched
		/// to Push.
		/// </summary>
		public delegate void OnKeyEventHandler(object sender, OrgKeyEventArgs e);
		public event OnKeyEventHandler OrgOnKeyEvent;
		protected override void OnKeyDown(KeyEventArgs ke){
			base.OnKeyDown (ke);

			// Return starts a press only from Normal or Hover. A repeated KeyDown while the button
			// is already in Push, or a press from High, does nothing.
			if(this.CheckStatus == BtnStatus.Disable){
				return;
			}else 
				if((this.CheckStatus  == BtnStatus.Normal)
				|| (this.CheckStatus  == BtnStatus.Hover)){
				if(ke.KeyCode == Keys.Return){
					timer.Start();
					// BeforeStatus has to be saved before the state becomes Push, so that OnKeyUp
					// can restore it.
					this.BeforeStatus = this.CheckStatus;
					this.CheckStatus = BtnStatus.Push;
					OnMnButtonStartEvent(new EventArgs());
					this.Focus();
					if(OrgOnKeyEvent != null){
						OrgKeyEventArgs oke = new OrgKeyEventArgs();
						oke.ke = ke;
						OrgOnKeyEvent(this, oke);
					}
				}
			}
		}

		/// <summary>
		/// Releasing Return stops the hold timer, raises the click, restores High or Normal from
		/// BeforeStatus and then raises End.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs ke){
			base.OnKeyUp (ke);

			if(this.CheckStatus == BtnStatus.Disable){
				return;
			}else{
				if(ke.KeyCode == Keys.Return){
					timer.Stop();
					// The click is raised while the state is still Push, before the restore.
					OnMnButtonClickEvent(new EventArgs());
					// 戻し先のボタンの状態がハイだったら
					if(this.BeforeStatus == BtnStatus.High){
						this.CheckStatus    = BtnStatus.High;
					}else{
						this.CheckStatus    = BtnStatus.Normal;
					}
					OnMnButtonEndEvent(new EventArgs());
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs me){
			base.OnMouseDown (me);

			if(this.CheckStatus == BtnStatus.Disable){
				return;
			}else{
				// 左クリックだったら
				if(me.Button == MouseButtons.Left){
					// This follows the same sequence as a Return press: timer, saved state, Push,
					// then the Start event. Focus is taken only when the control is a tab stop.
					timer.Start();
					this.BeforeStatus = this.CheckStatus;
					this.CheckStatus = BtnStatus.Push;
					OnMnButtonStartEvent(new EventArgs());
					if(this.TabStop){
						this.Focus();
					}
					return;
				}else if (me.Button == MouseButtons.Right){
					// A right press only records the state so that the right release below can
					// restore it; the state itself does not change.
					this.BeforeStatus = this.CheckStatus;
					return;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs me){
			base.OnMouseUp (me);

			if(this.CheckStatus == BtnStatus.Disable){
				return;
			}else{
				if(me.Button == MouseButtons.Left){
					timer.Stop();
					// 戻し先のボタンの状態がハイだったら
					if(this.BeforeStatus == BtnStatus.High){
						this.CheckStatus    = BtnStatus.High;
					}else{
						this.CheckStatus    = BtnStatus.Normal;
					}
					OnMnButtonEndEvent(new EventArgs());
					return;
				}else if (me.Button == MouseButtons.Right){
					if(this.BeforeStatus == BtnStatus.High){
						this.CheckStatus    = BtnStatus.High;
					}else{
						this.CheckStatus    = BtnStatus.Normal;
					}
					return;
				}
			}

		}
		/// <summary>
		/// Picks the click or right-click event by mouse button. This runs in addition to the press
		/// and release handling above.
		/// </summary>
		protected override void OnClick(EventArgs e){
			base.OnClick (e);
			if(this.CheckStatus == BtnStatus.Disable){
				return;
			}else{
				if(((MouseEventArgs)e).Button == MouseButtons.Left){
					OnMnButtonClickEvent(new EventArgs());
					return;
				}else if (((MouseEventArgs)e).Button == MouseButtons.Right){
					OnMnButtonRightClickEvent(new EventArgs());
					return;
				}
			}
		}

		/// <summary>
		/// 指定した時間を超えた場合呼ばれる
		/// </summary>
		protected void OnMnButtonHoldDown(object sender, System.EventArgs e){

			// Runs on each timer tick while the timer is started. The first tick comes after
			// StartTime, and later ones after IntervalTime, because the first subscriber changes
			// the interval.
			if(MnButtonDownHoldEvent != null){
				this.MnButtonDownHoldEvent(this, e);
			}
		}
		/// <summary>
		/// MnButtonの状態が変わったらよばれる
		/// </summary>
		protected void OnMnChangeStatus(System.EventArgs e){

			if(MnChangeStatusEvent != null){
				MnChangeStatusEvent(this,e);
			}
		}
		/// <summary>
		/// This and the following raisers skip the call when no handler is subscribed.
		/// </summary>
		protected void OnMnButtonStartEvent(System.EventArgs e){
			if(MnButtonStartEvent != null){
				this.MnButtonStartEvent(this, e);
			}
		}
		protected void OnMnButtonEndEvent(System.EventArgs e){
			if(MnButtonEndEvent != null){
				this.MnButtonEndEvent(this, e);
			}
		}
		protected void OnMnButtonClickEvent(System.EventArgs e){
			if(MnButtonClickEvent != null){
				this.MnButtonClickEvent(this, e);
			}
		}
		protected void OnMnButtonRightClickEvent(System.EventArgs e){
			if(MnButtonRightClickEvent != null){
				this.MnButtonRightClickEvent(this, e);
			}
		}
		/// <summary>
		/// OnMnChangeStatusにて呼び出される処理
		/// </summary>
		private void btnChangeStatus(object sender, System.EventArgs e){
			//この関数は再描写処理を行う
			this.Invalidate();
			// Update paints at once instead of waiting for the message queue, so the new image
			// appears before later handlers of the same change run.
			this.Update();
		}

		private void changeStatusHover(object sender, System.EventArgs e){
			if(this.CheckStatus == BtnStatus.Disable){
				return;
			}

			// A hover during a press leaves Push alone.
			if(this.btnStatus == BtnStatus.Push){
				return;
			}
			// The state before hovering is saved so MouseLeave can restore High or Normal. High
			// stays High, because the setter ignores an unchanged value, and any other state
			// reaching here becomes Hover.
			this.BeforeStatus = this.CheckStatus;

			// ハイだったら
			if(this.CheckStatus == BtnStatus.High){
				this.CheckStatus    = BtnStatus.High;
				return;
			}else{ //ノーマルだったら
				this.CheckStatus    = BtnStatus.Hover;
				return;
			}
		}

		private void changeStatusLeave(object sender, System.EventArgs e){

			if(this.CheckStatus == BtnStatus.Disable){
				return;
			}

			// Leaving while pressed keeps Push, and the mouse release later restores the saved
			// state.
			if(this.CheckStatus == BtnStatus.Hover){
				// 戻し先のボタンの状態がハイだったら
				if(this.BeforeStatus == BtnStatus.High){
					this.CheckStatus    = BtnStatus.High;
					return;
				}else{
					this.CheckStatus    = BtnStatus.Normal;
					return;
				}
			}else if(this.CheckStatus == BtnStatus.Push){
				this.CheckStatus    = BtnStatus.Push;
			}
		}

		private void lostFocus(object sender, System.EventArgs e){
			// Stopping the timer ends the hold ticks when focus moves away mid-press. The repaint
			// replaces the focus image.
			timer.Stop();
			this.Invalidate();
		}

		private void visibleChange(object sender, System.EventArgs e){
			bool Visibility = this.Visible;
			
			// 戻し先のボタンの状態がハイだったら
			if(Visibility == true){
				if(this.BeforeStatus == BtnStatus.High){
					this.CheckStatus    = BtnStatus.High;
					return;
				}else if(this.BeforeStatus == BtnStatus.Disable){
					this.CheckStatus    = BtnStatus.Disable;
					return;
				}else{
					this.CheckStatus    = BtnStatus.Normal;
					return;
				}
			}else if(Visibility == false){
				// A hidden button is kept Disable so hover, key and mouse handlers do nothing. On
				// show High and Disable come back. Any other saved state comes back as Normal.
				this.BeforeStatus = this.CheckStatus;
				this.CheckStatus    = BtnStatus.Disable;
			}
		}

		/// <summary>
		/// Runs on each hold tick; from the first tick on, the repeat rate is IntervalTime.
		/// </summary>
		private void setChangeIntervalTime(object sender, System.EventArgs e){
			timer.Interval = this.IntervalTime;
		}
		/// <summary>
		/// Runs on release, so the next press waits StartTime again before its first hold tick.
		/// </summary>
		private void setChangeStartTime(object sender, System.EventArgs e){
			timer.Interval = this.StartTime;
		}


	#region パブリック関数

		/// <summary>
		/// MnButtonが持つ画像へのアクセッサ
		/// </summary>
		public Image NormalImage{
			set{
				this.normalImage      = value;
			}
			get{
				return this.normalImage;
			}
		}

		public Image PushImage{
			set{
				this.pushImage        = value;
			}
			get{
				return this.pushImage;
			}
		}

		public Image HighImage{
			set{
				this.highImage        = value;
			}
			get{
				return this.highImage;
			}
		}

		public Image DisableImage{
			set{
				this.disableImage     = value;
			}
			get{
				return this.disableImage;
			}
		}
		public Image HoverImage{
			set{
				this.hoverImage		  = value;
			}
			get{
				return this.hoverImage;
			}
		}
		public Image FocusImage{
			set{
				this.focusImage  = value;
			}
			get{
                // Without a focus image, the focused Normal state draws the normal image.
                if (this.focusImage == null) { return NormalImage; }
				return this.focusImage;
			}
		}
		/// <summary>
		/// btnStatusにアクセスする専用のプロパティ，変更があったらOnMnChangeStatusイベントを発生させる．
		/// </summary>
		private BtnStatus CheckStatus{
			set{
				// Only a real change raises MnChangeStatusEvent and repaints; setting the same
				// state again does nothing.
				if(this.btnStatus != value){
					this.btnStatus = value;
					OnMnChangeStatus(new System.EventArgs());
					Invalidate();
				}
			}
			get{
				return this.btnStatus;
			}
		}

		/// <summary>
		/// MnButtonが持つ名前で、ボタン上に表示される
		/// </summary>
		private string buttonName;
		private Font nameFont;
		private Color fontNormalColor;
		private Color fontPushColor;
		private Color fontDisableColor;

		private Point fontNormalPoint;
		private Point fontPushPoint;
		private Point fontDisablePoint;
		private Point fontHighPoint;
		private Point fontHoverPoint;

		public string ButtonName{
			set{
				buttonName = value;
			}
			get{
				return buttonName;
			}
		}

		public Color FontNormalColor{
			set{
				fontNormalColor = value;
			}
			get{
				return fontNormalColor;
			}
		}
		public Color FontPushColor{
			set{
				fontPushColor = value;
			}
			get{
				return fontPushColor;
			}
		}
		public Color FontDisableColor{
			set{
				fontDisableColor = value;
			}
			get{
				return fontDisableColor;
			}
		}

		public Point FontNormalPoint{
			set{
				fontNormalPoint = value;
			}
			get{
				return fontNormalPoint;
			}
		}
		public Point FontDisablePoint{
			set{
				fontDisablePoint = value;
			}
			get{
				return fontDisablePoint;
			}
		}
		public Point FontPushPoint{
			set{
				fontPushPoint = value;
			}
			get{
				return fontPushPoint;
			}
		}
		public Point FontHoverPoint{
			set{
				fontHoverPoint = value;
			}
			get{
				return fontHoverPoint;
			}
		}
		public Point FontHighPoint{
			set{
				fontHighPoint = value;
			}
			get{
				return fontHighPoint;
			}
		}


		/// <summary>
		/// Fontにアクセスするメソッド
		/// </summary>
		public override System.Drawing.Font Font{
			set{
				if(nameFont != null){
					nameFont = value;
				}
			}
			get{
				if(nameFont != null){
					return nameFont;
				}else{
					return null;
				}
			}
		}
		/// <summary>
		/// 現在のボタンの状態にアクセスする時に使用
		/// </summary>
		public BtnStatus ButtonStatus{
			set{
				// Setting both fields makes this value the one restored after later presses and
				// leaves. For example, setting High keeps the button High after a click.
				this.BeforeStatus = value;
				this.CheckStatus  = value;
			}
			get{
				return this.CheckStatus;
			}
		}
		/// <summary>
		/// intervalTimeにアクセサするメソッド
		/// </summary>
		public int IntervalTime{
			set{
				// Zero becomes 10 ms and a negative value is used by its magnitude, so -500 gives
				// 500. Unlike StartTime, this does not touch the timer until the next hold tick.
				if(value > 0){
					intervalTime	= value;
				}else if(value < 0){
					intervalTime    = -value;
				}else{
					intervalTime    = 10;
				}
			}
			get{
				return this.intervalTime;
			}
		}

		public int StartTime{
			set{
				if(value > 0){
				startTime		= value;
				// Uses the same rules as IntervalTime (0 gives 10, -3000 gives 3000), but also
				// writes timer.Interval at once.
				this.timer.Interval	= value;
				}else if(value < 0){
					startTime       = -value;
					this.timer.Interval = -value;
				}else{
					startTime       = 10;
					this.timer.Interval = 10;
				}
			}
			get{
				return this.startTime;
			}
		}

		private void MnButton_Enter(object sender, System.EventArgs e){
			// Repaints on entry so that a focused Normal button shows FocusImage.
			this.Invalidate();
		}
		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData){
			// The base result is discarded and false is always returned, so this control never
			// reports a dialog key as handled.
			base.ProcessDialogKey (keyData);
			return false;//false:英文テキストを入力します、true:テキスト入力しません。 
		}
		#endregion
	}
}
