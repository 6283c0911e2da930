/*
 * Draws a custom horizontal tab strip and shows the page (a Panel or an MnVirtualScrollView) that
 * belongs to the selected tab. Pages arrive through TabObje as TabObjParam entries, and entry i
 * belongs to tab i. Setting TabObje adds their controls to Controls and shows only the page at
 * OnTab. A mouse click or the Left/Right keys change OnTab, raise TabChange, re-run the same
 * visibility pass in DrawPanel and repaint. OnPaint reads TabNum, TabName and the bar images
 * directly, and the frame and shadow painters are only rebuilt by StaticDataMake (at construction
 * and on each resize), so frame or shadow images set later show up only after the next resize.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;


namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
    /// <summary>
    /// Everything is painted here by hand: the frame, one bar image per tab, the tab names and a
    /// shadow band. The page controls are real child controls placed at PanelLocation.
    /// </summary>
    public class MnVirtualTabControl : System.Windows.Forms.Control
    {
        //コントロールオブジェクトとパネルをセットでCollection配列で受け取る構造体
        public struct TabObjParam { //Virtualだからリストビューとセットでなければならない.
            public bool VirtualPanelF;
            public Object Obj;
            public TabObjParam(bool vpanel,Object obj){
                VirtualPanelF=vpanel;
                Obj=obj;
            }
        }

        bool PStringF = true;
        /// <summary>
        /// Index of the selected tab. The OnTab property does not clamp it; only the arrow keys
        /// wrap it.
        /// </summary>
        int POnTab;


        Image[] PNewImage;
        Image[] PNewImageON;
        int PTabNum;

        /// <summary>
        /// List of TabObjParam entries, where index i is the page of tab i.
        /// </summary>
        ArrayList PObj;
        /// <summary>
        /// A single location that every page gets; pages differ only in visibility.
        /// </summary>
        Point PPanelLocation;

        string[] PTabName;
        Color fontDisableColor;
        Color fontEnableColor;
        public Font nameFont;
        /// <summary>
        /// Running x offset used during OnPaint. It grows by Width / PTabNum after each tab except
        /// the last.
        /// </summary>
        int w;
        /// <summary>
        /// Right edge of the current slot during the mouse hit test.
        /// </summary>
        private int point;

        /// <summary>
        /// Drawn through MnFrameShadow with a slice width of (image width - 2) / 3.
        /// </summary>
        Image Frameimg;
        bool PFrameF=true;
        MnImageLine TopBar;
        MnFrameShadow ListFrame;
        Rectangle ListRect;

        /// <summary>
        /// Drawn through MnImageLine as a horizontal band under the tabs.
        /// </summary>
        Image Shadowimg;
        bool PTabShadowF=true;
        MnImageLine TabShadow;
        Rectangle TabShadowRect;

        /// <summary>
        /// Cached image sizes, set only by the frameimg and shadowimg setters. They are zero until
        /// those setters run.
        /// </summary>
        int FrameimgW;
        int ShadowW;
        int ShadowH;

        /// <summary>
        /// Scratch field that holds the size of the last measured tab name.
        /// </summary>
        SizeF tabNameW;

        public MnVirtualTabControl(){
            // User painting plus double buffering draws each frame off-screen. Selectable lets the
            // control take focus, which the focus images and the arrow keys depend on.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, true);
            MouseDown += new MouseEventHandler(MnTabControl_MouseDown);
            KeyDown += new KeyEventHandler(MnTabControl_KeyDown);
            KeyUp += new KeyEventHandler(MnTabControl_KeyUp);
            fontEnableColor = Color.FromArgb(60, 68, 82);
            fontDisableColor = Color.FromArgb(100, 104, 115);
            FontFamily fm = new FontFamily("Arial");
            nameFont = new Font(fm, 14, FontStyle.Regular,GraphicsUnit.Pixel);

            // At this point Width, Height and the images are still defaults. OnResize rebuilds the
            // painters once the real size is known.
            StaticDataMake();

            GotFocus += new EventHandler(MnTabControl_GotFocus);
            LostFocus += new EventHandler(MnTabControl_LostFocus);

        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            w = 0;//表示タブ用カウンタ
            // The frame is drawn first so the tab bars paint over it.
            if (PFrameF){
                ListFrame.ShadowFillPaint(pe.Graphics);//外枠の描画
            }
            for (int i = 0; i < TabNum; i++)
            {
                Rectangle TopBarRect;
                // The selected tab uses the On images and FontEnableColor. Every other tab falls
                // to the Off branch below.
                if (OnTab == i) //強調表示するか否か
                {
                    // The first tab uses the left-end images, the last uses the right-end images,
                    // and the rest use the center images.
                    if (i == 0) //一つ目のタブ
                    {
                        // Each slot is Width / PTabNum wide. For example, Width 300 with 3 tabs
                        // gives 100 pixels per slot, and tab 0 starts at x 0.
                        TopBarRect= new Rectangle(w, 0, Width / PTabNum, OnBarLeft.Height);
                        // With focus, the Focus image is used and the name is shifted one pixel
                        // right and one pixel lower than in the unfocused case.
                        if (focuF){
                            // The slice width is (image width - 2) / 3. For example, a
                            // 32-pixel-wide image gives 10.
                            TopBar=new MnImageLine(OnBarLeftFocus,new Size((OnBarLeftFocus.Width-2)/3, OnBarLeftFocus.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);

                            // The name is centered in the slot: x = (slot - text width) / 2 + w.
                            // For example, slot 100, text 40 and w 0 give x 30.
                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w+1, (int)(OnBarLeft.Height - tabNameW.Height) / 2 + 2));
                        }else{
                            TopBar=new MnImageLine(OnBarLeft,new Size((OnBarLeft.Width-2)/3, OnBarLeft.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);
                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)(OnBarLeft.Height - tabNameW.Height) / 2 + 1));
                            
                        }
                        w += Size.Width / PTabNum;
                    }
                    else if (i == PTabNum - 1)
                    {
                        // The last tab takes the remainder of the width, so integer-division
                        // leftovers land there. For example, Width 301 with 3 tabs gives 100, 100
                        // and 101. Its name is still centered on Width / PTabNum.
                        TopBarRect = new Rectangle(w, 0, Width - (Width / PTabNum) * i, OnBarRight.Height);
                        if (focuF){
                            TopBar=new MnImageLine(OnBarRightFocus,new Size((OnBarRightFocus.Width-2)/3, OnBarRightFocus.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);

                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w+1, (int)(OnBarRight.Height - tabNameW.Height) / 2 + 2));
                        }else{
                            TopBar=new MnImageLine(OnBarRight,new Size((OnBarRight.Width-2)/3, OnBarRight.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);
                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)(OnBarRight.Height - tabNameW.Height) / 2 + 1));
                        }
                    }
                    else
                    {
                        TopBarRect = new Rectangle(w, 0, Width / PTabNum, OnBarCenter.Height);
                        if (focuF){
                            TopBar=new MnImageLine(OnBarCenterFocus,new Size((OnBarCenterFocus.Width-2)/3, OnBarCenterFocus.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);

                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w+1, (int)(OnBarRight.Height - tabNameW.Height) / 2 + 2));
                        }else{
                            TopBar=new MnImageLine(OnBarCenter,new Size((OnBarCenter.Width-2)/3, OnBarCenter.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                            TopBar.LinePaint(pe);
                            tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                            pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(FontEnableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)(OnBarRight.Height - tabNameW.Height) / 2 + 1));
                        }
                        w += Size.Width / PTabNum;
                    }
                }
                else
                {
                    // Unselected tabs have no focus variant and draw their names in
                    // fontDisableColor.
                    if (i == 0)
                    {
                        TopBarRect = new Rectangle(w, 0, Width / PTabNum, OffBarLeft.Height);
                        TopBar=new MnImageLine(OffBarLeft,new Size((OffBarLeft.Width-2)/3, OffBarLeft.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                        TopBar.LinePaint(pe);

                        tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                        pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(fontDisableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)(OffBarLeft.Height - tabNameW.Height) / 2 + 1));
                        w += Size.Width / PTabNum;
                    }
                    else if (i == PTabNum - 1)
                    {
                        TopBarRect = new Rectangle(w, 0, Width - (Width / PTabNum) * i, OnBarRight.Height);
                        TopBar=new MnImageLine(OffBarRight,new Size((OffBarRight.Width-2)/3, OffBarRight.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                        TopBar.LinePaint(pe);

                        tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                        pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(fontDisableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)(OnBarRight.Height - tabNameW.Height) / 2 + 1));
                    }
                    else
                    {
                        TopBarRect = new Rectangle(w, 0, Width / PTabNum, OffBarCenter.Height);
                        TopBar=new MnImageLine(OffBarCenter,new Size((OffBarCenter.Width-2)/3, OffBarCenter.Height), TopBarRect,MnImageLine.DrawDirection.Horizon);
                        TopBar.LinePaint(pe);

                        tabNameW = pe.Graphics.MeasureString(PTabName[i], PFont, new Size(Width, Height));
                        pe.Graphics.DrawString(PTabName[i], PFont, new SolidBrush(fontDisableColor), new Point((Size.Width / PTabNum - (int)tabNameW.Width) / 2 + w, (int)(OnBarCenter.Height - tabNameW.Height) / 2 + 1));

                        w += Size.Width / PTabNum;
                    }
                }
                // The shadow is painted once per tab over the same full-width rectangle, so it
                // ends up on top of the bars drawn so far.
                if (PTabShadowF){
                    TabShadow.LinePaint(pe);//ドロップシャドー
                }
            }
            // The base call raises the Paint event after the custom drawing.
            base.OnPaint(pe);
        }

        protected override void OnResize(EventArgs e)
        {
            // The frame and shadow rectangles depend on Width and Height, so the painters are
            // rebuilt on every size change.
            StaticDataMake();

            base.OnResize(e);
        }
        private void StaticDataMake()
        {
            // The frame covers the whole control.
            ListRect = new Rectangle(new Point(0, 0), new Size(Width, Height));
            ListFrame = new MnFrameShadow(Frameimg, (FrameimgW - 2) / 3, ListRect);
            // The shadow band sits at a fixed y of 23 and is as tall as the shadow image.
            TabShadowRect = new Rectangle(0, 23, Width, ShadowH);
            TabShadow = new MnImageLine(Shadowimg, new Size((ShadowW - 2) / 3, ShadowH), TabShadowRect, MnImageLine.DrawDirection.Horizon);

        }
        /// <summary>
        /// Re-runs the TabObje setter's pass after OnTab changes: it re-adds each page's controls,
        /// moves them to PanelLocation and makes only the page at OnTab visible.
        /// </summary>
        private void DrawPanel()
        {
            // In WinForms a lower index in Controls is higher in z-order, so adding every scroll
            // bar before any list view keeps the scroll bars in front.
            ArrayList ListObj=new ArrayList();//スクロールバーがリストビューより先にコントロール配列に登録されるようリスト型の別配列に保存.
            for (int i = 0; i < TabObje.Count; i++)
            {
                TabObjParam cob=(TabObjParam)TabObje[i];
                if (cob.VirtualPanelF){
                    MnVirtualScrollView scroll = (MnVirtualScrollView)cob.Obj;
                    Controls.Add(scroll.VsclBar);//先にVScroll
                    ListObj.Add(scroll.TrackList);
                    // Every page gets the same location, so pages stack and visibility alone
                    // decides which one shows.
                    scroll.Location = PanelLocation;
                    if (i == OnTab)
                    {
                        scroll.Visible = true;
                    }
                    else
                    {
                        scroll.Visible = false;
                    }
                }else{
                    Panel pan=(Panel)cob.Obj;
                    Controls.Add(pan);
                    pan.Location=PanelLocation;
                    if (i == OnTab)
                    {
                        pan.Visible = true;
                    }
                    else
                    {
                        pan.Visible = false;
                    }
                }
            }
            for (int i = 0; i < ListObj.Count; i++)
            {
                Controls.Add((MnListView)ListObj[i]);
            }

        }

        void MnTabControl_MouseDown(object sender, MouseEventArgs e)
        {
            // MouseAttach is raised on every mouse down, even outside the tab row, before any hit
            // test. Focus is taken so that the focus images and arrow keys apply.
            OnMouseAttach(new EventArgs());
            int a = 0;
            Focus();//フォーカスを当てる
            // This sums to Width * TabNum, so the x bound below admits any point inside the
            // control.
            for (int i = 0; i < TabNum; i++)
            {
                a += Width;
            }
            // Only clicks whose y lies within the height of OnBarLeft, the tab row, can change the
            // tab.
            if (0 <= e.X && e.Y <= OnBarLeft.Height && (e.X <= a))
            {
                point = 0;
                // Walks the slot right edges. For example, Width 300 with 3 tabs gives edges 100
                // and 200, so x 150 selects tab 1. With Width 302 the edges end at 300, so a click
                // at x 301 matches no slot and nothing happens.
                for (int i = 0; i < TabNum; i++)
                {
                    point += Width / PTabNum;
                    if (e.X <= point)
                    {
                        // OnTab is set before the event is raised, so handlers read the new index.
                        // Clicking the already selected tab still raises TabChange and reruns
                        // DrawPanel.
                        OnTab = i;
                        OnTabChange(new TabChangeEventArgs(i));
                        DrawPanel();
                        Invalidate();
                        return;
                    }
                }
            }
        }

        public event TabChangeEventHandler TabChange;
        public delegate void TabChangeEventHandler(object sender, TabChangeEventArgs e);
        /// <summary>
        /// Carries the index of the newly selected tab.
        /// </summary>
        public class TabChangeEventArgs : EventArgs
        {
            public TabChangeEventArgs(int index)
            {
                Tabindex = index;
            }
            private int tabindex;
            public int Tabindex
            {
                get { return tabindex; }
                set { tabindex = value; }
            }
        }

        void OnTabChange(TabChangeEventArgs e)
        {
            // The null check avoids an exception when no handler is attached.
            if (null != TabChange)
            {
                TabChange(this, e);
            }
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Raises this control's own key events for key messages that are previewed on behalf
            // of child controls. The message is then passed on to the base handling.
            ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }
        void MnTabControl_KeyDown(object sender, KeyEventArgs e)
        {
        }
        void MnTabControl_KeyUp(object sender, KeyEventArgs e)
        {
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys key = keyData;
            // Right and Left return true even when this control is not focused, so the key is
            // reported as handled. Up and Down are always consumed.
            switch (key)
            {
                //処理するキーにFocus条件を加えた理由は、同一フォーム上の他のコントロールへのキー操作を干渉しないようにするため。
                case Keys.Right:
                    if (this.Focused)
                    {
                        // Wraps past the end. For example, with 3 tabs, 2 becomes 3 and then 0.
                        OnTab = OnTab + 1;
                        if (OnTab >= TabNum)
                        {
                            OnTab = 0;
                        }
                        OnTabChange(new TabChangeEventArgs(OnTab));
                        DrawPanel();
                        Invalidate();
                    }
                    return true;
                case Keys.Left:
                    if (this.Focused)
                    {
                        OnTab = OnTab - 1;
                        if (OnTab < 0)
                        {
                            // Wraps below zero to the last tab. For example, with 3 tabs, -1
                            // becomes 3 and then 2. Each assignment runs the OnTab setter.
                            OnTab = TabNum;
                            OnTab = OnTab - 1;
                        }
                        OnTabChange(new TabChangeEventArgs(OnTab));
                        DrawPanel();
                        Invalidate();
                    }
                    return true;
                case Keys.Up:
                    return true;
                case Keys.Down:
                    return true;
                default:
                    // The base result is discarded, so keys other than the arrows always return
                    // false from here.
                    base.ProcessDialogKey(keyData);
                    break;
            }
            return false;
        }

        public event MouseAttachEventHandler MouseAttach;
        public delegate void MouseAttachEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised from the mouse-down handler before the hit test.
        /// </summary>
        protected void OnMouseAttach(EventArgs e)
        {
            if (null != MouseAttach)
            {
                MouseAttach(this, e);
            }
        }

        public ArrayList TabObje
        {
            // A null value throws on PObj.Count. Controls from a list assigned earlier stay in
            // Controls.
            set
            {
                PObj = value;
               
                ArrayList ListObj = new ArrayList();//スクロールバーがリストビューより先にコントロール配列に登録されるようリスト型の別配列に保存.
                // Visibility follows the current OnTab, so set OnTab before TabObje to choose the
                // first page shown.
                for (int i = 0; i < PObj.Count; i++)
                {
                    TabObjParam cob=(TabObjParam)PObj[i];
                    if (cob.VirtualPanelF){
                        MnVirtualScrollView scroll = (MnVirtualScrollView)cob.Obj;
                        Controls.Add(scroll.VsclBar);//先にVScroll
                        ListObj.Add(scroll.TrackList);
                        // PanelLocation is read only at this point. Changing PanelLocation later
                        // only repaints, and does not move pages until DrawPanel runs again.
                        scroll.Location = PanelLocation;
                        if (i == OnTab)
                        {
                            scroll.Visible = true;
                        }
                        else
                        {
                            scroll.Visible = false;
                        }
                    }else{
                        Panel pan=(Panel)cob.Obj;
                        Controls.Add(pan);
                        pan.Location=PanelLocation;
                        if (i == OnTab)
                        {
                            pan.Visible = true;
                        }
                        else
                        {
                            pan.Visible = false;
                        }
                    }
                }
                for (int i = 0; i < ListObj.Count; i++)
                {
                    Controls.Add((MnListView)ListObj[i]);
                }
                Invalidate();
            }
            get
            {
                return PObj;
            }
        }

        /// <summary>
        /// Setting this only repaints; pages already placed keep their old location.
        /// </summary>
        public Point PanelLocation
        {
            set
            {
                PPanelLocation = value;
                Invalidate();
            }
            get
            {
                return PPanelLocation;
            }
        }

        /// <summary>
        /// An out-of-range value leaves no tab highlighted and, after DrawPanel, no page visible.
        /// The Right key then resets it to 0.
        /// </summary>
        public int OnTab
        {
            set
            {
                POnTab = value;
                Invalidate();
            }
            get
            {
                return POnTab;
            }
        }

        public Image[] NewImage
        {
            set
            {
                PNewImage = value;
                Invalidate();
            }
            get
            {
                return PNewImage;
            }
        }

        public Image[] NewImageON
        {
            set
            {
                PNewImageON = value;
                Invalidate();
            }
            get
            {
                return PNewImageON;
            }
        }

        /// <summary>
        /// TabName must hold at least TabNum entries, because OnPaint indexes PTabName[i] for each
        /// tab.
        /// </summary>
        public int TabNum
        {
            set
            {
                PTabNum = value;
                Invalidate();
            }
            get
            {
                return PTabNum;
            }
        }

        public bool StringF
        {
            set
            {
                PStringF = value;
                Invalidate();
            }
            get
            {
                return PStringF;
            }
        }

        /// <summary>
        /// There is no repaint here, so new names appear at the next paint.
        /// </summary>
        public string[] TabName
        {
            set { PTabName = value; }
            get { return PTabName; }
        }

        /// <summary>
        /// Used for unselected tab names. Setting it does not repaint.
        /// </summary>
        public Color FontDisableColor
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

        /// <summary>
        /// Used for the selected tab name. Setting it does not repaint.
        /// </summary>
        public Color FontEnableColor
        {
            set
            {
                fontEnableColor = value;
            }
            get
            {
                return fontEnableColor;
            }
        }


        /// <summary>
        /// The getter returns nameFont either way. The setter assigns only while nameFont is
        /// non-null, so once it is null, later assignments are ignored.
        /// </summary>
        public Font PFont
        {
            get
            {
                if (nameFont != null)
                {
                    return nameFont;
                }
                return null;
            }

            set
            {
                if (nameFont != null)
                {
                    nameFont = value;
                }
            }
        }

        /// <summary>
        /// Set by the GotFocus and LostFocus handlers. It chooses the Focus images and text offset
        /// for the selected tab.
        /// </summary>
        bool focuF;
        void MnTabControl_GotFocus(object sender, EventArgs e)
        {
            focuF = true;
            Invalidate();
        }
        void MnTabControl_LostFocus(object sender, EventArgs e)
        {
            focuF = false;
            Invalidate();
        }




        //通常画面ONの場合の画像
        Image POnBarCenter;
        /// <summary>
        /// Used only when the selected tab is a middle tab and the control has focus.
        /// </summary>
        Image POnBarCenterFocus;

        //通常画面OFFの場合の画像
        Image POffBarCenter;

        //一番右画面ONの場合の画像
        Image POnBarRight;
        /// <summary>
        /// Used only when the last tab is selected and the control has focus.
        /// </summary>
        Image POnBarRightFocus;
        //一番右画面OFFの場合の画像
        Image POffBarRight;

        //一番左画面ONの場合の画像
        Image POnBarLeft;
        /// <summary>
        /// Used only when the first tab is selected and the control has focus.
        /// </summary>
        Image POnBarLeftFocus;
        //一番左画面OFFの場合の画像
        Image POffBarLeft;
        /// <summary>
        /// The slice width is derived from the image at paint time, so the bar images can be
        /// swapped at any time and take effect on the repaint that follows.
        /// </summary>
        public Image OnBarCenter 
        {
            set 
            {
                POnBarCenter = value;
                Invalidate();            
            }
            get { return POnBarCenter; }
        }
        public Image OnBarCenterFocus
        {
            set
            {
                POnBarCenterFocus = value;
                Invalidate();            
            }
            get { return POnBarCenterFocus; }

        }
        public Image OffBarCenter 
        {
            set 
            {
                POffBarCenter = value;
                Invalidate();            
            }
            get { return POffBarCenter; }

        }
        public Image OnBarRight 
        {
            set 
            {
                POnBarRight = value;
                Invalidate();            
            }
            get { return POnBarRight; }

        }
        public Image OnBarRightFocus
        {
            set
            {
                POnBarRightFocus = value;
                Invalidate();
            }
            get { return POnBarRightFocus; }
        }

        public Image OffBarRight 
        {
            set 
            {
                POffBarRight = value;
                Invalidate();            
            }
            get { return POffBarRight; }

        }
        public Image OnBarLeft 
        {
            set 
            {
                POnBarLeft = value;
                Invalidate();            
            }
            get { return POnBarLeft; }

        }
        public Image OnBarLeftFocus
        {
            set
            {
                POnBarLeftFocus = value;
                Invalidate();
            }
            get { return POnBarLeftFocus; }
        }

        public Image OffBarLeft 
        {
            set 
            {
                POffBarLeft = value;
                Invalidate();            
            }
            get { return POffBarLeft; }
        }
        /// <summary>
        /// Read in OnPaint; setting it does not repaint.
        /// </summary>
        public bool FrameF
        {
            set { PFrameF = value; }
            get { return PFrameF; }
        }
        /// <summary>
        /// Read in OnPaint; setting it does not repaint.
        /// </summary>
        public bool TabShadowF
        {
            set { PTabShadowF = value; }
            get { return PTabShadowF; }
        }
        /// <summary>
        /// Reading Width means a null image throws. The frame painter is not rebuilt here, only in
        /// StaticDataMake.
        /// </summary>
        public Image frameimg
        {
            set
            {
                Frameimg = value;
                FrameimgW = Frameimg.Width;
            }
            get { return Frameimg; }
        }
        /// <summary>
        /// The image width sets the slice width and its height sets the band height. A null image
        /// throws, and the shadow painter is rebuilt only in StaticDataMake.
        /// </summary>
        public Image shadowimg
        {
            set
            {
                Shadowimg = value;
                ShadowW = Shadowimg.Width;
                ShadowH = Shadowimg.Height;
            }
            get { return Shadowimg; }
        }
    }
}
