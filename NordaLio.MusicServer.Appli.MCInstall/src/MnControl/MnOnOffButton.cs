/*
 * A WinForms control that switches between an on and an off state and draws the image and text set
 * for the current state. A left mouse press or an Enter key press raises the start event and then
 * flips the state through CheckStatus. The setter raises the status-changed event only when the
 * value really changes, and the control subscribes to that event itself so every change leads to a
 * repaint. Releasing the left mouse button raises the end event, releasing Enter raises click and
 * then end, and the click event is also raised from OnClick. Gaining or losing focus invalidates
 * the control so the focus rectangle is drawn or erased.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
    /// <summary>
    ///オンオフボタンを提供するコンポーネント
    /// </summary>
    /// <remarks>
    ///オンオフボタンを提供するコンポーネント
    /// </remarks>
    public class MnOnOffButton : System.Windows.Forms.Control
    {
        #region プロパティ
        //ボタンの状態
        public enum BtnStatus
        {
            //オン
            On,
            //オフ
            Off
        }

        //onのときに表示する画像
        private System.Drawing.Image onImage;
        /// <summary>
        /// Setting a new image does not invalidate the control, so it shows only at the next
        /// repaint, for example after a state or focus change.
        /// </summary>
        public System.Drawing.Image OnImage
        {
            get { return onImage; }
            set { onImage = value; }
        }

        //offのときに表示する画像
        private System.Drawing.Image offImage;
        public System.Drawing.Image OffImage
        {
            get { return offImage; }
            set { offImage = value; }
        }

        //onのときに表示する文章
        private string onText;
        /// <summary>
        /// The text is only drawn when the image for the same state is not null; with a null image,
        /// neither is shown.
        /// </summary>
        public string OnText
        {
            get { return onText; }
            set { onText = value; }
        }

        //offのときに表示する文章
        private string offText;
        public string OffText
        {
            get { return offText; }
            set { offText = value; }
        }

        //表示文字列までの距離
        private int stringDistance = 16;
        /// <summary>
        /// Horizontal pixel offset of the text from the left of the client area. With the default
        /// 16 and the default 16-pixel width, the text starts at the right edge, so the control
        /// must be wider for any text to show.
        /// </summary>
        public int StringDistance
        {
            get { return stringDistance; }
            set { stringDistance = value; }
        }

        //ボタンのステータス
        private BtnStatus btnStatus = BtnStatus.Off;
        /// <summary>
        /// The control's own state flag, read by OnPaint and flipped by the mouse and Enter key
        /// handlers.
        /// </summary>
        public BtnStatus CheckStatus
        {
            get
            {
                return btnStatus;
            }

            set
            {
                // Because of this comparison, assigning the current value again raises no event
                // and causes no repaint.
                if (btnStatus != value)
                {
                    btnStatus = value;
                    // The field is updated first, so handlers that read CheckStatus already see
                    // the new state.
                    this.OnMnChangeStatus(new EventArgs());		//状態変更イベント発生
                }
            }
        }
        #endregion

        #region イベント
        #region MnChangeStatusEvent
        /// <summary>
        /// ボタンの状態が変更された時に発生するイベント
        /// </summary>
        public event EventHandler MnChangeStatusEvent;
        #endregion

        #region MnButtonStartEvent
        /// <summary>
        /// ボタンが押された時に発生するイベント
        /// </summary>
        public event EventHandler MnButtonStartEvent;
        #endregion

        #region MnButtonEndEvent
        /// <summary>
        /// ボタンが離された時に発生するイベント
        /// </summary>
        public event EventHandler MnButtonEndEvent;
        #endregion

        #region MnButtonClickEvent
        /// <summary>
        /// ボタンが押されて離された時に発生するイベント
        /// </summary>
        public event EventHandler MnButtonClickEvent;
        #endregion
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化処理
        /// </summary>
        public MnOnOffButton()
        {
            Name = "MnOnOffButton";
            Size = new System.Drawing.Size(16, 16);
            this.OnImage = null;
            this.OffImage = null;
            this.OnText = "";
            this.OffText = "";
            // Subscribing to its own event is how a state change reaches btnChangeStatus and then
            // a repaint.
            this.MnChangeStatusEvent += new EventHandler(btnChangeStatus);	//ボタンの状態変更イベント
            // Both focus handlers only invalidate, so OnPaint can add or remove the focus
            // rectangle based on Focused.
            this.LostFocus += new EventHandler(MnOnOffButton_lostFocus);	//フォーカスを失った時のイベントを登録
            this.Enter += new EventHandler(MnOnOffButton_Enter);	//フォーカスを得た時のイベントを登録
        }
        #endregion

        #region OnPaint
        /// <summary>
        /// 自スクリーンを描画する
        /// </summary>
        /// <param name="pe">描画に必要な情報</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            System.Drawing.Image targetImage;
            string targetString;

            //表示する状態
            switch (this.btnStatus)
            {

                // Each state picks its own image and text pair; only one pair is painted at a
                // time.
                case BtnStatus.On:
                    targetImage = this.OnImage;
                    targetString = this.OnText;
                    break;
                case BtnStatus.Off:
                    targetImage = this.OffImage;
                    targetString = this.OffText;
                    break;
                // Reached only if the field holds an integer that is neither On nor Off; a trace
                // line is written and the On pair is used.
                default:
                    Trace.WriteLine("MnButtonの状態がおかしい!");
                    targetImage = this.OnImage;
                    targetString = this.OnText;
                    break;
            }

            //if(画像が指定されている)
            if (targetImage != null)
            {

                //表示文字列のx,y
                int stringX, stringY;
                // The image is drawn at its own size at the client rectangle's corner, and the
                // text is drawn in black over it, starting StringDistance pixels to the right at
                // the top edge.
                stringX = this.ClientRectangle.X + StringDistance;
                stringY = this.ClientRectangle.Y;

                //画像描画
                pe.Graphics.DrawImageUnscaled(targetImage, this.ClientRectangle);
                //文字列を描画
                pe.Graphics.DrawString(targetString, this.Font, new SolidBrush(Color.Black), stringX, stringY);
            }

            //if(フォーカスが当たってる)
            if (this.Focused)
            {
                //フォーカスが当たっていることを示すように描画
                ControlPaint.DrawFocusRectangle(pe.Graphics, this.ClientRectangle);
            }

            // The base call comes last, so handlers of the Paint event draw over the image, text
            // and focus rectangle.
            base.OnPaint(pe);	//親クラスのOnPaintを呼び出す
        }
        #endregion
        #region OnKeyDown
        /// <summary>
        /// 登録されたキーが押された時の挙動
        /// </summary>
        /// <param name="ke"></param>
        protected override void OnKeyDown(KeyEventArgs ke)
        {
            //if(エンターキーが押された時)
            if (ke.KeyCode == Keys.Enter)
            {
                //フォーカスを当てて
                this.Focus();
                //Startイベント発生
                this.OnMnButtonStartEvent(new EventArgs());

                //ボタンの状態をチェックして、変える（defaultは無視）
                switch (this.CheckStatus)
                {
                    // The start event is raised before this toggle, so its handlers still see the
                    // old state. Off becomes On, and On becomes Off.
                    case BtnStatus.Off:
                        this.CheckStatus = BtnStatus.On;
                        break;
                    case BtnStatus.On:
                        this.CheckStatus = BtnStatus.Off;
                        break;
                    default:
                        break;
                }

            }
        }
        #endregion

        #region OnKeyUp
        /// <summary>
        /// エンターキーを押した後の開放時
        /// </summary>
        /// <param name="ke"></param>
        protected override void OnKeyUp(KeyEventArgs ke)
        {
            // The base call comes first, so KeyUp subscribers run before the click and end events.
            base.OnKeyUp(ke);

            //if(エンターキーが押された時)
            if (ke.KeyCode == Keys.Enter)
            {
                //クリックイベント発生
                this.OnMnButtonClickEvent(new EventArgs());

                //ボタンから手を外したイベント
                this.OnMnButtonEndEvent(new EventArgs());
            }
        }
        #endregion

        #region フォーカスを失ったイベントで呼び出される
        /// <summary>
        /// フォーカスを失ったイベントで呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnOnOffButton_lostFocus(object sender, EventArgs e)
        {
            // The repaint erases the focus rectangle, because Focused is now false.
            this.Invalidate();
        }
        #endregion

        #region フォーカスを得たイベントで呼び出される
        /// <summary>
        /// フォーカスを得たイベントで呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnOnOffButton_Enter(object sender, EventArgs e)
        {
            // The repaint draws the focus rectangle.
            this.Invalidate();
        }
        #endregion

        #region OnMouseDown
        /// <summary>
        /// ボタンが押された時の挙動
        /// </summary>
        /// <param name="me"></param>
        protected override void OnMouseDown(MouseEventArgs me)
        {
            // Focus is taken for any mouse button, but only the left button raises start and
            // toggles the state.
            base.OnMouseDown(me);
            this.Focus();

            //if(左ボタンが押された)
            if (me.Button == MouseButtons.Left)
            {
                //buttonStartイベント
                this.OnMnButtonStartEvent(new EventArgs());

                //ボタンの状態をチェックして、変える（defaultは無視）
                switch (this.CheckStatus)
                {
                    // This is the same toggle as for the Enter key. Each left press changes the
                    // state once, whether or not the button is later released over the control.
                    case BtnStatus.Off:
                        this.CheckStatus = BtnStatus.On;
                        break;
                    case BtnStatus.On:
                        this.CheckStatus = BtnStatus.Off;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region OnMouseUp
        /// <summary>
        /// ボタンが離された時の挙動
        /// </summary>
        /// <param name="me"></param>
        protected override void OnMouseUp(MouseEventArgs me)
        {
            // The end event is raised only on a left-button release, which pairs it with the start
            // event from OnMouseDown.
            base.OnMouseUp(me);

            //if(左ボタンで離された)
            if (me.Button == MouseButtons.Left)
            {
                //buttonEndイベント
                this.OnMnButtonEndEvent(new EventArgs());
            }
        }
        #endregion

        #region OnClick
        /// <summary>
        /// Mouse clicks reach the click event here, while the Enter key raises it directly from
        /// OnKeyUp.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);//親のOnClick呼び出し

            //クリックイベント
            this.OnMnButtonClickEvent(new EventArgs());
        }
        #endregion

        #region イベントを発生させるメソッド

        #region OnMnChangeStatus
        /// <summary>
        /// ステータスが変わったイベントを発生させる
        /// </summary>
        /// <param name="e"></param>
        protected void OnMnChangeStatus(EventArgs e)
        {
            // With no subscribers the delegate is null and nothing is called. This event is never
            // null after construction because the constructor adds btnChangeStatus.
            if (MnChangeStatusEvent != null)
            {
                MnChangeStatusEvent(this, e);
            }
        }
        #endregion

        #region OnMnButtonStartEvent
        /// <summary>
        /// ボタンプッシュイベントを発生させる
        /// </summary>
        /// <param name="e"></param>
        protected void OnMnButtonStartEvent(EventArgs e)
        {
            // This is raised before the state toggles, on both the mouse and keyboard paths.
            if (MnButtonStartEvent != null)
            {
                MnButtonStartEvent(this, e);
            }
        }
        #endregion

        #region OnMnButtonEndEvent
        /// <summary>
        /// ボタンが放された時イベントを発生させる
        /// </summary>
        /// <param name="e"></param>
        protected void OnMnButtonEndEvent(EventArgs e)
        {
            // On the keyboard path this comes after the click event. On the mouse path it comes
            // from OnMouseUp.
            if (MnButtonEndEvent != null)
            {
                MnButtonEndEvent(this, e);
            }
        }
        #endregion

        #region OnMnButtonClickEvent
        /// <summary>
        /// クリックイベントを発生させる
        /// </summary>
        /// <param name="e"></param>
        protected void OnMnButtonClickEvent(EventArgs e)
        {
            // This is raised from both OnClick and OnKeyUp, so handlers run for mouse clicks and
            // Enter releases alike.
            if (MnButtonClickEvent != null)
            {
                MnButtonClickEvent(this, e);
            }
        }
        #endregion

        #endregion

        #region イベントを定義するメソッド

        #region btnChangeStatus
        /// <summary>
        /// ボタン状態変更イベントを定義
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeStatus(object sender, EventArgs e)
        {
            // This only schedules a repaint. OnPaint reads btnStatus to choose the image and text.
            this.Invalidate();
        }
        #endregion

        #endregion
    }
}
