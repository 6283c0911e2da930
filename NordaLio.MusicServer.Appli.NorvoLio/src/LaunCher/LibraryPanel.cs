/*
 * Builds a transparent, double-buffered panel whose two buttons are created from the "Library"
 * section of the Launcher.xml resource. A click is turned into a BtnClick event that carries the
 * ScreenManager function matching the button. Hovering moves keyboard focus to the button, and
 * gaining focus raises BtnDetail with that button's description text from the resources. The
 * buttons' start and end events repaint the panel, which draws nothing of its own.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio.LaunCher
{
	/// <summary>
	/// LibraryPanel の概略説明です。
	/// </summary>
	public class LibraryPanel : Panel
	{
		// 変数クラス *******************************************************************************

		// 部品制御
		private MnPartsManager PartsMan;

		// ボタン類 -------------
		private MnButton MusicBtn = null;
		private MnButton RadioBtn = null;

		static LibraryPanel() {
		}

		public LibraryPanel()
		{
			// ダブルバッファの設定
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// SupportsTransparentBackColor has to be set before this line, because a control
			// rejects a transparent BackColor unless that style is on.
			this.BackColor = Color.Transparent;
			// These three styles work together so that all painting happens in WM_PAINT into an
			// off-screen buffer, which avoids flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// 部品初期化
			try {
				Stream stm = MnResource.GetXml("Launcher.xml");
				this.PartsMan = new MnPartsManager(this, stm, "Library");
				// The stream is closed as soon as the manager is built, so the manager has to read
				// the layout inside its constructor.
				stm.Close();
			} catch {
				// The exception is swallowed and only traced, and PartsMan keeps its null value.
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// 部品
			this.MusicBtn = (MnButton)this.PartsMan.GetPartsObj("MusicLib");
			// The handlers below tell the buttons apart by comparing their Name with these same
			// two strings.
			this.RadioBtn = (MnButton)this.PartsMan.GetPartsObj("WebRadio");
			
			// イベント
			this.MusicBtn.MnButtonClickEvent += new EventHandler(this.Btn_MnButtonClickEvent);	// クリック
			// Hover and keyboard focus share one path: MouseEnter calls Focus(), and the GotFocus
			// handler is what sends the description.
			this.MusicBtn.MouseEnter         += new EventHandler(this.Btn_MouseHover);			// 説明
			this.MusicBtn.GotFocus           += new EventHandler(this.Btn_MouseHover2);			// 説明
			this.MusicBtn.MouseLeave         += new EventHandler(this.Btn_MouseLeave);			// 説明
			// Every start and end event redraws the whole panel.
			this.MusicBtn.MnButtonStartEvent += new EventHandler(MusicBtn_MnButtonStartEvent);	// 描画
			this.MusicBtn.MnButtonEndEvent   += new EventHandler(MusicBtn_MnButtonEndEvent);	// 描画
			
			this.RadioBtn.MnButtonClickEvent += new EventHandler(this.Btn_MnButtonClickEvent);	// クリック
			this.RadioBtn.MouseEnter         += new EventHandler(this.Btn_MouseHover);			// 説明
			this.RadioBtn.GotFocus           += new EventHandler(this.Btn_MouseHover2);			// 説明
			this.RadioBtn.MouseLeave         += new EventHandler(this.Btn_MouseLeave);			// 説明
			this.RadioBtn.MnButtonStartEvent += new EventHandler(RadioBtn_MnButtonStartEvent);	// 描画
			this.RadioBtn.MnButtonEndEvent   += new EventHandler(RadioBtn_MnButtonEndEvent);	// 描画
		}

		// メソッド *********************************************************************************
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			// Only the base painting runs, so the transparent background shows whatever lies
			// beneath.
			base.OnPaint(e);
			// 何も描かない
		}

		protected override void OnResize(System.EventArgs e) {
			base.OnResize(e);
		}

		private void Btn_MnButtonClickEvent(object sender, EventArgs e) 
		{
			// NoFunc stays in place for any other name, and then no event is raised.
			ScreenManager.Function func = ScreenManager.Function.NoFunc;

			switch(((MnButton)sender).Name) {
				case "MusicLib":
					func = ScreenManager.Function.MusicLib;
					break;
				case "WebRadio":
					func = ScreenManager.Function.WebRadio;
					break;
			}

			if(func != ScreenManager.Function.NoFunc) {
				OnBtnClick( new BtnClickEventArgs( func ) );
			}
		}

		// イベント *********************************************************************************
		public class BtnClickEventArgs : System.EventArgs
		{
			/// <summary>
			/// The args carry the screen function to switch to, and the public setter lets a
			/// handler change it.
			/// </summary>
			ScreenManager.Function nextFunc;
			public BtnClickEventArgs(ScreenManager.Function func) {
				this.NextFunc = func;
			}
			public ScreenManager.Function NextFunc {
				get { return this.nextFunc; }
				set { this.nextFunc = value; }
			}
		}

		public delegate void BtnClickEventHandler(object sender, BtnClickEventArgs e);
		public event BtnClickEventHandler BtnClick;

		protected void OnBtnClick(BtnClickEventArgs e) {
			// With no subscriber the click is dropped without any error.
			if (BtnClick != null) {
				BtnClick(this, e);
			}
		}

		/// <summary>
		/// The description is not sent here. Focus() raises GotFocus, which sends it, but a button
		/// that already has focus raises no new GotFocus, so no description is sent again.
		/// </summary>
		private void Btn_MouseHover(object sender, EventArgs e) {
			switch(((MnButton)sender).Name) {
				case "MusicLib":
					MusicBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					MusicBtn.Focus();
					break;
				case "WebRadio":
					this.RadioBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					this.RadioBtn.Focus();
					break;
			}
		}

		/// <summary>
		/// The text comes from a resource key for each button; a sender with any other name is
		/// ignored.
		/// </summary>
		private void Btn_MouseHover2(object sender, EventArgs e) {
			string detail;
			switch(((MnButton)sender).Name) {
				case "MusicLib":
					detail = MnResource.GetString("Launcher_MusicLibdetail");
					OnBtnDetail(new LauncherPanelMan.BtnDetailEventArgs(detail));
					break;
				case "WebRadio":
					detail = MnResource.GetString("Launcher_WebRadiodetail");
					OnBtnDetail(new LauncherPanelMan.BtnDetailEventArgs(detail));
					break;
			}
		}

		/// <summary>
		/// Nothing happens on leave, so the focus and the last description stay as they were.
		/// </summary>
		private void Btn_MouseLeave(object sender, EventArgs e) {
		}

		/// <summary>
		/// The args type is shared with LauncherPanelMan instead of being defined here.
		/// </summary>
		public delegate void BtnDetailEventHandler(object sender, LauncherPanelMan.BtnDetailEventArgs e);
		public event BtnDetailEventHandler BtnDetail;

		protected void OnBtnDetail(LauncherPanelMan.BtnDetailEventArgs e) {
			if (BtnDetail != null) {
				this.BtnDetail(this, e);
			}
		}

		private void MusicBtn_MnButtonStartEvent(object sender, EventArgs e) {
			this.Invalidate();
		}

		private void MusicBtn_MnButtonEndEvent(object sender, EventArgs e) {
			this.Invalidate();
		}

		/// <summary>
		/// This has the same effect as the music button's handler: a full-panel redraw.
		/// </summary>
		private void RadioBtn_MnButtonStartEvent(object sender, EventArgs e) {		
			this.Invalidate();
		}

		private void RadioBtn_MnButtonEndEvent(object sender, EventArgs e) {
			this.Invalidate();
		}
	}
}
