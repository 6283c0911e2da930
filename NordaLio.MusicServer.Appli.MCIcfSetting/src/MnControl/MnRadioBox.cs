/*
 * Provides a container control that groups on/off buttons into a single-selection radio set, and a
 * helper that draws a shadowed frame from a nine-part image. MnRadioBox keeps each added button
 * both as a child control and in its collection. It hooks each button's start event and raises
 * RBChangeStatusEvent when a click comes from a button other than the one checked before.
 * MnFrameShadow holds an image, a part size and a target rectangle. ShadowPaintG draws the four
 * corners and tiles the four edges, and ShadowFillPaint also tiles the centre part.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl {
    /// <summary>
    /// Radioボタンをコレクションで管理する
    /// </summary>
    public class MnRadioBox : Control {
        /// <summary>
        /// Raised through OnRBChangeStatusEvent when a click lands on a button that was not the
        /// checked one beforehand; the sender is this box.
        /// </summary>
        public event EventHandler RBChangeStatusEvent;

        //RadioButtonを格納する配列
        private MnRadioCollection rBtnArray = new MnRadioCollection();


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MnRadioBox() {
            // Excludes the container itself from tab navigation.
            TabStop = false;
        }

        /// <summary>
        /// ラジオボタンの設定を初期状態に設定する。
        /// </summary>
        public void RadioReset() {

            // Turns every button off, then checks index 0, so the button at the front of the
            // collection becomes the default; the collection is expected to hold at least one
            // button.
            foreach (MnOnOffButton rb in rBtnArray) {
                rb.CheckStatus = MnOnOffButton.BtnStatus.Off;
            }
            rBtnArray[0].CheckStatus = MnOnOffButton.BtnStatus.On;
        }

        /// <summary>
        /// コレクションにボタンを追加
        /// </summary>
        /// <param name="button"></param>
        public int RBtnAdd(MnOnOffButton button) {
            // The button becomes a child control so it is shown inside the box, and its start
            // event is routed to radioBoxClickMethod; the returned value is whatever the
            // collection's Add returns.
            this.Controls.Add(button);

            button.MnButtonStartEvent += new EventHandler(radioBoxClickMethod);

            return rBtnArray.Add(button);
        }

        /// <summary>
        /// コレクションからボタンを削除
        /// </summary>
        /// <param name="button"></param>
        public void RBtnRemove(MnOnOffButton button) {
            // Buttons not hosted by this box are ignored, so the collection is only changed for
            // buttons that are also children.
            if (Controls.Contains(button)) {
                Controls.Remove(button);
                rBtnArray.Remove(button);
            }
        }

        /// <summary>
        /// 選択ボタンを返す
        /// </summary>
        /// <returns></returns>
        public MnOnOffButton GetCheckedBtn() {
            // Returns the first button found On, or null if none is On, for example right after
            // radioBoxClickMethod has cleared every button.
            foreach (MnOnOffButton rb in rBtnArray) {
                if (rb.CheckStatus == MnOnOffButton.BtnStatus.On) {
                    return rb;
                }
            }
            return null;
        }


        /// <summary>
        /// RadioBoxの描画処理
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);
        }

        /// <summary>
        /// RadioBoxのチャンジイベント
        /// </summary>
        /// <param name="e"></param>
        protected void OnRBChangeStatusEvent(EventArgs e) {
            // The null check skips raising when there are no subscribers.
            if (RBChangeStatusEvent != null) {
                RBChangeStatusEvent(this, e);           //チェック状態が変更された時のイベントを発生させる
            }
        }


        /// <summary>
        /// ボタン群 プロパティ
        /// </summary>
        public MnOnOffButton this[int index] {
            // Reads and writes the collection directly; unlike RBtnAdd, the setter does not add
            // the button as a child control or hook its start event.
            get { return rBtnArray[index]; }
            set { rBtnArray[index] = value; }
        }

        /// <summary>
        /// マウスクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioBoxClickMethod(object sender, EventArgs e) {
            // The checked button is captured before clearing, since after the loop none is On and
            // GetCheckedBtn would return null.
            MnOnOffButton btnBefore = GetCheckedBtn();
            MnOnOffButton btnAfter = (MnOnOffButton)sender;

            foreach (MnOnOffButton rb in rBtnArray) {
                rb.CheckStatus = MnOnOffButton.BtnStatus.Off;
            }

            // Compares by reference: a click on the already checked button raises nothing, while a
            // click on another button, or any click when nothing was checked (btnBefore null),
            // raises RBChangeStatusEvent.
            if (btnBefore != btnAfter) {
                OnRBChangeStatusEvent(new EventArgs());
            }
        }
    }
}



namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib {
    /// <summary>
    /// 影付けポップ描画に使用されるクラス
    /// </summary>
    public class MnFrameShadow {
        //パーツの幅
        private int FrameSize;
        //使用するフレーム資
        private Image PShadowImage;
        //描画矩形範囲
        private Rectangle PDrawRect;

        /// <summary>
        /// 影付き枠の描画
        /// （要クリップ描画）
        /// </summary>
        /// <param name="image">使用する枠画像</param>
        /// <param name="partsWidth">パーツ縦横ピクセル</param>
        /// <param name="drawRect">描画矩形</param>
        public MnFrameShadow(Image image, int partsWidth, Rectangle drawRect) {
            ShadowImage = image;
            FrameSize = partsWidth;
            DrawRect = drawRect;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="imageFile">枠ファイル</param>
        /// <param name="partsWidth">パーツ縦横ピクセル</param>
        /// <param name="drawRect">描画矩形</param>
        public MnFrameShadow(string imageFile, int partsWidth, Rectangle drawRect) {
            // Loads the frame image from the file path into a new Bitmap; the other fields are set
            // as in the image overload.
            ShadowImage = new Bitmap(imageFile);
            FrameSize = partsWidth;
            DrawRect = drawRect;
        }

        /// <summary>
        /// on Pain メソッド
        /// （要グラフィック描画）
        /// </summary>
        /// <param name="e"></param>
        public void ShadowPaint(System.Windows.Forms.PaintEventArgs e) {
            ShadowPaintG(e.Graphics);
        }

        /// <summary>
        /// グラフィック描画処理
        /// （要グラフィック描画）
        /// </summary>
        /// <param name="g"></param>
        public void ShadowPaintG(Graphics g) {
            Rectangle partsRect;
            Rectangle drawPartsRect;
            GraphicsUnit unitKind = GraphicsUnit.Pixel;

            // The source image is read as a 3x3 grid of FrameSize squares separated by one-pixel
            // gaps, so cells start at 0, FrameSize+1 and FrameSize*2+2; for FrameSize 8 these are
            // 0, 9 and 18. The top-left corner is copied at pixel size to the rectangle's origin.
            drawPartsRect = new Rectangle(0, 0, FrameSize, FrameSize);
            g.DrawImage(ShadowImage, DrawRect.X, DrawRect.Y, drawPartsRect, unitKind);

            // The top edge spans between the two corners; with DrawRect (10,20,100,50) and
            // FrameSize 8, the offset makes the tiled area (18,20,84,8).
            partsRect = new Rectangle(FrameSize, 0, DrawRect.Width - FrameSize * 2, FrameSize);
            partsRect.Offset(DrawRect.X, DrawRect.Y);
            drawPartsRect = new Rectangle(FrameSize + 1, 0, FrameSize, FrameSize);
            PatternDraw(g, ShadowImage, partsRect, drawPartsRect);

            drawPartsRect = new Rectangle(FrameSize * 2 + 2, 0, FrameSize, FrameSize);
            // The top-right corner starts FrameSize left of the rectangle's right side, at x 102
            // in the example.
            g.DrawImage(ShadowImage, DrawRect.X + DrawRect.Width - FrameSize, DrawRect.Y, drawPartsRect, unitKind);

            // The right edge for the same example is (102,28,8,34), tiled from the source cell at
            // (18,9).
            partsRect = new Rectangle(DrawRect.Width - FrameSize, FrameSize, FrameSize, DrawRect.Height - FrameSize * 2);
            partsRect.Offset(DrawRect.X, DrawRect.Y);
            drawPartsRect = new Rectangle(FrameSize * 2 + 2, FrameSize + 1, FrameSize, FrameSize);
            PatternDraw(g, ShadowImage, partsRect, drawPartsRect);

            // Bottom-right corner, then the left edge, bottom-left corner and bottom edge, each
            // using the grid cell in the matching position.
            drawPartsRect = new Rectangle(FrameSize * 2 + 2, FrameSize * 2 + 2, FrameSize, FrameSize);
            g.DrawImage(ShadowImage, DrawRect.X + DrawRect.Width - FrameSize, DrawRect.Y +
                DrawRect.Height - FrameSize, drawPartsRect, unitKind);

            partsRect = new Rectangle(0, FrameSize, FrameSize, DrawRect.Height - FrameSize * 2);
            partsRect.Offset(DrawRect.X, DrawRect.Y);
            drawPartsRect = new Rectangle(0, FrameSize + 1, FrameSize, FrameSize);
            PatternDraw(g, ShadowImage, partsRect, drawPartsRect);

            drawPartsRect = new Rectangle(0, FrameSize * 2 + 2, FrameSize, FrameSize);
            g.DrawImage(ShadowImage, DrawRect.X, DrawRect.Y + DrawRect.Height - FrameSize, drawPartsRect, unitKind);

            partsRect = new Rectangle(FrameSize, DrawRect.Height - FrameSize, DrawRect.Width - FrameSize * 2, FrameSize);
            partsRect.Offset(DrawRect.X, DrawRect.Y);
            drawPartsRect = new Rectangle(FrameSize + 1, FrameSize * 2 + 2, FrameSize, FrameSize);
            PatternDraw(g, ShadowImage, partsRect, drawPartsRect);
        }

        /// <summary>
        /// 背景ありバージョン
        /// </summary>
        /// <param name="g"></param>
        public void ShadowFillPaint(Graphics g) {
            ShadowPaintG(g);

            // The centre area inside the frame is tiled from the middle source cell; for the
            // example above it is (18,28,84,34), taken from the cell at (9,9).
            Rectangle partsRect = new Rectangle(FrameSize, FrameSize,
                DrawRect.Width - FrameSize * 2, DrawRect.Height - FrameSize * 2);
            partsRect.Offset(DrawRect.X, DrawRect.Y);
            Rectangle drawPartsRect = new Rectangle(FrameSize + 1, FrameSize + 1, FrameSize, FrameSize);
            PatternDraw(g, ShadowImage, partsRect, drawPartsRect);
        }

        //パターン描画メソッド
        private bool PatternDraw(Graphics g, Image img, Rectangle dst, Rectangle src) {
            // The brush repeats only the src cell and is tiled from the graphics origin, not from
            // dst. Shifting it by dst.X modulo the cell width lines a tile up with dst's left
            // edge: dst.X 18 with width 8 shifts by 2, giving tile starts at 2, 10 and 18.
            TextureBrush brushPattern = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile, src);

            //描画原点を(dst.x, dst.y)に設定し並行移動入れる
            brushPattern.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);

            //img を fillRect サイズのタイル状に配置して幅いっぱいに描画
            g.FillRectangle(brushPattern, dst);
            // Always returns true, and the callers shown ignore the result.
            return true;
        }

        /// <summary>
        /// 枠画像プロパティ
        /// </summary>
        public Image ShadowImage {
            get { return PShadowImage; }
            set { PShadowImage = value; }
        }

        /// <summary>
        /// 描画矩形領域プロパティ
        /// Rectangle
        /// </summary>
        public Rectangle DrawRect {
            get { return PDrawRect; }
            set { PDrawRect = value; }
        }
    }
}
