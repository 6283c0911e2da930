/*
 * Wraps a standard drop-down-list ComboBox inside a custom control and paints its items itself.
 * The constructor creates the inner box in owner-draw fixed mode, sets its font and colors, and
 * adds it as the only child. Font, ForeColor and BackColor are forwarded to that child rather than
 * kept on the outer control. baseComboBox_DrawItem paints each item from the selection color, the
 * forwarded colors and a text offset. The remaining properties expose the child's position, size
 * and tab stop, plus the stored drawing settings.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCMachineRegist.MnControl;
namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl

{
    /// <summary>
    /// Callers place and size the inner box through BaseTextBoxLocation and BaseTextBoxSize; the
    /// outer control's own location and size are independent of it.
    /// </summary>
    public class MnComboBox : System.Windows.Forms.Control
    {
        /// <summary>
        /// Public, so callers fill Items and handle selection directly on the inner box; DrawItem
        /// reads the item text through the sender.
        /// </summary>
        public System.Windows.Forms.ComboBox baseComboBox;    // コンボボックス
        public Image backImage;               // バック画像
        /// <summary>
        /// Pixel shift applied to each item's text inside its bounds; it starts at zero.
        /// </summary>
        private Point MenuOffset;                // リストメニュー表示オフセット２
        /// <summary>
        /// Fill color for the selected item's row.
        /// </summary>
        private Color MenuColor;                 // リストメニューカラー
        private Color SelectTextColor;           // リストメニューカラー２
        // 初期化
        public MnComboBox()
        {
            Name = "MnComboBox";

            baseComboBox = new ComboBox();
            baseComboBox.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));

            // オーナードロー
            baseComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            // OwnerDrawFixed sends every item through baseComboBox_DrawItem at one fixed height,
            // and DropDownList limits the choice to the listed items.
            baseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            baseComboBox.ForeColor = Color.FromArgb(60, 68, 82);
            baseComboBox.BackColor = Color.FromArgb(255, 255, 255);
            MenuColor = Color.FromArgb(49, 67, 89);
            // Starts out equal to the inner box's white background.
            SelectTextColor = baseComboBox.BackColor;
            MenuOffset.X = 0;
            MenuOffset.Y = 0;
            // The inner box is the only child, and the outer control paints nothing of its own
            // beyond base.OnPaint.
            Controls.Add(baseComboBox);

            // ドローイベント追加
            baseComboBox.DrawItem += new DrawItemEventHandler(baseComboBox_DrawItem);



        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            // 何か描画しないといけないらしい
            base.OnPaint(pe);
        }
        private void InitializeComponent()
        {

        }

        // コンボボックス表示イベント
        private void baseComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1 arrives when there is no item to draw, such as a closed box with nothing
            // selected. Returning here avoids indexing Items with -1.
            if (e.Index == -1) return;

            SolidBrush brushMarkerOn = new SolidBrush(MenuColor);
            SolidBrush brushMakerOff = new SolidBrush(BackColor);
            // Selected rows get a MenuColor fill with text in the background color; other rows get
            // the background fill with ForeColor text. BackColor and ForeColor here are the
            // overrides, so both are read from the inner box.
            e.Graphics.FillRectangle(
                ((e.State & DrawItemState.Selected) != 0) ? brushMarkerOn : brushMakerOff,
                e.Bounds);

            Brush brush = (((e.State & DrawItemState.Selected) != 0) ? new SolidBrush(BackColor) : new SolidBrush(ForeColor));
            // Text starts at the item's top-left corner shifted by MenuOffset: with bounds at (0,
            // 17) and offset (4, 2), the string is drawn at (4, 19).
            e.Graphics.DrawString(((ComboBox)sender).Items[e.Index].ToString(),
                e.Font, brush,
                e.Bounds.X + MenuOffset.X,
                e.Bounds.Y + MenuOffset.Y);
        }


        /// <summary>
        /// コンボボックス背景
        /// </summary>
        public Image BackImage
        {
            get
            {
                return backImage;
            }
            set
            {
                backImage = value;
            }
        }

        /// <summary>
        /// コンボボックスの位置
        /// </summary>
        public Point BaseTextBoxLocation
        {
            get
            {
                return baseComboBox.Location;
            }
            set
            {
                baseComboBox.Location = value;
            }
        }

        /// <summary>
        /// コンボボックスのサイズ
        /// </summary>
        public Size BaseTextBoxSize
        {
            get
            {
                return baseComboBox.Size;
            }
            set
            {
                baseComboBox.Size = value;
            }
        }

        /// <summary>
        /// フォント
        /// </summary>
        public override Font Font
        {
            get
            {
                // Font, ForeColor and BackColor all read and write the inner box, so setting them
                // on this control restyles the list and changes what DrawItem paints.
                return baseComboBox.Font;
            }
            set
            {
                baseComboBox.Font = value;
            }
        }
        /// <summary>
        /// 文字の色
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return baseComboBox.ForeColor;
            }
            set
            {
                baseComboBox.ForeColor = value;
            }
        }

        /// <summary>
        /// コントロールの背景色
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return baseComboBox.BackColor;
            }
            set
            {
                baseComboBox.BackColor = value;
            }
        }

        // コンボボックス処理

        /// <summary>
        /// 選択時の文字色
        /// </summary>
        public Color baseSelectMenuTextColor
        {
            get
            {
                return SelectTextColor;
            }
            set
            {
                SelectTextColor = value;
            }
        }
        /// <summary>
        /// 選択時の背景色
        /// </summary>
        public Color baseMenuColor
        {
            get
            {
                return MenuColor;
            }
            set
            {
                MenuColor = value;
            }
        }

        /// <summary>
        /// tabで切り替えを行うかどうか
        /// </summary>
        public bool baseTabStop
        {
            get
            {
                return baseComboBox.TabStop;
            }
            set
            {
                baseComboBox.TabStop = value;
            }
        }


        /// <summary>
        /// リストメニュー表示オフセット
        /// </summary>
        public Point baseMenuOffset
        {
            get
            {
                // Point is a value type, so changing X or Y on the returned copy has no effect;
                // assign a whole new Point instead.
                return MenuOffset;
            }
            set
            {
                MenuOffset = value;
            }
        }
    }
}
