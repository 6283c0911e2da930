/*
 * Builds a mode-selection bar with Easy, Manual and Back buttons and reports which one was pressed
 * through the ModeChange event. The constructor's func argument picks which section of the
 * Launcher.xml layout resource to load. CDRip uses the "ModeSel" section and part names; any other
 * value uses the "ModeSelF" section and names ending in "F". A shared background strip is cut from
 * the "backgorund_png" picture once per type, rebuilt to the panel width on every resize, and
 * drawn in OnPaint. Setting Mode only changes which of Easy and Manual is highlighted and raises
 * no event.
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

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon{
	/// <summary>
	/// ModeSelPanel の概要の説明です。
	/// </summary>
	public class ModeSelPanel : Panel{
		private MnPartsManager PartsMan;
		private MnButton EasyBtn;
		private MnButton ManualBtn;
		private MnButton BackBtn;
		private ToolTip ScreenTool;
		
		private MnImageLine BackBar;
		private static Image BackImage;
		private static int BackImageH;
		private static int BackImageW;
		/// <summary>
		/// Holds only the value last assigned through Mode; the click handler uses a local of the
		/// same name, so clicks leave this field unchanged.
		/// </summary>
		private ScreenManager.RegistMode mode;		// 現在のモード
		#region バックグラウンド取得
		/// <summary>
		/// A static constructor runs once for the type, so every ModeSelPanel shares one clipped
		/// BackImage and its cached height and width.
		/// </summary>
		static ModeSelPanel() {
            Image img0 = MnResource.GetPicture("backgorund_png");
			BackImage = MnPaintLib.CreateClipImage(img0, 96, 192, 16, 36);
			BackImageH = BackImage.Height;
			BackImageW = BackImage.Width;
		}
		#endregion


		/// <summary>
		/// BackGroundMake runs before the parts are loaded, so BackBar already exists for the first
		/// OnPaint.
		/// </summary>
		public ModeSelPanel(ScreenManager.Function func){
			// スタイルの設定
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// バックグラウンドの作成
			BackGroundMake();

			// パーツマネージャ
			try{					// 例外でもXMLが開放されるよう設定
				// The stream is closed right after MnPartsManager is built from it, because the
				// manager reads the named section while it is being constructed.
				Stream sm = MnResource.GetXml("Launcher.xml");
				if(func == ScreenManager.Function.CDRip){
					PartsMan = new MnPartsManager(this, sm, "ModeSel");
				}else{
					PartsMan = new MnPartsManager(this, sm, "ModeSelF");
				}
				sm.Close();
			}catch{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// The part names looked up here must belong to the section loaded above, so this
			// branch tests func the same way.
			if(func == ScreenManager.Function.CDRip){
				//easy-mode,Manual-mode,戻るボタンのセットアップ
				EasyBtn = (MnButton)PartsMan.GetPartsObj("Easy");
				ManualBtn = (MnButton)PartsMan.GetPartsObj("Manual");
				BackBtn = (MnButton)PartsMan.GetPartsObj("MSBack");
				// Turning off TabStop keeps these buttons out of the keyboard tab order.
				EasyBtn.TabStop = false;
				ManualBtn.TabStop = false;
				BackBtn.TabStop = false;
			}else{		// リビューンFunction
				//easy-mode,及びManual-modeのセットアップ
				EasyBtn = (MnButton)PartsMan.GetPartsObj("EasyF");
				ManualBtn = (MnButton)PartsMan.GetPartsObj("ManualF");
				BackBtn = (MnButton)PartsMan.GetPartsObj("MSBackF");
				EasyBtn.TabStop = false;
				ManualBtn.TabStop = false;
				BackBtn.TabStop = false;
			}
			// One subscription on the parts manager covers every button, and the handler tells the
			// buttons apart by their Name.
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);

			// ツールチップの設定
			ScreenTool = new ToolTip();
			if(func == ScreenManager.Function.CDRip){
				ScreenTool.SetToolTip(EasyBtn, MnResource.GetString("Tool_Easy"));
				ScreenTool.SetToolTip(ManualBtn, MnResource.GetString("Tool_Manual"));
				ScreenTool.SetToolTip(BackBtn, MnResource.GetString("Tool_Back"));
			}else{
				// The non-CDRip layout uses a different tooltip key for the Easy button; Manual
				// and Back share their keys with CDRip.
				ScreenTool.SetToolTip(EasyBtn, MnResource.GetString("Tool_automode"));
				ScreenTool.SetToolTip(ManualBtn, MnResource.GetString("Tool_Manual"));
				ScreenTool.SetToolTip(BackBtn, MnResource.GetString("Tool_Back"));
			}
		}

		#region オーバーライド
		/// <summary>
		/// OnPaintのオーバーライド
		/// </summary>
		/// <param name="e">描画イベント</param>
		protected override void OnPaint(PaintEventArgs e) {
			// The background strip is painted first so that base painting and child controls draw
			// on top of it.
			BackBar.LinePaint(e);
			base.OnPaint(e);
		}

		/// <summary>
		/// OnResizeのオーバーライド
		/// </summary>
		/// <param name="e">リサイズイベント</param>
		protected override void OnResize(EventArgs e) {
			// バックグラウンドの作成
			BackGroundMake();
			base.OnResize(e);
		}
		#endregion

		/// <summary>
		/// バックバーの作成
		/// </summary>
		private void BackGroundMake() {
			// The source rectangle is as wide as the panel, so the strip has to be rebuilt
			// whenever Width changes; OnResize calls this again for that reason.
			Rectangle recSrc = new Rectangle(0, 0, this.Width, BackImageH);
			// Each call replaces the previous MnImageLine, and OnPaint always draws the current
			// one.
			BackBar = new MnImageLine(BackImage, new Size(4, BackImageH), recSrc, MnImageLine.DrawDirection.Horizon);
		}


		#region ボタン押下イベント
		/// <summary>
		/// ボタン押下イベント
		/// </summary>
		/// <param name="sender">イベントの発行者</param>
		/// <param name="e">イベントの引数</param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e) {
			// Starting at NullMode means a button name outside the six cases below raises no
			// ModeChange.
			ScreenManager.RegistMode mode = ScreenManager.RegistMode.NullMode;
			switch(((MnButton)sender).Name) {

				case "Easy":							// Easyならemcopyへ
					mode = ScreenManager.RegistMode.Easy;
					break;

				case "Manual":						// Manualならツールへ
					mode = ScreenManager.RegistMode.Manual;
					break;

				case "MSBack":						// BackならCDをロードしないでTOPへ
					mode = ScreenManager.RegistMode.Back;
					break;
				// The names ending in "F" come from the ModeSelF section and map to the same modes
				// as the plain names, so one handler serves both layouts.
				case "EasyF":							// Easyならemcopyへ
					mode = ScreenManager.RegistMode.Easy;
					break;

				case "ManualF":						// Manualならツールへ
					mode = ScreenManager.RegistMode.Manual;
					break;
				case "MSBackF":						// BackならCDをロードしないでTOPへ
					mode = ScreenManager.RegistMode.Back;
					break;
			}
			// NextMode carries the mode for the pressed button; the panel's own Mode stays
			// unchanged until a caller assigns it.
			if(mode != ScreenManager.RegistMode.NullMode) {
				OnModeChange(new ModeChangeEventArgs(mode));
			}
		}
		#endregion
		#region 現モードの状態セット
		/// <summary>
		/// 現在のモードのセット
		/// </summary>
		public ScreenManager.RegistMode Mode {
			get {
				return mode;
			}
			// Any value other than Easy, including Back and NullMode, highlights Manual and
			// returns Easy to normal.
			set{
				// ボタンをハイライトする
				mode = value;
				Trace.WriteLine( "modeset = " + mode.ToString() );
				if(mode == ScreenManager.RegistMode.Easy){
					EasyBtn.ButtonStatus = MnButton.BtnStatus.High;
					ManualBtn.ButtonStatus = MnButton.BtnStatus.Normal;
				}else{
					EasyBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					ManualBtn.ButtonStatus = MnButton.BtnStatus.High;
				}
			}
		}
		#endregion
		#region モード変更作成
		/// <summary>
		/// ボタンクリックを変更に変更する
		/// </summary>
		/// <param name="e">ボタンイベントの引数</param>
		protected void OnModeChange(ModeChangeEventArgs e){
			// With no subscribers the event is null, so nothing happens.
			if(ModeChange != null) {
				ModeChange(this,e);
			}
		}

		/// <summary>
		/// Wraps the mode chosen by the pressed button; NextMode is also settable after
		/// construction.
		/// </summary>
		public class ModeChangeEventArgs : EventArgs{
			private ScreenManager.RegistMode nextMode;	// ボタンが押された時の挙動を返す

			public ModeChangeEventArgs(ScreenManager.RegistMode mode) {
				NextMode = mode;
			}

			public ScreenManager.RegistMode NextMode {
				get{ return nextMode; }
				set{ nextMode = value; }
			}
		}
		#endregion
		#region モード変更
		/// <summary>
		/// Raised once per recognised button click, with the sender set to this panel.
		/// </summary>
		public event ModeChangeEventHandler ModeChange;

		/// <summary>
		/// ボタンイベント定義
		/// </summary>
		/// <param name="sender">イベント発生者</param>
		/// <param name="e">イベント引数</param>
		public delegate void ModeChangeEventHandler(object sender, ModeChangeEventArgs e);
		#endregion

	}
}
