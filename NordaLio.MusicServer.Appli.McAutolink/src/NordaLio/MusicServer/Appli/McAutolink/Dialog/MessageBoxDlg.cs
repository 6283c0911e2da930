// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/Dialog/MessageBoxDlg.cs, namespace renamed.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McAutolink.MnControl;
using NordaLio.MusicServer.Appli.McAutolink.Common;
using NordaLio.MusicServer.Appli.McAutolink.MnControl.Lib;
using NordaLio.MusicServer.Appli.McAutolink.Resource;
using NordaLio.MusicServer.Appli.McAutolink.Screen;

namespace NordaLio.MusicServer.Appli.McAutolink.Dialog
{
	/// <summary>
	/// Modal message dialog with up to two caller-defined buttons and a close button. Each button
	/// sets DialogResult to the value the caller supplied for it, or to Cancel for the close
	/// button.
	/// </summary>
	public class MessageBoxDlg : DialogScreen2
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		///
		private System.ComponentModel.Container components = null;
		private MnPartsManager PartsMan;
		MnButton B1btn;
		MnButton B2Btn;
		MnButton Closebtn;
		string MessageStr;

		/// <summary>
		/// Values are 0 for warning, 1 for error and 2 for information. MessageDlg_Paint uses this
		/// value to pick the icon and the text layout.
		/// </summary>
		int IconType;		
		DialogResult B1;
		DialogResult B2;

		MnFrameShadow	Frame;
		Rectangle FrameRect;

		/// <summary>
		/// These images are shared by every instance and are loaded once, in the static
		/// constructor.
		/// </summary>
		static Image Frameimg;
		static int FrameimgW;
		static Image Warningimg;
		static Image Infomationimg;
		static Image Errorimg;
		/// <summary>
		/// Counts how many times CalcBoxSize found the message too big. The first overflow picks
		/// the middle size and any later overflow picks the largest.
		/// </summary>
		int Retime;
		static MessageBoxDlg()
		{
			Image path = MnResource.GetPicture("tripartition.png");

			// The width of this frame clip sets the corner size passed to MnFrameShadow in
			// StaticDataMake.
			Frameimg = MnPaintLib.CreateClipImage( path, 64, 64, 26, 26 );
			FrameimgW = Frameimg.Width;

			Image icon = MnResource.GetPicture("icon.png");

			Warningimg = MnPaintLib.CreateClipImage( icon, 184, 88, 26, 24 );
			Infomationimg = MnPaintLib.CreateClipImage( icon, 184, 56, 30, 30 );
			Errorimg = MnPaintLib.CreateClipImage( icon, 184, 88, 26, 24 );
		}

		public MessageBoxDlg( string titlestr, string messagestr, string iconType, DialogResult b1, string b1name, DialogResult b2, string b2name )
			: base(272,182)
		{
			TitleStr = titlestr;
			MessageStr = messagestr;

			B1 = b1;
			B2 = b2;
			// Any code other than "W", "E" or "I" leaves IconType at its default of 0, so the
			// warning layout is drawn.
			switch( iconType )
			{
				case "W" : IconType = 0;break;
				case "E" : IconType = 1;break;
				case "I" : IconType = 2;break;
			}
			
			this.Size = new System.Drawing.Size(272, 182);
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.DoubleBuffer, true );

			FontFamily fnt = new FontFamily( "Arial" );
			this.Font = new Font( fnt, 14,  FontStyle.Regular, GraphicsUnit.Pixel );

//			Parts Make
			
			try
			{
				Stream xmlStrm = MnResource.GetXml( @"Dlg.xml" );
				// Buttons are built from the "FileImportMessageDlg" section of Dlg.xml. The
				// lookups below expect parts named abortbtn, okbtn and closebtn.
				PartsMan = new MnPartsManager( this, xmlStrm, "FileImportMessageDlg");
				xmlStrm.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			B1btn =this.PartsMan.GetPartsObj("abortbtn") as MnButton;
			B2Btn = this.PartsMan.GetPartsObj("okbtn") as MnButton;
			B1btn.ButtonName = b1name; 
			B2Btn.ButtonName = b2name;
			// An empty first label hides that button, which leaves a dialog with one button.
			if( b1name == "" ) 
			{	
				B1btn.Visible = false;
			}

			Closebtn = this.PartsMan.GetPartsObj("closebtn") as MnButton;
			
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;

			// One handler serves every part and tells the parts apart by Name.
			PartsMan.MnButtonClick +=new EventHandler( Btn_MnButtonClickEvent );

			// Frame is built before the Paint handler is attached, because painting uses it.
			this.StaticDataMake();

			//イベントハンドラ
			this.Resize +=new EventHandler(MessageDlg_Resize);
			this.Activated +=new EventHandler(MessageDlg_Activated);
			this.Deactivate+=new EventHandler(MessageDlg_Deactivate);
			this.Paint +=new PaintEventHandler(MessageDlg_Paint);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageDlg";
			this.Text = "MessageDlg";
		}
		#endregion
	
