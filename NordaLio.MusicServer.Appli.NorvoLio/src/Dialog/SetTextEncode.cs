/*
 * Shows a small fixed-size dialog for choosing the text encoding of one web radio station. The
 * constructor cuts the static images, loads the buttons and drop-down from Dlg.xml, and then fills
 * the drop-down from the library's list of encodings, preselecting the one stored on the chosen
 * station. When Apply is pressed, the encoding at the selected drop-down index is stored in
 * EncodeType and the dialog returns OK. Cancel and Close return Cancel. The caller reads
 * EncodeType after the dialog closes.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

using NordaLio.MusicServer.Appli.NorvoLio.WebRadio;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// ラジオ局テキストエンコードダイアログ
	/// </summary>
	public class SetTextEncode : DialogScreen2
	{
		private System.ComponentModel.Container components = null;

		private MnPartsManager  PartsMan;
		private MnButton		OKbtn;
		private MnButton		Cancelbtn;
		private MnButton		Closebtn;

		private	MnDropDown		DDboxTextEncode;

		/// <summary>
		/// Static, so it is shared by all instances and re-cut each time StaticDataMake runs.
		/// </summary>
		private static Image			 TreeFrameImage;
		private static int				 TreeFrameImageW;
		private MnFrameShadow			TreeFrame;

		private	NordaLio.MusicServer.Appli.NorvoLio.WebRadio.WebRadioVirtual MLibV;
		/// <summary>
		/// Index into the library's AllStation list. A negative value leaves the drop-down empty,
		/// and Apply then leaves EncodeType unchanged.
		/// </summary>
		private int SelectStation = -1;

		private AsxEncoding				encodeType;
		/// <summary>
		/// Result read by the caller after an OK result; it keeps whatever value it had unless
		/// Apply runs with a station selected.
		/// </summary>
		public AsxEncoding EncodeType
		{
			get { return encodeType; }
			set { encodeType = value; }
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetTextEncode(WebRadioVirtual mliv, int selectStation) : base(272, 182)
		{
			Size = new Size(272, 182);

			FontFamily ff = new FontFamily("Arial");
			Font = new Font( ff , 14.0f, FontStyle.Regular, GraphicsUnit.Pixel );

			InitializeComponent();
			
			MLibV = mliv;
			SelectStation = selectStation;
			// Must run before any paint, because TextEncode_Paint draws with TreeFrameImage and
			// TreeFrameImageW.
			StaticDataMake();

			// Parts must be loaded first, because TextEncode_Paint_Information fills the
			// DDboxTextEncode obtained here.
			TextEncode_Paint_Base();

			//ダイアログ初期化表示
			TextEncode_Paint_Information();


			// Tab order runs from 0 to 3: the drop-down, then Apply, Cancel and Close.
			int index = 0;
			DDboxTextEncode.TabIndex = index; index ++; 
			OKbtn.TabIndex		= index; index ++; 
			Cancelbtn.TabIndex	= index; index ++; 
			Closebtn.TabIndex	= index; index ++; 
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;

			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 12 );

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("WebRadio_Menu_TextEncode");
			this.Text = MnResource.GetString("WebRadio_Menu_TextEncode");
		  
			this.Paint += new PaintEventHandler(this.TextEncode_Paint);
		}

		/// <summary>
		/// 共通パーツデータ作成
		/// </summary>
		override protected void StaticDataMake()
		{
			base.StaticDataMake();

			#region Dialogタイトル関連
			Image TitleImg = MnResource.GetPicture("dialog_bar_e_png");
			// Two 80x22 clips from different rows of the same bar image serve as the two title
			// tiles.
			Tileimg = MnPaintLib.CreateClipImage( TitleImg, 576, 168, 80, 22);
			TileimgA = MnPaintLib.CreateClipImage( TitleImg, 576, 144, 80, 22);
			
			TitleStr = MnResource.GetString("WebRadio_TextEncodeSetting");
			string titleW = MnResource.GetString("STATION_Width");
			// The title width comes from a resource string, which must parse as a 16-bit integer
			// or Convert throws.
			TitleW = Convert.ToInt16( titleW );
			#endregion Dialogタイトル関連

			#region ツリー枠作成
			Image ContentsTreeFrameimg = MnResource.GetPicture("tripartition_png");
			TreeFrameImage = MnPaintLib.CreateClipImage( ContentsTreeFrameimg, 0, 64, 26, 26);
			TreeFrameImageW = TreeFrameImage.Width;
			#endregion ツリー枠作成
		}

		private void TextEncode_Paint(object sender, PaintEventArgs e)
		{
			// For the 272x182 dialog this gives a 250x104 frame at (11,32); framePosition adds one
			// pixel of height, making it 105.
			Rectangle ContentsTreeFrame = new Rectangle( 11, 32, Width - 22 , Height-78 );

			Rectangle framePosition = new Rectangle( ContentsTreeFrame.X, ContentsTreeFrame.Y, ContentsTreeFrame.Width , ContentsTreeFrame.Height +1);

			// With the 26-pixel clip, the frame part size passed is (26-2)/3 = 8. A new frame is
			// built on each paint, so it follows the current size.
			TreeFrame = new MnFrameShadow(
				TreeFrameImage, (TreeFrameImageW-2)/3, framePosition);

			TreeFrame.ShadowFillPaint(e.Graphics);

			string str = MnResource.GetString("WebRadio_Encode");

			StringFormat SF = new StringFormat();
			SF.LineAlignment = StringAlignment.Near;
			SF.Alignment = StringAlignment.Near;

			// The label box starts at (20,80) and is 250-35 = 215 pixels wide at the default size.
			e.Graphics.DrawString(str, Font,
				new SolidBrush(ColDef.STRING_BLACK),
				new RectangleF( 20 , 80 , ContentsTreeFrame.Width - 35, 20 ), SF );


		}


		private void TextEncode_Paint_Base()
		{
			// XMLファイル読み込み失敗の対処考慮
			Stream s;
			try
			{
				s = MnResource.GetXml( "Dlg.xml" );
				PartsMan = new MnPartsManager(this, s, "DlgBase3");
				s.Close();
			}
			catch
			{
				Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}

			// Parts are looked up by their names in the DlgBase3 section, trailing space included;
			// the click handler switches on the same names.
			OKbtn			= (MnButton)PartsMan.GetPartsObj("Apply ");
			OKbtn.ButtonName = MnResource.GetString("Dlg_Apply");

			Cancelbtn		= (MnButton)PartsMan.GetPartsObj("Cancel ");
			Cancelbtn.ButtonName = MnResource.GetString("Dlg_Cancel");
            
			Closebtn		= (MnButton)PartsMan.GetPartsObj("Close ");
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;

			// One handler serves every button part and dispatches on the button's Name.
			PartsMan.MnButtonClick += new EventHandler(this.Btn_MnButtonClickEvent);


			DDboxTextEncode	=	(MnDropDown)PartsMan.GetPartsObj("DDboxTextEncode");
			DDboxTextEncode.StringColor = ColDef.STRING_BLACK;

			#region 非アクティブ入り切り
			this.Activated += new System.EventHandler(this.SetTextEncode_Activated);
			this.Deactivate += new System.EventHandler(this.SetTextEncode_Deactivate);
			#endregion 非アクティブ入り切り

		}

		private void TextEncode_Paint_Information()
		{

			DDboxTextEncode.ComboBox.Items.Clear();
            
			// dd mirrors the drop-down texts so that CalcComboSize can size the box to fit them.
			string[] dd = new string[this.MLibV.wlib.TextEncoding_Count];

			if ( this.SelectStation >= 0 )
			{
				for(int i = 0 ; i < this.MLibV.wlib.TextEncoding_Count ; i ++ )
				{
					DDboxTextEncode.ComboBox.Items.Add(GetEncodingString(this.MLibV.wlib.TextEncoding[i]));

					dd[i] = GetEncodingString(this.MLibV.wlib.TextEncoding[i]);

					// Selects the entry equal to the station's stored encoding. If several match,
					// the last one wins; if none match, nothing is selected.
					if ( this.MLibV.wlib.AllStation[SelectStation].TextEncode == this.MLibV.wlib.TextEncoding[i] )
					{
						DDboxTextEncode.ComboBox.SelectedIndex = i;
					}
				}

				DDboxTextEncode.CalcComboSize(dd);
			}
		}


		/// <summary>
		/// MCボタン押下
		/// </summary>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			switch ( ((MnButton)sender).Name )
			{
				case "Apply ":
					if ( this.SelectStation >= 0 )
					{
						// The drop-down index maps straight back into TextEncoding because the
						// items were added in that same order.
						this.encodeType = this.MLibV.wlib.TextEncoding[DDboxTextEncode.ComboBox.SelectedIndex ];
					}
					DialogResult = DialogResult.OK;
					break;
				case "Cancel ":
					DialogResult = DialogResult.Cancel;
					break;
				case "Close ":
					DialogResult = DialogResult.Cancel;
					break;
			}
		}
		
		private string GetEncodingString( AsxEncoding encoding )
		{
			// Any encoding without a case below returns this literal instead of a resource string.
			string encode = "Default";

			switch(encoding)
			{
				case AsxEncoding.Default:
					encode = MnResource.GetString("WebRadio_TextEncodingDefault");
					break;
				case AsxEncoding.UTF7:
					encode = MnResource.GetString("WebRadio_TextEncodingUTF7");
					break;
                case AsxEncoding.UTF8:
					encode = MnResource.GetString("WebRadio_TextEncodingUTF8");
					break;
				case AsxEncoding.Unicode:
					encode = MnResource.GetString("WebRadio_TextEncodingUnicode");
					break;
				case AsxEncoding.Windows1252:
					encode = MnResource.GetString("WebRadio_TextEncodingWindows1252");
					break;
				case AsxEncoding.ASCII:
					encode = MnResource.GetString("WebRadio_TextEncodingASCII");
					break;
				default:
					break;
			}

			return encode;
		}

		/// <summary>
		/// ダイアログアクティベーション
		/// </summary>
		private void SetTextEncode_Activated(object sender, EventArgs e)
		{
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			Invalidate();
		}

		/// <summary>
		/// ダイアログ非アクティベーション
		/// </summary>
		private void SetTextEncode_Deactivate(object sender, EventArgs e)
		{

			// The darker grey marks the inactive state; Activated restores the lighter one.
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			Invalidate();   
		}
	}
}
