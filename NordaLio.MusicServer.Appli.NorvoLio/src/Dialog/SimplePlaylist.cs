/*
 * Hosts a resizable dialog for editing a smart playlist's selection conditions, and a
 * SelectionConditionPanel does the editing itself. The constructor looks up the object by ID. An
 * existing smart playlist is edited as it is, while a profile causes a new smart playlist to be
 * created under that profile and then edited. If the lookup or the creation fails, InitProcess is
 * set false and construction stops early, so callers must check it before showing the dialog.
 * Closing, by the Close button or Alt+F4, goes through the panel's CancelButtonClick.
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
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// 再生リストを管理する画面
	/// </summary>
	public class SimplePlaylist : DialogScreen
	{
		private System.ComponentModel.Container components = null;

		private	MnPartsManager	PartsMan;
		private ToolTip			ScreenTool;

		private MnButton			Closebtn;

		private SelectionConditionPanel CPanel;

		private MLibVirtual         MLibV;
		private PlayListParam       PLParam;

		private bool                newData;
		private int                 ObjectID;

		/// <summary>
		/// Set false when the object ID is not found or playlist creation fails; the form is then
		/// only partly built.
		/// </summary>
		public	bool				InitProcess = true;

		/// <summary>
		/// Static, and reassigned from resources by each constructor.
		/// </summary>
		private static	string	ERRORTITLE;
		private static	string	OKBTN;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SimplePlaylist(MLibVirtual mvir, int objectid)
		{
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			OKBTN = MnResource.GetString("Dlg_OK");

			this.MLibV = mvir;
			this.ObjectID = objectid;
			
			FilterOperation filter;
			filter	 = new FilterOperation( Property.ObjectID, Operator.Equal, this.ObjectID );
			ObjectItem PFItem = null;
			// Fetches with an ObjectID-equals filter and no sort order; only the first match is
			// used.
			ObjectCollection col = this.MLibV.Mlib.GetCollectionDirect( filter, (SortOperation)null );
			if ( col != null && col.Count > 0 )
			{
				PFItem = col[0];
			}
			else
			{
				this.InitProcess = false;
				return;
			}

			// The minimum size matches the initial 416x512 client size.
			this.Limit = new Size(416,512);

			if ( PFItem.ClassID == ObjectClass.SmartPlayList )
			{
				// Editing an existing smart playlist: its two titles and its search condition seed
				// the panel, and newData stays false.
				this.PLParam = new PlayListParam( PFItem.ClassID,
							PFItem.Title1, PFItem.Title2, PFItem.SearchCondition);
				this.newData = false;
			}
			else if ( PFItem.ClassID == ObjectClass.Profile)
			{
				// 新規作成
				ObjectClass				NewClassID;
				string					NewPLName;
				string					NewFileName;
				SmartCondition			NewSmartCondition;
				
				NewClassID = ObjectClass.SmartPlayList;
				NewPLName = MnResource.GetString("NewSimplePlayList");
				NewFileName = MnResource.GetString("NewSimplePlayList");
				// A new playlist starts with an empty condition and the resource name as both
				// title and file name.
				NewSmartCondition= new SmartCondition(0,"");

				this.PLParam = new PlayListParam(NewClassID,
					NewPLName, NewFileName, NewSmartCondition);

				// Finds the profile whose ID matches, then adds the new playlist to that profile's
				// child collection.
				for ( int i = 0 ; i < this.MLibV.Mlib.AllProfiles.Count ; i++ )
				{
					if ( this.MLibV.Mlib.AllProfiles[i].ObjectID == this.ObjectID )
					{
						PlayListCollection ppl = (PlayListCollection)MLibV.Mlib.AllProfiles[i].ChildItems;				// プロフィールから
						PlayList newpl = ppl.AddItem(this.PLParam);	// 再生リストを新規作成
						
						if ( newpl == null )
						{
							ErrorCode ecode = ppl.GetLastError();
							// The message key is built from the error code's name, "VErr_"
							// followed by ecode.ToString().
							string errMes = MnResource.GetString("VErr_"+ecode.ToString());
							MessageBoxDlg EDlg = new MessageBoxDlg(ERRORTITLE, errMes, "E",
								DialogResult.OK, "",
								DialogResult.OK, OKBTN);
							EDlg.ShowDialog();
							this.InitProcess = false;
							return;
						}
						// From here on, ObjectID refers to the new playlist rather than the
						// profile.
						this.ObjectID = newpl.ObjectID;
						// the panel finds it among all playlists, read again with it
						this.MLibV.Reading(ObjectClass.PlayList);

						this.newData = true;
						break;
					}
				}
			}

			// InitializeComponent sets ClientSize, which raises OnResize before CPanel exists.
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);

			SetStyle(ControlStyles.DoubleBuffer, true);

			this.Font = new Font("Arial",10.0F,FontStyle.Regular,GraphicsUnit.Point,((System.Byte)(128)));

			// newData tells the panel whether it is editing a freshly created playlist.
			this.CPanel = new SelectionConditionPanel(this, this.MLibV, this.PLParam, this.ObjectID, this.newData);
			this.CPanel.Location = new Point(11,28);
			this.CPanel.Size = new Size(this.Width-20, this.Height-60);
			this.CPanel.PropertyDispF = false;
			this.CPanel.OnDialogF = true;

			Stream s;
			try
			{
				s = MnResource.GetXml( "SimplePlaylist.xml" );
				this.PartsMan = new MnPartsManager(this, s, "DlgBase");
				s.Close();
			}
			catch
			{
				Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}
			// The "Close" part must be defined in the DlgBase section of SimplePlaylist.xml.
			this.Closebtn = (MnButton)PartsMan.GetPartsObj("Close");
			this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_DGRAY;

			this.PartsMan.MnButtonClick += new EventHandler(this.Btn_MnButtonClickEvent);

			// Close sits 18 pixels in from the right edge; DlgSimple_Resize recomputes this on
			// every resize.
			this.Closebtn.Location = new Point(this.Width-18, 3);

			this.Resize += new EventHandler( DlgSimple_Resize );

			Image timg = MnResource.GetPicture("dialog_bar_e_png");
			// Active and inactive title tiles, 168x22 each, cut from different rows of the bar
			// image.
			this.Tileimg = MnPaintLib.CreateClipImage( timg , 808, 72, 168, 22);
			this.TileimgA = MnPaintLib.CreateClipImage( timg , 808, 48, 168, 22);

			this.TitleStr = MnResource.GetString("SimplePlaylist_Title");
			string titleW = MnResource.GetString("PLAYLISTS_Width");
			this.TitleW = Convert.ToInt16( titleW );

			this.Activated += new System.EventHandler( DlgSimple_Activated );
			this.Deactivate += new System.EventHandler( DlgSimple_Deactivate );

			ScreenTool = new	ToolTip();
			ScreenTool.SetToolTip(this.Closebtn	, MnResource.GetString("Tool_DialogCloseBtn"));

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 12 );
			this.ClientSize = new System.Drawing.Size(416, 512);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("SimplePlaylist_Title");
			this.Text = MnResource.GetString("SimplePlaylist_Title");
		}
		#endregion

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		/// <summary>
		/// リサイズ
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			int BaseSize = this.Height;
			// CPanel is still null during InitializeComponent's sizing, so the minimum height
			// applies only once the panel exists.
			if ( this.CPanel != null )
			{
				// Enforces a minimum height of the panel limit plus 65. For example, LimitHeigt
				// 400 gives 465, so a form 440 pixels high grows to 465, while taller forms are
				// left alone.
				BaseSize = this.CPanel.LimitHeigt;
				BaseSize += 65;
				if ( BaseSize > this.Height )
				{
					this.Height = BaseSize;
				}
			}
			base.OnResize(e);
		}

		/// <summary>
		/// MCボタン押下
		/// </summary>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			switch ( ((MnButton)sender).Name )
			{
				case "Close":
					this.CPanel.CancelButtonClick();
					break;
			}
		}

		private void DlgSimple_Resize(object sender, EventArgs e)
		{
			this.Closebtn.Location = new Point(this.Width-18, 3);
			// Here the panel is 15 and 50 pixels smaller than the form, against 20 and 60 at
			// construction.
			this.CPanel.Size = new Size(this.Width-15 , this.Height-50);
			this.Invalidate();
		}

		private void DlgSimple_Activated(object sender, EventArgs e)
		{
			// The panel's ActiveF follows the form's activation state, together with the Close
			// button colour.
			this.CPanel.ActiveF = true;
			this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAY;
			this.Invalidate();
		}
		private void DlgSimple_Deactivate(object sender, EventArgs e)
		{
			this.CPanel.ActiveF = false;
			this.Closebtn.BackColor = ColDef.DLG_BARCOLOR_LGRAYD;
			this.Invalidate();
		}
		
		private void PartsMan_MnButtonEndEvent(object sender, EventArgs e)
		{
			switch ( ((MnButton)sender).Name )
			{
				case "Close":
					this.CPanel.CancelButtonClick();
					break;
			}
		}
		
		/// <summary>
		/// キーダウンイベント　カーソル入力処理
		/// </summary>
		protected override void OnKeyDown( KeyEventArgs e )
		{
			switch (e.KeyCode)
			{
				// Arrow keys get no handling here but still reach base.OnKeyDown below.
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					break;


				default:
					// Alt+F4 takes the panel's cancel path, the same as the Close button.
					if ( e.KeyCode == Keys.F4 && e.Alt == true )
					{
						this.CPanel.CancelButtonClick();
					}
					break;
			}

			base.OnKeyDown( e );
		}
	}
}
