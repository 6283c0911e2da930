/*
 * Shows a hand-drawn message box: a shadowed frame, one of three icons, and wrapped message text,
 * with two configurable result buttons and a close button taken from an XML parts layout. The
 * constructor sets up styles and font, builds the parts manager, fetches and configures the
 * buttons, wires the button and window events, and then computes the frame geometry. Each paint
 * draws the frame, icon and text, and calls CalcBoxSize, which enlarges the window in at most two
 * steps when the text does not fit. A press followed by a release on a managed button maps that
 * button to a DialogResult and closes the dialog.
 */
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class MessageBoxDlg : NordaLio.MusicServer.Appli.NorvoLio.Screen.DialogScreen2
	{
		private System.ComponentModel.Container components = null;

		private NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager PartsMan;		// COMPARTS管理オブジェクト
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton B1btn;					// 中止ボタン
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton B2Btn;					// OKボタン
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton Closebtn;			// Closeボタン

		private string MessageStr;					// メッセージ文字列
		/// <summary>
		/// Stays at the field default 0 (Warning) when the constructor gets a code other than "W",
		/// "E" or "I", because the switch has no default case.
		/// </summary>
		private int	IconType;								// アイコンタイプ(0=Warning, 1=Error 2=Information)
		private System.Windows.Forms.DialogResult	B1,				// Cancela Buttondown時のリザルトコード
																							B2;				// OKButtondown時のリザルトコード

		/// <summary>
		/// Set on press and cleared before acting on release, so a release with no preceding press
		/// is ignored and one press closes the dialog once.
		/// </summary>
		private bool BtnDownF;																			// ボタンダウン受付フラグ

		// 枠描画用
		private NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnFrameShadow Frame;
		private System.Drawing.Rectangle FrameRect;										// 枠矩形

		// 共通イメージ
		static private System.Drawing.Image Frameimg;										// キャンセルDLG枠
		/// <summary>
		/// Cached for the frame corner size (FrameimgW - 2) / 3; a 26-pixel-wide image gives (26 -
		/// 2) / 3 = 8.
		/// </summary>
		static int FrameimgW;
		static private System.Drawing.Image Warningimg;									// Warningアイコン
		static private System.Drawing.Image Infomationimg;							// Informetionアイコン
		static private System.Drawing.Image Errorimg;										// Errorアイコン

		/// <summary>
		/// Counts how often CalcBoxSize found the text too large: the first time picks 336x211,
		/// every later time 400x240.
		/// </summary>
		private int Retime;

		//-------------------
		//コンストラクタ
		//-------------------
		static MessageBoxDlg()
		{
			// Runs once for the type, so every instance draws with the same clipped frame and icon
			// images.
			System.Drawing.Image img1;
	
			img1 = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetPicture("tripartition_png");
			Frameimg = NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnPaintLib.CreateClipImage(img1, 64, 64, 26, 26);
			FrameimgW = Frameimg.Width;
			img1 = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetPicture("icon_png");
			System.Drawing.Image img2 = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetPicture("icon_add_png");
			Warningimg = NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnPaintLib.CreateClipImage(img1, 184, 88, 26, 24);
			Infomationimg = NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnPaintLib.CreateClipImage(img1, 184, 56, 30, 30);
			Errorimg = NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnPaintLib.CreateClipImage(img2, 0, 0, 24, 24);
		}
		
		//----------------------------------------------------------------
		//コンストラクタ
		//
		//	b1name : "" = 不要とする
		//
		//----------------------------------------------------------------
		public MessageBoxDlg(string titlestr, string messagestr, string iconType,
					System.Windows.Forms.DialogResult b1, string b1name, System.Windows.Forms.DialogResult b2, string b2name)
			: base(272, 182)
		{
			// Must be set before InitializeComponent, which copies TitleStr into Name and Text.
			TitleStr = titlestr;
			MessageStr = messagestr;
			B1 = b1;
			B2 = b2;
			switch (iconType)
			{
				case "W":
					IconType = 0;
					break;
				case "E":
					IconType = 1;
					break;
				case "I":
					IconType = 2;
					break;
			}
      
			// Same size as passed to the base constructor, so StaticDataMake below starts from
			// 272x182.
			this.Size = new System.Drawing.Size(272,182);

			InitializeComponent();

			this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			System.Drawing.FontFamily ff = new System.Drawing.FontFamily("Arial");
			Font = new System.Drawing.Font(ff, 14.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

			// コンポーネントマネージャークラスの登録
			try
			{
				// The layout section "FileImportMessageDlg" of Dlg.xml supplies the buttons
				// fetched below; if loading throws, only a trace line is written.
				System.IO.Stream sfd = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetXml("Dlg.xml");
				PartsMan = new NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager(this, sfd, "FileImportMessageDlg");
				// The stream is closed only after the manager has been built from it.
				sfd.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// コンポーネントマネージャーから転送キャンセルボタンオブジェクトのインスタンスの取得
			B1btn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)(PartsMan.GetPartsObj("abortbtn"));
			B2Btn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)(PartsMan.GetPartsObj("okbtn"));
			B1btn.ButtonName = b1name;
			B2Btn.ButtonName = b2name;
			// An empty b1name hides B1, leaving only B2 and the close button.
			if (b1name == "")
				B1btn.Visible = false;
			// コンポーネントマネージャークラスの登録（キャンセルダイアログ)
			Closebtn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)(PartsMan.GetPartsObj("closebtn"));
			Closebtn.BackColor = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.DLG_BARCOLOR_LGRAY;

			// コンポーネントマネージャークラスのボタンダウン時の処理の登録
			PartsMan.MnButtonStartEvent += new System.EventHandler(this.PartsMan_MnButtonStartEvent);
			// コンポーネントマネージャークラスのボタンアップ時の処理の登録
			PartsMan.MnButtonEndEvent += new System.EventHandler(this.PartsMan_MnButtonEndEvent);
			StaticDataMake();

			base.Resize += new System.EventHandler(this.MessageDlg_Resize);
			base.Activated += new System.EventHandler(this.MessageDlg_Activated);
			base.Deactivate += new System.EventHandler(this.MessageDlg_Deactivate);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MessageDlg_Paint);
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			base.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			this.Name = TitleStr;
			this.Text = TitleStr;
		}
		#endregion

		// 静的データ作成メソッド
		protected override void StaticDataMake()
		{
			base.StaticDataMake();

			// Inset of 11 on the left and 12 on the right, 33 on top and 46 at the bottom for the
			// buttons; at 272x182 this gives a 249x103 rectangle at (11, 33).
			this.FrameRect = new System.Drawing.Rectangle(new System.Drawing.Point(11, 33), new System.Drawing.Size(this.Width - 23, this.Height - 79));
			this.Frame = new NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnFrameShadow(Frameimg, (FrameimgW - 2) / 3, this.FrameRect);
		}

		// サイズ変更
		private void MessageDlg_Resize(object sender, System.EventArgs e)
		{
			StaticDataMake();
			// B1 goes 5 pixels left of B2's Left as read here, before the next line moves B2 to 11
			// pixels from the right and bottom edges.
			this.B1btn.Location = new System.Drawing.Point(this.B2Btn.Left - (B1btn.Width + 5), this.Height - (this.B2Btn.Height + 11));
			this.B2Btn.Location = new System.Drawing.Point(this.Width - (this.B2Btn.Width + 11), this.Height - (this.B2Btn.Height + 11));
			this.Closebtn.Location = new System.Drawing.Point(this.Width - (this.Closebtn.Width + 2), 3);
		}

		// アクティベイト
		private void MessageDlg_Activated(object sender, System.EventArgs e)
		{
			// Light gray while active, the darker gray on Deactivate; Invalidate repaints the
			// dialog with the new colour.
			Closebtn.BackColor = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}

		// アクティベイトでない
		private void MessageDlg_Deactivate(object sender, System.EventArgs e)
		{
			Closebtn.BackColor = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		// 全行再描画
		private void MessageDlg_Paint(object  sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Brush brush1 = new System.Drawing.SolidBrush(NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.PANEL_STRING_BLACK);

			this.Frame.ShadowFillPaint(e.Graphics);																					// 枠表示

			// アイコンと文字の表示
			switch (IconType)
			{
				// Warning and Error share one layout: icon at (29, 59), text from x=62 with width
				// FrameRect.Width - 70. Info uses a 30-pixel icon, so its text starts at 77 with
				// width - 85.
				case 0:			// Warn
					// The box measured here is the same one drawn below; at 272x182 it is 179x43.
					CalcBoxSize(FrameRect.Width - 70, FrameRect.Height - 60);
					e.Graphics.DrawImage(Warningimg, 29, 59, Warningimg.Width, Warningimg.Height);
					e.Graphics.DrawString(MessageStr, Font, brush1, new System.Drawing.Rectangle(62, 64, FrameRect.Width - 70, FrameRect.Height - 60)); 
					break;
				case 1:			// Error
					CalcBoxSize(FrameRect.Width - 70, FrameRect.Height - 60);
					e.Graphics.DrawImage(Errorimg, 29, 59, Errorimg.Width, Errorimg.Height);
					e.Graphics.DrawString(MessageStr, Font, brush1, new System.Drawing.Rectangle(62, 64, FrameRect.Width - 70, FrameRect.Height - 60)); 
					break;
				case 2:			// Info
					CalcBoxSize(FrameRect.Width - 85, FrameRect.Height - 60);
					e.Graphics.DrawImage(Infomationimg, 38, 59, Infomationimg.Width, Infomationimg.Height);
					e.Graphics.DrawString(MessageStr, Font, brush1, new System.Drawing.Rectangle(77, 64, FrameRect.Width - 85, FrameRect.Height - 60));
					break;
			}
		}

		/// <summary>
		/// Measures the message within w by h. When it overflows, the window grows; the Size change
		/// raises Resize, which rebuilds FrameRect, and Invalidate triggers a new paint that
		/// measures again against the larger frame.
		/// </summary>
		private void CalcBoxSize(int w, int h)
		{
			System.Drawing.Graphics dispGraph = System.Drawing.Graphics.FromHwnd(this.Handle); ;
			System.Drawing.SizeF strS = dispGraph.MeasureString(MessageStr, Font, new System.Drawing.SizeF(w, h));
			System.Diagnostics.Trace.WriteLine("FrameRect:" + this.FrameRect);
			System.Diagnostics.Trace.WriteLine("strS:" + strS);
			// Overflow means a truncated width beyond w, or a height reaching h. At 336x211 the
			// frame becomes 313x132 and the Warning text box 243x72; at 400x240 they become
			// 377x161 and 307x101.
			if (((int)strS.Width > w) || ((int)strS.Height >= h))
			{
				this.Retime++;
				System.Drawing.Size oldSize = this.Size;
				if (Retime == 1)
					this.Size = new System.Drawing.Size(336, 211);
				else
					this.Size = new System.Drawing.Size(400, 240);
				this.B1btn.Location = new System.Drawing.Point(this.B2Btn.Left - (B1btn.Width + 5), this.Height - (this.B2Btn.Height + 11));
				this.B2Btn.Location = new System.Drawing.Point(this.Width - (this.B2Btn.Width + 11), this.Height - (this.B2Btn.Height + 11));
				// Once the window is already 400x240, a further overflow sets the same size, so no
				// repaint is requested and painting stops repeating.
				if (this.Size != oldSize)
					this.Invalidate();
			}
		}

		// コンポーネントマネージャーのボタンダウンイベント処理
		private void PartsMan_MnButtonStartEvent(object sender, System.EventArgs e)
		{
			BtnDownF = true;
		}

		// コンポーネントマネージャーのボタンアップイベント処理
		private void PartsMan_MnButtonEndEvent(object sender, System.EventArgs e)
		{
			if (!BtnDownF)
				return;
			BtnDownF = false;
			// The released button is found by its parts name; any other name leaves DialogResult
			// unchanged, but the dialog still closes.
			switch (((NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)sender).Name)
			{
				case "abortbtn":
					this.DialogResult = this.B1;
					break;

				case "okbtn":
					this.DialogResult = this.B2;
					break;

				// The close button always yields Cancel, whatever results were passed for B1 and
				// B2.
				case "closebtn":
					this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					break;
			}
			this.Close();
		}
	}
}
