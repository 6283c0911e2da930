// Copied from NordaLio.MusicServer.Appli.MCIcfSetting/src/MnControl/MnTextBox.cs for MCIcfSetting2 (namespace renamed).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl
{
    /// <summary>
    /// Wraps one borderless TextBox in a plain Control and passes text, font, colour, alignment and
    /// read-only state through to it, so the outer control acts as a frame and the inner box holds
    /// the text.
    /// </summary>
    public class MnTextBox : Control
    {
        /// <summary>
        /// Raised with this control as sender each time the inner TextBox raises TextChanged,
        /// whether the change comes from typing or from setting Text.
        /// </summary>
        public event EventHandler MnTextChangedEvent;

        /// <summary>
        /// Public, so callers can also change the inner box directly; the wrapper properties below
        /// read and write this same object.
        /// </summary>
        public TextBox baseTextBox;
        /// <summary>
        /// Backing field for BackImage; it is public as well, so the property and the field are two
        /// ways to reach the same value.
        /// </summary>
        public Image backImage;

        public MnTextBox()
        {
            this.Name = "MnTextBox";

            this.baseTextBox = new TextBox();
            this.baseTextBox.BorderStyle = BorderStyle.None;
            // The last argument is the GDI character set handed to the Font constructor; setting
            // Font later through the wrapper replaces this whole Font.
            this.baseTextBox.Font = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(128)));
            this.baseTextBox.ReadOnly = false;
            this.baseTextBox.TextAlign = HorizontalAlignment.Center;
            this.Controls.Add(this.baseTextBox);
            // This subscription is what makes MnTextChangedEvent fire; without it, edits in the
            // inner box would not reach listeners on the outer control.
            this.baseTextBox.TextChanged += new EventHandler(this.OnTextChanged);
            // Clicks land on the child, not on this control, so the child's MouseDown is relayed
            // to let handlers on the outer control see them.
            this.baseTextBox.MouseDown += new MouseEventHandler(this.baseTextBox_MouseDown);
        }

        public Image BackImage
        {
            get
            {
                return this.backImage;
            }
            set
            {
                this.backImage = value;
            }
        }

        public Color BaseTextBoxBackColor
        {
            get
            {
                return this.baseTextBox.BackColor;
            }
            set
            {
                this.baseTextBox.BackColor = value;
            }
        }

        /// <summary>
        /// The location is relative to this control because the box is its child, and neither this
        /// nor BaseTextBoxSize is adjusted when the outer control is resized.
        /// </summary>
        public Point BaseTextBoxLocation
        {
            get
            {
                return this.baseTextBox.Location;
            }
            set
            {
                this.baseTextBox.Location = value;
            }
        }

        public Size BaseTextBoxSize
        {
            get
            {
                return this.baseTextBox.Size;
            }
            set
            {
                this.baseTextBox.Size = value;
            }
        }

        /// <summary>
        /// Reads and writes only the inner box's font, so the font the outer Control stores for
        /// itself is left as it was.
        /// </summary>
        public override Font Font
        {
            get
            {
                return this.baseTextBox.Font;
            }
            set
            {
                this.baseTextBox.Font = value;
            }
        }

        public override Color ForeColor
        {
            get
            {
                return this.baseTextBox.ForeColor;
            }
            set
            {
                this.baseTextBox.ForeColor = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return this.baseTextBox.ReadOnly;
            }
            set
            {
                this.baseTextBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// Sets TabStop on the inner box only, not on the outer control, which keeps its own
        /// TabStop.
        /// </summary>
        public bool baseTabStop
        {
            get
            {
                return this.baseTextBox.TabStop;
            }
            set
            {
                this.baseTextBox.TabStop = value;
            }
        }

        /// <summary>
        /// Reads and writes the inner box's text, so a change made through this setter also raises
        /// MnTextChangedEvent through the TextChanged hook.
        /// </summary>
        public override String Text
        {
            get
            {
                return this.baseTextBox.Text;
            }
            set
            {
                this.baseTextBox.Text = value;
            }
        }

        public HorizontalAlignment TextAlign
        {
            get
            {
                return this.baseTextBox.TextAlign;
            }
            set
            {
                this.baseTextBox.TextAlign = value;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Passes on the inner box's EventArgs unchanged but puts this control in place of the
        /// TextBox as sender.
        /// </summary>
        protected void OnTextChanged(object sender, EventArgs e)
        {
            if (MnTextChangedEvent != null)
            {
                MnTextChangedEvent(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.BackColor = Color.White;
            this.Font = new Font("Arial", 11);
        }

        protected void baseTextBox_MouseDown(object sender, MouseEventArgs me)
        {
            // The MouseEventArgs are passed on as received, so their X and Y are in the inner
            // box's coordinates, not this control's.
            this.OnMouseDown(me);
        }
    }
}
