/*
 * Draws a skinned dropdown box. A hidden ComboBox child supplies the item list, an MnButton child
 * opens and closes it, and this control paints its own background strip and the chosen text. A
 * button press or the Down key calls makeDropeedDown, which resets the indexes, selects item 0,
 * shifts the combo so the list stays on screen, and drops the list. A pick is committed either by
 * SelectionChangeCommitted or by a second button press. Both close the list and go through
 * OnMenuSelect, which raises MenuSelect only when the index differs from reportedindex.
 * SelectedIndexChanged copies the item text into Combotext when StrReflect is on, and
 * CalcComboSize sizes the combo to the widest item.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
    /// <summary>
    /// スキン付きドロップダウンボックスコントロール
    /// </summary>
    public class MnDropDown : System.Windows.Forms.Control
    {
        //
        //	Base Class  : Control 
        // 
        //  クラス名    : MnDropDown
        //	ポリシー	: NorvoLiocation Standerd.Net BOX-DD枠
        //
        #region Public変数

        // ドロップダウンボックスの下部のボタン部品
        public MnButton DownButton;

        // ドロップダウンボックスのコンボ部品
        public System.Windows.Forms.ComboBox ComboBox;

        #endregion
        #region Private変数

        /// <summary>
        /// Text drawn by OnPaint at PTexBoxLocation; replaced by the selected item's text whenever
        /// a selection changes and PStrReflect is true.
        /// </summary>
        private string PCombotext;
        //表示文字色
        private System.Drawing.Color PStringColor;
        //背景Image
        private System.Drawing.Image PBackImageParts;
        // 背景Line
        private MnImageLine BackImageLine;

        // マウスアタッチイベント用デリゲード
        public delegate void MouseAttachEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Backing delegate for MouseAttach; OnMouseAttach invokes it on every button press and
        /// every mouse-down on this control's own area.
        /// </summary>
        private MouseAttachEventHandler mouseAttachHandler;

        // メニューセレクトイベント用デリゲード
        public delegate void MenuSelectEventHandler(object sender, MenuSelectEventArgs e);
        /// <summary>
        /// Backing delegate for MenuSelect; it is invoked only from OnMenuSelect, after the
        /// duplicate-index check.
        /// </summary>
        private MenuSelectEventHandler menuSelectHandler;

        /// <summary>
        /// Defaults to true, so selections update the painted text unless StrReflect is turned off.
        /// </summary>
        private bool PStrReflect = true;

        /// <summary>
        /// Only X is read, by ComboRePaint; the combo's Y is always forced to 0.
        /// </summary>
        System.Drawing.Point PComboLocation = new System.Drawing.Point(0, 8);
        /// <summary>
        /// Its Height is reused as the combo height each time CalcComboSize or BackImageParts
        /// changes the combo's width.
        /// </summary>
        System.Drawing.Size PComboSize = new System.Drawing.Size(100, 10);

        /// <summary>
        /// Origin passed to DrawString in OnPaint for Combotext.
        /// </summary>
        private System.Drawing.Point PTexBoxLocation = new System.Drawing.Point(10, 5);
        System.Drawing.Size PTexBoxSize = new System.Drawing.Size(100, 20);


        /// <summary>
        /// Index last reported through MenuSelect or recorded by a selection change while the list is
        /// closed; -1 right after the list is opened.
        /// </summary>
        private int selectindex;

        /// <summary>
        /// Index last reported through MenuSelect; -1 right after the list is opened.
        /// </summary>
        private int reportedindex = -1;

        #endregion

        //------------------------------------------------
        // メニュー選択イベントの際に引き渡されるargs
        //------------------------------------------------
        public class MenuSelectEventArgs : EventArgs
        {
            #region メンバ変数

            private int menuNumber;
            private string menuName;

            #endregion

            #region コンストラクタ

            /// <summary>
            /// Stores the item's display text and its zero-based position in the list, text first.
            /// </summary>
            public MenuSelectEventArgs(string name, int number)
            {
                this.MenuName = name;
                this.MenuNumber = number;
            }
            #endregion

            #region プロパティ

            public string MenuName
            {
                set { this.menuName = value; }
                get { return this.menuName; }
            }
            public int MenuNumber
            {
                set { this.menuNumber = value; }
                get { return this.menuNumber; }
            }

            #endregion
        }

        /// <summary>
        /// The combo starts hidden, at the origin and zero pixels wide, so this control draws the
        /// visible text itself. Tab stops are arranged so that only the button takes keyboard
        /// focus.
        /// </summary>
        public MnDropDown()
        {

            this.Name = "MnDropDown";
            //ドロップダウンボックス部品の生成及びコントロールの追加

            this.ComboBox = new System.Windows.Forms.ComboBox();
            this.ComboBox.Visible = false;
            this.ComboBox.Location = new System.Drawing.Point(0, 0);
            this.ComboBox.Size = new System.Drawing.Size(0, 10);
            this.ComboBox.BackColor = System.Drawing.Color.White;
            this.ComboBox.ForeColor = System.Drawing.Color.FromArgb(60, 68, 82);

            // As a child, the combo's Location is relative to this control; makeDropeedDown relies
            // on this when it shifts the combo left or right.
            this.Controls.Add(this.ComboBox);
            //イベント登録
            this.ComboBox.SelectedIndexChanged +=
                new System.EventHandler(this.ComboBox_OnSelectedIndexChanged);
            this.ComboBox.SelectionChangeCommitted +=
                new System.EventHandler(this.ComboBox_SelectionChangeCommitted);

            // ボタンコントロール生成
            this.DownButton = new MnButton();
            // Only the button is a tab stop. Keys typed while it has focus reach OnKeyDown and
            // OnKeyUp through ProcessKeyPreview.
            this.DownButton.TabStop = true;
            this.TabStop = false;
            this.ComboBox.TabStop = false;
            this.Controls.Add(this.DownButton);

            //イベント登録
            this.DownButton.MnButtonStartEvent += new System.EventHandler(this.DownButton_OnClick);
            // Default colour for the painted text; OnPaint reads it through StringColor.
            this.StringColor = System.Drawing.Color.FromArgb(229, 229, 229);

        }

        /// <summary>
        /// Puts the combo back at ComboLocation.X, top edge 0, with ComboSize. This undoes the
        /// horizontal shift that makeDropeedDown applies when the list would leave the screen.
        /// </summary>
        public void ComboRePaint()
        {
            this.ComboBox.Location = new System.Drawing.Point(ComboLocation.X, 0);
            this.ComboBox.Size = new System.Drawing.Size(ComboSize.Width, ComboSize.Height);
        }

        /// <summary>
        /// コンボボックス部品作成
        /// </summary>
        /// <param name="ComboStr"></param>
        /// <returns></returns>
        public int CalcComboSize(string[] ComboStr)
        {
            // Items are measured with a fixed 14-pixel Arial, independent of this control's Font,
            // which OnPaint uses.
            FontFamily FontArial = new FontFamily("Arial");
            Font FontMembers = new Font(FontArial, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            int length;
            float maxStrLength;
            SizeF strSize;

            // An empty list returns 100 and leaves the combo's size untouched.
            if (ComboStr.Length == 0)
            {
                return 100;
            }

            // Measured on the screen, not on this control's window: a window made here, before the
            // control's parent has one, stays outside the parent under Mono.
            Graphics thisGrap = Graphics.FromHwnd(IntPtr.Zero);

            // The layout box is 500 pixels wide and as tall as the control, so longer text wraps
            // and its measured width stays near 500.
            strSize = thisGrap.MeasureString(ComboStr[0], FontMembers,
                new System.Drawing.SizeF(500, (float)this.Height));
            length = ComboStr.Length;

            maxStrLength = strSize.Width;
            // A running maximum starts from item 0 and keeps the widest measured width.
            for (int i = 1; i < length; i++)
            {
                strSize = thisGrap.MeasureString(ComboStr[i], FontMembers,
                    new System.Drawing.SizeF(500, (float)this.Height));

                if (maxStrLength < strSize.Width)
                    maxStrLength = strSize.Width;
            }

            thisGrap.Dispose();
            // With a background image, the width is the widest text plus 2 (widest 87.6 gives 89).
            // Without one, the width is never less than the button's width: with a 20-pixel
            // button, a 15.3 maximum gives 20 and an 87.6 maximum gives 89. In each case the combo
            // is resized as well as the width returned.
            if (BackImageParts != null)
            {
                ComboBox.Size = new System.Drawing.Size((int)maxStrLength + 2, ComboSize.Height);

                return (int)maxStrLength + 2;
            }
            //背景イメージが搭載されていない場合
            else
            {
                if (maxStrLength < DownButton.Width)
                {
                    ComboBox.Size = new System.Drawing.Size(DownButton.Width, ComboSize.Height);
                    return DownButton.Width;
                }
                else
                {
                    ComboBox.Size = new System.Drawing.Size((int)maxStrLength + 2, ComboSize.Height);
                    return (int)maxStrLength + 2;
                }
            }
        }

        /// <summary>
        /// The properties from here to ImageFocusDown forward straight to DownButton, so they need
        /// it to exist; the constructor creates it.
        /// </summary>
        public Point DownBtnLocation
        {
            set { DownButton.Location = value; }
            get { return DownButton.Location; }
        }
        public Size DownBtnSize
        {
            set { DownButton.Size = value; }
            get { return DownButton.Size; }
        }
        public Image ImageNormalDown
        {
            set { DownButton.NormalImage = value; }
            get { return DownButton.NormalImage; }
        }
        public Image ImagePushDown
        {
            set { DownButton.PushImage = value; }
            get { return DownButton.PushImage; }
        }
        public Image ImageHoverDown
        {
            set { DownButton.HoverImage = value; }
            get { return DownButton.HoverImage; }
        }

        public Image ImageDisableDown
        {
            set { DownButton.DisableImage = value; }
            get { return DownButton.DisableImage; }
        }

        public Image ImageFocusDown
        {
            set { DownButton.FocusImage = value; }
            get { return DownButton.FocusImage; }
        }
        /// <summary>
        /// Setting this does not invalidate the control; the new text shows at the next repaint.
        /// </summary>
        public string Combotext
        {
            set { PCombotext = value; }
            get { return PCombotext; }
        }
        public System.Drawing.Color StringColor
        {
            set { PStringColor = value; }
            get { return PStringColor; }
        }
        /// <summary>
        /// When false, selections leave Combotext alone, and selectindex changes only through
        /// OnMenuSelect.
        /// </summary>
        public bool StrReflect
        {
            set { PStrReflect = value; }
            get { return PStrReflect; }
        }

        /// <summary>
        /// Read only by ComboRePaint.
        /// </summary>
        public System.Drawing.Point ComboLocation
        {
            set { PComboLocation = value; }
            get { return PComboLocation; }
        }
        public System.Drawing.Size ComboSize
        {
            set { PComboSize = value; }
            get { return PComboSize; }
        }
        public System.Drawing.Point TexBoxLocation
        {
            set { PTexBoxLocation = value; }
            get { return PTexBoxLocation; }
        }
        public System.Drawing.Size TexBoxSize
        {
            set { PTexBoxSize = value; }
            get { return PTexBoxSize; }
        }

        public Image BackImageParts
        {
            set
            {
                PBackImageParts = value;
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                // The part width is a third of the image width after removing 2 pixels; a
                // 302-pixel image gives (302 - 2) / 3 = 100. The strip's rectangle is taken from
                // the control's size at this moment and is built only here, so the image should be
                // set after the final size.
                BackImageLine = new MnImageLine(PBackImageParts, new Size((PBackImageParts.Width - 2) / 3, PBackImageParts.Height), rect, MnImageLine.DrawDirection.Horizon);

                // Widens the combo to the control's width but never narrows it.
                if (rect.Width > ComboBox.Width)
                    ComboBox.Size = new Size(rect.Width, ComboSize.Height);

            }
            get { return PBackImageParts; }
        }

        /// <summary>
        /// Write-only. Each set appends to the existing items without clearing them, so setting it
        /// twice lists every item twice.
        /// </summary>
        public string[] MenuItems
        {
            set
            {
                for (int i = 0; i < value.Length; i++)
                {
                    ComboBox.Items.Add(value[i].ToString());
                }

                // The returned width is discarded; the call matters only because it resizes
                // ComboBox.
                this.CalcComboSize(value);
            }
        }


        // OnPaintのオーバーライド
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Focused状態ならば、デフォルトの破線を描画する
            if (Focused == true)
            {
                // Drawn 2 pixels inside the edges. Paint order is focus rectangle, then background
                // strip, then text, so later steps draw over earlier ones.
                System.Drawing.Rectangle focusRect = ClientRectangle;
                focusRect.Inflate(-2, -2);
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(
                    pe.Graphics, focusRect);
            }

            if (BackImageLine != null)
            {
                BackImageLine.LinePaint(pe);
            }

            // Uses this control's Font, not the Arial used for measuring in CalcComboSize.
            pe.Graphics.DrawString(Combotext, Font,
                new SolidBrush(StringColor), PTexBoxLocation.X, PTexBoxLocation.Y);

            base.OnPaint(pe);
        }

        // ドロップダウンボックスのコンボボックスの処理
        protected void ComboBox_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("Select Index");

            // Resets the button's look on every index change, including ones caused by keys or by
            // makeDropeedDown.
            DownButton.ButtonStatus = MnButton.BtnStatus.Normal;

            //文字列返信指定がある場合
            if (PStrReflect)
            {
                //文字列を選択項目にあわせて変更
                Combotext = ComboBox.SelectedItem.ToString();
                // A pick in the open list is committed next (Mono raises this event first), so
                // its index is left for OnMenuSelect to compare.
                if (!ComboBox.DroppedDown)
                    selectindex = ComboBox.SelectedIndex;
            }
            // Repaints so a new Combotext appears.
            this.Invalidate();

        }
        // ドロップダウンボックスのボタンの押下開始の処理
        protected void DownButton_OnClick(object sender, EventArgs e)
        {
            // MouseAttach is raised on every press, before the list is opened or closed.
            this.OnMouseAttach(new System.EventArgs());
            if (ComboBox != null)
            {
                // ドロップダウンリストが表示されていた場合、選択状態で描画する
                if (ComboBox.DroppedDown == true)
                {
                    // Nullが選ばれたらreturn
                    if (ComboBox.SelectedItem == null)
                    {
                        // Closing with nothing selected raises no MenuSelect.
                        ComboBox.DroppedDown = false;
                        DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
                        return;
                    }
                    // メニューがセレクトされた時に起こるイベント
                    string strSelect = ComboBox.SelectedItem.ToString();	// 選択された文字列
                    // A second press commits the highlighted item. If that index was already
                    // reported since the list opened, OnMenuSelect drops it.
                    int indexOfList = ComboBox.SelectedIndex;				// 選択された文字列がリストの何番目か
                    ComboBox.DroppedDown = false;							// ドロップダウンリストを閉じる

                    // 選択された文字列がリストの何番目かをOnMenuSelectのイベントとして渡す
                    OnMenuSelect(new MnDropDown.MenuSelectEventArgs(strSelect, indexOfList));

                    DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
                }
                // ドロップダウンリストが表示されていなかった場合「makeDropeedDown」メソッドをコールする
                else
                {
                    makeDropeedDown();
                }
            }

            // Keeps focus on the button so that ProcessKeyPreview keeps routing its keys to this
            // control's key handlers.
            DownButton.Focus();
            return;
        }

        //-------------------------------------------------------
        // ドロップダウンリストが閉じるまで待機し、
        // ボタンの状態を通常に戻す
        //-------------------------------------------------------
        protected void checkDropeedDown()
        {
            do
            {
            } while (ComboBox.DroppedDown);

            DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
        }

        /// <summary>
        /// キースキャン登録
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected override bool IsInputKey(System.Windows.Forms.Keys key)
        {
            // Marks Up and Down as input keys so they reach OnKeyDown instead of moving focus
            // between controls.
            switch (key)
            {
                case Keys.Up:
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(key);
            }
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Raises this control's key events for messages sent to its focused child, which is
            // how keys pressed on DownButton reach OnKeyDown and OnKeyUp.
            ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// キー処理
        /// </summary>
        /// <param name="key"></param>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs key)
        {
            if (key.KeyCode == Keys.Up)
            {
                // Steps back one item and stops at 0; an index of -1 (no selection) is also left
                // alone. For example, index 3 becomes 2, while index 0 fails the check because 0 +
                // 1 > 1 is false.
                if ((ComboBox.SelectedIndex + 1) > 1)
                {
                    ComboBox.SelectedIndex -= 1;
                }
            }
            else if (key.KeyCode == Keys.Down)
            {
                // If the list is closed, it is opened first. makeDropeedDown selects item 0, and
                // the step below then moves to item 1 when there are at least two items. Setting
                // the index from code does not raise SelectionChangeCommitted, so no MenuSelect is
                // raised until a commit.
                if (ComboBox != null)
                {
                    if (ComboBox.DroppedDown == false)
                    {
                        makeDropeedDown();
                    }
                }
                if ((ComboBox.SelectedIndex + 1) < ComboBox.Items.Count)
                {
                    ComboBox.SelectedIndex += 1;
                }
            }
        }

        protected void makeDropeedDown()
        {
            selectindex = -1;
            reportedindex = -1;
            // MenuSelect is raised only when SelectedIndex differs from reportedindex, so resetting
            // it to -1 here lets the first pick after opening be reported even if it repeats the
            // last reported index.
            if (ComboBox.Items.Count > 0)
            {
                // While the list is still closed, this fires SelectedIndexChanged whenever it
                // changes the index. That sets selectindex to 0 and, with StrReflect on, shows the
                // first item's text.
                ComboBox.SelectedIndex = 0;

            }

            //-------------------------------------------------
            // ドロップダウンされたボックスが画面からはみ出る場合に、
            // 水平位置を調整する
            // 現在時点でボックスじゃなくメインスクリーンの横幅を使っている
            //-------------------------------------------------
            // サブスクリーンの横幅
            System.Drawing.Rectangle rect = System.Windows.Forms.SystemInformation.WorkingArea;
            // Fits the list inside the working area's width. Example: width 1920, button at screen
            // X 1850 and combo 120 wide give rightEnd = 1920 - 1850 - 120 = -50, so the combo
            // moves 50 pixels left. A button at screen X -30 instead places the combo at X 32.
            int rectwidth = rect.Width;
            // ドロップダウンボックスの左端の座標（スクリーン座標系）
            System.Drawing.Point btnPoint = this.PointToScreen(DownButton.Location);
            // ドロップダウンボックスの右端座標からサブスクリーンの右端までの横幅
            int rightEnd = rectwidth - btnPoint.X - ComboBox.Width;// サブスクリーン端からボックス右端の距離
            //- サブスクリーン右端からの距離を引くとサブスクリーンの左端からの距離になる
            //計算結果が正ならば画面からはみ出していない
            //計算結果が負ならば画面からはみ出している。ドロップダウンボックスが
            if (rightEnd < 0)
                ComboBox.Location = new Point(rightEnd, 0);
            //計算結果が負

            else if (btnPoint.X < 0)
                ComboBox.Location = new Point(-btnPoint.X + 2, 0);
            //計算結果が正
            else
                ComboBox.Location = new Point(0, 0);

            // The list is dropped only after the combo has been positioned, so it opens at the
            // adjusted place.
            ComboBox.DroppedDown = true;// ドロップダウンリストの表示
            DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
        }

        // キーが上がった時の処理
        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key)
        {
            switch (key.KeyCode)
            {
                // Escape closes an open list without raising MenuSelect.
                case (System.Windows.Forms.Keys.Escape):
                    if (ComboBox.DroppedDown == true)
                    {
                        ComboBox.DroppedDown = false;
                        DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Losing focus closes any open list and resets the button's look.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (ComboBox != null)
                ComboBox.DroppedDown = false;
            DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
            this.Invalidate();
        }

        protected override void OnEnter(EventArgs e)
        {
            // Repaints so that OnPaint checks the focus state again.
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Covers mouse-downs on this control's own area; presses on DownButton raise
            // MouseAttach from DownButton_OnClick.
            this.OnMouseAttach(new EventArgs());

            base.OnMouseDown(e);
        }

        public event MouseAttachEventHandler MouseAttach
        {
            // Custom accessors marked Synchronized, so add and remove run one at a time on this
            // instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.mouseAttachHandler = (MouseAttachEventHandler)Delegate.Combine(this.mouseAttachHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.mouseAttachHandler = (MouseAttachEventHandler)Delegate.Remove(this.mouseAttachHandler, value);
            }
        }
        private void OnMouseAttach(EventArgs e)
        {
            // With no subscribers this does nothing.
            if (this.mouseAttachHandler != null)
            {
                this.mouseAttachHandler(this, e);
            }
        }

        public event MenuSelectEventHandler MenuSelect
        {
            // Same locking pattern as MouseAttach.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.menuSelectHandler = (MenuSelectEventHandler)Delegate.Combine(this.menuSelectHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.menuSelectHandler = (MenuSelectEventHandler)Delegate.Remove(this.menuSelectHandler, value);
            }
        }
        private void OnMenuSelect(MenuSelectEventArgs e)
        {

            // Repeated commits of the same index are dropped here, so handlers see each index once
            // until makeDropeedDown resets reportedindex.
            if (reportedindex == ComboBox.SelectedIndex)
                return;

            // The check above compares the combo's current SelectedIndex, not e.MenuNumber; both
            // callers build e from SelectedIndex, so the two match. Updating selectindex too makes
            // SelectIndex return the reported pick.
            reportedindex = ComboBox.SelectedIndex;
            selectindex = ComboBox.SelectedIndex;

            if (this.menuSelectHandler != null)
            {
                this.menuSelectHandler(this, e);
            }
        }

        /// <summary>
        /// Raised for picks the user makes in the list, not for index changes made from code such
        /// as in OnKeyDown or makeDropeedDown.
        /// </summary>
        private void ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Nullが選ばれたらreturn
            if (ComboBox.SelectedItem == null)
            {
                // Nothing selected: the list closes and no MenuSelect is raised.
                ComboBox.DroppedDown = false;
                DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
                return;
            }
            // メニューがセレクトされた時に起こるイベント
            // The list closes first: Mono closes it only after this event, so a dialog the handlers
            // open would lie under it and its clicks would pick menu items.
            ComboBox.DroppedDown = false;
            OnMenuSelect(new MnDropDown.MenuSelectEventArgs(ComboBox.SelectedItem.ToString(), ComboBox.SelectedIndex));
            DownButton.ButtonStatus = MnButton.BtnStatus.Normal;

            // Returns focus to the button so that later keys keep reaching this control.
            DownButton.Focus();
            return;
        }

        //---------------------------------------------------
        // 選択アイテムの番号を返す
        //---------------------------------------------------
        public int SelectIndex
        {
            // Returns -1 right after the list opens, until a pick is reported or recorded while
            // the list is closed.
            get { return this.selectindex; }
        }
    }
}
