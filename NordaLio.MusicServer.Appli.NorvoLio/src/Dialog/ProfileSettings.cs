/*
 * Shows a dialog that assigns library profiles to each client's profile slots and lets the user
 * rename profiles and clients. The constructor copies every client and its child profiles into the
 * ClientCX array, builds the layout from the Dlg.xml resource, and fills five profile drop-downs.
 * Their item order matches AllProfiles.ObjectList, so a combo index is also an index into that
 * list. Edits stay in ClientCX and the boxes until OK. Then changed client titles and profile
 * titles are written through mLibV, and DBChange writes every client's containment on a worker
 * thread while an animation dialog is shown modally.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class ProfileSettings : DialogScreen2
	{
		private System.ComponentModel.Container components = null;

		private Common.MnPartsManager	PartsMan;
		private Common.MnPartsManager	PartsManPanel;

		private ToolTip			ScreenTool;

		private MnControl.MnButton			OKbtn;
		private MnControl.MnButton			Cancelbtn;
		private MnControl.MnButton			Closebtn;
		/// <summary>
		/// Five profile slot drop-downs, taken from the layout parts UserProfile1Drop to
		/// UserProfile5Drop; the loops bounded by 5 throughout the class rely on this length.
		/// </summary>
		private MnControl.MnEditDropDown[]	DDBoxProfileInfo = new MnControl.MnEditDropDown[5];
		private MnControl.MnButton[]		UserProfileButton  = new MnControl.MnButton[5];

		private DlgPanel					DialogPanel;

		/// <summary>
		/// Maximum profile name length; longer text typed into a profile box is cut to this many
		/// characters.
		/// </summary>
		private static int PRIFILELEN = 15;
		private static string	MESSAGETITLE	= Resource.MnResource.GetString("Message");
		private static string	ERRORTITLE	= Resource.MnResource.GetString("CDRip_ErrTitle");
		private static string WARNINGTITLE = Resource.MnResource.GetString("Warning_title");
		private static string OKBTN = Resource.MnResource.GetString("Dlg_OK");
		private static string CANCELBTN = Resource.MnResource.GetString("Dlg_Cancel");

		/// <summary>
		/// Set when a profile box's selection or text changes; on OK it decides whether profile
		/// titles and containment are written.
		/// </summary>
		private bool profilechangeFlg = false;
		private MnControl.MnEditDropDown	DDBoxCXInfo;
		private MusicLib.MLibVirtual mLibV;

		/// <summary>
		/// Number of clients, read from AllClients in the constructor; it is -1 only before then.
		/// </summary>
		private int CXcount = -1;
		/// <summary>
		/// Index of the client shown. It indexes ClientCX and AllClients alike, which the
		/// constructor fills in the same order.
		/// </summary>
		private int CurrentCXNo;
		private Client[] ClientCX;
		private AnimetionDlg exedlg;
		private Thread DBChangeThread;
		/// <summary>
		/// Tells DBChangeProc to write containment. It is cleared on the first pass, so the second
		/// pass, run on the UI thread through Invoke, only closes the animation dialog.
		/// </summary>
		private bool DBupDate;
		private delegate void InvokeHandlerDBChangeProc();
		/// <summary>
		/// Set once a client rename passes WriteCXName's checks; on OK every ClientCX title that
		/// differs from the library is copied to it.
		/// </summary>
		private bool ClientNameUpdateF = false;

		/// <summary>
		/// Copy of one library client: its ID, title, display name, and the ordered IDs and titles
		/// of its child profiles.
		/// </summary>
		private	struct Client
		{
			public int ObjectID;
			public int ProfileCount;
			public string CXTitle;
			public string ClientDispName;
			public ProfileInfo[] UserProfile;
		}
		private struct ProfileInfo
		{
			public int ChildID;
			public string ProfileTitle;
		}

		/// <summary>
		/// curClientIndex selects the client shown first. It must be a valid AllClients index,
		/// since it indexes ClientCX and sets the client combo's SelectedIndex.
		/// </summary>
		public ProfileSettings(MusicLib.MLibVirtual mvir, int curClientIndex)
		{
			Size = new Size(326, 300);
			thisWidth = 326;
			thisHeight = 300;
			mLibV = mvir;
			CurrentCXNo = curClientIndex;
			//
			// 必要なデザイナ サポート コードです。
			//
			InitializeComponent();

			Font DefFont = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);
			this.Font = DefFont;

			// クライアント情報を持つ
			ChildListCollection childCollection = null;
			// Slot j of each client is taken from ChildList entry j, so UserProfile keeps the
			// library's display order.
			CXcount = mLibV.Mlib.AllClients.Count;
			ClientCX = new Client[CXcount];
			for(int i=0; i<CXcount; i++)
			{
				ClientCX[i].ObjectID = mLibV.Mlib.AllClients[i].ObjectID;
				ClientCX[i].CXTitle = mLibV.Mlib.AllClients[i].Title1;
				ClientCX[i].ProfileCount = mLibV.Mlib.AllClients[i].ChildCount;
				ClientCX[i].ClientDispName = mLibV.Mlib.AllClients[i].ClientDispName;
				// A client with ChildCount 0 gets an empty array and shows no profile boxes.
				ClientCX[i].UserProfile = new ProfileInfo[ClientCX[i].ProfileCount];
				childCollection = mLibV.Mlib.AllClients[i].ChildItems.ChildList;
				for(int j = 0; j < ClientCX[i].ProfileCount; j++)
				{
					ClientCX[i].UserProfile[j].ChildID = childCollection.ObjectID[j];
					ClientCX[i].UserProfile[j].ProfileTitle = childCollection.Title1[j];
				}
			}

			// リソースディレクトリから、ダイアログレイアウトを読む
			try
			{
				System.IO.Stream ins = MnResource.GetXml("Dlg.xml");
				PartsMan = new Common.MnPartsManager(this, ins, "ProfileBase");
				ins.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// ボタンのハンドラ追加
			OKbtn = (MnControl.MnButton)(PartsMan.GetPartsObj("ProfileOK"));
			OKbtn.ButtonName = MnResource.GetString("Dlg_OK");

			Cancelbtn = (MnControl.MnButton)(PartsMan.GetPartsObj("ProfileCancel"));
			Cancelbtn.ButtonName = MnResource.GetString("Dlg_Cancel");

			Closebtn = (MnControl.MnButton)(PartsMan.GetPartsObj("ProfileClose"));
			Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;

			// ボタンクリックイベントのハンドラ追加
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);

			// クライアント選択ドロップダウン
			DDBoxCXInfo = (MnControl.MnEditDropDown)(PartsMan.GetPartsObj("CXComboBoxDrop"));
			DDBoxCXInfo.ForeColor = ColDef.PANEL_STRING_BLACK;
			DDBoxCXInfo.Font = this.Font;
			DDBoxCXInfo.baseMnTextBox.baseTextBox.Size = new Size(105,15);
			DDBoxCXInfo.baseMnTextBox.Size = new Size(105,15);
			DDBoxCXInfo.baseComboBox.Items.Clear();
			// Menu items follow AllClients order, so the combo index picked equals the ClientCX
			// index used by DDBoxCXInfo_MenuSelect.
			string[] CXnames = new string[CXcount];
			for(int i=0; i<CXcount; i++)
				CXnames[i] = ClientCX[i].ClientDispName;
			DDBoxCXInfo.MenuItems = CXnames;
			DDBoxCXInfo.baseComboBox.SelectedIndex = CurrentCXNo;
			DDBoxCXInfo.MenuSelect += new MnControl.MnEditDropDown.MenuSelectEventHandler(DDBoxCXInfo_MenuSelect);
			DDBoxCXInfo.EditEnterEvent += new EventHandler(DDBoxCXInfo_EditEnterEvent);
			DDBoxCXInfo.Leave += new EventHandler(DDBoxCXInfo_Leave);

			// Must run before the tab order and tooltip loops below, which use the five profile
			// boxes it creates.
			ProfileSettings_Paint_Panel();

			Image bgimg = MnResource.GetPicture("dialog_bar_e_png");
			Tileimg = MnControl.Lib.MnPaintLib.CreateClipImage(bgimg, 576, 120, 168, 22);
			TileimgA = MnControl.Lib.MnPaintLib.CreateClipImage(bgimg, 576, 96, 168, 22);
			TitleStr = MnResource.GetString("Profile_Title");
			
			string titleWidthStr = MnResource.GetString("PLAYLISTS_Width");
			// Convert.ToInt16 throws if the resource text is not a whole number within Int16
			// range.
			TitleW = System.Convert.ToInt16(titleWidthStr);

			profilechangeFlg = false;			// プロフィール登録 初期化
						
			// Puts the current client's library Title1 in the edit box, which is the text
			// WriteCXName compares and edits.
			SetClientBtn();
			//==================//
			//TABキー遷移設定
			int tabIndex = 1;
			DDBoxCXInfo.TabIndex = tabIndex;
			tabIndex++ ;
			for(int i = 0; i < 5; i++)
			{
				DDBoxProfileInfo[i].TabIndex = tabIndex;
				tabIndex++ ;
			}
			OKbtn.TabIndex = tabIndex;
			tabIndex++ ;
			Cancelbtn.TabIndex = tabIndex;
			tabIndex++ ;
			Closebtn.TabIndex = tabIndex;
			tabIndex++ ;
			//================//
			//TOOLTIP		  //
			ScreenTool = new System.Windows.Forms.ToolTip();
			ScreenTool.SetToolTip(Closebtn, MnResource.GetString("Tool_DialogCloseBtn"));
			ScreenTool.SetToolTip(OKbtn, MnResource.GetString("Tool_OKBtn"));
			ScreenTool.SetToolTip(Cancelbtn, MnResource.GetString("Tool_CancelBtn"));
			ScreenTool.SetToolTip(DDBoxCXInfo.baseMnButtonDown, MnResource.GetString("Tool_CXSel"));
			for(int i = 0; i < 5 ; i++)
			{
				ScreenTool.SetToolTip(DDBoxProfileInfo[i].baseMnButtonDown, MnResource.GetString("Tool_ProfileSettingBtn"));
			}

			Activated += new EventHandler(ProfileSettings_Activated);
			Deactivate += new EventHandler(ProfileSettings_Deactivate);

			//
			//プロフィール変更通知中のアニメーションダイアログ
			//
			exedlg = new AnimetionDlg(MnResource.GetString("MusicLib_ExeDlgMsg"),"");
		}
		//----------------------------
		// クライアント名表示のカスタマイズ
		private string CreateClientDispName(string Title1, string ClientInfo, int TitleReadOnly)
		{
			// When TitleReadOnly is 1, the first 12 characters of ClientInfo are read as six
			// pairs, so "AABBCCDDEEFF" gives "Name (AA-BB-CC-DD-EE-FF)". A ClientInfo shorter than
			// 12 characters makes Substring throw ArgumentOutOfRangeException. Any other
			// TitleReadOnly value returns Title1 unchanged.
			string[] mcArr = new string[6];
			string ret, mac;

			if (TitleReadOnly == 1)
			{
				// クライアント名が自動登録の場合は、末尾に MAC(XX-XX-XX-XX-XX-XX) を付加する
				for (int i = 0; i < 6; i++)
				{
					mcArr[i] = ClientInfo.Substring(i * 2, 2);
				}
				mac = string.Join("-", mcArr);
				ret = Title1 + " (" + mac + ")";
			}
			else
			{
				ret = Title1;
			}

			return ret;
		}


		#region Windows フォーム デザイナで生成されたコード 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Fixed-size borderless window without auto scaling; ClientSize copies the Size the
		/// constructor set just before this call.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = this.Size;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("PList_Menu_ProfileSetting");
			this.Text = MnResource.GetString("PList_Menu_ProfileSetting");
		}
		#endregion

		/// <summary>
		/// Builds the profile panel and its five drop-downs from the ProfileDialog layout, each
		/// listing every profile title. It then calls ProfileSettings_RePaint_Panel to show and
		/// select the current client's slots.
		/// </summary>
		private void ProfileSettings_Paint_Panel()
		{
			const int USERPROFILECOUNT = 5;

			DialogPanel = new DlgPanel(144, 160);
			DialogPanel.Location = new Point(11, 67);
			DialogPanel.Size = new Size(304, 187);
			DialogPanel.PanelTitle = MnResource.GetString("Profile_ButtonsFormat");
			DialogPanel.PanelTitle2 = MnResource.GetString("Profile_ProfilesFormat");
			DialogPanel.PanelTitleFont = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);
			DialogPanel.PanelTitleColor = ColDef.DLG_Title_WHITE;
			DialogPanel.PanelTitleLocateX = 6;
			DialogPanel.PanelTitleLocateY = 3;
			DialogPanel.BackColor = ColDef.DLG_BACK_BLUE;
			DialogPanel.UserProfileCount = USERPROFILECOUNT;
			DialogPanel.UserProfileString = MnResource.GetString("Profile_Button");
			

			// リソースディレクトリから、ダイアログレイアウトを読む
			try
			{
				System.IO.Stream ins = MnResource.GetXml("Dlg.xml");
				PartsManPanel = new Common.MnPartsManager(DialogPanel, ins, "ProfileDialog");
				ins.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			// Item order equals ObjectList order, so a combo SelectedIndex is used directly as an
			// index into ObjectList.ObjectID and Title1.
			ChildListCollection user = mLibV.Mlib.AllProfiles.ObjectList;
			int userCount = user.Count;
			string[] UserNames = new string[userCount];
			for(int j=0; j < userCount ; j++)
			{
				UserNames[j] = user.Title1[j];
			}
			for(int i=0; i < USERPROFILECOUNT; i++)
			{
				DDBoxProfileInfo[i] = (MnControl.MnEditDropDown)(PartsManPanel.GetPartsObj("UserProfile" + (i + 1) + "Drop"));
				DDBoxProfileInfo[i].ForeColor = ColDef.DLG_Title_BULE;
				DDBoxProfileInfo[i].Font = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);
				// Slots are stacked 32 pixels apart: slot 0 sits at y 29 and slot 4 at y 157.
				DDBoxProfileInfo[i].Location = new Point(154, 32*i + 29);
				DDBoxProfileInfo[i].baseMnTextBox.baseTextBox.Size = new Size(105,15);
				DDBoxProfileInfo[i].baseMnTextBox.Size = new Size(105,15);
				DDBoxProfileInfo[i].baseComboBox.Items.Clear();
				DDBoxProfileInfo[i].MenuItems = UserNames;
				DDBoxProfileInfo[i].baseComboBox.SelectedIndex = 0;
				DDBoxProfileInfo[i].MenuSelect += new MnControl.MnEditDropDown.MenuSelectEventHandler(DDBoxProfileInfo_MenuSelect);

				// Hidden until RePaint shows the slots the current client has.
				DDBoxProfileInfo[i].Visible = false;
				DDBoxProfileInfo[i].EditEnterEvent += new EventHandler(ProfileSettings_EditEnterEvent);
				// Leave runs the same handler as Enter, so leaving a box also applies the length
				// cut and copies the text to matching boxes.
				DDBoxProfileInfo[i].Leave += new EventHandler(ProfileSettings_EditEnterEvent);
			}
			this.Controls.Add(DialogPanel);
			
			ProfileSettings_RePaint_Panel();

		}

		/// <summary>
		/// Reloads the slots from ClientCX[CurrentCXNo], not from the boxes, so selections not yet
		/// stored by OK are replaced whenever this runs.
		/// </summary>
		private void ProfileSettings_RePaint_Panel()
		{
			ChildListCollection user = mLibV.Mlib.AllProfiles.ObjectList;
			int userCount = user.Count;

			int objectID = -1;
			// A single-slot client gets the status title; every other count gets the format title.
			DialogPanel.UserProfileCount = ClientCX[CurrentCXNo].ProfileCount;

			if (ClientCX[CurrentCXNo].ProfileCount == 1) {
				DialogPanel.PanelTitle = MnResource.GetString("Profile_ButtonsStatus");
			} else {
				DialogPanel.PanelTitle = MnResource.GetString("Profile_ButtonsFormat");
			}


			// At most five slots can be shown. With ProfileCount 2, boxes 0 and 1 are shown and 2
			// to 4 are hidden.
			for(int i=0; i < 5; i++)
			{
				if(i < ClientCX[CurrentCXNo].ProfileCount)
				{
					DDBoxProfileInfo[i].Visible = true;
					objectID = ClientCX[CurrentCXNo].UserProfile[i].ChildID;

					// Linear search for the profile whose ObjectID matches the slot's ChildID;
					// when none matches, the box keeps its previous selection and text.
					for(int j=0; j < userCount; j++)
					{
						if(user.ObjectID[j] == objectID)
						{
							DDBoxProfileInfo[i].baseComboBox.SelectedIndex = j;
							DDBoxProfileInfo[i].baseMnTextBox.Text = mLibV.Mlib.AllProfiles.ObjectList.Title1[j];
							break;
						}
					}
				}
				else
				{
					DDBoxProfileInfo[i].Visible = false;
				}
			}

			DialogPanel.Invalidate();
		}
		
		//DBのクライアント - プロファイル情報に、プロファイル設定画面での入力値を反映する
		private void DBChange()
		{
			// Writes containment for every client, not just the current one, with display order
			// equal to the slot index. When the animation dialog is not shown, the writes run on a
			// new thread and this call blocks in ShowDialog until DBChangeProc closes it;
			// otherwise they run directly on the calling thread.
			if (exedlg.Visible == false)
			{
				DBupDate = true;
				//変更通知を非同期で行う為、スレッドを作成、起動する
				DBChangeThread = new System.Threading.Thread(new System.Threading.ThreadStart(DBChangeProc));
				DBChangeThread.Start();

				exedlg.ForegroundWindow();
				exedlg.ShowDialog();
			}
			else
			{
				for(int i = 0; i < CXcount; i++)
				{
					for(int j = 0; j < ClientCX[i].ProfileCount; j++)
					{
						int parentcxID = ClientCX[i].ObjectID;
						int displayOrder = j;
						int profileID = ClientCX[i].UserProfile[j].ChildID;
						mLibV.Mlib.AllClients[i].ChildItems.AddContainment(parentcxID, displayOrder, profileID);
					}
				}
			}
		}
		/// <summary>
		/// Runs twice. On the worker thread, where DBupDate is true, it writes the containment and
		/// re-enters itself through Invoke on the UI thread. There DBupDate is already false, so it
		/// only closes the animation dialog. Clearing the flag first keeps the second run from
		/// writing again.
		/// </summary>
		private void DBChangeProc()
		{
			if(DBupDate == true)
			{
				DBupDate = false;
				for(int i = 0; i < CXcount; i++)
				{
					for(int j = 0; j < ClientCX[i].ProfileCount; j++)
					{
						int parentcxID = ClientCX[i].ObjectID;
						int displayOrder = j;
						int profileID = ClientCX[i].UserProfile[j].ChildID;
						mLibV.Mlib.AllClients[i].ChildItems.AddContainment(parentcxID, displayOrder, profileID);
					}
				}
			}

			// The writes can end before ShowDialog has shown the dialog: wait for it (up to 1 s), as
			// the panels do, so that it is not closed before it opens.
			for (int j = 0; exedlg.Visible == false && j < 10; j++) System.Threading.Thread.Sleep(100);
			// True on the worker thread and false in the re-entered call, which ends the
			// recursion. Invoke waits for the UI thread, which is pumping messages inside
			// exedlg.ShowDialog.
			if (this.InvokeRequired ) 
			{
				//呼出し元スレッドが違うのでスレッドを切り替えて処理を行う 
				this.Invoke(new InvokeHandlerDBChangeProc(DBChangeProc));
			}
			else
			{
				exedlg.Close();
			}
		}

		// プロフィールドロップダウンセレクト処理
		private void DDBoxProfileInfo_MenuSelect(object sender, MnControl.MnEditDropDown.MenuSelectEventArgs e)
		{
			// The sender is matched by its layout name; a sender matching no slot name leaves slot
			// 0 chosen.
			int selectIndex = 0;
			for(int i = 0; i < 5; i++ )
			{
				if(((MnControl.MnEditDropDown)sender).Name == "UserProfile" + (i+1) + "Drop")
				{
					selectIndex = i;
					DDBoxProfileInfo[selectIndex].baseComboBox.SelectedIndex = e.MenuNumber;
				}
			}
			// Every box showing the same profile, hidden ones included, gets that profile's
			// library title, so text typed into them but not yet saved is replaced.
			for(int i = 0; i < 5; i++)
			{
				if(DDBoxProfileInfo[selectIndex].baseComboBox.SelectedIndex 
					== DDBoxProfileInfo[i].baseComboBox.SelectedIndex)
				{
					DDBoxProfileInfo[i].baseMnTextBox.Text = mLibV.Mlib.AllProfiles.ObjectList.Title1[DDBoxProfileInfo[selectIndex].baseComboBox.SelectedIndex];
				}
			}
			profilechangeFlg = true;
		}

		// プロフィールCombobox入力エンター処理
		private void ProfileSettings_EditEnterEvent(object sender, EventArgs e)
		{
			// Same name matching as the selection handler; an unmatched sender falls back to slot
			// 0.
			int selectIndex = 0;
			// 変更のあったプロフィール特定
			for(int i = 0; i < 5; i++ )
			{
				if(((MnControl.MnEditDropDown)sender).Name == "UserProfile" + (i+1) + "Drop")
				{
					selectIndex = i;
				}
			}
			// Example: a 20-character name loses its last 5 characters, leaving the first 15, and
			// a warning is shown.
			if(DDBoxProfileInfo[selectIndex].baseMnTextBox.Text.Length > PRIFILELEN)
			{
				DDBoxProfileInfo[selectIndex].baseMnTextBox.Text =
					DDBoxProfileInfo[selectIndex].baseMnTextBox.Text.Remove(PRIFILELEN,DDBoxProfileInfo[selectIndex].baseMnTextBox.Text.Length - PRIFILELEN)  ;
				string warningMessage = MnResource.GetString("MusicLib_Err19");
				MessageBoxDlg mDlgWarning = new MessageBoxDlg(WARNINGTITLE, warningMessage, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
				mDlgWarning.ShowDialog();
			}

			// All boxes set to the same profile get this text, so on OK each of them writes the
			// same title to that profile.
			for(int i = 0; i < 5; i++)
			{
				if(DDBoxProfileInfo[selectIndex].baseComboBox.SelectedIndex 
					== DDBoxProfileInfo[i].baseComboBox.SelectedIndex)
				{
					DDBoxProfileInfo[i].baseMnTextBox.Text = DDBoxProfileInfo[selectIndex].baseMnTextBox.Text;
				}

			}
			profilechangeFlg = true;
		}
		
		// プロフィールパネル描画
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe) ;
		}
		// ボタンクリック処理
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			ChildListCollection listC = null;

			// Buttons are told apart by layout name. Setting DialogResult on a modal form closes
			// it once this handler returns, so any DBChange below finishes first.
			switch(((MnControl.MnButton)sender).Name)
			{					
				case "ProfileOK":
					// ダイアログ・リザルトをほかのスクリプトに返す
					DialogResult = DialogResult.OK;
					if(ClientNameUpdateF == true)
					{
						// ClientCX and AllClients share indexes, so only clients whose title
						// differs from the snapshot are changed, and one Update call stores them.
						for(int i = 0; i < CXcount; i++)
						{
							NordaLio.MusicServer.Library.McVirtualMan.Client Cx = (NordaLio.MusicServer.Library.McVirtualMan.Client)mLibV.AllClients[i];
							if(Cx.Title1 != ClientCX[i].CXTitle)
								Cx.Title1 = ClientCX[i].CXTitle;
						}
						mLibV.AllClients.Update();
					}

					// うえの項目（名前）
					// その下の項目（コンボボックス）
					if(profilechangeFlg)
					{
						listC = mLibV.Mlib.AllProfiles.ObjectList;
						// Only the client shown at OK has its slots copied from the boxes; each
						// slot stores the ObjectList entry at its combo index.
						for(int i = 0 ; i < ClientCX[CurrentCXNo].ProfileCount; i ++)
						{
							ClientCX[CurrentCXNo].UserProfile[i].ChildID = listC.ObjectID[DDBoxProfileInfo[i].baseComboBox.SelectedIndex];
							ClientCX[CurrentCXNo].UserProfile[i].ProfileTitle = listC.Title1[DDBoxProfileInfo[i].baseComboBox.SelectedIndex];

							// mLibV.AllProfiles is indexed with the same combo index as
							// Mlib.AllProfiles.ObjectList, so the code relies on both lists
							// sharing one order.
							Profile prof = (Profile)mLibV.AllProfiles[DDBoxProfileInfo[i].baseComboBox.SelectedIndex];
							prof.Title1 = DDBoxProfileInfo[i].baseMnTextBox.Text;
						}
						mLibV.AllProfiles.Update(); 

						// Runs after the profile titles are stored, and blocks while the
						// containment is written.
						DBChange();
					}
					break;
				case "ProfileCancel":
					// ダイアログ・リザルトをほかのスクリプトに返す
					DialogResult = DialogResult.Cancel;
					break;
				case "ProfileClose":
					// Close acts as Cancel: nothing in ClientCX is written to the library.
					DialogResult = DialogResult.Cancel;
					break;
			}
		}

		/// <summary>
		/// The close button colour follows focus: light grey while active, the darker variant while
		/// not.
		/// </summary>
		private void ProfileSettings_Activated(object sender, EventArgs e)
		{
			this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}

		private void ProfileSettings_Deactivate(object sender, EventArgs e)
		{
			this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}

		private void DDBoxCXInfo_MenuSelect(object sender, MnControl.MnEditDropDown.MenuSelectEventArgs e)
		{
			// MenuNumber is used as the ClientCX index, relying on the menu having been filled in
			// AllClients order.
			CurrentCXNo = e.MenuNumber;
			// Switching clients reloads the boxes from ClientCX, which holds the accepted renames.
			DDBoxCXInfo.baseMnTextBox.Text = ClientCX[CurrentCXNo].CXTitle;
			ProfileSettings_RePaint_Panel();
		}

		private void SetClientBtn()
		{
			// クライアントをセットする
			if(mLibV.AllClients.Count > 0 )
			{
				// With no clients the box is left as it is.
				DDBoxCXInfo.baseMnTextBox.Text = mLibV.AllClients[CurrentCXNo].Title1;
			}
		}

		// クライアント名を変更する処理
		private void DDBoxCXInfo_EditEnterEvent(object sender, EventArgs e)
		{
			// Enter and Leave both call WriteCXName, so the same name may be checked twice in a
			// row.
			WriteCXName(CurrentCXNo, DDBoxCXInfo.baseMnTextBox.Text);
		}
		private void WriteCXName(int cxNo, string cxName)
		{
			string outStr;
			// クライアント変更チェック
			NordaLio.MusicServer.Library.McVirtualMan.Client Cx = (NordaLio.MusicServer.Library.McVirtualMan.Client)mLibV.AllClients[cxNo ];
			// An unchanged name, such as a Leave call after Enter already accepted it, returns
			// without a message.
			if(ClientCX[cxNo].CXTitle == cxName)
				return;

			// Each rejected rename puts the last accepted name back in the box. The new name is
			// written to the library only on OK, through ClientNameUpdateF.
			if(Cx.TitleReadOnly)
			{
				outStr = string.Format(MnResource.GetString("ClientNameReadOnly"), Cx.TitleLimit.ToString() );
				MessageBoxDlg mDlgWarning = new MessageBoxDlg(WARNINGTITLE, outStr, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
				mDlgWarning.ShowDialog();
				DDBoxCXInfo.baseMnTextBox.Text = ClientCX[cxNo].CXTitle;
				return;

			}

			// Looks for an object of class ID 1 with the same title. Only the first match is
			// compared, and a match that is this client itself is allowed.
			FilterOperation filter = new FilterOperation(Property.Title1, Operator.Equal, cxName );
			filter &= new FilterOperation(Property.ObjectClassID, Operator.Equal, 1);
			ObjectCollection ocol = mLibV.AllClients.GetFilterCollection(filter, null);
			if(ocol.Count > 0 && ocol[0].ObjectID != Cx.ObjectID)
			{
				outStr = MnResource.GetString("CenterBtnWarning4");
				MessageBoxDlg mDlgWarning = new MessageBoxDlg(WARNINGTITLE, outStr, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
				mDlgWarning.ShowDialog();
				DDBoxCXInfo.baseMnTextBox.Text = ClientCX[cxNo].CXTitle;

				return;
			}


			// クライアント名の長さチェック
			string str = cxName;
			// TitleLimit counts characters; a name one longer than the limit is rejected.
			if(str.Length > Cx.TitleLimit)
			{
				outStr = string.Format(MnResource.GetString("MusicLib_Err12"), Cx.TitleLimit.ToString() );
				MessageBoxDlg mDlgWarning = new MessageBoxDlg(WARNINGTITLE, outStr, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
				mDlgWarning.ShowDialog();
				DDBoxCXInfo.baseMnTextBox.Text = ClientCX[cxNo].CXTitle;
				return;
			}

			// 半角チェック
			byte[] sjisStr = System.Text.Encoding.ASCII.GetBytes(str);
			string rtStr = System.Text.Encoding.ASCII.GetString(sjisStr);

			if (str.Equals(rtStr) == true)
			{
				DDBoxCXInfo.baseMnTextBox.Text = str;
				ClientCX[cxNo].CXTitle = str;
				ClientNameUpdateF = true;
			}
			else
			{
				outStr = MnResource.GetString("MusicLib_Err13");
				DDBoxCXInfo.baseMnTextBox.Text = ClientCX[cxNo].CXTitle;
				MessageBoxDlg mDlgWarning = new MessageBoxDlg(WARNINGTITLE, outStr, "W", DialogResult.OK, "", DialogResult.OK, OKBTN);
				mDlgWarning.ShowDialog();
			}
		}
	
		private void DDBoxCXInfo_Leave(object sender, EventArgs e)
		{
			WriteCXName(CurrentCXNo, DDBoxCXInfo.baseMnTextBox.Text);
		}
	}
}
