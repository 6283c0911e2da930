using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
  /// <summary>MnOnOffButton explains details of Control class.</summary>
  /// <remarks></remarks>
	public class MnOnOffButton : Control
	{
		// ---------------------------------
		// メンバー定義
		// ---------------------------------
    #region "メンバー定義"

    #region "メンバー変数定義"
		private Image onImage;		      //オンのイメージ
		private Image offImage;		      //オフのイメージ
    private Image onImageFocus;     //フォーカスがあるときのオンイメージ
    private Image offImageFocus;    //フォーカスがあるときのオフイメージ
		private string onText;		      //オン時ボタンに表示
		private string offText;		      //オフ時ボタンに表示
		private BtnStatus btnStatus = BtnStatus.Off;	//ボタンステータス
    private int stringDistance = 16; //ボタンの文字とイメージ画像までの距離
		private Color PStringColor = Color.Black;//ボタンの表示文字のカラー
		private Font PStringFont = new Font("Arial", 9);//ボタン文字のフォント
    private bool PBtnNameF;          //ボタン名を中央に表示するかどうか
    private int btnOffsetX;          //ボタン画像のXオフセット
    private int btnOffsetY;          //ボタン画像のYオフセット
    private Color focuseColor = Color.FromArgb(120, 142, 180); //フォーカス枠のカラー
		#endregion"

		#region "デリゲート定義"
    /// <summary>Delegate explains details of BackDrawEventHandler.</summary>
    /// <remarks></remarks>
    public delegate void BackDrawEventHandler(object sender, PaintEventArgs e);
		/// <summary>
		/// The constructor adds btnChangeStatus first, so the repaint request runs before any
		/// outside MnChangeStatusEvent handler.
		/// </summary>
		private EventHandler changeStatusHandler;
		private EventHandler buttonStartHandler;
		private EventHandler buttonEndHandler;
		private EventHandler buttonClickHandler;
		private BackDrawEventHandler backDrawHandler;
		#endregion"

		#region "イベント定義"
    /// <summary>Event explains details of MnChangeStatusEvent.</summary>
    /// <remarks></remarks>
    public event EventHandler MnChangeStatusEvent
		{
			add
			{
				changeStatusHandler += value;
			}
			remove
			{
				changeStatusHandler -= value;
			}
		}

    /// <summary>Event explains details of MnButtonStartEvent.</summary>
    /// <remarks></remarks>
    public event EventHandler MnButtonStartEvent
		{
			add
			{
				buttonStartHandler += value;
			}
			remove
			{
				buttonStartHandler -= value;
			}
		}

    /// <summary>Event explains details of MnButtonEndEvent.</summary>
    /// <remarks></remarks>
    public event EventHandler MnButtonEndEvent
		{
			add
			{
				buttonEndHandler += value;
			}
			remove
			{
				buttonEndHandler -= value;
			}
		}
    /// <summary>Event explains details of MnButtonClickEvent.</summary>
    /// <remarks></remarks>
    public event EventHandler MnButtonClickEvent
		{
			add
			{
				buttonClickHandler += value;
			}
			remove
			{
				buttonClickHandler -= value;
			}
		}

    /// <summary>Event explains details of BackDraw.</summary>
    /// <remarks></remarks>
    public event BackDrawEventHandler BackDraw
		{
			add
			{
				backDrawHandler += value;
			}
			remove
			{
				backDrawHandler -= value;
			}
		}
		#endregion"

		#region "列挙体定義"
    /// <summary>Enum explains details of BtnStatus.</summary>
    /// <remarks></remarks>
    public enum BtnStatus
		{
			On,
			Off
		}
		#endregion"
    #endregion

		// ---------------------------------
		// コンストラクタ
		// ---------------------------------
    #region "コンストラクタ"

    /// <summary>Constructor explains details for MnOnOffButton().</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    public MnOnOffButton()
		{
      SetStyle(ControlStyles.StandardClick, true);    //クリック変更可
      // No DoubleClick is raised, so each press of a quick double press still reaches OnMouseDown
      // and toggles the state.
      SetStyle(ControlStyles.StandardDoubleClick, false);//ダブルクリックは受け付けない
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint,true);
			SetStyle(ControlStyles.DoubleBuffer,true);

			Name = "MnOnOffButton";
			this.Size = new Size(16, 16);
			OnImage = null;
			OffImage = null;
			OnText = "";
			OffText = "";

      //MnButtonのイベントを取得
      this.changeStatusHandler += new EventHandler(this.btnChangeStatus);

      //フォーカスが外れた時のイベントを追加
      this.LostFocus += new EventHandler(this.MnOnOffButton_lostFocus);

      //フォーカスが取得された時のイベントを追加
      this.Enter += new EventHandler(this.MnOnOffButton_Enter);

      StringColor = ColDef.STRING_BLACK;
		}
    #endregion

		// ---------------------------------
		// イベント
		// ---------------------------------
    #region "イベント宣言領域"

    /// <summary>Event explains details for void OnPaint ().</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
		protected override void OnPaint(PaintEventArgs pe)
		{
      // 再描画領域を全面塗りつぶして背景を描画
      OnBackDraw(pe);

      //表示する画像とテキストをステータスによって分ける
      Image img;
      string text;
			switch (btnStatus)
			{
        case BtnStatus.On:
          if (Focused == true && OnImageFocus != null)
          {
            img = OnImageFocus;
          }
          else
          {
            img = OnImage;
          }

          text = OnText;
          break;
				
        case BtnStatus.Off:
          if (Focused == true && OffImageFocus != null)
          {
            img = OffImageFocus;
          }
          else
          {
            img = OffImage;
          }

          text = OffText;
          break;

				default:
          Trace.WriteLine("MnButtonの状態がおかしい!");
          // Reached only for a value outside the enum. It falls back to the On image and text.
          img = OnImage;
          text = OnText;
					break;
			}
      //画像が有ったら描画
			if(img != null)
			{
        //ボタンに表示する名前画像の距離を算出する
        int stringDrawX;
        // The caption is drawn only inside this branch, so a state with no image shows no text
        // either.
        int stringDrawY;
        // Example: with the default 16 the caption starts at x 16 but keeps the full Width, so its
        // right part runs past the control and is clipped.
        stringDrawX = ClientRectangle.X + StringDistance;
        stringDrawY = ClientRectangle.Y;

        //ボタン判別領域を算出する
        Rectangle btnRect;
        btnRect = ClientRectangle;
        // DrawImageUnscaled uses only the rectangle's location. The image keeps its own size and
        // is shifted by BtnOffsetX/BtnOffsetY from the client origin.
        btnRect.Offset(btnOffsetX, btnOffsetY);

        //画像描画
        pe.Graphics.DrawImageUnscaled(img, btnRect);

        //ボタン名の画像の大きさを算出する
        SizeF strSize = pe.Graphics.MeasureString(text, this.PStringFont, (SizeF)new Size(Width, Height));

        //文字の描画
        if (this.PBtnNameF == false)
        {
          pe.Graphics.DrawString(text, this.Font
        , new SolidBrush(this.StringColor), new RectangleF(stringDrawX, stringDrawY, Width, Height));
        }
        else
        {
          // Centres the measured text. Example: Width 100 and a 40-pixel-wide string give x = 30.
          pe.Graphics.DrawString(text, this.PStringFont
            , new SolidBrush(this.StringColor)
            , new RectangleF((Width - strSize.Width) / 2, (Height - strSize.Height) / 2, Width, Height));
        }
			}

      //フォーカスが選択されていて、OnImageFocusが選択されていなかった場合はにフォーカスパターンを追加
      if (Focused == true && OnImageFocus == null)
      {
        // Only OnImageFocus decides whether this frame is drawn, in both states. Example: Width
        // 100 and StringDistance 16 give a frame from x 16 with width 83, so its right edge lands
        // on x 99, the last pixel column.
        Pen frmPen = new Pen(FocuseColor, 1.0f);
        frmPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
        int startX = ClientRectangle.X + StringDistance;
        pe.Graphics.DrawRectangle(frmPen
          , new Rectangle(startX, ClientRectangle.Y, ClientRectangle.Width - startX - 1, ClientRectangle.Height - 1));
      }

			// Called last so Paint subscribers draw on top of the image, text and frame.
			base.OnPaint(pe);
		}

    /// <summary>Event explains details for void OnBackDraw (PaintEventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected void OnBackDraw(PaintEventArgs e)
		{
			if (backDrawHandler!=null)
			{
				// Handlers get the same PaintEventArgs as OnPaint, including its Graphics and clip
				// rectangle. OnPaint calls this before drawing anything else, so the host's
				// background lies beneath the image, text and frame.
				backDrawHandler(this,e);
			}
		}

    /// <summary>Event explains details for void OnKeyDown (KeyEventArgs ke).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected override void OnKeyDown(KeyEventArgs ke)
		{
      //エンターキーが押されたらメニューの実行を行う
			if(ke.KeyCode == Keys.Return)
			{
        // Takes focus before toggling so the repaint after the state change shows the focus image
        // or frame.
        Focus();
				OnMnButtonStartEvent(new EventArgs());
        if (CheckStatus == BtnStatus.Off)
				{
					CheckStatus = BtnStatus.On;
				}
        else if (CheckStatus == BtnStatus.On)
				{
					CheckStatus = BtnStatus.Off;
				}
			}
		}

    /// <summary>Event explains details for void OnKeyUp (KeyEventArgs ke).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected override void OnKeyUp(KeyEventArgs ke)
		{
			base.OnKeyUp (ke);

      //エンターキーが押されたらメニューの実行を行う
			if(ke.KeyCode == Keys.Return)
			{
				// On release Click is raised before End. Start and the toggle already happened on
				// key down.
				OnMnButtonClickEvent(new EventArgs());
        OnMnButtonEndEvent(new EventArgs());
			}
		}

    /// <summary>Event explains details for void MnOnOffButton_lostFocus (object sender,EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    private	void MnOnOffButton_lostFocus(object sender, EventArgs e)
    {
      //再描画を行わせる
      this.Invalidate();
    }

    /// <summary>Event explains details for void MnOnOffButton_Enter (object sender,EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    private	void MnOnOffButton_Enter(object sender, EventArgs e)
    {
      //再描画を行わせる
      this.Invalidate();
    }

    /// <summary>Event explains details for void OnMouseDown (MouseEventArgs me).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected override void OnMouseDown(MouseEventArgs me)
    {
      base.OnMouseDown(me);
      // Focus is taken for any mouse button, but only the left button raises Start and toggles.
      Focus();

			if(me.Button == MouseButtons.Left)
			{
				OnMnButtonStartEvent(new EventArgs());
        if (CheckStatus == BtnStatus.Off)
				{
					CheckStatus = BtnStatus.On;
				}
        else if (CheckStatus == BtnStatus.On)
				{
					CheckStatus = BtnStatus.Off;
				}
			}
    }

    /// <summary>Event explains details for void OnMouseUp (MouseEventArgs me).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected override void OnMouseUp(MouseEventArgs me)
    {
      base.OnMouseUp(me);

      //マウスボタンの種類が左ボタンの場合
      if(me.Button == MouseButtons.Left)
      {
        OnMnButtonEndEvent(new EventArgs());
      }
    }

    /// <summary>Event explains details for void OnClick (EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);

      OnMnButtonClickEvent(new EventArgs());
    }

    #endregion

    #region "デリゲート関数定義領域"
    /// <summary>Event explains details for void OnMnChangeStatus (EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected void OnMnChangeStatus(EventArgs e)
    {
      if (changeStatusHandler != null)
      {
        changeStatusHandler(this, e);
      }
    }

    /// <summary>Event explains details for void OnMnButtonStartEvent (EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected void OnMnButtonStartEvent(EventArgs e)
    {
      if (buttonStartHandler != null)
      {
        buttonStartHandler(this, e);
      }
    }

    /// <summary>Event explains details for void OnMnButtonEndEvent (EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected void OnMnButtonEndEvent(EventArgs e)
    {
      if (buttonEndHandler != null)
      {
        buttonEndHandler(this, e);
      }
    }

    /// <summary>Event explains details for void OnMnButtonClickEvent (EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    protected void OnMnButtonClickEvent(EventArgs e)
    {
      if (buttonClickHandler != null)
      {
        buttonClickHandler(this, e);
      }
    }
    #endregion

    #region "コールバック関数定義領域"
    /// <summary>Event explains details for void btnChangeStatus (object sender,EventArgs e).</summary>
    /// <remarks></remarks>
    /// <returns> None</returns>
    private void btnChangeStatus(object sender, EventArgs e)
		{
			Invalidate();	
		}
     #endregion

    // ---------------------------------
    // アクセサ
    // ---------------------------------
    #region "アクセサ定義"
    public Image OnImage
		{
			get
			{
				return onImage;
			}
			set
			{
				// No repaint here. A new image shows at the next repaint, such as one caused by a
				// state or focus change.
				onImage = value;
			}
		}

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
		public BtnStatus CheckStatus
		{
			get
			{
				return btnStatus;
			}
			set
			{
        BtnStatus sta = value;
				if(btnStatus != sta)
				{
					btnStatus = sta;
					// Raised only when the value really changes. The constructor's own handler
					// repaints on it, so setting the same state again neither notifies nor
					// repaints.
					OnMnChangeStatus(new EventArgs());
				}
			}
		}
    public Color StringColor
    {
      get
      {
        return PStringColor;
      }
      set
      {
        PStringColor = value;
      }
    }
    public Font StringFont
		{
			get
			{
				return PStringFont;
			}
			set
			{
				PStringFont = value;
			}
		}
    public bool BtnNameF
    {
      get
      {
        return this.PBtnNameF;
      }
      set
      {
        this.PBtnNameF = value;
      }
    }
    public int BtnOffsetX
    {
      set
      {
        this.btnOffsetX = value;
      }
      get
      {
        return this.btnOffsetX;
      }
    }
    public int BtnOffsetY
    {
      set
      {
        this.btnOffsetY = value;
      }
      get
      {
        return this.btnOffsetY;
      }
    }

    public Color FocuseColor
    {
      set
      {
        this.focuseColor = value;
      }
      get
      {
        return this.focuseColor;
      }
    }
    #endregion
  }
}
