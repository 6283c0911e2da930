/*
 * Draws a push button from per-state images and an optional text label, and turns left-mouse and
 * Return-key presses into start, click, end and repeating hold events. The state lives in
 * btnStatus and changes only through the private CheckStatus property, which raises
 * MnChangeStatusEvent and invalidates; btnChangeStatus, subscribed to that event, repaints at
 * once. BeforeStatus remembers the state to return to after a press, a hover or hiding. One
 * WinForms timer drives the hold events: a press starts it, the first tick comes after StartTime,
 * each tick sets IntervalTime for later ticks, and the end event restores StartTime.
 */
namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	using System;
	using System.Drawing;
	using System.Diagnostics;
	using System.Windows.Forms;
	/// <summary>
	/// カスタムボタン
	/// 状態はNormal,Push,High,Disable,Hoverの五つ
	/// </summary>
	public class MnButton : Control
	{
		#region 定数列挙

		/// <summary>
		/// ボタンの状態
		/// </summary>
		public enum BtnStatus
		{
			#region メンバ
			/// <summary>
			/// 通常時
			/// </summary>
			Normal,

			/// <summary>
			/// 押されている状態
			/// </summary>
			Push,

			/// <summary>
			/// ハイライトしている状態
			/// </summary>
			High,

			/// <summary>
			/// ボタンが押されない状態
			/// </summary>
			Disable,

			/// <summary>
			/// マウスが乗っている時
			/// </summary>
			Hover
			#endregion
		}

		#endregion

		#region メンバ変数

		/// <summary>
		/// 長押し用のタイマー
		/// </summary>
		Timer timer;

		/// <summary>
		/// ボタンの状態
		/// </summary>
		BtnStatus btnStatus;

		/// <summary>
		/// スタート時間
		/// </summary>
		int startTime;

		/// <summary>
		/// Milliseconds between hold events after the first one. The IntervalTime setter keeps it
		/// positive, and the hold handler copies it into the timer.
		/// </summary>
		int intervalTime;

		/// <summary>
		/// 表示するボタンの絵達
		/// </summary>
		Image normalImage, pushImage, highImage, disableImage, hoverImage, focusImage;

		/// <summary>
		/// 前状態
		/// </summary>
		BtnStatus BeforeStatus;

		/// <summary>
		/// ボタンにのせる名前
		/// </summary>
		string buttonName;

		/// <summary>
		/// 名前のフォント
		/// </summary>
		public Font nameFont;

		/// <summary>
		/// 名前の色
		/// </summary>
		Color fontNormalColor;
		Color fontPushColor;
		Color fontDisableColor;

		/// <summary>
		/// ボタンごとの名前位置
		/// </summary>
		Point fontNormalPoint;
		Point fontPushPoint;
		Point fontDisablePoint;
		Point fontHighPoint;
		Point fontHoverPoint;

		/// <summary>
		/// 透過色
		/// </summary>
		Color transparentCol = Color.Empty;

		#endregion

		#region イベント系

		/// <summary>
		/// ボタンが押されたままの状態になったときに呼ばれるイベント
		/// </summary>
		public event EventHandler MnButtonDownHoldEvent;
		/// <summary>
		/// ボタンの状態が変わったときに呼ばれるイベント
		/// </summary>
		public event EventHandler MnChangeStatusEvent;
		/// <summary>
		/// ボタンを押したときに呼ばれるイベント
		/// </summary>
		public event EventHandler MnButtonStartEvent;

		/// <summary>
		/// ボタンを右クリックしたときに呼ばれるイベント
		/// </summary>
		public event EventHandler MnButtonRightClickEvent;
		/// <summary>
		/// ボタンを離したときに呼ばれるイベント
		/// </summary>
		public event EventHandler MnButtonEndEvent;
		/// <summary>
		/// ボタンを押し離したときに呼ばれるイベント
		/// </summary>
		public event EventHandler MnButtonClickEvent;
		/// <summary>
		///  WM_PAINTが発生しないにも関わらず、ボタンの背景を描き直す必要がある場合に呼び出されるイベント。
		/// </summary>
		public event BackDrawEventHandler BackDraw;
		/// <summary>
		/// Has the same shape as a paint handler: subscribers get this button and the current
		/// PaintEventArgs and draw on the Graphics that the button image is then painted over.
		/// </summary>
		public delegate void BackDrawEventHandler(object sender , PaintEventArgs e);

		#endregion
		
		#region コンストラクタ

		public MnButton() : base()
		{
			// 描画スタイルを設定
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// With UserPaint and AllPaintingInWmPaint, all drawing happens in OnPaint. Double
			// buffering keeps the Invalidate and Update pair run on each state change from
			// flickering.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			
			// 枠の作成
			this.Name = "MnButton";
			// A placeholder size; OnPaint sizes the control to the image it draws.
			this.Size = new Size(1,1);
			this.BackColor = Color.White;

			// ボタンの各状態の絵を設定
			this.NormalImage = null;
			this.PushImage = null;
			this.HoverImage = null;
			this.HighImage = null;
			this.DisableImage = null;
			this.HoverImage = null;
			
			// 長押し用のタイマーを作成
			this.timer = new Timer();
			this.timer.Enabled = true;			
			// StartTime must be set after the timer exists, because its setter writes
			// timer.Interval. With these defaults, the first hold event fires 3000 ms after a
			// press and later ones every 1000 ms.
			this.StartTime = 3000;
			this.IntervalTime = 1000;
			timer.Tick += new EventHandler(OnMnButtonHoldDown);
			// Stopped right after setup, so the timer stays idle until a press calls Start.
			this.timer.Stop();

			//　イベント
			this.MouseHover += new EventHandler(this.changeStatusHover);
			this.MnChangeStatusEvent += new EventHandler(this.btnChangeStatus);
			// These two handlers switch the timer between its intervals: the first hold tick
			// shortens it, and each release restores the initial delay.
			this.MnButtonDownHoldEvent += new EventHandler(this.setChangeIntervalTime);
			this.MnButtonEndEvent += new EventHandler(this.setChangeStartTime);
			this.MouseLeave += new EventHandler(this.changeStatusLeave);
			this.LostFocus += new EventHandler(this.lostFocus);
			this.VisibleChanged += new EventHandler(visibleChange);

			// フォーカス
			this.Enter += new EventHandler(MnButton_Enter);
			this.GotFocus += new EventHandler(MnButton_GotFocus);
			
			// 初期設定
			this.buttonName = " ";
			// buttonName starts as a single space, which OnPaint treats as no label. The label
			// font is a 14-pixel Arial held in nameFont and returned by the Font override.
			FontFamily fm = new FontFamily("Arial");
			this.nameFont = new Font(fm , 14 , 
				FontStyle.Regular , GraphicsUnit.Pixel);

			this.fontNormalColor = Color.FromArgb(77 , 77 , 77);
			this.fontDisableColor = Color.FromArgb(98 , 109 , 128);
			this.fontPushColor = Color.FromArgb(77 , 77 , 77);

			// (-1,-1) means no custom position, and OnPaint then centres the label for that state.
			this.fontNormalPoint =  new Point(-1,-1);
			this.fontPushPoint = new Point(-1,-1);
			this.FontDisablePoint =  new Point(-1,-1);
			this.FontHoverPoint = new Point(-1,-1);
			this.FontHighPoint = new Point(-1,-1);
		}
	
		#endregion
	
		#region 描画

		/// <summary>
		/// オンペイント
		/// </summary>
		/// <param name="pe">ペイントイベント</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// BackDraw runs first, so anything its subscribers draw ends up underneath the button
			// image and label.
			OnBackDraw(pe);
			Image paintImage;

			// 各状態の絵を決めていく
			switch(this.btnStatus)
			{
				case BtnStatus.Normal:
					// In Normal state a focused button shows FocusImage, which falls back to
					// NormalImage when none is set.
					if(Focused)
					{
						paintImage = this.FocusImage;
					}
					else
					{
						paintImage = this.normalImage;
					}
					break;
				case BtnStatus.Push:
					paintImage = this.pushImage;
					break;
				case BtnStatus.High:
					paintImage = this.highImage;
					break;
				case BtnStatus.Disable:
					paintImage = this.disableImage;
					break;
				case BtnStatus.Hover:
					paintImage = this.hoverImage;
					break;					
				// Reached only if btnStatus holds a value outside the enum; the message is traced
				// and the normal image is used.
				default:
					Trace.WriteLine("MnButtonの状態がおかしい!!");
					paintImage = this.normalImage;
					break;
			}

			//枠サイズを決定する
			if(paintImage != null)
			{
				// The button takes the size of whichever image is painted, so state images of
				// different sizes make it resize when its state changes. With no image, the size
				// is left as it was.
				this.Width = paintImage.Width;
				this.Height = paintImage.Height;
			}
			
			// 決定した絵を描画
			if(paintImage != null)
			{
				// Color.Empty means no transparency, and the image is drawn at its own size from
				// the client area's top-left corner.
				if(TransparentCol == Color.Empty)
				{
					pe.Graphics.DrawImageUnscaled(paintImage, this.ClientRectangle);
				}
				else
				{
					// Otherwise a copy is made on every paint so MakeTransparent leaves the stored
					// image untouched, and the copy is stretched to the client rectangle.
					Bitmap bit = new Bitmap(paintImage);
					bit.MakeTransparent(TransparentCol);
					pe.Graphics.DrawImage(bit, this.ClientRectangle);
				}
			}
			
			// 名前を置きたいときは座標をカスタマイズし描画する
			if(this.buttonName != " ")
			{
				// 文字列の始点を決定する
				Point temp = new Point(0 , 0);
				// The text is measured with this.Font, which is nameFont, within the control's
				// size, and the same font draws it below.
				SizeF stringSize = pe.Graphics.MeasureString(this.buttonName, this.Font, new SizeF(this.Width , this.Height));
				switch(this.btnStatus)
				{
					case BtnStatus.Normal:
						if((this.fontNormalPoint.X == -1) && (this.fontNormalPoint.Y == -1))
						{
							// The cast applies to the difference before halving: a width of 80 and
							// a text width of 49.6 give (int)30.4 = 30, then 15.
							temp.X = (int)(this.Width - stringSize.Width) / 2;
							temp.Y = (int)(this.Height - stringSize.Height) / 2;
						}
						else
						{
							temp = this.fontNormalPoint;
						}
						pe.Graphics.DrawString(this.buttonName , this.Font , new SolidBrush(this.FontNormalColor) , temp);
						break;
					case BtnStatus.Push:
						if((this.fontPushPoint.X == -1) && (this.fontPushPoint.Y == -1))
						{
							// The pressed label sits one pixel right and down from centre, for
							// example at 16 instead of 15, so the text shifts with the press.
							temp.X = (int)(this.Width - stringSize.Width) / 2 + 1;
							temp.Y = (int)(this.Height - stringSize.Height) / 2 + 1;
						}
						else
						{
							temp = this.fontPushPoint;
						}
						pe.Graphics.DrawString(this.buttonName , this.Font , new SolidBrush(this.FontPushColor) , temp);
						break;
					case BtnStatus.Disable:
						if((this.fontDisablePoint.X == -1) && (this.fontDisablePoint.Y == -1))
						{
							temp.X = (int)(this.Width - stringSize.Width) / 2;
							temp.Y = (int)(this.Height - stringSize.Height) / 2;
						}
						else
						{
							temp = this.fontDisablePoint;
						}
						pe.Graphics.DrawString(this.buttonName , this.Font , new SolidBrush(this.FontDisableColor) , temp);
						break;
					case BtnStatus.High:
						if((this.fontHighPoint.X == -1) && (this.fontHighPoint.Y == -1))
						{
							temp.X = (int)(this.Width - stringSize.Width) / 2;
							temp.Y = (int)(this.Height - stringSize.Height) / 2;
						}
						else
						{
							temp = this.fontHighPoint;
						}
						// High and Hover labels reuse the normal text colour; only Push and
						// Disable have their own colours.
						pe.Graphics.DrawString(this.buttonName , this.Font , new SolidBrush(this.FontNormalColor) , temp);
						break;
					case BtnStatus.Hover:
						if((this.fontHoverPoint.X == -1) && (this.fontHoverPoint.Y == -1))
						{
							temp.X = (int)(this.Width - stringSize.Width) / 2;
							temp.Y = (int)(this.Height - stringSize.Height) / 2;
						}
						else
						{
							temp = this.fontHoverPoint;
						}
						pe.Graphics.DrawString(this.buttonName , this.Font , new SolidBrush(this.FontNormalColor) , temp);
						break;
				}
			}
			// Called last, so handlers of the Paint event draw on top of the image and label.
			base.OnPaint (pe);
		}
	
		#endregion
	
		#region フォーカス,キーコントロール
		/// <summary>
		/// エンター押下時の動作
		/// </summary>
		/// <param name="ke">イベント引数</param>
		protected override void OnKeyDown(KeyEventArgs ke)
		{
			base.OnKeyDown (ke);

			// A Disable button ignores keys entirely, and only Normal or Hover can be pressed.
			// Auto-repeated KeyDowns while already in Push therefore neither restart the timer nor
			// raise a second start event.
			if(CheckStatus != BtnStatus.Disable)
			{
				// ノーマルかホバー状態なら
				if((CheckStatus == BtnStatus.Normal) || (CheckStatus == BtnStatus.Hover))
				{
					if(ke.KeyCode == Keys.Return)
					{
						// 長押し用タイマースタート
						this.timer.Start();
						// 前状態を記憶
						BeforeStatus = CheckStatus;
						// 押された状態にする
						CheckStatus = BtnStatus.Push;

						// スタートイベント
						OnMnButtonStartEvent(new EventArgs());

						Focus();
					}
				}
			}
		}

		/// <summary>
		/// キーが離れたときの挙動
		/// </summary>
		/// <param name="ke">イベント引数</param>
		protected override void OnKeyUp(KeyEventArgs ke)
		{
			base.OnKeyUp (ke);

			if(CheckStatus != BtnStatus.Disable)
			{
				// This branch does not check that the button went into Push, so any Return release
				// while not Disable raises the click and end events. The click is raised before
				// the state leaves Push.
				if(ke.KeyCode == Keys.Return)
				{
					// 長押し用タイマーストップ
					this.timer.Stop();

					// クリックイベントを呼ぶ
					OnMnButtonClickEvent(new EventArgs());

					// 戻る状態がハイライトならハイライトに,そうでなければノーマルに
					if(BeforeStatus == BtnStatus.High)
					{
						CheckStatus = BtnStatus.High;
					}
					else
					{
						CheckStatus = BtnStatus.Normal;
					}

					// 離す時のイベントを呼ぶ
					OnMnButtonEndEvent(new EventArgs());
				}
			}
		}

		#endregion
		
		#region マウスイベント

		#region ボタン

		/// <summary>
		/// マウスのボタンが押されたときの動作
		/// </summary>
		/// <param name="me">イベント引数</param>
		protected override void OnMouseDown(MouseEventArgs me)
		{
			base.OnMouseDown (me);

			if(CheckStatus != BtnStatus.Disable)
			{
				// Only the left mouse button presses the button; other buttons change no state
				// here.
				if(me.Button == MouseButtons.Left)
				{
				// 長押し用タイマースタート
				this.timer.Start();

				// 前状態を記憶
				BeforeStatus = CheckStatus;
				// 押された状態にする
				CheckStatus = BtnStatus.Push;

				// スタートイベント
				OnMnButtonStartEvent(new EventArgs());
				// TabStopがtrueならフォーカスを移す
				if(TabStop == true)
				{
					// Focus is taken only when the button is a tab stop, so a button that is not a
					// tab stop can be clicked without taking focus.
					Focus();
				}
				}
			}
				
		}

		/// <summary>
		/// マウスのボタンが離されたときの動作
		/// </summary>
		/// <param name="me">イベント引数</param>
		protected override void OnMouseUp(MouseEventArgs me)
		{
			base.OnMouseUp (me);

			if(CheckStatus != BtnStatus.Disable)
			{
				if(me.Button == MouseButtons.Left)
				{
				// 長押し用タイマーストップ
				this.timer.Stop();

				// 戻る状態がハイライトならハイライトに,そうでなければノーマルに
				if(BeforeStatus == BtnStatus.High)
				{
					// BeforeStatus was recorded at press time, so a button that was High before
					// the press returns to High. A press made from Hover returns to Normal, even
					// though the pointer is still over the button.
					CheckStatus = BtnStatus.High;
				}
				else
				{
					CheckStatus = BtnStatus.Normal;
				}

				// 離す時のイベントを呼ぶ
				OnMnButtonEndEvent(new EventArgs());
				}
			}
		}

		/// <summary>
		/// マウスのクリック動作
		/// </summary>
		/// <param name="e">イベント引数</param>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);

			if(CheckStatus != BtnStatus.Disable)
			{
				// A mouse click raises MnButtonClickEvent only while the state is still Push, so
				// this relies on Click arriving before OnMouseUp resets the state. A Click in any
				// other state is ignored.
				if(CheckStatus == BtnStatus.Push)
				{
					// クリックイベントを呼ぶ
					OnMnButtonClickEvent(new EventArgs());
				}
			}
		}

		#endregion

		#endregion
	
		#region イベント起動
		/// <summary>
		///ボタンを押したままにしたときのイベント
		/// </summary>
		protected void OnMnButtonHoldDown(object sender , EventArgs e)
		{
			// Timer tick handler: each tick raises one hold event. Among the subscribers is
			// setChangeIntervalTime, which switches the timer to IntervalTime.
			if(this.MnButtonDownHoldEvent != null)
			{
				this.MnButtonDownHoldEvent(this , e);
			}
		}
		/// <summary>
		/// 状態を変更した時にイベントを呼ぶ
		/// </summary>
		protected void OnMnChangeStatus(EventArgs e)
		{
			if(this.MnChangeStatusEvent != null)
			{
				this.MnChangeStatusEvent(this , e);
			}
		}
		/// <summary>
		/// スタートイベント
		/// </summary>
		/// <param name="e">イベント引数</param>
		protected void OnMnButtonStartEvent(EventArgs e)
		{
			if(this.MnButtonStartEvent != null)
			{
				this.MnButtonStartEvent(this , e);
			}
		}
		/// <summary>
		/// 離す時にイベントを呼ぶ
		/// </summary>
		protected void OnMnButtonEndEvent(EventArgs e)
		{
			if(this.MnButtonEndEvent != null)
			{
				this.MnButtonEndEvent(this , e);
			}
		}
		/// <summary>
		/// クリック時にイベントを呼ぶ
		/// </summary>
		protected void OnMnButtonClickEvent(EventArgs e)
		{
			if(this.MnButtonClickEvent != null)
			{
				this.MnButtonClickEvent(this , e);
			}
		}
		/// <summary>
		/// 右クリック時にイベントを呼ぶ
		/// </summary>
		protected void OnMnButtonRightClickEvent(EventArgs e)
		{
			if(this.MnButtonRightClickEvent != null)
			{
				this.MnButtonRightClickEvent(this , e);
			}
		}

		#endregion

		#region イベントコンストラクタ

		/// <summary>
		/// ボタンのステータスが変わった時のイベント
		/// </summary>
		/// <param name="sender">クリックの元</param>
		/// <param name="e">イベント引数</param>
		private void btnChangeStatus(object sender , System.EventArgs e)
		{
			// Invalidate marks the control dirty and Update paints it at once, so the new state
			// shows before control returns to the message loop.
			Invalidate();
			Update();
		}
		
		/// <summary>
		/// マウスが乗ってきたときの動作
		/// </summary>
		/// <param name="sender">クリック元のコントロール</param>
		/// <param name="e">イベント引数</param>
		private void changeStatusHover(object sender , System.EventArgs e)
		{
			if(CheckStatus != BtnStatus.Disable)
			{
				// A pressed button keeps Push while the mouse rests on it. In every other case the
				// current state is saved in BeforeStatus first so leaving can restore it. High
				// stays High, because the setter ignores an unchanged value, and Normal or Hover
				// becomes Hover.
				if(btnStatus != BtnStatus.Push)
				{
					BeforeStatus = CheckStatus;
					if(CheckStatus == BtnStatus.High)
					{
						CheckStatus = BtnStatus.High;
					}
					else
					{
						CheckStatus = BtnStatus.Hover;
					}
				}
			}
		}

		/// <summary>
		/// マウスがはずれたときの動作
		/// </summary>
		/// <param name="sender">クリック元のコントロール</param>
		/// <param name="e">イベント引数</param>
		private void changeStatusLeave(object sender , System.EventArgs e)
		{
			if(CheckStatus != BtnStatus.Disable)
			{
				// Only Hover is undone on leave, returning to High or Normal according to
				// BeforeStatus. Push is left unchanged, and a High button that was never in Hover
				// keeps its state.
				if(CheckStatus == BtnStatus.Hover)
				{
					if(BeforeStatus == BtnStatus.High)
					{						
						CheckStatus = BtnStatus.High;
					}
					else
					{
						CheckStatus = BtnStatus.Normal;
					}
				}
				else if(CheckStatus == BtnStatus.Push)
				{
					CheckStatus = BtnStatus.Push;
				}
			}
		}

		/// <summary>
		/// フォーカスが外れたときの動作
		/// </summary>
		/// <param name="sender">クリック元のコントロール</param>
		/// <param name="e">イベント引数</param>
		private void lostFocus(object sender , System.EventArgs e)
		{
			// 長押し用タイマーを止める
			this.timer.Stop();
			// Only the hold timer is stopped and the state is kept. The repaint lets OnPaint stop
			// drawing the focus image.
			this.Invalidate();
		}

		/// <summary>
		/// ビジブルが変わったとき
		/// </summary>
		/// <param name="sender">クリック元のコントロール</param>
		/// <param name="e">イベント引数</param>
		private void visibleChange(object sender , System.EventArgs e)
		{
			// Showing the button restores High or Disable only when that was the state before
			// hiding. Every other state comes back as Normal.
			if(Visible == true)
			{
				if(BeforeStatus == BtnStatus.High)
				{
					CheckStatus = BtnStatus.High;
				}
				else if(BeforeStatus == BtnStatus.Disable)
				{
					CheckStatus = BtnStatus.Disable;
				}
				else
				{
					CheckStatus = BtnStatus.Normal;
				}
			}
			else if(Visible == false)
			{
				// Hiding saves the current state and forces Disable, which blocks mouse, key and
				// hover handling until the button is shown again.
				BeforeStatus = CheckStatus;
				CheckStatus = BtnStatus.Disable;
			}
		}

		/// <summary>
		/// 繰り返しレートを設定する
		/// </summary>
		/// <param name="sender">クリック元のコントロール</param>
		/// <param name="e">イベント引数</param>
		private void setChangeIntervalTime(object sender , System.EventArgs e)
		{
			// Raised on every hold tick, so after the first StartTime wait the timer ticks at
			// IntervalTime. For example, a 5.5 s hold with the defaults gives ticks at 3, 4 and 5
			// seconds.
			this.timer.Interval = this.IntervalTime;
		}

		/// <summary>
		/// リピートを始めるまでの時間を設定する
		/// </summary>
		/// <param name="sender">クリック元のコントロール</param>
		/// <param name="e">イベント引数</param>
		private void setChangeStartTime(object sender , System.EventArgs e)
		{
			// Runs on each release, so the next press again waits StartTime before its first hold
			// event.
			this.timer.Interval = this.StartTime;
		}

		/// <summary>
		/// フォーカスが進入した時の動作
		/// </summary>
		/// <param name="sender">イベント送信時のオブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void MnButton_Enter(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// フォーカスが進入時の動作
		/// </summary>
		/// <param name="sender">イベント送信時のオブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void MnButton_GotFocus(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// トランジションキー（［Tab］キー、［Esc］キー、矢印キー、［Enter］キー）が押された場合に呼ばれる
		/// </summary>
		/// <param name="keyData">System.Windows.Forms.Keys 値の 1 つ。 処理するキーを返します。</param>
		/// <returns>キーを処理した場合は true。そうでない場合は false。</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// The base result is discarded and false returned, so this method never reports a key
			// as handled, and Return can still reach OnKeyDown and OnKeyUp.
			base.ProcessDialogKey (keyData);
			return false;
		}

		#endregion
		
		#region オンバックドロー
		/// <summary>
		///  WM_PAINTが発生しないにも関わらず、ボタンの背景を描き直す必要がある場合に呼び出される。
		/// </summary>
		protected void OnBackDraw(PaintEventArgs e)
		{
			// Raised from OnPaint with its PaintEventArgs; when there are no subscribers nothing
			// is drawn here.
			if(BackDraw != null)
			{
				BackDraw(this , e);
			}
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// ノーマルイメージ
		/// </summary>
		public Image NormalImage
		{
			get
			{
				return this.normalImage;
			}
			set
			{
				this.normalImage = value;
			}
		}

		/// <summary>
		/// 透過色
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
		/// プッシュイメージ
		/// </summary>
		public Image PushImage
		{
			get
			{
				return this.pushImage;
			}
			set
			{
				this.pushImage = value;
			}
		}

		/// <summary>
		/// ハイライトイメージ
		/// </summary>
		public Image HighImage
		{
			get
			{
				// Falls back to FocusImage and through it to NormalImage, so this getter returns
				// null only when both of those are unset too.
				if(this.highImage == null)
				{
					return this.FocusImage;
				}
				else
				{
					return this.highImage;
				}
			}
			set
			{
				this.highImage = value;
			}
		}

		/// <summary>
		/// 無効イメージ
		/// </summary>
		public Image DisableImage
		{
			get
			{
				return this.disableImage;
			}
			set
			{
				this.disableImage = value;
			}
		}

		/// <summary>
		/// ホバーイメージ
		/// </summary>
		public Image HoverImage
		{
			get
			{
				return this.hoverImage;
			}
			set
			{
				this.hoverImage = value;
			}
		}

		/// <summary>
		/// フォーカスイメージ
		/// </summary>
		public Image FocusImage
		{
			get
			{
				if(this.focusImage == null)
				{
					return this.NormalImage;
				}
				else
				{
					return this.focusImage;
				}
			}
			set
			{
				this.focusImage = value;
			}
		}

		
		/// <summary>
		/// ボタンステータスをチェックする
		/// </summary>
		BtnStatus CheckStatus
		{
			get
			{
				return this.btnStatus;
			}
			set
			{
				// Assigning the current state again does nothing, with no event and no repaint. A
				// change raises MnChangeStatusEvent, whose built-in handler repaints at once, and
				// then invalidates again.
				if(this.btnStatus != value)
				{
					btnStatus = value;
					OnMnChangeStatus(new EventArgs());
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// ボタンに描かれる文字
		/// </summary>
		public string ButtonName
		{
			get
			{
				return this.buttonName;
			}
			set
			{
				buttonName = value;
			}
		}

		/// <summary>
		/// 文字の色(ノーマル時)
		/// </summary>
		public Color FontNormalColor
		{
			get
			{
				return this.fontNormalColor;
			}
			set
			{
				this.fontNormalColor = value;
			}
		}

		/// <summary>
		/// 文字の色(プッシュ時)
		/// </summary>
		public Color FontPushColor
		{
			get
			{
				return this.fontPushColor;
			}
			set
			{
				this.fontPushColor = value;
			}
		}

		/// <summary>
		/// 文字の色(無効時)
		/// </summary>
		public Color FontDisableColor
		{
			get
			{
				return this.fontDisableColor;
			}
			set
			{
				this.fontDisableColor = value;
			}
		}

		/// <summary>
		/// ノーマル時の文字始点
		/// </summary>
		public Point FontNormalPoint
		{
			get
			{
				return this.fontNormalPoint;
			}
			set
			{
				this.fontNormalPoint = value;
			}
		}

		/// <summary>
		/// 無効時の文字始点
		/// </summary>
		public Point FontDisablePoint
		{
			get
			{
				return this.fontDisablePoint;
			}
			set
			{
				this.fontDisablePoint = value;
			}
		}

		/// <summary>
		/// プッシュ時の文字始点
		/// </summary>
		public Point FontPushPoint
		{
			get
			{
				return this.fontPushPoint;
			}
			set
			{
				this.fontPushPoint = value;
			}
		}

		/// <summary>
		/// ホバー時の文字始点
		/// </summary>
		public Point FontHoverPoint
		{
			get
			{
				return this.fontHoverPoint;
			}
			set
			{
				this.fontHoverPoint = value;
			}
		}
		/// <summary>
		/// ハイライト時の文字始点
		/// </summary>
		public Point FontHighPoint
		{
			get
			{
				return this.fontHighPoint;
			}
			set
			{
				this.fontHighPoint = value;
			}
		}
	
		/// <summary>
		/// ボタンの文字のフォントを返す
		/// </summary>
		public override Font Font
		{
			get
			{
				if(this.nameFont != null)
				{
					return this.nameFont;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Assignments take effect only while nameFont is not null, so once it has been set
				// to null it stays null.
				if(this.nameFont != null)
				{
					this.nameFont = value;
				}
			}
		}

		/// <summary>
		/// ボタンのステータス
		/// </summary>
		public BtnStatus ButtonStatus
		{
			get
			{
				return this.CheckStatus;
			}
			set
			{
				// Setting BeforeStatus too makes this state the one that release, leave and
				// showing return to. Setting Disable makes the button ignore input until another
				// state is set.
				this.BeforeStatus = value;
				this.CheckStatus = value;
			}
		}

		/// <summary>
		/// ボタンを押し続けた時の連続実行時間
		/// </summary>
		public int IntervalTime
		{
			set
			{
				// Positive values are kept, negative ones are negated, and zero becomes 10; for
				// example, -500 stores 500.
				if(value > 0)
				{
					intervalTime = value;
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
			get
			{
				return intervalTime;
			}
		}

		/// <summary>
		/// ボタンを押してから連続実行が始まるまでの時間
		/// </summary>
		public int StartTime
		{
			set
			{
				if(value > 0)
				{
					this.startTime = value;
					// Unlike IntervalTime, this writes timer.Interval at once, so a change made
					// during a press alters the wait still pending. Values are normalised the same
					// way, with zero becoming 10 ms.
					this.timer.Interval = value;
				}
				else if(value < 0)
				{
					this.startTime = -value;
					this.timer.Interval = -value;
				}
				else
				{
					this.startTime = 10;
					this.timer.Interval = 10;
				}
			}
			get
			{
				return this.startTime;
			}
		}
		#endregion
	}
}
