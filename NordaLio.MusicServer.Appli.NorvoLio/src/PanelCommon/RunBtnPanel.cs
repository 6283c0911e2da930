/*
 * Builds a playback control bar whose buttons come from the "RunBtn" section of Launcher.xml and
 * whose position slider is built in code from the "button_ctrl_png" picture. Play, Stop, Next and
 * Prev are reported through BtnClick when clicked. Pause is reported when its press ends. Rew and
 * FF are reported once with Down when pressed and once with Up when released. ChangeStatus takes
 * the player state from the caller and sets the button looks, the slider highlight and the slider
 * position. Slider moves are passed on through SlideUpdate. The background strip is built and
 * painted the same way as in ModeSelPanel. OnResize lays the slider and FF out again relative to
 * Rew.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon{
	/// <summary>
	/// RunBtnPanel の概要の説明です。
	/// </summary>
	public class RunBtnPanel : Panel{
		private MnPartsManager PartsMan;
		/// <summary>
		/// The buttons are public fields, so code outside the panel can read or change their state
		/// directly.
		/// </summary>
		public MnButton StopBtn;
		public MnButton PlayBtn;
		public MnButton PauseBtn;
		public MnButton PrevBtn;
		public MnButton NextBtn;
		public MnButton RewBtn;
		public MnButton FFBtn;
		
		private MnSliderBar SlidBar;
		private ToolTip ScreenTool;
		
		private MnImageLine BackBar;
		private static Image BackImage;
		private static int BackImageH;
		private static int BackImageW;
		/// <summary>
		/// Set when Paused is reported, so that the next Playing status returns the Pause button to
		/// normal exactly once.
		/// </summary>
		private bool PauseF;

		#region バックグラウンド取得
		/// <summary>
		/// Runs once for the type, so every RunBtnPanel shares one clipped background image and its
		/// cached size.
		/// </summary>
		static RunBtnPanel(){
            Image img0 = MnResource.GetPicture("backgorund_png");
			BackImage = MnPaintLib.CreateClipImage(img0, 96, 192, 16, 36);
			BackImageH = BackImage.Height;
			BackImageW = BackImage.Width;
		}

        /// <summary>
        /// An instance field initializer runs before the constructor body, so img3 is already
        /// loaded when the slider images are clipped from it; each panel loads its own copy.
        /// </summary>
        Image img3 = MnResource.GetPicture("button_ctrl_png");
		#endregion

		public RunBtnPanel(){
			// スタイルの設定
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			
			// バックグラウンドの作成
			BackGroundMake();

			// パーツマネージャ
			try{					// 例外でもXMLが開放されるよう設定
				Stream sm = MnResource.GetXml("Launcher.xml");
				PartsMan = new MnPartsManager(this,sm,"RunBtn");
				sm.Close();
			}catch{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// This handler only acts on Play, Stop, Next and Prev; Pause, Rew and FF are reported
			// through the start and end events attached below.
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);

			PauseBtn = (MnButton)PartsMan.GetPartsObj("Pause");
			// Pause is reported when the press ends rather than on click, and it is sent with the
			// default Up status.
			PauseBtn.MnButtonEndEvent += new EventHandler(PauseBtn_MnButtonEndEvent);

			// The slider is built in code rather than from the XML: a 140x28 background and a 4x28
			// knob, with alternate images clipped from the row starting at y 28. MaxValue 100
			// makes its value a percentage.
			SlidBar = new MnSliderBar();
			SlidBar.BackImage = MnPaintLib.CreateClipImage(img3, 207, 0, 140, 28);
			SlidBar.SliderBar = MnPaintLib.CreateClipImage(img3, 347, 0, 4, 28);
			SlidBar.BackImageH = MnPaintLib.CreateClipImage(img3, 207, 28, 140, 28);
			SlidBar.SliderBarH = MnPaintLib.CreateClipImage(img3, 347, 28, 4, 28);
			SlidBar.BackSize = 124;
			// This starting location only holds until the next OnResize moves the slider next to
			// Rew.
			SlidBar.Location = new Point(177, 3);
			SlidBar.Size = new Size(140, 28);
			SlidBar.SliderValue = 0;
			SlidBar.MaxValue = 100;
			SlidBar.SlideUpdate += new MnSliderBar.SliderVerEventHandler(SlidBar_SlideUpdate);
			this.Controls.Add(SlidBar);

			RewBtn = (MnButton)PartsMan.GetPartsObj("Rew");
			// Rew and FF report press and release as separate events, so the receiver can act for
			// as long as the button is held.
			RewBtn.MnButtonStartEvent += new EventHandler(Btn_MnButtonStartEvent);
			RewBtn.MnButtonEndEvent += new EventHandler(Btn_MnButtonEndEvent);

			FFBtn = (MnButton)PartsMan.GetPartsObj("FF");
			FFBtn.MnButtonStartEvent += new EventHandler(Btn_MnButtonStartEvent);
			FFBtn.MnButtonEndEvent += new EventHandler(Btn_MnButtonEndEvent);

			StopBtn = (MnButton)PartsMan.GetPartsObj("Stop");
			StopBtn.TabStop = false;

			PlayBtn = (MnButton)PartsMan.GetPartsObj("Play");
			PlayBtn.TabStop = false;

			// Pause is looked up again here only to clear its TabStop; it is the same part fetched
			// for the end event above.
			PauseBtn = (MnButton)PartsMan.GetPartsObj("Pause");
			PauseBtn.TabStop = false;

			PrevBtn = (MnButton)PartsMan.GetPartsObj("Prev");
			PrevBtn.TabStop = false;

			NextBtn = (MnButton)PartsMan.GetPartsObj("Next");
			NextBtn.TabStop = false;

			RewBtn.TabStop = false;
			FFBtn.TabStop = false;
			// All controls are kept out of the keyboard tab order, including the slider.
			SlidBar.TabStop = false;

			// ツールチップの設定
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(StopBtn, MnResource.GetString("Tool_Stop"));
			ScreenTool.SetToolTip(PlayBtn, MnResource.GetString("Tool_Play"));
			ScreenTool.SetToolTip(PauseBtn, MnResource.GetString("Tool_Pause"));
			ScreenTool.SetToolTip(PrevBtn, MnResource.GetString("Tool_Prev"));
			ScreenTool.SetToolTip(NextBtn, MnResource.GetString("Tool_Next"));
			ScreenTool.SetToolTip(RewBtn, MnResource.GetString("Tool_Rew"));
			ScreenTool.SetToolTip(FFBtn, MnResource.GetString("Tool_FF"));
			ScreenTool.SetToolTip(SlidBar, MnResource.GetString("Tool_SlideBar"));
		}

		#region オーバーライド
		/// <summary>
		/// OnPaintのオーバーライド
		/// </summary>
		/// <param name="e">描画イベント</param>
		protected override void OnPaint(PaintEventArgs e) {
			// The background strip is drawn before base painting so that the children appear over
			// it.
			BackBar.LinePaint(e);
			base.OnPaint(e);
		}

		/// <summary>
		/// OnResizeのオーバーライド
		/// </summary>
		/// <param name="e">リサイズイベント</param>
		protected override void OnResize(EventArgs e) {
			// バックグラウンド->再生バーの作成
			BackGroundMake();
			// The slider starts 4 px left of Rew's right edge, and FF starts 4 px left of the
			// slider's right edge. For example, Rew.Right 177 gives the slider x 173; the slider
			// is 140 wide, so its right edge is 313 and FF goes to x 309.
			SlidBar.Location = new Point(RewBtn.Right - 4, 4);

			FFBtn.Location = new Point(SlidBar.Right - 4, 4);

			base.OnResize(e);
		}
		#endregion

		/// <summary>
		/// バックバーの作成
		/// </summary>
		private void BackGroundMake() {
			Rectangle recSrc = new Rectangle(0, 0, this.Width, BackImageH);
			BackBar = new MnImageLine(BackImage, new Size(4, BackImageH), recSrc, MnImageLine.DrawDirection.Horizon);
		}


		#region ボタン押下イベント
		/// <summary>
		/// ボタン押下イベント
		/// </summary>
		/// <param name="sender">イベントの発行者</param>
		/// <param name="e">イベントの引数</param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e) {
			// Only the four names below set this flag; any other sender name is ignored.
			bool btnClk = false;

			switch (((MnButton)sender).Name) {
				case "Play":
					btnClk = true;
					break;

				case "Stop":
					btnClk = true;
					// Stop puts the slider back to zero locally before the click is reported.
					SlidBar.SliderValue = 0;
					break;

				case "Next":
					btnClk = true;
					break;

				case "Prev":
					btnClk = true;
					break;
			}
			if (btnClk) {
				// The one-argument constructor marks the event as Up.
				OnBtnClick(new BtnClickEventArgs(((MnButton)sender).Name));
			}
		}
		#endregion

		#region PauseボタンPush
		/// <summary>
		/// Pause下押下
		/// </summary>
		/// <param name="sender">イベントの発行者</param>
		/// <param name="e">イベントの引数</param>
		private void PauseBtn_MnButtonEndEvent(object sender, EventArgs e) {
			OnBtnClick(new BtnClickEventArgs(((MnButton)sender).Name));
		}
		#endregion

		#region RewFFボタン押下時イベント作成
		/// <summary>
		/// RewFFボタンの押下を知らせるイベント
		/// </summary>
		/// <param name="sender">イベント発行者</param>
		/// <param name="e">イベント</param>
		private void Btn_MnButtonStartEvent(object sender, EventArgs e) {
			// Down marks the start of a Rew or FF hold, and the matching Up comes from
			// Btn_MnButtonEndEvent.
			OnBtnClick(new BtnClickEventArgs(((MnButton)sender).Name, BtnStatus.Down));
		}

		/// <summary>
		/// RewFFボタンの解除を知らせるイベント
		/// </summary>
		/// <param name="sender">イベント発行者</param>
		/// <param name="e">イベント</param>
		private void Btn_MnButtonEndEvent(object sender, EventArgs e) {
			OnBtnClick(new BtnClickEventArgs(((MnButton)sender).Name, BtnStatus.Up));
		}
		#endregion

		#region ボタンクリックイベント
		/// <summary>
		/// ボタン押下時にイベントを発生させ通知する
		/// </summary>
		/// <param name="e">ボタンイベントの引数</param>
		protected void OnBtnClick(BtnClickEventArgs e){
			// With no subscribers the event is null, and nothing is raised.
			if(BtnClick != null) {
				BtnClick(this,e);
			}
		}

		/// <summary>
		/// ボタンイベントの引数クラスbtnNameに押されたボタンの名前が入る
		/// </summary>
		public class BtnClickEventArgs : EventArgs{
			private string btnName;
			private BtnStatus bStatus;

			/// <summary>
			/// A plain click is always reported as Up.
			/// </summary>
			public BtnClickEventArgs(string name) {
				BtnName = name;
				BStatus = BtnStatus.Up;
			}

			public BtnClickEventArgs(string name, BtnStatus st) {
				BtnName = name;
				BStatus = st;
			}

			public string BtnName{
				get{ return btnName; }
				set{ btnName = value; }
			}

			public BtnStatus BStatus {
				get{ return bStatus; }
				set{ bStatus = value; }
			}
		}

		/// <summary>
		/// ボタンイベント
		/// </summary>
		public event BtnClickEventHandler BtnClick;

		/// <summary>
		/// ボタンイベント定義
		/// </summary>
		/// <param name="sender">イベント発生者</param>
		/// <param name="e">イベント引数</param>
		public delegate void BtnClickEventHandler(object sender, BtnClickEventArgs e);
		#endregion

		#region プレイヤー情報
		/// <summary>
		/// Tells whether a Rew or FF event marks a press (Down) or a release (Up).
		/// </summary>
		public enum BtnStatus{
			Down,
			Up,
		}
		#endregion
		
		#region 更新
		/// <summary>
		/// プレイヤーの状態を反映するように制御ボタンの形状を変更する
		/// </summary>
		/// <param name="status">プレイヤーの状態</param>
		public void ChangeStatus(PlayStatus status, int sliderValue, bool keyStatus){
			// val decides what happens to the slider after the switch. Stopped sets it to -1,
			// which puts the slider at 0. Intermediate sets it to -2, which leaves the slider
			// where it is. Every other status copies sliderValue; for example, 37 moves the slider
			// to 37. A sliderValue below -1 from the caller also leaves the slider unchanged.
			int val = sliderValue;
			switch(status) {
				case PlayStatus.Playing:				// ポーズから復帰
					// Coming back from Paused, the Pause highlight is cleared once, and PauseF is
					// reset.
					if(PauseF) {
						PauseBtn.ButtonStatus = MnButton.BtnStatus.Normal;
						PauseF = false;
					}

					// ハイライト
					if(PlayBtn.ButtonStatus != MnButton.BtnStatus.Push) {
						PlayBtn.ButtonStatus = MnButton.BtnStatus.High;
					}
					HighlightF = true;
					break;

				case PlayStatus.Paused:
					PauseF = true;
					// ハイライト
					if(PauseBtn.ButtonStatus != MnButton.BtnStatus.Push) {
						PauseBtn.ButtonStatus = MnButton.BtnStatus.High;
					}

					if(PlayBtn.ButtonStatus != MnButton.BtnStatus.Push) {
						PlayBtn.ButtonStatus = MnButton.BtnStatus.High;
					}
					HighlightF = true;
					break;

				// Stopped returns all buttons except Stop to normal, clears the slider highlight,
				// and, through val -1, moves the slider to 0.
				case PlayStatus.Stopped:				// 停止
					PlayBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					PauseBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					FFBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					RewBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					NextBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					PrevBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					HighlightF = false;

					val = -1;
					break;

				case PlayStatus.Error:
					// Error resets the same buttons as Stopped, but val is left as sliderValue, so
					// the slider moves to the given value instead of zero.
					PlayBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					PauseBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					FFBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					RewBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					NextBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					PrevBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					HighlightF = false;
					break;

				case PlayStatus.Intermediate:
					// Intermediate leaves Play and Pause as they are and, through val -2, does not
					// touch the slider.
					FFBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					RewBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					NextBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					PrevBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					HighlightF = false;
					val = -2;
					break;

				#region FF,REWボタン
				case PlayStatus.FastForward:		// FFボタンハイライト
					// keyStatus true highlights FF; false returns both FF and Rew to normal. The
					// slider highlight is not changed in either case.
					if(keyStatus) {
						FFBtn.ButtonStatus = MnButton.BtnStatus.High;
					}else {
						FFBtn.ButtonStatus = MnButton.BtnStatus.Normal;
						RewBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					}
					break;

				case PlayStatus.Rewind:			// REWボタンハイライト
					if(keyStatus) {
						RewBtn.ButtonStatus = MnButton.BtnStatus.High;
					}else {
						RewBtn.ButtonStatus = MnButton.BtnStatus.Normal;
						FFBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					}
					break;
				#endregion

				// BeginOfTrack and Recording change no buttons, but the slider is still set to
				// sliderValue.
				case PlayStatus.BeginOfTrack:
					break;

				case PlayStatus.Recording:
					break;
			}
			if(val > -1) {
				SliderValue = val;
			}else if(val == -1) {
				SliderValue = 0;
			}
		}
		#endregion

		#region スライダーの変更
		/// <summary>
		/// スライダーの値が変更された時に呼ばれるイベント
		/// </summary>
		/// <param name="sender">イベントの送信者</param>
		/// <param name="e">イベントの値</param>
		private void SlidBar_SlideUpdate(object sender, MnSliderBar.SliderVerEventArgs e){
			// The event argument is ignored, and the percentage is read back from the slider's
			// current value.
			OnSlideUpdate(new SliderVerEventArgs(SliderValue));
		}
		#endregion
	
		#region スライダーイベント
		/// <summary>
		/// スライダーイベント通知
		/// </summary>
		/// <param name="e"></param>
		private void OnSlideUpdate(SliderVerEventArgs e) {
			if(SlideUpdate != null){
				SlideUpdate(this,e);
			}
		}

		public class SliderVerEventArgs : EventArgs{
			private int percent;

			/// <summary>
			/// 変更された値(曲の位置ではなく、%で通知される)
			/// </summary>
			/// <param name="Svalue"></param>
			public SliderVerEventArgs(int Svalue){
				// Integer arithmetic returns the value unchanged, for example 100 * 42 / 100 = 42,
				// because the slider's MaxValue of 100 already makes it a percentage.
				Percent = 100 * Svalue / 100;
			}

			public int Percent{
				get{ return percent; }
				set{ percent = value; }
			}
		}

		public event SliderVerEventHandler SlideUpdate;

		/// <summary>
		/// スライダーイベント定義
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public delegate void SliderVerEventHandler(object sender, SliderVerEventArgs e);
		#endregion

		/// <summary>
		/// The setter invalidates the slider so that it repaints right away; ChangeStatus and the
		/// Stop click both update the slider through this path.
		/// </summary>
		public int SliderValue{
			get{ return SlidBar.SliderValue; }
			set {
				SlidBar.SliderValue = value;
				SlidBar.Invalidate();
			}
		}

		/// <summary>
		/// Stored on the slider itself: Playing and Paused set it to true, while Stopped, Error and
		/// Intermediate set it to false.
		/// </summary>
		public bool HighlightF{
			get{ return SlidBar.HighlightF; }
			set{
					SlidBar.HighlightF = value;
					SlidBar.Invalidate();
			}
		}						//ハイライトフラグ

	}
}
