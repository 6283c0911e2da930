/*
 * Transparent, double-buffered Windows Forms panel that builds its two buttons from the "Regist"
 * section of the Launcher.xml resource through a parts manager and passes their interactions out
 * as panel events. The parts must be loaded before the buttons are looked up by name and given
 * handlers. A click is mapped by button name to a ScreenManager.Function and raised as BtnClick.
 * Pointer entry focuses the button, and the focus change raises BtnDetail with a localized
 * description. Pressing or releasing either button repaints the whole panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml.XPath;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;

namespace NordaLio.MusicServer.Appli.NorvoLio.LaunCher
{
	/// <summary>
	/// Albumパネルの制御をこなすクラスです。
	/// </summary>
	public class AlbumPanel : System.Windows.Forms.Panel
	{
		/// <summary>パーツマネージャ</summary>
		private MnPartsManager PartsMan;

		private MnButton CDRecBtn;//CDをリッピングするボタン
		private MnButton FileBtn;//ファイルをインポートするボタン

		/// <summary>
		/// コンストラクタです
		/// </summary>
		public AlbumPanel()
		{
			//	背景を透明にする
			this.SetStyle(ControlStyles.SupportsTransparentBackColor , true);
			// Windows Forms accepts a transparent BackColor only after
			// SupportsTransparentBackColor is enabled, so the SetStyle call above must come first.
			this.BackColor = System.Drawing.Color.Transparent;
			// AllPaintingInWmPaint and UserPaint (next line) are both needed for DoubleBuffer to
			// take effect.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint , true);
			this.SetStyle(ControlStyles.UserPaint , true);//再描画時にWM_ERASEBKGNDを送信しない
			this.SetStyle(ControlStyles.DoubleBuffer , true);

			//	XMLファイルを開く
			try
			{
				Stream		sm = MnResource.GetXml( "Launcher.xml" );
				// Builds the parts manager on this panel from the XML stream's "Regist" section.
				PartsMan = new MnPartsManager( this , sm , "Regist" );
				// The stream is closed as soon as the manager is built and is not kept by this
				// panel.
				sm.Close();
			}
			catch
			{
				// A load or parse failure is only written to the trace output, and the constructor
				// goes on to the button lookups below.
				Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}

			//ボタン部品を取り出しておく
			CDRecBtn = (MnButton)PartsMan.GetPartsObj( "CDRec" );
			// These part names are the same strings the handlers' switch statements compare
			// against the sender's Name. The casts expect both parts to be MnButton.
			FileBtn = (MnButton)PartsMan.GetPartsObj( "FileImport");

			//イベントハンドラをセット
			CDRecBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
			// MouseEnter sets the button to Normal and focuses it. If that raises GotFocus, the
			// handler on the next line sends the description, so hovering and keyboard focus both
			// show the detail text.
			CDRecBtn.MouseEnter += new EventHandler(Btn_MouseHover);
			CDRecBtn.GotFocus += new EventHandler(Btn_MouseHover2); // 2005.3.3 見た目が変わる対策
			CDRecBtn.MouseLeave += new EventHandler(Btn_MouseLeave);
			// Both press and release of this button invalidate the panel so it is redrawn.
			CDRecBtn.MnButtonStartEvent += new EventHandler(CDRecBtn_MnButtonStartEvent);
			CDRecBtn.MnButtonEndEvent += new EventHandler(CDRecBtn_MnButtonEndEvent);

			// FileBtn shares every handler with CDRecBtn, and the shared handlers tell the two
			// apart only by Name.
			FileBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
			FileBtn.MouseEnter += new EventHandler(Btn_MouseHover);
			FileBtn.GotFocus += new EventHandler(Btn_MouseHover2); // 2005.3.3 見た目が変わる対策
			FileBtn.MouseLeave += new EventHandler(Btn_MouseLeave);
			FileBtn.MnButtonStartEvent +=new EventHandler(FileBtn_MnButtonStartEvent);
			FileBtn.MnButtonEndEvent +=new EventHandler(FileBtn_MnButtonEndEvent);
		}

		/// <summary>
		/// 静的コンストラクタです。
		/// </summary>
		static AlbumPanel()
		{
		}

		//-----------------------------------------------------------------------------------
		/// <summary>
		/// 描画処理です
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Nothing extra is drawn here, so the panel's look comes from the base panel and its
			// child parts.
			base.OnPaint (e);
		}

		//------------------------------------------------------------------------------------
		/// <summary>
		/// リサイズ処理を行います
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
		}

		//------------------------------------------------------------------------------------
		/// <summary>
		/// ボタンの上にマウスカーソルが乗った時の処理を行います
		/// </summary>
		private void Btn_MouseHover(object sender, System.EventArgs e)
		{
			// The cast throws if the sender is not an MnButton. Any name other than the listed
			// cases does nothing.
			switch( ((MnButton)sender).Name  )
			{
				case "CDRec":
					// The status is reset to Normal on entry. Btn_MouseLeave is empty, so leaving
					// changes nothing.
					CDRecBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					CDRecBtn.Focus();
					break;

				case "FileImport":
					FileBtn.ButtonStatus = MnButton.BtnStatus.Normal;
					FileBtn.Focus();
					break;
			}
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// ボタンの上にフォーカスがあたったときの処理を行います
		/// </summary>
		private void Btn_MouseHover2(object sender, System.EventArgs e)
		{
			// Each case loads a resource string by its key and raises BtnDetail with that text.
			string	str;
			switch( ((MnButton)sender).Name  )
			{
				case "CDRec":
					str = MnResource.GetString( "Launcher_CDRipdetail" );
					OnBtnDetail (new LauncherPanelMan.BtnDetailEventArgs( str ) );
					break;

				case "FileImport":
					str = MnResource.GetString( "Launcher_FileImportdetail" );
					OnBtnDetail (new LauncherPanelMan.BtnDetailEventArgs( str ) );
					break;

				case "MusicLib":
					str = MnResource.GetString( "Launcher_MusicLibdetail" );
					OnBtnDetail (new LauncherPanelMan.BtnDetailEventArgs( str ) );
					break;

				case "WebRadio":
					str = MnResource.GetString( "Launcher_WebRadiodetail" );
					OnBtnDetail (new LauncherPanelMan.BtnDetailEventArgs( str ) );
					break;
			}
		}

		//-----------------------------------------------------------------------------------
		/// <summary>
		/// ボタンの上からマウスカーソルが外れた時の処理を行います
		/// </summary>
		private void Btn_MouseLeave(object sender, System.EventArgs e)
		{
		}
		//------------------------------------------------------------------------------------
		public delegate	void BtnDetailEventHandler( object sender , LauncherPanelMan.BtnDetailEventArgs e);
		/// <summary>
		/// Raised with a description string whenever a button gains focus.
		/// </summary>
		public event BtnDetailEventHandler BtnDetail;

		//------------------------------------------------------------------------------------
		/// <summary>
		/// Btn_BtnDetailイベントを起動させます
		/// </summary>
		protected void OnBtnDetail( LauncherPanelMan.BtnDetailEventArgs e )
		{
			// With no subscribers, raising the event does nothing.
			if( BtnDetail != null ){
				BtnDetail( this , e );
			}
		}

		//------------------------------------------------------------------------------------
		public delegate	void BtnClickEventHandler( object sender , LibraryPanel.BtnClickEventArgs e);
		/// <summary>
		/// Carries the chosen ScreenManager.Function in LibraryPanel's argument type.
		/// </summary>
		public event BtnClickEventHandler BtnClick;

		//------------------------------------------------------------------------------------
		/// <summary>
		/// ボタンが押されたときの処理を行います
		/// </summary>
		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			//ボタン機能判定
			ScreenManager.Function func = ScreenManager.Function.NoFunc;
			// For example, a click on the "CDRec" button sets func to CDRip, and BtnClick is
			// raised with CDRip.
			switch( ((MnButton)sender).Name  )
			{
				case "CDRec":
					func = ScreenManager.Function.CDRip;
					break;

				case "FileImport":
					func = ScreenManager.Function.FileImport;
					break;
			}
			// An unknown name leaves func at NoFunc, so no BtnClick is raised.
			if( func != ScreenManager.Function.NoFunc )
			{
				OnBtnClick (new LibraryPanel.BtnClickEventArgs( func ) );
			}
		}

		//------------------------------------------------------------------------------------
		/// <summary>
		/// Btn_buttonClickイベントを起動させます
		/// </summary>
		protected void OnBtnClick( LibraryPanel.BtnClickEventArgs e )
		{
			// With no subscribers, the click is dropped.
			if( BtnClick != null ){
				BtnClick( this , e );
			}
		}

		//------------------------------------------------------------------------------------
		//イベントハンドラ
		//------------------------------------------------------------------------------------

		/// <summary>
		/// CDRecボタンマウスDOWN
		/// </summary>
		private void CDRecBtn_MnButtonStartEvent(object sender, System.EventArgs e)
		{
			//新しいパレットに更新
			this.Invalidate();
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// CDRecボタンマウスUP
		/// </summary>
		private void CDRecBtn_MnButtonEndEvent(object sender, System.EventArgs e)
		{
			
			//新しいパレットに更新
			this.Invalidate();
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// FileImportボタンマウスDOWN
		/// </summary>
		private void FileBtn_MnButtonStartEvent(object sender, System.EventArgs e)
		{
			//新しいパレットに更新
			this.Invalidate();
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// FileImportボタンマウスUP
		/// </summary>
		private void FileBtn_MnButtonEndEvent(object sender, System.EventArgs e)
		{
			//新しいパレットに更新
			this.Invalidate();
		}
	}
}
