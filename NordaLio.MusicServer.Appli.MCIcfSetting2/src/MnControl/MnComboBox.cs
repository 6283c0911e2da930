// Copied from NordaLio.MusicServer.Appli.MCIcfSetting/src/MnControl/MnComboBox.cs for MCIcfSetting2 (namespace renamed).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl
{
    /// <summary>
    /// A composite control that hosts an owner-drawn, list-only ComboBox as its child and paints
    /// each drop-down row itself. Font, ForeColor and BackColor are forwarded to that child rather
    /// than kept on the host. Rows are drawn with a menu color behind the selected row and a
    /// configurable text offset. Callers place and size the inner box through BaseTextBoxLocation
    /// and BaseTextBoxSize, because the host does not lay out the child.
    /// </summary>
    public class MnComboBox : Control
    {
        public ComboBox baseComboBox;
        public Image backImage;
        private Point MenuOffset;
        private Color MenuColor, SelectTextColor;

        public MnComboBox()
        {
            this.Name = "MnComboBox";

            baseComboBox = new ComboBox();
            baseComboBox.Font = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(128)));
            // OwnerDrawFixed is what makes DrawItem fire for each row; without it, the handler
            // below would never run and MenuColor and MenuOffset would have no effect.
            baseComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            baseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            baseComboBox.ForeColor = Color.FromArgb(60, 68, 82);
            baseComboBox.BackColor = Color.FromArgb(255, 255, 255);
            this.MenuColor = Color.FromArgb(49, 67, 89);
            // This copies the current white value once, so later BackColor changes do not update
            // it.
            this.SelectTextColor = baseComboBox.BackColor;


            this.MenuOffset.X = 0;
            this.MenuOffset.Y = 0;
            this.Controls.Add(baseComboBox);
            this.baseComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.baseComboBox_DrawItem);
        }
        protected override void OnPaint(PaintEventArgs pe)
        {

            base.OnPaint(pe);
        }

        private void InitializeComponent()
        {
        }

        private void baseComboBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // An index of -1 arrives when there is no item to draw, such as an empty list, so
            // nothing is painted.
            if (e.Index == -1)
                return;
            SolidBrush drawSolidBrush = new SolidBrush(this.MenuColor); 
            SolidBrush backSolidBrush = new SolidBrush(this.BackColor);
            // BackColor reads from the child combo box, so unselected rows match the box's own
            // background.
            e.Graphics.FillRectangle(((e.State & DrawItemState.Selected) != 0) ? drawSolidBrush : backSolidBrush, e.Bounds);
            
            // Selected text uses BackColor, so with the defaults it is white on the dark menu
            // blue.
            Brush drawBrush = ((e.State & DrawItemState.Selected) != 0 ?
                new SolidBrush(this.BackColor):
                new SolidBrush(this.ForeColor));

            // The cast assumes every item is a string; any other item type throws here. With
            // MenuOffset (4,2), a row at bounds (0,20) draws its text at (4,22).
            e.Graphics.DrawString(
                (string)((ComboBox)sender).Items[e.Index],
                e.Font,
                drawBrush,
                e.Bounds.X + this.MenuOffset.X,
                e.Bounds.Y + this.MenuOffset.Y);
        }



        public Image BackImage
        {
            set { this.backImage = value; }
            get { return this.backImage; }
        }

        public Point BaseTextBoxLocation
        {
            set { this.baseComboBox.Location = value; }
            get { return this.baseComboBox.Location; }
        }

        public Size BaseTextBoxSize
        {
            set { this.baseComboBox.Size = value; }
            get { return this.baseComboBox.Size; }
        }

        /// <summary>
        /// The getter and setter both go to the child, so the host's inherited font is neither read
        /// nor stored.
        /// </summary>
        public override Font Font
        {
            get
            {
                return this.baseComboBox.Font;
            }
            set
            {
                this.baseComboBox.Font = value;
            }
        }

        public override Color ForeColor
        {
            set { this.baseComboBox.ForeColor = value; }
            get { return this.baseComboBox.ForeColor; }
        }

        public override Color BackColor
        {
            set { this.baseComboBox.BackColor = value; }
            get { return this.baseComboBox.BackColor; }
        }

        public Color baseSelectMenuTextColor
        {
            set { this.SelectTextColor = value; }
            get { return this.SelectTextColor; }
        }

        public Color baseMenuColor
        {
            set { this.MenuColor = value; }
            get { return this.MenuColor; }
        }

        public bool baseTabStop {
            set { this.baseComboBox.TabStop = value; }
            get { return this.baseComboBox.TabStop; }
        }

        /// <summary>
        /// The offset is added to each row's bounds when drawing text, and it is not clamped, so
        /// large values can push text outside the row.
        /// </summary>
        public Point baseMenuOffset
        {
            set {MenuOffset = value; }
            get { return MenuOffset; }
        }
    }
}
