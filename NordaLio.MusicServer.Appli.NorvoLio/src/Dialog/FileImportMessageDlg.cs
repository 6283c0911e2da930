/*
 * Shows a borderless message dialog for a file import problem. A shadowed frame holds the given
 * path text, and an error message picked from the ErrorCode is drawn under it. OK, Abort and Close
 * buttons and an on/off button come from the Dlg.xml layout. The caller's h grows the dialog and
 * its frame by however much it exceeds 77. The three buttons set DialogResult to OK, Cancel or
 * Abort, and CheckStatus exposes the on/off button's state.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// ダイアログメッセージ表示
	/// </summary>
	public class FileImportMessageDlg: DialogScreen2
	{

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;
		#region 定数
		#endregion
		#region staticデータ
		#endregion
		#region メンバ変数
		MnPartsManager PartsMan;
		ToolTip ScreenTool;

		MnButton OKbtn;				//ＯＫボタン
		MnButton Abortbtn;			//取消ボタン
		MnButton Closebtn;			//閉じるボタン
		MnOnOffButton ShowMsgbtn;
		string	PathStr;
		//
		ErrorCode Error;
		int stringHeight;
		MnFrameShadow Frame;

		Rectangle FrameRect;
		static Image Frameimg;
		static int FrameimgW;
		int height;

		#endregion

		/// <summary>
		/// Cut once for all instances; the clip's width later gives MnFrameShadow's second argument
		/// as (width - 2) / 3, which is 8 for a 26-pixel-wide clip.
		/// </summary>
		static FileImportMessageDlg()
		{
			Image img = MnResource.GetPicture("tripartition_png");
			Frameimg = (Bitmap)MnPaintLib.CreateClipImage(img,64,64,26,26);
			FrameimgW = Frameimg.Width;
		}
		/// <summary>
		/// コンストラクタ　コンスト.
		/// </summary>
		public FileImportMessageDlg(string str,ErrorCode error ,int w , int h) : base(352, 182)
		{

			PathStr = str;
			Error = error;

            stringHeight = h;
            // Only the part of h above 77 is added; with h = 100, height is 23 and the dialog is
            // 240 + 23 = 263 pixels tall, and when h is 77 or less, height stays 0.
            if (stringHeight > 77)
            {
                height = stringHeight - 77;
                
            }

			this.Size = new Size(w, 240 + height);


			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The form paints itself into a double buffer inside WM_PAINT, which avoids flicker
			// from a separate background erase.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint|ControlStyles.UserPaint|ControlStyles.DoubleBuffer, true);

			//構成ファイルからコントロールデータをクラスに展開する
			FontFamily fontf = new System.Drawing.FontFamily("Arial");
			Font = new Font(fontf,14,FontStyle.Regular,GraphicsUnit.Pixel);
			Stream strm = null;
			// Parts are built from the FileImportMessageDlg section of Dlg.xml; a failure here
			// only writes a trace line.
			try{
				strm = MnResource.GetXml("Dlg.xml");
				PartsMan = new MnPartsManager(this, strm, "FileImportMessageDlg");
				strm.Close();
			}
			catch{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			OKbtn = (MnButton)PartsMan.GetPartsObj("okbtn");
			Closebtn = (MnButton)PartsMan.GetPartsObj("closebtn");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			Abortbtn = (MnButton)PartsMan.GetPartsObj("abortbtn");
			ShowMsgbtn = (MnOnOffButton)PartsMan.GetPartsObj("show");
			ShowMsgbtn.OnText = MnResource.GetString("Dlg_AbortMessage");
			ShowMsgbtn.OffText = MnResource.GetString("Dlg_AbortMessage");
			// The button spans the dialog width minus 24 pixels; its on and off texts use the same
			// resource string, so only the check state changes.
			ShowMsgbtn.Size = new Size(Width - 24, 20);
			ShowMsgbtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			Controls.Add(ShowMsgbtn);

			Abortbtn.ButtonName = MnResource.GetString("Dlg_Abort");
			OKbtn.ButtonName = MnResource.GetString("Dlg_OK");

			PartsMan.MnButtonEndEvent += new EventHandler(Btn_MnButtonClickEvent);

			Image tilefile		  = MnResource.GetPicture("dialog_bar_e_png");
			TileimgA =  (Bitmap)MnPaintLib.CreateClipImage(tilefile,576,48,190,22);
			Tileimg  =  (Bitmap)MnPaintLib.CreateClipImage(tilefile,576,72,190,22);
			TitleStr = MnResource.GetString("Message");
			string TitleW_Str = MnResource.GetString("IMPORTFILES_Width");
			// The title width comes from a resource string, and Convert.ToInt16 throws if that
			// string is not a number.
			TitleW = System.Convert.ToInt16(TitleW_Str);
			// Called directly here, because the size was set above before the Resize handler was
			// attached.
			StaticDataMake();
			this.Resize += new EventHandler(MessageDlg_Resize);
			this.Activated += new EventHandler(MessageDlg_Activated);
			this.Deactivate += new EventHandler(MessageDlg_Deactivate);
			this.Paint += new PaintEventHandler(MessageDlg_Paint);
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(this.Closebtn,MnResource.GetString("Tool_DialogCloseBtn"));
			ScreenTool.SetToolTip(this.OKbtn,MnResource.GetString("Tool_OKBtn"));

			this.ShowMsgbtn.BackDraw +=new MnOnOffButton.BackDrawEventHandler(ShowMsgbtn_BackDraw);

		}
		/// <summary>
		/// Clean up any resources being used.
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

		private void InitializeComponent()
		{
			// 
			// FileImportMessageDlg
			// 

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			MaximizeBox=false;
			MinimizeBox=false;
			//パラメータを反映させる
			this.Name = MnResource.GetString("Message");
			this.Text = MnResource.GetString("Message");
		} 
		/// <summary>
		/// The frame sits 11 pixels in from each side and 33 from the top, with height 105 plus the
		/// extra height; with h = 100 it is 128 pixels tall. Base data is built first.
		/// </summary>
		protected override void StaticDataMake()
		{
			base.StaticDataMake();
			FrameRect = new Rectangle(new Point(11, 33), new Size(Width - 22, 105 + height));
			Frame = new MnFrameShadow(Frameimg,(FrameimgW-2)/3,FrameRect);
		}


		/// <summary>

		/// タイトルボタンクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			// Buttons are told apart by their Name, which must match okbtn, closebtn or abortbtn;
			// any other name leaves DialogResult unchanged.
			switch(((MnButton)sender).Name)
			{
				case "okbtn":
					DialogResult = DialogResult.OK;
					break;
				case "closebtn":
					DialogResult = DialogResult.Cancel;
					break;
				case "abortbtn":
					DialogResult = DialogResult.Abort;
					break;

			}

		}

		#region ウィンドウ内関連
		/// <summary>
		/// ウィンドウの大きさが変わったとき
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MessageDlg_Resize(object sender, EventArgs e)
		{
			// The frame is rebuilt first so the on/off button can be placed 32 pixels below its
			// new bottom edge. OK sits 11 pixels from the bottom right, Abort 6 pixels to its left
			// on the same row, and Close 3 pixels from the top right.
			StaticDataMake();
			OKbtn.Location    = new Point(Width-(OKbtn.Width+11),   Height-(OKbtn.Height+11));
			Abortbtn.Location = new Point(OKbtn.Left-(Abortbtn.Width+6),Height-(OKbtn.Height+11));
			Closebtn.Location = new Point(Width-(Closebtn.Width+3) ,3);
			ShowMsgbtn.Location = new Point(Frame.DrawRect.Left, Frame.DrawRect.Bottom + 32);
		}

		/// <summary>
		/// アクティブになったとき
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MessageDlg_Activated(object sender, EventArgs e)
		{
			// The Close button background switches between two gray shades as the dialog gains or
			// loses focus, and the dialog then repaints.
			this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			Invalidate();
		}

		/// <summary>
		/// 非アクティブになったとき
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MessageDlg_Deactivate(object sender, EventArgs e)
		{
			this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			Invalidate();
		}

		private void MessageDlg_Paint(object sender, PaintEventArgs e)
		{
			Brush b = new SolidBrush(ColDef.PANEL_STRING_BLACK);
			Frame.ShadowFillPaint(e.Graphics);
			// The path text wraps inside the frame, 10 pixels in from the left and 14 from the
			// top, with 20 pixels taken off its width and 28 off its height.
			e.Graphics.DrawString(PathStr, Font, b, new RectangleF(Frame.DrawRect.Left + 5 + 5, Frame.DrawRect.Top + 5 + 9, Frame.DrawRect.Width -20, Frame.DrawRect.Height - 28));
			// File_Err0 is shown for any code other than the three handled below.
			string disp_str = MnResource.GetString("File_Err0");
			switch (Error)
			{
				case ErrorCode.TrackMaxOver:
					disp_str = MnResource.GetString("VErr_TrackMaxOver");
					break;
				case ErrorCode.PassLimitOver:
					disp_str = MnResource.GetString("VErr_PassLimitOver");
					break;
				case ErrorCode.AlreadyExist:
					disp_str = MnResource.GetString("VErr_AlreadyExist");
					break;
			}
			// Measured so the message can be right-aligned, ending 10 pixels from the dialog's
			// right edge and 5 pixels under the frame.
			SizeF size = e.Graphics.MeasureString(disp_str, Font, new Size(Width, Height));
			e.Graphics.DrawString(disp_str, Font, b, new Rectangle(Width - (int)size.Width - 10, FrameRect.Bottom + 5,Width,Height));
		}


		/// <summary>
		/// Lets the caller set the on/off button before showing the dialog and read the user's
		/// choice afterwards.
		/// </summary>
		public MnOnOffButton.BtnStatus CheckStatus
		{
			get
			{
				return this.ShowMsgbtn.CheckStatus;
			}
			set
			{
				this.ShowMsgbtn.CheckStatus = value;
			}
		}

		/// <summary>
		/// ボタンの背景を描画する(白色)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ShowMsgbtn_BackDraw(object sender, PaintEventArgs e)
		{
			// The white background is drawn at the button's own position and size, with the dialog
			// height passed on to the base helper.
			Point start_loc = new Point(ShowMsgbtn.Location.X,ShowMsgbtn.Location.Y);
			CntrlWhiteBackDraw(start_loc, ShowMsgbtn.Size, e.Graphics,this.Height);
		}
		#endregion

	}
}
