/*
 * Shows a borderless, fixed-size message dialog that paints its own background, a title bar and up
 * to ten text lines, and gets its buttons from an XML layout loaded through MnPartsManager. The
 * constructor must assign LocRM before InitBaseData and MakeButton run, because both read resource
 * strings and images through it. Activated and Deactivate set WinActive and invalidate the form,
 * and DrawBase reads that state on each paint to pick the bright or dim title bar and to swap the
 * two cancel buttons. Button clicks, Enter on a focused button, Escape and Alt+F4 each raise
 * ApliClose; the first two also close the form. A left-button drag on the form moves the window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;




namespace NordaLio.MusicServer.Appli.MCIcfSetting.Screen
{
	/// <summary>
	/// Message 
	/// </summary>
	public class Message : System.Windows.Forms.Form
	{

		/// <summary>
		/// WINACTIVE
		/// </summary>
		private enum WINACTIVE
		{
			/// <summary>
			/// ACTIVE is the zero value, so WinActive starts as ACTIVE before any Activated or
			/// Deactivate event arrives.
			/// </summary>
			ACTIVE,
			DEACTIVE
		}

		/// <summary>
		/// デザイナ変数
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Windowのアクティブ状態
		/// </summary>
		private WINACTIVE WinActive;

		/// <summary>
		/// マウスのボタン状態
		/// </summary>
		private bool MouseIsDown = false;

		/// <summary>
		/// マウスのクリック座標
		/// </summary>
		private Point MouseDownPoint = new Point(0,0);

		/// <summary>
		/// Altキー入力状態
		/// </summary>
		private bool AltKeyF;

		/// <summary>
		/// サブ部品管理用
		/// </summary>
		private MnPartsManager PartsMan = null; 

		/// <summary>
		/// ボタン
		/// </summary>
		private MnButton CancelActiveBtn = null;	
		/// <summary>
		/// This resource-supplied part name is used twice: to look the button up in PartsMan and to
		/// recognise it as the sender of a click.
		/// </summary>
		private string	 CancelActiveBtnName = null;

		/// <summary>
		/// ボタン
		/// </summary>
		private MnButton CancelNonActiveBtn = null;	

		/// <summary>
		/// ボタン
		/// </summary>
		private MnButton OKBtn = null;
		/// <summary>
		/// Like CancelActiveBtnName, this name both finds the OK part and identifies its clicks in
		/// Btn_MnButtonClickEvent.
		/// </summary>
		private string	 OKBtnName = null;		

		/// <summary>
		/// メッセージテキスト表示
		/// </summary>
		private string[] m_string = new string[10];

		/// <summary>
		/// 背景
		/// </summary>
		private System.Drawing.Image BaseGroundImage;

		/// <summary>
		/// タイトルバー;強調表示
		/// </summary>
		private System.Drawing.Image TitleOnImage;
	
		/// <summary>
		/// タイトルバー;薄く表示
		/// </summary>
		private System.Drawing.Image TitleOffImage;	

		/// <summary>
		/// リソースマネージャー
		/// </summary>
		private System.Resources.ResourceManager LocRM;
	

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Message()	
		{
			// Only the designer layout is applied here; resources, images and buttons are set up
			// solely by the other constructor.
			InitializeComponent();
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Message(string[] message, System.Resources.ResourceManager rm)	
		{
			InitializeComponent();

			// LocRM has to be set first, since the title text, InitBaseData and MakeButton all
			// read resources through it.
			LocRM = rm;
			//フォームアクティブ化イベント
			this.Activated += new EventHandler(Form_Actived);
			//フォーム非アクティブ化イベント追加
			this.Deactivate += new EventHandler(Form_DeActived);

			this.Text = LocRM.GetString("MessageName");

			int i = 0;

			// message must hold at most ten entries, the length of m_string; an eleventh would
			// index past the array and throw. Null entries are stored and later skipped when
			// drawing.
			foreach(string msg in message)
			{
				m_string[i] = msg;
				++i;
			}

			InitBaseData();			//基本データ読込
			MakeButton();
		}

		/// <summary>
		/// リソースの破棄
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

		/// <summary>
		/// Windows Form デザイナでフォームのデザインをサポートする為に使用されます。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Message));
			this.SuspendLayout();
			// 
			// Message
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(272, 182);
			this.ControlBox = false;
			this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(272, 182);
			this.MinimizeBox = false;
			this.Name = "Message";
			this.Text = "Message";
			this.ResumeLayout(false);

		}
		
		/// <summary>
		/// 基本データ読込
		/// </summary>
		private void InitBaseData()
		{
			//背景
			BaseGroundImage = Resource.MnResource.GetPicture("Base_Msgbmp");

			BaseGroundImage = MnPaintLib.CreateClipImage(BaseGroundImage, 0, 0, BaseGroundImage.Width, BaseGroundImage.Height);
			 
			//タイトルバー;強調表示
			string strTitleOn = LocRM.GetString("TitleOnMsgpng");
			TitleOnImage = Resource.MnResource.GetPicture(strTitleOn);

			TitleOnImage = MnPaintLib.CreateClipImage(TitleOnImage, 0, 0, TitleOnImage.Width, TitleOnImage.Height);

			//タイトルバー;薄く表示
			string strTitleOff = LocRM.GetString("TitleOffMsgpng");
			TitleOffImage = Resource.MnResource.GetPicture(strTitleOff);

			TitleOffImage = MnPaintLib.CreateClipImage(TitleOffImage, 0, 0, TitleOffImage.Width, TitleOffImage.Height);
		}
		
		/// <summary>
		/// ボタン作成
		/// </summary>
		private void MakeButton()
		{
			//サブ部品管理クラス作成
			try
			{
				// The XML layout's resource name comes from LocRM, so each resource set can supply
				// its own button layout.
				string strFilePath = LocRM.GetString("ButtonXMLMessage");

				Stream Fst = Resource.MnResource.GetXml(strFilePath);
				PartsMan = new MnPartsManager(this, Fst);
				Fst.Close();	
			}
			catch
			{
				Trace.WriteLine("XML FILE OPEN ERROR");
			}		

			CancelActiveBtnName = LocRM.GetString("ButtonMessage1");
			CancelActiveBtn = (MnButton)PartsMan.GetPartsObj(CancelActiveBtnName);

			CancelNonActiveBtn = (MnButton)PartsMan.GetPartsObj("CancelNonActive");

			CancelActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			CancelNonActiveBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);

			// The inactive cancel button starts disabled; DrawBase enables and shows it only while
			// WinActive is DEACTIVE.
			CancelNonActiveBtn.Enabled = false;
			CancelNonActiveBtn.ButtonStatus = MnButton.BtnStatus.Disable;

			string XmlCheck;
			int Position_Flag = 0;

			XmlCheck = LocRM.GetString("ButtonXML");
			// Shifts the OK text 12 pixels left for this layout: its x becomes 24 + (-12) = 12
			// instead of 24.
			if (XmlCheck == "Basede.xml")
				Position_Flag = -12;

			OKBtnName = LocRM.GetString("ButtonMessage2");
			OKBtn = (MnButton)PartsMan.GetPartsObj(OKBtnName);
			OKBtn.FontNormalColor = ColDef.PANEL_STRING_BLACK;
			OKBtn.ButtonName = OKBtnName;
			OKBtn.FontNormalPoint = new Point(24+Position_Flag,3);
			// Every button state reuses the normal text position, so the label does not move on
			// press, hover, highlight or disable.
			OKBtn.FontPushPoint = OKBtn.FontNormalPoint;
			OKBtn.FontDisablePoint = OKBtn.FontNormalPoint;
			OKBtn.FontHighPoint = OKBtn.FontNormalPoint;
			OKBtn.FontHoverPoint = OKBtn.FontNormalPoint;
			OKBtn.OrgOnKeyEvent += new MnButton.OnKeyEventHandler(OnKeyDown);
			

			// One handler serves every part click; Btn_MnButtonClickEvent tells the buttons apart
			// by the sender's Name.
			PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);			
		}

		/// <summary>
		/// MnButtonクリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent(object sender, EventArgs e)
		{
			MessageDlgCloseEventArgs ex = new MessageDlgCloseEventArgs(this);
			// The constructor stores this form in ReceiveScreen, but it is reset to null here, so
			// ApliClose subscribers receive null.
			ex.ReceiveScreen = null;

			//キャンセルボタン
			if(((MnButton)sender).Name == CancelActiveBtnName)
			{
				OnApliClose(ex);
				// ApliClose is raised before Close, so subscribers run while the form is still
				// open.
				this.Close();
				return;
			}

			//OKボタン
			else if(((MnButton)sender).Name == OKBtnName)
			{
				OnApliClose(ex);
				this.Close();
			}		
		}

		/// <summary>
		/// 画像貼付け処理
		/// </summary>
		/// <param name="g"></param>
		private void DrawBase(Graphics g)
		{
			Point DrawPoint = new Point(0,0);

			//背景
			g.DrawImage(BaseGroundImage , DrawPoint);

			//タイトル文言
			string title = LocRM.GetString("MessageName");

			//ボタン文章の位置管理
			int button_position = -12;

			//ダイアログ内の文章表示の位置管理
			int message_row = 0;
			// Vertical offset applied to every message line; the two layouts below move the text
			// up 12 pixels.
			int Replace_row = 0;

			//変数格納用
			string XmlCheck;

			XmlCheck = LocRM.GetString("ButtonXML");
			//ドイツ語
			if (XmlCheck == "Basede.xml")
			{
				button_position = 40;
				Replace_row = -12;
			}
				//フランス語
			else if (XmlCheck == "Basefr.xml") 
			{
				button_position = 12;
				Replace_row = -12;
			}


			// Title x is 130 + button_position: 118 by default, 170 for Basede.xml and 142 for
			// Basefr.xml.
			switch(WinActive)
			{
				case WINACTIVE.ACTIVE:		//アクティブ表示状態
					//タイトルバー
					g.DrawImage(TitleOnImage , DrawPoint);

					//タイトル文言
					g.DrawString(title,this.Font,new SolidBrush(ColDef.DLG_Title_WHITE),130+button_position , 3);
					break;

				case WINACTIVE.DEACTIVE:	//デアクティブ表示状態
					//タイトルバー
					g.DrawImage(TitleOffImage , DrawPoint);

					//タイトル文言
					g.DrawString(title,this.Font,new SolidBrush(ColDef.DLG_Title_DARKGRAY),130+button_position , 3);
					break;
			}

			// DrawBase runs on every paint, so cancel-button visibility follows WinActive at each
			// repaint rather than only when the state changes.
			if(WinActive == WINACTIVE.ACTIVE)
			{
				CancelActiveBtn.Enabled = true;
				CancelActiveBtn.Show();
				CancelNonActiveBtn.Enabled = false;
				CancelNonActiveBtn.Hide();
			}
			else
			{
				CancelActiveBtn.Enabled = false;
				CancelActiveBtn.Hide();
				CancelNonActiveBtn.Enabled = true;
				CancelNonActiveBtn.Show();
			}

			//Message 		
			foreach(string str in m_string)
			{
				// Rows advance only for non-null entries, so gaps in m_string close up. Example:
				// the third non-null line with Replace_row -12 draws at y = 64 + 2*24 - 12 = 100.
				if(str != null)
				{
					g.DrawString(str,this.Font,new SolidBrush(ColDef.PANEL_STRING_BLACK),65 , 64 + message_row * 24 + Replace_row);
					++message_row;
				}
			}
		}

		/// <summary>
		/// ボタン制御
		/// </summary>
		private void CheckButtonStatus()
		{
			MessageDlgCloseEventArgs ex = new MessageDlgCloseEventArgs(this);
			ex.ReceiveScreen = null;

			// Enter closes the dialog only when one of the three buttons holds focus.
			if(CancelActiveBtn.Focused || CancelNonActiveBtn.Focused || OKBtn.Focused)
			{
				OnApliClose(ex);
				this.Close();
			}
		}

		/// <summary>
		/// マウスボタンクリック
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown (System.Windows.Forms.MouseEventArgs e) 
		{
			//マウスクリック座標
			MouseDownPoint = new System.Drawing.Point(e.X, e.Y);

			//マウスボタン状態
			if(e.Button == MouseButtons.Left)
			{
				// MouseIsDown is set only for the left button, so other buttons record
				// MouseDownPoint but never drag.
				MouseIsDown = true;
			}

			base.OnMouseDown(e);
		}

		/// <summary>
		/// マウス移動
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove (System.Windows.Forms.MouseEventArgs e)
		{
			//マウスカーソル座標
			System.Drawing.Point MousePoint = new System.Drawing.Point(e.X, e.Y);

			//マウスボタン押されている?
			if(MouseIsDown)
			{
				// MouseDownPoint is in client coordinates, and moving the form by the cursor's
				// offset keeps the pressed point under the cursor. Example: press at (10,5), move
				// to (15,7); the form shifts 5 right and 2 down, and the cursor is back at (10,5)
				// in client terms.
				this.Top += e.Y - MouseDownPoint.Y;			//上下移動
				this.Left += e.X - MouseDownPoint.X;		//左右移動
			}

			base.OnMouseMove (e);
		}

		/// <summary>
		/// マウスボタン解放
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp (System.Windows.Forms.MouseEventArgs e)
		{
			// Only a left press sets MouseIsDown, and a left release clears it.
			if(e.Button == MouseButtons.Left) 
			{
				MouseIsDown = false;
			}

			base.OnMouseUp(e);
		}

		/// <summary>
		/// OnPaint
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint ( PaintEventArgs pe )
		{
			Graphics g = pe.Graphics;
			
			DrawBase(g);
			
			base.OnPaint (pe);
		}


		/// <summary>
		/// OnResize
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			//サイズ固定
			this.Size = new System.Drawing.Size(272,182);
			// Forcing the size on every resize keeps the form at 272x182, the same as the
			// designer's ClientSize, since the form has no border.
			base.OnResize (e);
		}

		/// <summary>
		/// キー入力
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyDown(object sender, MnButton.OrgKeyEventArgs e)
		{
			//エンターキー入力 == ボタン押下
			if(e.ke.KeyValue == 13)
			{
				CheckButtonStatus();
			}
			//Altキー入力状態はく握
			else if(e.ke.Alt)
			{
				// AltKeyF is set before ReceiveShortcutKey runs in the same call, so an F4 press
				// with Alt held is recognised as Alt+F4 in one keystroke.
				AltKeyF = true;
			}
			//ショートカット可能
			ReceiveShortcutKey(e.ke);

			// Forwarding the button's key arguments raises the form's own KeyDown for keys that
			// arrive through the buttons.
			base.OnKeyDown(e.ke);
		}


		/// <summary>
		/// ショートカットキー入力
		/// </summary>
		/// <param name="e"></param>
		private void ReceiveShortcutKey(System.Windows.Forms.KeyEventArgs e)
		{
			//閉じるボタン
			MessageDlgCloseEventArgs ex = new MessageDlgCloseEventArgs(this);
			ex.ReceiveScreen = null;

			//Alt+F4
			if(e.KeyCode == Keys.F4 && AltKeyF == true)
			{

				// ApliClose is raised here without calling Close, so closing on Alt+F4 and Escape
				// is left to the subscribers.
				OnApliClose(ex);
			}
			//エスケープキー
			if(e.KeyCode == Keys.Escape)
			{
				OnApliClose(ex);
			}
		}

		/// <summary>
		/// フォームアクティブ化
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Form_Actived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.ACTIVE;
			// Invalidate makes the next OnPaint redraw the title bar and swap the cancel buttons
			// for the new state.
			this.Invalidate();
		}	

		/// <summary>
		/// フォーム非アクティブ化
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Form_DeActived(object sender, EventArgs e)
		{
			WinActive = WINACTIVE.DEACTIVE;
			this.Invalidate();
		}




		#region ApliCloseイベント


		/// <summary>
		/// Backing delegate for ApliClose; it stays null until a handler is added.
		/// </summary>
		private MessageDlgCloseEventHandler apliCloseHandler;

		/// <summary>
		/// イベントアーギュメント
		/// </summary>
		public class MessageDlgCloseEventArgs : System.EventArgs
		{
			private Object receiveScreen;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="screen"></param>
			public MessageDlgCloseEventArgs(Object screen)
			{
				// The sender form passed in is stored, though every caller in this form overwrites
				// it with null.
				ReceiveScreen = screen;
			}

			/// <summary>
			/// スクリーンプロパティ
			/// </summary>
			public Object ReceiveScreen
			{
				get
				{
					return this.receiveScreen; 
				}
				set
				{
					this.receiveScreen = value; 
				}
			}
		}

		/// <summary>
		/// MessageDlgCloseイベント
		/// </summary>
		public event MessageDlgCloseEventHandler ApliClose
		{
			add
			{
				// The lock serializes concurrent add and remove on apliCloseHandler.
				lock(this)
				{
					// Delegate.Combine with a null first argument returns value itself, so the
					// first subscriber needs no special case; Delegate.Remove of the last one
					// leaves null again.
					apliCloseHandler = (MessageDlgCloseEventHandler)
						System.Delegate.Combine(apliCloseHandler, value);
				}
			}
			remove
			{
				lock(this)
				{
					apliCloseHandler = (MessageDlgCloseEventHandler)
						System.Delegate.Remove(apliCloseHandler, value);
				}
			}
		}

		/// <summary>
		/// イベントデリケート
		/// </summary>
		public delegate void MessageDlgCloseEventHandler(object sender, System.EventArgs e);

		/// <summary>
		/// ApliCloseイベント起動
		/// </summary>
		/// <param name="e"></param>
		private void OnApliClose(MessageDlgCloseEventArgs e)
		{
			// apliCloseHandler is null while there are no subscribers.
			if(apliCloseHandler != null)
			{
				// Every subscribed handler is invoked in order of subscription with this form as
				// sender.
				apliCloseHandler(this, e);
			}
		}

		#endregion ApliCloseイベント


	}
}
