/*
 * A custom-drawn vertical scroll bar control that tracks which rows of a list are visible and lets
 * the user change that position. Row counts (`Max`, `DispLine`, `TopLine`) are turned into pixel
 * rectangles for the arrow buttons, the track and the box. Mouse handlers and a repeat timer turn
 * clicks, holds and drags back into a new `TopLine`. Each change ends in a repaint and a
 * `ScrollChange` notification. `CalucSize` must run whenever the height, row counts, margins or
 * button images change, because `CalucBoxLocation`, `CulcTopLine` and `OnPaint` all read the
 * rectangles it stores.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
    /// <summary>
    /// Row numbers are 1-based throughout. `TopLine` ranges from 1 to `Max - DispLine + 1` when
    /// there are more rows than fit, and stays at 1 otherwise.
    /// </summary>
    public class MnVScrollBar : Control
    {
        /// <summary>
        /// Listeners receive an empty argument object, so they read `TopLine`, `DispLine` or
        /// `DispLastLine` from the sender to find the new position.
        /// </summary>
        public delegate void ScrollChangeEventHandler(object sender, ScrollChangeEventArgs e);
        public event ScrollChangeEventHandler ScrollChange;

        /// <summary>
        /// Style flags make the control paint itself fully in `OnPaint` with double buffering, so
        /// the box can be redrawn on every drag step without flicker.
        /// </summary>
        public MnVScrollBar() : base()
        {
            // 再描画の条件の指定
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // This must run before the button images are read, because the two hidden picture
            // boxes it creates are the source of the default arrow images.
            InitializeComponent();

            // 描画要素の初期化

            // 上矢印背景ボタンセット
            TopBtnSet = pictureBox1.BackgroundImage;
            // 下矢印背景ボタンセット
            BottomBtnSet = pictureBox2.BackgroundImage;
            // バー背景色
            BarColor = Color.FromArgb(124, 132, 172);
            // 背景色
            BackColor = Color.Transparent;
            // 表形式の最初の行
            TopLine = 1;

            // バーとボタンの間の余白
            barUpDownMagin = 5;

            // ボックスと枠の間の余白
            BoxMargin = 1;

            // バーで使用する色の情報作成
            SetBarColorInfo(BarColor);

            // The timer only runs while an arrow button is held, and it starts in the Stop mode.
            scrollTimer.Enabled = false;
            myTimerMode = TimerModeID.Stop;
        }
        /// <summary>
        /// `components` owns the scroll timer, because the timer was constructed with that
        /// container, so disposing it also stops and releases the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region プロパティ
        /// <summary>
        /// スクロールバー行高の設定.
        /// 行高を設定すると自動でスクロールバーの高さの計算してリフレッシュする
        /// </summary>
        public int LineHeight
        {
            get
            {
                return (pLineHeight);
            }
            set
            {
                // The value is stored even when it is zero, but `DispLine` is recomputed only for
                // a nonzero height to avoid dividing by zero. For example, a height of 200 with a
                // line height of 10 gives 20 visible rows.
                pLineHeight = value;
                if (value != 0)
                {
                    pDispLine = this.Height / value;
                    CalucSize();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// スクロールバー上矢印ボタンセットのプロパティ
        /// 矢印ボタン画像は５枠複写でです。
        /// </summary>
        public System.Drawing.Image TopBtnSet
        {
            get
            {
                return (pTopBtnSet);
            }
            set
            {
                pTopBtnSet = value;
                // Both images are needed to lay out the buttons, so sizing waits until the second
                // one is assigned. In the constructor, `TopBtnSet` is set first, and the layout is
                // first computed when `BottomBtnSet` is set.
                if (this.BottomBtnSet != null)
                {
                    // サイズの計算のため最初設定しなければ計算しない
                    CalucSize();
                }
            }
        }

        /// <summary>
        /// スクロールバー下矢印ボタンセットのプロパティ
        /// 矢印ボタン画像は 通常、押した時、カーソルオンの３枠になっています。
        /// ただしサイズは上記のトップボタンの１／５となっており、ヨコのサイズも変更したいときは新しく作成してください
        /// </summary>
        public System.Drawing.Image BottomBtnSet
        {
            get
            {
                return (pBottomBtnSet);
            }
            set
            {
                pBottomBtnSet = value;
                if (this.TopBtnSet != null)
                {
                    // サイズの計算のため最初設定しなければ計算しない
                    CalucSize();
                }
            }
        }

        /// <summary>
        /// バーの色を設定・取得
        /// 設定すると再描画します
        /// </summary>
        public Color BarColor
        {
            get
            {
                return (pBarColor);
            }
            set
            {
                pBarColor = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// BoxColor
        /// ボックスの色を設定・取得
        /// 設定すると再描画します
        /// </summary>
        public Color BoxColor
        {
            get
            {
                return (pBoxColor);
            }
            set
            {
                pBoxColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// スクロールバーで扱うデータ行数を設定・取得
        /// </summary>
        public int Max
        {
            get
            {
                return (pMax);
            }
            set
            {
                // A new row count can change both the box height and the valid `TopLine` range, so
                // sizes are recomputed before listeners are told.
                pMax = value;
                // サイズの再計算
                CalucSize();
                // 再描画
                this.Invalidate();
                // スクロールイベント（レイアウトの再描画）
                OnScrollChange(new ScrollChangeEventArgs());
            }
        }
        /// <summary>
        ///TopLine
        ///表示データの先頭行を設定・取得
        ///存在しない行に設定したらスクロールバーの最大又は、最小に設定する
        ///３５行で、３行表形式の時、設定できるのは、１から３３の間
        ///１から５０行表示行が１０行の時はとりあえずとりあえず１行にする
        ///そん代の行に設定された時は、10行目に設定してくる　
        /// </summary>
        public int TopLine
        {
            get
            {
                return (pTopLine);
            }
            set
            {
                // The value is clamped into the valid range. With 35 rows and 3 visible, 40
                // becomes 33 and 0 becomes 1. When every row fits, any value becomes 1.
                if (value <= 0)
                {
                    // ０行以下で指定した時は、最初の行に設定する
                    pTopLine = 1;
                }
                else if (Max > DispLine)
                { 
                    // 全データ行数より表示データ行数が小さい時
                    // データ行数より大きい時は最終行に設定する
                    if (value > (Max - DispLine + 1))
                    {
                        // This is the last start row that still fills the view: `Max - DispLine +
                        // 1`.
                        pTopLine = Max - DispLine + 1;
                    }
                    else
                    {
                        // データ行数以内ならその行に設定する
                        pTopLine = value;
                    }
                }
                else
                {
                    // 全データ行数より表示データ行数が大きい時は最終行に設定する
                    pTopLine = 1;
                }

                // ボックスの再計算
                CalucBoxLocation();

                // スクロールバー位置が変わったので再描画
                this.Invalidate();

                // スクロールイベント
                OnScrollChange(new ScrollChangeEventArgs());
            }
        }
        /// <summary>
        ///DispLine
        ///表示する表の行数
        ///設定は、簡単にできるように止める
        ///ただし、行送りを上カーソルの１／５でとか状態を作ると高さが広い報が良い場合がある　
        /// </summary>
        public int DispLine
        {
            get
            {
                return (pDispLine);
            }
        }
        /// <summary>
        ///DispLastLine
        ///表示データの最終行を取得
        ///ＶＩＳＩＴ（最終表示行の時のみ）状態の表示データ　
        /// </summary>
        public int DispLastLine
        {
            get
            {
                // The end row is capped at `Max`. With `TopLine` 1, 20 visible rows and only 10
                // rows of data, the result is 10, not 20.
                int lastLine = TopLine + DispLine - 1;
                if (lastLine > Max) lastLine = Max;
                return (lastLine);
            }
        }


        /// <summary>
        /// スクロールバーの画像
        /// 複写１上下部位
        /// 複写２バー本体
        /// 複写１下下部位
        /// </summary>
        public System.Drawing.Image SclBarImage
        {
            get
            {
                return sclBarImage;
            }
            set
            {
                sclBarImage = value;
            }
        }
        /// <summary>
        /// スクロールバーのボックス画像
        /// 複写１上下部位
        /// 複写２バー本体
        /// 複写１下下部位
        /// </summary>
        public System.Drawing.Image SclBoxImage
        {
            get
            {
                return sclBoxImage;
            }
            set
            {
                sclBoxImage = value;
            }
        }

        /// <summary>
        /// バーの上下のマージン
        /// </summary>
        public int BarUpDownMagin
        {
            get
            {
                return (barUpDownMagin);
            }
            set
            {
                barUpDownMagin = value;
                CalucSize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// ボックスと枠の間のの余白設定
        /// </summary>
        public int BoxMargin
        {
            get
            {
                return (boxMargin);
            }
            set
            {
                boxMargin = value;
                CalucSize();
                this.Invalidate();
            }
        }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// バーで使用する色の情報作成メソッド
        /// </summary>
        /// <param name="barColor"></param>
        private void SetBarColorInfo(Color barColor)
        {
            // This derives shaded edge colours from the bar colour: +66 and +33 per channel capped
            // at 255, -33 floored at 0, plus black. For the default colour (124,132,172) this
            // gives (190,198,238), (157,165,205) and (91,99,139).
            byte r = barColor.R;
            byte b = barColor.B;
            byte g = barColor.G;

            int r1 = r + 66;
            int b1 = b + 66;
            int g1 = g + 66;
            if (r1 > 255) r1 = 255;
            if (b1 > 255) b1 = 255;
            if (g1 > 255) g1 = 255;
            Col3D1 = Color.FromArgb(r1, g1, b1);


            int r2 = r + 33;
            int b2 = b + 33;
            int g2 = g + 33;
            if (r2 > 255) r2 = 255;
            if (b2 > 255) b2 = 255;
            if (g2 > 255) g2 = 255;
            Col3D2 = Color.FromArgb(r2, g2, b2);

            int r3 = r - 33;
            int b3 = b - 33;
            int g3 = g - 33;
            if (r3 < 0) r3 = 0;
            if (b3 < 0) b3 = 0;
            if (g3 < 0) g3 = 0;
            Col3D3 = Color.FromArgb(r3, g3, b3);

            Col3D4 = Color.FromArgb(0, 0, 0);
        }

        /// <summary>
        ///CalucSize
        ///各ヵ所のサイズを計算します
        ///各種プロパティ
        ///高さ
        ///総行数
        ///一行の表の高さ
        ///が設定された時に
        ///ボックスやボタン位置の再計算をする
        /// </summary>
        private void CalucSize()
        {
            int vBarHeight, vBoxHeight, vWorkH, vMoveH;
            // The previous box height is kept so that `BarSizeChange` fires only when the box
            // actually changes height.
            int oldBoxHeight = this.BoxRect.Height;

            if (Max <= 0)
            {
                // 不正データの時
                vBoxHeight = 0;
            }
            else if (LineHeight != 0)
            {
                // The division runs only when LineHeight is nonzero; otherwise DispLine is kept.
                pDispLine = Height / LineHeight;
            }

            // Top,Downボタンのサイズは画像の５分の１で設定です。
            // 横幅を変更したい場合はこのプログラムを変更してください。
            TopRect = new Rectangle(0, 0, TopBtnSet.Width, TopBtnSet.Height / 5);
            // Each arrow button is one fifth of its image's height, because the image holds five
            // stacked frames. The bottom button is anchored to the control's lower edge.
            BottomRect = new Rectangle(0, Height - (BottomBtnSet.Height / 5), BottomBtnSet.Width, (BottomBtnSet.Height / 5));


            // When all rows fit, or there are no rows, the box height is 0. `OnPaint`,
            // `CalucBoxLocation` and dragging all treat a zero-height box as "no box".
            if (Max <= 0)
            {
                vBoxHeight = 0;
            }
            else if (DispLine >= Max)
            {
                // 最大表示行と最大行数が同じ時は、バーは表示しない
                vBoxHeight = 0;
                // This goes through the `TopLine` setter, so it also repaints and raises
                // `ScrollChange`.
                TopLine = 1;
            }
            else
            {
                // バーの高さはヘッダー高さと、ボタンと上下マージンを引いた残り
                vWorkH = (Height - TopRect.Height - BottomRect.Height - (BarUpDownMagin * 2) - (BoxMargin * 2));

                // ボックスの高さは全データに対しての表示データの割合から始める
                vBoxHeight = vWorkH * DispLine / Max;
            }

            // ボックスの情報を作る
            //場所は複写ボタンにつなげる
            //バーの開始位置は上ボタンと下ボタンと上下矢印の下
            //理想的場所はボックスの高さを引いた残り
            BoxRect = new Rectangle(0, TopRect.Height + BarUpDownMagin + BoxMargin, Width, vBoxHeight);
            // Example: height 200, 16-pixel buttons, a margin of 5 and a box margin of 1 give a
            // 156-pixel track. With 100 rows and 20 visible, the box is 156*20/100 = 31 pixels
            // tall.
            if (vBoxHeight > 0)
            {
                vWorkH = (Height - TopRect.Height - BottomRect.Height - (BarUpDownMagin * 2) - (BoxMargin * 2));
                // The box's top can travel the track height minus the box height. In the example
                // that is 156 - 31 = 125 pixels.
                vBarHeight = vWorkH - vBoxHeight;

                //表示データより足りない時

                if (DispLine > (Max - TopLine + 1))
                {
                    // This pulls `TopLine` back so the view does not run past the last row. With
                    // 100 rows, 20 visible and `TopLine` 90, the overshoot of 9 moves it to 81.
                    TopLine -= (DispLine - (Max - TopLine + 1));
                }

                // `TopLine` is mapped linearly onto the travel range: 1 maps to the top and `Max -
                // DispLine + 1` maps to the bottom. With `TopLine` 41 the box moves 125*40/80 = 62
                // pixels.
                vMoveH = vBarHeight * (TopLine - 1) / (Max - DispLine);

                // The box starts just below the top button, the bar margin and the box margin,
                // which is y = 22 in the example, and is then shifted down by the computed offset.
                BoxRect.Y = TopRect.Height + BarUpDownMagin + BoxMargin;
                BoxRect.Offset(0, vMoveH);
                // `MoveRangeRect` is the strip the box's top may occupy while dragging.
                // `CulcTopLine` uses its height as the pixel span for converting back to rows.
                MoveRangeRect = new Rectangle(BoxRect.X, TopRect.Height + BarUpDownMagin + BoxMargin, BoxRect.Width, vBarHeight);
            }

            // 旧の値と違う時は、サイズが変わったのでイベントを呼ぶ
            if (oldBoxHeight != vBoxHeight)
            {
                // Listeners receive the new box height in pixels, which is 0 when no box is shown.
                OnBarSizeChange(new BarSizeChangeEventArgs(vBoxHeight));
            }
        }

        /// <summary>
        ///CalucBoxLocation
        ///データ行位置の計算のみ
        ///ドラック時やフィルリンクの時
        ///データ行数などサイズが変わった時のボックスの位置を変更する
        /// </summary>

        private void CalucBoxLocation()
        {
            // This updates only the box's Y position for the current `TopLine`, keeping the height
            // `CalucSize` chose. It is skipped when no box is shown.
            if (BoxRect.Height > 0)
            {
                int vBarHeight = Height - TopRect.Height - BottomRect.Height - (BarUpDownMagin * 2) - (BoxMargin * 2);
                int vWorkH = vBarHeight - BoxRect.Height;
                int vMoveH;

                if (Max > DispLine)
                {
                    // This uses the same linear mapping as `CalucSize`. The `Max > DispLine` guard
                    // keeps the divisor positive.
                    vMoveH = vWorkH * (TopLine - 1) / (Max - DispLine);
                }
                else
                {
                    vMoveH = 0;
                }
                BoxRect.Y = TopRect.Height + BarUpDownMagin + BoxMargin;
                BoxRect.Offset(0, vMoveH);
            }
        }

        /// <summary>
        /// クリック時のTopLine値をマウス座標から求める
        /// ボタン押下の時は別途TopLineを設定、表示行
        /// </summary>
        private void CulcTopLine()
        {
            // 表示行＝データ行の時はよこ線のみとなるので、TopLine＝１で抜ける
            if (Max - DispLine <= 0)
            {
                // This assigns through the setter, so it repaints and raises `ScrollChange` even
                // in this early-exit path.
                TopLine = 1;
                return;
            }

            // 移動方向はバーの垂直座標なので、垂直座標を考える
            float base1 = Max - DispLine;
            float base2 = MoveRangeRect.Height;
            // `base3` is the number of pixels per row step. With a 125-pixel range and 80 steps,
            // it is 1.5625.
            float base3 = base2 / base1;
            float base4 = BoxRect.Y - MoveRangeRect.Y;
            // The box offset is converted back to a row index. An offset of 62 gives 62 / 1.5625 =
            // 39.68, which truncates to 39, so the top row becomes 40.
            float line = (int)base4 / base3;

            // This writes the backing field directly, bypassing the setter, so there is no box
            // recalculation or event here. The drag handler repaints and raises `ScrollChange`
            // itself.
            pTopLine = (int)line + 1;

            // This caps the result so the last visible row never passes `Max`.
            if (TopLine + DispLine - 1 > Max)
            {
                pTopLine = Max - DispLine + 1;
            }
        }

        /// <summary>
        /// setShadowBox
        /// 3D感の箱を描きます。
        /// </summary>
        /// <param name="drawRect">描く場所</param>
        /// <param name="gc">描くところ</param>
        private void ShadowBox(Rectangle drawRect, Graphics gc)
        {
            Rectangle lineRect;

            //１行（ 色１）
            SolidBrush lineBrush = new SolidBrush(this.Col3D1);
            lineRect = new Rectangle(drawRect.X, drawRect.Y, drawRect.Width - 1, 1);
            gc.FillRectangle(lineBrush, lineRect);
            lineRect = new Rectangle(drawRect.X, drawRect.Y, 1, drawRect.Height - 1);
            gc.FillRectangle(lineBrush, lineRect);

            //２行（ 色２）
            lineBrush = new SolidBrush(this.Col3D2);
            lineRect = new Rectangle(drawRect.X + 1, drawRect.Y + 1, drawRect.Width - 3, 1);
            gc.FillRectangle(lineBrush, lineRect);
            lineRect = new Rectangle(drawRect.X + 1, drawRect.Y + 1, 1, drawRect.Height - 3);
            gc.FillRectangle(lineBrush, lineRect);

            //３行（ 色４）
            lineBrush = new SolidBrush(this.Col3D4);
            lineRect = new Rectangle(drawRect.Right - 1, drawRect.Y, 1, drawRect.Height);
            gc.FillRectangle(lineBrush, lineRect);

            lineRect = new Rectangle(drawRect.X, drawRect.Bottom - 1, drawRect.Width, 1);
            gc.FillRectangle(lineBrush, lineRect);

            //４行（ 色３）
            lineBrush = new SolidBrush(this.Col3D3);
            lineRect = new Rectangle(drawRect.Right - 2, drawRect.Y + 1, 1, drawRect.Height - 2);
            gc.FillRectangle(lineBrush, lineRect);
            lineRect = new Rectangle(drawRect.X + 1, drawRect.Bottom - 2, drawRect.Width - 2, 1);
            gc.FillRectangle(lineBrush, lineRect);
        }
        #endregion

        #region イベント処理
        /// <summary>
        /// OnPaint
        /// 再描画時の処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // 上矢印ボタンを描く
            Point b;
            // Each button state picks a frame from the image strip: Normal uses frame 0, Push uses
            // frame 1 at height/5, and Hover uses frame 2 at 2*height/5.
            if (TopStatus == ArBtnStatus.Normal)
            {
                b = new Point(0, 0);
            }
            else if (TopStatus == ArBtnStatus.Push)
            {
                b = new Point(0, TopBtnSet.Height / 5);
            }
            else
            {
                b = new Point(0, TopBtnSet.Height * 2 / 5);
            }
            Rectangle btnRect = new Rectangle(b, TopRect.Size);
            if (TopBtnSet != null)
            {
                e.Graphics.DrawImage(TopBtnSet, TopRect, btnRect, GraphicsUnit.Pixel);
            }

            // 下矢印ボタンを描く
            if (BottomStatus == ArBtnStatus.Normal)
            {
                b = new Point(0, 0);
            }
            else if (BottomStatus == ArBtnStatus.Push)
            {
                b = new Point(0, BottomBtnSet.Height / 5);
            }
            else
            {
                b = new Point(0, BottomBtnSet.Height * 2 / 5);
            }
            btnRect = new Rectangle(b, BottomRect.Size);
            if (BottomBtnSet != null)
            {
                e.Graphics.DrawImage(BottomBtnSet, BottomRect, btnRect, GraphicsUnit.Pixel);
            }

            // バー情報を描く
            if (BoxRect.Height > 0)
            {
                // An assigned box image draws both the track and the box from images. Otherwise
                // only the box is painted as a `BoxColor` rectangle inset 2 pixels on each side.
                if (SclBoxImage != null)
                {
                    DrawImageBarAndBox(e.Graphics);
                }
                else
                {
                    SolidBrush br = new SolidBrush(this.BoxColor);
                    Rectangle rct = this.BoxRect;
                    rct.Inflate(-2, 0);
                    e.Graphics.FillRectangle(br, rct);
                }
            }
            base.OnPaint(e);
        }

        private void DrawImageBarAndBox(Graphics gc)
        {
            Lib.MnImageLine img;
            Lib.MnImageLine line;

            // The track spans from below the top button to above the bottom button, minus
            // `BarUpDownMagin` at each end. `BoxMargin` is not subtracted here.
            System.Drawing.Rectangle drawRect =
                new Rectangle(0, TopRect.Bottom + BarUpDownMagin, this.Width, this.Height - TopRect.Height - BottomRect.Height - (BarUpDownMagin * 2));
            // The frame height is (image height - 2) / 3, so a 32-pixel-tall image gives 10-pixel
            // frames. The frames are handed to `Lib.MnImageLine` with the vertical direction.
            line = new MnControl.Lib.MnImageLine(sclBarImage, new Size(sclBarImage.Width, (sclBarImage.Height - 2) / 3),
                drawRect, MnControl.Lib.MnImageLine.DrawDirection.Vertical);
            line.LinePaintG(gc);

            System.Drawing.Rectangle drawRect2 = BoxRect;
            // The box image is narrowed by 2 pixels on each side and nudged 1 pixel left before
            // drawing.
            drawRect2.Inflate(-2, 0);
            drawRect2.Offset(-1, 0);
            img = new MnControl.Lib.MnImageLine(sclBoxImage, new Size(sclBoxImage.Width, (sclBoxImage.Height - 2) / 3),
                drawRect2, MnControl.Lib.MnImageLine.DrawDirection.Vertical);
            img.LinePaintG(gc);
        }

        private void CScrollBar_MouseMove(object sender, MouseEventArgs e)
        {
            // カーソルオン状態にする
            ArBtnStatus oldStatus = TopStatus;
            // Any movement over the control puts both arrows into the hover frame. A repaint is
            // forced only when the state actually changed, to avoid redrawing on every move.
            HoverF = true;
            TopStatus = ArBtnStatus.Hover;
            BottomStatus = ArBtnStatus.Hover;
            if (oldStatus != TopStatus)
            {
                this.Invalidate();
                this.Update();
            }

            // バーのドラック
            if (MouseDownF == true)
            {
                // The movement is measured from the last recorded Y, not from the press point,
                // because `DownY` is updated after each step.
                int moveVal = e.Y - DownY;
                if (BoxRect.Height > 0)
                {
                    // The box is moved first and then clamped to the travel area, so the pixel
                    // position drives `CulcTopLine` rather than the other way round.
                    BoxRect.Offset(0, moveVal);
                    // 移動先は、赤枠から出ない

                    if (BoxRect.Y > MoveRangeRect.Bottom)
                    {
                        BoxRect.Y = MoveRangeRect.Bottom;
                    }
                    else if (BoxRect.Y < MoveRangeRect.Top)
                    {
                        BoxRect.Y = MoveRangeRect.Top;
                    }

                    // This stores the current Y as the reference for the next incremental move.
                    DownY = e.Y;

                    // データのスタート行を求める
                    CulcTopLine();

                    // 再描画
                    this.Invalidate();
                    this.Update();

                    // スクロールバーのイベントを発生させる
                    OnScrollChange(new ScrollChangeEventArgs());
                }
            }
        }

        private void CScrollBar_MouseUp(object sender, MouseEventArgs e)
        {
            // Buttons return to hover while the pointer is still over the control, otherwise to
            // normal.
            if (HoverF)
            {
                TopStatus = ArBtnStatus.Hover;
                BottomStatus = ArBtnStatus.Hover;
            }
            else
            {
                TopStatus = ArBtnStatus.Normal;
                BottomStatus = ArBtnStatus.Normal;
            }

            MouseDownF = false;

            // タイマーリセット
            scrollTimer.Enabled = false;
            // The timer is stopped and the initial 500 ms delay is restored, so the next press
            // again waits before auto-repeating.
            scrollTimer.Interval = 500;

            // ページ移動の判定範囲

            Rectangle PageUPRect = new Rectangle(0, TopRect.Height,
                this.Width, this.BoxRect.Top - this.TopRect.Bottom);
            // The page-down hit area starts at the box's bottom edge. Together with the page-up
            // area, it decides whether a click below the box pages.
            Rectangle PageDownRect = new Rectangle(0, this.BoxRect.Bottom,
                this.Width, this.BottomRect.Top);

            // Releasing over an arrow performs one line step. This happens in addition to any
            // steps the repeat timer already made while the button was held.
            if (TopRect.Contains(e.X, e.Y))
            {
                // 上カーソルなら上カーソルのクリックを発生
                MoveTopLine(ScrollID.LineUp);
            }
            else if (BottomRect.Contains(e.X, e.Y))
            {
                // 下カーソルなら下カーソルのイベントを発生
                MoveTopLine(ScrollID.LineDown);
            }
            else if (BoxRect.Contains(e.X, e.Y) == false)
            {
                // 上ボタンと下ボタン、バーボタン以外の時
                if ((e.Y < BoxRect.Y))
                {
                    // バーボタンより上の時Pageアップのイベント
                    MoveTopLine(ScrollID.PageUP);
                }
                else
                {
                    // バーボタンより下の時Pageダウンのイベント
                    if (PageUPRect.Contains(e.X, e.Y) || PageDownRect.Contains(e.X, e.Y))
                    {
                        MoveTopLine(ScrollID.PageDown);
                    }
                }
            }

            // 再描画
            this.Invalidate();
        }
        /// <summary>
        /// Public entry point for line and page moves, used by the mouse handlers, the repeat timer
        /// and outside callers. Each assignment to `TopLine` goes through the clamping setter.
        /// </summary>
        public void MoveTopLine(ScrollID id)
        {
            // ボタン押下時
            bool scrolled = false;
            switch (id)
            {
                case ScrollID.LineUp:
                    // Line moves do nothing at either end, so no `ScrollChange` is raised from
                    // this path when already at the limit.
                    if (TopLine > 1)
                    {
                        TopLine = TopLine - 1;
                        scrolled = true;
                    }
                    break;
                case ScrollID.LineDown:
                    if ((TopLine + DispLine - 1) < Max)
                    {
                        TopLine = TopLine + 1;
                        scrolled = true;
                    }
                    break;
                case ScrollID.PageUP:
                    // A page up moves by one screenful and stops at row 1. With 20 visible rows, a
                    // `TopLine` of 15 goes to 1, not -5.
                    if ((TopLine - DispLine) > 0)
                    {
                        TopLine = TopLine - DispLine;
                    }
                    else
                    {
                        TopLine = 1;
                    }
                    scrolled = true;
                    break;
                case ScrollID.PageDown:
                    // Example: 100 rows and 20 visible. From 1, the page's last row plus 20 is 40,
                    // which is below 100, so the view moves to 21. From 61 that sum is 100, so it
                    // jumps to the last start row, 81.
                    if (Max < DispLine)
                    {
                        TopLine = 1;
                    }
                    else if ((TopLine + DispLine - 1 + DispLine) < Max)
                    {
                        TopLine = TopLine + DispLine;
                    }
                    else
                    {
                        TopLine = Max - DispLine + 1;
                    }
                    scrolled = true;
                    break;
            }
            // カーソルを移動したときは、イベント通知をする
            if (scrolled)
            {
                // ボックスの再計算
                CalucBoxLocation();

                OnScrollChange(new ScrollChangeEventArgs());
            }
            // 再描画
            this.Invalidate();
        }
        /// <summary>
        /// 表示行（１行）を指定して表示位置を移動する
        /// ボックスと上ボタンを動かす
        /// </summary>
        /// <param name="requestline"></param>
        public void MoveDispLine(int requestline)
        {
            // Rows outside 1..`Max`, and rows already visible, leave the position unchanged. A row
            // above the view becomes the top row. A row below the view becomes the bottom row:
            // with `TopLine` 10 and 5 visible, row 20 gives `TopLine` 16.
            if (requestline < 1 || requestline > this.Max)
            {
                return;
            }

            // 表示行以下か表示行以降にあるか
            if (requestline >= TopLine && requestline < TopLine + DispLine)
            {
                // 表示行の時は最初の行のところ以外は何も無視
                return;
            }
            else if (requestline < TopLine)
            {
                // 表示行より上の時は、指定行が一番上になるように移動
                TopLine = requestline;
                return;
            }
            else
            {
                // 表示行より下の時は、指定行が一番下になるように移動
                TopLine = TopLine + (requestline - (TopLine + DispLine - 1));
            }
        }
        private void CScrollBar_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing an arrow shows its pushed frame and starts the timer in its "slow" mode.
            // The first tick comes after the 500 ms interval.
            if (TopRect.Contains(e.X, e.Y))
            {
                TopStatus = ArBtnStatus.Push;
                // タイマーイベント作成
                scrollTimer.Enabled = true;
                this.myTimerMode = TimerModeID.Low_UpBtn;
            }
            if (BottomRect.Contains(e.X, e.Y))
            {
                BottomStatus = ArBtnStatus.Push;
                // タイマーイベント作成
                scrollTimer.Enabled = true;
                this.myTimerMode = TimerModeID.Low_DownBtn;
            }

            // 再描画
            Invalidate();

            // バーの座標（ボックス）をクリックしていなかったら無視
            if (BoxRect.Contains(e.X, e.Y))
            {
                // Dragging starts only when the press lands on the box. `MouseMove` then moves it
                // until `MouseUp` clears the flag.
                MouseDownF = true;
                DownY = e.Y;
            }

        }
        private void CScrollBar_MouseLeave(object sender, System.EventArgs e)
        {
            // Leaving the control resets the hover flag, so a later `MouseUp` returns the buttons
            // to their normal frame.
            HoverF = false;
            TopStatus = ArBtnStatus.Normal;
            BottomStatus = ArBtnStatus.Normal;

            // 再描画
            this.Invalidate();
            this.Update();
        }
        /// <summary>
        /// `DispLine` depends on the control height, so a resize recomputes the layout and notifies
        /// listeners that the visible range may have changed.
        /// </summary>
        private void CScrollBar_Resize(object sender, System.EventArgs e)
        {
            // 再計算
            CalucSize();
            // 再描画
            this.Invalidate();

            // スクロールの値を知らせる
            OnScrollChange(new ScrollChangeEventArgs());
        }
        private void CScrollBar_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Every position change funnels through here. Nothing happens when no handler is attached.
        /// </summary>
        private void OnScrollChange(ScrollChangeEventArgs e)
        {
            if (ScrollChange != null)
            {
                ScrollChange(this, e);
            }
        }

        #region バーのサイズが変化の時のイベント
        /// <summary>
        /// バーのサイズ変更通知のイベント
        /// </summary>
        public class BarSizeChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the new box height in pixels, which is 0 when all rows fit and no box is
            /// shown.
            /// </summary>
            private int barHeight;
            public BarSizeChangeEventArgs(int height)
            {
                this.BarHeight = height;
            }

            /// <summary>
            /// バーの高さを設定・取得・ＯＫの時
            /// バーの高さを表示したい時に使用する
            /// 近いというより使用しないと思う
            /// </summary>
            public int BarHeight
            {
                get
                {
                    return barHeight;
                }
                set
                {
                    barHeight = value;
                }
            }
        }
        /// <summary>
        /// Signature for listeners of `BarSizeChange`, which `CalucSize` raises when the box height
        /// changes.
        /// </summary>
        public delegate void BarSizeChangeEventHandler(object sender, BarSizeChangeEventArgs e);

        //イベントの定義をする
        public event BarSizeChangeEventHandler BarSizeChange;

        private void OnBarSizeChange(BarSizeChangeEventArgs e)
        {
            if (BarSizeChange != null)
            {
                BarSizeChange(this, e);
            }
        }

        #endregion

        /// <summary>
        /// This carries no data, and listeners query the scroll bar for its state.
        /// </summary>
        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs()
            {
            }
        }

        /// <summary>
        /// Auto-repeat for a held arrow. The first tick after 500 ms only switches to an 80 ms
        /// interval and the fast mode. Each later tick scrolls one line until `MouseUp` stops the
        /// timer.
        /// </summary>
        private void scrollTimer_Tick(object sender, EventArgs e)
        {
            switch (myTimerMode)
            {
                case TimerModeID.Low_UpBtn:
                    scrollTimer.Interval = 80;
                    myTimerMode = TimerModeID.Speed_UpBtn;
                    break;
                case TimerModeID.Speed_UpBtn:
                    MoveTopLine(ScrollID.LineUp);
                    break;
                case TimerModeID.Low_DownBtn:
                    scrollTimer.Interval = 80;
                    myTimerMode = TimerModeID.Speed_DownBtn;
                    break;
                case TimerModeID.Speed_DownBtn:
                    MoveTopLine(ScrollID.LineDown);
                    break;
            }
        }
        #endregion

        #region カーソル状態
        /// <summary>
        /// The numeric order matches nothing in the image. `OnPaint` maps each state to its frame
        /// explicitly.
        /// </summary>
        private enum ArBtnStatus
        {
            Normal = 0,
            Hover = 1,
            Push = 2
        }
        #endregion

        #region 領域でのマウス定義以下

        /// <summary>
        /// ボタン判定
        /// </summary>
        private bool MouseDownF;

        /// <summary>
        /// 上ボタンのステータス
        /// </summary>
        private ArBtnStatus TopStatus;

        /// <summary>
        /// 下ボタンのステータス
        /// </summary>
        private ArBtnStatus BottomStatus;

        /// <summary>
        /// 上ボタンの描画範囲
        /// </summary>
        private System.Drawing.Rectangle TopRect;

        /// <summary>
        /// 下ボタンの描画範囲
        /// </summary>
        private System.Drawing.Rectangle BottomRect;

        /// <summary>
        /// カーソルフラグ
        /// </summary>
        private bool HoverF;

        /// <summary>
        /// 移動バーボタンを描画範囲
        /// </summary>
        private System.Drawing.Rectangle BoxRect;

        /// <summary>
        /// 移動バーボタンのドラック開始Y座標
        /// 移動バーボタンのを移動させるのに使用
        /// </summary>
        private int DownY;

        /// <summary>
        /// 移動バーボタンが移動できるエリア
        /// </summary>
        private System.Drawing.Rectangle MoveRangeRect;

        /// <summary>
        /// バー色
        /// </summary>
        private System.Drawing.Color pBarColor;

        #region 3D作成用、色１色。
        /// <summary>
        /// バー色から作った3Dの色情報
        /// </summary>
        private System.Drawing.Color Col3D1;

        /// <summary>
        /// バー色から作った3Dの色情報
        /// </summary>
        private System.Drawing.Color Col3D2;

        /// <summary>
        /// バー色から作った3Dの色情報
        /// </summary>
        private System.Drawing.Color Col3D3;

        /// <summary>
        /// This is the current phase of the arrow auto-repeat, read and advanced by
        /// `scrollTimer_Tick` and set by `MouseDown`.
        /// </summary>
        private TimerModeID myTimerMode;
        private System.Drawing.Color Col3D4;
        #endregion

        /// <summary>
        /// ボックス色
        /// </summary>
        private System.Drawing.Color pBoxColor;

        /// <summary>
        /// 全行数
        /// </summary>
        private int pMax;

        /// <summary>
        /// 現在表示中の最上位の行
        /// </summary>
        private int pTopLine;

        /// <summary>
        /// 表示できる行数
        /// </summary>
        private int pDispLine;

        /// <summary>
        /// 上の矢印画像
        /// </summary>
        private System.Drawing.Image pTopBtnSet;

        /// <summary>
        /// 下の矢印画像
        /// </summary>
        private System.Drawing.Image pBottomBtnSet;

        /// <summary>
        /// 行の高さ
        /// </summary>
        private int pLineHeight;
        /// <summary>
        /// These are hidden picture boxes whose background images supply the default arrow image
        /// strips read in the constructor.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Timer scrollTimer;

        #region タイマー定数内部定義

        /// <summary>
        /// The slow modes cover the initial delay before repeating starts. The speed modes scroll
        /// one line per tick.
        /// </summary>
        private enum TimerModeID
        {
            Stop = 0,		//動いていない
            Low_UpBtn,		//上ボタン押した時、最初の０．５秒
            Low_DownBtn,	//下ボタン押した時、最初の０．５秒
            Speed_UpBtn,	//上ボタン０．５秒後の０．０８秒間隔
            Speed_DownBtn	//下ボタン０．５秒後の０．０８秒間隔
        }
        #endregion

        /// <summary>
        /// Container created in `InitializeComponent` that owns the timer and is released in
        /// `Dispose`.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Drawing.Image sclBarImage;
        private System.Drawing.Image sclBoxImage;
        private int barUpDownMagin;
        private int boxMargin;
        #region イベントの通知タイミングオプション
        /// <summary>
        /// Selects the kind of move for `MoveTopLine`: one row up or down, or one screenful up or
        /// down.
        /// </summary>
        public enum ScrollID
        {
            LineUp = 0,
            LineDown,
            PageUP,
            PageDown
        }
        #endregion

        #endregion
        /// <summary>
        /// This builds the hidden image holders and the 500 ms timer, and wires the mouse, resize
        /// and click handlers. The constructor relies on it having run before it reads the images.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MnScrollBar));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.scrollTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.Location = new System.Drawing.Point(17, 17);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
            this.pictureBox2.Location = new System.Drawing.Point(0, 136);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            // 
            // scrollTimer
            // 
            this.scrollTimer.Interval = 500;
            this.scrollTimer.Tick += new System.EventHandler(this.scrollTimer_Tick);
            // 
            // MnScrollBar
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.pictureBox2,
            this.pictureBox1});
            this.Resize += new System.EventHandler(this.CScrollBar_Resize);
            this.Click += new System.EventHandler(this.CScrollBar_Click);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseMove);
            this.MouseLeave += new System.EventHandler(this.CScrollBar_MouseLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CScrollBar_MouseDown);
            this.ResumeLayout(false);

        }
    }
}
