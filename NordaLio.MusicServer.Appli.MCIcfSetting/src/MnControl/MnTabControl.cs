/*
 * Paints a horizontal strip of tab images left to right, using the ON image for the selected
 * index, and shows only the Panel at that index from TabObje, with all panels placed at
 * PanelLocation. The selection changes by clicking a tab, by Ctrl+Tab, or by Left and Right
 * arrows, each wrapping around and invalidating so OnPaint redraws. TabNum, NewImage and
 * NewImageON must agree, because painting and hit-testing index both image arrays from 0 to
 * TabNum-1, and the click test uses NewImage widths and the height of NewImage[0].
 */
using System.Windows.Forms;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl
{
    public class MnTabControl : Control
    {
        private int POnTab;
        private Image[] PNewImage;
        private Image[] PNewImageON;
        private int PTabNum;
        private System.Collections.ArrayList PObj;
        private Point PPanelLocation;
        /// <summary>
        /// Running x position of the next tab while painting.
        /// </summary>
        private int w;
        /// <summary>
        /// Cumulative right edge of the tabs seen so far during a click test.
        /// </summary>
        private int point;

        /// <summary>
        /// Set on a key down with Ctrl held and cleared on any key up, so Ctrl+Tab is only detected
        /// while Ctrl is down.
        /// </summary>
        private bool ControlKeyF;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MnTabControl() {
            // Transparent support must be enabled first, because Control.BackColor throws
            // ArgumentException for a transparent color otherwise.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            this.MouseDown += new MouseEventHandler(MnTabControl_MouseDown);
            this.KeyDown += new KeyEventHandler(MnTabControl_KeyDown);
            this.KeyUp += new KeyEventHandler(MnTabControl_KeyUp);
        }

        protected override void OnPaint(PaintEventArgs pe) {
            Graphics g = pe.Graphics;
            w = 0;

            for (int i = 0; i < this.TabNum; i++)
            {
                if (this.OnTab == i)
                {
                    // Tabs are laid edge to edge: with image widths 80 and 90, tab 0 is drawn at
                    // x=0 and tab 1 at x=80.
                    this.PatternDraw(g, this.PNewImageON[i], new Rectangle(w, 0, this.PNewImageON[i].Width, this.PNewImageON[i].Height), new Rectangle(0, 0, this.PNewImageON[i].Width, this.PNewImageON[i].Height));
                    w = this.PNewImageON[i].Width + w;
                }
                else
                {
                    this.PatternDraw(g, this.PNewImage[i], new Rectangle(w, 0, this.PNewImage[i].Width, this.PNewImage[i].Height), new Rectangle(0, 0, this.PNewImage[i].Width, this.PNewImage[i].Height));
                    w = this.PNewImage[i].Width + w;

                }
            }
           
            // Panels are re-added and their visibility reset on every paint, so the visible panel
            // follows OnTab after each invalidate.
            this.DrawPanel();
            // Taking focus when painting lets the key handlers and ProcessDialogKey below receive
            // keys.
            if (!this.ContainsFocus)
            {
                this.Focus();
            }
            base.OnPaint(pe);
        }

        private void DrawPanel() {
            Panel PTemp;
            for (int i = 0; i < this.TabObje.Count; i++)
            {
                PTemp = (Panel)this.TabObje[i];
                this.Controls.Add(PTemp);
                PTemp.Location = this.PanelLocation;

                if (i == this.OnTab)
                {
                    PTemp.Visible = true;
                }
                else
                {
                    PTemp.Visible = false;
                }


            }
        }

        /// <summary>
        /// Builds a tiled brush from the src part of the image and shifts it by dst modulo the tile
        /// size, so a tile starts exactly at dst; for example dst.X=170 with width 80 shifts by 10,
        /// giving tiles at 10, 90, 170. Always returns true.
        /// </summary>
        private bool PatternDraw(Graphics g, Image img, Rectangle dst, Rectangle src) {
            TextureBrush hTexture = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile, src);
            hTexture.TranslateTransform(dst.X % src.Width, dst.Y % src.Height);
            g.FillRectangle(hTexture, dst);
            return true;
        }

        private void MnTabControl_MouseDown(object sender, MouseEventArgs e) {
            int W = 0;
            //クリック位置がタブの上かどうか
            for (int i = 0; i < this.TabNum; i++)
            {
                W = W + this.PNewImage[i].Width;
            }
            // With widths 80 and 90, W is 170, so a click is handled only for x from 0 to 170 and
            // y up to the first image's height.
            if (e.X >= 0 & e.Y <= this.PNewImage[0].Height & e.X <= W)
            {
                
                //クリック位置がどのタブか
                point = 0;
                for (int i = 0; i < this.TabNum; i++)
                {
                    point = point + this.PNewImage[i].Width;
                    // A click at x=120 passes point 80, then reaches 170 >= 120 and picks tab 1.
                    if (e.X <= point)
                    {
                        this.OnTab = i;
                        this.Invalidate();
                        // Setting i to TabNum ends the loop after the first matching tab.
                        i = this.TabNum;
                    }
                }

            }
        }

        protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
        {
            // ProcessKeyEventArgs raises this control's key events for key messages previewed from
            // its child controls, so Ctrl+Tab also works while a panel's control has focus.
            base.ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }

        private void MnTabControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control == true)
            {
                this.ControlKeyF=true;
            }
            switch (e.KeyCode)
            {
                case Keys.Tab:
                    if (this.ControlKeyF == true)
                    {
                        // Ctrl+Tab moves forward with wraparound: with TabNum 3, OnTab 2 becomes 3
                        // and then 0.
                        this.OnTab = this.OnTab + 1;
                        if (this.OnTab >= this.TabNum)
                        {
                            this.OnTab = 0;
                        }
                        this.Invalidate();
                    }
                    break;
            }
        }

        private void MnTabControl_KeyUp(object sender, KeyEventArgs e)
        {
            this.ControlKeyF = false;
        }

        /// <summary>
        /// Right and Left change tabs only when this control itself has focus, but all four arrow
        /// keys return true, so they are always consumed and never move focus to other controls.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Right:

                    if (this.Focused == true)
                    {
                        this.OnTab = this.OnTab + 1;
                        if(this.OnTab >= this.TabNum){
                            this.OnTab = 0;
                        }
                        this.Invalidate();
                    }
                    return true;
                case Keys.Left:
                    if (this.Focused == true)
                    {
                        // Left wraps backward: OnTab 0 becomes -1, then TabNum-1.
                        this.OnTab = this.OnTab - 1;
                        if (this.OnTab <0)
                        {
                            this.OnTab = this.TabNum;
                            this.OnTab = this.OnTab - 1;
                        }
                        this.Invalidate();
                    }
                    return true;
                case Keys.Up:
                    return true;
                case Keys.Down:
                    return true;

            }

            return base.ProcessDialogKey(keyData);
        }

        #region properties


        /// <summary>
        /// Every element must be a Panel or the cast throws; on assignment the panels are added as
        /// children and only the first is shown, whatever OnTab currently is.
        /// </summary>
        public System.Collections.ArrayList TabObje
        {
            set {
                PObj = value;
                Panel PTemp;
                for (int i = 0; i < this.PObj.Count; i++)
                {
                    PTemp = (Panel)this.PObj[i];
                    this.Controls.Add(PTemp);
                    PTemp.Location = this.PanelLocation;

                    if (i == 0)
                    {
                        PTemp.Visible = true;
                    }
                    else
                    {
                        PTemp.Visible = false;
                    }


                }
                this.Invalidate();
            }
            get { return this.PObj; }
        }

        public Point PanelLocation
        {
            set { PPanelLocation = value; this.Invalidate(); }
            get { return PPanelLocation; }
        }

        /// <summary>
        /// The value is stored as given; the arrow keys and Ctrl+Tab are what keep it between 0 and
        /// TabNum-1.
        /// </summary>
        public int OnTab
        {
            set { POnTab = value; this.Invalidate(); }
            get { return POnTab; }
        }

        public Image[] NewImage
        {
            set { PNewImage = value; this.Invalidate(); }
            get { return PNewImage; }
        }

        public Image[] NewImageON
        {
            set { PNewImageON = value; this.Invalidate(); }
            get { return PNewImageON; }
        }

        public int TabNum
        {
            set { PTabNum = value; this.Invalidate(); }
            get { return PTabNum; }
        }
        #endregion
    }
}
