/*
 * Shows a small borderless waiting dialog with a title line, a clipped background image, an
 * animation panel, a second status string and a Stop button built from Dlg.xml. Stop or Ctrl+S
 * calls StopClick on the WebRadioVirtual passed in, then sets DialogResult to Cancel. Escape on
 * key-up is swallowed. A close that follows Alt+F4 is canceled once, through the AltF4 flag that
 * OnKeyDown sets and the Closing handler clears. WaitStatusString and WaitStatusString2 only store
 * text for the paint handler to draw.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.WebRadio;
using System.Diagnostics;
using System.Text;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// MusicLibrary処理中のダイアログ表示
	/// </summary>
	public class WaitingDialog : DialogScreen2
	{
		#region メンバー変数
		 //親コントロールの設定
		// 親コントロールはすべて　BackColor = Color.Transparent;に設定されていること。		  

		private System.ComponentModel.Container components;
		private AnimePanel Animation;

		private MnPartsManager PartsMan;	// UI生成部品管理テーブル
		private MnButton  Cancelbtn;		// 取消ボタン

		// 表示文字列
		private string    statusText;
		private string    statusText2;

		private WebRadioVirtual	MLibV;
		
		private Image BackImage;			//背景画像のクリップイメージ
		private bool AltF4;
		#endregion

		#region コンストラクタ
		public WaitingDialog(WebRadioVirtual mliv) : base(242,114)
		{
			Size = new System.Drawing.Size( 242, 114);

			// テキスト表示フォント初期化
			FontFamily fFamily = new FontFamily("Arial");
			Font = new Font(fFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel);

			statusText = "";
			statusText2 = "";

			MLibV = mliv;
			InitializeComponent();
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
						
			// Must run before the Resize handler is attached, because that handler moves
			// Cancelbtn.
			StationDelete_Paint_Base();		//部品生成
			
			//アニメーションパネルの初期位置を決める
			Animation = new AnimePanel();
			// The background clip is 60 pixels wide, so the panel starts at x 60 and 60 + 182 =
			// 242 fills the dialog width. Its bottom edge is at 22 + 64 = 86, which leaves the
			// last 28 pixels for the button.
			Animation.Location = new Point(60,22);
			Animation.Size = new Size(182,64);
			Controls.Add(Animation);

			//背景資材組み込み
			Image backImage = MnResource.GetPicture("connect_bg_png");
			this.BackImage = MnPaintLib.CreateClipImage( backImage, 0, 0, 60, 64);

			Resize += new EventHandler(AnimetionDlg_Resize);
			Closing += new System.ComponentModel.CancelEventHandler(AnimetionDlg_Closing);

		}
		#endregion
		
		#region 終了処理
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region 初期化
		private void InitializeComponent()
		{
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = MnResource.GetString("MusicLib_ExeDlgMsg");
			Text = MnResource.GetString("MusicLib_ExeDlgMsg");

			//Paint append
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.StationDelete_Paint);
		}

		#region 親Screenからオーバーライドされた静的データ作成メソッド
		protected override void StaticDataMake(){
			base.StaticDataMake();
		}

		#endregion

		#region パネル描画メソッド
		private void StationDelete_Paint(object sender, System.Windows.Forms.PaintEventArgs e){
			// 説明文描画 
			StringFormat	drawFormat = new StringFormat();
			// 文字配置の指定
			drawFormat.LineAlignment = StringAlignment.Near;
			drawFormat.Alignment     = StringAlignment.Near;
			// The title is clipped to a 240 by 20 box above the background image, which is drawn
			// at y 22.
			e.Graphics.DrawString( statusText, Font, new SolidBrush(ColDef.DLG_Title_WHITE),new RectangleF(5,2,240,20), drawFormat);
			

			//背景画像の挿入
			e.Graphics.DrawImage(BackImage,0,22);
			
			//表示文字の位置指定
			drawFormat.Alignment = StringAlignment.Far;
			
			//描画
			e.Graphics.DrawString( statusText2 , Font, new SolidBrush(ColDef.DLG_WAITING_STATUS_PURPULE),new RectangleF(0,65,42,20), drawFormat);
		}

		private void StationDelete_Paint_Base(){

			// UI生成
			try {
				Stream stTemp = MnResource.GetXml("Dlg.xml");
				// The stream is closed as soon as this constructor returns, so MnPartsManager must
				// read all it needs during construction.
				PartsMan = new MnPartsManager( this, stTemp, "WaitingDialog" );	// UI生成部品管理テーブル
				stTemp.Close();

			} catch {
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			//--- 取消ボタンの生成と制御委譲
			Cancelbtn = (MnButton)PartsMan.GetPartsObj("Stop");
			Cancelbtn.ButtonName = MnResource.GetString("Dlg_Stop");  // 停止

			//デリゲートの設定
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);

		}
		#endregion
		
		#endregion

		#region リサイズ対応
		private void AnimetionDlg_Resize(object sender, System.EventArgs e){
			//中のコンポーネントの位置を微調整する
			Cancelbtn.Location = new Point(Width-(Cancelbtn.Width+2),Height-(Cancelbtn.Height+2));
		}
		#endregion

		#region keyDown,keyUpの制御
		protected override void OnKeyUp(KeyEventArgs e){
			//keyUpは制限する
			Keys key = e.KeyCode;
			if (key == Keys.Escape) {
				//escapeは効かない
			} else {
				base.OnKeyUp (e);
			}
		}
		#endregion
		#region closing event
		protected void AnimetionDlg_Closing(object sender, CancelEventArgs e){
			// The first Closing after Alt+F4 is canceled whatever caused it, including a
			// DialogResult set by Stop.
			if (AltF4) {
				//通常のAltF4ではクローズしない。システム側でDialogReturn
				AltF4 = false;
				e.Cancel = true;
			}
		}
		#endregion
		#region ボタン処理(PartsMan経由）
		private void Btn_MnButtonClickEvent(object sender, EventArgs e){
			string eventName = ((NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)sender).Name;
			switch (eventName){
				case "Stop":
					//WEBradioの処理停止
					MLibV.StopClick();
					// StopClick runs first, so the operation is told to stop before the dialog
					// result is set.
					DialogResult = DialogResult.Cancel;
					break;
			}
		}
		#endregion
		
		#region 表示文字列設定

		public void WaitStatusString(string settext){
			statusText = settext;
		}

		public void WaitStatusString2(string settext2){
			statusText2 = settext2;
		}

		#endregion
		#region キー入力を捕捉
		protected override void OnKeyDown(KeyEventArgs e){
			if (e.Control) {
				//コントロールキーがはさまれた場合
				Trace.Write("KeyDown ControlDown\n");
				Keys key = e.KeyCode;
				// Repeats the Stop button's action, and the key still goes on to the Alt+F4 check
				// and the base handler.
				if (key == Keys.S) {
					//cancelボタン相当のイベントを発生させる
					MLibV.StopClick();
					DialogResult = DialogResult.Cancel;
				
				}
			}

			//Alt-F4の制御
			Keys key2 = e.KeyCode;
			if (key2 == Keys.F4 && e.Alt) {
				AltF4 = true;
			}
			
			base.OnKeyDown(e);
		}			
		#endregion
		

	}

}
