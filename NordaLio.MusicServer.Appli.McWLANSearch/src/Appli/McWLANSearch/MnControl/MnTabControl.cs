/*
 * Owner-drawn tab strip. It paints a frame, a row of tab bars from image slices and a shadow band,
 * and shows one Panel at a time. Tabs split the width evenly. Each tab's bar image is chosen by
 * position (first, last or middle), by selection, and by focus when selected, with the tab name
 * centred over it. A mouse click on the bar row or a Left/Right key while focused changes OnTab,
 * raises TabChange, then shows the matching panel from TabObje and hides the others. The frame and
 * shadow drawers are built from frameimg and shadowimg only in the constructor and on resize. New
 * images therefore take effect at the next resize.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
    /// <summary>
    /// タブコントロール
    /// </summary>
    public class MnTabControl : Control
    {
        /// <summary>
        /// OnTab
        /// </summary>
        private int POnTab;

        /// <summary>
        /// NewImage
        /// </summary>
        private Image[] PNewImage;

        /// <summary>
        /// NewImageON
        /// </summary>
        private Image[] PNewImageON;

        /// <summary>
        /// タブの数
        /// </summary>
        private int PTabNum;

        /// <summary>
        /// Panel
        /// </summary>
        private ArrayList PObj;

        /// <summary>
        /// Panelのロケーション
        /// </summary>
        private Point PPanelLocation;

        /// <summary>
        /// タブの名前
        /// </summary>
        private string[] PTabName;

        /// <summary>
        /// 無効状態のフォント色
        /// </summary>
        private Color fontDisableColor;

        /// <summary>
        /// 有効状態のフォント色
        /// </summary>
        private Color fontEnableColor;

        /// <summary>
        /// メニューのフォント
        /// </summary>
        public Font nameFont;

        /// <summary>
        /// 横サイズ
        /// </summary>
        private int w;

        /// <summary>
        /// マウスクリック判定
        /// </summary>
        private int point;

        /// <summary>
        /// ラインのイメージ
        /// </summary>
        private MnImageLine TopBar;

        /// <summary>
        /// フレームのイメージ
        /// </summary>
        private MnFrameShadow ListFrame;

        /// <summary>
        /// フレームの矩形指定
        /// </summary>
        private System.Drawing.Rectangle ListRect;

        /// <summary>
        /// 説明バーのシャドウ
        /// </summary>
        private MnImageLine TabShadow;

        /// <summary>
        /// シャドウの矩形指定
        /// </summary>
        private Rectangle TabShadowRect;

        /// <summary>
        /// フレームの巾
        /// </summary>
        private int FrameimgW;

        /// <summary>
        /// シャドウの巾
        /// </summary>
        private int ShadowW;

        /// <summary>
        /// シャドウの高さ
        /// </summary>
        private int ShadowH;

        /// <summary>
        /// 文字数
        /// </summary>
        private SizeF tabNameW;

        /// <summary>
        /// タブが変わったときのイベント
        /// </summary>
        private TabChangeEventHandler tabChangeHandler;

        /// <summary>
        /// マウスアタッチのイベント
        /// </summary>
        private MouseAttachEventHandler mouseAttachHandler;

        /// <summary>
        /// フォーカスのフラグ
        /// </summary>
        private bool focuF = false;

        /// <summary>
        /// 選択時のバーセンター画像
        /// </summary>
        private Image POnBarCenter;

        /// <summary>
        /// 選択中でフォーカスありのバーセンター画像
        /// </summary>
        private Image POnBarCenterFocus;

        /// <summary>
        /// 無効時のバーセンター画像
        /// </summary>
        private Image POffBarCenter;

        /// <summary>
        /// 選択時のバー右画像
        /// </summary>
        private Image POnBarRight;

        /// <summary>
        /// 選択時でフォーカスありのバー右画像
        /// </summary>
        private Image POnBarRightFocus;

        /// <summary>
        /// 無効時のバー右画像
        /// </summary>
        private Image POffBarRight;

        /// <summary>
        /// 選択時のバー左画像
        /// </summary>
        private Image POnBarLeft;

        /// <summary>
        /// 選択中でフォーカスありのバー左画像
        /// </summary>
        private Image POnBarLeftFocus;

        /// <summary>
        /// 無効時のバー左画像
        /// </summary>
        private Image POffBarLeft;

        /// <summary>
        /// フレーム用の背景画像
        /// </summary>
        private Image Frameimg;

        /// <summary>
        /// シャドウ用の背景画像
        /// </summary>
        private Image Shadowimg;

        /// <summary>
        /// 文字列の表示判定フラグ（初期値真）
        /// </summary>
        private bool PStringF = true;

        /// <summary>
        /// フレームの表示判定フラグ（初期値真）
        /// </summary>
        private bool PFrameF = true;

        /// <summary>
        /// シャドウの表示判定フラグ（初期値真）
        /// </summary>
        private bool PTabShadowF = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MnTabControl()
		{
            // Together these styles make OnPaint draw the whole control into a back buffer.
            // Selectable lets it take focus, which drives the focus images and arrow-key
            // navigation.
            SetStyle(ControlStyles.AllPaintingInWmPaint,true);
            SetStyle(ControlStyles.UserPaint,true);
            SetStyle(ControlStyles.DoubleBuffer,true);
            SetStyle(ControlStyles.Selectable, true);

            // The KeyDown and KeyUp handlers are empty; arrow-key navigation is done in
            // ProcessDialogKey.
            MouseDown += new System.Windows.Forms.MouseEventHandler(this.MnTabControl_MouseDown);
            KeyDown += new System.Windows.Forms.KeyEventHandler(this.MnTabControl_KeyDown);
            KeyUp += new System.Windows.Forms.KeyEventHandler(this.MnTabControl_KeyUp);

            // The enabled colour is used only for the selected tab's name, and the disabled colour
            // for all others.
            fontEnableColor = Color.FromArgb(60, 68, 82);
            fontDisableColor = Color.FromArgb(100, 104, 115);
            FontFamily font = new FontFamily("Arial");
            // PFont returns this font, and every tab name is measured and drawn with it.
            nameFont = new Font(font, 14, FontStyle.Regular, GraphicsUnit.Pixel);

            // Built here with the current size and with the frame and shadow images still unset;
            // it is rebuilt on every resize.
            StaticDataMake();

            // The focus handlers toggle focuF, which switches the selected tab to its Focus
            // images.
            GotFocus += new EventHandler(this.MnTabControl_GotFocus);
            LostFocus += new EventHandler(this.MnTabControl_LostFocus);
		}

        /// 描画シーケンス
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            // w holds the left x of the next tab; it is reset so each paint lays the tabs out from
            // the left edge.
            w = 0;

                // フレームの表示・非表示
                if (PFrameF)
                {
                    // The frame is painted first so the bars and shadow are drawn over it.
                    ListFrame.ShadowFillPaint(pe.Graphics);
                }

                // メニューバーの分割部分
                for (int i = 0; i < TabNum; i++)
                {
                    Rectangle r;

                    // メニューバーの表示
                    if (OnTab == i)
                        if (i == 0)
                        {
                            // The bar height comes from the image height. MnImageLine is given a
                            // width of (image width - 2) / 3; for example, a 62-pixel image gives
                            // 20.
                            r = new Rectangle(w, 0, Width / PTabNum, OnBarLeft.Height);

                            if (focuF)
                            {
                                TopBar = new MnImageLine(OnBarLeftFocus, new Size((OnBarLeftFocus.Width - 2) / 3, OnBarLeftFocus.Height), r, MnImageLine.DrawDirection.Horizon);
                                TopBar.LinePaint(pe);
                                // The name is centred in its slot at x = (slot width - text width)
                                // / 2 + w. For example, slot 100, text 40 and w 100 give x 130.
                                // The focused variant shifts the text by one pixel right and down.
                                tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                                pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w + 1, (int)((OnBarLeft.Height - tabNameW.Height) / 2) + 1));
                            }
                            else
                            {
                                TopBar = new MnImageLine(OnBarLeft, new Size((OnBarLeft.Width - 2) / 3, OnBarLeft.Height), r, MnImageLine.DrawDirection.Horizon);
                                TopBar.LinePaint(pe);
                                tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                                pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)((OnBarLeft.Height - tabNameW.Height) / 2)));
                            }

                            // Advancing w moves the next tab's origin one slot to the right; the
                            // last tab never needs this.
                            w += Size.Width / PTabNum;

                        }
                        else if (i == PTabNum - 1)
                        {
                            // The last tab's width is Width minus the space used by the tabs
                            // before it, so the row always reaches the right edge.
                            r = new Rectangle(w, 0, Width - Width / PTabNum * i, OnBarRight.Height);

                            if (focuF)
                            {
                                TopBar = new MnImageLine(OnBarRightFocus, new Size((OnBarRightFocus.Width - 2) / 3, OnBarRightFocus.Height), r, MnImageLine.DrawDirection.Horizon);
                                TopBar.LinePaint(pe);
                                tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                                pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w + 1, (int)((OnBarRight.Height - tabNameW.Height) / 2) + 1));
                            }
                            else
                            {
                                TopBar = new MnImageLine(OnBarRight, new Size((OnBarRight.Width - 2) / 3, OnBarRight.Height), r, MnImageLine.DrawDirection.Horizon);
                                TopBar.LinePaint(pe);
                                tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                                pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w + 1, (int)((OnBarRight.Height - tabNameW.Height) / 2) + 1));
                            }
                            
                        }
                        else
                        {
                            r = new Rectangle(w, 0, Width / PTabNum, OnBarCenter.Height);

                            if (focuF)
                            {
                                TopBar = new MnImageLine(OnBarCenterFocus, new Size((OnBarCenterFocus.Width - 2) / 3, OnBarCenterFocus.Height), r, MnImageLine.DrawDirection.Horizon);
                                TopBar.LinePaint(pe);
                                tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                                pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w + 1, (int)((OnBarRight.Height - tabNameW.Height) / 2) + 1));
                            }
                            else
                            {
                                TopBar = new MnImageLine(OnBarCenter, new Size((OnBarCenter.Width - 2) / 3, OnBarCenter.Height), r, MnImageLine.DrawDirection.Horizon);
                                TopBar.LinePaint(pe);
                                tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                                pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)((OnBarRight.Height - tabNameW.Height) / 2)));
                            }

                            w += Size.Width / PTabNum;

                        }
                    else
                        if (i == 0)
                        {
                            r = new Rectangle(w, 0, Width / PTabNum, OffBarLeft.Height);
                            TopBar = new MnImageLine(OffBarLeft, new Size((OffBarLeft.Width - 2) / 3, OffBarLeft.Height), r, MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);
                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(fontDisableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)((OffBarLeft.Height - tabNameW.Height) / 2)));
                            w += Size.Width / PTabNum;
                        }
                        else if (i == PTabNum - 1)
                        {
                            r = new Rectangle(w, 0, Width - Width / PTabNum * i, OnBarRight.Height);
                            TopBar = new MnImageLine(OffBarRight, new Size((OffBarRight.Width - 2) / 3, OffBarRight.Height), r, MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);
                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(fontDisableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)((OnBarRight.Height - tabNameW.Height) / 2)));
                        }
                        else
                        {
                            r = new Rectangle(w, 0, Width / PTabNum, OffBarCenter.Height);
                            TopBar = new MnImageLine(OffBarCenter, new Size((OffBarCenter.Width - 2) / 3, OffBarCenter.Height), r, MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);
                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(fontDisableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)((OnBarCenter.Height - tabNameW.Height) / 2)));
                            w += Size.Width / PTabNum;
                        }


                        // シャドウの表示・非表示
                        if (PTabShadowF)
                        {
                            TabShadow.LinePaint(pe);
                        }
                }

            // The base call raises Paint for outside subscribers after the custom drawing.
            base.OnPaint(pe);
        }

        /// <summary>
        /// OnResizeメソッド
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnResize(EventArgs e)
        {
            // The frame and shadow geometry depend on Width and Height, so they are rebuilt before
            // the base raises Resize.
            StaticDataMake();
            base.OnResize(e);
        }

        /// <summary>
        /// MakeStaticDataメソッド
        /// </summary>
        private void StaticDataMake()
        {
            // The frame covers the whole control.
            ListRect = new Rectangle(new Point(0, 0), new Size(Width, Height));

            ListFrame = new MnFrameShadow(Frameimg, (FrameimgW - 2) / 3, ListRect);

            // The shadow band starts at a fixed y of 23, independent of the bar image heights, and
            // is as tall as the shadow image.
            TabShadowRect = new Rectangle(0, 23, Width, ShadowH);

            TabShadow = new MnImageLine(Shadowimg, new Size((ShadowW - 2) / 3, ShadowH), TabShadowRect, MnImageLine.DrawDirection.Horizon);
        }

        /// <summary>
        /// DrawPanelメソッド
        /// </summary>
        private void DrawPanel()
        {
            // Each item is cast to Panel, so a non-Panel item throws InvalidCastException. Every
            // panel is placed at PanelLocation, and only the one whose index equals OnTab stays
            // visible.
            for (int i = 0; i < TabObje.Count; i++)
            {
                Panel p = (Panel)TabObje[i];

                Controls.Add(p);
                p.Location = PanelLocation;

                if (i == OnTab)
                {
                    p.Visible = true;
                }
                else
                {
                    p.Visible = false;
                }
            }
        }

        /// <summary>
        /// MnTabControl_MouseDownメソッド
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MnTabControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // MouseAttach is raised on every mouse down, before the hit test, even when the click
            // misses the tabs.
            OnMouseAttach(new EventArgs());

            int range = 0;

            // Taking focus here makes the selected tab switch to its Focus images and enables
            // arrow-key navigation.
            this.Focus();

            // range ends up as Width * TabNum; for example, 300 wide with 3 tabs gives 900.
            for (int i = 0; i < TabNum; i++)
            {
                range += this.Width;
            }

            // Only clicks within the height of the OnBarLeft image, measured from the top, can
            // select a tab.
            if (e.X >= 0 && e.Y <= OnBarLeft.Height && e.X <= range)
            {
                point = 0;
                // Walks the right-hand tab boundaries in steps of Width / PTabNum. With Width 300
                // and 3 tabs the boundaries are 100, 200 and 300, so x 150 selects tab 1 and x 100
                // selects tab 0.
                for (int i = 0; i < TabNum; i++)
                {
                    point += this.Width / PTabNum;
                    if (e.X <= point)
                    {
                        // The order matters: OnTab is set before TabChange is raised, so handlers
                        // read the new index, and DrawPanel then swaps the visible panel.
                        OnTab = i;
                        this.OnTabChange(new TabChangeEventArgs(i));
                        this.DrawPanel();
                        Invalidate();

                        return;
                    }
                }
            }
        }

        #region TabChangeEvent
        /// <summary>
        /// TabChangeEvent
        /// </summary>
        public event TabChangeEventHandler TabChange
        {
           // MethodImplOptions.Synchronized makes add and remove lock the control instance, so
           // concurrent subscriptions do not lose handlers.
           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                tabChangeHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                tabChangeHandler -= value;
            }
        }

        /// <summary>
        /// TabChangeEventを呼び出して実行する
        /// </summary>
        /// <param name="e">e</param>
        private void OnTabChange(TabChangeEventArgs e)
        {
            if (tabChangeHandler != null)
                tabChangeHandler(this, e);
        }
        #endregion

        /// <summary>
        /// ProcessKeyPreviewメソッド
        /// </summary>
        /// <param name="m">m</param>
        /// <returns>処理結果</returns>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // ProcessKeyEventArgs raises this control's key events for messages previewed from its
            // child controls before normal preview continues.
            ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// MnTabControl_KeyDownメソッド
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MnTabControl_KeyDown(object sender, KeyEventArgs e)
        { 
        }

        /// <summary>
        /// MnTabControl_KeyUpメソッド
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MnTabControl_KeyUp(object sender, KeyEventArgs e)
        { 
        }

        /// <summary>
        /// ProcessDialogKeyメソッド
        /// </summary>
        /// <param name="keyData">keyData</param>
        /// <returns>ture / false</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
           
            switch (keyData)
            {
                   
                // Right moves to the next tab and wraps from the last to 0; with 3 tabs, index 2
                // goes to 3 and then to 0.
                case Keys.Right:
                    if (Focused)
                    {
                        OnTab += 1;

                        if (OnTab >= TabNum)
                            OnTab = 0;
                        this.OnTabChange(new TabChangeEventArgs(OnTab));
                        this.DrawPanel();
                        Invalidate();
                    }
                    // It returns true even when the control is not focused, so Right is consumed
                    // either way.
                    return true;


                case Keys.Left:
                    if (Focused)
                    {
                        // Left wraps from 0 to TabNum - 1 in two assignments; with 3 tabs, -1
                        // becomes 3 and then 2.
                        OnTab -= 1;

                        if (OnTab < 0)
                        {
                            OnTab = TabNum;
                            OnTab -= 1;
                        }
                        this.OnTabChange(new TabChangeEventArgs(OnTab));
                        this.DrawPanel();
                        Invalidate();
                    }
                    return true;

                // Up and Down are consumed and do nothing, so they neither move focus nor change
                // the tab.
                case Keys.Up:
                    return true;


                case Keys.Down:
                    return true;


                // Other keys go to base processing, and the method then returns false whatever the
                // base returned.
                default:
                    base.ProcessDialogKey(keyData);
                    break;

            }

            return false;
        }

        #region MouseAttach
        /// <summary>
        /// MouseAttach
        /// </summary>
        public event MouseAttachEventHandler MouseAttach
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                mouseAttachHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                mouseAttachHandler -= value;
            }
        }

        /// <summary>
        /// タブをクリックされたとき呼ばれる
        /// </summary>
        protected void OnMouseAttach(EventArgs e)
        {
            // Raised only from MnTabControl_MouseDown.
            if (mouseAttachHandler != null)
                mouseAttachHandler(this, e);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Panelを表示
        /// </summary>
        public ArrayList TabObje
        {

            get
            {
                return PObj;
            }

            set
            {
                // A null value throws on Count. This repeats DrawPanel's placement and visibility
                // rule for the new list.
                PObj = value;
                for (int i = 0; i < PObj.Count; i++)
                {
                    Panel p = (Panel)PObj[i];

                    Controls.Add(p);
                    p.Location = PanelLocation;

                    if (i == OnTab)
                    {
                        p.Visible = true;
                    }
                    else
                    {
                        p.Visible = false;
                    }
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Panelのロケーション
        /// </summary>
        public Point PanelLocation
        {

            get
            {
                return PPanelLocation;
            }

            set
            {
                // Stores the location only; panels move to it the next time DrawPanel or the
                // TabObje setter runs.
                PPanelLocation = value;
                Invalidate();
            }
        }

        /// <summary>
        /// OnTab
        /// </summary>
        public int OnTab
        {

            get
            {
                return POnTab;
            }

            set
            {
                // There is no range check and no TabChange event, and panels are not swapped. An
                // index outside 0..TabNum-1 makes every tab draw unselected.
                POnTab = value;
                Invalidate();
            }
        }

        /// <summary>
        /// NewImage
        /// </summary>
        public Image[] NewImage
        {

            get
            {
                return PNewImage;
            }

            set
            {
                PNewImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// NewImageON
        /// </summary>
        public Image[] NewImageON
        {

            get
            {
                return PNewImageON;
            }

            set
            {
                PNewImageON = value;
                Invalidate();
            }
        }

        /// <summary>
        /// タブの数
        /// </summary>
        public int TabNum
        {

            get
            {
                return PTabNum;
            }

            set
            {
                // With 0 tabs neither the paint loop nor the click loop runs, so no division by
                // PTabNum takes place.
                PTabNum = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 文字列の表示判定フラグ
        /// </summary>
        public Boolean StringF
        {

            get
            {
                return PStringF;
            }

            set
            {
                PStringF = value;
                Invalidate();
            }
        }

        /// <summary>
        /// タブの名前
        /// </summary>
        public String[] TabName
        {

            get
            {
                return PTabName;
            }

            set
            {
                // This setter does not invalidate, so new names appear on the next repaint.
                PTabName = value;
            }


        }

        /// <summary>
        ///  無効状態のフォント色
        /// </summary>
        public Color FontDisableColor
        {

            get
            {
                return this.fontDisableColor;
            }

            set
            {
                // Neither colour setter invalidates, so the new colour appears on the next
                // repaint.
                this.fontDisableColor = value;
            }
        }

        /// <summary>
        /// 有効状態のフォント色
        /// </summary>
        public Color FontEnableColor
        {

            get
            {
                return this.fontEnableColor;
            }

            set
            {
                this.fontEnableColor = value;
            }
        }

        /// <summary>
        /// コントロールで使用されるフォント
        /// </summary>
        public Font PFont
        {

            get
            {

                // The getter returns nameFont as is, null included.
                if (nameFont != null)
                {

                    return nameFont;

                }
                return null;
            }

            set
            {

                // A new font is stored only while nameFont is not null. Once it is set to null,
                // later assignments are ignored, and it never triggers a repaint.
                if (nameFont != null)
                {

                    nameFont = value;
                }

            }
        }
        #endregion

        /// <summary>
        ///  MnTabControl_GotFocusメソッド
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MnTabControl_GotFocus(object sender, EventArgs e)
        {
            // focuF is read only by OnPaint, so each focus change repaints to swap between the
            // Focus and normal selected-tab images.
            focuF = true;
            Invalidate();
        }

        /// <summary>
        /// MnTabControl_LostFocusメソッド
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MnTabControl_LostFocus(object sender, EventArgs e)
        {
            focuF = false;
            Invalidate();
        }

        /// <summary>
        /// 選択時のバーセンター画像の設定
        /// </summary>
        public Image OnBarCenter
        {

            get
            {
                return POnBarCenter;
            }

            set
            {
                // OnPaint and the click hit test dereference the bar images without null checks,
                // so the images must be set before the control paints with TabNum above 0.
                POnBarCenter = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 選択中でフォーカスありのバーセンター画像
        /// </summary>
        public Image OnBarCenterFocus
        {

            get
            {
                return POnBarCenterFocus;
            }

            set
            {
                POnBarCenterFocus = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 無効時のバーセンター画像
        /// </summary>
        public Image OffBarCenter
        {

            get
            {
                return POffBarCenter;
            }

            set
            {
                POffBarCenter = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 選択時のバー右画像
        /// </summary>
        public Image OnBarRight
        {

            get
            {
                return POnBarRight;
            }

            set
            {
                POnBarRight = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 選択時でフォーカスありのバー右画像
        /// </summary>
        public Image OnBarRightFocus
        {

            get
            {
                return POnBarRightFocus;
            }

            set
            {
                POnBarRightFocus = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 無効時のバー右画像
        /// </summary>
        public Image OffBarRight
        {

            get
            {
                return POffBarRight;
            }

            set
            {
                POffBarRight = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 選択時のバー左画像
        /// </summary>
        public Image OnBarLeft
        {

            get
            {
                return POnBarLeft;
            }

            set
            {
                POnBarLeft = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 選択中でフォーカスありのバー左画像
        /// </summary>
        public Image OnBarLeftFocus
        {

            get
            {
                return POnBarLeftFocus;
            }

            set
            {
                POnBarLeftFocus = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 無効時のバー左画像
        /// </summary>
        public Image OffBarLeft
        {

            get
            {
                return POffBarLeft;
            }

            set
            {
                POffBarLeft = value;
                Invalidate();
            }
        }

        /// <summary>
        /// フレームの表示判定フラグ
        /// </summary>
        public Boolean FrameF
        {

            get
            {
                return PFrameF;
            }

            set
            {
                // No repaint is requested; the flag is read on the next paint.
                this.PFrameF = value;
            }
        }

        /// <summary>
        /// シャドウの表示判定フラグ
        /// </summary>
        public Boolean TabShadowF
        {

            get
            {
                return PTabShadowF;
            }

            set
            {
                this.PTabShadowF = value;
            }
        }

        /// <summary>
        /// フレーム用の背景画像
        /// </summary>
        public Image frameimg
        {

            get
            {
                return Frameimg;
            }

            set
            {
                Frameimg = value;
                // A null image throws here on Width. The frame drawer keeps its old image until
                // StaticDataMake runs on the next resize.
                FrameimgW = Frameimg.Width;
            }
        }

        /// <summary>
        /// シャドウ用の背景画像
        /// </summary>
        public Image shadowimg
        {

            get
            {
                return Shadowimg;
            }

            set
            {
                Shadowimg = value;
                // The cached width and height size the shadow band and its slice, but are used
                // only when StaticDataMake next runs.
                ShadowW = Shadowimg.Width;
                ShadowH = Shadowimg.Height;
            }
        }

        /// <summary>
        /// タブが変わったときのイベントハンドラ
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        public delegate void TabChangeEventHandler(object sender, TabChangeEventArgs e);

        /// <summary>
        /// マウスがタブ上でクリックしたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        public delegate void MouseAttachEventHandler(object sender, EventArgs e);

        /// <summary>
        /// TabChangeEventArgsクラス
        /// </summary>
        public class TabChangeEventArgs : EventArgs
        {
            /// <summary>
            /// タブのインデックスのカウント
            /// </summary>
            private int tabindex;

            /// <summary>
            /// タブチェンジイベント
            /// </summary>
            /// <param name="index">タブインデックス</param>
            public TabChangeEventArgs(int index)
            {
                // Carries the index just stored in OnTab, after any wrap-around from the arrow
                // keys.
                this.Tabindex = index;
            }

            /// <summary>
            /// 現在のタブインデックスの取得/設定
            /// </summary>
            public int Tabindex
            {

                get
                {
                    return tabindex;
                }

                set
                {
                    tabindex = value;
                }
            }
        }		
	}
}
