/*
 * Shows a borderless confirmation dialog with a question-mark icon, a prompt text and OK, Cancel
 * and Close buttons. The constructor fixes the size and font, clips title, frame and icon images
 * out of larger resource pictures, and then builds the buttons from the "DlgBase2" entry of the
 * "Dlg.xml" parts definition. Each repaint draws a shadowed frame, the prompt and the icon. One
 * shared click handler turns the button's name into DialogResult, and Close counts as Cancel.
 * Activation and deactivation only recolour the Close button and repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// StationRemove : WEBラジオのステーション削除
	/// </summary>
	public class StationDelete : DialogScreen2
	{
		#region メンバー

		private System.ComponentModel.Container components = null;					// Form用部品

		private Image	QuestionImage;												// クエスチョンマーク
		private MnPartsManager			PartsMan;									// パーツライブラリーマネージャー
		private MnButton OKbtn, Cancelbtn, Closebtn;								// ボタンパーツ
		/// <summary>
		/// Static, so every instance shares it and each construction replaces it through
		/// StaticDataMake.
		/// </summary>
		private static Image	TreeFrameImage;										// ツリー部表示枠の枠画像
		/// <summary>
		/// Width of the clipped 26x26 frame image, so 26; the paint step divides it into three
		/// segments.
		/// </summary>
		private static int		TreeFrameImageW;									// 三分割画像の合計幅
		private MnFrameShadow	TreeFrame;											// ツリー部表示枠
		#endregion

		#region StationDelete(コンストラクタ)
		/// <summary>
		/// StationDelete
		/// </summary>
		public StationDelete() : base(272, 182)
		{
			this.Size = new System.Drawing.Size(272, 182);
			FontFamily ff = new FontFamily("Arial");
			this.Font = new Font(ff, 14, FontStyle.Regular, GraphicsUnit.Pixel);

			InitializeComponent();

			// 静的なデータの作成
			StaticDataMake();
			// Must run before the Activated and Deactivate handlers are attached, because both
			// handlers use Closebtn, which this call creates.
			StationDelete_Paint_Base();	// ベース表示

			this.Activated += new EventHandler(StationDelete_Activated);
			this.Deactivate += new EventHandler(StationDelete_Deactivate);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Dispose
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StationRemove";
			this.Text = "StationRemove";
			this.Paint += new PaintEventHandler(StationDelete_Paint);
		}
		#endregion

		#region 初期データ作成
		/// <summary>
		/// 初期データ作成
		/// </summary>
		protected override void StaticDataMake()
		{
			base.StaticDataMake();

			// タイトル画像系
			Image timg = MnResource.GetPicture("dialog_bar_e_png");
			Tileimg  = MnPaintLib.CreateClipImage(timg,576,168,80,22); 
			TileimgA = MnPaintLib.CreateClipImage(timg,576,144,80,22); 
			TitleStr = MnResource.GetString("WebRadio_StationRemove"); 
			string temp =  MnResource.GetString("STATION_Width");
			// Convert.ToInt16 throws if the resource string is not numeric; the title width is
			// that number minus 3.
			TitleW = Convert.ToInt16(temp) - 3;

			// 表示枠
			Image timg2 = MnResource.GetPicture("tripartition_png");
			TreeFrameImage  = MnPaintLib.CreateClipImage(timg2,64,64,26,26); 
			TreeFrameImageW = TreeFrameImage.Width;

			// BITMAPイメージ作成
			Image cImage2 = MnResource.GetPicture("icon_png");
			QuestionImage = MnPaintLib.CreateClipImage(cImage2,182,55,33,31);
		}
		#endregion

		#region StationDelete描写イベント（ベース＋画像系)
		/// <summary>
		/// 描写イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StationDelete_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//表示枠部の作成
			Rectangle rect1 = new Rectangle(11, 32, this.Width-22, this.Height - 78);  
			// For the 272x182 form, rect1 is (11, 32, 250, 104), and this copy is one pixel taller
			// (height 105) so that the frame's horizontal edge is fully drawn.
			Rectangle rectpos1  = new Rectangle(rect1.X,rect1.Y,rect1.Width,rect1.Height+1);				// 横枠は外枠書くので+1・・・・・
			// Segment width is (26 - 2) / 3 = 8, which leaves a one-pixel gap between the three
			// segments of the frame pattern.
			TreeFrame  = new MnFrameShadow(TreeFrameImage,(TreeFrameImageW - 2)/3,rectpos1);		// 枠のパターンを３分割して更に間に隙間を作る。影作成
			TreeFrame.ShadowFillPaint(e.Graphics);
				
			string wk = MnResource.GetString("WebRadio_StationDelete");
			StringFormat strf4 = new StringFormat();
			strf4.LineAlignment = StringAlignment.Center;
			strf4.Alignment     = StringAlignment.Near;
			strf4.FormatFlags   = StringFormatFlags.LineLimit;
			// The text box starts at x 64, right of the icon drawn at x 25, and is 250 - 50 = 200
			// wide and 60 high; LineLimit keeps partially visible lines out, and the text is
			// centred vertically.
			e.Graphics.DrawString( wk, this.Font, new SolidBrush(ColDef.STRING_BLACK), new RectangleF(64,56,rect1.Width-50,60), strf4);
			e.Graphics.DrawImage(QuestionImage, 25,71);
		}
		#endregion

		#region StationDelete描写イベント(ベース部)
		/// <summary>
		/// StationDelete描写(ベース部)
		/// </summary>
		private void StationDelete_Paint_Base()
		{
			// 部品作成
			try{
				System.IO.Stream stream = MnResource.GetXml("Dlg.xml"); 
				PartsMan = new MnPartsManager(this,stream,"DlgBase2");
				stream.Close();
			}catch{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// Part names carry surrounding spaces and must match both the XML definition and the
			// case labels in the click handler exactly.
			OKbtn      = (MnButton)PartsMan.GetPartsObj(" OK ");
			OKbtn.ButtonName = MnResource.GetString("Dlg_OK");
			Cancelbtn  = (MnButton)PartsMan.GetPartsObj(" Cancel ");
			Cancelbtn.ButtonName = MnResource.GetString("Dlg_Cancel");
			Closebtn   = (MnButton)PartsMan.GetPartsObj(" Close ");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;

			// 共通のクリックイベント（１つのメソッドを共通利用する）
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);
		}
		#endregion

		#region OK/Closeボタンのクリックイベント
		/// <summary>
		/// OK/Closeボタンのクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			MnButton mbtn = (MnButton)sender;
			// An unrecognised name leaves DialogResult unchanged, so the dialog stays open;
			// setting DialogResult closes a dialog shown modally.
			switch(mbtn.Name){
				case " OK ":
					DialogResult = DialogResult.OK;
					break;
				case " Cancel ":
					DialogResult = DialogResult.Cancel;
					break;
				// Closeした時はCancel扱い
				case " Close ":
					DialogResult = DialogResult.Cancel;
					break;
				default:
					break;
			}
		}
		#endregion

		#region StationDeleteActivated
		/// <summary>
		/// StationDeleteActivated
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StationDelete_Activated(object sender, EventArgs e)
		{
			// The lighter bar colour marks the active dialog; Invalidate repaints so the change
			// shows at once.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}
		#endregion

		#region StationDeleteDeactivate
		/// <summary>
		/// StationDeleteDeactivate
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StationDelete_Deactivate(object sender, EventArgs e)
		{
			// On deactivation the Close button switches to the other bar colour, and the form
			// repaints.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}
		#endregion

	}
}
