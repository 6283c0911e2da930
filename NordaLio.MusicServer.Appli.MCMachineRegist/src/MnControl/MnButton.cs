// Copied from NordaLio.MusicServer.Appli.MCIcfSetting/src/MnControl/MnButton.cs (namespace renamed to MCMachineRegist).
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
    /// <summary>
    /// 名称：MnButton
    /// 概要：タッチパネル用ボタン(統一コントロールライブラリ)
    /// 説明：タッチパネル用ボタン(統一コントロールライブラリ)
    /// </summary>
    public class MnButton : System.Windows.Forms.Control
    {
        #region 列挙型
        /// <summary>
        /// 名称 : BtnStatus
        /// 概要 : 値の列挙なので，列挙要素に触ったらら死刑
        /// 説明 : ボタンのステータスの列挙型
        /// </summary>
        public enum BtnStatus
        {
            /// <summary>
            /// Normal is the starting status of every new button, because the btnStatus field
            /// begins at the first enum value.
            /// </summary>
            Normal,
            Push,
            High,
            Disable,
            Hover
        }
        #endregion
        #region プライベート
        //ボタンを押し続けた時に発生するタイマー
        private System.Windows.Forms.Timer timer;
        //現在のステータス
        private BtnStatus btnStatus;
        //最初に変更イベントが発生するタイミング
        private int startTime;
        //変更イベントが発生する間隔
        private int intervalTime;
        //ノーマルのイメージ
        private System.Drawing.Image normalImage;
        //押したときのイメージ
        private System.Drawing.Image pushImage;
        //ハイライト表示のイメージ
        private System.Drawing.Image highImage;
        //無効ボタンのイメージ
        private System.Drawing.Image disableImage;
        //MOUSEがポイントしているときのイメージ
        private System.Drawing.Image hoverImage;
        //フォーカスがあるときのイメージ
        private System.Drawing.Image focusImage;
        //変更前のステータス
        private BtnStatus BeforeStatus;      

        /// <summary>
        /// A label consisting of a single space, the constructor's value, means no label: OnPaint
        /// draws text only when buttonName differs from it.
        /// </summary>
        private string buttonName;
        private System.Drawing.Font nameFont;
        private System.Drawing.Color fontNormalColor;
        private System.Drawing.Color fontPushColor;
        private System.Drawing.Color fontDisableColor;
        /// <summary>
        /// Label position for each status. (-1,-1) tells OnPaint to compute the position itself.
        /// </summary>
        private System.Drawing.Point fontNormalPoint;
        private System.Drawing.Point fontPushPoint;
        private System.Drawing.Point fontDisablePoint;
        private System.Drawing.Point fontHighPoint;
        private System.Drawing.Point fontHoverPoint;

        /// <summary>
        /// Read only in OnPaint, and only when Name is "MnEditDropDown"; there it makes a Normal
        /// button show FocusImage.
        /// </summary>
        private bool dropfocused;
        #endregion
        #region 公開部
        //押しっぱなしのイベント
        public event System.EventHandler MnButtonDownHoldEvent;
        //ステータスが変化した時のイベント
        public event System.EventHandler MnChangeStatusEvent;
        //ボタンクリックスタートイベント
        public event System.EventHandler MnButtonStartEvent;
        //右ボタンクリックイベント
        public event System.EventHandler MnButtonRightClickEvent;
        //ボタンクリックエンドイベント
        public event System.EventHandler MnButtonEndEvent;
        //ボタンクリックイベント
        public event System.EventHandler MnButtonClickEvent;
        #endregion
        /// <summary>
        /// SupportsTransparentBackColor must be set before BackColor becomes Transparent, because
        /// WinForms rejects a transparent BackColor without that style. The timer must exist before
        /// StartTime is assigned, since that setter writes timer.Interval. The internal handlers
        /// are subscribed here, before outside code can subscribe, so they run first in each
        /// event's invocation list.
        /// </summary>
        public MnButton()
            : base()
        {
            // 背景の描画をOnPaintBackgroundイベント内で行わないようにする。
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            // コントロールの描画をOnPaintイベント内で行うようにする。
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);

            //ダブルバッファリングを有効にする
            this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            // 背景色の α を 0 にすることを有効にする。
            this.SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);

            Name = "MnButton";
            // Placeholder size only; OnPaint resizes the control to the current image.
            Size = new Size(1, 1);
            //背景色の α を 0 にすることを有効とします。
            this.SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;

            NormalImage = null;
            PushImage = null;
            HoverImage = null;
            HighImage = null;
            DisableImage = null;
            HoverImage = null;

            // Enabled and then stopped, the timer stays idle. It runs only between a left press or
            // Enter press and its release.
            timer = new System.Windows.Forms.Timer();
            timer.Enabled = true;
            // With the defaults, holding for 5.5 s raises MnButtonDownHoldEvent at 3 s, 4 s and 5
            // s. The first tick's setChangeIntervalTime switches the interval to IntervalTime, and
            // MnButtonEndEvent's setChangeStartTime restores StartTime for the next press.
            this.StartTime = 3000;//初期値を3秒とする(最初の変化から変更イベントが発生するまでの時間)
            this.IntervalTime = 1000;//初期値を1秒とする(変更イベントが発生する間隔）
            timer.Tick += new System.EventHandler(this.OnMnButtonHoldDown);
            timer.Stop();

            //MOUSEポイント
            this.MouseHover += new System.EventHandler(this.changeStatusHover);
            //変化イベント
            this.MnChangeStatusEvent += new System.EventHandler(this.btnChangeStatus);
            //変更イベントが発生する間隔変更
            this.MnButtonDownHoldEvent += new System.EventHandler(this.setChangeIntervalTime);
            //最初に変更イベントが発生するタイミング変更タイミング
            this.MnButtonEndEvent += new System.EventHandler(this.setChangeStartTime);
            //MOUSEリーブ
            this.MouseLeave += new System.EventHandler(this.changeStatusLeave);
            //フォーカスが取られたらタイマーを切る
            this.LostFocus += new System.EventHandler(this.lostFocus);
            //表示が変わったときのイベント処理
            this.VisibleChanged += new System.EventHandler(this.visibleChange);

            //フォーカスを得たら
            this.Enter += new EventHandler(this.MnButton_Enter);


            buttonName = " ";
            // The Font override returns nameFont, so labels use 14-pixel Arial until Font is
            // assigned.
            nameFont = new System.Drawing.Font("Arial", 14, FontStyle.Regular, GraphicsUnit.Pixel);
            fontNormalColor = System.Drawing.Color.FromArgb(77, 77, 77);
            fontDisableColor = System.Drawing.Color.FromArgb(98, 109, 128);
            fontPushColor = System.Drawing.Color.FromArgb(77, 77, 77);
            fontNormalPoint = new Point(-1, -1);
            fontPushPoint = new Point(-1, -1);
            fontDisablePoint = new Point(-1, -1);
            fontHighPoint = new Point(-1, -1);
            fontHoverPoint = new Point(-1, -1);
        }

        /// <summary>
        /// Chooses the image for the current status, resizes the control to it, draws it, then
        /// draws the label in the status's position and colour.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            System.Drawing.Image currentImage;
            System.Drawing.Bitmap transImage;
            System.Drawing.Point fontPoint = new Point(0, 0);

            switch (btnStatus)
            {               
                case BtnStatus.Normal:
                    // A focused Normal button shows FocusImage, which falls back to NormalImage
                    // when no focus image is set.
                    if (this.Focused)
                    {                      
                        currentImage = FocusImage;
                    }
                    else
                    {
                        currentImage = normalImage;
                    }
                    if (this.Name == "MnEditDropDown" && DropFocused)
                    {
                        currentImage = FocusImage;
                    }
                    break;                
                case BtnStatus.Push:
                    currentImage = pushImage;
                    break;
                case BtnStatus.High:
                    currentImage = highImage;
                    break;
                case BtnStatus.Disable:
                    currentImage = disableImage;
                    break;
                case BtnStatus.Hover:
                    currentImage = hoverImage;
                    break;
                // Reached only by a status value outside the five enum members, such as one cast
                // from an integer.
                default:
                    Trace.WriteLine("MnButtonの状態がおかしい!!");
                    currentImage = normalImage;
                    break;
            }
            //コントロールのサイズを指定する。
            if (currentImage != null)
            {
                // The image size, not the designer size, sets the control's bounds. With a null
                // image nothing is drawn and the size stays as it was.
                Width = currentImage.Width;
                Height = currentImage.Height;

                //背景のー部を透明にして表示するときはこのままで
                if (transparentCol == Color.Empty)
                {
                    // With TransparentCol at its Color.Empty default, the image is drawn as it is,
                    // with its own alpha.
                    pe.Graphics.DrawImageUnscaled(currentImage, this.ClientRectangle);
                }
                else//完全透過色で指定した色を透過する
                {
                    // Otherwise a Bitmap copy is made on each paint and every pixel of
                    // TransparentCol is made fully transparent in the copy, so the source image is
                    // left unchanged.
                    transImage = new Bitmap(currentImage);
                    transImage.MakeTransparent(transparentCol);
                    pe.Graphics.DrawImage(transImage, this.ClientRectangle);
                }
            }

            if (buttonName != " ")
            {
                switch (btnStatus)
                {
                    case BtnStatus.Normal:
                        if (fontNormalPoint.X == -1 && fontNormalPoint.Y == -1)
                        {
                            // Automatic position: X is the font size in points, truncated, and Y
                            // centres the font height vertically. Example: at 96 DPI the default
                            // 14 px font is 10.5 pt, so X = 10; a control 40 high with a font
                            // height of 16 gives Y = 12.
                            fontPoint.X = (int)nameFont.SizeInPoints;
                            fontPoint.Y = (this.Height - nameFont.Height) / 2;
                        }
                        else
                        {
                            fontPoint = fontNormalPoint;
                        }
                        // this.Font returns nameFont through the override below.
                        pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(FontNormalColor), fontPoint);
                        break;
                    case BtnStatus.Push:
                        if (fontPushPoint.X == -1 && fontPushPoint.Y == -1)
                        {
                            fontPoint.X = (int)nameFont.SizeInPoints;
                            fontPoint.Y = (this.Height - nameFont.Height) / 2;
                        }
                        else
                        {
                            fontPoint = fontPushPoint;
                        }
                        pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(FontPushColor), fontPoint);
                        break;
                    case BtnStatus.Disable:
                        if (fontDisablePoint.X == -1 && fontDisablePoint.Y == -1)
                        {
                            fontPoint.X = (int)nameFont.SizeInPoints;
                            fontPoint.Y = (this.Height - nameFont.Height) / 2;
                        }
                        else
                        {
                            fontPoint = fontDisablePoint;
                        }
                        pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(FontDisableColor), fontPoint);
                        break;
                    // High and Hover labels use FontNormalColor; only Push and Disable have
                    // colours of their own.
                    case BtnStatus.High:
                        if (fontHighPoint.X == -1 && fontHighPoint.Y == -1)
                        {
                            fontPoint.X = (int)nameFont.SizeInPoints;
                            fontPoint.Y = (this.Height - nameFont.Height) / 2;
                        }
                        else
                        {
                            fontPoint = fontHighPoint;
                        }
                        pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(FontNormalColor), fontPoint);
                        break;
                    case BtnStatus.Hover:
                        if (fontHoverPoint.X == -1 && fontHoverPoint.Y == -1)
                        {
                            fontPoint.X = (int)nameFont.SizeInPoints;
                            fontPoint.Y = (this.Height - nameFont.Height) / 2;
                        }
                        else
                        {
                            fontPoint = fontHoverPoint;
                        }
                        pe.Graphics.DrawString(buttonName, this.Font, new SolidBrush(FontNormalColor), fontPoint);
                        break;
                    default:
                        break;
                }
            }
            // base.OnPaint raises Paint after the custom drawing, so Paint subscribers draw on top
            // of the image and label.
            base.OnPaint(pe);
        }

        #region アウトオブ(MCkbdDialog用)
        public delegate void OnKeyEventHandler(object sender, OrgKeyEventArgs e);
        public delegate void UpKeyEventHandler(object sender, OrgKeyEventArgs e);


        public event OnKeyEventHandler OrgOnKeyEvent;
        public event UpKeyEventHandler OrgUpKeyEvent;

        /// <summary>
        /// Carries the original KeyEventArgs in ke to OrgOnKeyEvent and OrgUpKeyEvent subscribers.
        /// </summary>
        public class OrgKeyEventArgs : EventArgs
        {
            public KeyEventArgs ke;
        }
        #endregion
        /// <summary>
        /// Enter presses the button only from Normal or Hover; in High, Push or Disable the key
        /// neither presses nor gets forwarded.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs ke)
        {
            OrgKeyEventArgs mke = new OrgKeyEventArgs();

            base.OnKeyDown(ke);
            if (this.CheckStatus != BtnStatus.Disable)
            {
                if ((CheckStatus == BtnStatus.Normal) || CheckStatus == BtnStatus.Hover)
                {
                    if (ke.KeyCode == Keys.Enter)
                    {
                        // Starts the hold timer and remembers the prior status so key-up can
                        // restore it.
                        timer.Start();
                        BeforeStatus = this.CheckStatus;
                        this.CheckStatus = BtnStatus.Push;
                        OnMnButtonStartEvent(new System.EventArgs());
                        this.Focus();
                    }
                    // The status was checked once on entry, so Enter is forwarded here even though
                    // it has just switched the status to Push. Shift, Alt (Menu), PageDown (Next),
                    // PageUp (Prior), Escape and F4 are forwarded too.
                    if (ke.KeyCode == Keys.Enter ||
                        ke.KeyCode == Keys.ShiftKey ||
                        ke.KeyCode == Keys.Menu ||
                        ke.KeyCode == Keys.Next ||
                        ke.KeyCode == Keys.Prior ||
                        ke.KeyCode == Keys.Escape ||
                        ke.KeyCode == Keys.F4)
                    {
                        if (OrgOnKeyEvent != null)
                        {
                            mke.ke = ke;
                            OrgOnKeyEvent(this, mke);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike OnKeyDown, this runs for any status except Disable, so releasing Enter over a
        /// High button also raises the click event.
        /// </summary>
        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs ke)
        {
            OrgKeyEventArgs mke = new OrgKeyEventArgs();

            base.OnKeyUp(ke);
            if (this.CheckStatus != BtnStatus.Disable)
            {
                if (ke.KeyCode == Keys.Enter)
                {
                    timer.Stop();
                    // The click is raised before the status is restored, so click handlers still
                    // see Push.
                    OnMnButtonClickEvent(new System.EventArgs());
                    if (BeforeStatus == BtnStatus.High)
                    {
                        this.CheckStatus = BtnStatus.High;
                    }
                    else
                    {
                        this.CheckStatus = BtnStatus.Normal;
                    }
                    // MnButtonEndEvent first runs setChangeStartTime, so the next hold waits
                    // StartTime again.
                    OnMnButtonEndEvent(new System.EventArgs());
                }
                // ShiftKey and the other listed key codes are forwarded to OrgUpKeyEvent on
                // release.
                if (ke.KeyCode == Keys.Shift ||
                    ke.KeyCode == Keys.ShiftKey ||
                    ke.KeyCode == Keys.Alt)
                {
                    if (OrgUpKeyEvent != null)
                    {
                        mke.ke = ke;
                        OrgUpKeyEvent(this, mke);
                    }
                }
            }
        }

        /// <summary>
        /// The left button mirrors an Enter press, but from any status except Disable, including
        /// High.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs me)
        {
            base.OnMouseDown(me);
            if (this.CheckStatus != BtnStatus.Disable)
            {
                //左ボタンのエンターと同じようにマウスの左ボタンでも反応させる為にこの部分を追加する
                if (me.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    timer.Start();
                    BeforeStatus = this.CheckStatus;
                    this.CheckStatus = BtnStatus.Push;
                    OnMnButtonStartEvent(new System.EventArgs());
                    // The button takes focus only when it is a tab stop.
                    if (this.TabStop)
                    {
                        this.Focus();
                    }
                }
                else if (me.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // The right button gives the pushed look and raises MnButtonRightClickEvent,
                    // but starts no timer and raises no start event.
                    BeforeStatus = this.CheckStatus;
                    this.CheckStatus = BtnStatus.Push;
                    OnMnButtonRightClickEvent(new System.EventArgs());
                    if (this.TabStop)
                    {
                        this.Focus();
                    }
                }
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs me)
        {
            base.OnMouseUp(me);
            if (this.CheckStatus != BtnStatus.Disable)
            {
                //左ボタンのエンターと同じようにマウスの左ボタンでも反応させる為にこの部分を追加する
                if (me.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    timer.Stop();
                    // High survives a press: a button that was High before returns to High, and
                    // every other earlier status, Hover included, returns to Normal.
                    if (BeforeStatus == BtnStatus.High)
                    {
                        this.CheckStatus = BtnStatus.High;
                    }
                    else
                    {
                        this.CheckStatus = BtnStatus.Normal;
                    }
                    OnMnButtonEndEvent(new System.EventArgs());
                }
                else if (me.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    if (BeforeStatus == BtnStatus.High)
                    {
                        this.CheckStatus = BtnStatus.High;
                    }
                    else
                    {
                        this.CheckStatus = BtnStatus.Normal;
                    }
                }
            }
        }

        /// <summary>
        /// Mouse clicks reach MnButtonClickEvent here, while Enter clicks are raised in OnKeyUp.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            if (this.CheckStatus != BtnStatus.Disable)
            {
                OnMnButtonClickEvent(new System.EventArgs());
            }
        }

        /// <summary>
        /// Timer Tick handler that turns each tick into a MnButtonDownHoldEvent.
        /// </summary>
        protected void OnMnButtonHoldDown(Object sender, System.EventArgs e)
        {
            if (MnButtonDownHoldEvent != null)
            {
                MnButtonDownHoldEvent(this, e);
            }
        }
        /// <summary>
        /// Raised by the CheckStatus setter on every real status change; btnChangeStatus is its
        /// first subscriber.
        /// </summary>
        protected void OnMnChangeStatus(System.EventArgs e)
        {
            if (MnChangeStatusEvent != null)
            {
                MnChangeStatusEvent(this, e);
            }
        }

        protected void OnMnButtonStartEvent(System.EventArgs e)
        {
            if (MnButtonStartEvent != null)
            {
                MnButtonStartEvent(this, e);
            }
        }

        protected void OnMnButtonEndEvent(System.EventArgs e)
        {
            if (MnButtonEndEvent != null)
            {
                MnButtonEndEvent(this, e);
            }
        }

        protected void OnMnButtonClickEvent(System.EventArgs e)
        {
            if (MnButtonClickEvent != null)
            {
                MnButtonClickEvent(this, e);
            }
        }
        protected void OnMnButtonRightClickEvent(System.EventArgs e)
        {
            if (MnButtonRightClickEvent != null)
            {
                MnButtonRightClickEvent(this, e);
            }
        }

        /// <summary>
        /// Invalidate followed by Update repaints at once, so the new status image appears before
        /// the input handler that changed the status continues.
        /// </summary>
        private void btnChangeStatus(Object sender, System.EventArgs e)
        {
            Invalidate();
            //即再描画
            Update();
        }

        //ボタンがマウスのポイントしている時のステータスにする
        private void changeStatusHover(Object sender, System.EventArgs e)
        {
            //無効になっているボタンでHOVERだった時にする
            if ((this.CheckStatus != BtnStatus.Disable) && (btnStatus != BtnStatus.Push))
            {
                // Hover never replaces Push, for example while a press is being held. A High
                // button keeps High, and the CheckStatus setter ignores the unchanged value, so no
                // event fires.
                BeforeStatus = this.CheckStatus;
                if (this.CheckStatus == BtnStatus.High)
                {
                    this.CheckStatus = BtnStatus.High;
                }
                else
                {
                    this.CheckStatus = BtnStatus.Hover;
                }
            }
        }

        private void changeStatusLeave(Object sender, System.EventArgs e)
        {
            if (this.CheckStatus != BtnStatus.Disable)
            {
                //マウスがリブしたらホバーだったのならノーマルに戻す
                if (this.CheckStatus == BtnStatus.Hover)
                {
                    // Leaving restores High if that was the status before hovering, and Normal
                    // otherwise.
                    if (BeforeStatus == BtnStatus.High)
                    {
                        this.CheckStatus = BtnStatus.High;
                    }
                    else
                    {
                        this.CheckStatus = BtnStatus.Normal;
                    }
                }
                //プッシュ中だったのはそのまま
                else if (this.CheckStatus == BtnStatus.Push)
                {
                    // A pressed button keeps Push until the button or key is released.
                    this.CheckStatus = BtnStatus.Push;
                }
            }
        }

        /// <summary>
        /// Stops hold events once focus moves elsewhere. The status is left unchanged; the control
        /// is only repainted so the focus image is no longer shown.
        /// </summary>
        private void lostFocus(Object sender, System.EventArgs e)
        {
            timer.Stop();
            //プッシュ中で変な表示になっているのを直す
            Invalidate();
        }

        private void visibleChange(Object sender, System.EventArgs e)
        {
            bool vstat = this.Visible;
            //表示状態に変わったのなら
            if (vstat)
            {
                // When shown, a button whose earlier status was High comes back as High. Any other
                // earlier status, including Disable, comes back as Normal.
                if (BeforeStatus == BtnStatus.High)
                {
                    this.CheckStatus = BtnStatus.High;
                }
                else
                {
                    this.CheckStatus = BtnStatus.Normal;
                }
            }
            //表示状態を解除したのなら
            else if (vstat == false)
            {
                // While hidden, the status is Disable, so every input handler ignores the button.
                BeforeStatus = this.CheckStatus;
                this.CheckStatus = BtnStatus.Disable;
            }
        }

        /// <summary>
        /// Runs on each hold tick, so only the first tick waits StartTime.
        /// </summary>
        private void setChangeIntervalTime(Object sender, System.EventArgs e)
        {
            timer.Interval = this.IntervalTime;
        }

        /// <summary>
        /// Runs on each MnButtonEndEvent, so the next press starts with the StartTime delay again.
        /// </summary>
        private void setChangeStartTime(Object sender, System.EventArgs e)
        {
            timer.Interval = this.StartTime;
        }

        /// <summary>
        /// Repaints on gaining focus so OnPaint can switch to FocusImage.
        /// </summary>
        private void MnButton_Enter(Object sender, System.EventArgs e)
        {
            Invalidate();
        }


        //override処理
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The base still sees the key, but returning false reports it as unhandled, so the key
            // is still delivered to OnKeyDown.
            base.ProcessDialogKey(keyData);
            return false;
        }

        #region プロパティー
        public System.Drawing.Image NormalImage
        {
            set
            {
                normalImage = value;
            }
            get
            {
                return normalImage;
            }
        }

        /// <summary>
        /// Color.Empty means no colour is keyed out in OnPaint.
        /// </summary>
        private System.Drawing.Color transparentCol = Color.Empty;
        public System.Drawing.Color TransparentCol
        {
            set
            {
                transparentCol = value;
            }
            get
            {
                return transparentCol;
            }
        }

        public System.Drawing.Image PushImage
        {
            set
            {
                pushImage = value;
            }
            get
            {
                return pushImage;
            }
        }

        public System.Drawing.Image HighImage
        {
            set
            {
                highImage = value;
            }
            get
            {
                return highImage;
            }
        }

        public System.Drawing.Image DisableImage
        {
            set
            {
                disableImage = value;
            }
            get
            {
                return disableImage;
            }
        }

        public System.Drawing.Image HoverImage
        {
            set
            {
                hoverImage = value;
            }
            get
            {
                return hoverImage;
            }
        }

        public System.Drawing.Image FocusImage
        {
            set
            {
                focusImage = value;
            }
            get
            {
                // With no focus image set, a focused button looks the same as a Normal one.
                if (focusImage == null)
                {
                    return NormalImage;
                }
                return focusImage;
            }
        }

        /// <summary>
        /// Every status change goes through this setter.
        /// </summary>
        private BtnStatus CheckStatus
        {
            set
            {
                // Setting the current value again raises no event and causes no repaint.
                if (btnStatus != value)
                {
                    btnStatus = value;
                    OnMnChangeStatus(new System.EventArgs());
                    Invalidate();
                }
            }
            get
            {
                return btnStatus;
            }
        }

        public string ButtonName
        {
            set
            {
                buttonName = value;
            }
            get
            {
                return buttonName;
            }
        }

        public System.Drawing.Color FontNormalColor
        {
            set
            {
                fontNormalColor = value;
            }
            get
            {
                return fontNormalColor;
            }
        }

        public System.Drawing.Color FontPushColor
        {
            set
            {
                fontPushColor = value;
            }
            get
            {
                return fontPushColor;
            }
        }

        public System.Drawing.Color FontDisableColor
        {
            set
            {
                fontDisableColor = value;
            }
            get
            {
                return fontDisableColor;
            }
        }

        public System.Drawing.Point FontNormalPoint
        {
            set
            {
                fontNormalPoint = value;
            }
            get
            {
                return fontNormalPoint;
            }
        }

        public System.Drawing.Point FontDisablePoint
        {
            set
            {
                fontDisablePoint = value;
            }
            get
            {
                return fontDisablePoint;
            }
        }

        public System.Drawing.Point FontPushPoint
        {
            set
            {
                fontPushPoint = value;
            }
            get
            {
                return fontPushPoint;
            }
        }

        public System.Drawing.Point FontHoverPoint
        {
            set
            {
                fontHoverPoint = value;
            }
            get
            {
                return fontHoverPoint;
            }
        }

        public System.Drawing.Point FontHighPoint
        {
            set
            {
                fontHighPoint = value;
            }
            get
            {
                return fontHighPoint;
            }
        }

        /// <summary>
        /// The setter writes only while nameFont is non-null. Assigning null makes the getter
        /// return null and ignores later assignments. The base Control.Font is never read or
        /// written.
        /// </summary>
        public override Font Font
        {
            set
            {
                if (nameFont != null)
                {
                    nameFont = value;
                }
            }
            get
            {
                if (nameFont != null)
                {
                    return nameFont;
                }
                else
                {
                    return null;
                }
            }
        }

        public BtnStatus ButtonStatus
        {
            set
            {
                // Setting BeforeStatus too means later releases, mouse leaves and re-shows restore
                // to this status when it is High. Example: after ButtonStatus = High, a press and
                // release end in High again.
                BeforeStatus = value;
                CheckStatus = value;
            }
            get
            {
                return CheckStatus;
            }
        }

        public int IntervalTime
        {
            set
            {
                // Positive values are kept, negative values are negated and zero becomes 10 ms;
                // for example -500 is stored as 500. The value is only stored and takes effect on
                // the next hold tick.
                if (value > 0)
                {
                    intervalTime = value;
                }
                else if (value < 0)
                {
                    intervalTime = -value;
                }
                else
                {
                    intervalTime = 10;
                }
            }
            get
            {
                return intervalTime;
            }
        }
        public int StartTime
        {
            set
            {
                // Uses the same normalisation as IntervalTime, but also writes timer.Interval at
                // once, so the next press uses it.
                if (value > 0)
                {
                    startTime = value;
                    timer.Interval = value;
                }
                else if (value < 0)
                {
                    startTime = -value;
                    timer.Interval = -value;
                }
                else
                {
                    startTime = 10;
                    timer.Interval = 10;
                }
            }
            get
            {
                return startTime;
            }
        }

        public bool DropFocused
        {
            set
            {
                dropfocused = value;
            }
            get
            {
                return dropfocused;
            }
        }
        #endregion
    }
}
