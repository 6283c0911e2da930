// *********************************************************************
//
// CDDBPassword
//
// CDDB Password画面クラス
// *********************************************************************
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// libraly build
	/// </summary>
	public class CDDBPassword : DialogScreen2
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region コントロールの定義
		/// <summary>
		/// These three frames are built by StaticDataMake. The constructor places the two edit
		/// boxes from UserNameArea.DrawRect and PasswordArea.DrawRect, so the frames must exist
		/// first.
		/// </summary>
		private MnControl.Lib.MnFrameShadow PanelBackGround;                            //! 機器設定のサイド描画パネル
		private MnControl.Lib.MnImageLine UserNameArea;
		private MnControl.Lib.MnImageLine PasswordArea;
		/// <summary>
		/// The parts manager is built from the "CDDBPassword" section of CDDBDlg.xml. The buttons
		/// are looked up from it by part name.
		/// </summary>
		private Common.MnPartsManager PartsMan;                                         //! パーツコントロールマネージャ

		//!< ボタンコントロール
		private MnControl.MnButton OKbtn;
		/// <summary>
		/// The part names "PassCancel" and "PassClose" are also the Name values that
		/// Btn_MnButtonClickEvent switches on.
		/// </summary>
		private MnControl.MnButton Cancelbtn;
		private MnControl.MnButton Closebtn;
		private MnOnOffButton SavePassbtn;
		//!< Edit close
		private MnTrackEditBox UserEdit;
		/// <summary>
		/// PassEdit masks its display with '*', but its Text still holds the typed characters.
		/// </summary>
		private MnTrackEditBox PassEdit;
        //!< フォント
		private Font TitleFont;
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CDDBPassword()
		{
			//
			// Windows フォーム デザイナのサポートに必要です。
			//
			InitializeComponent();

			//ポップサイズをメインフォームで初期サイズをセット
			Size = new Size(341, 197);

			//Fontサイズ設定protected
			FontFamily ObjFont = new FontFamily("Arial");
			// This font is also what CDDBPassword_Resize measures the check-button label with.
			this.Font = new Font(ObjFont, 14, FontStyle.Regular, GraphicsUnit.Pixel);
			// StaticDataMake has to run here, before the edit boxes are set up. Their Location and
			// Size read the DrawRect of the frames that this call creates.
			this.StaticDataMake();

			Stream RscXml;
			//XML展開
			try
			{
				// A failure to open or parse the XML is only written to the trace. Every
				// GetPartsObj lookup below depends on PartsMan having been created here.
				RscXml = MnResource.GetXml("CDDBDlg.xml");
				//! コントロールマネージャ生成
				PartsMan = new Common.MnPartsManager(this, RscXml, "CDDBPassword");
				// The stream is closed as soon as the manager's constructor returns, so the
				// manager cannot read from it afterwards.
				RscXml.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// Each cast expects the XML to define a part with this name and type. A part of
			// another type throws InvalidCastException.
			OKbtn = (MnButton)PartsMan.GetPartsObj("PassOK");
			OKbtn.ButtonName = MnResource.GetString("Dlg_OK");
			Cancelbtn = (MnButton)PartsMan.GetPartsObj("PassCancel");
			Cancelbtn.ButtonName = MnResource.GetString("Dlg_Cancel");	
			Closebtn = (MnButton)PartsMan.GetPartsObj("PassClose");
			// This is the active-state colour. The Activated and Deactivate handlers switch the
			// close button between LGRAY and LGRAYD.
			Closebtn.BackColor = Common.ColDef.DLG_BARCOLOR_LGRAY;

			SavePassbtn = (MnOnOffButton)PartsMan.GetPartsObj("SavePass");
			// OffText and OnText get the same string, so the label stays the same whichever state
			// the button is in.
			SavePassbtn.OffText = MnResource.GetString("CDDB_SavePassword");
			SavePassbtn.OnText = MnResource.GetString("CDDB_SavePassword");
			SavePassbtn.BackColor = ColDef.BACK_COLOR_BULE;
			this.Controls.Add(SavePassbtn);
			//パーツマネージャーのクリックイベント
			PartsMan.MnButtonClick += new EventHandler(this.Btn_MnButtonClickEvent);
			//チェックボタン Draw引数によって書き分け処理を行う
			this.SavePassbtn.BackDraw+=new MnOnOffButton.BackDrawEventHandler(SavePassbtn_BackDraw);

			#region テキストボックスコントロールの設定
//2009.02.05 テキストエディットボックスの再作成
			this.UserEdit = new MnTrackEditBox();
			this.UserEdit.Name = "trackEdit";
			this.UserEdit.Text = "";
			// The box is inset 5 px from the left and 4 px from the top of the frame, and is 10 px
			// narrower and 7 px shorter. For example, at zoom 1 the frame is (136, 50, 173, 24),
			// so the box sits at (141, 54) with size 163×17.
			this.UserEdit.Location = new System.Drawing.Point (UserNameArea.DrawRect.Left+5, UserNameArea.DrawRect.Top+4);
			this.UserEdit.Size = new System.Drawing.Size(UserNameArea.DrawRect.Width-10, UserNameArea.DrawRect.Height - 7);
			this.UserEdit.BackColor = System.Drawing.Color.White;
			this.UserEdit.NBackColor = System.Drawing.Color.White;
			this.UserEdit.DBackColor = System.Drawing.Color.White;
			this.UserEdit.Multiline = false;
			this.Controls.Add(this.UserEdit);


//2009.02.05 テキストエディットボックスの再作成
			this.PassEdit = new MnTrackEditBox();
			this.PassEdit.Name = "trackEdit";
			this.PassEdit.Text = "";
			this.PassEdit.Location = new System.Drawing.Point (PasswordArea.DrawRect.Left+5, PasswordArea.DrawRect.Top+4);
			this.PassEdit.Size = new System.Drawing.Size(PasswordArea.DrawRect.Width-10, PasswordArea.DrawRect.Height - 7);
			this.PassEdit.BackColor = System.Drawing.Color.White;
			// Only the display is masked. The Password property returns the plain text.
			this.PassEdit.PasswordChar = '*';
			this.PassEdit.NBackColor = System.Drawing.Color.White;
			this.PassEdit.DBackColor = System.Drawing.Color.White;
			this.PassEdit.Multiline = false;
			this.Controls.Add(this.PassEdit);
			#endregion


			//TitleのFontサイズ
			TitleFont = new Font(ObjFont, 14, FontStyle.Regular, GraphicsUnit.Pixel);


			//UserNameにデータを読み込み表示
			MnEnv env = new MnEnv();

			// These property setters write into UserEdit, PassEdit and SavePassbtn, so they only
			// work after those controls exist. The name and password come from an MnEnv instance,
			// while the save flag comes from the static MnEnv.SavePassF.
			this.UserName = env.UserName;
            this.Password = env.Password;
            this.SavePass = MnEnv.SavePassF;


			#region タイトルタイルイメージ切抜き
			//!< タイトル部分のタイルイメージを切り出し
			Image BaseImg = MnResource.GetPicture(@"dialog_bar_e_png");
			//アクティブ用
			this.Tileimg = MnControl.Lib.MnPaintLib.CreateClipImage(BaseImg, 360, 72, 198, 22);
			//非アクティブ用
			this.TileimgA = MnControl.Lib.MnPaintLib.CreateClipImage(BaseImg, 360, 48, 198, 22);
			#endregion

			//タイトル文字を取得
			this.TitleStr = MnResource.GetString("CDDB_Password");
			//タイトルの幅
			string sw = MnResource.GetString("PROXY_SETTING_Width");
			// Convert.ToInt16 throws FormatException for non-numeric text, and returns 0 for a
			// null string.
			this.TitleW = Convert.ToInt16(sw);

			// The tab order is UserEdit 0, PassEdit 1, SavePassbtn 2, OK 3, Cancel 4 and Close 5.
			// The last increment leaves TabI at 6, which nothing uses.
			int TabI = 0;
			//テキストエリアタブインデックス
			UserEdit.TabIndex = TabI;
			TabI++;
			PassEdit.TabIndex = TabI;
			TabI++;
			SavePassbtn.TabIndex = TabI;
			TabI++;
			OKbtn.TabIndex = TabI;
			TabI++;
			Cancelbtn.TabIndex = TabI;
			TabI++;
			Closebtn.TabIndex = TabI;
			TabI++;

            this.Activated += new EventHandler(CDDBPassword_Activated);
            this.Deactivate += new EventHandler(CDDBPassword_Deactivate);

			// Size was assigned earlier in the constructor, before this handler was attached, so
			// that assignment does not lay out the check button.
			this.Resize += new EventHandler(CDDBPassword_Resize);
		}
        


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			//追加 30/05/06 OS1分解能対策
			this.AutoScaleMode = AutoScaleMode.None;
			//----------	
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(341, 197);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString(@"CDRip_Menu_ProxySet");
			this.Text = MnResource.GetString(@"CDRip_Menu_ProxySet");

			this.Paint += new PaintEventHandler(SettingCD_Paint);
		}


		/// <summary>
		/// 静的データ作成
		/// </summary>
		protected override void StaticDataMake()
		{
			// The base class builds its own static data first.
			base.StaticDataMake();

			//画像を取得
			Image mixBaseImg;
			Rectangle mixImgRect;
			Image BaseImg = MnResource.GetPicture(@"tripartition_png");

			//ウインドウパネルを作成
			mixBaseImg = MnControl.Lib.MnPaintLib.CreateClipImage(BaseImg, 0 * ColDef.BITMAP_ZOOM, 64 * ColDef.BITMAP_ZOOM,
				26 * ColDef.BITMAP_ZOOM, 26 * ColDef.BITMAP_ZOOM);
			// The panel covers (11, 33, 319, 119) scaled by zoom. It is drawn from a 26×26 tile
			// with 8 passed as the frame parameter.
			mixImgRect = new Rectangle((11) * ColDef.BITMAP_ZOOM, (33) * ColDef.BITMAP_ZOOM,
				(319) * ColDef.BITMAP_ZOOM, 119 * ColDef.BITMAP_ZOOM);
			PanelBackGround = new MnControl.Lib.MnFrameShadow(mixBaseImg, 8, mixImgRect);

			//!< ユーザー名の入力枠
			mixBaseImg = MnControl.Lib.MnPaintLib.CreateClipImage(BaseImg, 80 * ColDef.BITMAP_ZOOM, 0,
				26 * ColDef.BITMAP_ZOOM, 24 * ColDef.BITMAP_ZOOM);

			// Both input frames reuse the same 26×24 clip at (80, 0), tiled with an 8-wide part
			// size. The user frame is at Y 50 and the password frame 36 rows lower, at Y 86.
			mixImgRect = new Rectangle((136) * ColDef.BITMAP_ZOOM, (50) * ColDef.BITMAP_ZOOM,
				(173) * ColDef.BITMAP_ZOOM, mixBaseImg.Height);
			UserNameArea = new MnControl.Lib.MnImageLine(mixBaseImg, new Size(8 * ColDef.BITMAP_ZOOM, mixBaseImg.Height),
				mixImgRect, MnControl.Lib.MnImageLine.DrawDirection.Horizon);

			//!< パスワードの入力枠
			mixBaseImg = MnControl.Lib.MnPaintLib.CreateClipImage(BaseImg, 80 * ColDef.BITMAP_ZOOM, 0,
				26 * ColDef.BITMAP_ZOOM, 24 * ColDef.BITMAP_ZOOM);

			mixImgRect = new Rectangle((136) * ColDef.BITMAP_ZOOM, (86) * ColDef.BITMAP_ZOOM,
				(173) * ColDef.BITMAP_ZOOM, mixBaseImg.Height);
			PasswordArea = new MnControl.Lib.MnImageLine(mixBaseImg, new Size(8 * ColDef.BITMAP_ZOOM, mixBaseImg.Height),
				mixImgRect, MnControl.Lib.MnImageLine.DrawDirection.Horizon);
		}


		/// <summary>
		/// OnPaintメッセージはじめ
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Drawing of the panel, labels and frames is done by SettingCD_Paint, which is
			// attached to the Paint event.
			base.OnPaint(pe);
		}


        private void SettingCD_Paint(object sender, PaintEventArgs e)
    {
		//ウインドウパネル
		PanelBackGround.ShadowFillPaint(e.Graphics);

		FontFamily fonta = new FontFamily("Arial");
		System.Drawing.Font BasicFont = new Font(fonta, 12, FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		//タイトル文字を取得
		string StringUser = MnResource.GetString("CDDB_UserName");
		// Label positions are fixed pixels that are not multiplied by BITMAP_ZOOM. At zoom 1, Y 54
		// and Y 90 fall 4 px below the tops of the user and password frames.
		e.Graphics.DrawString(StringUser, BasicFont, new SolidBrush(ColDef.DLG_STATIC_BLACK), 28, 54);

		//タイトル文字を取得
		string StringPassword = MnResource.GetString("CDDB_Password");
		e.Graphics.DrawString(StringPassword, BasicFont, new SolidBrush(ColDef.DLG_STATIC_BLACK), 28, 90);

		//!< 名前の入力枠
		UserNameArea.LinePaint(e);
		// The frames are painted after the labels and the panel shadow.
		PasswordArea.LinePaint(e);
    }


		/// <summary>
		/// パーツマネージャーのクリックイベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(Object sender, System.EventArgs e)
		{
			// The sender is cast to MnButton and dispatched on the part name from the XML. After
			// OK, the caller can read UserName, Password and SavePass from the closed dialog.
			switch (((MnButton)sender).Name)
			{
				case "PassOK":	// OKボタン

					this.DialogResult = DialogResult.OK;
					this.Close();

					break;

				case "PassCancel":	// Cancelボタン
				// The close button behaves exactly like Cancel.
				case "PassClose":	// Cancelボタン

					this.DialogResult = DialogResult.Cancel;
					this.Close();

					break;

				default:
					// Any other part name is ignored.
					break;
			}
		}

        public String Password
        {
            get { return PassEdit.Text; }
            set { PassEdit.Text = value; }
        }

		/// <summary>
		/// ユーザー名
		/// </summary>
		public String UserName
		{
			get { return UserEdit.Text; }
			set { UserEdit.Text = value; }
		}

        public Boolean SavePass
        {
            get
            {
                // Any status other than On, compared as integers, reads as false.
                if ((int)(SavePassbtn.CheckStatus) == (int)MnOnOffButton.BtnStatus.On)
                    return true;
                else
                    return false;
                
            }
            set
            {
                // False sets Off, so the button never reaches any third state through this setter.
                if (value == true)
                    SavePassbtn.CheckStatus = MnOnOffButton.BtnStatus.On;
                    
                else
                    SavePassbtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
            }
        }

		void CDDBPassword_Activated(object sender, EventArgs e)
		{           
            Closebtn.BackColor = Common.ColDef.DLG_BARCOLOR_LGRAY;
            this.Invalidate();

		}
		void CDDBPassword_Deactivate(object sender, EventArgs e)
		{
            // When the dialog loses focus, the close button takes the LGRAYD colour, and the form
            // is repainted to show it.
            Closebtn.BackColor = Common.ColDef.DLG_BARCOLOR_LGRAYD;
            this.Invalidate();
         
		}

		void CDDBPassword_Resize(object sender, EventArgs e)
		{
			//チェックボックス サイズと位置
			SavePassbtn.Location = new Point(32, 120);

			SizeF textSize;
			Graphics g = Graphics.FromHwnd(Handle);
			// The text is measured with a maximum width of Width − 50. The button is then made 30
			// px wider than the text. For example, a measured width of 120.4 gives 120 + 30 = 150
			// px, and the height is truncated to an int.
			textSize = g.MeasureString(SavePassbtn.OnText, Font, new SizeF( Width - 50, Height));
			SavePassbtn.Size = new Size((int)textSize.Width + 15 + 15, (int)textSize.Height);
		}

		/// <summary>
		/// チェックボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void SavePassbtn_BackDraw(object sender, PaintEventArgs e)
		{
			Point DrawPoint = SavePassbtn.Location;

			Point turnpoint = new Point(DrawPoint.X, SavePassbtn.Location.Y);
			
			// The button's own location and size are passed, together with the form height, to the
			// shared helper. It paints the blue background behind the check button.
			DialogScreen2.CntrlBlueBackDraw(turnpoint, SavePassbtn.Size, e.Graphics, this.Height);

		}

	}
}
