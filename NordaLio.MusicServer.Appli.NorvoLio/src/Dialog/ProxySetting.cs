/*
 * Shows a borderless proxy settings dialog. It lets the user choose whether to use a proxy,
 * whether to take it from the system default proxy (UseIEProxy) or from typed server and port, and
 * whether the proxy needs a user name and password. The constructor loads the button layout from
 * the "ProxySetting" section of an XML resource and builds the drawing frames. It then wires the
 * events and loads the current toggles from MnEnv. upDateUseProxySet and upDateProxySetting keep
 * the edit boxes in step with the toggles. On OK, WriteSetting stores everything in MnEnv and
 * passes server, port and credentials to the virtual PC manager through AppliCDDB.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net;


using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;

using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// ProxySetting の概要の説明です。
	/// </summary>
	public class ProxySetting : DialogScreen2
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Drawing frames built in StaticDataMake rather than InitializeComponent; the DrawRect of
		/// ProxyArea and PortNoArea also fixes where the two edit boxes are placed.
		/// </summary>
		private MnControl.Lib.MnImageLine PanelTopBar;
		private MnControl.Lib.MnFrameShadow PanelBackGround;
		private MnControl.Lib.MnImageLine ProxyArea;
		private MnControl.Lib.MnImageLine PortNoArea;

		/// <summary>
		/// Supplies the buttons and toggles by the names given in the XML layout and raises
		/// MnButtonClick for its buttons.
		/// </summary>
		private MnPartsManager PartsMan;

		private MnButton OKbtn;
		private MnButton Cancelbtn;
		private MnButton Closebtn;
		private MnButton SetPasswordbtn;

		private MnOnOffButton UseProxybtn;
		private MnOnOffButton UseIEProxybtn;
		private MnOnOffButton ProxyPassbtn;

		private MnTrackEditBox ProxyEdit;
		private MnTrackEditBox PortEdit;

		/// <summary>
		/// Copied from the static MnEnv fields at construction and replaced by PassInfoSave;
		/// WriteSetting writes Password and UserName to MnEnv only while ProxyPass is On.
		/// </summary>
		private string Password = "";
		private string UserName = "";
		private bool SavePass;

		//仮想PCオブジェクト

		private VirtualPCManager PCMan;

		//################################################
		//コンストラクタ

		public ProxySetting(VirtualPCManager pcman)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// Kept for the OK path, which notifies it and hands it the new proxy parameters.
			PCMan = pcman;

			//画面フォントの初期化
			FontFamily ff = new FontFamily("Arial");
			this.Font = new Font(ff, 14,FontStyle.Regular,GraphicsUnit.Pixel);

			//パーツマネージャのセットアップ
			System.IO.Stream s;
			// Any exception while loading the layout is only traced, so construction goes on to
			// the next steps.
			try
			{
				s = MnResource.GetXml("CDDBDlg.xml");
				PartsMan = new MnPartsManager(this,s,"ProxySetting");
				s.Close();
			}
			catch
			{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			//静的要素の描画コマンドの呼び出し
			StaticDataMake();
			
            // The part name used here is also the button's Name that Btn_MnButtonClickEvent
            // switches on.
            OKbtn = (MnButton)PartsMan.GetPartsObj("ProxyOK");
            OKbtn.ButtonName = MnResource.GetString("Dlg_OK");

            Cancelbtn = (MnButton)PartsMan.GetPartsObj("ProxyCancel");
            Cancelbtn.ButtonName = MnResource.GetString("Dlg_Cancel");
           
          	Closebtn = (MnButton)PartsMan.GetPartsObj("ProxyClose");
            Closebtn.BackColor = Common.ColDef.DLG_BARCOLOR_LGRAY;

            UseProxybtn = (MnOnOffButton)PartsMan.GetPartsObj("UseProxy");
            UseProxybtn.OffText = MnResource.GetString("CDDB_UseProxy");
            UseProxybtn.OnText = MnResource.GetString("CDDB_UseProxy");
            UseProxybtn.BackColor = Common.ColDef.BACK_COLOR_BULE;
            // All three toggles send clicks to OnOffBtn_MnButtonClickEvent; UseIEProxy and
            // ProxyPass also have start handlers that run when UseProxy is Off.
            UseProxybtn.MnButtonClickEvent += new EventHandler(OnOffBtn_MnButtonClickEvent);            
            UseProxybtn.BackDraw += new MnOnOffButton.BackDrawEventHandler(UseProxybtn_BackDraw);

            UseIEProxybtn = (MnOnOffButton)PartsMan.GetPartsObj("UseIEProxy");
            UseIEProxybtn.OffText = MnResource.GetString("CDDB_UseIEProxy");
            UseIEProxybtn.OnText = MnResource.GetString("CDDB_UseIEProxy");
            UseIEProxybtn.BackColor = Common.ColDef.BACK_COLOR_BULE;
            UseIEProxybtn.MnButtonClickEvent += new EventHandler(OnOffBtn_MnButtonClickEvent);
            UseIEProxybtn.MnButtonStartEvent += new EventHandler(UseIEProxybtn_MnButtonStartEvent);
            UseIEProxybtn.BackDraw += new MnOnOffButton.BackDrawEventHandler(UseIEProxybtn_BackDraw);
           
            ProxyPassbtn = (MnOnOffButton)PartsMan.GetPartsObj("ProxyPass");
            ProxyPassbtn.OffText = MnResource.GetString("CDDB_ProxyRequest");
            ProxyPassbtn.OnText = MnResource.GetString("CDDB_ProxyRequest");
            ProxyPassbtn.BackColor = Common.ColDef.BACK_COLOR_BULE;
            ProxyPassbtn.BackDraw += new MnOnOffButton.BackDrawEventHandler(ProxyPassbtn_BackDraw);
            ProxyPassbtn.MnButtonStartEvent += new EventHandler(ProxyPassbtn_MnButtonStartEvent);
            ProxyPassbtn.MnButtonClickEvent += new EventHandler(OnOffBtn_MnButtonClickEvent);


            this.Controls.Add(UseProxybtn);
            this.Controls.Add(UseIEProxybtn);
            this.Controls.Add(ProxyPassbtn);

            SetPasswordbtn = (MnButton)PartsMan.GetPartsObj("SetPassword");
            SetPasswordbtn.ButtonName = MnResource.GetString("CDDB_SetPassword");

            // The box is inset inside the ProxyArea frame: with that frame at (46,108) and 255
            // wide, it is placed at (51,112) and is 242 wide.
            ProxyEdit = new MnTrackEditBox();
            ProxyEdit.Name = "trackEdit";
            ProxyEdit.Text = "";
            ProxyEdit.Location = new Point(ProxyArea.DrawRect.Left +5, ProxyArea.DrawRect.Top+4);
            ProxyEdit.Size = new Size(ProxyArea.DrawRect.Width-13 , ProxyArea.DrawRect.Height - 7);
            ProxyEdit.BackColor = System.Drawing.Color.White;
            ProxyEdit.NBackColor = System.Drawing.Color.White;
            ProxyEdit.DBackColor = System.Drawing.Color.White;
            ProxyEdit.Multiline = false;
            this.Controls.Add(ProxyEdit);

            PortEdit = new MnTrackEditBox();
            PortEdit.Name = "trackEdit";
            PortEdit.Text = "";
            // Same inset inside PortNoArea: the frame at (308,108), 65 wide, gives a box at
            // (313,112), 52 wide.
            PortEdit.Location = new Point(PortNoArea.DrawRect.Left +5, PortNoArea.DrawRect.Top+4);
            PortEdit.Size = new Size(PortNoArea.DrawRect.Width-13 , PortNoArea.DrawRect.Height - 7);
            PortEdit.BackColor = System.Drawing.Color.White;
            PortEdit.NBackColor = System.Drawing.Color.White;
            PortEdit.DBackColor = System.Drawing.Color.White;
            PortEdit.Multiline = false;
            this.Controls.Add(PortEdit);

            //イベントハンドラの設定
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);

			// The instance gives the stored toggle values; the saved password, user name and save
			// flag come from static MnEnv members.
			MnEnv mEnv = new MnEnv();

			if(mEnv.UseProxySever == true)
				UseProxybtn.CheckStatus = MnOnOffButton.BtnStatus.On;
			else
				UseProxybtn.CheckStatus = MnOnOffButton.BtnStatus.Off;


			if(mEnv.UseIEProxy == true)
				UseIEProxybtn.CheckStatus = MnOnOffButton.BtnStatus.On;
			else
				UseIEProxybtn.CheckStatus = MnOnOffButton.BtnStatus.Off;

			// Runs after both proxy toggles are set but before ProxyPass is. When UseProxy is Off
			// it forces ProxyPass Off, yet the next lines set ProxyPass again from
			// RequestUserName, so that toggle shows the stored value.
			upDateUseProxySet();


			if(mEnv.RequestUserName == true)
				ProxyPassbtn.CheckStatus = MnOnOffButton.BtnStatus.On;
			else
				ProxyPassbtn.CheckStatus = MnOnOffButton.BtnStatus.Off;

			SavePass = MnEnv.SavePassF;
			Password = MnEnv.SavePassword;
			UserName = MnEnv.SaveUserName;

			//画像タイルの初期化
			Image i = MnResource.GetPicture("dialog_bar_e_png");
			
			// Two 198x22 tiles are cut from the bar image at y 72 and y 48. The title width comes
			// from a resource string, and Convert.ToInt16 throws if that string is not a number.
			Tileimg = MnPaintLib.CreateClipImage(i,360,72,198,22);
			TileimgA = MnPaintLib.CreateClipImage(i,360,48,198,22);
			
			string s1 =  MnResource.GetString("PROXY_SETTING_Width");
			TitleW = Convert.ToInt16(s1);
			
			int pi = 0;
			//Tabキー順の決定

			UseProxybtn.TabIndex = pi;pi++;
			UseIEProxybtn.TabIndex = pi;pi++;
			ProxyEdit.TabIndex = pi;pi++;
			PortEdit.TabIndex = pi;pi++;
			ProxyPassbtn.TabIndex = pi;pi++;

			SetPasswordbtn.TabIndex = pi;pi++;
			OKbtn.TabIndex = pi;pi++;
			Cancelbtn.TabIndex = pi;pi++;
			Closebtn.TabIndex = pi;pi++;

			// Activated and Deactivate only recolor the close button; Resize lays out the buttons
			// and toggle heights.
			this.Activated += new EventHandler(ProxySetting_Activated);
			this.Deactivate += new EventHandler(ProxySetting_Deactivate);
			this.Resize += new EventHandler(ProxySetting_Resize);
		}
		//################################################


		#region 



		private void ProxyPassbtn_MnButtonStartEvent(object sender, System.EventArgs e)
		{
			// While UseProxy is Off, a press on ProxyPass first sets it On; whatever the toggle
			// then does with that state happens inside MnOnOffButton.
			if(UseProxybtn.CheckStatus == MnOnOffButton.BtnStatus.Off)
			{
				ProxyPassbtn.CheckStatus = MnOnOffButton.BtnStatus.On;
			}
		}

		private void UseIEProxybtn_MnButtonStartEvent(object sender, System.EventArgs e)
		{
			// Same handling for UseIEProxy while UseProxy is Off.
			if(UseProxybtn.CheckStatus == MnOnOffButton.BtnStatus.Off)
			{
				UseIEProxybtn.CheckStatus = MnOnOffButton.BtnStatus.On;
			}
		}




		/// <summary>
		/// Applies the UseProxy state to the rest of the form. When it is On, the edit boxes are
		/// made writable and upDateProxySetting fills them from the system proxy or the stored
		/// manual values; the system path makes them read-only again. When it is Off, both
		/// dependent toggles go Off, set-password is disabled, the server box is cleared and the
		/// port shows "0".
		/// </summary>
		private void upDateUseProxySet()
		{
			if(UseProxybtn.CheckStatus == MnOnOffButton.BtnStatus.On)
			{

				ProxyEdit.ReadOnly = false;
				PortEdit.ReadOnly = false;
				
				if(UseIEProxybtn.CheckStatus == MnOnOffButton.BtnStatus.On)
					upDateProxySetting(true);
				else
					upDateProxySetting(false);
			}
			else
			{
				UseIEProxybtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
				ProxyPassbtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
				SetPasswordbtn.ButtonStatus = MnButton.BtnStatus.Disable;
				ProxyEdit.ReadOnly = true;
				PortEdit.ReadOnly = true;
				ProxyEdit.Text="";
				PortEdit.Text = "0";

			}
			return;
		}

		/// <summary>
		/// Fills the server and port boxes. When the argument is true, it asks the default web
		/// proxy which proxy it would use for a test URI. GetProxy hands back the test URI itself
		/// when that host is bypassed, so IsBypassed is checked to keep the test host out of the
		/// boxes. For a proxy at host h, port 8080, the boxes show "h" and "8080". When the
		/// argument is false, the boxes show the manual server name and port stored in MnEnv.
		/// </summary>
		private void upDateProxySetting(bool UseIEProxySever)
		{

			MnEnv mEnv = new MnEnv();

			if(UseIEProxySever==true)
			{
				//情報が取れないので修正はできない
				ProxyEdit.ReadOnly = true;
				PortEdit.ReadOnly = true;
				ProxyEdit.Text="";
				PortEdit.Text = "0";

				IWebProxy proxy = WebRequest.DefaultWebProxy;
				Uri testUri = new Uri("http://www.test");
				WebProxy wProxy = new WebProxy(proxy.GetProxy(testUri));

				bool bypassFlag = proxy.IsBypassed(testUri); 

				if(wProxy != null &&
					wProxy.Address !=null &&
					bypassFlag==false)
				{
					if(wProxy.Address.Host != null)
					{
						ProxyEdit.Text = wProxy.Address.Host;
					}
					if(wProxy.Address.Port > 0)
					{
						PortEdit.Text = wProxy.Address.Port.ToString();
					}
				}
			}
			else
			{
				ProxyEdit.Text = mEnv.SeverNameManual;
				PortEdit.Text = mEnv.PortNoManual.ToString();
			}

			return;
		}


		#endregion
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
			this.AutoScaleBaseSize = new Size( 5, 12 );
			this.ClientSize = new Size(400, 302);

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;

			this.Name = MnResource.GetString("CDRip_Menu_ProxySet");
			this.Text = MnResource.GetString("CDRip_Menu_ProxySet");
			//描画イベント
			this.Paint += new System.Windows.Forms.PaintEventHandler(SettingCD_Paint);
		}
		#endregion

		#region 座標と長さの計算
		/// <summary>
		/// Builds the title bar, the shadowed background and the two input frames from tiles
		/// clipped from one image. The background starts at the title bar's top-left corner and is
		/// 378x224. The server frame (255 wide) and the port frame (65 wide) use the same tile at
		/// (80,0) and share y 108.
		/// </summary>
		protected override void StaticDataMake()
		{
			base.StaticDataMake ();

			//バーの描画用オブジェクトの物理サイズを調整(酷い・・・)
			Image oImageLine;
			Rectangle oLineRect;

			Image backIcon = MnResource.GetPicture("tripartition_png");
			
			oImageLine = MnPaintLib.CreateClipImage(backIcon,0,0,26,23);
			oLineRect = new Rectangle(11,33,378,oImageLine.Height);
			PanelTopBar = new MnImageLine(oImageLine,new Size(8,oImageLine.Height),oLineRect,MnControl.Lib.MnImageLine.DrawDirection.Horizon);

			oImageLine = MnPaintLib.CreateClipImage(backIcon,0,64,26,26);
			Rectangle pr=PanelTopBar.DrawRect;
			oLineRect = new Rectangle(pr.Left,PanelTopBar.DrawRect.Top,378,224);
			PanelBackGround = new MnFrameShadow(oImageLine,8,oLineRect);

			oImageLine = MnPaintLib.CreateClipImage(backIcon,80,0,26,24);
			oLineRect = new Rectangle(46,108,255,oImageLine.Height);
			ProxyArea = new MnImageLine(oImageLine,new Size(8,oImageLine.Height),oLineRect,MnImageLine.DrawDirection.Horizon);

			oImageLine = MnPaintLib.CreateClipImage(backIcon,80,0,26,24);
			oLineRect = new Rectangle(308,108,65,oImageLine.Height);
			PortNoArea = new MnImageLine(oImageLine,new Size(8,oImageLine.Height),oLineRect,MnImageLine.DrawDirection.Horizon);

			return;
		}
		#endregion 座標と長さの計算

		#region 描画命令
		/// <summary>
		/// Paints in layering order: shadow frame, title bar, title text, the server and port
		/// labels at fixed points, then the input frames. Each paint also sets set-password to
		/// enabled or disabled from the ProxyPass state.
		/// </summary>
		private void SettingCD_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			FontFamily ff = new FontFamily("Arial");
			System.Drawing.Font fnt1 = new Font(ff, 12,FontStyle.Regular,GraphicsUnit.Pixel);			

			//シャドーとフレーム(左上を透かす専用メソッドを使用)
			PanelBackGround.ShadowFillPaint(e.Graphics);

			//タイトルバーの描画
			PanelTopBar.LinePaint(e);

			string stitle=MnResource.GetString("CDDB_Proxy");
			e.Graphics.DrawString(stitle,this.Font,new SolidBrush(Common.ColDef.DLG_Title_WHITE),PanelTopBar.DrawRect.Left+6,PanelTopBar.DrawRect.Top+4);

			string stext1=MnResource.GetString("CDDB_Server");
			e.Graphics.DrawString(stext1,fnt1,new SolidBrush(Common.ColDef.DLG_STATIC_BLACK),43,89);

			string stext2=MnResource.GetString("CDDB_Port");
			e.Graphics.DrawString(stext2,fnt1,new SolidBrush(Common.ColDef.DLG_STATIC_BLACK),306,89);
			
			ProxyArea.LinePaint(e);
			PortNoArea.LinePaint(e);


			if(ProxyPassbtn.CheckStatus == MnOnOffButton.BtnStatus.Off)
			{
				SetPasswordbtn.ButtonStatus = MnButton.BtnStatus.Disable;
			}
			else
			{
				SetPasswordbtn.ButtonStatus = MnButton.BtnStatus.Normal;
			}

			return;
		}
		#endregion

		#region 子アプリケーションのみの描画要素コマンド
		/// <summary>
		/// Handles buttons from the parts manager by Name. On OK, the dialog result is set and the
		/// PC manager is notified before WriteSetting stores and applies the settings, and only
		/// then does the form close. Cancel and Close both give DialogResult.Cancel without writing
		/// anything. "ClearCache" opens the cache dialog if the layout supplies a part by that
		/// name.
		/// </summary>
		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)		
		{
			MnButton button = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)sender;

			switch(button.Name){
				case "ProxyOK":
					this.DialogResult = DialogResult.OK;

					PCMan.ProxySettingChangedOn();
					
					WriteSetting();

					Close();
					break;
				case "ProxyCancel":
					this.DialogResult = DialogResult.Cancel;
					Close();
					break;
				// Opens the password dialog modally; its values are kept only when it returns OK.
				case "SetPassword":
					CDDBPassword passdlg = new CDDBPassword();
					DialogResult res = passdlg.ShowDialog();

					if(res == DialogResult.OK)
					{
						PassInfoSave(passdlg);
					}
				
					break;	
				case "ClearCache":
					CDDBCache cashdlg = new CDDBCache();
					cashdlg.ShowDialog();
					break;
				case "ProxyClose":
					this.DialogResult = DialogResult.Cancel;
					Close();
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Both proxy toggles rerun upDateUseProxySet, so switching between system and manual
		/// source refills the boxes. ProxyPass enables set-password only while On, as the paint
		/// handler does.
		/// </summary>
		private void OnOffBtn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			MnOnOffButton button = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton)sender;
			switch(button.Name){
				case "UseProxy":
					upDateUseProxySet();
					break;
				case "UseIEProxy":
					upDateUseProxySet();
					break;
				case "ProxyPass":
					if(ProxyPassbtn.CheckStatus == MnOnOffButton.BtnStatus.Off)
					{
						SetPasswordbtn.ButtonStatus = MnButton.BtnStatus.Disable;
					}
					else
					{
						SetPasswordbtn.ButtonStatus = MnButton.BtnStatus.Normal;
					}
					break;
				default:
					break;
			}
		}



		/// <summary>
		/// The static MnEnv password is kept only when the user asked to save it, and is otherwise
		/// emptied. The user name and save flag are always stored. The instance fields always take
		/// the entered password, so WriteSetting can still use it for this session when it is not
		/// saved.
		/// </summary>
		private void PassInfoSave(CDDBPassword passdlg)
		{

			//設定の取得
			if(passdlg.SavePass == true)
			{
				MnEnv.SavePassword = passdlg.Password;
			}
			else
			{
				MnEnv.SavePassword = "";
			}
			MnEnv.SaveUserName = passdlg.UserName;
			MnEnv.SavePassF = passdlg.SavePass ;

			Password = passdlg.Password;
			UserName = passdlg.UserName;
			SavePass = passdlg.SavePass ;

		}


		/// <summary>
		/// Saves the toggles to MnEnv and applies the proxy. Credentials are written only while
		/// ProxyPass is On; when it is Off, the stored user name and password are left as they
		/// were.
		/// </summary>
		private void WriteSetting()
		{
			bool allDigitsF;
			MnEnv mEnv = new MnEnv();


			if(UseProxybtn.CheckStatus == MnOnOffButton.BtnStatus.On)
				mEnv.UseProxySever = true;
			else
				mEnv.UseProxySever = false;

			if(UseIEProxybtn.CheckStatus == MnOnOffButton.BtnStatus.On)
				mEnv.UseIEProxy = true;
			else
				mEnv.UseIEProxy = false;
		
			if(ProxyPassbtn.CheckStatus == MnOnOffButton.BtnStatus.On)
			{
				mEnv.RequestUserName = true;
				mEnv.Password = Password;
				mEnv.UserName = UserName;
			}
			else
				mEnv.RequestUserName = false;


			// Whichever source filled the boxes, the server and port go to SeverNameIE and
			// PortNoIE; with UseProxy Off, both are cleared.
			if(mEnv.UseProxySever == true)
			{
				mEnv.SeverNameIE = ProxyEdit.Text;
				// The port is taken only if it has one to five characters, all ASCII digits, and
				// is otherwise 0: "8080" stores 8080, while "80a", "123456" and "" store 0.
				if(PortEdit.Text.Length>0)
				{
					if(PortEdit.Text.Length<=5)
					{
						allDigitsF=true;
						for(int i22=0;i22<PortEdit.Text.Length;i22++)
						{
							if(PortEdit.Text[i22] < '0' || PortEdit.Text[i22] > '9')
							{
								allDigitsF = false;
							}
						}
						if(allDigitsF==true)
						{
							mEnv.PortNoIE = Convert.ToInt32(PortEdit.Text);
						}
						else
						{
							mEnv.PortNoIE=0;
						}
					}
					else
					{
						mEnv.PortNoIE=0;

					}

				}
				else
				{
					mEnv.PortNoIE=0;
				}

				// The manual values are updated only in manual mode, so switching to the system
				// proxy keeps the last typed server and port for later.
				if(mEnv.UseIEProxy == false)
				{
					mEnv.SeverNameManual = mEnv.SeverNameIE;
					mEnv.PortNoManual = mEnv.PortNoIE;
				}
			}
			else
			{
				mEnv.SeverNameIE="";
				mEnv.PortNoIE=0;
			}


			//プロクシの更新を通知
			
				//URL/Port/UserName/Passの設定
				//PCへの通知
				//PCの登録
			if(mEnv.RequestUserName == true)
			{
				// The CDDB folder and its cache folder under ProgramPath are passed with server,
				// port and credentials; the result of AppliCDDB is stored as CDDBRegistCheck.
				CDDBParam param = new CDDBParam(mEnv.ProgramPath + "CDDB\\", 
					mEnv.ProgramPath +  "CDDB\\cache",
					mEnv.SeverNameIE,mEnv.PortNoIE,
					mEnv.UserName,mEnv.Password);
				bool ret = PCMan.AppliCDDB(param,0);
				if(ret==false)
				{
					mEnv.CDDBRegistCheck = false;
				}
				else
				{
					mEnv.CDDBRegistCheck = true;
				}
			}
			else
			{
				// Same call without credentials, passing null for user name and password.
				CDDBParam param =  new CDDBParam(mEnv.ProgramPath + "CDDB\\", 
					 mEnv.ProgramPath + "CDDB\\cache",
					 mEnv.SeverNameIE,mEnv.PortNoIE,null,null);
				bool ret = PCMan.AppliCDDB(param,0);
				if(ret==false)
				{
					mEnv.CDDBRegistCheck = false;
				}
				else
				{
					mEnv.CDDBRegistCheck = true;
				}
			}

			return;
		}

		#endregion

		#region マウスイベント・タグイベント

		//Activated と Deactiveの処理
		private void ProxySetting_Activated(object sender, System.EventArgs e)
		{
			// Active and inactive states use two gray shades on the close button; Invalidate
			// repaints the form to match.
			Closebtn.BackColor = Common.ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}

		private void ProxySetting_Deactivate(object sender, System.EventArgs e)
		{
			Closebtn.BackColor = Common.ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		private void ProxySetting_Resize(object sender, System.EventArgs e)
		{
			// Anchors buttons to the right edge. With a width of 400 and OK and Cancel each 80
			// wide, Cancel sits at x 309 and OK at x 223, leaving a 6-pixel gap at y 267.
			Closebtn.Location = new Point(this.Width - (Closebtn.Width+3),4);

			SetPasswordbtn.Location = new Point(this.Width - 27 - SetPasswordbtn.Width,221);
			OKbtn.Location = new Point(this.Width-(11+Cancelbtn.Width+OKbtn.Width+6),267);
			Cancelbtn.Location = new Point(this.Width-11-Cancelbtn.Width,267);


			SizeF sizef;
			Graphics g = Graphics.FromHwnd(this.Handle);
			// Toggle heights are fitted to their text wrapped at the form width minus 50, which is
			// 350 for a width of 400.
			sizef = g.MeasureString(ProxyPassbtn.OnText,this.Font,new SizeF(this.Width- 50,this.Height));
			ProxyPassbtn.Size = new Size(this.Width- 50,(int)sizef.Height);
		
			sizef = g.MeasureString(UseProxybtn.OnText,this.Font,new SizeF(this.Width- 50,this.Height));
			UseProxybtn.Size = new Size(this.Width- 50,(int)sizef.Height);
		}

		/// <summary>
		/// Each BackDraw handler paints the blue background behind its toggle at that toggle's own
		/// location and size, passing the form height to CntrlBlueBackDraw.
		/// </summary>
		private void UseProxybtn_BackDraw(object sender, PaintEventArgs e)
		{
			Point loc;
			Point pp = UseProxybtn.Location;
			loc = new Point(pp.X,UseProxybtn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(loc,UseProxybtn.Size,e.Graphics,this.Height);
		}

		private void UseIEProxybtn_BackDraw(object sender, PaintEventArgs e)
		{
			Point loc;
			Point pp = UseIEProxybtn.Location;
			loc = new Point(pp.X,UseIEProxybtn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(loc,UseIEProxybtn.Size,e.Graphics,this.Height);
		}
		
		
		private void ProxyPassbtn_BackDraw(object sender, PaintEventArgs e)
		{
			Point loc;
			Point pp = ProxyPassbtn.Location;
			loc = new Point(pp.X,ProxyPassbtn.Location.Y);
			DialogScreen2.CntrlBlueBackDraw(loc,ProxyPassbtn.Size,e.Graphics,this.Height);
		}


		#endregion タグイベント
	}





}
