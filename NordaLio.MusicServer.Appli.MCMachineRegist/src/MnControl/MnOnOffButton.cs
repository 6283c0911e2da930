// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnOnOffButton.cs (namespace renamed to MCMachineRegist).
using System;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCMachineRegist.Common;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// OnOffボタンのコントロール
	/// 押下するとボタン画像とテキスト(オプション)が
	/// 変わります
	/// </summary>
	public class MnOnOffButton : System.Windows.Forms.Control 
	{
		//Button画像(ON)
		private Image onImage;
		//Button画像(OFF)
		private Image offImage;

		//Var57_0627I/F
		//Button画像(ON+Focus)
		private Image onImageFocus;
		//Button画像(OFF+Focus)
		private Image offImageFocus;

		//Buttonに付加するテキスト(ON)
		private string onText;
		//Buttonに付加するテキスト(OFF)
		private string offText;

		//Buttonのステータス
		public enum BtnStatus
		{
			On,
			Off
		}
		/// <summary>
		/// Starts Off. Change it through CheckStatus so the change event and the repaint happen.
		/// </summary>
		private BtnStatus btnStatus = BtnStatus.Off;
		public event EventHandler MnChangeStatusEvent;
		public event EventHandler MnButtonStartEvent;
		public event EventHandler MnButtonEndEvent;
		public event EventHandler MnButtonClickEvent;
		//テキストと画像の距離(0で中央(左寄り)よせ)
		private int stringDistance = 16;

		private	Color	PStringColor;
		/// <summary>
		/// Font for centred text when BtnNameF is true; otherwise the control's own Font is used.
		/// </summary>
		private	Font		PStringFont= new Font("Arial", 9);
		private bool		PBtnNameF;
		public MnOnOffButton()
		{
			// StandardClick on and StandardDoubleClick off make a quick second click count as
			// another Click rather than a DoubleClick.
			this.SetStyle(System.Windows.Forms.ControlStyles.StandardClick, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.StandardDoubleClick, false);

			this.Name = "MnOnOffButton";
			this.Size = new System.Drawing.Size(16, 16);

			this.OnImage = null;
			this.OffImage = null;
			this.OnText = "";
			this.OffText = "";

			// The control subscribes to its own status event, so every CheckStatus change repaints
			// the button.
			this.MnChangeStatusEvent += new EventHandler(btnChangeStatus);
			this.LostFocus += new EventHandler(MnOnOffButton_lostFocus);
			this.Enter += new EventHandler(MnOnOffButton_Enter);

			StringColor	=	ColDef.STRING_BLACK;
		}

		/// <summary>
		/// OnPaint
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Image	img;
			string	str;
			// Picks the image and text by status. A focus image is used only when the control is
			// focused and that image is set.
			switch(btnStatus)
			{
				case BtnStatus.On:
					if(base.Focused && OnImageFocus!=null) {
						img = OnImageFocus;
                    }else{
						img = OnImage;
					}
					str = OnText;
					break;

				case BtnStatus.Off:
					if(base.Focused && OffImageFocus!=null) {
						img = OffImageFocus;
					}else{
						img = OffImage;
					}
					str = OffText;
					break;

				default:
					System.Diagnostics.Trace.WriteLine("MnButtonの状態がおかしい!");
					img = OnImage;
					str = OnText;
					break;
			}

			// Text is drawn only when an image was found, so a button with no image for its
			// current state shows neither.
			if(img != null)
			{
				Rectangle	rct	=	ClientRectangle;
				int x = rct.X + StringDistance;
				int y = ClientRectangle.Y;
				//画像の描画
				pe.Graphics.DrawImageUnscaled(img, ClientRectangle);

				// Measured with StringFont, which is the font the centred branch draws with.
				SizeF	width = pe.Graphics.MeasureString(str, PStringFont, new Size(this.Width, this.Height));

				//文字列の描画
				if(!BtnNameF){
					// With BtnNameF false, text starts StringDistance pixels from the left edge,
					// at the top, in the control's Font. With BtnNameF true it is centred in
					// StringFont; for example, an 80 by 20 button with text measuring 40 by 12
					// draws it at (20, 4).
					pe.Graphics.DrawString(str, Font, new SolidBrush(StringColor), x, y);
				}else{
					pe.Graphics.DrawString(	str, 
											PStringFont, 
											new SolidBrush(StringColor), 
											(this.Width - width.Width)/2, 
											(this.Height - width.Height)/2 );}
			}

			// The focus rectangle depends only on OnImageFocus being unset, whatever the current
			// status.
			if(base.Focused && OnImageFocus==null) {
				ControlPaint.DrawFocusRectangle(pe.Graphics, ClientRectangle);
			}
		
			base.OnPaint(pe);
		}

		/// <summary>
		/// OnKeyDown
		/// </summary>
		/// <param name="ke"></param>
		protected override void OnKeyDown(KeyEventArgs ke)
		{
			//checkステータスを逆に
			if (ke.KeyCode == Keys.Return)
			{
				base.Focus();
				// Raises the start event while CheckStatus still holds the old value, then toggles
				// it; OnKeyUp later raises the click and end events.
				OnMnButtonStartEvent(new System.EventArgs());
				//Var57_0627I/F
				if(	CheckStatus	==	BtnStatus.Off	)
				{
					CheckStatus	=	BtnStatus.On;
				}else if(	CheckStatus	==	BtnStatus.On	)
				{
					CheckStatus	=	BtnStatus.Off;
				}
			}
		}

		/// <summary>
		/// OnKeyUp
		/// </summary>
		/// <param name="ke"></param>
		protected override void OnKeyUp(KeyEventArgs ke)
		{
			base.OnKeyUp(ke);
			// Releasing Enter raises click and then end, closing the press begun on key down.
			if(ke.KeyCode == Keys.Return)
			{
				OnMnButtonClickEvent(new EventArgs());
				OnMnButtonEndEvent(new EventArgs());
			}
		}

		/// <summary>
		/// MnButtonクラス自身がフォーカスを失った時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnOnOffButton_lostFocus(object sender, EventArgs e)
		{
			base.Invalidate();
		}

		/// <summary>
		/// MnButtonクラス自身がフォーカスを得た時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnOnOffButton_Enter(object sender, EventArgs e)
		{
			base.Invalidate();
		}

		/// <summary>
		/// MouseDown時の処理
		/// </summary>
		/// <param name="me"></param>
		protected override void OnMouseDown(MouseEventArgs me)
		{
			base.OnMouseDown(me);
			base.Focus();
			// Only the left button raises the start event and toggles; other buttons just take
			// focus.
			if (me.Button == MouseButtons.Left)
			{
				OnMnButtonStartEvent(new EventArgs());
				//Var57_0627I/F
				if(	CheckStatus	==	BtnStatus.Off	)
				{
					CheckStatus	=	BtnStatus.On;
				}else if(	CheckStatus	==	BtnStatus.On	)
				{
					CheckStatus	=	BtnStatus.Off;
				}
			}
		}

		/// <summary>
		/// MouseUp時の処理
		/// </summary>
		/// <param name="me"></param>
		protected override void OnMouseUp(MouseEventArgs me)
		{
			base.OnMouseUp(me);
			// Ends the press started in OnMouseDown.
			if(me.Button == MouseButtons.Left)
			{
				OnMnButtonEndEvent(new EventArgs());
			}
		}

		/// <summary>
		/// Click時の処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClick( EventArgs e )
		{
			base.OnClick( e );
			// Mouse clicks reach MnButtonClickEvent subscribers through this override; the
			// keyboard path raises the same event in OnKeyUp.
			OnMnButtonClickEvent(new EventArgs());
		}

		/// <summary>
		/// ステータスが変わった時のハンドラー
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnChangeStatus(EventArgs e)
		{
			if (MnChangeStatusEvent != null)
			{
				MnChangeStatusEvent(this, e);
			}
		}
		/// <summary>
		/// Button開始時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnButtonStartEvent(EventArgs e)
		{
			if (MnButtonStartEvent != null)
			{
				MnButtonStartEvent(this, e);
			}
		}
		/// <summary>
		/// Button終了時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnButtonEndEvent(EventArgs e)
		{
			if (MnButtonEndEvent != null)
			{
				MnButtonEndEvent(this, e);
			}
		}

		/// <summary>
		/// Buttonクリック時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected void OnMnButtonClickEvent(EventArgs e)
		{
			if (MnButtonClickEvent != null)
			{
				MnButtonClickEvent(this, e);
			}
		}
		
		/// <summary>
		/// Buttonのリフレッシュを行うイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnChangeStatus(object sender, EventArgs e)
		{
			base.Invalidate();
		}
		/// <summary>
		/// ButtonのON時画像
		/// </summary>
		public Image OnImage
		{
			get
			{
				return onImage;
			}
			set
			{
				onImage = value;
			}
		}

		//Var57_0627I/F
		/// <summary>
		/// ButtonのON時画像
		/// Focus有り
		/// </summary>
		public Image OnImageFocus
		{
			get
			{
				return onImageFocus;
			}
			set
			{
				onImageFocus = value;
			}
		}

		/// <summary>
		/// ButtonのOFF時画像
		/// </summary>
		public Image OffImage
		{
			get
			{
				return offImage;
			}
			set
			{
				offImage = value;
			}
		}

		//Var57_0627I/F
		/// <summary>
		/// ButtonのOFF時画像
		/// Focus有り
		/// </summary>
		public Image OffImageFocus
		{
			get
			{
				return offImageFocus;
			}
			set
			{
				offImageFocus = value;
			}
		}

		/// <summary>
		/// ButtonのON時付加テキスト
		/// </summary>
		public string OnText
		{
			get
			{
				return onText;
			}
			set
			{
				onText = value;
			}
		}

		/// <summary>
		/// ButtonのOFF時付加テキスト
		/// </summary>
		public string OffText
		{
			get
			{
				return offText;
			}
			set
			{
				offText = value;
			}
		}

		/// <summary>
		/// テキストと画像の距離プロパティ
		/// </summary>
		public int StringDistance
		{
			get
			{
				return stringDistance;
			}
			set
			{
				stringDistance = value;
			}
		}

		/// <summary>
		/// BtnStatus型への変換
		/// </summary>
		public BtnStatus CheckStatus
		{
			get
			{
				return btnStatus;
			}
			set
			{
				// Assigning the current status does nothing, so no event or repaint happens when
				// the status is unchanged.
				if (btnStatus != value)
				{
					btnStatus = value;
					OnMnChangeStatus(new EventArgs());
				}
			}
		}
		public	Color	StringColor
		{
			set
			{
				PStringColor		=	value;
			}
			get
			{
				return		PStringColor;
			}
		}
		public	Font	StringFont
		{
			set
			{
				PStringFont		=	value;
			}
			get
			{
				return		PStringFont;
			}
		}
		public	bool	BtnNameF
		{
			set
			{
				PBtnNameF		=	value;
			}
			get
			{
				return		PBtnNameF;
			}
		}

	}
}
