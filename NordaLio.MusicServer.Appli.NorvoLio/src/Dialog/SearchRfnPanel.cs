/*
 * Builds a three-level narrowing search over the music library. A top, a down and a property list
 * panel are stacked inside this panel, each listing the names of one of genre, artist or album. A
 * choice at one level sets filters on the shared SearchCollection from which the next level's list
 * is read. Every handler follows the same pattern: set or null filters on RfnSearch, copy
 * AllGenres, AllArtists or AllDiscs names into a string array for a child list, and raise RfnSerch
 * with RfnSearch.AllTracks so the owner can show the hits. RfnPanelReset must run before any
 * handler, because it is what assigns RfnSearch, and the child panels must exist before it runs.
 * Drawing uses images clipped once by the static constructor, wrapped in size-dependent line and
 * frame objects that StaticDataMake rebuilds on every resize.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
    /// <summary>
    /// Subscribes to the menu, line-select, clear and mouse-move events of all three child panels.
    /// It turns them into filter changes on RfnSearch and list updates on the other panels, and it
    /// alone lays the panels out and paints the frame around them.
    /// </summary>
    public class SearchRfnPanel : Panel
    {

        /// <summary>
        /// Filter state shared by all three levels, replaced with MLibV.Search in RfnPanelReset and
        /// TopPanel_SelTopMenu. Handlers read it without a null check, so RfnPanelReset has to run
        /// first, as the constructor makes sure.
        /// </summary>
        SearchCollection RfnSearch;
        /// <summary>
        /// Library given by the owner; its Search supplies RfnSearch, and several handlers test
        /// MLibV.AllTracks rather than RfnSearch.AllTracks for their non-empty guard.
        /// </summary>
        MLibVirtual MLibV;

        // Panels ------------------------------------------
        RfnTopPanel TopPanel;
        /// <summary>
        /// Middle level listing values of DownPanel.DownProperty, read after the top selection has
        /// been set as a filter.
        /// </summary>
        RfnDownPanel DownPanel;
        /// <summary>
        /// Bottom level listing values of ProPanel.ProProperty, read after both the top and down
        /// selections have been set as filters.
        /// </summary>
        RfnProPanel ProPanel;

        // ------------------- Paint Member
        MnImageLine Line1;
        /// <summary>
        /// Line1 and Line2 are the horizontal dividers between the three panels; StaticDataMake
        /// recreates them for the current size, and OnResize places DownPanel and ProPanel under
        /// their rectangles.
        /// </summary>
        MnImageLine Line2;

        // キャッシュイメージ作成用
        static Image LineImage;
        /// <summary>
        /// Cached size of LineImage; dividers are LineImageH tall and get a size argument whose
        /// width is (LineImageW - 2) / 3.
        /// </summary>
        static int LineImageH;
        static int LineImageW;

        /// <summary>
        /// Title bar in its normal look; TopBarA is the same bar made from the active-look image,
        /// and OnPaint picks between them by ActiveF.
        /// </summary>
        MnImageLine TopBar;
        MnImageLine TopBarA;

        /// <summary>
        /// Height of BackTopGrad, compared with the panel height in CulcGradHeight to place the
        /// gradient band.
        /// </summary>
        static int BackTopGradH;
        static int BackTopGradSizeH;

        /// <summary>
        /// These images are clipped once in the static constructor and shared by every instance;
        /// only the objects wrapping them are rebuilt per size.
        /// </summary>
        static Image BackTopImage;
        static Image BackTopGradSize;
        static Image BackTopShadow;
        static Image BackTopGrad;

        /// <summary>
        /// Background frame over the whole client area, painted first in OnPaint so everything else
        /// lands on top of it.
        /// </summary>
        MnFrameShadow TopFrame;

        /// <summary>
        /// Gradient bands sharing the rectangle from CulcGradHeight; rebuilt along with the other
        /// paint objects in StaticDataMake.
        /// </summary>
        MnImageLine TopGradLineSize;
        MnImageLine TopGradLine;

        /// <summary>
        /// TopBarImageH also sets the height reserved above TopPanel in OnResize and the caption's
        /// vertical centring in OnPaint.
        /// </summary>
        static Image TopBarImage;
        static Image TopBarImageA;
        static int TopBarImageH;
        static int TopBarImageW;

        // ------------------------------------
        // キャッシュイメージ作成
        // ------------------------------------
        static SearchRfnPanel()
        {
            // トップ用ステータスバー
            Image barSrc = MnResource.GetPicture("list_bar_e_png");
            // Both bar looks come from one source sheet at different offsets with identical size
            // arguments, so the height and width read from TopBarImage are also used for
            // TopBarImageA.
            TopBarImage = MnPaintLib.CreateClipImage(barSrc, 32, 48, 26, 22);
            TopBarImageA = MnPaintLib.CreateClipImage(barSrc, 32, 70, 26, 22);
            TopBarImageH = TopBarImage.Height;
            TopBarImageW = TopBarImage.Width;

            // イメージライン
            Image lineSrc = MnResource.GetPicture("tripartition_png");
            // One clipped strip serves both dividers, so Line1 and Line2 always look the same.
            LineImage = MnPaintLib.CreateClipImage(lineSrc, 112, 0, 26, 8);
            LineImageH = LineImage.Height;
            LineImageW = LineImage.Width;

            // フレーム系
            Image winSrc = MnResource.GetPicture("window_png");
            // BackTopGradSize and BackTopGrad are clipped with identical size arguments; their
            // heights are read from the clipped images for later layout.
            BackTopImage = MnPaintLib.CreateClipImage(winSrc, 0, 0, 26, 26);
            BackTopGradSize = MnPaintLib.CreateClipImage(winSrc, 0, 32, 26, 74);
            BackTopGradSizeH = BackTopGradSize.Height;
            BackTopShadow = MnPaintLib.CreateClipImage(winSrc, 22, 32, 4, 74);
            BackTopGrad = MnPaintLib.CreateClipImage(winSrc, 0, 112, 26, 74);
            BackTopGradH = BackTopGrad.Height;
        }

        // デフォルトのフィルター ------------------------------------
        Property DefaultTopProp = Property.Artist1;

        // --------- constractor ----------------------------------------
        public SearchRfnPanel(MLibVirtual mvir)
        {

            // Stored before StaticDataMake and the child panels are created, since every child
            // constructor receives this library.
            MLibV = mvir;

            // Set Paint Mode --------------------
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);                                            // 自前で描く
            SetStyle(ControlStyles.DoubleBuffer, true);                                         // ダブルバッファ使用
            // Child controls that don't set their own Font inherit this one, as WinForms ambient
            // properties do; OnPaint makes an identical font for the caption itself.
            this.Font = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);


            
            // Builds the paint objects at the initial size so Line1, Line2, TopFrame and both bars
            // exist before any OnPaint or OnResize reads them.
            StaticDataMake();
            BackColor = Color.Pink;

            // TopPanel
            TopPanel = new RfnTopPanel(MLibV);
            TopPanel.BackColor = ColDef.SEARCHBASE_BLUE;
            Controls.Add(TopPanel);
            // The top menu picks the property the top level lists; its line selection and Clear
            // drive the narrowing handlers further down.
            TopPanel.SelTopMenu += new RfnTopPanel.SelTopMenuEventHandler(TopPanel_SelTopMenu);
            TopPanel.TopLineSel += new RfnTopPanel.TopLineSelEventHandler(TopPanel_TopLineSel);
            TopPanel.Clear += new RfnTopPanel.ClearEventHandler(TopPanel_Clear);
            TopPanel.MouseMove += new MouseEventHandler(TopPanel_MouseMove);

            // DownPanel
            DownPanel = new RfnDownPanel(MLibV);
            DownPanel.BackColor = ColDef.SEARCHBASE_BLUE;
            Controls.Add(DownPanel);
            // Down panel events: the menu picks the second-level property, a line click adds the
            // down filter, and Clear drops the down and property filters.
            DownPanel.SelDownMenu += new RfnDownPanel.SelDownMenuEventHandler(DownPanel_SelDownMenu);
            DownPanel.DownLineSel += new RfnDownPanel.DownLineSelEventHandler(DownPanel_DownLineSel);
            DownPanel.Clear += new RfnDownPanel.ClearEventHandler(DownPanel_Clear);
            DownPanel.MouseMove += new MouseEventHandler(DownPanel_MouseMove);

            // ProPanel
            ProPanel = new RfnProPanel(MLibV);
            ProPanel.BackColor = ColDef.SEARCHBASE_BLUE;
            Controls.Add(ProPanel);
            // Property panel events: the menu fills the bottom list, a line click adds the last
            // filter, and Clear drops only that filter.
            ProPanel.SelProMenu += new RfnProPanel.SelProMenuEventHandler(ProPanel_SelProMenu);
            ProPanel.ProLineSel += new RfnProPanel.ProLineSelEventHandler(ProPanel_ProLineSel);
            ProPanel.Clear += new RfnProPanel.ClearEventHandler(ProPanel_Clear);
            ProPanel.MouseMove += new MouseEventHandler(ProPanel_MouseMove);

            // Tab order follows the visual stacking from top to bottom, numbered 1, 2 and 3.
            int tab = 1;
            TopPanel.TabIndex = tab++;
            DownPanel.TabIndex = tab++;
            ProPanel.TabIndex = tab++;

            // Must follow creation of all three panels, since ClearRfnBtn calls into each, and it
            // assigns RfnSearch for the handlers. No RfnSerch subscriber can exist yet, so the
            // event raised inside it reaches no one during construction.
            RfnPanelReset();

        }

        // ------------------------------------
        // ペイント
        // ------------------------------------
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint order matters: frame first, then the dividers and the title bar over it, then
            // the caption on top of the bar.
            base.OnPaint(e);

            // 背景の描画
            TopFrame.ShadowFillPaint(e.Graphics);

            // ライン描画
            Line1.LinePaint(e);
            Line2.LinePaint(e);

            // 上部セレクト
            if (ActiveF)
                TopBarA.LinePaint(e);       // 検索窓がアクティブの場合
            else
                TopBar.LinePaint(e);

            // A font with the same face and pixel size as the constructor's is built for the
            // caption; it and the brush are created anew on every paint.
            Font stfont = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            Brush bs = new SolidBrush(ColDef.STRING_WHITE);

            // -- 文字描画
            string str = MnResource.GetString("Search_Narrow");
            // Measured within the whole panel size; only the resulting height is used, for
            // centring.
            SizeF strSiz = e.Graphics.MeasureString(str, stfont, new Size(Width, Height));

            // Centres the caption vertically in the title bar. The int cast applies before the
            // division, so a 22-pixel bar and a 16.5-pixel string give (int)5.5 = 5, then 5 / 2 =
            // 2 as the top.
            e.Graphics.DrawString(str, stfont, bs, 5, (int)(TopBarImageH - strSiz.Height) / 2);

        }

        // ------------------------------------
        // サイズ変更のときの処理
        // ------------------------------------
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Paint objects are rebuilt first because the layout below reads the Line1 and Line2
            // rectangles for the new size.
            StaticDataMake();


            // トップパネルサイズ変更
            int TopHitPanH = this.Height - TopBarImageH;
            // The area below the title bar is split into thirds, and each panel is 14 shorter than
            // its third and 14 narrower than the panel. Example: Height 400 with a 22-pixel bar
            // leaves 378, a third is 126, panels are 112 tall, and TopPanel spans y 29 to 141,
            // above Line1 at 144 for an 8-pixel line image.
            TopPanel.Size = new Size(this.Width - 14, TopHitPanH / 3 - 14);
            TopPanel.Location = new Point(7, 7 + TopBarImageH);

            // リフレクションパネル
            DownPanel.Size = new Size(this.Width - 14, TopHitPanH / 3 - 14);
            // Placed under the first divider's drawing rectangle; in the example the rectangle
            // StaticDataMake builds for Line1 ends at 152, so DownPanel spans 152 to 264, ahead of
            // Line2 at 270.
            DownPanel.Location = new Point(7, Line1.DrawRect.Bottom);

            // プロパーティパネル
            ProPanel.Size = new Size(this.Width - 14, TopHitPanH / 3 - 14);
            // Placed the same way under Line2; in the example that is 278 to 390, leaving 10
            // pixels at the bottom of a 400-pixel panel.
            ProPanel.Location = new Point(7, Line2.DrawRect.Bottom);

            // 強制再描画
            Invalidate();
            // This panel and each child are invalidated so all of them redraw with the new layout.
            TopPanel.Invalidate();
            DownPanel.Invalidate();
            ProPanel.Invalidate();

        }

        // ------------------------------------
        //  呼び出されたときだけ処理する
        // ------------------------------------
        void StaticDataMake()
        {

            // イメージライン作成

            int rem = this.Height - TopBarImageH;

            // イメージライン
            Rectangle rect1 = new Rectangle(0, (rem / 3) - (LineImageH / 2) + TopBarImageH, this.Width, LineImageH);
            // Divider centred on the one-third mark below the title bar: y = rem / 3 - LineImageH
            // / 2 + TopBarImageH. The size argument's width is (LineImageW - 2) / 3, which is 8
            // for a 26-pixel-wide image.
            Line1 = new MnImageLine(LineImage, new Size((LineImageW - 2) / 3, LineImageH), rect1, MnImageLine.DrawDirection.Horizon);


            // イメージライン
            Rectangle rect2 = new Rectangle(0, (rem / 3) * 2 - (LineImageH / 2) + TopBarImageH, this.Width, LineImageH);
            // Same build at the two-thirds mark; rem / 3 is doubled after integer division, so rem
            // 379 puts the marks at 126 and 252 rather than 252.67.
            Line2 = new MnImageLine(LineImage, new Size((LineImageW - 2) / 3, LineImageH), rect2, MnImageLine.DrawDirection.Horizon);

            // フレーム系

            int gradLocY;
            int calGradH;
            // Places the gradient band for the current height; its result feeds the band rectangle
            // below.
            CulcGradHeight(this.Height, BackTopGradH, out gradLocY, out calGradH);
            Rectangle topRect = new Rectangle(0, 0, this.Width, this.Height);
            // Frame spans the whole client rectangle at the current size.
            TopFrame = new MnFrameShadow(BackTopImage, 8, topRect);

            // グラデーション作るよ〜ん
            Rectangle topGradRect = new Rectangle(0, gradLocY, this.Width, calGradH);

            // Both gradient lines share the band rectangle and use 8 as the width of their size
            // argument.
            TopGradLineSize = new MnImageLine(BackTopGradSize, new Size(8, BackTopGradSizeH), topGradRect, MnImageLine.DrawDirection.Horizon);
            TopGradLine = new MnImageLine(BackTopGrad, new Size(8, BackTopGradH), topGradRect, MnImageLine.DrawDirection.Horizon);

            // トップ用ステータスバー

            Rectangle TopBarRect = new Rectangle(0, 0, this.Width, TopBarImageH);
            // Both looks are built at every size so that changing ActiveF only needs a repaint,
            // not a rebuild.
            TopBar = new MnImageLine(TopBarImage, new Size((TopBarImageW - 2) / 3, TopBarImageH), TopBarRect, MnImageLine.DrawDirection.Horizon);
            TopBarA = new MnImageLine(TopBarImageA, new Size((TopBarImageW - 2) / 3, TopBarImageH), TopBarRect, MnImageLine.DrawDirection.Horizon);

        }

        // 画像の大きさによって描画サイズと描画位置を変更する
        void CulcGradHeight(int h, int gradH, out int gradLocY, out int calGradH)
        {
            // When the panel is no taller than the gradient image, the band is cut to the panel: h
            // 50 with gradH 74 gives location 0 and height 50.
            if (h <= gradH)
            {
                calGradH = h;
                gradLocY = 0;
                return;
            }

            // Otherwise the band keeps the image height and is anchored to the bottom edge: h 400
            // with gradH 74 gives location 326 and height 74.
            calGradH = gradH;
            gradLocY = h - gradH;

        }

        // ------------------------------------
        // トップのメニューボタンが押された時
        // ------------------------------------
        void TopPanel_SelTopMenu(object sender, RfnTopPanel.SelTopMenuEventArgs e)
        {

            string[] s = null;

            // The guard reads the current RfnSearch before it is replaced below, so RfnPanelReset
            // must have set it already. On an empty library nothing changes, not even the child
            // lists.
            if (RfnSearch.AllTracks.Count > 0)
            {
                // Names left in the lower panels by the previous top property are cleared before
                // the new one is applied.
                DownPanel.ClearFirstName();
                ProPanel.ClearFirstName();
                ProPanel.ClearSecondName();

                // Fetches the collection from the library again, so the lists below come from what
                // MLibV.Search returns now.
                RfnSearch = MLibV.Search;

                switch (e.SelectProperty)
                {
                    // ジャンルのボタンが押された時
                    case Property.Genre:

                        // ProPanel records the top property as its first name and DownPanel
                        // rebuilds its menu from it; every case makes this same pair of calls for
                        // its own property.
                        ProPanel.MakeFirstName(Property.Genre);
                        DownPanel.MenuReMake(Property.Genre);

                        s = new string[RfnSearch.AllGenres.Count];
                        for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                        {
                            s[num] = RfnSearch.AllGenres[num].Name;
                        }


                        // The full name list fills the top list and is also passed as the Genre
                        // filter. The other two filters are nulled only after RfnSerch has been
                        // raised.
                        TopPanel.TopList = s;
                        RfnSearch.SetFilter(Property.Genre, s);
                        OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));
                        RfnSearch.SetFilter(Property.Artist1, null);
                        RfnSearch.SetFilter(Property.DiscName, null);

                        break;

                    // アーティストのボタンが押された時
                    case Property.Artist1:

                        ProPanel.MakeFirstName(Property.Artist1);
                        DownPanel.MenuReMake(Property.Artist1);

                        s = new string[RfnSearch.AllArtists.Count];
                        for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                        {
                            s[num] = RfnSearch.AllArtists[num].Name;
                        }


                        TopPanel.TopList = s;
                        RfnSearch.SetFilter(Property.Artist1, s);
                        OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));
                        RfnSearch.SetFilter(Property.Genre, null);
                        RfnSearch.SetFilter(Property.DiscName, null);

                        break;

                    // アルバムのボタンが押された時
                    case Property.DiscName:

                        ProPanel.MakeFirstName(Property.DiscName);
                        DownPanel.MenuReMake(Property.DiscName);

                        s = new string[RfnSearch.AllDiscs.Count];
                        for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                        {
                            s[num] = RfnSearch.AllDiscs[num].Name;
                        }

                        TopPanel.TopList = s;
                        // Only the album case also gives AllDiscsChildList to the top panel.
                        TopPanel.AlbumKind = RfnSearch.AllDiscsChildList;
                        RfnSearch.SetFilter(Property.DiscName, s);
                        OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));
                        RfnSearch.SetFilter(Property.Artist1, null);
                        RfnSearch.SetFilter(Property.Genre, null);

                        break;
                }

                // Runs for any selected property once the guard passes, leaving the down and
                // property lists empty until a down menu item is chosen.
                DownPanel.ClearList();
                ProPanel.ClearList();
            }

        }

        // ------------------------------------
        // リダクションメニューが押された時
        // ------------------------------------
        void DownPanel_SelDownMenu(object sender, RfnDownPanel.SelDownMenuEventArgs e)
        {

            string[] plist = null;

            // Needs a non-empty collection and a top selection; otherwise only the down panel's
            // top selection line is hidden.
            if ((RfnSearch.AllTracks.Count > 0) && TopPanel.Selstr.Length > 0)
            {

                // The second name is reset here and set again by whichever branch matches.
                ProPanel.ClearSecondName();

                // Each case pairs the top property with the chosen down property. ProPanel's menu
                // is remade for the one property neither uses, the top filter is set to the top
                // selection, and the filter on that remaining property is nulled. The down list is
                // then read after these filter changes; for example, top Genre with down Artist1
                // leaves DiscName for ProPanel.
                switch (TopPanel.TopProperty)
                {

                    // トップがジャンルの場合
                    case Property.Genre:

                        if (e.SelectProperty == Property.Artist1)
                        {

                            ProPanel.MenuReMake(Property.DiscName);
                            ProPanel.MakeSecondName(Property.Artist1);
                            RfnSearch.SetFilter(Property.Genre, TopPanel.Selstr);
                            RfnSearch.SetFilter(Property.DiscName, null);

                            plist = new string[RfnSearch.AllArtists.Count];
                            for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                            {
                                plist[num] = RfnSearch.AllArtists[num].Name;
                            }
                            DownPanel.DownList = plist;

                        }
                        else if (e.SelectProperty == Property.DiscName)
                        {

                            ProPanel.MenuReMake(Property.Artist1);
                            ProPanel.MakeSecondName(Property.DiscName);
                            RfnSearch.SetFilter(Property.Genre, TopPanel.Selstr);
                            RfnSearch.SetFilter(Property.Artist1, null);

                            plist = new string[RfnSearch.AllDiscs.Count];
                            for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                            {
                                plist[num] = RfnSearch.AllDiscs[num].Name;
                            }
                            DownPanel.DownList = plist;
                            // Album lists carry AllDiscsChildList as well, here into DownPanel.
                            DownPanel.AlbumKind = RfnSearch.AllDiscsChildList;

                        }
                        break;

                    // トップがアーティストの場合
                    case Property.Artist1:

                        if (e.SelectProperty == Property.Genre)
                        {

                            ProPanel.MenuReMake(Property.DiscName);
                            ProPanel.MakeSecondName(Property.Genre);
                            RfnSearch.SetFilter(Property.Artist1, TopPanel.Selstr);
                            RfnSearch.SetFilter(Property.DiscName, null);

                            plist = new string[RfnSearch.AllGenres.Count];
                            for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                            {
                                plist[num] = RfnSearch.AllGenres[num].Name;
                            }
                            DownPanel.DownList = plist;

                        }
                        else if (e.SelectProperty == Property.DiscName)
                        {

                            ProPanel.MenuReMake(Property.Genre);
                            ProPanel.MakeSecondName(Property.DiscName);
                            RfnSearch.SetFilter(Property.Artist1, TopPanel.Selstr);
                            RfnSearch.SetFilter(Property.Genre, null);

                            plist = new string[RfnSearch.AllDiscs.Count];
                            for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                            {
                                plist[num] = RfnSearch.AllDiscs[num].Name;
                            }
                            DownPanel.DownList = plist;
                            DownPanel.AlbumKind = RfnSearch.AllDiscsChildList;

                        }
                        break;

                    // トップがアルバムの場合
                    case Property.DiscName:

                        if (e.SelectProperty == Property.Genre)
                        {

                            ProPanel.MenuReMake(Property.Artist1);
                            ProPanel.MakeSecondName(Property.Genre);
                            RfnSearch.SetFilter(Property.DiscName, TopPanel.Selstr);
                            RfnSearch.SetFilter(Property.Artist1, null);

                            plist = new string[RfnSearch.AllGenres.Count];
                            for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                            {
                                plist[num] = RfnSearch.AllGenres[num].Name;
                            }
                            DownPanel.DownList = plist;

                        }
                        else if (e.SelectProperty == Property.Artist1)
                        {

                            ProPanel.MenuReMake(Property.Genre);
                            ProPanel.MakeSecondName(Property.Artist1);
                            RfnSearch.SetFilter(Property.DiscName, TopPanel.Selstr);
                            RfnSearch.SetFilter(Property.Genre, null);

                            plist = new string[RfnSearch.AllArtists.Count];
                            for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                            {
                                plist[num] = RfnSearch.AllArtists[num].Name;
                            }
                            DownPanel.DownList = plist;

                        }
                        break;
                }

                // Set even when the chosen down property matches no branch, such as the top
                // property itself; ProPanel's list is emptied and waits for its own menu.
                DownPanel.TopsellineVisibleF = true;
                ProPanel.ClearList();

            }
            else
            {
                DownPanel.TopsellineVisibleF = false;
            }

        }


        // ------------------------------------
        // プロパティメニューが押された時
        // ------------------------------------
        void ProPanel_SelProMenu(object sender, RfnProPanel.SelProMenuEventArgs e)
        {

            string[] plist = null;

            // All three must hold: tracks in the collection, a top selection and a down selection.
            // If any fails, ProPanel's down selection line is hidden and no filter changes.
            if ((RfnSearch.AllTracks.Count > 0) && (DownPanel.Selstr.Length > 0) && TopPanel.Selstr.Length > 0)
            {
                // The down selection is applied first, so every list read below reflects the down
                // filter on top of the top filter already in place.
                RfnSearch.SetFilter(DownPanel.DownProperty, DownPanel.Selstr);

                // Each case lists the one property left over by the top and down properties; for
                // example, top Artist1 with down Genre lists albums.
                switch (TopPanel.TopProperty)
                {
                    // トップがジャンルの場合
                    case Property.Genre:
                        if (DownPanel.DownProperty == Property.Artist1)
                        {
                            plist = new string[RfnSearch.AllDiscs.Count];
                            for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                            {
                                plist[num] = RfnSearch.AllDiscs[num].Name;
                            }
                            ProPanel.Prolist = plist;
                        }
                        else if (DownPanel.DownProperty == Property.DiscName)
                        {
                            plist = new string[RfnSearch.AllArtists.Count];
                            for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                            {
                                plist[num] = RfnSearch.AllArtists[num].Name;
                            }
                            ProPanel.Prolist = plist;
                        }
                        break;

                    // トップがアーティストの場合
                    case Property.Artist1:
                        if (DownPanel.DownProperty == Property.Genre)
                        {
                            plist = new string[RfnSearch.AllDiscs.Count];
                            for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                            {
                                plist[num] = RfnSearch.AllDiscs[num].Name;
                            }
                            ProPanel.Prolist = plist;
                        }
                        else if (DownPanel.DownProperty == Property.DiscName)
                        {
                            plist = new string[RfnSearch.AllGenres.Count];
                            for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                            {
                                plist[num] = RfnSearch.AllGenres[num].Name;
                            }
                            ProPanel.Prolist = plist;
                        }
                        break;

                    // トップがアルバムの場合
                    case Property.DiscName:
                        if (DownPanel.DownProperty == Property.Genre)
                        {
                            plist = new string[RfnSearch.AllArtists.Count];
                            for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                            {
                                plist[num] = RfnSearch.AllArtists[num].Name;
                            }
                            ProPanel.Prolist = plist;
                        }
                        else if (DownPanel.DownProperty == Property.Artist1)
                        {
                            plist = new string[RfnSearch.AllGenres.Count];
                            for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                            {
                                plist[num] = RfnSearch.AllGenres[num].Name;
                            }
                            ProPanel.Prolist = plist;
                        }
                        break;
                }

                // Shown even if no inner branch matched, since only the outer guard decides
                // visibility.
                ProPanel.DownsellineVisibleF = true;

            }
            else
            {
                ProPanel.DownsellineVisibleF = false;
            }

        }

        // ------------------------------------
        // リフレクションサーチした結果を親に伝える
        // ------------------------------------
        public class RfnSerchEventArgs : EventArgs
        {
            /// <summary>
            /// Hit set handed to RfnSerch subscribers; each raise in this panel passes
            /// RfnSearch.AllTracks as it stands at that moment.
            /// </summary>
            TrackCollection PHitTracks;

            public RfnSerchEventArgs(TrackCollection hitTracks)
            {
                PHitTracks = hitTracks;
            }

            /// <summary>
            /// Settable, so a subscriber can replace the collection it received.
            /// </summary>
            public TrackCollection HitTracks
            {
                get { return PHitTracks; }
                set { PHitTracks = value; }
            }

        }
        /// <summary>
        /// rfnSerchHandler is the backing delegate for RfnSerch and stays null until someone
        /// subscribes.
        /// </summary>
        public delegate void RfnSerchEventHandler(object sender, RfnSerchEventArgs e);
        RfnSerchEventHandler rfnSerchHandler;
        /// <summary>
        /// Calls subscribers synchronously on the calling thread; with none, it does nothing.
        /// </summary>
        void OnRfnSerch(RfnSerchEventArgs e)
        {
            if (rfnSerchHandler != null)
                rfnSerchHandler(this, e);
        }

        /// <summary>
        /// Explicit accessors over rfnSerchHandler using delegate += and -=, so removing a handler
        /// that was never added has no effect.
        /// </summary>
        public event RfnSerchEventHandler RfnSerch
        {
            add { rfnSerchHandler += value; }
            remove { rfnSerchHandler -= value; }
        }

        // ------------------------------------
        // トップサーチの項目が押されたとき
        // ------------------------------------
        void TopPanel_TopLineSel(object sender, RfnTopPanel.TopLineSelEventArgs e)
        {
            // トップのリストが押されたのでダウンのリストを表示する
            if ((MLibV.AllTracks.Count > 0) && (TopPanel.Selstr.Length > 0))
            {
                DownPanel.TopsellineVisibleF = true;
            }

            // ダウンリストが表示状態なら、下の行をすべて書き換える必要がある

            if ((MLibV.AllTracks.Count > 0) && (TopPanel.Selstr.Length > 0) && DownPanel.ListVisibleFlag)
            {

                // The old down selection and its filter are dropped first, so the down list
                // rebuilt below depends only on the new top selection.
                DownPanel.ClearSelectLine();
                RfnSearch.SetNullFilter(DownPanel.DownProperty);

                if (ProPanel.ListVisibleFlag == true)
                {
                    // With ProPanel's list showing, its selection and filter are dropped too,
                    // before the top filter is applied.
                    ProPanel.ClearSelectLine();
                    RfnSearch.SetNullFilter(ProPanel.ProProperty);

                    // Set after both lower filters are nulled, so the reads below see only the top
                    // selection.
                    RfnSearch.SetFilter(TopPanel.TopProperty, TopPanel.Selstr);

                    string[] s = null;

                    // Rebuilds the down list for whichever property DownPanel currently shows;
                    // only albums also pass AllDiscsChildList.
                    switch (DownPanel.DownProperty)
                    {
                        case Property.Genre:
                            s = new string[RfnSearch.AllGenres.Count];
                            for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                            {
                                s[num] = RfnSearch.AllGenres[num].Name;
                            }
                            DownPanel.DownList = s;
                            break;

                        case Property.Artist1:
                            s = new string[RfnSearch.AllArtists.Count];
                            for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                            {
                                s[num] = RfnSearch.AllArtists[num].Name;
                            }
                            DownPanel.DownList = s;
                            break;

                        case Property.DiscName:
                            s = new string[RfnSearch.AllDiscs.Count];
                            for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                            {
                                s[num] = RfnSearch.AllDiscs[num].Name;
                            }
                            DownPanel.DownList = s;
                            DownPanel.AlbumKind = RfnSearch.AllDiscsChildList;
                            break;
                    }

                    // The bottom list is refilled from the same filter state, then the new hit set
                    // is raised.
                    SetProList();

                    OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));

                }
                else
                {

                    // Without ProPanel's list, only the top filter and the down list are updated,
                    // and this branch raises no RfnSerch event.
                    RfnSearch.SetFilter(TopPanel.TopProperty, TopPanel.Selstr);

                    string[] s = null;

                    switch (DownPanel.DownProperty)
                    {
                        case Property.Genre:
                            s = new string[RfnSearch.AllGenres.Count];
                            for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                            {
                                s[num] = RfnSearch.AllGenres[num].Name;
                            }
                            DownPanel.DownList = s;
                            break;

                        case Property.Artist1:
                            s = new string[RfnSearch.AllArtists.Count];
                            for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                            {
                                s[num] = RfnSearch.AllArtists[num].Name;
                            }
                            DownPanel.DownList = s;
                            break;

                        case Property.DiscName:
                            s = new string[RfnSearch.AllDiscs.Count];
                            for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                            {
                                s[num] = RfnSearch.AllDiscs[num].Name;
                            }
                            DownPanel.DownList = s;
                            DownPanel.AlbumKind = RfnSearch.AllDiscsChildList;
                            break;

                    }

                }
            }
        }

        // ------------------------------------
        // ダウンリストの項目が押された時
        // ------------------------------------
        void DownPanel_DownLineSel(object sender, RfnDownPanel.DownLineSelEventArgs e)
        {

            // Same condition as the block below; this first makes ProPanel's down selection line
            // visible.
            if ((MLibV.AllTracks.Count > 0) && (DownPanel.Selstr.Length > 0))
            {
                ProPanel.DownsellineVisibleF = true;
            }

            if ((MLibV.AllTracks.Count > 0) && (DownPanel.Selstr.Length > 0))
            {
                // If the property list is showing, its selection and filter are dropped and it is
                // refilled under the new down filter; otherwise only the down filter changes.
                if (ProPanel.ListVisibleFlag == true)
                {
                    ProPanel.ClearSelectLine();
                    RfnSearch.SetNullFilter(ProPanel.ProProperty);

                    RfnSearch.SetFilter(DownPanel.DownProperty, DownPanel.Selstr);

                    SetProList();
                }
                else
                {
                    RfnSearch.SetFilter(DownPanel.DownProperty, DownPanel.Selstr);
                }

                // This is raised whether or not ProPanel was visible. The down filter is set in
                // either branch above.
                OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));

            }

        }

        // ------------------------------------
        // プロパティリストの項目が押された時
        // ------------------------------------
        void ProPanel_ProLineSel(object sender, RfnProPanel.ProLineSelEventArgs e)
        {

            // Last narrowing step: the property filter is added to the top and down filters
            // already set, and the hits are raised.
            if ((MLibV.AllTracks.Count > 0) && (ProPanel.Selstr.Length > 0))
            {
                RfnSearch.SetFilter(ProPanel.ProProperty, ProPanel.Selstr);
                OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));
            }
        }

        // ------------------------------------
        // 上部パネルのクリア
        // ------------------------------------
        void TopPanel_Clear(object sender, RfnTopPanel.ClearEventArgs e)
        {
            // Clearing the top level resets every level and filter, as construction does.
            RfnPanelReset();
        }

        // ------------------------------------
        // ダウン部パネルのクリア
        // ------------------------------------
        void DownPanel_Clear(object sender, RfnDownPanel.ClearEventArgs e)
        {
            // Drops the down and property filters and the property selection, then sets the top
            // filter again from the current top selection before the property list is rebuilt and
            // the hits raised.
            if (MLibV.AllTracks.Count > 0)
            {
                RfnSearch.SetNullFilter(DownPanel.DownProperty);
                ProPanel.ClearSelectLine();
                RfnSearch.SetNullFilter(ProPanel.ProProperty);

                RfnSearch.SetFilter(TopPanel.TopProperty, TopPanel.Selstr);

                SetProList();

                OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));
            }
        }

        // ------------------------------------
        // プロ部リストを今の絞り込みで作り直す
        // ------------------------------------
        void SetProList()
        {
            string[] s = null;

            // Copies names for ProPanel.ProProperty from the current RfnSearch into the property
            // list; any other property leaves the list as it was. Unlike the down lists, the album
            // case sets no AlbumKind.
            switch (ProPanel.ProProperty)
            {
                case Property.Genre:
                    s = new string[RfnSearch.AllGenres.Count];
                    for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                    {
                        s[num] = RfnSearch.AllGenres[num].Name;
                    }
                    ProPanel.Prolist = s;
                    break;

                case Property.Artist1:
                    s = new string[RfnSearch.AllArtists.Count];
                    for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                    {
                        s[num] = RfnSearch.AllArtists[num].Name;
                    }
                    ProPanel.Prolist = s;
                    break;

                case Property.DiscName:
                    s = new string[RfnSearch.AllDiscs.Count];
                    for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                    {
                        s[num] = RfnSearch.AllDiscs[num].Name;
                    }
                    ProPanel.Prolist = s;
                    break;
            }
        }

        // ------------------------------------
        // プロ部パネルのクリア
        // ------------------------------------
        void ProPanel_Clear(object sender, RfnProPanel.ClearEventArgs e)
        {
            // Only the property filter is dropped; the down filter set earlier stays in effect,
            // and the top filter is set again before the hits are raised.
            if (MLibV.AllTracks.Count > 0)
            {
                RfnSearch.SetNullFilter(ProPanel.ProProperty);
                RfnSearch.SetFilter(TopPanel.TopProperty, TopPanel.Selstr);

                OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));
            }
        }

        // ------------------------------------
        // リセット時の初期化
        // ------------------------------------
        public void RfnPanelReset()
        {

            // --------------------------
            // 一旦BaseMenuパネルのボタンを全部OFFにする
            // --------------------------
            ClearRfnBtn();

            // Re-read from the library on every reset so MLibV's current search collection is
            // used; this is also where RfnSearch first gets a value.
            RfnSearch = MLibV.Search;

            // On an empty library the panels stay cleared, with no lists filled and no event
            // raised.
            if (RfnSearch.AllTracks.Count > 0)
            {

                string[] Ts = null;

                // Overwrites the field's Artist1 initializer, so each reset starts with Genre on
                // top, Artist1 in the middle and DiscName at the bottom.
                DefaultTopProp = Property.Genre;

                string[] Ds = null;
                string[] Ps = null;


                // Top property, ProPanel's first name and DownPanel's menu are all set from the
                // same value so the three panels agree.
                TopPanel.TopProperty = DefaultTopProp;
                ProPanel.MakeFirstName(DefaultTopProp);
                DownPanel.MenuReMake(DefaultTopProp);

                DownPanel.DownProperty = Property.Artist1;

                ProPanel.ProProperty = Property.DiscName;

                switch (DefaultTopProp)
                {

                    // ジャンルのボタンが押された時
                    case Property.Genre:

                        Ts = new string[RfnSearch.AllGenres.Count];
                        for (int num = 0; num < RfnSearch.AllGenres.Count; num++)
                        {
                            Ts[num] = RfnSearch.AllGenres[num].Name;
                        }
                        TopPanel.TopList = Ts;

                        Ds = new string[RfnSearch.AllArtists.Count];
                        for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                        {
                            Ds[num] = RfnSearch.AllArtists[num].Name;
                        }
                        DownPanel.DownList = Ds;


                        Ps = new string[RfnSearch.AllDiscs.Count];
                        for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                        {
                            Ps[num] = RfnSearch.AllDiscs[num].Name;
                        }
                        ProPanel.Prolist = Ps;

                        RfnSearch.SetNullFilter(Property.Artist1);
                        RfnSearch.SetNullFilter(Property.DiscName);

                        break;

                    // アーティストのボタンが押された時
                    case Property.Artist1:

                        Ts = new string[RfnSearch.AllArtists.Count];
                        for (int num = 0; num < RfnSearch.AllArtists.Count; num++)
                        {
                            Ts[num] = RfnSearch.AllArtists[num].Name;
                        }

                        TopPanel.TopList = Ts;
                        RfnSearch.SetFilter(Property.Genre, null);
                        RfnSearch.SetFilter(Property.DiscName, null);

                        break;

                    // アルバムのボタンが押された時
                    case Property.DiscName:

                        Ts = new string[RfnSearch.AllDiscs.Count];
                        for (int num = 0; num < RfnSearch.AllDiscs.Count; num++)
                        {
                            Ts[num] = RfnSearch.AllDiscs[num].Name;
                        }

                        TopPanel.TopList = Ts;
                        RfnSearch.SetFilter(Property.Genre, null);
                        RfnSearch.SetFilter(Property.Artist1, null);

                        break;
                }

                // The top filter is cleared last, so the RfnSerch raised here carries the
                // collection with none of the three filters this method touched still set.
                RfnSearch.SetFilter(TopPanel.TopProperty, null);
                OnRfnSerch(new RfnSerchEventArgs(RfnSearch.AllTracks));

            }

        }

        // ------------------------------------
        // MainWindowからキーメッセージを受け取る為の物
        // ------------------------------------
        public void RceiveParentKey(bool controlKeyF, bool shiftKeyF)
        {
            // Passes the parent's Control and Shift state to each child that is not null.
            if (TopPanel != null)
                TopPanel.RceiveParentKey(controlKeyF, shiftKeyF);
            if (DownPanel != null)
                DownPanel.RceiveParentKey(controlKeyF, shiftKeyF);
            if (ProPanel != null)
                ProPanel.RceiveParentKey(controlKeyF, shiftKeyF);
        }

        // ------------------------------------
        // 選択状態クリア
        // ------------------------------------
        void ClearRfnBtn()
        {
            // Calls into all three panels, so they must exist first; RfnPanelReset uses it to drop
            // every selection before re-reading the library.
            TopPanel.ClearTopPanel();
            DownPanel.ClearDownPanel();
            ProPanel.ClearProPanel();
        }

        /// <summary>
        /// Each child gets the default arrow cursor whenever the mouse moves over it.
        /// </summary>
        void TopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            TopPanel.Cursor = Cursors.Default;
        }

        void DownPanel_MouseMove(object sender, MouseEventArgs e)
        {
            DownPanel.Cursor = Cursors.Default;
        }

        void ProPanel_MouseMove(object sender, MouseEventArgs e)
        {
            ProPanel.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Fixed at 400, independent of the panel's current size.
        /// </summary>
        public int LimitHeigt
        {
            get { return 400; }
        }

        /// <summary>
        /// Read by OnPaint to choose TopBarA over TopBar.
        /// </summary>
        bool activeF;
        public bool ActiveF
        {
            get { return activeF; }
            // Copies the value to all three children and invalidates, so the title bar is
            // repainted in the matching look.
            set
            {
                activeF = value;

                if (activeF == true)
                {
                    TopPanel.ActiveF = true;
                    DownPanel.ActiveF = true;
                    ProPanel.ActiveF = true;
                }
                else
                {
                    TopPanel.ActiveF = false;
                    DownPanel.ActiveF = false;
                    ProPanel.ActiveF = false;
                }
                Invalidate();
            }
        }
    }
}
