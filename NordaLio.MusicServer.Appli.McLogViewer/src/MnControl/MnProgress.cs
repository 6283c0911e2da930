/*
 * Draws a progress bar as a custom Windows Forms control, built either from image pieces or as a
 * plain coloured fill. Callers assign the images, Max and then Value. Setting Value clamps it to
 * Max and, when it changes, requests a repaint; a resize also repaints. OnPaint first tiles a
 * three-part background across the full width, then sizes a three-part bar from Value and Max
 * inside the left and right margins and tiles its centre piece. When any of the three bar images
 * is missing, it fills a LineColor rectangle instead.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl {
    public class MnProgress : System.Windows.Forms.Control {
        private System.ComponentModel.Container components;
        private Image PBackImage_Left;
        private Image PBackImage_Center;
        private Image PBackImage_Right;
        private Image PImage_Left;
        private Image PImage_Center;
        private Image PImage_Right;
        /// <summary>
        /// PMax and PValue back Max and Value; a bar is drawn only when both are positive.
        /// </summary>
        private int PMax;
        private int PValue;
        private int PRightSpace;
        private Color PLineColor;
        private int PLeftMargin;
        private int PRightMargin;

        public MnProgress() {
            InitializeComponent();
            // User painting with double buffering lets OnPaint draw everything off-screen and skip
            // a separate background erase, which avoids flicker; Selectable false keeps the
            // control from taking focus.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
        }

        #region Component Designer generated code
        protected override void Dispose( bool disposing ) {
            if ( disposing ) {
                if ( components != null ) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Hooks Resize so the tiled images are laid out again whenever the size changes.
        /// </summary>
        private void InitializeComponent() {
            this.Name = "CMNProgress";
            this.Resize += new System.EventHandler(this.CMNProgress_Resize);
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;

            // The background needs all three pieces: the left cap sits at x = 0, the right cap at
            // Width minus its own width, and the centre tile repeats between them.
            if (BackImage_Left != null && BackImage_Center != null && BackImage_Right != null) {
                g.DrawImage(BackImage_Left, 0, 0);
                int CenterWidth = Width - BackImage_Left.Width - BackImage_Right.Width;
                int DrawWidth = 0;
                for (int i = 0; i < CenterWidth / BackImage_Center.Width; ++i) {
                    g.DrawImage(BackImage_Center, i * BackImage_Center.Width + BackImage_Left.Width, 0);
                    DrawWidth += BackImage_Center.Width;
                }
                // The width left over after whole tiles is drawn as a cropped tile. With Width
                // 100, caps of 10 each and a 30-pixel centre, two tiles fill 60 pixels and a
                // 20-pixel slice is drawn at x = 70.
                int Res = CenterWidth - DrawWidth;
                g.DrawImage(BackImage_Center, DrawWidth + BackImage_Left.Width, 0,
                    new Rectangle(0, 0, Res, BackImage_Center.Height), GraphicsUnit.Pixel);
                g.DrawImage(BackImage_Right, Width - BackImage_Right.Width, 0);
            }

            if (Image_Left != null && Image_Center != null && Image_Right != null) {
                if (Max > 0 && Value > 0) {
                    int C, L, R;
                    // Centres the bar vertically on the left background image's height, which the
                    // BackImage_Left setter also gives the control, or on Height when it is unset.
                    int ImgTop = ((BackImage_Left != null ? BackImage_Left.Height : Height) - Image_Left.Height) / 2;
                    // The bar spans the width between the margins and is scaled by Value/Max using
                    // integer division.
                    int DrawMax = Width - LeftMargin - RightMargin;
                    int DrawWidth = (DrawMax * Value) / Max;
                    // A positive Value that rounds down to zero still shows one pixel, and a
                    // full-width result while Value differs from Max is shortened by RightSpace.
                    if (DrawWidth > DrawMax) {
                        DrawWidth = DrawMax;
                    } else if (Value > 0 && DrawWidth == 0) {
                        DrawWidth = 1;
                    } else if (Value != Max && DrawWidth == DrawMax) {
                        DrawWidth = DrawMax - RightSpace;
                    }

                    // When the bar is narrower than the three pieces together, each cap shrinks to
                    // a third: DrawWidth 10 gives L = R = 3 and C = 4. Below 3 pixels, the whole
                    // width goes to the centre.
                    if (DrawWidth < Image_Left.Width + Image_Center.Width + Image_Right.Width) {
                        int ResWidth = DrawWidth / 3;
                        if (ResWidth < 1) {
                            C = DrawWidth;
                            L = 0;
                            R = 0;
                        } else {
                            L = ResWidth;
                            R = ResWidth;
                            C = DrawWidth - L - R;
                        }
                    } else {
                        L = Image_Left.Width;
                        R = Image_Right.Width;
                        C = DrawWidth - L - R;
                    }
                    // Left counts the pixels drawn so far from LeftMargin, and each piece is
                    // cropped to its share through a source rectangle.
                    int Left = 0;
                    if (L > 0) {
                        g.DrawImage(Image_Left, Left + LeftMargin, ImgTop,
                            new Rectangle(0, 0, L, Image_Left.Height), GraphicsUnit.Pixel);
                        Left += L;
                    }
                    if (C > 0) {
                        // Whole centre tiles are drawn while more than one tile remains, then the
                        // rest as a cropped slice. C = 50 with a 20-pixel tile draws tiles at 0
                        // and 20 and a 10-pixel slice at 40.
                        for (int i = 0; i < C; ) {
                            if (C - i > Image_Center.Width) {
                                g.DrawImage(Image_Center, Left + LeftMargin + i, ImgTop);
                                i += Image_Center.Width;
                            } else {
                                g.DrawImage(Image_Center, Left + LeftMargin + i, ImgTop,
                                    new Rectangle(0, 0, C - i, Image_Left.Height), GraphicsUnit.Pixel);
                                break;
                            }
                        }
                    }
                    Left += C;
                    if (R > 0) {
                        g.DrawImage(Image_Right, Left + LeftMargin, ImgTop,
                            new Rectangle(0, 0, R, Image_Right.Height), GraphicsUnit.Pixel);
                    }
                }
            } else {
                // Without all three bar images, a LineColor rectangle is filled from x = 0 over
                // Width·Value/Max pixels, ignoring the margins and RightSpace.
                if (Max > 0 && Value > 0) {
                    int DrawWidth = (Width * Value) / Max;
                    g.FillRectangle(new SolidBrush(LineColor), 0, 0, DrawWidth, Height);
                }
            }
        }

        private void CMNProgress_Resize(object sender, System.EventArgs e) {
            this.Invalidate();
        }

        #region メンバーのアクセサ
        public Image BackImage_Left {
            get {
                return PBackImage_Left;
            }
            // A non-null left background image sets the control's height to the image's height and
            // keeps the width.
            set {
                PBackImage_Left = value;
                if (PBackImage_Left != null) {
                    Size = new Size(Width, PBackImage_Left.Height);
                }
            }
        }
        public Image BackImage_Center {
            get {
                return PBackImage_Center;
            }
            set {
                PBackImage_Center = value;
            }
        }
        public Image BackImage_Right {
            get {
                return PBackImage_Right;
            }
            set {
                PBackImage_Right = value;
            }
        }
        public Image Image_Left {
            get {
                return PImage_Left;
            }
            set {
                PImage_Left = value;
            }
        }
        public Image Image_Center {
            get {
                return PImage_Center;
            }
            set {
                PImage_Center = value;
            }
        }
        public Image Image_Right {
            get {
                return PImage_Right;
            }
            set {
                PImage_Right = value;
            }
        }
        public int Max {
            get {
                return PMax;
            }
            // Max is stored as given and no repaint is requested here; Value is clamped against it
            // only the next time Value is set to a different number.
            set {
                PMax = value;
            }
        }
        public int Value {
            get {
                return PValue;
            }
            set {
                // Values above Max are stored as Max, and a repaint is requested only when the
                // value actually differs. Nothing clamps from below, and values of zero or less
                // draw no bar.
                if (PValue != value) {
                    if (value <= PMax) {
                        PValue = value;
                    } else {
                        PValue = PMax;
                    }
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Pixels held back from a full-width bar when Value differs from Max. Like the margins,
        /// LineColor and the images, setting it does not repaint by itself.
        /// </summary>
        public int RightSpace {
            get {
                return PRightSpace;
            }
            set {
                PRightSpace = value;
            }
        }
        public Color LineColor {
            get {
                return PLineColor;
            }
            set {
                PLineColor = value;
            }
        }
        public int LeftMargin {
            get {
                return PLeftMargin;
            }
            set {
                PLeftMargin = value;
            }
        }
        public int RightMargin {
            get {
                return PRightMargin;
            }
            set {
                PRightMargin = value;
            }
        }
        #endregion
    }
}