		protected override void StaticDataMake()
		{
			// The frame area starts at (12,34), keeps 12-pixel side margins and leaves 80 pixels
			// of height outside it. At 272x182 it is 248x102.
			base.StaticDataMake();

			//フレーム位置・サイズ算出
			FrameRect = new Rectangle( new Point(12,34), new Size(Width - 24, Height - 80) );

			// The corner size is the clip width minus 2, divided by 3. For a 26-pixel clip that
			// gives (26-2)/3 = 8.
			Frame = new MnFrameShadow( Frameimg , (FrameimgW-2)/3, FrameRect );
		}
		private void Btn_MnButtonClickEvent( object sender, EventArgs e )
		{
			// Assigning DialogResult closes a form shown with ShowDialog and hands B1, B2 or
			// Cancel back to the caller.
			switch( ((MnButton)sender).Name )
			{
				case "abortbtn":
					DialogResult  = B1;
					break;
				case "okbtn":
					DialogResult  = B2;
					break;
				case "closebtn":
					DialogResult = DialogResult.Cancel;
					break;
			}
		}
		private void MessageDlg_Resize(object sender, EventArgs e)
		{
			// Rebuilds the frame for the new size, then re-anchors the buttons to the bottom-right
			// corner.
			StaticDataMake();
			
			// B1 sits 5 pixels left of B2, and both buttons end 10 pixels above the bottom edge.
			B1btn.Location = new Point(B2Btn.Left-(B1btn.Width+5), Height - (B2Btn.Height + 10 ));
			B2Btn.Location = new Point(Width - (B2Btn.Width + 10), Height - (B2Btn.Height + 10 ));
			Closebtn.Location = new Point(Width - (Closebtn.Width + 3), 4 );
		}
		private void MessageDlg_Activated(object sender, System.EventArgs e)
		{
			// The close button gets a lighter background while the dialog is active and a darker
			// one when it is deactivated, followed by a repaint.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}

		private void MessageDlg_Deactivate(object sender, System.EventArgs e)
		{
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		private void MessageDlg_Paint(object sender, PaintEventArgs e)
		{
			Brush strbrush =  new SolidBrush(ColDef.PANEL_STRING_BLACK);

			Frame.ShadowFillPaint(e.Graphics);
			
			// The text box is narrower than the frame to leave room for the icon: 70 pixels
			// narrower for warning and error, 85 for information. At the initial size that gives
			// 178 or 163 pixels wide by 42 high.
			switch( IconType )
			{
				case 0:
					// CalcBoxSize may enlarge the form here. The resize reruns StaticDataMake, and
					// Invalidate repaints with the new FrameRect.
					CalcBoxSize(FrameRect.Width-70, FrameRect.Height-60 );
					e.Graphics.DrawImage( Warningimg, 29, 59, Warningimg.Width, Warningimg.Height );
					e.Graphics.DrawString( MessageStr , this.Font, strbrush, new Rectangle( 62, 64, FrameRect.Width-70, FrameRect.Height-60 ));
					break;
				case 1:
					CalcBoxSize(FrameRect.Width-70, FrameRect.Height-60 );
					e.Graphics.DrawImage( Errorimg, 29, 59, Errorimg.Width, Errorimg.Height );
					e.Graphics.DrawString( MessageStr , this.Font, strbrush, new Rectangle( 62, 64, FrameRect.Width-70, FrameRect.Height-60 ));
					break;
				case 2:
					CalcBoxSize(FrameRect.Width-85, FrameRect.Height-60 );
					e.Graphics.DrawImage( Infomationimg, 38, 59, Infomationimg.Width, Infomationimg.Height );
					e.Graphics.DrawString( MessageStr , this.Font, strbrush, new Rectangle( 77, 64, FrameRect.Width-85, FrameRect.Height-60 ));
					break;
			}
		}
		private void CalcBoxSize( int w, int h )
		{			
			// MeasureString wraps words inside the given width, so a long message grows taller.
			Graphics gr = Graphics.FromHwnd(this.Handle);
			SizeF strS= gr.MeasureString( MessageStr, this.Font, new SizeF( w, h ));

			Trace.WriteLine("FrameRect:" + FrameRect );
			Trace.WriteLine("strS:" + strS );

			// The width must fit and the height must stay strictly below h. Any overflow enlarges
			// the dialog, and the check runs again on the next paint.
			if( (int)strS.Width > w || (int)strS.Height >= h )
			{
					Retime++;
					if( Retime == 1)
					{
						// The first overflow sets 336x211, and every later overflow sets 400x240.
						this.Size = new System.Drawing.Size(336, 211);
					}
					else
					{
						this.Size = new System.Drawing.Size(400, 240);
					}
					this.Invalidate();
			}
		}
	}
}
