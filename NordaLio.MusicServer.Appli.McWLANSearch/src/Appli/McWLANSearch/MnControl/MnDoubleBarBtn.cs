/*
 * Lays out two MnSingleBarBtn bars side by side as one header control. The left bar sits at x=0,
 * the right bar starts at the left bar's right edge, and each layout step gives the right bar the
 * width the left bar leaves. Appearance setters keep a copy for the getter and pass the value on
 * to both bars, or to one bar for per-side settings. When a bar reports a drag, the matching
 * SizeChange handler checks widths against each name's measured width plus the sort mark, then
 * lays the bars out again and raises BtnSizeChange with the left width. A sort change from the
 * focused bar resets the other bar to NOMAL and is raised again as LeftStastuChange or
 * RightStastuChange.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
    /// <summary>
    /// Mcにおけるバータイプのコントロールです。２個バー
    /// </summary>
    public class MnDoubleBarBtn : Control
    {
        //********************************************************************************
        // メンバ
        //********************************************************************************
        MnSingleBarBtn RightBtn;                                //右名前バー
        MnSingleBarBtn LeftBtn;                                 //左名前バー
        /// <summary>
        /// Width of the UpImg image in pixels; it is 0 until UpImg is set, and 0 again when UpImg
        /// is set to null. A bar's minimum width is its name's measured width plus this value plus
        /// 10 px, so each bar keeps room for its name and its sort mark.
        /// </summary>
        int SortMarkW;                                          //ソートマークの幅
        /// <summary>
        /// Backing delegates for the three public events: each event's add and remove combine into
        /// one of these, and the matching On... method invokes it only when it is not null.
        /// </summary>
        private BtnSizeChangeEventHandler btnSizeChangeHandler;
        private LeftStastuChangeEventHandler leftStastuChangeHandler;
        private RightStastuChangeEventHandler rightStastuChangeHandler;
        /// <summary>
        /// Each image field keeps the value last assigned through its property, and the setter also
        /// copies it to both bars. The fields ending in A go to the bars' properties of the same
        /// name.
        /// </summary>
        private Image   barImg;                                 //バーの背景画像
        private Image barImgA;                                  //バーの背景画像
        private Image   upImg;                                  //上矢印
        private Image upImgA;                                   //上矢印
        private Image   downImg;                                //下矢印
        private Image downImgA;                                 //下矢印
        private Image   nomalImg;                               //ソートが無効の時の画像
        private Image nomalImgA;                                //ソートが無効の時の画像
        /// <summary>
        /// The default is Arial at 14 pixels, but it reaches the bars only when NameFont is
        /// assigned. The minimum-width checks below measure names with the control's Font, not with
        /// this font.
        /// </summary>
        private Font    nameFont = new Font(new FontFamily("Arial"),
            (float)14, FontStyle.Regular, GraphicsUnit.Pixel);	//バー上の名前のフォント
        private string  leftBtnName;                            //指定左バーネーム
        private string  rightBtnName;                           //指定右バーネーム
        private bool    leftSortVisibleF;                       //各バーソートマーク表示か？
        private bool    rightSortVisibleF;
        private bool    activeF;                                //ボタン状態
        private int     leftBtnWidth;                           //左ボタン幅
        /// <summary>
        /// Both default to true, but the bars receive them only when the matching property is set.
        /// </summary>
        private bool    leftTreeTimesToggleF = true;            //左ボタン右側の×の表示可否
        private bool    rightTreeTimesToggleF = true;           //右ボタン右側の×の表示可否

        /// <summary>
        /// Initial values returned by LeftBtnSortStatus and RightBtnSortStatus; like the other
        /// fields, they reach the bars only through those setters.
        /// </summary>
        private SortBtnStatus leftBtnsortStatus = MnDoubleBarBtn.SortBtnStatus.DOWN;
        private SortBtnStatus rightBtnsortStatus = MnDoubleBarBtn.SortBtnStatus.NOMAL;


        //********************************************************************************
        // クラス
        //********************************************************************************
        /// <summary>
        /// バーサイズ変更時のイベント引数です。
        /// </summary>
        public class BtnSizeChangeEventArgs : EventArgs
        {
            int width;
            /// <summary>
            /// Carries the left bar's width in pixels. Layout gives the right bar whatever the left
            /// bar leaves, so a handler can take the right width as the control width minus this
            /// value.
            /// </summary>
            public BtnSizeChangeEventArgs(int Leftw)
            {
                width = Leftw;
            }
            public int LeftBtnWidth
            {
                get { return width; }
                set { width = value; }
            }
        }
        /// <summary>
        /// Carries the left bar's new sort state, converted in LeftBtn_SortStatusChange from the
        /// bar's own enum by numeric value.
        /// </summary>
        public class LeftStastuChangeEventArgs : EventArgs
        {
            private SortBtnStatus LbtnStatus;
            public LeftStastuChangeEventArgs(SortBtnStatus LeftsortbtnStatus)
            {
                LbtnStatus = LeftsortbtnStatus;
            }
            public SortBtnStatus LBtnStatus
            {
                get { return LbtnStatus; }
                set { LbtnStatus = value; }
            }
        }
        public class RightStastuChangeEventArgs : EventArgs
        {
            private SortBtnStatus RbtnStatus;
            public RightStastuChangeEventArgs(SortBtnStatus RightsortbtnStatus)
            {
                RbtnStatus = RightsortbtnStatus;
            }
            public SortBtnStatus RBtnStatus
            {
                get { return RbtnStatus; }
                set { RbtnStatus = value; }
            }
        }


        //********************************************************************************
        // 列挙子
        //********************************************************************************
        /// <summary>
        /// ソートボタンの上下非表示状態
        /// </summary>
        public enum SortBtnStatus
        {
            /// <summary>
            /// UP, DOWN and NOMAL are 0, 1 and 2. The sort handlers cast
            /// MnSingleBarBtn.SortBtnStatus values straight to this enum, so that enum must keep
            /// the same order. The status setters instead map the values by name with a switch.
            /// </summary>
            UP = 0,
            DOWN,
            NOMAL,
        }


        //********************************************************************************
        // デリゲート
        //********************************************************************************
        public delegate void BtnSizeChangeEventHandler(object sender,
            BtnSizeChangeEventArgs e);
        public delegate void LeftStastuChangeEventHandler(object sender,
            LeftStastuChangeEventArgs e);
        public delegate void RightStastuChangeEventHandler(object sender,
            RightStastuChangeEventArgs e);


        //********************************************************************************
        // イベント
        //********************************************************************************
        /// <summary>
        /// サイズ変更イベントです。
        /// </summary>
        [Category("Behavior"),
        Description("バーコントロールのパーカラムサイズが変更された時に発生します。")]
        public event BtnSizeChangeEventHandler BtnSizeChange
        {
            add { this.btnSizeChangeHandler += value; }
            remove { this.btnSizeChangeHandler -= value; }
        }


        [Category("Behavior"),
        Description("")]
        public event LeftStastuChangeEventHandler LeftStastuChange
        {
            add { this.leftStastuChangeHandler += value; }
            remove { this.leftStastuChangeHandler -= value; }
        }
        
        [Category("Behavior"),
        Description("")]
        public event RightStastuChangeEventHandler RightStastuChange
        {
            add { this.rightStastuChangeHandler += value; }
            remove { this.rightStastuChangeHandler -= value; }
        }


        //********************************************************************************
        // 処理
        //********************************************************************************
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MnDoubleBarBtn()
        {
            // AllPaintingInWmPaint, UserPaint and DoubleBuffer together make the control paint in
            // one buffered pass, which avoids flicker while the bars are resized.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.TabStop = false;
            this.LeftBtn = new MnSingleBarBtn();
            // The bars start at half of whatever width the control has now. OnResize lays them out
            // again once the control's size is set: it keeps the right bar's width and gives the
            // rest to the left bar.
            this.LeftBtn.Size = new System.Drawing.Size(this.Width/2, 22);
            this.LeftBtn.Location = new System.Drawing.Point(0, 0);
            this.LeftBtn.CursorChangeF = true;
            this.LeftBtn.CursorPoint = MnSingleBarBtn.CursorChangePoint.RIGHT;
            this.Controls.Add(LeftBtn);
            // Both bars report drags through SizeChange and sort clicks through SortStatusChange.
            // The handlers below turn these into this control's own layout and events.
            this.LeftBtn.SizeChange +=
                new MnSingleBarBtn.SizeChangeEventHandler(this.LeftBtn_SizeChange);
            this.LeftBtn.SortStatusChange +=
                new MnSingleBarBtn.SortStatusChangeEventHandler(this.LeftBtn_SortStatusChange);
            this.RightBtn = new MnSingleBarBtn();
            this.RightBtn.Size = new System.Drawing.Size(this.Width/2, 22);
            // Placed at LeftBtn.Right, which is 0 plus the left width, so the two bars touch with
            // no gap.
            this.RightBtn.Location = new System.Drawing.Point(this.LeftBtn.Right, 0);
            this.RightBtn.CursorChangeF = true;
            this.RightBtn.CursorPoint = MnSingleBarBtn.CursorChangePoint.LEFT;
            this.Controls.Add(RightBtn);
            this.RightBtn.SizeChange +=
                new MnSingleBarBtn.SizeChangeEventHandler(this.RightBtn_SizeChange);
            this.RightBtn.SortStatusChange +=
                new MnSingleBarBtn.SortStatusChangeEventHandler(this.RightBtn_SortStatusChange);
        }

        /// <summary>
        /// 外部によって描画される際に呼ばれる関数。
        /// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

        /// <summary>
        /// サイズ変更を行なった時のイベント
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // The right bar keeps its width and the left bar absorbs the change. Example: growing
            // the control from 300 to 400 px with the right bar at 120 takes the left bar from 180
            // to 280 and moves the right bar to x=280.
            this.LeftBtn.Width = this.Width - this.RightBtn.Width;
            this.RightBtn.Location = new Point(this.LeftBtn.Right, 0);
            // Raised on every resize, including height-only changes where the left width stays the
            // same.
            this.OnBtnSizeChange(new BtnSizeChangeEventArgs(this.LeftBtn.Width));
            base.OnResize (e);
        }

        /// <summary>
        /// 左バーのサイズが変更された時の処理
        /// </summary>
        private void LeftBtn_SizeChange(object sender, MnSingleBarBtn.SizeChangeEventArgs e)
        {
            // After any drag of either bar, LeftBtn is the focused bar, which matters because the
            // sort handlers test Focused before forwarding a change.
            this.LeftBtn.Focus();
            
            // 最下限Widthチェック
            SizeF lWidth, RWidth;
            // This Graphics is used only to measure the two names; reading Handle creates the
            // window handle if it does not exist yet.
            Graphics gr = Graphics.FromHwnd(Handle);
            // Both names are measured with the control's Font, within the control's size. The left
            // name sets the left bar's minimum, and the right name limits how far the left bar may
            // grow.
            lWidth = gr.MeasureString(this.LeftBtn.BarName, this.Font, new SizeF(this.Width, this.Height));
            RWidth = gr.MeasureString(this.RightBtn.BarName, this.Font, new SizeF(this.Width, this.Height));
            int width = this.LeftBtn.Width;                     //現在の横幅取得
            // e.X is added as the change, so a positive value widens the left bar.
            width += e.X;                                       //変更分加算
            // Too narrow: the left bar is clamped to its minimum rather than the drag being
            // ignored. Example: a name measuring 40.7 px truncates to 40, and with SortMarkW 8 the
            // minimum is 58. A drag of -100 from 150 gives 50, so the left bar is set to 58, and
            // in a 300 px control the right bar gets 242 px at x=58.
            if(width < (int)lWidth.Width + this.SortMarkW + 10)
            {
                this.LeftBtn.Width = (int)lWidth.Width + this.SortMarkW + 10;
                this.LeftBtn.Invalidate();
                this.RightBtn.Location = new Point(this.LeftBtn.Right, 0);
                this.RightBtn.Width = this.Width - this.LeftBtn.Width;
                this.RightBtn.Invalidate();
                this.OnBtnSizeChange(new BtnSizeChangeEventArgs(this.LeftBtn.Width));
                return;
            }
            // Too wide: if the right bar would fall below its own minimum, the drag is dropped and
            // nothing changes, unlike the clamp above. Example: in a 300 px control with the left
            // bar at 150, a drag of +120 gives 270. A right name of 30 px with SortMarkW 8 needs
            // 48, and 300-270=30 is less, so the method returns.
            if(this.Width - width < (int)RWidth.Width + this.SortMarkW + 10)
            {
                return;
            }
            // The checked width is applied; the right bar then moves to the new edge, takes the
            // remaining width, and listeners receive the new left width.
            this.LeftBtn.Width += e.X;
            this.LeftBtn.Invalidate();
            this.RightBtn.Location = new Point(this.LeftBtn.Right, 0);
            this.RightBtn.Width = this.Width - this.LeftBtn.Width;
            this.RightBtn.Invalidate();
            this.OnBtnSizeChange(new BtnSizeChangeEventArgs(this.LeftBtn.Width));
        }

        /// <summary>
        /// 右バーのサイズが変更された時の処理
        /// </summary>
        private void RightBtn_SizeChange(object sender, MnSingleBarBtn.SizeChangeEventArgs e)
        {
            this.LeftBtn.Focus();

            // 最下限Widthチェック
            SizeF lWidth, RWidth;
            Graphics gr = Graphics.FromHwnd(Handle);
            // The names are swapped here: lWidth measures the right bar's name and RWidth the left
            // bar's. This way the same two tests as in LeftBtn_SizeChange guard the right bar
            // first.
            lWidth = gr.MeasureString(this.RightBtn.BarName, this.Font, new SizeF(this.Width, this.Height));
            RWidth = gr.MeasureString(this.LeftBtn.BarName, this.Font, new SizeF(this.Width, this.Height));
            int width = this.RightBtn.Width;                    //現在の横幅取得
            // The right bar's left edge moves with the drag, so a positive e.X narrows it and is
            // subtracted.
            width -= e.X;                                       //変更分加算
            // Below minimum: the right bar is clamped to it and the left bar takes the rest.
            // Example: in a 300 px control, a right name of 40 px with SortMarkW 8 gives a 58 px
            // right bar and a 242 px left bar.
            if(width < (int)lWidth.Width + this.SortMarkW + 10)
            {
                this.RightBtn.Width = (int)lWidth.Width + this.SortMarkW + 10;
                this.RightBtn.Invalidate();
                this.LeftBtn.Width = this.Width - this.RightBtn.Width;
                this.RightBtn.Location = new Point(this.LeftBtn.Right, 0);
                this.LeftBtn.Invalidate();
                this.OnBtnSizeChange(new BtnSizeChangeEventArgs(this.LeftBtn.Width));
                return;
            }
            // If the left bar would fall below its own minimum, the drag is dropped with no
            // change.
            if(this.Width - width < (int)RWidth.Width + this.SortMarkW + 10)
            {
                return;
            }

            this.RightBtn.Width -= e.X;
            this.RightBtn.Invalidate();
            // The left bar is sized before the right bar is moved, because the right bar's new x
            // is read from LeftBtn.Right.
            this.LeftBtn.Width = this.Width - this.RightBtn.Width;
            this.RightBtn.Location = new Point(this.LeftBtn.Right, 0);
            this.LeftBtn.Invalidate();
            this.OnBtnSizeChange(new BtnSizeChangeEventArgs(this.LeftBtn.Width));
        }

        /// <summary>
        /// サイズ変更があったことをイベントでキャッチし、
        /// ユーザにイベントスローする関数
        /// </summary>
        private void OnBtnSizeChange(BtnSizeChangeEventArgs e)
        {
            if(btnSizeChangeHandler != null)
                btnSizeChangeHandler(this, e);    //呼び出しもとにイベントスロー
        }

        private void LeftBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
        {
            // Only a change on the focused bar is forwarded. If setting SortStatus on the other
            // bar below raises that bar's SortStatusChange, its handler finds its bar unfocused
            // and returns, so the two bars do not keep resetting each other.
            if (!this.LeftBtn.Focused)
                return;
            // Only one bar shows an active sort: a change on the left bar puts the right bar back
            // to NOMAL and repaints it before listeners are told.
            this.RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
            this.RightBtn.Invalidate();
            // The bar's status is cast to this class's enum by numeric value; see SortBtnStatus.
            this.OnLeftStastuChange(new MnDoubleBarBtn.LeftStastuChangeEventArgs((MnDoubleBarBtn.SortBtnStatus)e.Status));
        }

        private void RightBtn_SortStatusChange(object sender, MnSingleBarBtn.SortStatusChangeEventArgs e)
        {
            // Mirror of LeftBtn_SortStatusChange: the right bar must have focus, and the left bar
            // is reset to NOMAL.
            if (!this.RightBtn.Focused)
                return;
            this.LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
            this.LeftBtn.Invalidate();
            this.OnRightStastuChange(new MnDoubleBarBtn.RightStastuChangeEventArgs((MnDoubleBarBtn.SortBtnStatus)e.Status));
        }

        /// <summary>
        /// 左ボタンのソート状態変更をイベントでキャッチし、
        /// ユーザにイベントスローする関数
        /// </summary>
        private void OnLeftStastuChange(LeftStastuChangeEventArgs e)
        {
            if(leftStastuChangeHandler != null)
                leftStastuChangeHandler(this, e);    //呼び出しもとにイベントスロー
        }

        /// <summary>
        /// 右ボタンのソート状態変更をイベントでキャッチし、
        /// ユーザにイベントスローする関数
        /// </summary>
        private void OnRightStastuChange(RightStastuChangeEventArgs e)
        {
            if(rightStastuChangeHandler != null)
                rightStastuChangeHandler(this, e);    //呼び出しもとにイベントスロー
        }


        //********************************************************************************
        // プロパティ
        //********************************************************************************
        /// <summary>
        /// バーの背景画像
        /// </summary>
        [Category("Appearance"),
        Description("バーの背景画像"),
        DefaultValue("null")]
        public Image BarImg
        {
            set
            {
                this.barImg = value; 
                this.LeftBtn.BarImg = this.barImg;
                this.RightBtn.BarImg = this.barImg;
                this.Invalidate();
            }
            get
            {
                return this.barImg;
            }
        }

        /// <summary>
        /// バーの背景画像
        /// </summary>
        [Category("Appearance"),
        Description("バーの背景画像"),
        DefaultValue("null")]
        public Image BarImgA
        {
            set
            {
                this.barImgA = value; 
                this.LeftBtn.BarImgA = this.barImgA;
                this.RightBtn.BarImgA = this.barImgA;
                this.Invalidate();
            }
            get
            {
                return this.barImgA;
            }
        }

        /// <summary>
        /// 上矢印
        /// </summary>
        [Category("Appearance"),
        Description("上矢印"),
        DefaultValue("null")]
        public Image UpImg
        {
            set
            {
                this.upImg = value;
                // Changing SortMarkW affects every later minimum-width check. Bars already laid
                // out keep their widths until the next drag or RightBtnName assignment.
                this.SortMarkW = upImg != null ? upImg.Width : 0;
                // The bars cut their marks from the image and cannot take null.
                if (upImg != null)
                {
                    this.LeftBtn.UpImg = this.upImg;
                    this.RightBtn.UpImg = this.upImg;
                }
                this.Invalidate();
            }
            get
            {
                return this.upImg;
            }
        }

        /// <summary>
        /// 上矢印
        /// </summary>
        [Category("Appearance"),
        Description("上矢印"),
        DefaultValue("null")]
        public Image UpImgA
        {
            set
            {
                this.upImgA = value;
                this.LeftBtn.UpImgA = this.upImgA;
                this.RightBtn.UpImgA = this.upImgA;
                this.Invalidate();
            }
            get
            {
                return this.upImgA;
            }
        }

        /// <summary>
        /// 下矢印
        /// </summary>
        [Category("Appearance"),
        Description("下矢印"),
        DefaultValue("null")]
        public Image DownImg
        {
            set
            {
                this.downImg = value;
                this.LeftBtn.DownImg = this.downImg;
                this.RightBtn.DownImg = this.downImg;
                this.Invalidate();
            }
            get
            {
                return this.downImg;
            }
        }

        /// <summary>
        /// 下矢印
        /// </summary>
        [Category("Appearance"),
        Description("下矢印"),
        DefaultValue("null")]
        public Image DownImgA
        {
            set
            {
                this.downImgA = value;
                this.LeftBtn.DownImgA = this.downImgA;
                this.RightBtn.DownImgA = this.downImgA;
                this.Invalidate();
            }
            get
            {
                return this.downImgA;
            }
        }

        /// <summary>
        /// ソートが無効の時の画像
        /// </summary>
        [Category("Appearance"),
        Description("ソート無効の時の画像"),
        DefaultValue("null")]
        public Image NomalImg
        {
            set
            {
                this.nomalImg = value;
                this.LeftBtn.NomalImg = this.nomalImg;
                this.RightBtn.NomalImg = this.nomalImg;
                this.Invalidate();
            }
            get
            {
                return this.nomalImg;
            }
        }

        /// <summary>
        /// ソートが無効の時の画像
        /// </summary>
        [Category("Appearance"),
        Description("ソート無効の時の画像"),
        DefaultValue("null")]
        public Image NomalImgA
        {
            set
            {
                this.nomalImgA = value;
                this.LeftBtn.NomalImgA = this.nomalImgA;
                this.RightBtn.NomalImgA = this.nomalImgA;
                this.Invalidate();
            }
            get
            {
                return this.nomalImgA;
            }
        }

        /// <summary>
        /// バー上の名前
        /// </summary>
        [Category("Appearance"),
        Description("バー上の名前")]
        public string LeftBtnName
        {
            set
            {
                this.leftBtnName = value;
                // Unlike RightBtnName, this only passes the name on; the left bar's width is not
                // checked against the new name until the next drag.
                this.LeftBtn.BarName = this.leftBtnName;
                this.Invalidate();
            }
            get
            {
                return this.leftBtnName;
            }
        }
        /// <summary>
        /// タイトルバー上の名前
        /// </summary>
        [Category("Appearance"),
        Description("バー上の名前")]
        public string RightBtnName
        {
            set
            {
                this.rightBtnName = value;
                SizeF rWidth;
                Graphics gr = Graphics.FromHwnd(Handle);
                rWidth = gr.MeasureString(rightBtnName, this.Font, new SizeF(this.Width, this.Height));
                // If the new right name does not fit, the right bar grows to its minimum (measured
                // width + SortMarkW + 10) and the left bar shrinks by the same amount. A name that
                // fits leaves both widths alone.
                if(this.RightBtn.Width < (int)rWidth.Width + this.SortMarkW + 10)
                {
                    this.RightBtn.Width = (int)rWidth.Width + this.SortMarkW + 10;
                    this.LeftBtn.Width = this.Width - this.RightBtn.Width;
                    this.RightBtn.Location = new Point(this.LeftBtn.Right, 0);
                    this.LeftBtn.Invalidate();
                    this.RightBtn.Invalidate();
                }
                // BtnSizeChange is raised on every assignment, even when nothing moved. The name
                // reaches the bar only after the layout is settled.
                this.OnBtnSizeChange(new BtnSizeChangeEventArgs(this.LeftBtn.Width));
                this.RightBtn.BarName = this.rightBtnName;
            }
            get
            {
                return this.rightBtnName;
            }
        }

        /// <summary>
        /// 左ソートマーク表示可否
        /// </summary>
        [Category("Appearance"),
        Description("左ソートマーク表示可否"),
        DefaultValue(false)]
        public bool LeftSortVisibleF
        {
            set
            {
                this.leftSortVisibleF = value;
                // Each side's sort-mark flag goes only to its own bar.
                this.LeftBtn.SortBtnVisibleF = this.leftSortVisibleF;
                this.Invalidate();
            }
            get
            {
                return this.leftSortVisibleF;
            }
        }

        /// <summary>
        /// 右ソートマーク表示可否
        /// </summary>
        [Category("Appearance"),
        Description("右ソートマーク表示可否"),
        DefaultValue(false)]
        public bool RightSortVisibleF
        {
            set
            {
                this.rightSortVisibleF = value;
                RightBtn.SortBtnVisibleF = this.rightSortVisibleF;
                this.Invalidate();
            }
            get
            {
                return this.rightSortVisibleF;
            }
        }

        /// <summary>
        /// ボタン状態
        /// </summary>
        [Category("Appearance"),
        Description("ボタン状態"),
        DefaultValue(false)]
        public bool ActiveF
        {
            set
            {
                this.activeF = value;
                this.LeftBtn.ActiveF = this.activeF;
                this.RightBtn.ActiveF = this.activeF;
                this.Invalidate();
            }
            get
            {
                return this.activeF;
            }
        }

        /// <summary>
        /// バー上の名前のフォント
        /// </summary>
        [Category("Appearance"),
        Description("バー上の名前のフォント")]
        public Font NameFont
        {
            set
            {
                this.nameFont = value;
                this.LeftBtn.NameFont = this.nameFont;
                this.RightBtn.NameFont = this.nameFont;
                this.Invalidate();
            }
            get
            {
                return this.nameFont;
            }
        }

        /// <summary>
        /// 左ボタン右側の×の表示可否
        /// </summary>
        [Category("Appearance"),
        Description("左ボタン右側の×の表示可否")]
        public bool LeftTreeTimesToggleF
        {
            set
            {
                this.leftTreeTimesToggleF = value;
                this.LeftBtn.TreeTimesToggleF = this.leftTreeTimesToggleF;
                this.Invalidate();
            }
            get
            {
                return this.leftTreeTimesToggleF;
            }
        }

        /// <summary>
        /// 右ボタン右側の×の表示可否
        /// </summary>
        [Category("Appearance"),
        Description("右ボタン右側の×の表示可否")]
        public bool RightTreeTimesToggleF
        {
            set
            {
                this.rightTreeTimesToggleF = value;
                this.RightBtn.TreeTimesToggleF = this.rightTreeTimesToggleF;
                this.Invalidate();
            }
            get
            {
                return this.rightTreeTimesToggleF;
            }
        }

        /// <summary>
        /// 左ボタンの横幅
        /// </summary>
        [Category("Appearance"),
        Description("左ボタンの横幅")]
        public int LeftBtnWidth
        {
            set
            {
                this.leftBtnWidth = value;
                // The left bar takes the given width and the right bar the remainder: 120 in a 300
                // px control gives bars of 120 and 180, with the right bar at x=120. No minimum
                // check is made, and BtnSizeChange is not raised.
                this.LeftBtn.Width = this.leftBtnWidth;
                this.RightBtn.Width = this.Width - this.leftBtnWidth;
                this.RightBtn.Location = new Point(this.LeftBtn.Right, 0);
                this.RightBtn.Invalidate();
                this.Invalidate();
            }
            get
            {
                // Reads the live bar width rather than the stored field, so the value reflects
                // drags and resizes made since the last assignment.
                return this.LeftBtn.Width;
            }
        }

        /// <summary>
        /// 左ボタンのソート状態
        /// </summary>
        [Browsable(false),
        Category("Appearance"),
        Description("年月日ボタンのソート状態"),
        DefaultValue(MnDoubleBarBtn.SortBtnStatus.NOMAL)]
        public MnDoubleBarBtn.SortBtnStatus LeftBtnSortStatus
        {
            set
            {
                this.leftBtnsortStatus = value;
                // Maps the value by name onto the bar's own enum. A value outside UP, DOWN and
                // NOMAL is still stored in the field but leaves the bar's state as it was.
                switch(this.leftBtnsortStatus)
                {
                    case MnDoubleBarBtn.SortBtnStatus.DOWN:
                        LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.DOWN;
                        break;
                    case MnDoubleBarBtn.SortBtnStatus.UP:
                        LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;
                        break;
                    case MnDoubleBarBtn.SortBtnStatus.NOMAL:
                        LeftBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
                        break;
                }
                LeftBtn.Invalidate();
            }
            get
            {
                return this.leftBtnsortStatus;
            }
        }

        /// <summary>
        /// 右ボタンのソート状態
        /// </summary>
        [Browsable(false),
        Category("Appearance"),
        Description("ネーム１ボタンのソート状態"),
        DefaultValue(MnDoubleBarBtn.SortBtnStatus.NOMAL)]
        public MnDoubleBarBtn.SortBtnStatus RightBtnSortStatus
        {
            set
            {
                this.rightBtnsortStatus = value;
                // Same name-by-name mapping as LeftBtnSortStatus, applied to the right bar.
                switch(this.rightBtnsortStatus)
                {
                    case MnDoubleBarBtn.SortBtnStatus.DOWN:
                        RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.DOWN;
                        break;
                    case MnDoubleBarBtn.SortBtnStatus.UP:
                        RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.UP;
                        break;
                    case MnDoubleBarBtn.SortBtnStatus.NOMAL:
                        RightBtn.SortStatus = MnSingleBarBtn.SortBtnStatus.NOMAL;
                        break;
                }
                RightBtn.Invalidate();
            }
            get
            {
                return this.rightBtnsortStatus;
            }
        }
    }
}
